namespace FarPoint.Excel
{
    /// <summary>
    /// How an Office drawing color value is read: the type byte of the color.
    /// </summary>
    public enum ColorKind
    {
        _a = 0,
        _b = 1,
        _c = 2,
        _d = 4,
        _e = 8,
        _f = 16,
    }
}
