using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Drawing;

using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// JalneFenXml interface provide methods for access and change the XML file.
    /// </summary>
    [CLSCompliantAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface JalneFenXml3 : FarPoint.Excel.JalneFenXml2
    {
        // add sparkline group
        bool ExcelAddSparklineGroup(short sheetIndex, Color colorSeries, Color colorNegative,
            Color colorAxis, Color colorMarkers, Color colorFirst, Color colorLast, Color colorHigh, Color colorLow,
            string formula, double manualMax, double manualMin, double lineWeight, short typeIndex, bool dateAxis,
            short displayEmptyCellsAs, bool markers, bool high, bool low, bool first, bool last, bool negative, 
            bool displayXAxis, bool displayHidden, short minAxisType, short maxAxisType, bool rightToLeft);

        // add sparkline
        bool ExcelAddSparkline(short sheetIndex, int sparklineGroupIndex, string formula, string location);

        // get sparkline Groups
        bool ExcelGetSparklineGroups(short sheetIndex, out CT_SparklineGroups group);

        // add Pict shape
        bool ExcelAddPictShape(short sheet, ExcelPictShape shape);

        // get Pict shapes
        ExcelPictShape[] ExcelGetPictShape(short sheet);
    }
}
