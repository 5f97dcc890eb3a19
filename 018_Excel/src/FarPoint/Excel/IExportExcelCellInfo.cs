using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The interface is only used by OptimizedMemoryExcelExport method to export Excel file.
    /// It is not for user to use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IExportExcelCellInfo
    {
        /// <summary>
        /// Gets the Row Index of current cell
        /// </summary>
        int RowIndex { get;}

        /// <summary>
        /// Gets the Column Index of current cell
        /// </summary>
        int ColumnIndex { get; }

        /// <summary>
        /// Gets the cell value.
        /// </summary>
        object CellValue { get; }

        /// <summary>
        /// Gets the cell formula.
        /// </summary>
        object CellFormula { get; }

        /// <summary>
        /// Gets the style index in style table of worksheet
        /// </summary>
        int StyleIndex { get; }

    }
}
