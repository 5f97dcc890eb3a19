/*
 * Describes a plot area for XY charts with a collection of X value axes, a collection of Y value
 * axes, one Z index axis and three walls. The plot area subscribes to every part's Changed event
 * and re-raises it through the inherited OnChanged, and each setter moves that subscription from
 * the old object to the new one. The Z axis is kept at the Near or Far location and the Text axis
 * type: invalid assignments are refused or reverted with a NotSupportedException. XML output nests
 * each part in a named child element inside an XYPlotArea element, and ReadXml rebuilds the parts
 * from those elements.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;

using System.ComponentModel.Design.Serialization;

namespace FarPoint.Win.Chart
{
	[Serializable]
	[TypeConverter(typeof(GenericTypeConverter<XYPlotArea>))]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.XYPlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class XYPlotArea : PlotArea, System.ICloneable, IWallSet
	{
		/// <summary>
		/// None of these fields is ever null after construction. Both constructors create them, and
		/// the setters reject null, which lets the setters unsubscribe from the old value without a
		/// check.
		/// </summary>
		private ValueAxisCollection xAxes;
		private ValueAxisCollection yAxes;
		private IndexAxis zAxis;
		private Wall sideWall;
		private Wall bottomWall;
		private Wall backWall;

		[ResourceKey("XAxes")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueAxisCollection XAxes => this.xAxes;

    [ResourceKey("YAxes")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ValueAxisCollection YAxes => this.yAxes;

    [ResourceKey("ZAxis")]
    public IndexAxis ZAxis
    {
      get => this.zAxis;
      set
      {
        // The same-instance check runs first, so re-assigning the current axis is a silent no-op
        // even when its location would be rejected.
        if (ReferenceEquals(this.zAxis, value))
          return;
        if (value == null)
          throw new ArgumentNullException(nameof (value));
        // Only Near and Far are accepted. Any other location throws before the old axis is
        // touched, so the plot area keeps its previous axis.
        if (value.Location != AxisLocation.Far && value.Location != AxisLocation.Near)
          throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
        // The handler is detached from the outgoing axis so its later edits no longer mark this
        // plot area as changed. The new axis is tagged as a Z axis before it is hooked up.
        this.zAxis.Changed -= new EventHandler(this.OnZAxisChanged);
        this.zAxis = value;
        this.zAxis.AxisInfoType = AxisInfo.AxisType.Z;
        this.zAxis.Changed += new EventHandler(this.OnZAxisChanged);
        this.OnChanged(EventArgs.Empty);
      }
    }

    [ResourceKey("SideWall")]
    public Wall SideWall
    {
      get => this.sideWall;
      set
      {
        if (ReferenceEquals(this.sideWall, value))
          return;
        if (value == null)
          throw new ArgumentNullException(nameof (value));
        this.sideWall.Changed -= new EventHandler(this.OnSideWallChanged);
        this.sideWall = value;
        this.sideWall.Changed += new EventHandler(this.OnSideWallChanged);
        this.OnChanged(EventArgs.Empty);
      }
    }

    [ResourceKey("BottomWall")]
    public Wall BottomWall
    {
      get => this.bottomWall;
      set
      {
        if (ReferenceEquals(this.bottomWall, value))
          return;
        if (value == null)
          throw new ArgumentNullException(nameof (value));
        this.bottomWall.Changed -= new EventHandler(this.OnBottomWallChanged);
        this.bottomWall = value;
        this.bottomWall.Changed += new EventHandler(this.OnBottomWallChanged);
        this.OnChanged(EventArgs.Empty);
      }
    }

    [ResourceKey("BackWall")]
    public Wall BackWall
    {
      get => this.backWall;
      set
      {
        if (ReferenceEquals(this.backWall, value))
          return;
        if (value == null)
          throw new ArgumentNullException(nameof (value));
        this.backWall.Changed -= new EventHandler(this.OnBackWallChanged);
        this.backWall = value;
        this.backWall.Changed += new EventHandler(this.OnBackWallChanged);
        this.OnChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Starts with one Y axis and one X axis, a Z axis, three walls and a depth of 0.25. It then
    /// subscribes to all of them so any edit surfaces as a plot-area change.
    /// </summary>
    public XYPlotArea()
		{
			this.xAxes = new ValueAxisCollection();
			this.yAxes = new ValueAxisCollection();

			this.xAxes.AxisInfoType = AxisInfo.AxisType.X;
			this.yAxes.AxisInfoType = AxisInfo.AxisType.Y;

			this.yAxes.Add(new ValueAxis());
			this.xAxes.Add(new ValueAxis());

			this.zAxis = new IndexAxis();
			this.zAxis.AxisInfoType = AxisInfo.AxisType.Z;
			this.sideWall = new Wall(true);
			this.bottomWall = new Wall(true);
			this.backWall = new Wall(true);
			this.Depth = 0.25f;

			this.xAxes.Changed += new EventHandler(OnXAxesChanged);
			this.yAxes.Changed += new EventHandler(OnYAxesChanged);
			this.zAxis.Changed += new EventHandler(this.OnZAxisChanged);
			this.sideWall.Changed += new EventHandler(this.OnSideWallChanged);
			this.bottomWall.Changed += new EventHandler(this.OnBottomWallChanged);
			this.backWall.Changed += new EventHandler(this.OnBackWallChanged);
		}

		public XYPlotArea(XYPlotArea plotArea)
			: base(plotArea)
		{
			// A null source is rejected. Otherwise every axis collection, axis and wall is rebuilt
			// as a new instance from the source and gets its own handlers, so the copy's parts
			// report only to the copy.
			if(plotArea == null) throw new ArgumentNullException("plotArea");

			this.xAxes = new ValueAxisCollection(plotArea.xAxes);
			this.yAxes = new ValueAxisCollection(plotArea.yAxes);
			this.zAxis = new IndexAxis(plotArea.zAxis);
			this.sideWall = new Wall(plotArea.sideWall);
			this.bottomWall = new Wall(plotArea.bottomWall);
			this.backWall = new Wall(plotArea.backWall);

			this.xAxes.Changed += new EventHandler(OnXAxesChanged);
			this.yAxes.Changed += new EventHandler(OnYAxesChanged);
			this.zAxis.Changed += new EventHandler(this.OnZAxisChanged);
			this.sideWall.Changed += new EventHandler(this.OnSideWallChanged);
			this.bottomWall.Changed += new EventHandler(this.OnBottomWallChanged);
			this.backWall.Changed += new EventHandler(this.OnBackWallChanged);
		}
		public object Clone()
		{
			return new XYPlotArea(this);
		}

		private void OnXAxesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void OnYAxesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Guards the Z axis against edits made directly on it, since the ZAxis setter only sees
		/// whole-axis replacement. Only property-change args naming Location or AxisType are
		/// checked.
		/// </summary>
		private void OnZAxisChanged(object sender, EventArgs e)
		{
			if (e is PropertyChangedEventArgs)
			{
				PropertyChangedEventArgs args = (PropertyChangedEventArgs)e;
				switch (args.PropertyName)
				{
					case "Location":
						{
							if (ZAxis.Location != AxisLocation.Far && ZAxis.Location != AxisLocation.Near)
							{
								// The location is put back to Near before throwing, so the axis is
								// left in a supported state. Because the exception leaves first,
								// OnChanged at the end is skipped for the rejected edit.
								ZAxis.Location = AxisLocation.Near;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
							}
							break;
						}
					case "AxisType":
						{
							if (ZAxis.AxisType != IndexAxisType.Text)
							{
								ZAxis.AxisType = IndexAxisType.Text;
								throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
							}
							break;
						}
				}
			}
			OnChanged(EventArgs.Empty);
		}

		private void OnSideWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void OnBottomWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void OnBackWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// An empty XYPlotArea element has no children, so the loop is skipped. Otherwise nodes are
		/// read until the closing XYPlotArea tag. For each named part the reader steps inside,
		/// builds a fresh object, tags the axis type where needed, lets the part read itself,
		/// subscribes to it and steps past its end tag.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			if (reader.IsEmptyElement) return;
			while (reader.Read())
			{
				if (reader.Name == "XAxes")
				{
					// The axis type is set before the collection reads its content.
					reader.ReadStartElement();
					xAxes = new ValueAxisCollection();
					xAxes.AxisInfoType = AxisInfo.AxisType.X;
					((System.Xml.Serialization.IXmlSerializable)xAxes).ReadXml(reader);
					xAxes.Changed += new EventHandler(OnXAxesChanged);
					reader.Read();
					continue;
				}
				if (reader.Name == "YAxes")
				{
					reader.ReadStartElement();
					yAxes = new ValueAxisCollection();
					yAxes.AxisInfoType = AxisInfo.AxisType.Y;
					((System.Xml.Serialization.IXmlSerializable)yAxes).ReadXml(reader);
					yAxes.Changed += new EventHandler(OnYAxesChanged);
					reader.Read();
					continue;
				}
				if (reader.Name == "ZAxis")
				{
					reader.ReadStartElement();
					zAxis = new IndexAxis();
					zAxis.AxisInfoType = AxisInfo.AxisType.Z;
					((System.Xml.Serialization.IXmlSerializable)zAxis).ReadXml(reader);
					zAxis.Changed += new EventHandler(this.OnZAxisChanged);
					reader.Read();
					continue;
				}
				if (reader.Name == "BottomWall")
				{
					reader.ReadStartElement();
					bottomWall = new Wall();
					((System.Xml.Serialization.IXmlSerializable)bottomWall).ReadXml(reader);
					bottomWall.Changed += new EventHandler(this.OnBottomWallChanged);
					reader.Read();
					continue;
				}
				if (reader.Name == "BackWall")
				{
					reader.ReadStartElement();
					backWall = new Wall();
					((System.Xml.Serialization.IXmlSerializable)backWall).ReadXml(reader);
					backWall.Changed += new EventHandler(this.OnBackWallChanged);
					reader.Read();
					continue;
				}
				if (reader.Name == "SideWall")
				{
					reader.ReadStartElement();
					sideWall = new Wall();
					((System.Xml.Serialization.IXmlSerializable)sideWall).ReadXml(reader);
					sideWall.Changed += new EventHandler(this.OnSideWallChanged);
					reader.Read();
					continue;
				}

				// The nested PlotArea element holds the base class's settings and is handed to the
				// base reader.
				if (reader.Name == "PlotArea")
				{
					base.ReadXml(reader);
					continue;
				}

				// Ends the loop at this element's own end tag. Other nodes, such as whitespace,
				// are simply read past.
				if (reader.Name == "XYPlotArea" && reader.NodeType == XmlNodeType.EndElement) break;
			}
		}

		/// <summary>
		/// Parts are written in a fixed order inside XYPlotArea, each in its own named element,
		/// with the base content last. The reader matches by name, so this order does not have to
		/// match the reader's branch order.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("XYPlotArea");
			writer.WriteStartElement("XAxes");
			((System.Xml.Serialization.IXmlSerializable)xAxes).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("YAxes");
			((System.Xml.Serialization.IXmlSerializable)yAxes).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("ZAxis");
			((System.Xml.Serialization.IXmlSerializable)zAxis).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("BottomWall");
			((System.Xml.Serialization.IXmlSerializable)bottomWall).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("BackWall");
			((System.Xml.Serialization.IXmlSerializable)backWall).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("SideWall");
			((System.Xml.Serialization.IXmlSerializable)sideWall).WriteXml(writer);
			writer.WriteEndElement();
			base.WriteXml(writer);
			writer.WriteEndElement();

		}
	}
}
