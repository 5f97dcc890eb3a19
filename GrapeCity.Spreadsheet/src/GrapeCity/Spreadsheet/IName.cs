namespace GrapeCity.Spreadsheet
{
    /// <summary>A defined name (a named range or formula).</summary>
    public interface IName
    {
        string Name { get; set; }

        /// <summary>What the name stands for, as a formula ("=Sheet1!$A$1:$B$3").</summary>
        string RefersTo { get; set; }

        string RefersToR1C1 { get; set; }

        string Comment { get; set; }

        bool Visible { get; set; }

        /// <summary>The sheet the name belongs to; null for a workbook name.</summary>
        IWorksheet Scope { get; }

        /// <summary>The sheet the name belongs to; null for a workbook name.</summary>
        IWorksheet Worksheet { get; }

        string GetRefersTo(int row, int column);

        bool SetRefersTo(int row, int column, string formula);

        IRange RefersToRange(int row, int column);

        /// <summary>True for a workbook name that stands for a value, not cells (a workbook parameter such as a slicer cache's "=#N/A").</summary>
        bool ValidWorkbookParameter { get; }

        void Delete();
    }
}
