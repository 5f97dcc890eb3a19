using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A rule that depends on the values of its whole cell range (data bars, top ranked, average...).
    /// </summary>
    internal interface IConditionalFormattingDataRule
    {
        /// <summary>
        /// Gets whether the rule needs the maximum, minimum and average of the range.
        /// </summary>
        bool MaxMinAverageRequires { get; }

        /// <summary>
        /// Gets whether the rule needs all the values of the range.
        /// </summary>
        bool ValuesRequires { get; }

        /// <summary>
        /// Tells the rule that the data of its range changed.
        /// </summary>
        void NotifyDataChanged();
    }
}
