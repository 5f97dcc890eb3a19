using System;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Each sparkline is bound to a single cell by its Row and Column.
    /// </summary>
    public interface ISparkline : IPropertyChangedNotification, ISerializeSupport, ISerializable, ICloneable
    {
        /// <summary>
        /// Get row index of the Sparkline.
        /// </summary>
        int Row { get; set; }

        /// <summary>
        /// Get column index of the Sparkline.
        /// </summary>
        int Column { get; set; }

        /// <summary>
        /// The data format depends on the implementation, so callers need to cast it.
        /// </summary>
        object GetSparkLineData();
        /// <summary>
        /// Raised when the sparkline needs repainting.
        /// </summary>
        event EventHandler Updated;
    }
}
