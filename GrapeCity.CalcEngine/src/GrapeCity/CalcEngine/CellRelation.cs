using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Which parts of a cell reference are relative to the cell holding the formula ($ marks the absolute parts).
    /// </summary>
    [Flags]
    public enum CellRelation
    {
        Absolute = 0,
        RowRelative = 1,
        ColumnRelative = 2,
        Relative = RowRelative | ColumnRelative,
    }
}
