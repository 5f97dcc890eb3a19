/*
 * Declares a cloneable, serializable collection of ISparkline items that share one
 * ISparklineSetting and one ISparklineRenderer, with indexed access and Updated and ClearItems
 * events.
 */
using FarPoint.Win.Spread;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// At design time, groups are written to code by the named CodeDom serializer, which is loaded
    /// by its assembly-qualified name.
    /// </summary>
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.SparklineGroupCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public interface ISparklineGroup : ICollection<ISparkline>, IEnumerable<ISparkline>, IEnumerable, ISerializeSupport, ISerializable, INotifyItemChanged, ICloneable
    {
        ISparklineSetting Setting { get; set; }
        ISparklineRenderer Renderer { get; set; }

        ISparkline this[int index] { get; }
        event EventHandler Updated;

        event EventHandler ClearItems;

        /// <summary>
        /// Declared apart from ICloneable.Clone; it returns a new ISparklineGroup.
        /// </summary>
        ISparklineGroup CloneSetting();
    }
}
