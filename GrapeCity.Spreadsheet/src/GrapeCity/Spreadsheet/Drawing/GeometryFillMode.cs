namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>GeometryFillMode values as the callers name them.</summary>
    public enum GeometryFillMode
    {
        NoFill = 0,
        /// <summary>The shape's fill as it is.</summary>
        Normal = 1,
        /// <summary>The fill darkened (by a quarter; by less with NormalMinus15).</summary>
        NormalMinus25 = 2,
        NormalMinus15 = 3,
        /// <summary>The fill lightened (by 40%; by less with NormalPlus20).</summary>
        NormalPlus40 = 4,
        NormalPlus20 = 5,
    }
}
