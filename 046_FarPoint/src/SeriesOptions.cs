/// <summary>
/// Holds read-only fill settings shared by every series: unit, text case, left padding and
/// direction. IsForward returns the first constructor argument. The one-argument constructor leaves
/// the rest at their enum defaults and padding at 0.
/// </summary>
internal class SeriesOptions
{
	bool _reverse;
	Stage _type;
	Level _format;
	int _offset;

	public Stage Unit
	{
		get { return this._type; }
	}

	public Level TextCase
	{
		get { return this._format; }
	}

	public int Padding
	{
		get { return this._offset; }
	}

	public bool IsForward
	{
		get { return this._reverse; }
	}

	#region Constructors
	public SeriesOptions(bool forms, Stage type, Level format) : this(forms, type, format, 0)
	{
	}

	public SeriesOptions(bool forms, Stage type, Level format, int offset)
	{
		_reverse = forms;
		_format = format;
		_type = type;
		_offset = offset;
	}

	public SeriesOptions(bool forms)
	{
		_reverse = forms;
	}
	#endregion
}
