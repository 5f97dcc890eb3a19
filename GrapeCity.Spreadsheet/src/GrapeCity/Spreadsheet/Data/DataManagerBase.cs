namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>What binds a sheet to a data source: the source, its member, and where rows not yet in the source are typed.</summary>
    public abstract class DataManagerBase
    {
        protected DataManagerBase(Worksheet worksheet)
        {
            Worksheet = worksheet;
            UnBoundNewRowIndex = -1;
        }

        public Worksheet Worksheet { get; }

        public object DataSource { get; set; }

        public string DataMember { get; set; }

        /// <summary>The row where a new record is typed before it joins the source, or -1.</summary>
        public int UnBoundNewRowIndex { get; set; }

        public bool IsBound => DataSource != null;

        /// <summary>Whether the bound data takes new rows (the row after the data where a record is typed).</summary>
        public bool DataAllowAddNew { get; set; } = true;

        public virtual void Dispose()
        {
            DataSource = null;
        }
    }
}
