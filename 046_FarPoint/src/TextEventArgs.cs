/// <summary>
/// Event data holding one string, set at construction and read-only afterwards.
/// </summary>
internal class TextEventArgs : System.EventArgs
{
	private string _text;
	public TextEventArgs(string text)
	{
		this._text = text;
	}
	public string Text
	{
		get
		{
			return this._text;
		}
	}
}
