using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Globalization;
using System.Security.Permissions;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a grid line.
    /// </summary>
    [Serializable, TypeConverterAttribute(typeof(GridLineConverter))]
    public class GridLine : ISerializable, ISerializeSupport
    {
        const int SaveVersion = 0;

        GridLineType _type;
        Color _color;
        Color _highlightColor;
        Color _shadowColor;
        int _width;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLine"/> class.
        /// </summary>
        public GridLine()
            : this(GridLineType.Flat, Color.LightGray, SystemColors.ControlLightLight, SystemColors.ControlDark, -1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLine"/> class.
        /// </summary>
        /// <param name="type">The type of grid line.</param>
        public GridLine(GridLineType type)
            : this(type, Color.LightGray, SystemColors.ControlLightLight, SystemColors.ControlDark, -1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLine"/> class.
        /// </summary>
        /// <param name="type">The type of grid line.</param>
        /// <param name="color">The color of the display grid lines.</param>
        public GridLine(GridLineType type, Color color)
            : this(type, color, SystemColors.ControlLightLight, SystemColors.ControlDark, -1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLine"/> class.
        /// </summary>
        /// <param name="type">The type of grid line.</param>
        /// <param name="color">The color of the display grid lines.</param>
        /// <param name="highlightColor">The color to use instead of the color specified by using the Color property when GridLineType is Lowered or Raised.</param>
        /// <param name="shadowColor">The color to use instead of the color specified by using the Color property when GridLineType is Lowered or Raised.</param>
        public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor)
            : this(type, color, highlightColor, shadowColor, -1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLine"/> class.
        /// </summary>
        /// <param name="type">The type of grid line.</param>
        /// <param name="color">The color of the display grid lines.</param>
        /// <param name="highlightColor">The color to use instead of the color specified by using the Color property when GridLineType is Lowered or Raised.</param>
        /// <param name="shadowColor">The color to use instead of the color specified by using the Color property when GridLineType is Lowered or Raised.</param>
        /// <param name="width">The border width of grid line.</param>
        /// <remarks>
        /// <para>
        /// If the value of Type property is Dot or DoubleDash, the width of border can only specify 1.
        /// The specified value becomes 1 when it's set more than 1 for width.
        /// </para>
        /// </remarks>
        public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor, int width)
        {
            // Only these four line types are accepted. Any other GridLineType value throws here,
            // before a field is set.
            if (type != GridLineType.None && type != GridLineType.Flat && type != GridLineType.Lowered && type != GridLineType.Raised)
            {
                throw new InvalidEnumArgumentException("type", (int)type, typeof(GridLineType));
            }
            if (width < -1)
            {
                throw new ArgumentOutOfRangeException("width");
            }

            this._type = type;
            this._color = color;
            this._highlightColor = highlightColor;
            this._shadowColor = shadowColor;
            this._width = width;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLine"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public GridLine(SerializationInfo info, StreamingContext context)
        {
            // The version number is read first, under the same key GetObjectData writes. The
            // remaining keys must match the names written there exactly, or GetValue/GetInt32
            // throws.
            int ver = info.GetInt32("GridLine_saveVersion");
            // Values restored here skip the type and width checks the main constructor applies.
            this._type = (GridLineType)info.GetValue("type", typeof(GridLineType));
            this._color = (Color)info.GetValue("color", typeof(Color));
            this._highlightColor = (Color)info.GetValue("highlightColor", typeof(Color));
            this._shadowColor = (Color)info.GetValue("shadowColor", typeof(Color));
            this._width = info.GetInt32("width");
        }

        /// <summary>
        /// Implements the <see cref="ISerializable" /> interface and returns the data needed to serialize the current instance.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, SerializationFormatter=true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names and SaveVersion written here are what the SerializationInfo
            // constructor reads back. Renaming a key breaks loading of data saved earlier.
            info.AddValue("GridLine_saveVersion", SaveVersion);
            info.AddValue("type", _type);
            info.AddValue("color", _color);
            info.AddValue("highlightColor", _highlightColor);
            info.AddValue("shadowColor", _shadowColor);
            info.AddValue("width", _width);
        }

        /// <summary>
        /// Serializes this instance of <see cref="GridLine"/> using the specified writer.
        /// </summary>
        /// <param name="w">The writer used to serialize.</param>
        /// <returns>This method always returns true.</returns>
        /// <remarks>This method is called internally when serializing.</remarks>
        public bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeEnum(this._type, "Type", w);
            // A line of type None writes only its Type element. Deserialize then leaves colour and
            // width at whatever values the instance already held.
            if (this._type != GridLineType.None)
            {
                Serializer.SerializeColor(this._color, "Color", w);
                Serializer.SerializeColor(this._highlightColor, "HighlightColor", w);
                Serializer.SerializeColor(this._shadowColor, "ShadowColor", w);
                // Width is written with the invariant culture, so XmlConvert.ToInt32 can read it
                // back under any locale.
                w.WriteElementString("Width", this._width.ToString(CultureInfo.InvariantCulture));
            }
            return true;
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="r">The reader to read the data used to deserialize.</param>
        /// <returns>This method always returns true.</returns>
        /// <remarks>This method is called internally when deserializing.</remarks>
        public bool Deserialize(XmlNodeReader r)
        {
            // Each flag marks which child element is open, so the next Text node goes to the
            // matching field. The flag is cleared again on that element's end tag.
            bool readingType = false;
            bool readingColor = false;
            bool readingHighlightColor = false;
            bool readingShadowColor = false;
            bool readingWidth = false;

            // An empty element carries no children, so the instance keeps its current values.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // The loop reads until the reader runs out of nodes. Element names outside the five
            // known ones set no flag, so their text is ignored.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Type"))
                        {
                            readingType = true;
                        }
                        else if (r.Name.Equals("Color"))
                        {
                            readingColor = true;
                        }
                        else if (r.Name.Equals("HighlightColor"))
                        {
                            readingHighlightColor = true;
                        }
                        else if (r.Name.Equals("ShadowColor"))
                        {
                            readingShadowColor = true;
                        }
                        else if (r.Name.Equals("Width"))
                        {
                            readingWidth = true;
                        }
                        
                        break;

                    case XmlNodeType.Text:
                        if (readingType)
                        {
                            this._type = (GridLineType)Serializer.DeserializeEnumValue(r.Value, typeof(GridLineType));
                        }
                        else if (readingColor)
                        {
                            this._color = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (readingHighlightColor)
                        {
                            this._highlightColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (readingShadowColor)
                        {
                            this._shadowColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (readingWidth)
                        {
                            // XmlConvert.ToInt32 throws a FormatException on text that is not a
                            // plain invariant integer.
                            this._width = XmlConvert.ToInt32(r.Value);
                        }

                        break;

                    case XmlNodeType.EndElement:
                        if (readingType && r.Name.Equals("Type"))
                        {
                            readingType = false;
                        }
                        else if (readingColor && r.Name.Equals("Color"))
                        {
                            readingColor = false;
                        }
                        else if (readingHighlightColor && r.Name.Equals("HighlightColor"))
                        {
                            readingHighlightColor = false;
                        }
                        else if (readingShadowColor && r.Name.Equals("ShadowColor"))
                        {
                            readingShadowColor = false;
                        }
                        else if (readingWidth && r.Name.Equals("Width"))
                        {
                            readingWidth = false;
                        }
                        break;
                }

            }

            return true;
        }

        /// <summary>
        /// Resolves the -1 default. Lowered and Raised lines are 2 pixels wide, every other type 1.
        /// An explicit width, including 0, is returned unchanged.
        /// </summary>
        int GetActualWidth()
        {
            if (this._width != -1)
            {
                return this._width;
            }

            if (this._type == GridLineType.Lowered || this._type == GridLineType.Raised)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Gets the type of grid line.
        /// </summary>
        /// <value>The type of grid line.</value>
        [FpDescription("GridLine.Type")]
        public GridLineType Type
        {
            get { return this._type; }
        }

        /// <summary>
        /// Gets the color to apply to the display grid lines.
        /// </summary>
        /// <value>The color to apply to the display grid lines.</value>
        [FpDescription("GridLine.Color")]
        public Color Color
        {
            get { return this._color; }
        }

        /// <summary>
        /// Gets the color to use instead of the color specified by using the Color property, when GridLineType is Lowered or Raised.
        /// </summary>
        /// <value>The color to use instead of the color specified by using the Color property, when GridLineType is Lowered or Raised.</value>
        [FpDescription("GridLine.HighlightColor")]
        public Color HighlightColor
        {
            get { return this._highlightColor; }
        }

        /// <summary>
        /// Gets the color to use instead of the color specified by using the Color property, when GridLineType is Lowered or Raised.
        /// </summary>
        /// <value>The color to use instead of the color specified by using the Color property, when GridLineType is Lowered or Raised.</value>
        [FpDescription("GridLine.ShadowColor")]
        public Color ShadowColor
        {
            get { return this._shadowColor; }
        }

        /// <summary>
        /// Gets the border width of grid line.
        /// </summary>
        /// <value>The border width of grid line.</value>
        /// <remarks>
        /// <para>
        /// If the value of Type property is Dot or DoubleDash, the width of border can only specify 1.
        /// The specified value becomes 1 when it's set more than 1 for width.
        /// </para>
        /// </remarks>
        [FpDescription("GridLine.Width")]
        public int Width
        {
            get { return this._width; }
            // This setter does no range check, unlike the constructor.
            internal set { this._width = value; }
        }

        /// <summary>
        /// Gets whether the width differs from its default and needs to be serialized.
        /// </summary>
        /// <returns>true if the width is not the default value; otherwise, false.</returns>
        public bool ShouldSerializeWidth()
        {
            // Only an explicit width is reported as worth saving. The -1 default is left out.
            return this._width != -1;
        }

        /// <summary>
        /// Only Lowered and Raised lines take space on the left. They get half the actual width,
        /// rounded down: width 2 gives 1, width 3 gives 1.
        /// </summary>
        internal int GetLeftInset()
        {
            if (this._type == GridLineType.Lowered || this._type == GridLineType.Raised)
            {
                return GetActualWidth() / 2;
            }

            return 0;
        }

        /// <summary>
        /// Matches GetLeftInset. A 3D line splits its width between top and bottom, and Flat and
        /// None take nothing here.
        /// </summary>
        internal int GetTopInset()
        {
            if (this._type == GridLineType.Lowered || this._type == GridLineType.Raised)
            {
                return GetActualWidth() / 2;
            }

            return 0;
        }
        
        /// <summary>
        /// A Flat line puts its whole width on the right edge, so width 1 gives 1 here and 0 on the
        /// left. A 3D line gets the rounded-down half: width 3 gives 1 right and 1 left, so one
        /// pixel is not counted.
        /// </summary>
        internal int GetRightInset()
        {
            if (this._type == GridLineType.Flat)
            {
                return GetActualWidth();
            }

            if (this._type == GridLineType.Lowered || this._type == GridLineType.Raised)
            {
                return GetActualWidth() / 2;
            }

            return 0;
        }
        
        /// <summary>
        /// Same split as GetRightInset. Flat takes the full width at the bottom, a 3D line half of
        /// it, and None nothing.
        /// </summary>
        internal int GetBottomInset()
        {
            if (this._type == GridLineType.Flat)
            {
                return GetActualWidth();
            }

            if (this._type == GridLineType.Lowered || this._type == GridLineType.Raised)
            {
                return GetActualWidth() / 2;
            }

            return 0;
        }
    }
}
