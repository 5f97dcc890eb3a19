using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotTable
    {
        string Name { get; set; }

        IPivotCache PivotCache { get; }

        IPivotFields PivotFields { get; }

        IPivotFields DataFields { get; }

        ITableStyle TableStyle { get; set; }

        IRange TableRange { get; }

        string GrandTotalName { get; set; }

        IPivotField AddDataField(IPivotField field, string caption, ConsolidationFunction function);

        void Refresh();

        IPivotFields RowFields { get; }

        IPivotFields ColumnFields { get; }

        IPivotFields PageFields { get; }

        /// <summary>The "Values" field standing for the data fields on the rows or columns, or null with fewer than two data fields.</summary>
        IPivotField DataPivotField { get; }

        /// <summary>The table without its page fields.</summary>
        IRange TableRange1 { get; }

        /// <summary>The table with its page fields.</summary>
        IRange TableRange2 { get; }

        /// <summary>The cell the table starts at (its top-left cell, page fields left out).</summary>
        WorksheetReference Location { get; }

        /// <summary>Whether the table shows the grand total row below its rows.</summary>
        bool ColumnGrand { get; set; }

        /// <summary>Whether the table shows the grand total column right of its columns.</summary>
        bool RowGrand { get; set; }

        /// <summary>Whether several data fields go down the rows (not across the columns).</summary>
        bool DataOnRows { get; set; }

        bool FieldListSortAscending { get; set; }

        Order PageFieldOrder { get; set; }

        IPivotFormulas PivotFormulas { get; }
    }
}
