namespace GrapeCity.Spreadsheet
{
    /// <summary>A defined name (a named range or formula).</summary>
    public interface IName
    {
        string Name { get; }

        /// <summary>What the name stands for, as a formula ("=Sheet1!$A$1:$B$3").</summary>
        string RefersTo { get; set; }

        string Comment { get; set; }

        /// <summary>The sheet the name belongs to; null for a workbook name.</summary>
        IWorksheet Scope { get; }

        void Delete();
    }
}
