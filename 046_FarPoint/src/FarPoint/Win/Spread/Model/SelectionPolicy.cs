using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of code that defines the sheet selection policy.
    /// </summary>
    public enum SelectionPolicy
    {
        /// <summary>
        /// Only one range can be selected.
        /// </summary>
        Single,
        /// <summary>
        /// Allows multiple ranges to be selected.
        /// </summary>
        Range,
        /// <summary>
        /// Allows multi-level selection.
        /// </summary>
        MultiRange,
    }
}
