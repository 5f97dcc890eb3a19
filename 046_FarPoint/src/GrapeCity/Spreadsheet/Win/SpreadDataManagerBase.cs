namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The data manager of a grid worksheet: the worksheet's data manager that can be bound to a data
    /// source (the grid's DataBindingManager binds the sheet's rows and columns to it).
    /// </summary>
    public abstract class SpreadDataManagerBase : GrapeCity.Spreadsheet.Data.DataManager
    {
        protected SpreadDataManagerBase(Worksheet worksheet)
            : base(worksheet)
        {
        }

        /// <summary>Binds the sheet to a data source: its columns and rows are made again from it.</summary>
        internal abstract void SetDataSource(object dataSource);
    }
}
