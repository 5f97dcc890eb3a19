using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A conditional formatting rule: its priority among the rules of the sheet and the
    /// ConditionalFormatting (cell ranges) that holds it.
    /// </summary>
    public interface IConditionalFormattingRule : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Gets or sets the priority of the rule; 1 is applied first.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Gets or sets the ConditionalFormatting that contains this rule.
        /// </summary>
        ConditionalFormatting ConditionalFormatting { get; set; }
    }
}
