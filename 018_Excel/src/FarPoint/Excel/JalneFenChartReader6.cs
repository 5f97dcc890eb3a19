using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// To support lossless import and export, using this interface to set the information of other entity class.
    /// This class is used for chart titile, axis title in the chart.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenChartReader6 : JalneFenChartReader4
    {
        /// <summary>
        /// Set axis title.
        /// </summary>
        /// <param name="sheet">The index of the sheet which contains the chart.</param>
        /// <param name="chartIndex">The index of the chart in the sheet.</param>
        /// <param name="plotAreaType">The PlotAreaType of the chart.</param>
        /// <param name="axisType">The AxisType of the axes.</param>
        /// <param name="index">The index of the axes.</param>
        /// <param name="axisTitle">The title text.</param>
        /// <param name="font">The title font.</param>
        /// <param name="fontColor">The font color.</param>
        /// <param name="textDirection">The direction of the title text.</param>
        /// <param name="textRotationAngle">The rotation angle of the title text.</param>
        /// <param name="left">The relative position of the top left corner of the title to the top left corner of the chart.</param>
        /// <param name="top">The relative position of the left top corner of the title to the top left corner of the chart.</param>
        /// <param name="isXML">A bool specific export format.</param>
        /// <param name="isDefaultPosition">A bool value which identify whether the left and the top positions are load from x and y. If it is true, use x and y as the positions.</param>
        /// <returns>The indication of whether the method succeed.</returns>
        bool ExcelSetAxisTitle(short sheet, int chartIndex, PlotAreaType plotAreaType, AxisType axisType, int index,
           string axisTitle, Font font, Color fontColor, TextVerticalType textDirection, int textRotationAngle, float left, float top, bool isXML, bool isDefaultPosition);
    }
}
