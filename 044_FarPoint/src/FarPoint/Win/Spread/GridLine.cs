using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// 	Instances of this class are used to	control how lines in the Spread grid are displayed.
	/// </summary>
	/// <example>
	/// 	<para>This example creates a GridLine with a width of 3 and a Beveled type.</para>
	/// 	<code lang="CS">GridLine myGrid = new GridLine(GridLineType.Beveled, 3);</code>
	/// 	<code lang="VB">Dim myGrid As New GridLine(GridLineType.Beveled, 3)</code>
	/// 	 
	/// 	<para>This example sets a Beveled type. The default width of 1 is used.</para>
	/// 	<code lang="CS">GridLine myGrid = new GridLine();
	/// myGrid.Type = GridLineType.Beveled;</code>
	/// 	<code lang="VB">Dim myGrid As New GridLine()
	/// myGrid.Type = GridLineType.Beveled</code>
	/// </example>
	[Serializable]
	[TypeConverter(typeof(GridLineTypeConverter))]
	public class GridLine : ISerializable, ISerializeSupport
	{
		/// <summary>
		/// 	Initializes an instance of the <see cref="GridLine"/> class. The grid type will be <see cref="GridLineType.Flat"/>, and the color <see cref="Color.LightGray"/> with a width of 1.
		/// </summary>
		public GridLine()
			: this(GridLineType.Flat, Color.LightGray, SystemColors.ControlLightLight, SystemColors.ControlDark, DefaultWidth)
		{
		}
		/// <summary>
		/// 	Initializes an instance of the <see cref="GridLine"/> class using the specified grid type. The default width of 1 is used.
		/// </summary>
		/// <param name="type">One of the <see cref="GridLineType"/> values.</param>
		public GridLine(GridLineType type)
			: this(type, Color.LightGray, SystemColors.ControlLightLight, SystemColors.ControlDark, DefaultWidth)
		{
		}

		/// <summary>
		/// 	Initializes an instance of the <see cref="GridLine"/> class using the specified grid line type and color. The default width of 1 is used.
		/// </summary>
		/// <param name="type">One of the <see cref="GridLineType"/> values.</param>
		/// <param name="color">A <see cref="Color"/> object used to color the grid lines.</param>
		public GridLine(GridLineType type, Color color)
			:
			this(type, color, SystemColors.ControlLightLight, SystemColors.ControlDark, DefaultWidth)
		{
		}

		/// <summary>
		/// 	Initializes an instance of the <see cref="GridLine"/> class using the specified grid line type and colors for a cell that looks flat, raised, or lowered.
		/// </summary>
		/// <param name="type">One of the <see cref="GridLineType"/> values.</param>
		/// <param name="color">The <see cref="Color"/> object that defines the color of the grid lines.</param>
		/// <param name="highlightColor">The <see cref="Color"/> object that defines the color of highlighted areas on the grid lines when the cell looks raised.</param>
		/// <param name="shadowColor">The <see cref="Color"/> object that defines the color of areas on the grid lines where there would be shadows when the cell looks raised.</param>
		public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor) : this(type, color, highlightColor, shadowColor, DefaultWidth) {}

		/// <summary>
		/// 	Initializes an instance of the <see cref="GridLine"/> class using the specified grid line type, colors and width.
		/// </summary>
		/// <param name="type">One of the <see cref="GridLineType"/> values.</param>
		/// <param name="color">The <see cref="Color"/> object that defines the color of the grid lines.</param>
		/// <param name="highlightColor">The <see cref="Color"/> object that defines the color of highlighted areas on the grid lines when the cell looks raised.</param>
		/// <param name="shadowColor">The <see cref="Color"/> object that defines the color of areas on the grid lines where there would be shadows when the cell looks raised.</param>
		/// <param name="width">The width of the grid lines, or -1 for the default width.</param>
		public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor, int width)
		{
			// Only these four types pass the check; any other value, including one cast from an
			// integer, throws.
			if (type != GridLineType.None &&
				type != GridLineType.Flat &&
				type != GridLineType.Lowered &&
				type != GridLineType.Raised)
			{
				throw new InvalidEnumArgumentException("type", (int) type, typeof (GridLineType));
			}
			// DefaultWidth is -1 and means "unset". Any width from -1 upward is accepted; -2 and
			// below throw.
			if (width < DefaultWidth)
			{
				throw new ArgumentOutOfRangeException("width");
			}

			_type = type;
			_color = color;
			_highlightColor = highlightColor;
			_shadowColor = shadowColor;
			_width = width;
		}

		/// <summary>
		/// 	Initializes an instance of the <see cref="GridLine"/> class using the specified serialization information and context.
		/// </summary>
		public GridLine(SerializationInfo info, StreamingContext context)
		{
			// The version number is read but does not change how the rest is read. Every key must
			// be present or GetInt32/GetValue throws.
			int version = info.GetInt32("GridLine_saveVersion");
			_type = (GridLineType) info.GetValue("type", typeof (GridLineType));
			_color = (Color) info.GetValue("color", typeof (Color));
			_highlightColor = (Color) info.GetValue("highlightColor", typeof (Color));
			_shadowColor = (Color) info.GetValue("shadowColor", typeof (Color));
			_width = info.GetInt32("width");
		}

		/// <summary>
		/// 	Returns data for serializing an instance of the <see cref="GridLine"/> class.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The key names here must match those read in the serialization constructor.
			info.AddValue("GridLine_saveVersion", Version);
			info.AddValue("type", _type);
			info.AddValue("color", _color);
			info.AddValue("highlightColor", _highlightColor);
			info.AddValue("shadowColor", _shadowColor);
			info.AddValue("width", _width);
		}

		/// <summary>
		/// 	Saves the grid line to the specified <see cref="XmlTextWriter"/>.
		/// </summary>
		/// <param name="w">The destination <see cref="XmlTextWriter"/>.</param>
		/// <returns>true, if the GridLine is saved; otherwise, false.</returns>
		public bool Serialize(XmlTextWriter w)
		{
			// For None only the type is written. Loading such data keeps whatever colors and width
			// the instance already holds.
			Serializer.SerializeEnum(_type, "Type", w);
			if (_type != GridLineType.None)
			{
				Serializer.SerializeColor(_color, "Color", w);
				Serializer.SerializeColor(_highlightColor, "HighlightColor", w);
				Serializer.SerializeColor(_shadowColor, "ShadowColor", w);
				// Written with the invariant culture so the number is read back the same way
				// whatever the machine's culture.
				w.WriteElementString("Width", _width.ToString(CultureInfo.InvariantCulture));
			}
			return true;
		}

		/// <summary>
		/// 	Loads a grid line from the specified <see cref="XmlNodeReader"/>.
		/// </summary>
		/// <param name="r">The source <see cref="XmlNodeReader"/>.</param>
		/// <returns>true, if the GridLine is loaded; otherwise, false.</returns>
		public bool Deserialize(XmlNodeReader r)
		{
			// Each flag marks which element's text is being read. A flag is set at the element
			// start and cleared at the matching end tag.
			bool t = false;
			bool c = false;
			bool h = false;
			bool s = false;
			bool w = false;
			// An empty element leaves every field unchanged. The method returns true in all cases,
			// even when nothing was read.
			if (!r.IsEmptyElement)
			{
				// Reads to the end of the reader rather than stopping at the closing tag of the
				// grid line, so later sibling content is scanned too.
				while (r.Read())
				{
					switch (r.NodeType)
					{
						case XmlNodeType.Element:
							if (r.Name.Equals("Type")) {
								t = true;
							}
							else if (r.Name.Equals("Color")) {
								c = true;
							}
							else if (r.Name.Equals("HighlightColor")) {
								h = true;
							}
							else if (r.Name.Equals("ShadowColor")) {
								s = true;
							}
							else if (r.Name.Equals("Width")) {
								w = true;
							}
							break;
							
						case XmlNodeType.Text:
							// Text is applied to the first flag that is set, in this order.
							// Unknown elements set no flag, so their text is ignored.
							if (t) {
								_type = (GridLineType) Serializer.DeserializeEnumValue(r.Value, typeof (GridLineType));
							}
							else if (c) {
								_color = Serializer.DeserializeColorValue(r.Value);
							}
							else if (h) {
								_highlightColor = Serializer.DeserializeColorValue(r.Value);
							}
							else if (s) {
								_shadowColor = Serializer.DeserializeColorValue(r.Value);
							}
							else if (w) {
								// A non-numeric or overflowing value makes XmlConvert throw a
								// FormatException or an OverflowException.
								_width = XmlConvert.ToInt32(r.Value);
							}
							break;
							
						case XmlNodeType.EndElement:
							if (t && r.Name.Equals("Type")) {
								t = false;
							}
							else if (c && r.Name.Equals("Color")) {
								c = false;
							}
							else if (h && r.Name.Equals("HighlightColor")) {
								h = false;
							}
							else if (s && r.Name.Equals("ShadowColor")) {
								s = false;
							}
							else if (w && r.Name.Equals("Width")) {
								w = false;
							}
							break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 	Gets the width of the grid line.
		/// </summary>
		/// <returns>The width of the grid line.</returns>
		/// <remarks>
		/// 	<para>Unless the <see cref="Width"/> property has been set, this method returns 2 for lowered and raised grid lines and 1 otherwise.</para>
		/// </remarks>
		private int GetWidth()
		{
			// Any width other than -1 was given explicitly and is returned as is.
			if (_width != DefaultWidth)
			{
				return _width;
			}
			// When the width is unset, 3D lines are drawn 2 wide so each side gets one pixel; flat
			// and None lines are 1 wide.
			if (_type == GridLineType.Lowered || _type == GridLineType.Raised)
			{
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// 	Gets the type of the grid lines.
		/// </summary>
		/// <value>
		/// 	One of the <see cref="GridLineType"/> values.
		/// </value>
		/// <seealso cref="GridLineType"/>
		[FpDescriptionAttribute("GridLine.Type")]
		public GridLineType Type
		{
			get { return _type; }
		}

		/// <summary>
		/// 	Gets the color of the grid lines.
		/// </summary>
		/// <value>
		/// 	A <see cref="Color"/> object used to color the grid lines.
		/// </value>
		[FpDescriptionAttribute("GridLine.Color")]
		public Color Color
		{
			get { return _color; }
		}

		/// <summary>
		/// 	Gets the color of the side of the grid lines facing the light source when the grid lines are raised.
		/// </summary>
		/// <value>
		/// 	A <see cref="Color"/> object defining the color of highlighted areas on the grid lines when the cell looks raised.
		/// </value>
		[FpDescriptionAttribute("GridLine.HighlightColor")]
		public Color HighlightColor
		{
			get { return _highlightColor; }
		}

		/// <summary>
		/// 	Gets the color of the side of the grid lines facing away from the light source when the grid lines are raised.
		/// </summary>
		/// <value>
		/// 	A <see cref="Color"/> object defining the color of areas on the grid lines where there would be shadows when the cell looks raised.
		/// </value>
		[FpDescriptionAttribute("GridLine.ShadowColor")]
		public Color ShadowColor
		{
			get { return _shadowColor; }
		}

		/// <summary>
		/// 	Gets or sets the width of the grid line.
		/// </summary>
		/// <value>
		/// 	Width of the grid line.
		/// </value>
		/// <remarks>
		/// 	<para>By default, this property returns the <see cref="DefaultWidth"/>. To return to the default width, set this property to <see cref="DefaultWidth"/>.</para>
		/// </remarks>
		[FpDescriptionAttribute("GridLine.Width")]
		public int Width
		{
			get { return _width; }
			// Setting DefaultWidth (-1) returns the line to its type-based width. Unlike the
			// constructor, this setter does not range-check the value.
			internal set { _width = value; }
		}

		/// <summary>
		/// 	Indicates whether the width of the grid line should be serialized at design time.
		/// </summary>
		/// <returns>true, if the width of the grid line should be serialized; otherwise, false.</returns>
		public bool ShouldSerializeWidth()
		{
			//	programmer defined the width property
			return _width != DefaultWidth;
		}

		/// <summary>
		/// 	Gets the offset, in pixels, of the region painted by the upper and lower left borders of the cell.
		/// </summary>
		/// <returns>The hotspot area offset, in pixels.</returns>
		internal int LeadingInset()
		{
			if (_type == GridLineType.Lowered || _type == GridLineType.Raised)
			{
				// Half the width goes to each side, rounded down by integer division. The unset
				// width of 2 gives 1; an explicit width of 3 also gives 1.
				return GetWidth()/2;
			}
			// Flat and None lines take no space on the leading side.
			return 0;
		}

		/// <summary>
		/// 	Gets the offset, in pixels, of the region painted by the upper and lower right borders of the cell.
		/// </summary>
		/// <returns>The hotspot area offset, in pixels.</returns>
		internal int TrailingInset()
		{
			if (_type == GridLineType.Lowered || _type == GridLineType.Raised)
			{
				// Rounded down the same way as LeadingInset, so both sides stay equal; an odd
				// width loses one pixel.
				return GetWidth()/2;
			}
			return 0;
		}

		/// <summary>
		/// 	Gets the top offset, in pixels, of the region painted by the grid line.
		/// </summary>
		/// <returns>The hotspot area offset, in pixels.</returns>
		internal int TopInset()
		{
			// Flat lines take their full width at the top, for example 1 pixel when the width is
			// unset, while 3D lines split theirs.
			if (_type == GridLineType.Flat)
			{
				return GetWidth();
			}
			if (_type == GridLineType.Lowered || _type == GridLineType.Raised)
			{
				return GetWidth()/2;
			}
			return 0;
		}

		/// <summary>
		/// 	Gets the bottom offset, in pixels, of the region painted by the grid line.
		/// </summary>
		/// <returns>The hotspot area offset, in pixels.</returns>
		internal int BottomInset()
		{
			// Same rule as TopInset, so a cell's vertical insets stay equal.
			if (_type == GridLineType.Flat)
			{
				return GetWidth();
			}
			if (_type == GridLineType.Lowered || _type == GridLineType.Raised)
			{
				return GetWidth()/2;
			}
			return 0;
		}
		/// <summary>
		/// Stored under "GridLine_saveVersion" by GetObjectData.
		/// </summary>
		const int Version = 0;
		/// <summary>
		/// -1 marks an unset width. It doubles as the lowest width the constructor accepts and as
		/// the value ShouldSerializeWidth treats as not set.
		/// </summary>
		private const int DefaultWidth = -1;
		private GridLineType _type;
		private Color _color;
		private Color _highlightColor;
		private Color _shadowColor;
		private int _width;
	}
}
