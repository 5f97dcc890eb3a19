namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The source data of pivot tables.</summary>
    public interface IPivotCache
    {
        IRange SourceRange { get; }

        /// <summary>Creates a pivot table whose top-left cell is <paramref name="destination"/>.</summary>
        IPivotTable CreatePivotTable(IRange destination);

        IPivotTable CreatePivotTable(IRange destination, string name);

        /// <summary>Reads the source cells again.</summary>
        void Refresh();

        /// <summary>Whether the cache reads its source again when the file is opened.</summary>
        bool RefreshOnFileOpen { get; set; }
    }
}
