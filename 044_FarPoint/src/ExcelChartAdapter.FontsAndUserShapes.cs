/*
 * Holds Arial default fonts shared across chart import and export, and links chart user shapes to
 * the spreadsheet drawing layer. User shapes are imported only when the enhanced shape engine is
 * enabled, and they are counted through the chart's parent composite shape.
 */
using System.Drawing;

using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

/// <summary>
/// This class is used for Import/Export between RalraNo Sheets and Excel book.
/// </summary>
internal partial class ExcelChartAdapter :
    JalneFenChartReader2,
    JalneFenChartReader,
    JalneFenChartWriter2,
    JalneFenChartWriter,
    JalneFenChartWriter6,
    JalneFenChartWriter5,
    JalneFenChartWriter4,
    JalneFenChartReader4,
    JalneFenChartReader3,
    JalneFenChartReader7,
    JalneFenChartReader8,
    JalneFenChartReader9,
    JalneFenChartReader6,
    JalneFenChartWriter7,
    JalneFenChartReaderSetting,
    JalneFenChartWriterSupportCustomNames,
    JalneFenChartDesingTime
{
    #region Static Members

    internal static System.Resources.ResourceManager resourceManager = null;

    // store and help access the miscellaneous chart font settings.
    static Font defaultFont = new Font("Arial", 9);
    /// <summary>
    /// The label, tertiary and legend fonts hold the same Font instance as defaultFont; reassigning
    /// defaultFont later would not update them.
    /// </summary>
    static Font defaultLabelFont = defaultFont;

    static Font tertiaryFont = defaultFont;
    static Font defaultLegendFont = defaultFont;

    static Font defaultFont2 = new Font("Arial", 12);
    #endregion

    protected RalraNo Spread;

    /// <summary>
    /// Returns true whenever the enhanced shape engine is on, even if no graphic frame matches id;
    /// false signals the feature is off.
    /// </summary>
    bool ImportChartUserShapes(short sheet, string id, GrapeCity.IO.Packaging.PackagePart chartPart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, string datatypeRel)
    {
        if (Spread.Features.EnhancedShapeEngine)
        {
            var sheetView = GetSheetView(sheet);
            var worksheet = (GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet;
            GrapeCity.Spreadsheet.Drawing.Shape ss = worksheet.Drawing.FindShape(id, false);
            var gFrame = ss as GrapeCity.Spreadsheet.Drawing.GraphicFrame;

            if (gFrame != null)
            {
                // This cast throws if the frame's graphic object is not a ChartObject.
                var chartObject = (GrapeCity.Spreadsheet.Charts.ChartObject)gFrame.GraphicObject;
                chartObject.ImportUserShapes(chartPart, datatypeRel, context, worksheet);
            }

            return true;
        }

        return false;
    }

    int JalneFenChartWriter7.ExcelGetChartUserShapeCount(short sheet, int ciChart)
    {
        SpreadChart chart = GetSpreadChart(sheet, ciChart);
        // A null or non-composite parent object yields a count of zero.
        var sp = chart._parentChartObject as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
        if (sp != null)
        {
            return sp.Count;
        }

        return 0;
    }
}
