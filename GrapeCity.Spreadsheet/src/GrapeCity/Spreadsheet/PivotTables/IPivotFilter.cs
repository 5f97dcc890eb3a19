namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A label, value or date filter of a pivot field.</summary>
    public interface IPivotFilter
    {
        PivotFilterType FilterType { get; }

        IPivotField DataField { get; }

        object Value1 { get; }

        object Value2 { get; }

        bool WholeDayFilter { get; }

        AutoFilter AutoFilter { get; }
    }
}
