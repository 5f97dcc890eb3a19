using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A rule that paints into the cell itself (data bars, icon sets) before its text.
    /// </summary>
    public interface IPrePaintTextConditionalFormattingRule : IConditionalFormattingRule
    {
        /// <summary>
        /// Gets whether only the conditional format is painted, without the cell value.
        /// </summary>
        bool ShowConditionalFormatOnly { get; }

        /// <summary>
        /// Paints the rule into the cell rectangle and tells what is left for the text.
        /// </summary>
        PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);

        /// <summary>
        /// Tells what the rule does to the cell without painting it.
        /// </summary>
        PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);

        /// <summary>
        /// Gets the size the cell needs with the rule painted into it.
        /// </summary>
        Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool showCFOnly);
    }
}
