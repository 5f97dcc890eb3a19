namespace FarPoint.Excel
{
    /// <summary>
    /// The fill pattern of a cell format (the fls field of a BIFF8 XF record; the patternType of an
    /// Open XML fill lists the same patterns in the same order). None is a cell without fill.
    /// </summary>
    public enum FillPattern
    {
        None = 0,
        Solid = 1,
        MediumGray = 2,
        DarkGray = 3,
        LightGray = 4,
        DarkHorizontal = 5,
        DarkVertical = 6,
        DarkDown = 7,
        DarkUp = 8,
        DarkGrid = 9,
        DarkTrellis = 10,
        LightHorizontal = 11,
        LightVertical = 12,
        LightDown = 13,
        LightUp = 14,
        LightGrid = 15,
        LightTrellis = 16,
        Gray125 = 17,
        Gray0625 = 18,
    }
}
