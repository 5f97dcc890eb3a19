namespace FarPoint.Excel
{
    /// <summary>
    /// The line end of an Office drawing line.
    /// </summary>
    public enum ArrowheadType
    {
        _a = 0,
        _b = 1,
        _c = 2,
        _d = 3,
        _e = 4,
        _f = 5,
    }
}
