/*
 * Holds a named set of twelve colors: two dark/light pairs, six accents, and a color each for
 * links and followed links. The colors are fixed at construction and each color property only
 * returns the value it was given; only the name can be changed later.
 */
using System.Drawing;

internal class ColorScheme
{
    string _name;
    Color _dark1;
    Color _light1;
    Color _dark2;
    Color _light2;
    Color _accent1;
    Color _accent2;
    Color _accent3;
    Color _accent4;
    Color _accent5;
    Color _accent6;
    Color _hyperlink;
    Color _followedHyperlink;
    /// <summary>
    /// Every argument after the name is a Color and they are matched by position, so swapping two
    /// of them still compiles. Callers must keep the declared order, as DefaultColorSchemes does.
    /// </summary>
    public ColorScheme(string name, Color dark1, Color light1, Color dark2, Color light2, Color accent1, Color accent2, Color accent3, Color accent4, Color accent5, Color accent6, Color hyperlink, Color followedHyperlink)
    {
        this._name = name;
        this._dark1 = dark1;
        this._light1 = light1;
        this._dark2 = dark2;
        this._light2 = light2;
        this._accent1 = accent1;
        this._accent2 = accent2;
        this._accent3 = accent3;
        this._accent4 = accent4;
        this._accent5 = accent5;
        this._accent6 = accent6;
        this._hyperlink = hyperlink;
        this._followedHyperlink = followedHyperlink;
    }
    public Color Dark1
    {
        get { return _dark1; }
    }
    public Color Light1
    {
        get { return _light1; }
    }
    public Color Dark2
    {
        get { return _dark2; }
    }
    public Color Light2
    {
        get { return _light2; }
    }
    public Color Accent1
    {
        get { return _accent1; }
    }
    public Color Accent2
    {
        get { return _accent2; }
    }
    public Color Accent3
    {
        get { return _accent3; }
    }
    public Color Accent4
    {
        get { return _accent4; }
    }
    public Color Accent5
    {
        get { return _accent5; }
    }
    public Color Accent6
    {
        get { return _accent6; }
    }
    public Color Hyperlink
    {
        get { return _hyperlink; }
    }
    public Color FollowedHyperlink
    {
        get { return _followedHyperlink; }
    }
    /// <summary>
    /// This is the only mutable member. Renaming a shared instance such as
    /// DefaultColorSchemes.DefaultColors changes the name for every holder of that reference,
    /// including the theme in DefaultTheme.Default.
    /// </summary>
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }
}
