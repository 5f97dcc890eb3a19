using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents the data for a series of histogram bar.
	/// </summary>
	/// <remarks>
	/// A data series is a single dependent variable that is plotted against one or more independent variables.
	/// By default the bars of this series are drawn without a gap between them.
	/// </remarks>
	[ Serializable, TypeConverter( typeof(GenericTypeConverter<HistogramBar>))]
	public class HistogramBar : BarSeries, ISerializable
	{
		private bool isReadXml;
		private const float DefaultGapWidth = 0;
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="HistogramBar"/> class.
		/// </summary>
		/// <remarks>
		/// This is the initial constructor of the histogram bar series. 
		/// It contains all the basic elements to represent a histogram bar series.
		/// </remarks>
		public HistogramBar()
		{
			// A gap width of zero makes the bars touch, which is what separates this series from a
			// plain bar series.
			GapWidth=DefaultGapWidth;
			// Category names use manual scrolling here, unlike whatever the base class sets up.
			categoryData=new EnhanceStringCollection(ScrollMode.Manual);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="HistogramBar"/> class with a specified
		/// <see cref="HistogramBar"/>.
		/// </summary>
		/// <param name="series"> Specified a histogram bar series.</param>
		public HistogramBar(HistogramBar series):base(series)
		{
			GapWidth=series.GapWidth;
			// The category names are copied into a new collection rather than shared, so editing
			// the clone's names leaves the source unchanged.
			categoryData=new EnhanceStringCollection(series.CategoryNames,ScrollMode.Manual);
		}
		#endregion

        
		#region Properties
		/// <summary>
		/// Not supported by this series type. Setting this property has no effect.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override int LegendAreaId
		{
			get { return base.LegendAreaId; }
			// The setter is empty on purpose: assigning a legend area id is silently dropped.
			set{}
		}
		internal override void ValidateLabelRotationAngle(int value)
		{
			CheckLabelRotationAngle(value);
		}
		internal override void ValidateLabelTextDirection(TextDirection a)
		{
			CheckLabelTextDirection(a);
		}
		/// <summary>
		/// This property is whether to display different color to each category in one chart area.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool VaryColors
		{
			get { return false; }
		}
		/// <summary>
		/// Obsolete. This property is whether the X-axis origin should be automatically calculated.
		/// Always returns true for this series type.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool AutoOrigin
		{
			get{ return true ; }
		}
		/// <summary>
		/// Obsolete. Always returns 0.
		/// </summary>  
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override double Origin
		{
			get { return 0;}
		}
		/// <summary>
		/// This property gets a value indicating whether the series is visible.
		/// Always returns true for this series type.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override bool Visible
		{
			get { return true ; }
		}
		/// <summary>
		/// Gets the name of category.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override StringCollection CategoryNames
		{
			get { return base.CategoryNames; }
		}
		/// <summary>
		/// Returning false keeps the designer from writing category names, which this series does
		/// not expose for editing.
		/// </summary>
		private bool ShouldSerializeCategoryNames()
		{
			return false;
		}
		/// <summary>
		/// Gets the value of series.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override DoubleCollection Values
		{
			get { return base.Values; }
		}
		private bool ShouldSerializeValues()
		{
			return false;
		}
		/// <summary>
		/// Gets or sets a data source of the series name.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override object SeriesNameDataSource
		{
			get { return base.SeriesNameDataSource; }
			set
			{
				// Property setters run while the series is read from XML, so the exception is
				// suppressed during ReadXml; at any other time assigning a data source is
				// rejected.
				if (!isReadXml)
					throw new NotSupportedException(FarPoint.Win.Chart.DefaultResources.ResourceManager.GetString(HistogramSeries.NotsupportedSeriesNameString));
			}
		}
		private bool ShouldSerializeSeriesNameDataSource()
		{
			return false;
		}
		/// <summary>
		/// Gets a column name in the data source.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string SeriesNameDataField
		{
			get { return base.SeriesNameDataField; }
		}
		/// <summary>
		/// Gets the name of series.
		/// </summary>
		[Obsolete]
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string SeriesName
		{
			get { return base.SeriesName; }
		}
		#endregion


		/// <summary>
		///Read this series's data form an XML stream.
		/// </summary>
		/// <param name="reader">An XML stream.</param>
		public override void ReadXml(XmlReader reader)
		{
			// The flag must be set before the base reader runs, because that reader assigns
			// SeriesNameDataSource and would otherwise throw.
			isReadXml=true;

			base.ReadXml(reader);			

			// This reset runs only when the base reader returns normally; if it throws, the flag
			// stays true and later assignments are silently ignored.
			isReadXml=false;
		}
		#region Clone
		/// <summary>
		/// Clone this object.
		/// </summary>
		public override object Clone()
		{
			// Cloning goes through the copy constructor, so the gap width and category names are
			// carried over.
			return new HistogramBar(this);
		}
		internal override int ErrorBarCapacity
		{
			// Histogram bars take no error bars.
			get { return 0; }
		}
		#endregion Clone
		#region ISerializable Members



		/// <summary>
		/// Initializes a new instance of the <see cref="HistogramBar"/> class.
		/// A protected constructor for Serializable
		/// </summary>
		/// <param name="info">A serialization information.</param>
		/// <param name="context">A streaming context.</param>
		protected HistogramBar(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}


		void ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Only the base data is written; this class adds no serialized fields of its own.
			base.GetObjectData(info,context);
		}

		#endregion
		#region public property
		/// <summary> 
		/// Gets or sets the value of the decimal type between 0 to 1 that represents the amount to decrease the width of bars.
		/// </summary>
		[
		FpCategory("Category_Appearance"),
		ResourceKey("GapWidth"),
		DefaultValue( DefaultGapWidth)
		]
		public new float GapWidth
		{
			get
			{
				return base.GapWidth;
			}
			set
			{
				base.GapWidth= value;
			}
		}
		#endregion
	}

}
