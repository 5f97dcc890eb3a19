using System.Drawing;
using FarPoint.Excel.EntityClassLibrary.DrawingEx;
using CT_OfficeStyleSheet = FarPoint.Excel.EntityClassLibrary.DrawingML.CT_OfficeStyleSheet;

using FarPoint.Excel;
    internal partial class ChartAxisBuilder
    {
        /// <summary>
        /// The fill a chart style entry gives (its theme colours resolved against the theme): a solid
        /// fill gives its colour; a gradient its first and last stops, shaded left to right as the
        /// writer's angle 0 is; no fill in the entry gives an empty fill. The colour style is the
        /// one the entry's colours were taken from (the caller has already put them in).
        /// </summary>
        internal static void GetStyleEntryFill(CT_OfficeStyleSheet theme, CT_StyleEntry styleEntry, CT_ColorStyle colorStyle, out FillInfo fill)
        {
            fill = new FillInfo();
            CT_ShapeProperties shape = styleEntry != null ? styleEntry.spPr : null;
            if (shape == null)
                return;
            if (shape.solidFill != null)
            {
                fill.ForeColor = ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(shape.solidFill.schemeClr, theme);
            }
            else if (shape.gradFill != null && shape.gradFill.gsLst != null && shape.gradFill.gsLst.Length > 0)
            {
                CT_GradientStop[] stops = shape.gradFill.gsLst;
                fill.ForeColor = ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(stops[0].schemeClr, theme);
                fill.BackColor = ExcelXMLHelpers.ChartEx_GetColorByDrawingColor(stops[stops.Length - 1].schemeClr, theme);
                fill.ShadingStyle = ShadingStyle.Horizontal;
            }
        }
    }
