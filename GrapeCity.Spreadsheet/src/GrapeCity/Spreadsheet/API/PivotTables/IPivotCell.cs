using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.API.PivotTables
{
    /// <summary>What a cell of a pivot table shows: its kind, field and items.</summary>
    public interface IPivotCell
    {
        PivotCellType PivotCellType { get; }

        IPivotField PivotField { get; }

        IPivotField DataField { get; }

        IPivotItems RowItems { get; }

        IPivotItems ColumnItems { get; }

        IRange Range { get; }
    }
}
