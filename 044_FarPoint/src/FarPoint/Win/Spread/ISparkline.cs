using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines a single sparkline.
    /// </summary>
    public interface ISparkline
        : IPropertyChangedNotification
        , ISerializeSupport
        , System.Runtime.Serialization.ISerializable
        , System.ICloneable
    {
        /// <summary>
        /// Gets/Sets the row of cell containing the sparkline. -1 means unbound.
        /// </summary>
        int Row { get; set; }
        /// <summary>
        /// Gets/Sets the column of cell containing the sparkline. -1 means unbound.
        /// </summary>
        int Column { get; set; }
        /// <summary>
        /// Gets the underly sparkline data.
        /// </summary>
        /// <returns>
        /// A object implements <see cref="IEnumerable&lt;float&gt;" /> interface.
        /// </returns>
        object GetSparkLineData();
        /// <summary>
        /// Indicates the data is updated.
        /// </summary>
        event EventHandler Updated;
    }
}
