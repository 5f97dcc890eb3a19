namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A field of a pivot table (a column of the source, or a data field summarising one).</summary>
    public interface IPivotField
    {
        string Name { get; set; }

        string SourceName { get; }

        PivotFieldOrientation Orientation { get; set; }

        /// <summary>The place among the fields of the same orientation (1 is the outermost).</summary>
        int Position { get; set; }

        ConsolidationFunction Function { get; set; }

        /// <summary>The page field's selected item; null shows all.</summary>
        object CurrentPage { get; set; }
    }
}
