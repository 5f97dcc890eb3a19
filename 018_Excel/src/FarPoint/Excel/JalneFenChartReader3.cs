using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// To support lossless import and export, using this interface to set the information of other entity class.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader3 : JalneFenChartReader2
    {
        /// <summary>
        /// Places a chart by its anchor cells plus offsets inside those cells, matching how a
        /// workbook stores chart placement.
        /// </summary>
        bool ExcelSetChartPosAndSize(short sheet, int chartIndex, int left, int right, int top, int bottom,
                                    double leftOffset, double rightOffset, double topOffset, double bottomOffset);
    }
}
