using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The pre-paint members that take the result the worksheet rules computed for the cell.
    /// </summary>
    internal interface IPrePaintConditionalRule
    {
        PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GrapeCity.Spreadsheet.CfExecutedResult result);

        PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GrapeCity.Spreadsheet.CfExecutedResult result);

        Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool showCFOnly, GrapeCity.Spreadsheet.CfExecutedResult result);
    }
}
