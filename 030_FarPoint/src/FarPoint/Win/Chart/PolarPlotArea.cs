using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Win;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a polar plot area.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<PolarPlotArea>))]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.PolarPlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class PolarPlotArea : PlotArea, ICloneable
	{
		/// <summary>
		/// Default value for StartAngle.
		/// </summary>
		private const float startAngleValue = 0f;
		/// <summary>
		/// Default value for Depth.
		/// </summary>
		private const float defaultDepth = 0.25f;

		/// <summary>
		/// X-axis.
		/// </summary>
		private PolarAngleAxis _xAxis;
		/// <summary>
		/// Y-axes.
		/// </summary>
		private PolarRadiusAxisCollection _yAxes;
		/// <summary>
		/// Back wall.
		/// </summary>
		private Wall _backWall;
		/// <summary>
		/// Start angle.
		/// </summary>
		private float _startAngle;

		/// <summary>
		/// Creates an instance of class <see cref="PolarPlotArea"/>.
		/// </summary>
		public PolarPlotArea()
		{
			// The axes and wall start as fresh instances, so the plot area always has non-null
			// parts to subscribe to.
			this._xAxis = new PolarAngleAxis();
			this._yAxes = new PolarRadiusAxisCollection();
			this._backWall = new Wall();

			// A new plot area starts with exactly one radius axis.
			this._yAxes.Add(new PolarRadiusAxis());
			this._startAngle = startAngleValue;

			// Depth goes through the inherited property, so any logic the base attaches to it
			// applies to this default of 0.25.
			this.Depth = defaultDepth;

			// Subscriptions come last, so the setup above raises no Changed events from the parts.
			this._xAxis.Changed += new EventHandler(this.XAxisEventHandler);
			this._yAxes.Changed += new EventHandler(this.YAxesEventHandler);
			this._backWall.Changed += new EventHandler(this.BackWallEventHandler);
		}

		/// <summary>
		/// Creates an instance of class <see cref="PolarPlotArea"/>.
		/// </summary>
		/// <param name="plotArea">An polar plot area.</param>
		public PolarPlotArea(PolarPlotArea plotArea)
			: base(plotArea)
		{
			if (plotArea == null) throw new ArgumentNullException("plotArea");

			// Each part is rebuilt through its own copy constructor, so the copy gets its own
			// axis, axis collection and wall objects to subscribe to.
			this._xAxis = new PolarAngleAxis(plotArea._xAxis);
			this._yAxes = new PolarRadiusAxisCollection(plotArea._yAxes);
			this._backWall = new Wall(plotArea._backWall);
			this._startAngle = plotArea._startAngle;

			this._xAxis.Changed += new EventHandler(this.XAxisEventHandler);
			this._yAxes.Changed += new EventHandler(this.YAxesEventHandler);
			this._backWall.Changed += new EventHandler(this.BackWallEventHandler);
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		public object Clone()
		{
			return new PolarPlotArea(this);
		}

		/// <summary>
		/// Gets an angle axis of this plot area.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResourceKey("XAxis")]
		public PolarAngleAxis XAxis
		{
			get { return this._xAxis; }
		}

		/// <summary>
		/// Gets collection of radius axes of this plot area.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResourceKey("YAxes")]
		public PolarRadiusAxisCollection YAxes
		{
			get { return this._yAxes; }
		}

		/// <summary>
		/// Gets or sets a back wall.
		/// </summary>
		[ResourceKey("BackWall")]
		public Wall BackWall
		{
			get { return this._backWall; }
			set
			{
				if (!object.ReferenceEquals(this._backWall, value))
				{
					// The null check runs only when the reference differs, so assigning the
					// current wall again never throws.
					if (value == null) throw new ArgumentNullException("value");

					// The handler is detached from the old wall first, so later edits to a wall no
					// longer in use do not raise Changed here.
					this._backWall.Changed -= new EventHandler(this.BackWallEventHandler);

					this._backWall = value;

					this._backWall.Changed += new EventHandler(this.BackWallEventHandler);

					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a start angle that begins from the top of circle.
		/// The default value is 0.
		/// </summary>
		[FpCategory("Category_Appearance")]
		[DefaultValue(startAngleValue)]
		[ResourceKey("PolarPlotArea_StartAngle")]
		public float StartAngle
		{
			get { return this._startAngle; }
			set
			{
				if (this._startAngle != value)
				{
					// Both 0 and 360 are accepted. Values outside that range, or NaN, throw.
					if (!(0f <= value && value <= 360f)) { throw new ArgumentOutOfRangeException("value"); }
					this._startAngle = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Performs processing that should be performed when a <see cref="E:XAxis_Changed"/> event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void XAxisEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when a <see cref="E:YAxes_Changed"/> event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void YAxesEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Performs processing that should be performed when a <see cref="E:BackWall_Changed"/> event is occurred.
		/// </summary>
		/// <param name="sender">An event source.</param>
		/// <param name="e">An empty event argument.</param>
		private void BackWallEventHandler(Object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}
		/// <summary>
		/// This method is reserved.
		/// </summary>
		public override System.Xml.Schema.XmlSchema GetSchema() { return null; }
		/// <summary>
		/// Reads an object from a specified XML for serialization/desirialization.
		/// </summary>
		/// <param name="reader">a XmlReader.</param>
		public override void ReadXml(System.Xml.XmlReader reader)
		{
			// The attribute must be read before the reader moves into child nodes, while it is
			// still positioned on the PolarPlotArea start tag.
			this._startAngle = (float)ChartHelpers.ValueConverters.CreateValueConverter(typeof(float)).FromInvariantString(reader.GetAttribute("StartAngle"));

			// A self-closing element has no children and no end tag, so the loop below would never
			// find its break condition.
			if (reader.IsEmptyElement) return;

			while (reader.Read())
			{
				if (reader.Name == "XAxis")
				{
					// ReadStartElement consumes the <XAxis> wrapper, leaving the reader at the
					// axis content that the axis's ReadXml expects.
					reader.ReadStartElement();
					// A new axis replaces the current one, so it needs a fresh subscription to
					// forward its changes.
					this._xAxis = new PolarAngleAxis();
					((IXmlSerializable)this._xAxis).ReadXml(reader);
					this._xAxis.Changed += new EventHandler(this.XAxisEventHandler);
					reader.Read(); // </XAxis>
				}
				else if (reader.Name == "YAxes")
				{
					reader.ReadStartElement();
					this._yAxes = new PolarRadiusAxisCollection();
					((IXmlSerializable)this._yAxes).ReadXml(reader);
					this._yAxes.Changed += new EventHandler(this.YAxesEventHandler);
					reader.Read(); // </YAxes>
				}
				else if (reader.Name == "BackWall")
				{
					reader.ReadStartElement();
					this._backWall = new Wall();
					((IXmlSerializable)this._backWall).ReadXml(reader);
					this._backWall.Changed += new EventHandler(this.BackWallEventHandler);
					reader.Read(); // </BackWall>
				}
				else if (reader.Name == "PlotArea")
				{
					// The base reads its own PlotArea element, written by base.WriteXml after the
					// three child elements.
					base.ReadXml(reader);
				}
				else if (reader.Name == "PolarPlotArea" && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Writes an object into the specified XML for serialization.
		/// </summary>
		/// <param name="writer">An <see cref="XmlWriter"/> that writes the object.</param>
		public override void WriteXml(XmlWriter writer)
		{
			// StartAngle has to be written before any child element, because XmlWriter permits no
			// attributes after content.
			writer.WriteStartElement("PolarPlotArea"); // start PolarPlotArea

			// Attributes of this element.
			writer.WriteAttributeString("StartAngle", ChartHelpers.ValueConverters.CreateValueConverter(typeof(float)).ToInvariantString(this._startAngle));

			// <XAxis> element.
			writer.WriteStartElement("XAxis");
			((IXmlSerializable)this._xAxis).WriteXml(writer);
			writer.WriteEndElement();

			// <YAxes> element.
			writer.WriteStartElement("YAxes");
			((IXmlSerializable)this._yAxes).WriteXml(writer);
			writer.WriteEndElement();

			// <BackWall> element.
			writer.WriteStartElement("BackWall");
			((IXmlSerializable)this._backWall).WriteXml(writer);
			writer.WriteEndElement();

			// base class.
			base.WriteXml(writer);

			writer.WriteEndElement(); // end PolarPlotArea
		}
	}
}
