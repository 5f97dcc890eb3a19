namespace FarPoint.Excel
{
    /// <summary>
    /// Line dashing of an Office drawing line.
    /// </summary>
    public enum LineCapStyle
    {
        _a = 0,
        _b = 1,
        _c = 2,
        _d = 3,
        _e = 4,
        _f = 5,
        _g = 6,
        _h = 7,
        _i = 8,
        _j = 9,
        _k = 10,
    }
}
