using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A rule that, before a cell is painted, tells the style to paint it with.
    /// </summary>
    public interface IPrePaintConditionalFormattingRule : IConditionalFormattingRule
    {
        /// <summary>
        /// Evaluates the rule for the value of the cell at row, column.
        /// </summary>
        PrePaintResult Execute(int row, int column, object value);
    }
}
