/// <summary>
/// Read-only theme record that pairs a name, a major and a minor font name, and a color scheme. The
/// scheme is held by reference, so a later rename of it shows through Colors.
/// </summary>
internal class ThemeDefinition
{
    string _name;
    string _majorFont;
    string _minorFont;
    ColorScheme _colors;
    public ThemeDefinition(string name, string majorFont, string minorFont, ColorScheme colors)
    {
        this._name = name;
        this._majorFont = majorFont;
        this._minorFont = minorFont;
        this._colors = colors;
    }
    public string Name
    {
        get { return _name; }
    }
    public string MajorFont
    {
        get { return _majorFont; }
    }
    public string MinorFont
    {
        get { return _minorFont; }
    }
    public ColorScheme Colors
    {
        get { return _colors; }
    }
}
