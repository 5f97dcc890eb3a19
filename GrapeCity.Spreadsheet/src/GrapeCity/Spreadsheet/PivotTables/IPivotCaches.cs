namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The pivot caches of a workbook.</summary>
    public interface IPivotCaches
    {
        int Count { get; }

        IPivotCache this[int index] { get; }

        /// <summary>A cache over a table (its header row names the fields).</summary>
        IPivotCache Create(ITable table);

        /// <summary>A cache over a block of cells whose first row names the fields.</summary>
        IPivotCache Create(IRange range);
    }
}
