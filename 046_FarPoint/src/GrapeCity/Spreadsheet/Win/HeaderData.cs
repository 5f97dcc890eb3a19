namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The custom row and column headers of a grid sheet laid out for saving: the range they cover
    /// in the saved sheet, their rows, columns and cells, and how many header rows and columns were
    /// put before the data. The grid's workbook builds one per sheet whose headers are saved.
    /// </summary>
    internal abstract class HeaderData
    {
        /// <summary>Only the corner (the cells above the row header) is saved.</summary>
        internal bool _exportSheetCornerOnly;

        /// <summary>The number of column header rows put above the data.</summary>
        internal int exportColumnHeaderRowCount;

        /// <summary>The number of row header columns put left of the data.</summary>
        internal int exportRowHeaderColumnCount;

        public abstract int FirstRow { get; }

        public abstract int LastRow { get; }

        public abstract int FirstColumn { get; }

        public abstract int LastColumn { get; }

        /// <summary>The number of rows GetExportRows gives.</summary>
        public abstract int RowCount { get; }

        /// <summary>The number of columns GetExportColumn gives.</summary>
        public abstract int ColumnCount { get; }

        internal abstract ISpreadExportExcelColumnInfo GetExportColumn(int index);

        internal abstract ISpreadExportExcelRowInfo GetExportRows(int index);

        /// <summary>Lets go of what was built for the save.</summary>
        internal virtual void Dispose()
        {
            exportColumnHeaderRowCount = 0;
            exportRowHeaderColumnCount = 0;
        }
    }
}
