/*
 * Extends DoubleCollection for design-time use: the attributes attach a collection editor, a
 * CodeDom serializer and a type description provider, and GetDouble is overridden so reads past
 * the end give NaN. Reads within range go to the base collection unchanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// DoubleCollection that yields NaN for indexes beyond its items.
	/// </summary>
	[Serializable]
	[Editor("FarPoint.Win.Chart.Design.DoubleCollectionEditor, FarPoint.Win.Chart.Design, version=18.0.20241.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.CustomizedCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, version=18.0.20241.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeDescriptionProvider(typeof(DoubleCollectionTypeDescriptionProvider))]
	internal class DesignerDoubleCollection : DoubleCollection
	{
		public DesignerDoubleCollection()
		{
		}

		/// <summary>
		/// Construction from an existing collection is handled entirely by the base constructor.
		/// </summary>
		public DesignerDoubleCollection(DoubleCollection source)
			: base(source)
		{
		}

        internal override double GetDouble(int index)
        {
            // Only reads at or past the end are caught: with Count 3, index 5 returns NaN, while
            // negative indexes still go to the base.
            if (index >= Count) return Double.NaN;
                        
            return base.GetDouble(index);
        }
	}
}
