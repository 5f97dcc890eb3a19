using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The conditional formattings of a sheet: each one a set of rules over cell ranges.
    /// </summary>
    public interface IConditionalFormattingModel : ICollection<ConditionalFormatting>
    {
        /// <summary>
        /// Occurs when a conditional formatting is added, removed or changed.
        /// </summary>
        event EventHandler<ConditionalFormattingModelEventArgs> Changed;

        /// <summary>
        /// Gets or sets the sheet the model belongs to.
        /// </summary>
        SheetView SheetView { get; set; }

        /// <summary>
        /// Stops raising change events until Resume is called as many times.
        /// </summary>
        void Suspend();

        /// <summary>
        /// Resumes raising change events.
        /// </summary>
        void Resume();

        /// <summary>
        /// Finds the conditional formattings whose ranges meet the cell range.
        /// </summary>
        ConditionalFormatting[] Find(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Finds the rules that apply to the cell, by priority.
        /// </summary>
        IConditionalFormattingRule[] FindRules(int row, int column);
    }
}
