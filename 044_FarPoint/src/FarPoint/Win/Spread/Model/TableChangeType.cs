using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Specifies the change type of the TableChangedEventArgs object.
    /// </summary>
    public enum TableChangeType
    {
        /// <summary>
        /// Indicates that the range has changed.
        /// </summary>
        Range,

        /// <summary>
        /// Indicates that the style has changed.
        /// </summary>
        Style,

        /// <summary>
        /// Indicates that the name has changed.
        /// </summary>
        Name,
    }
}
