using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of the table change types.
    /// </summary>
    public enum TableChangeType
    {
        /// <summary>
        /// The table range is changed.
        /// </summary>
        Range,
        /// <summary>
        /// The table style is changed.
        /// </summary>
        Style,
        /// <summary>
        /// The table name is changed.
        /// </summary>
        Name
    }
}
