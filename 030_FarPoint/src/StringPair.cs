/// <summary>
/// Holds two strings fixed at construction, readable only within the assembly through First and
/// Second.
/// </summary>
internal class StringPair
{
	private string first;

	private string second;

	internal string First => first;

	internal string Second => second;

	public StringPair(string first, string second)
	{
		this.first = first;
		this.second = second;
	}
}
