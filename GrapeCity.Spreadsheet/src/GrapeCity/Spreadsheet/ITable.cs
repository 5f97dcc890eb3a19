namespace GrapeCity.Spreadsheet
{
    /// <summary>A table (list object) on a worksheet: a header row and data rows, optionally filled from a data source.</summary>
    public interface ITable
    {
        string Name { get; set; }

        IWorksheet Worksheet { get; }

        /// <summary>The whole table, header row included.</summary>
        IRange Range { get; }

        /// <summary>The rows below the header.</summary>
        IRange DataRange { get; }

        bool ShowHeaders { get; set; }

        bool ShowAutoFilter { get; set; }

        bool AutoGenerateColumns { get; set; }

        /// <summary>A DataTable, DataView or list of rows; setting it writes its rows into the table's cells.</summary>
        object DataSource { get; set; }

        ITableStyle TableStyle { get; set; }

        /// <summary>The header text of each column.</summary>
        string[] ColumnNames { get; }

        void Delete();

        /// <summary>The columns of the table.</summary>
        System.Collections.Generic.IList<TableColumn> TableColumns { get; }

        /// <summary>The table's auto filter, or null.</summary>
        AutoFilter AutoFilter { get; }

        bool ShowTotals { get; set; }

        bool ShowTableStyleRowStripes { get; set; }

        bool ShowTableStyleColumnStripes { get; set; }

        bool ShowTableStyleFirstColumn { get; set; }

        bool ShowTableStyleLastColumn { get; set; }
    
        /// <summary>The slicers that filter the table.</summary>
        System.Collections.Generic.IList<Slicers.ISlicer> Slicers { get; }
    }
}
