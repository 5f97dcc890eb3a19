using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines a group of sparklines.
    /// </summary>
    [DesignerSerializer(typeof(SparklineGroupCodeDomSerializer), typeof(CodeDomSerializer))]
    public interface ISparklineGroup
        : ICollection<ISparkline>
        , System.Collections.Generic.IEnumerable<ISparkline>
        , System.Collections.IEnumerable
        , ISerializeSupport
        , System.Runtime.Serialization.ISerializable
        , INotifyItemChanged
        , ICloneable
    {
        /// <summary>
        /// Gets/Sets the sparkline setting, applied to all sparklines in this group.
        /// </summary>
        ISparklineSetting Setting { get; set; }
        /// <summary>
        /// Gets/Sets the sparkline renderer, used to render all sparklines in this group.
        /// </summary>
        ISparklineRenderer Renderer { get; set; }
        /// <summary>
        /// Gets the object at zero-based index.
        /// </summary>
        /// <param name="index">The zero-bass index.</param>
        /// <returns>The object at the specified index.</returns>
        ISparkline this[int index] { get; }
        /// <summary>
        /// Occurred when a property or indexed object in the sparkline group is updated.
        /// </summary>
        event EventHandler Updated;
        /// <summary>
        /// Occurred when all items in the sparkline group are cleared.
        /// </summary>
        event EventHandler ClearItems;
        /// <summary>
        /// Clone the sparkline group without copy any sparklines inside it.
        /// </summary>
        /// <returns>A SparklineGroup object without any sparkline.</returns>
        ISparklineGroup CloneSetting();
    }
}
