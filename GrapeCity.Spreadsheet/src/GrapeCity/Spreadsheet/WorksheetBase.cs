namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// What every sheet has: its name and its size.
    /// </summary>
    public abstract class WorksheetBase
    {
        public const int MaxRowCount = 1048576;
        public const int MaxColumnCount = 16384;

        protected WorksheetBase(string name)
        {
            Name = name;
            RowCount = MaxRowCount;
            ColumnCount = MaxColumnCount;
        }

        public virtual string Name { get; set; }

        public virtual int RowCount { get; set; }

        public virtual int ColumnCount { get; set; }
    }
}
