using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a collection of data values that are rendered as points connected by a radar 
	/// chart line segments.
	/// </summary>
	[ Serializable() ]
	public abstract class RadarSeries : Series
	{

		/// <summary>
		/// Category names are shown as the radial axis labels; the collection is created in the
		/// constructor and never replaced.
		/// </summary>
		private StringCollection m_CategoryNames;
		private int m_YAxisId;
		private bool m_LabelContainsCategoryName;

		private const int DefaultYAxisId = 0;
		private const bool DefaultLabelContainsCategoryName = false;

		/// <summary>
		/// Creates a RadarSeries instance.
		/// </summary>
		protected RadarSeries()
		{
			m_CategoryNames = new StringCollection();
			m_YAxisId = DefaultYAxisId;
			m_LabelContainsCategoryName = DefaultLabelContainsCategoryName;

			// Edits to the category names are forwarded as a Changed notice for the whole series.
			m_CategoryNames.Changed += new System.EventHandler(this.ItemChanged);
		}

		/// <summary>
		/// Copy ctor.
		/// </summary>
		/// <param name="series"></param>
		protected RadarSeries(RadarSeries series)
			: base(series)
		{
			// Copied into a new collection so the copy's category names can be edited
			// independently of the source.
			m_CategoryNames = new StringCollection(series.m_CategoryNames);
			m_YAxisId = series.m_YAxisId;
			m_LabelContainsCategoryName = series.m_LabelContainsCategoryName;

			m_CategoryNames.Changed += new System.EventHandler(this.ItemChanged);
		}

		/// <summary>
		/// Gets the collection of categorye names that are used as the radial axis labels.
		/// </summary>
		[
			FpCategory("Category_Data"),
			ResourceKey("Series_CategoryNames"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public StringCollection CategoryNames
		{
			get
			{
				return m_CategoryNames;
			}
		}

		/// <summary>
		/// Gets or sets id of the Y Axis 
		/// </summary>
		[
			DefaultValue(DefaultYAxisId),
			ResourceKey("YAxisId")
		]
		public int YAxisId
		{
			get
			{
				return m_YAxisId;
			}
			set
			{
				// An unchanged value returns before the range check, so no exception and no
				// Changed notice are raised.
				if (m_YAxisId != value)
				{
					// Any non-negative id is accepted; negative ids throw
					// ArgumentOutOfRangeException.
					if (0 <= value)
					{
						m_YAxisId = value;
						this.OnChanged(EventArgs.Empty);
					}
					else
					{
						throw new System.ArgumentOutOfRangeException("value");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the category name is included in the data series points labels.
		/// </summary>
		[
			FpCategory("Category_Labels"),
			DefaultValue(DefaultLabelContainsCategoryName),
			ResourceKey("Series_LabelContainsCategoryName")
		]
		public bool LabelContainsCategoryName
		{
			get
			{
				return m_LabelContainsCategoryName;
			}
			set
			{
				if (m_LabelContainsCategoryName != value)
				{
					m_LabelContainsCategoryName = value;
					this.OnChanged(EventArgs.Empty);
				}
			}
		}

		private void ItemChanged(object sender, EventArgs e)
		{
			this.OnChanged(EventArgs.Empty);
		}

		#region XML Serialization methods.

		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Both attributes are required: int.Parse and bool.Parse throw ArgumentNullException if
		/// either is absent.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			// Sets the field directly, so the non-negative check in YAxisId is not applied to
			// loaded values.
			m_YAxisId = int.Parse(reader.GetAttribute("YAxisId"));
			m_LabelContainsCategoryName = bool.Parse(reader.GetAttribute("LabelContainsCategoryName"));
			base.ReadXml(reader);
		}

		/// <summary>
		/// Writes only attributes; the caller must already have opened the element, and child
		/// elements must come after this call.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("YAxisId", m_YAxisId.ToString());
			writer.WriteAttributeString("LabelContainsCategoryName", m_LabelContainsCategoryName.ToString());

			base.WriteXml(writer);
		}

		#endregion

	}
}
