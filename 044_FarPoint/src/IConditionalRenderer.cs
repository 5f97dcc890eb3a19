/*
 * Conditional formatting rule that can also paint a cell, report its effect without painting, and
 * measure a preferred size. Each of these takes the appearance, value, zoom factor and an executed
 * result.
 */
using FarPoint.Win.Spread;
using System;
using System.Drawing;

/// <summary>
/// An implementer must also provide cloning and property-change notification, on top of the two
/// rule interfaces.
/// </summary>
internal interface IConditionalRenderer : IPrePaintTextConditionalFormattingRule, IConditionalFormattingRule, ICloneable, System.ComponentModel.INotifyPropertyChanged
{
    PrePaintTextResult PaintCell(Graphics g, Rectangle rect, Appearance appearance, object value, bool option1, bool option2, float zoomFactor, GrapeCity.Spreadsheet.CfExecutedResult result);

    PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool option1, bool option2, float zoomFactor, GrapeCity.Spreadsheet.CfExecutedResult result);

    Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool option, GrapeCity.Spreadsheet.CfExecutedResult result);
}
