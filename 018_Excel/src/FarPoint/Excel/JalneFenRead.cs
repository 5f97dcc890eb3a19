using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Receives what is read from a workbook file, whatever its format; the host (the grid or the
    /// web control) builds its sheets from these calls.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    [CLSCompliant(false)]
    public interface JalneFenRead
    {
        /// <summary>Adds a sheet; sheetState is 0 visible, 1 hidden, 2 very hidden.</summary>
        bool ExcelAddSheet(string sheetName, byte sheetState);

        /// <summary>Sets a cell value: a string, double, bool, DateTime, calc error or null.</summary>
        bool ExcelSetCellValue(short sheetIndex, int row, int column, object value);

        /// <summary>Adds a named cell style read from the styles part.</summary>
        bool ExcelSetStyle(ExcelXMLStyle xmlStyle, string name, int id);

        /// <summary>Called once after the whole workbook has been read or written.</summary>
        void Finish();

        /// <summary>The host's receiver of the charts read; null when the host takes no charts.</summary>
        JalneFenChartReader ExcelChartReader { get; }
    }
}
