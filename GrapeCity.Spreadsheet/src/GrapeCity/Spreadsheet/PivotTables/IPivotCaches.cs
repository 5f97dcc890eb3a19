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

        /// <summary>A cache over a table, or a block given as an A1 reference, named by text.</summary>
        IPivotCache Create(string source);
    }
}
