/*
 * Holds the radar chart's plot area and maps radar data into drawing coordinates. RadarPlotArea
 * owns one category axis, a collection of value axes that starts with one axis, and a back wall.
 * It forwards each of their Changed events to its own OnChanged, so any edit to a child shows up
 * as a change of the plot area. Its XML form is a RadarPlotArea element that holds XAxis, YAxes
 * and BackWall elements and then the base PlotArea output. RadarCoordinateMapper turns a category
 * position into an angle and a value into a radius, then converts the point into the Bounds
 * rectangle. RadarCoordinateMapper3D repeats the same polar math and adds a depth axis scaled by a
 * depth factor. Categories and ValueScale must be assigned before any mapping call, because every
 * mapping call reads them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FarPoint.Win.Chart
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Design;
	using System.Security;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	/// <summary>
	/// RadarPlotArea 表示一個含有橫軸和縱軸的RadarChart的繪圖區。
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(GenericTypeConverter<RadarPlotArea>))]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.RadarPlotAreaPointFSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class RadarPlotArea : PlotArea, ICloneable
	{
		/// <summary>
		/// The constructor passes this value to the base Depth property.
		/// </summary>
		const float m_wallLength = .25f;

		/// <summary>
		/// Adds one default value axis, so YAxes is not empty on a new plot area. Subscribing to
		/// the children is what lets later edits to them raise this plot area's Changed event.
		/// </summary>
		public RadarPlotArea()
		{
			m_xAxis = new RadarIndexAxis();
			m_yAxes = new RadarValueAxisCollection();
			m_yAxes.Add(new RadarValueAxis());
			m_backWall = new Wall();
			Depth = m_wallLength;

			m_xAxis.Changed += new EventHandler(m_XAxisChanged);
			m_yAxes.Changed += new EventHandler(m_YAxesChanged);
			m_backWall.Changed += new EventHandler(m_BackWallChanged);

		}

		public RadarPlotArea(RadarPlotArea plotArea)
			: base(plotArea)
		{
			if (plotArea == null)
			{
				throw new ArgumentNullException("plotArea");
			}
			// Builds new child objects through their copy constructors and attaches this
			// instance's handlers to them. Events from the new children then reach this plot area,
			// not the source plot area.
			m_xAxis = new RadarIndexAxis(plotArea.m_xAxis);
			m_yAxes = new RadarValueAxisCollection(plotArea.m_yAxes);
			m_backWall = new Wall(plotArea.m_backWall);

			m_xAxis.Changed += new EventHandler(m_XAxisChanged);
			m_yAxes.Changed += new EventHandler(m_YAxesChanged);
			m_backWall.Changed += new EventHandler(m_BackWallChanged);

		}

		#region ICloneable

		/// <summary>
		/// 拷貝目前的RadarPlotArea物件
		/// </summary>
		public object Clone()
		{
			// Delegates to the copy constructor, so the clone gets its own axis, axis collection
			// and wall with handlers already attached.
			return new RadarPlotArea(this);
		}

		#endregion

		/// <summary>
		/// Sets the <see cref="RadarIndexAxis"/> object of axis group.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResourceKey("XAxis")]
		public RadarIndexAxis XAxis
		{
			get { return m_xAxis; }
		}

		/// <summary>
		/// Gets a RadarValueAxisCollection object representing a collection of 
		/// <see cref="RadarValueAxis"/> objects used internally by the RadarChart.
		/// </summary>
		/// <seealso cref="RadarValueAxis"/>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[ResourceKey("YAxes")]
		public RadarValueAxisCollection YAxes
		{
			get { return m_yAxes; }
		}

		/// <summary>
		/// Sets a Wall object that defines the outer circular wall of the PlotArea.
		/// </summary>
		/// <remarks>
		/// You can use these properties to set the fill and border  for the outer circular wall of the PlotArea.
		/// </remarks>
		[ResourceKey("BackWall")]
		public Wall BackWall
		{
			get { return m_backWall; }
			set
			{
				// This is a reference comparison, so assigning the current wall again does
				// nothing. Null is rejected only when it differs from the current wall.
				if (m_backWall != value)
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}
					// Removing the handler stops the old wall's later changes from raising Changed
					// here. A new delegate with the same target and method matches the one that
					// was added, so the removal takes effect.
					m_backWall.Changed -= new EventHandler(m_BackWallChanged);
					m_backWall = value;
					m_backWall.Changed += new EventHandler(m_BackWallChanged);
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// This handler and the two below it each re-raise the child's change as a change of the
		/// whole plot area.
		/// </summary>
		private void m_XAxisChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		private void m_YAxesChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 當BackWall改變時所呼叫的方法(OnChanged)
		/// </summary>
		private void m_BackWallChanged(object sender, EventArgs e)
		{
			OnChanged(EventArgs.Empty);
		}



		RadarIndexAxis m_xAxis;
		RadarValueAxisCollection m_yAxes;
		Wall m_backWall;

		#region IXmlSerializable

		/// <summary>
		/// いつも null を返します。
		/// </summary>
		/// <returns>常に null。</returns>
		public override XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader">The XmlReader stream from which the object is deserialized.</param>
		public override void ReadXml(XmlReader reader)
		{
			// An empty element has no children, so the axes and wall keep the values the
			// constructor gave them.
			if (reader.IsEmptyElement)
				return;

			// Walks node by node and dispatches on the element name. The loop stops at the closing
			// RadarPlotArea tag or when the reader runs out of nodes.
			while (reader.Read())
			{
				if (reader.Name == "XAxis")
				{
					// Consumes the opening XAxis tag, so the axis reads only its own content. The
					// handler is attached after ReadXml, so changes raised during reading are not
					// forwarded.
					reader.ReadStartElement();
					m_xAxis = new RadarIndexAxis();
					((IXmlSerializable)m_xAxis).ReadXml(reader);
					m_xAxis.Changed += new EventHandler(m_XAxisChanged);

					// </XAxis>
					reader.Read();

				}
				else if (reader.Name == "YAxes")
				{
					reader.ReadStartElement();
					m_yAxes = new RadarValueAxisCollection();
					((IXmlSerializable)m_yAxes).ReadXml(reader);
					m_yAxes.Changed += new EventHandler(m_YAxesChanged);

					// </YAxes>
					reader.Read();

				}
				else if (reader.Name == "BackWall")
				{
					reader.ReadStartElement();
					m_backWall = new Wall();
					((IXmlSerializable)m_backWall).ReadXml(reader);
					m_backWall.Changed += new EventHandler(m_BackWallChanged);

					// </BackWall>
					reader.Read();

				}
				else if (reader.Name == "PlotArea")
				{
					// The base class reads the nested PlotArea element that WriteXml emits after
					// the children.
					base.ReadXml(reader);
				}
				else if (reader.Name == "RadarPlotArea" && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The XmlWriter stream to which the object is serialized.</param>
		public override void WriteXml(XmlWriter writer)
		{
			// Each child is wrapped in a named element because ReadXml finds the children by name,
			// not by their position.
			writer.WriteStartElement("RadarPlotArea");

			writer.WriteStartElement("XAxis");
			((IXmlSerializable)m_xAxis).WriteXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("YAxes");
			((IXmlSerializable)m_yAxes).WriteXml(writer);
			writer.WriteEndElement();

			writer.WriteStartElement("BackWall");
			((IXmlSerializable)m_backWall).WriteXml(writer);
			writer.WriteEndElement();

			base.WriteXml(writer);

			writer.WriteEndElement();
		}

		#endregion
	}
}

/// <summary>
/// Maps a category position and a value onto a circle. The relative category position is a fraction
/// of a full turn. Angle 0 points up after the Y flip, and 0.25 points right, so angles grow
/// clockwise. The relative value scales the radius, which is half the smaller of Width and Height.
/// </summary>
internal class RadarCoordinateMapper
{
	EmptyChartData m_xAxis;
	ScaleSettings m_yAxis;
	float m_width = 1f;
	float m_height = 1f;
	/// <summary>
	/// With the default width, height and bounds of 1, ToDeviceX returns its input unchanged and
	/// ToDeviceY returns 1 minus its input.
	/// </summary>
	RectangleF m_bounds = new RectangleF(0f, 0f, 1f, 1f);

	public EmptyChartData Categories
	{
		get { return m_xAxis; }
		set { m_xAxis = value; }
	}

	public ScaleSettings ValueScale
	{
		get { return m_yAxis; }
		set { m_yAxis = value; }
	}

	public float Width
	{
		get { return m_width; }
		set { m_width = value; }
	}

	public float Height
	{
		get { return m_height; }
		set { m_height = value; }
	}

	public float Radius
	{
		// For example, Width 200 and Height 100 give a radius of 50. This is the same length that
		// PolarToX and PolarToY call octagonSide.
		get { return (Math.Min(m_width, m_height) / 2.0f); }
	}

	public RectangleF Bounds
	{
		get { return m_bounds; }
		set { m_bounds = value; }
	}

	public RectangleF NormalizedBounds
	{
		get
		{
			// Samples the outer ring at full radius, using raw fractions for left 0.75, top 0,
			// right 0.25 and bottom 0.5. With width 200, height 100 and bounds (0,0,200,100), left
			// is 50, top is 0, right is 150 and bottom is 100, giving (50,0,100,100).
			float left = ToDeviceX(PolarToX(0.75, 1, false, false));
			float top = ToDeviceY(PolarToY(0.0, 1, false, false));
			float right = ToDeviceX(PolarToX(0.25, 1, false, false));
			float bottom = ToDeviceY(PolarToY(0.5, 1, false, false));
			return new RectangleF(left, top, right - left, bottom - top);
		}
	}


	public List<double> CategoryStops
	{
		get { return m_xAxis.MajorValues; }
	}

	public List<double> CategoryBreaks
	{
		get
		{
			return m_xAxis.MinorValues;
		}
	}

	public List<double> ValueStops
	{
		get { return m_yAxis.MajorValues; }
	}

	public List<double> ValueBreaks
	{
		get
		{
			return m_yAxis.MinorValues;
		}
	}

	public List<double> CategoryMarks
	{
		get { return m_xAxis.CustomValues; }
	}

	public List<double> ValueMarks
	{
		get
		{
			return m_yAxis.CustomValues;
		}
	}

	public bool IsInRange(double angle, double value)
	{
		// The point counts as in range only when both the angle and the value are in range on
		// their own axes.
		return m_xAxis.IsInRange(angle) && m_yAxis.IsInRange(value);
	}

	public bool IsRangeInside(double pX, double pY, double x, double y)
	{
		return m_xAxis.OverlapsRange(pX, x) && m_yAxis.OverlapsRange(pY, y);
	}

	/// <summary>
	/// The value is only clamped to the axis range and is not scaled here. Rescaling happens later
	/// through GetRelativePosition in the polar methods.
	/// </summary>
	public double CategoryToUnit(double v)
	{
		return m_xAxis.ClampToRange(v);
	}

	public double ValueToUnit(double v)
	{
		return m_yAxis.ClampToRange(v);
	}

	public double CategoryToAngle(double p)
	{
		return CategoryToRadians(p, true);
	}

	public float GetPointX(double angle, double value)
	{
		return PolarToX(angle, value, true, true);
	}

	public float GetPointY(double angle, double value)
	{
		return PolarToY(angle, value, true, true);
	}

	/// <summary>
	/// Multiplies a fraction of a turn by 2π, so 0.5 becomes π. Without transformation, p is taken
	/// to be that fraction already.
	/// </summary>
	public double CategoryToRadians(double p, bool useTransformation)
	{
		if (useTransformation)
		{
			p = m_xAxis.GetRelativePosition(p);
		}
		return p * Math.PI * 2.0;
	}

	/// <summary>
	/// The two flags let callers pass fractions they have already computed. NormalizedBounds passes
	/// false for both so that it samples the raw unit circle.
	/// </summary>
	public float PolarToX(double angle, double value, bool useTransformationAngle, bool useTransformationValue)
	{
		float halfWidth = m_width / 2f;
		float octagonSide = 0.5f * Math.Min(m_width, m_height);

		if (useTransformationAngle)
		{
			angle = m_xAxis.GetRelativePosition(angle);
		}
		if (useTransformationValue)
		{
			value = m_yAxis.GetRelativePosition(value);
		}
		// Example: width 200, height 100, relative angle 0.25 and relative value 1 give 100 + 50 ×
		// sin(π/2) = 150.
		return halfWidth + octagonSide * (float)(value * Math.Sin(angle * 2 * Math.PI));
	}

	public float PolarToY(double angle, double value, bool useTransformationAngle, bool useTransformationValue)
	{
		float halfHeight = m_height / 2f;
		float octagonSide = 0.5f * Math.Min(m_width, m_height);

		if (useTransformationAngle)
		{
			angle = m_xAxis.GetRelativePosition(angle);
		}
		if (useTransformationValue)
		{
			value = m_yAxis.GetRelativePosition(value);
		}

		// With the same example, the result is 50 + 50 × cos(π/2) = 50. Angle 0 gives 100, which
		// ToDeviceY moves to the top of the bounds.
		return halfHeight + octagonSide * (float)(value * Math.Cos(angle * 2 * Math.PI));
	}



	/// <summary>
	/// Scales the logical x from 0..Width onto the width of Bounds, starting at its left edge.
	/// </summary>
	public float ToDeviceX(float valueX)
	{
		return m_bounds.X + valueX / m_width * m_bounds.Width;
	}

	public float ToDeviceY(float valueY)
	{
		// Flips the axis, so a logical y of 0 lands on the bottom edge of Bounds and a logical y
		// of Height lands on its top edge.
		return m_bounds.Y + m_bounds.Height - valueY / m_height * m_bounds.Height;
	}
}

/// <summary>
/// Performs the same polar mapping as RadarCoordinateMapper, adding a depth axis. The depth factor
/// starts at 0, so DepthToDevice returns 0 until Depth is set. The depth axis must be assigned
/// before the depth and range methods are called.
/// </summary>
internal class RadarCoordinateMapper3D
{
	private float m_width = 1f;

	private float m_height = 1f;

	private EmptyChartData m_xAxis;

	private ScaleSettings m_yAxis;

	private AxisScale m_zAxis;

	private float m_depthFactor;

	private RectangleF m_bounds;

	public EmptyChartData Categories
	{
		get
		{
			return this.m_xAxis;
		}
		set
		{
			this.m_xAxis = value;
		}
	}

	public ScaleSettings ValueScale
	{
		get
		{
			return this.m_yAxis;
		}
		set
		{
			this.m_yAxis = value;
		}
	}

	public AxisScale DepthScale
	{
		get
		{
			return this.m_zAxis;
		}
		set
		{
			this.m_zAxis = value;
		}
	}

	public float Width
	{
		get
		{
			return this.m_width;
		}
		set
		{
			this.m_width = value;
		}
	}

	public float Height
	{
		get
		{
			return this.m_height;
		}
		set
		{
			this.m_height = value;
		}
	}

	public float Depth
	{
		get
		{
			return this.m_depthFactor;
		}
		set
		{
			this.m_depthFactor = value;
		}
	}

	public RectangleF Bounds
	{
		get
		{
			return this.m_bounds;
		}
		set
		{
			this.m_bounds = value;
		}
	}

	public float Radius
	{
		get
		{
			return Math.Min(this.m_width, this.m_height) / 2f;
		}
	}

	/// <summary>
	/// Reports on the category axis only, as the inverse of its Logarithmic flag.
	/// </summary>
	public bool IsLinear
	{
		get
		{
			return !this.m_xAxis.Logarithmic;
		}
	}

	public List<double> CategoryStops
	{
		get
		{
			return this.m_xAxis.MajorValues;
		}
	}

	public List<double> ValueStops
	{
		get
		{
			return this.m_yAxis.MajorValues;
		}
	}

	public List<double> CategoryBreaks
	{
		get
		{
			return this.m_xAxis.MinorValues;
		}
	}

	public List<double> ValueBreaks
	{
		get
		{
			return this.m_yAxis.MinorValues;
		}
	}

	public List<double> CategoryMarks
	{
		get
		{
			return this.m_xAxis.CustomValues;
		}
	}

	public List<double> ValueMarks
	{
		get
		{
			return this.m_yAxis.CustomValues;
		}
	}

	public bool IsInRange(double angle, double value, double count)
	{
		// The checks short-circuit: the value axis is tested only if the angle passes, and the
		// depth axis only if both pass.
		bool flag = (!this.m_xAxis.IsInRange(angle) ? false : this.m_yAxis.IsInRange(value));
		return (!flag ? false : this.m_zAxis.IsInRange(count));
	}

	public bool IsRangeInside(double pX, double pY, double pZ, double x, double y, double z)
	{
		bool flag = (!this.m_xAxis.OverlapsRange(pX, x) ? false : this.m_yAxis.OverlapsRange(pY, y));
		return (!flag ? false : this.m_zAxis.OverlapsRange(pZ, z));
	}

	public double CategoryToUnit(double v)
	{
		return this.m_xAxis.ClampToRange(v);
	}

	public double ValueToUnit(double v)
	{
		return this.m_yAxis.ClampToRange(v);
	}

	public double DepthToUnit(double v)
	{
		return this.m_zAxis.ClampToRange(v);
	}

	public double CategoryToAngle(double p)
	{
		return this.CategoryToRadians(p, true);
	}

	public float GetPointX(double angle, double value)
	{
		return this.PolarToX(angle, value, true, true);
	}

	public float GetPointY(double angle, double value)
	{
		return this.PolarToY(angle, value, true, true);
	}

	public float GetPointDepth(double count)
	{
		return this.DepthToDevice(count, true);
	}

	public double CategoryToRadians(double p, bool useTransformation)
	{
		if (useTransformation)
		{
			p = this.m_xAxis.GetRelativePosition(p);
		}
		// The literal is the double value of π, so this matches the 2D mapper.
		return p * 2 * 3.1415926535897931;
	}

	public float PolarToX(double angle, double value, bool useTransformationAngle, bool useTransformationValue)
	{
		float halfWidth = this.m_width / 2f;
		float octagonSide = 0.5f * Math.Min(this.m_width, this.m_height);

		if (useTransformationAngle)
		{
			angle = this.m_xAxis.GetRelativePosition(angle);
		}
		if (useTransformationValue)
		{
			value = this.m_yAxis.GetRelativePosition(value);
		}
		return halfWidth + octagonSide * (float)(value * Math.Sin(angle * 2 * Math.PI));
	}

	public float PolarToY(double angle, double value, bool useTransformationAngle, bool useTransformationValue)
	{
		float halfHeight = this.m_height / 2f;
		float octagonSide = 0.5f * Math.Min(this.m_width, this.m_height);

		if (useTransformationAngle)
		{
			angle = this.m_xAxis.GetRelativePosition(angle);
		}
		if (useTransformationValue)
		{
			value = this.m_yAxis.GetRelativePosition(value);
		}
		return halfHeight + octagonSide * (float)(value * Math.Cos(angle * 2 * Math.PI));
	}

	/// <summary>
	/// Scales a relative depth by the depth factor. For example, 0.5 with Depth 20 gives 10.
	/// </summary>
	public float DepthToDevice(double v, bool useTransformation)
	{
		if (useTransformation)
		{
			v = this.m_zAxis.GetRelativePosition(v);
		}
		return (float)(v * this.m_depthFactor);
	}
}
