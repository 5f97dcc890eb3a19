/*
 * Funnel chart series built on BarSeries that keeps its own list of category names and its own
 * list of values. Each list is wrapped in a collection whose Changed event is forwarded to the
 * series' OnChanged. Several bar properties are pinned to fixed values on read, and the error-bar
 * capacity is reported as 0. Copying goes through the copy constructor, which Clone also uses, and
 * serialization adds nothing beyond what the base class writes.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

namespace FarPoint.Win.Chart
{
	/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;T:FarPoint.Win.Chart.FunnelSeries&quot;]"/>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<FunnelSeries>))]
	public class FunnelSeries : BarSeries, ICloneable, IXmlSerializable, ICategorySeriesData, IChartDataHost, ISerializable
	{
		/// <summary>
		/// Must stay equal to the DefaultValue attribute on GapWidth. The designer treats a value
		/// matching that attribute as unchanged and skips writing it, so the constructor's
		/// assignment and the attribute need to agree.
		/// </summary>
		private const float DefaultGapWidth = 0.06f;

		private const bool DefaultLabelVisible = true;

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.FunnelSeries.#ctor&quot;]"/>
		public FunnelSeries()
		{
			// Goes through the overridden property, which simply stores into the base, so both
			// defaults start in step with their DefaultValue attributes.
			GapWidth = DefaultGapWidth;
			LabelVisible = true;
			// Each collection is hooked up right after creation, so any edit to names or values
			// raises the series' Changed notification.
			this.categoryData = new EnhanceStringCollection();
			this.categoryData.Changed += this.OnCategoryNamesChanged;
			this.valuesCollection = new PaddedDoubleCollection();
			this.valuesCollection.Changed += this.OnValuesChanged;
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;M:FarPoint.Win.Chart.FunnelSeries.#ctor(FarPoint.Win.Chart.FunnelSeries)&quot;]"/>
		public FunnelSeries(FunnelSeries group) : base(group)
		{
			// Creates new collection objects from the source's collections, so the copy's handlers
			// are attached to collections the copy holds.
			this.categoryData = new EnhanceStringCollection(group.categoryData);
			this.categoryData.Changed += this.OnCategoryNamesChanged;
			this.valuesCollection = new PaddedDoubleCollection(group.Values);
			this.valuesCollection.Changed += this.OnValuesChanged;
		}

		private void OnCategoryNamesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.Count&quot;]"/>
		public override int Count
		{
			get
			{
				// The longer of the two lists decides the point count: with 3 category names and 5
				// values, Count is 5.
				return Math.Max(CategoryNames.Count, Values.Count);
			}
		}

		IDataSourceHolder ICategorySeriesData.CategoryNames
		{
			get
			{
				return CategoryNames;
			}
		}

		BorderStyleKind ICategorySeriesData.ChartType
		{
			get
			{
				return BorderStyleKind.Sunken;
			}
		}

		IDataSourceHolder ICategorySeriesData.Values
		{
			get
			{
				return Values;
			}
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.Clone&quot;]"/>
		public virtual object Clone()
		{
			// Returns a FunnelSeries built by the copy constructor, so the clone gets its own
			// newly created name and value collections.
			return new FunnelSeries(this);
		}

		private void OnValuesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Leaves all restoring to the base constructor. GetObjectData below likewise writes only
		/// what the base writes, so the two stay symmetric.
		/// </summary>
		protected FunnelSeries(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		internal override int ErrorBarCapacity
		{
			get
			{
				// A funnel takes no error bars.
				return 0;
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		internal override void ValidateLabelTextDirection(FarPoint.Win.Chart.TextDirection direction)
		{
			CheckLabelTextDirection(direction);
		}

		internal override void ValidateLabelRotationAngle(int value)
		{
			CheckLabelRotationAngle(value);
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.LabelVisible&quot;]"/>
		[FpCategory("Category_Labels")]
		[DefaultValue(true)]
		[ResourceKey("Series_LabelVisible")]
		public override bool LabelVisible
		{
			get
			{
				// Pass-through override that carries the designer attributes. DefaultValue(true)
				// matches the constructor setting LabelVisible to true.
				return base.LabelVisible;
			}

			set
			{
				base.LabelVisible = value;
			}
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.VaryColors&quot;]"/>
		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool VaryColors
		{
			// Only the getter is overridden, so reads give false no matter what the base class may
			// store.
			get
			{
				return false;
			}
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.AutoOrigin&quot;]"/>
		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool AutoOrigin
		{
			// Fixed at true for reads, with Origin below fixed at 0. Both are hidden from the
			// property grid and from IntelliSense by the attributes above.
			get
			{
				return true;
			}
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.Origin&quot;]"/>
		[Obsolete]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override double Origin
		{
			get
			{
				return 0;
			}
		}

		/// <include dockroot="false" file="Doc/intellise.xml" path="/doc/file[@path=&quot;Chart/doc/intellise/FunnelSeries.xml&quot;]/Members/Member[@name=&quot;P:FarPoint.Win.Chart.FunnelSeries.GapWidth&quot;]"/>
		[FpCategory("Category_Appearance")]
		[DefaultValue(DefaultGapWidth)]
		[ResourceKey("GapWidth")]
		public override float GapWidth
		{
			// Pass-through so the DefaultValue attribute can point at DefaultGapWidth, 0.06.
			get
			{
				return base.GapWidth;
			}

			set
			{
				base.GapWidth = value;
			}
		}
	}
}
