/*
 * Holds the axes and walls of a three-dimensional XYZ chart plot area, and turns any change in
 * them into one Changed notification through OnChanged. Each of the three axis collections, and
 * each of the three walls, has its own handler. The handler for the Z axes also rejects Location
 * and Position values that a Z axis does not allow. Both constructors and ReadXml create fresh
 * collection or wall objects and attach handlers to them. WriteXml nests the children inside an
 * XYZPlotArea element, and ReadXml reads them back by element name until that element closes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
namespace FarPoint.Win.Chart
{
    [Serializable, DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.XYZPlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), TypeConverter(typeof(GenericTypeConverter<XYZPlotArea>))]
	public class XYZPlotArea : PlotArea, ICloneable, IWallSet
	{
		private const float DefaultDepth = 1f;
		private ValueAxisCollection xAxes;
		private ValueAxisCollection yAxes;
		private ValueAxisCollection zAxes;
		private Wall sideWall;
		private Wall bottomWall;
		private Wall backWall;
		/// <summary>
		/// Each collection gets its axis type before its single default axis is added. This leaves
		/// the area with one X, one Y and one Z axis from the start.
		/// </summary>
		public XYZPlotArea()
		{
			xAxes = new ValueAxisCollection();
			yAxes = new ValueAxisCollection();
			zAxes = new ValueAxisCollection();
			xAxes.AxisInfoType = AxisInfo.AxisType.X;
			yAxes.AxisInfoType = AxisInfo.AxisType.Y;
			zAxes.AxisInfoType = AxisInfo.AxisType.Z;
			xAxes.Add(new ValueAxis());
			yAxes.Add(new ValueAxis());
			zAxes.Add(new ValueAxis());
			sideWall = new Wall(true);
			bottomWall = new Wall(true);
			backWall = new Wall(true);
			// This matches the DefaultValue(1f) on the Depth property below, so a designer treats
			// a new area's depth as unchanged.
			base.Depth = 1f;
			// Handlers are attached only after all setup is done, so nothing done above reaches
			// OnChanged.
			xAxes.Changed += new EventHandler(OnXAxesChanged);
			yAxes.Changed += new EventHandler(OnYAxesChanged);
			zAxes.Changed += new EventHandler(OnZAxesChanged);
			sideWall.Changed += new EventHandler(OnSideWallChanged);
			bottomWall.Changed += new EventHandler(OnBottomWallChanged);
			backWall.Changed += new EventHandler(OnBackWallChanged);
		}
		/// <summary>
		/// Builds new axis collections and walls from the source's objects and attaches this
		/// instance's handlers to them, so later edits to the clone notify only the clone.
		/// </summary>
		public XYZPlotArea(XYZPlotArea plotArea) : base(plotArea)
		{
			// The base constructor has already been given plotArea by the time this check runs.
			if (plotArea == null)
			{
				throw new ArgumentNullException("plotArea");
			}
			xAxes = new ValueAxisCollection(plotArea.xAxes);
			yAxes = new ValueAxisCollection(plotArea.yAxes);
			zAxes = new ValueAxisCollection(plotArea.zAxes);
			sideWall = new Wall(plotArea.sideWall);
			bottomWall = new Wall(plotArea.bottomWall);
			backWall = new Wall(plotArea.backWall);
			xAxes.Changed += new EventHandler(OnXAxesChanged);
			yAxes.Changed += new EventHandler(OnYAxesChanged);
			zAxes.Changed += new EventHandler(OnZAxesChanged);
			sideWall.Changed += new EventHandler(OnSideWallChanged);
			bottomWall.Changed += new EventHandler(OnBottomWallChanged);
			backWall.Changed += new EventHandler(OnBackWallChanged);
		}
		public object Clone()
		{
			return new XYZPlotArea(this);
		}
		[ResourceKey("XAxes"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueAxisCollection XAxes
		{
			get
			{
				return xAxes;
			}
		}
		[ResourceKey("YAxes"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueAxisCollection YAxes
		{
			get
			{
				return yAxes;
			}
		}
		[ResourceKey("ZAxes"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueAxisCollection ZAxes
		{
			get
			{
				return zAxes;
			}
		}
		[ResourceKey("SideWall")]
		public Wall SideWall
		{
			get
			{
				return sideWall;
			}
			set
			{
				// Assigning the same instance does nothing. Any other value must be non-null, so
				// setting null throws, because the current wall is never null.
				if (sideWall != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}
					// The handler moves from the old wall to the new one, so edits to the replaced
					// wall no longer mark this area as changed.
					sideWall.Changed -= new EventHandler(OnSideWallChanged);
					sideWall = value;
					sideWall.Changed += new EventHandler(OnSideWallChanged);
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[ResourceKey("BottomWall")]
		public Wall BottomWall
		{
			get
			{
				return bottomWall;
			}
			set
			{
				if (bottomWall != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}
					bottomWall.Changed -= new EventHandler(OnBottomWallChanged);
					bottomWall = value;
					bottomWall.Changed += new EventHandler(OnBottomWallChanged);
					OnChanged(EventArgs.Empty);
				}
			}
		}
		[ResourceKey("BackWall")]
		public Wall BackWall
		{
			get
			{
				return backWall;
			}
			set
			{
				if (backWall != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}
					backWall.Changed -= new EventHandler(OnBackWallChanged);
					backWall = value;
					backWall.Changed += new EventHandler(OnBackWallChanged);
					OnChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Redeclares the base Depth so it carries the default and category attributes. Reads and
		/// writes go straight to the base value.
		/// </summary>
		[DefaultValue(1f), ResourceKey("PlotArea_Depth"), FpCategory("Category_Layout")]
		public float Depth
		{
			get
			{
				return base.Depth;
			}
			set
			{
				base.Depth = value;
			}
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
		/// A Z axis may only sit at the Near or Far location, with BetweenTicks position. A bad
		/// value is put back before the NotSupportedException is thrown, so the axis stays valid
		/// and OnChanged is not reached.
		/// </summary>
		private void OnZAxesChanged(object sender, EventArgs e)
		{
			PropertyChangedEventArgs propertyChangedEventArgs = e as PropertyChangedEventArgs;
			if (propertyChangedEventArgs != null)
			{
				string propertyName;
				switch (propertyName = propertyChangedEventArgs.PropertyName)
				{
				// Example: setting a Z axis Location to anything other than Near or Far resets it
				// to Near and throws.
				case "Location":
				{
					ValueAxis valueAxis = (ValueAxis)sender;
					if (valueAxis.Location != AxisLocation.Near && valueAxis.Location != AxisLocation.Far)
					{
						valueAxis.Location = AxisLocation.Near;
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
					}
					break;
				}
				case "Position":
				{
					ValueAxis valueAxis = (ValueAxis)sender;
					if (valueAxis.Position != AxisPosition.BetweenTicks)
					{
						valueAxis.Position = AxisPosition.BetweenTicks;
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
					}
					break;
				}
				}
			}
			else
			{
				// Events that name no property, such as the collection itself changing, lead to a
				// check of every Z axis's location. The first bad axis found is reset to Near and
				// then throws.
				foreach (ValueAxis item in ZAxes)
				{
					if (item.Location != AxisLocation.Near && item.Location != AxisLocation.Far)
					{
						item.Location = AxisLocation.Near;
						throw new NotSupportedException(DefaultResources.ResourceManager.GetString(Axis.ZAxisCrossingKey));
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
		public override void ReadXml(XmlReader reader)
		{
			// An empty element has no children and no end tag, so reading stops here. The looping
			// below would otherwise run on into the parent's content.
			if (reader.IsEmptyElement)
			{
				return;
			}
			// Children are matched by name in any order. Names not listed are skipped by the next
			// Read.
			while (reader.Read())
			{
				if (reader.Name == "XAxes")
				{
					// ReadStartElement moves into the child, the collection reads its content, and
					// the trailing Read moves one node further before the loop reads again.
					reader.ReadStartElement();
					// A fresh collection replaces the current one. Its type is set before it
					// reads, and its handler is attached after, so loading raises no change on
					// this area.
					xAxes = new ValueAxisCollection();
					xAxes.AxisInfoType = AxisInfo.AxisType.X;
					((IXmlSerializable)xAxes).ReadXml(reader);
					xAxes.Changed += new EventHandler(OnXAxesChanged);
					reader.Read();
				}
				else if (reader.Name == "YAxes")
				{
					reader.ReadStartElement();
					yAxes = new ValueAxisCollection();
					yAxes.AxisInfoType = AxisInfo.AxisType.Y;
					((IXmlSerializable)yAxes).ReadXml(reader);
					yAxes.Changed += new EventHandler(OnYAxesChanged);
					reader.Read();
				}
				else if (reader.Name == "ZAxes")
				{
					reader.ReadStartElement();
					zAxes = new ValueAxisCollection();
					zAxes.AxisInfoType = AxisInfo.AxisType.Z;
					((IXmlSerializable)zAxes).ReadXml(reader);
					zAxes.Changed += new EventHandler(OnZAxesChanged);
					reader.Read();
				}
				else if (reader.Name == "BottomWall")
				{
					reader.ReadStartElement();
					bottomWall = new Wall();
					((IXmlSerializable)bottomWall).ReadXml(reader);
					bottomWall.Changed += new EventHandler(OnBottomWallChanged);
					reader.Read();
				}
				else if (reader.Name == "BackWall")
				{
					reader.ReadStartElement();
					backWall = new Wall();
					((IXmlSerializable)backWall).ReadXml(reader);
					backWall.Changed += new EventHandler(OnBackWallChanged);
					reader.Read();
				}
				else if (reader.Name == "SideWall")
				{
					reader.ReadStartElement();
					sideWall = new Wall();
					((IXmlSerializable)sideWall).ReadXml(reader);
					sideWall.Changed += new EventHandler(OnSideWallChanged);
					reader.Read();
				}
				else if (reader.Name == "PlotArea")
				{
					// The base part is read from its own PlotArea element, which base.WriteXml
					// produces inside this element.
					base.ReadXml(reader);
				}
				else if (reader.Name == "XYZPlotArea" && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}
		/// <summary>
		/// Writes the children in a fixed order, then the base PlotArea data, all inside one
		/// XYZPlotArea element. The matching ReadXml does not depend on this order.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("XYZPlotArea");
			writer.WriteStartElement("XAxes");
			((IXmlSerializable)xAxes).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("YAxes");
			((IXmlSerializable)yAxes).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("ZAxes");
			((IXmlSerializable)zAxes).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("BottomWall");
			((IXmlSerializable)bottomWall).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("BackWall");
			((IXmlSerializable)backWall).WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("SideWall");
			((IXmlSerializable)sideWall).WriteXml(writer);
			writer.WriteEndElement();
			base.WriteXml(writer);
			writer.WriteEndElement();
		}
	}
}
