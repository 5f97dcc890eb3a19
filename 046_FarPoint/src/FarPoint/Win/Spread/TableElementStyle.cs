/*
 * Holds the formatting of one table-style element (back and fore color, regular/bold/italic,
 * strikeout, underline and a six-sided border) and lets it live either detached or bound to an
 * owning table style element. Bind pushes any local values into the owner's differential format
 * and clears the locals. After that, every getter reads through the dfx property until Unbind
 * copies the owner's current values back and detaches. Compose fills unset values from another
 * style, and CompareTo orders styles value by value. Both serialization paths (ISerializable
 * entries and XML through ISerializeSupport) write only values that are set. TableBorder holds the
 * six border sides and has matching serialization, cloning and designer conversion.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Resources;
using System.Windows.Forms;
using System.Globalization;

using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// An object that specifies the formatting of an element in a TableStyle.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(TableElementStyleConverter))]
    public sealed class TableElementStyle : ICloneable, ISerializable, ISerializeSupport, IComparable<TableElementStyle>
    {
        /// <summary>
        /// Table style this instance is bound to; while bound, its entry for _element is the source
        /// of every getter's value. Null when detached.
        /// </summary>
        private GrapeCity.Spreadsheet.TableStyle _owner;
        /// <summary>
        /// Workbook passed to the owner's formatting so colors and borders can be resolved; set and
        /// cleared together with _owner.
        /// </summary>
        private GrapeCity.Spreadsheet.Workbook _sheet;
        /// <summary>
        /// Selects where getters read from: true means the owner's formatting through dfx, false
        /// means the local backing fields below.
        /// </summary>
        private bool _synced = false;
        /// <summary>
        /// Which element of the owning style this instance describes; dfx uses it to index _owner.
        /// </summary>
        private GrapeCity.Spreadsheet.TableStyleElementType _element;
        private RegularBoldItalicFontStyle _fontStyle;
        private TableBorder _border;
        private StrikeoutFontStyle _strikethrough;
        private UnderlineFontStyle _underline;

        /// <summary>
        /// Binding order matters here. IsEmpty is checked while still detached, so it tests the
        /// local fields, and only a non-empty style is written into the owner's element formatting.
        /// Only then are the locals reset to their NotSet/Empty defaults, because from here on
        /// getters ignore them and read from the owner. Skipping the apply step would discard the
        /// caller's values on binding.
        /// </summary>
        internal void Bind(GrapeCity.Spreadsheet.TableStyle owner, GrapeCity.Spreadsheet.Workbook sheet, GrapeCity.Spreadsheet.TableStyleElementType element)
        {
            if (!IsEmpty)
            {
                owner[element].Formatting.ApplyTableElementStyle(this);
            }
            _sheet = sheet;
			_owner = owner;
			_element = element;
			_synced = true;
			_backColor = Color.Empty;
			_foreColor = Color.Empty;
			_fontStyle = RegularBoldItalicFontStyle.NotSet;
			_border = null;
            _strikethrough = StrikeoutFontStyle.NotSet;
            _underline = UnderlineFontStyle.NotSet;
        }

        /// <summary>
        /// Before detaching, the owner's current formatting is copied into the local fields so the
        /// instance keeps reporting the same values when unbound. This has to run before _sheet and
        /// _owner are cleared, since both dfx and ToTableElementStyle need them. When the owner's
        /// element is empty, dfx is null and the locals stay as Bind left them, all unset.
        /// </summary>
        internal void Unbind(bool syncFormat = true)
        {
            // The && short-circuits, so with syncFormat false the dfx property, which indexes
            // _owner, is never evaluated.
            if (syncFormat && dfx != null)
            {
                TableElementStyle clone = dfx.ToTableElementStyle(_sheet);
                _backColor = clone._backColor;
                _foreColor = clone._foreColor;
                _fontStyle = clone._fontStyle;
                _border = clone._border;
                _strikethrough = clone._strikethrough;
                _underline = clone._underline;
            }
            _synced = false;
			_sheet = null;
			_owner = null;
		}

        /// <exclude />
        ~TableElementStyle()
		{
			// Passing false detaches without reading the owner's formatting, so finalization never
			// reaches into _owner.
			Unbind(false);
		}

        /// <summary>
        /// Returns the owner's formatting for this element, or null when that element is empty.
        /// Each getter turns the null into its own unset value: Color.Empty, NotSet or a null
        /// border. Only valid while bound, since it indexes _owner directly.
        /// </summary>
        private GrapeCity.Spreadsheet.DifferentialFormat dfx
        {
            get
            {
                var tableStyleElement = _owner[_element];
                if (tableStyleElement.IsEmpty())
                {
                    return null;
                }
                return tableStyleElement.Formatting;
            }
        }

        /// <summary>
        /// Gets a value that indicates the background color of the area in the table being formatted.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Drawing.Color"/> that represents the background color used.
        /// </returns>
        [DefaultValue(typeof(Color), "")]
        [FpDescription("TableElementStyle.BackColor")]
        public Color BackColor
		{
			get
			{
				// Bound instances report the owner's live value rather than the local field, which
				// Bind cleared.
				if (this._synced)
				{
                    var dfx = this.dfx;
                    if (dfx == null)
                    {
                        return Color.Empty;
                    }
                    return dfx.GetBackgroundColor(_sheet);
				}

				return _backColor;
			}
		}

        /// <summary>
        /// Gets a value that indicates the foreground color of the area in the table being formatted.
        /// </summary>
        /// <returns>
        /// A <see cref="System.Drawing.Color"/> that represents the foreground color.
        /// </returns>
        [DefaultValue(typeof(Color), "")]
        [FpDescription("TableElementStyle.ForeColor")]
        public Color ForeColor
		{
			get
			{
				// Same bound/detached split as BackColor, using the owner's foreground color.
				if (this._synced)
				{
                    var dfx = this.dfx;
                    if (dfx == null)
                    {
                        return Color.Empty;
                    }
                    return dfx.GetForegroundColor(_sheet);
				}
				return _foreColor;
			}
		}

        /// <summary>
        /// Gets a value that indicates the font style to use in the area in the table being formatted.
        /// </summary>
        /// <returns>
        /// A <see cref="FarPoint.Win.RegularBoldItalicFontStyle"/> that represents whether to use regular, bold, italic, or any combination of the three, as the font style.
        /// </returns>
        [DefaultValue(RegularBoldItalicFontStyle.NotSet)]
        [FpDescription("TableElementStyle.FontStyle")]
        public RegularBoldItalicFontStyle FontStyle
		{
			get
			{
				if (this._synced)
				{
                    var dfx = this.dfx;
                    if (dfx == null)
                    {
                        return RegularBoldItalicFontStyle.NotSet;
                    }
                    // The owner's font is converted to a spread font style. A null result, meaning
                    // no usable font setting, is reported as NotSet just like an empty element.
                    var fontStyle = dfx.Font.ToSpreadFontStyle();
                    if (fontStyle == null)
                    {
                        return RegularBoldItalicFontStyle.NotSet;
                    }
                    return fontStyle.RegularBoldItalic;
				}
				return _fontStyle;
			}
		}

        /// <summary>
        /// Gets a <see cref="FarPoint.Win.Spread.TableBorder"/> object that represents the borders of the area in the table being formatted.
        /// </summary>
        /// <returns>
        /// A <see cref="FarPoint.Win.Spread.TableBorder"/> object that represents the borders used.
        /// </returns>
        [DefaultValue(null)]
        [FpDescription("TableElementStyle.Border")]
        public TableBorder Border
		{
			get
			{
				// While bound, a fresh border is built from the owner's formatting on each read.
				// Changing the returned object is therefore not shown to reach the owner.
				if (this._synced)
				{
                    var dfx = this.dfx;
                    if (dfx == null)
                    {
                        return null;
                    }
                    return dfx.GetTableBorder(_sheet);
				}

				return _border;
			}
		}

        /// <exclude/>
        [DefaultValue(StrikeoutFontStyle.NotSet)]
        public StrikeoutFontStyle StrikeOut
        {
            get
            {
                if (this._synced)
                {
                    var dfx = this.dfx;
                    if (dfx == null)
                    {
                        return StrikeoutFontStyle.NotSet;
                    }
                    // StrikeOut shares the font conversion with FontStyle and Underline and takes
                    // only the strikeout part of the result.
                    var fontStyle = dfx.Font.ToSpreadFontStyle();
                    if (fontStyle == null)
                    {
                        return StrikeoutFontStyle.NotSet;
                    }
                    return fontStyle.Strikeout;
                }
                return _strikethrough;
            }
        }

        /// <exclude/>
        [DefaultValue(UnderlineFontStyle.NotSet)]
        public UnderlineFontStyle Underline
        {
            get
            {
                if (this._synced)
                {
                    var dfx = this.dfx;
                    if (dfx == null)
                    {
                        return UnderlineFontStyle.NotSet;
                    }
                    // Underline comes from the same converted font style; a missing font or empty
                    // element gives NotSet.
                    var fontStyle = dfx.Font.ToSpreadFontStyle();
                    if (fontStyle == null)
                    {
                        return UnderlineFontStyle.NotSet;
                    }
                    return fontStyle.Underline;
                }
                return _underline;
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="FarPoint.Win.Spread.TableElementStyle"/> class.
        /// </summary>
        internal TableElementStyle()
		{
		}

        /// <overloads>
        /// <summary>
        /// Creates a new instance of the <see cref="FarPoint.Win.Spread.TableElementStyle"/> class.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Creates a new instance of the <see cref="FarPoint.Win.Spread.TableElementStyle"/> class.
        /// </summary>
        /// <param name="border">A <see cref="FarPoint.Win.Spread.TableBorder"/> object that represents the borders of the area in the table being formatted.</param>
        /// <param name="backColor">A <see cref="System.Drawing.Color"/> that represents the background color of the area in the table being formatted.</param>
        /// <param name="foreColor">A <see cref="System.Drawing.Color"/> that represents the foreground color of the area in the table being formatted.</param>
        /// <param name="fontStyle">A <see cref="FarPoint.Win.RegularBoldItalicFontStyle"/> that represents whether to use regular, bold, italic, or any combination of the three as the font style for the area in the table being formatted.</param>
        public TableElementStyle(TableBorder border, Color backColor, Color foreColor, RegularBoldItalicFontStyle fontStyle)
            :
            this(border, backColor, foreColor, fontStyle, StrikeoutFontStyle.NotSet, UnderlineFontStyle.NotSet)
        {
        }

        /// <exclude/>
        public TableElementStyle(TableBorder border, Color backColor, Color foreColor, RegularBoldItalicFontStyle fontStyle, StrikeoutFontStyle strikethrough, UnderlineFontStyle underline)
        {
            // The border is stored by reference, not copied, so later changes to the caller's
            // TableBorder show through this style while it is detached.
            _border = border;
            _backColor = backColor;
            _foreColor = foreColor;
            _fontStyle = fontStyle;
            _strikethrough = strikethrough;
            _underline = underline;
        }

        /// <summary>
        /// Backing fields for the colors. Color.Empty marks "not set" in Compose, IsEmpty and both
        /// serializers.
        /// </summary>
        private Color _backColor = Color.Empty;
		private Color _foreColor = Color.Empty;

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>
        /// The new <strong>Clone</strong>.
        /// </returns>
        public object Clone()
        {
            // Goes through the public getters, so cloning a bound instance yields a detached
            // snapshot of the owner's current values. The border is deep-copied, and the clone
            // never shares _owner.
            return new TableElementStyle((Border != null ? (TableBorder)Border.Clone() : null), BackColor, ForeColor, FontStyle, StrikeOut, Underline);
        }

        /// <summary>
        /// Copies properties from the appropriate elementStyle if this style is missing properties.
        /// </summary>
        /// <param name="elementStyle">The elementStyle from which to copy properties, if missing, from this instance.</param>
        /// <param name="isTop">The Composing element is at the top side of the target editing element.</param>
        /// <param name="isBottom">The Composing element is at the bottom side of the target editing element.</param>
        /// <param name="isLeft">The Composing element is at the left side of the target editing element.</param>
        /// <param name="isRight">The Composing element is at the right side of the target editing element.</param>
        /// <returns>Returns true if elementStyle is null or if properties were copied over from elementStyle.</returns>
        public bool Compose(TableElementStyle elementStyle, bool isTop, bool isBottom, bool isLeft, bool isRight)
        {
            // Only fields still unset on this instance are filled, and existing values are never
            // overwritten. The result is true whenever at least one field was unset, even if the
            // value copied in is itself unset. For example, composing onto a style with only
            // BackColor set copies ForeColor, FontStyle, StrikeOut and Underline from elementStyle
            // and returns true. The checks read the backing fields directly, not the getters.
            if (elementStyle == null)
                return true;
            bool retVal = false;

            // elementStyle is read through its getters, so a bound source contributes its owner's
            // current values.
            if (_backColor.IsEmpty)
            {
                _backColor = elementStyle.BackColor;
                retVal = true;
            }
            if (_foreColor.IsEmpty)
            {
                _foreColor = elementStyle.ForeColor;
                retVal = true;
            }
            if (_fontStyle == RegularBoldItalicFontStyle.NotSet)
            {
                _fontStyle = elementStyle.FontStyle;
                retVal = true;
            }
            if (_strikethrough == StrikeoutFontStyle.NotSet)
            {
                _strikethrough = elementStyle.StrikeOut;
                retVal = true;
            }
            if (_underline == UnderlineFontStyle.NotSet)
            {
                _underline = elementStyle.Underline;
                retVal = true;
            }
            TableBorder tableBorders = elementStyle.Border;

            // A source border with no sides contributes nothing. Such a source still reports true
            // while this style lacks any of its six sides, so an element with an empty or partial
            // border counts as composed.
            if (tableBorders == null || (tableBorders.Left == null && tableBorders.Top == null && tableBorders.Right == null && tableBorders.Bottom == null && tableBorders.Vertical == null && tableBorders.Horizontal == null))
            {
                //It is acceptable to have no borders. This is how we clear out the table style.
                if (_border == null || _border.Left == null || _border.Top == null || _border.Right == null || _border.Bottom == null || _border.Vertical == null || _border.Horizontal == null)
                    retVal = true;
            }
            else
            {
                // From here each missing side is filled. An outer side takes the source's matching
                // outer side only when this element lies on that edge (the
                // isLeft/isTop/isRight/isBottom flags). Otherwise it takes the source's inner
                // Vertical or Horizontal line.
                if (_border == null)
                    _border = new TableBorder();

                if (_border.Left == null)
                {
                    // Example: an element that is not in the table's first column gets the
                    // source's Vertical line as its left side, because that edge sits between
                    // cells of the source region.
                    if (isLeft)
                    {
                        if (tableBorders.Left != null)
                        {
                            _border.LeftSide = tableBorders.Left;
                        }
                    }
                    else
                    {
                        if (tableBorders.Vertical != null)
                        {
                            _border.LeftSide = tableBorders.Vertical;
                        }
                    }
                    // Set even when the chosen source side was null and nothing was copied, so the
                    // result reflects a missing side rather than an actual copy.
                    retVal = true;
                }
                if (_border.Top == null)
                {
                    // At the top edge the source's Top applies; below it, the row boundary is
                    // drawn with the source's Horizontal line.
                    if (isTop)
                    {
                        if (tableBorders.Top != null)
                        {
                            _border.TopSide = tableBorders.Top;
                        }
                    }
                    else
                    {
                        if (tableBorders.Horizontal != null)
                        {
                            _border.TopSide = tableBorders.Horizontal;
                        }
                    }
                    retVal = true;
                }
                if (_border.Right == null)
                {
                    // Right edge mirrors the left: Right when on the edge, otherwise the source's
                    // Vertical line.
                    if (isRight)
                    {
                        if (tableBorders.Right != null)
                        {
                            _border.RightSide = tableBorders.Right;
                        }
                    }
                    else
                    {
                        if (tableBorders.Vertical != null)
                        {
                            _border.RightSide = tableBorders.Vertical;
                        }
                    }
                    retVal = true;
                }
                if (_border.Bottom == null)
                {
                    // Bottom edge mirrors the top: Bottom when on the edge, otherwise the source's
                    // Horizontal line.
                    if (isBottom)
                    {
                        if (tableBorders.Bottom != null)
                        {
                            _border.BottomSide = tableBorders.Bottom;
                        }
                    }
                    else
                    {
                        if (tableBorders.Horizontal != null)
                        {
                            _border.BottomSide = tableBorders.Horizontal;
                        }
                    }
                    retVal = true;
                }
                // Inner lines have no edge case and are copied straight from the source's inner
                // lines.
                if (_border.Vertical == null)
                {
                    if (tableBorders.Vertical != null)
                    {
                        _border.VerticalSide = tableBorders.Vertical;
                    }
                    retVal = true;
                }
                if (_border.Horizontal == null)
                {
                    if (tableBorders.Horizontal != null)
                    {
                        _border.HorizontalSide = tableBorders.Horizontal;
                    }
                    retVal = true;
                }
            }

            return retVal;
		}

        ///<exclude/>
        public bool IsEmpty
        {
            // Uses the public getters, so a bound instance is judged by its owner's formatting. A
            // border object whose six sides are all null counts as empty, the same as having no
            // border.
            get
            {
                return
                   (this.BackColor == Color.Empty) &&
                   (this.ForeColor == Color.Empty) &&
                   (this.FontStyle == RegularBoldItalicFontStyle.NotSet) &&
                   (StrikeOut == StrikeoutFontStyle.NotSet) &&
                   (Underline == UnderlineFontStyle.NotSet) &&
                   ((this.Border == null) || ((this.Border.Left == null) && (this.Border.Top == null) && (this.Border.Right == null) && (this.Border.Bottom == null) && (this.Border.Horizontal == null) && (this.Border.Vertical == null)));
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Adds an entry only for values that are set, so unset values are restored as defaults
        /// when read back. Colors are stored as ARGB integers and the border as a nested
        /// serializable object.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (this.FontStyle != RegularBoldItalicFontStyle.NotSet)
                info.AddValue("FontStyle", this.FontStyle);
            if (StrikeOut != StrikeoutFontStyle.NotSet)
                info.AddValue("StrikeOut", StrikeOut);
            if (Underline != UnderlineFontStyle.NotSet)
                info.AddValue("Underline", Underline);
            if (!this.BackColor.IsEmpty)
                info.AddValue("BackColor", this.BackColor.ToArgb());
            if (!this.ForeColor.IsEmpty)
                info.AddValue("ForeColor", this.ForeColor.ToArgb());
            if (this.Border != null)
                info.AddValue("Border", this.Border);
        }

        
        /// <summary>
        /// Deserialization constructor: each entry present is applied by name, and fields with no
        /// entry keep their unset defaults.
        /// </summary>
        internal TableElementStyle(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
            { 
                SerializationEntry entry = enumerator.Current;
                ParseSerializedProperty(entry);
            }
        }

        private void ParseSerializedProperty(SerializationEntry entry)
        {
            // Entry names must match those written by GetObjectData. Entries with other names are
            // ignored.
            switch (entry.Name)
            {
                case "FontStyle":
                    _fontStyle = (RegularBoldItalicFontStyle)entry.Value;
                    break;
                case "StrikeOut":
                    _strikethrough = (StrikeoutFontStyle)entry.Value;
                    break;
                case "Underline":
                    _underline = (UnderlineFontStyle)entry.Value;
                    break;
                case "BackColor":
                    // Rebuilds the color from the integer written by ToArgb. A named color
                    // therefore comes back as an equivalent ARGB color, not the named one.
                    _backColor = Color.FromArgb((int)entry.Value);
                    break;
                case "ForeColor":
                    _foreColor = Color.FromArgb((int)entry.Value);
                    break;
                case "Border":
                    _border = entry.Value as TableBorder;
                    break;
            }
        }

        #endregion

        #region ISerializeSupport Members

        /// <summary>
        /// Writes one XML element per set value in the order FontStyle, StrikeOut, Underline,
        /// BackColor, ForeColor, Border. Colors are written as invariant-culture ARGB integers so
        /// Deserialize can parse them with XmlConvert regardless of the current culture.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            if (this.FontStyle != RegularBoldItalicFontStyle.NotSet)
            {
                Serializer.SerializeEnum(this.FontStyle, "FontStyle", writer);
            }
            if (this.StrikeOut != StrikeoutFontStyle.NotSet)
            {
                Serializer.SerializeEnum(StrikeOut, "StrikeOut", writer);
            }
            if (this.Underline != UnderlineFontStyle.NotSet)
            {
                Serializer.SerializeEnum(Underline, "Underline", writer);
            }
            if (!this.BackColor.IsEmpty)
            {
                
                writer.WriteElementString("BackColor", BackColor.ToArgb().ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (!this.ForeColor.IsEmpty)
            {
                writer.WriteElementString("ForeColor", ForeColor.ToArgb().ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (this.Border != null)
            {
                Serializer.SerializeObject(this.Border, "Border", writer, Assembly.GetExecutingAssembly());
            }
            return true;
        }

        /// <summary>
        /// Small state machine. An element name raises the flag for that property, the following
        /// text node is parsed into the matching field, and the end element with the same name
        /// lowers the flag again. The loop runs until Read returns false. The result is false when
        /// some property element was opened but its end element never arrived.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            bool isBackground = true;
            bool isFontStyle = false;
            bool isStrike = false;
            bool isUnder = false;
            bool isBackColor = false;
            bool isForeColor = false;

            // When isBackground is false, the loop skips Read and re-examines the node where the
            // nested Border deserialization left the reader, so that node is not skipped over.
            while (isBackground ? reader.Read() : true)
            {
                // Reset so the next iteration advances the reader again unless a nested
                // deserialization clears the flag.
                isBackground = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("FontStyle"))
                        {
                            isFontStyle = true;
                        }
                        else if (reader.Name.Equals("StrikeOut"))
                        {
                            isStrike = true;
                        }
                        else if (reader.Name.Equals("Underline"))
                        {
                            isUnder = true;
                        }
                        else if (reader.Name.Equals("BackColor"))
                        {
                            isBackColor = true;
                        }
                        else if (reader.Name.Equals("ForeColor"))
                        {
                            isForeColor = true;
                        }
                        else if (reader.Name.Equals("Border"))
                        {
                            // The border is read by a nested deserializer working on the same
                            // reader, which leaves the reader on some later node. That is why
                            // isBackground is cleared on the next line.
                            _border = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableBorder)) as TableBorder;
                            isBackground = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        // Flags are tested in a fixed order, but normally only one is raised at a
                        // time, because each is lowered by its own end element.
                        if (isFontStyle)
                        {
                            this._fontStyle = (RegularBoldItalicFontStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(RegularBoldItalicFontStyle));
                        }
                        else if (isStrike)
                        {
                            this._strikethrough = (StrikeoutFontStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(StrikeoutFontStyle));
                        }
                        else if (isUnder)
                        {
                            this._underline = (UnderlineFontStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(UnderlineFontStyle));
                        }
                        else if (isBackColor)
                        {
                            // Parses the invariant ARGB integer written by Serialize; for example
                            // "-65536" becomes opaque red.
                            this._backColor = Color.FromArgb(XmlConvert.ToInt32(reader.Value));
                        }
                        else if (isForeColor)
                        {
                            this._foreColor = Color.FromArgb(XmlConvert.ToInt32(reader.Value));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (isFontStyle && reader.Name.Equals("FontStyle"))
                        {
                            isFontStyle = false;
                        }
                        else if (isStrike && reader.Name.Equals("StrikeOut"))
                        {
                            isStrike = false;
                        }
                        else if (isUnder && reader.Name.Equals("Underline"))
                        {
                            isUnder = false;
                        }
                        else if (isBackColor && reader.Name.Equals("BackColor"))
                        {
                            isBackColor = false;
                        }
                        else if (isForeColor)
                        {
                            if (reader.Name.Equals("ForeColor"))
                            {
                                isForeColor = false;
                            }
                        }
                        break;
                }
            }
            // A flag still raised here means its closing element was never seen, and that is
            // reported as a failed read.
            if (isFontStyle | isStrike | isUnder | isBackColor | isForeColor)
                return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Orders two borders side by side in the sequence Bottom, Top, Left, Right, Horizontal,
        /// Vertical, and the first difference decides. At every level a null sorts before a
        /// non-null. For example, if x has no bottom side and y has one, the result is -1 whatever
        /// the other sides hold. Sides present on both are compared with their own CompareTo.
        /// </summary>
        private int Compare(TableBorder x, TableBorder y)
        {
            /* If both x and y are null.*/
            if (x == null && y == null)
            {
                return 0;
            }
            /* If x is null and y is not null.*/
            else if (x == null && y != null)
            {
                return -1;
            }
            /* If x is not null and y is null.*/
            else if (x != null && y == null)
            {
                return 1;
            }

            if (x.Bottom == null && y.Bottom != null)
            {
                return -1;
            }
            else if (x.Bottom != null && y.Bottom == null)
            {
                return 1;
            }
            int results = 0;
            // results stays 0 when both sides are null, so comparison falls through to the next
            // side.
            if (x.Bottom != null && y.Bottom != null)
            {
                results = x.Bottom.CompareTo(y.Bottom);
            }

            if (results == 0)
            {
                if (x.Top == null && y.Top != null)
                {
                    return -1;
                }
                else if (x.Top != null && y.Top == null)
                {
                    return 1;
                }
                if (x.Top != null && y.Top != null)
                {
                    results = x.Top.CompareTo(y.Top);
                }
                if (results == 0)
                {
                    if (x.Left == null && y.Left != null)
                    {
                        return -1;
                    }
                    else if (x.Left != null && y.Left == null)
                    {
                        return 1;
                    }
                    if (x.Left != null && y.Left != null)
                    {
                        results = x.Left.CompareTo(y.Left);
                    }
                    if (results == 0)
                    {
                        if (x.Right == null && y.Right != null)
                        {
                            return -1;
                        }
                        else if (x.Right != null && y.Right == null)
                        {
                            return 1;
                        }
                        if (x.Right != null && y.Right != null)
                        {
                            results = x.Right.CompareTo(y.Right);
                        }

                        if (results == 0)
                        {
                            if (x.Horizontal == null && y.Horizontal != null)
                            {
                                return -1;
                            }
                            else if (x.Horizontal != null && y.Horizontal == null)
                            {
                                return 1;
                            }
                            if (x.Horizontal != null && y.Horizontal != null)
                            {
                                results = x.Horizontal.CompareTo(y.Horizontal);
                            }

                            if (results == 0)
                            {
                                if (x.Vertical == null && y.Vertical != null)
                                {
                                    return -1;
                                }
                                else if (x.Vertical != null && y.Vertical == null)
                                {
                                    return 1;
                                }
                                if (x.Vertical != null && y.Vertical != null)
                                {
                                    results = x.Vertical.CompareTo(y.Vertical);
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Compares FontStyle, StrikeOut and Underline by enum value, then BackColor and ForeColor
        /// by ARGB integer, then the borders. The first non-zero result wins, and a null other
        /// sorts below this instance. Because opaque colors have the alpha sign bit set, their ARGB
        /// is negative: opaque red is -65536, which sorts below Color.Empty's 0.
        /// </summary>
        public int CompareTo(TableElementStyle other)
        {
            /* If other is not a valid object reference, this instance is greater.*/
            if (other == null)
            {
                return 1;
            }

            /* The temporary comparison value.*/
            int result;

            /* Compare the nullable properties.*/
            RegularBoldItalicFontStyle thisFontStyle = this.FontStyle;
            result = thisFontStyle.CompareTo(other.FontStyle);

            if (result == 0)
            {
                StrikeoutFontStyle thisStrike = this.StrikeOut;
                result = thisStrike.CompareTo(other.StrikeOut);
            }

            if (result == 0)
            {
                UnderlineFontStyle thisUnder = this.Underline;
                result = thisUnder.CompareTo(other.Underline);
            }

            if (result == 0)
            {
                result = this.BackColor.ToArgb().CompareTo(other.BackColor.ToArgb());
            }

            if (result == 0)
            {
                result = this.ForeColor.ToArgb().CompareTo(other.ForeColor.ToArgb());
            }

            if (result == 0)
            {
                result = this.ForeColor.ToArgb().CompareTo(other.ForeColor.ToArgb());
            }

            if (result == 0)
            {
                // Borders are compared last and only when every formatting value is equal; see
                // Compare for the side order.
                result = this.Compare(this.Border, other.Border);
            }

            return result;
        }


        /// <summary>
        /// Lets designer code serialization recreate a style through a public constructor. The
        /// shorter four-argument constructor is used when strikeout and underline are both unset,
        /// and the six-argument one otherwise. It reads the backing fields, not the getters.
        /// </summary>
        private class TableElementStyleConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TableElementStyle format = (TableElementStyle)value;
                    if ((format._strikethrough == StrikeoutFontStyle.NotSet) && (format._underline == UnderlineFontStyle.NotSet))
                    {
                        return new InstanceDescriptor(format.GetType().GetConstructor(new Type[] { typeof(TableBorder), typeof(Color), typeof(Color), typeof(RegularBoldItalicFontStyle) }), new object[] { format._border, format._backColor, format._foreColor, format._fontStyle }, true);
                    }
                    // At least one of strikeout or underline is set, so the overload that carries
                    // them is needed to keep their values.
                    return new InstanceDescriptor(format.GetType().GetConstructor(new Type[] { typeof(TableBorder), typeof(Color), typeof(Color), typeof(RegularBoldItalicFontStyle), typeof(StrikeoutFontStyle), typeof(UnderlineFontStyle) }), new object[] { format._border, format._backColor, format._foreColor, format._fontStyle, format._strikethrough, format._underline }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

        }

    }


    /// <summary>
    /// Represents the border of a TableStyle element.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(TableBorderConverter))]
    public sealed class TableBorder : ISerializeSupport, ISerializable, ICloneable
    {
        /// <summary>
        /// Backing fields for the six sides. They are internal so that TableElementStyle.Compose
        /// can fill individual sides, while the public properties only read them. A null side means
        /// that border is not set.
        /// </summary>
        internal ComplexBorderSide LeftSide;
        internal ComplexBorderSide TopSide;
        internal ComplexBorderSide RightSide;
        internal ComplexBorderSide BottomSide;
        internal ComplexBorderSide VerticalSide;
        internal ComplexBorderSide HorizontalSide;



        /// <summary>
        /// The vertical border between cells.
        /// </summary>
        public ComplexBorderSide Vertical { get { return VerticalSide; } }

        /// <summary>
        /// The horizontal border between cells.
        /// </summary>
        public ComplexBorderSide Horizontal { get { return HorizontalSide; } }

        /// <summary>
        /// The top border for a region.
        /// </summary>
        public ComplexBorderSide Top { get { return TopSide; } }

        /// <summary>
        /// The left border for a region.
        /// </summary>
        public ComplexBorderSide Left { get { return LeftSide; } }

        /// <summary>
        /// The right border for a region.
        /// </summary>
        public ComplexBorderSide Right { get { return RightSide; } }

        /// <summary>
        /// The bottom border for a region.
        /// </summary>
        public ComplexBorderSide Bottom { get { return BottomSide; } }



        /// <summary>
        /// Create a new instance of TableBorder with specified borders.
        /// </summary>
        public TableBorder(ComplexBorderSide left, ComplexBorderSide top, ComplexBorderSide right, ComplexBorderSide bottom, ComplexBorderSide vertical, ComplexBorderSide horizontal)
        {
            // Every side is stored by reference, not copied, so one ComplexBorderSide may be
            // shared by several sides or borders.
            LeftSide = left;
            TopSide = top;
            RightSide = right;
            BottomSide = bottom;
            VerticalSide = vertical;
            HorizontalSide = horizontal;
        }

        /// <summary>
        /// Create a new border.
        /// </summary>
        public TableBorder() : this(null)
        {
        }

        /// <summary>
        /// Create a new table border and set all edges to the same border.
        /// </summary>
        /// <param name="borderSide">Border to use for all sides of the border.</param>
        public TableBorder(ComplexBorderSide borderSide)
            : this(borderSide, borderSide, borderSide, borderSide, borderSide, borderSide)
        {
        }

        #region ISerializeSupport Members

        /// <summary>
        /// Writes each non-null side as a nested object under its side name. Null sides are left
        /// out and read back as null.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            if (this.LeftSide != null)
            {
                Serializer.SerializeObject(this.LeftSide, "Left", writer, Assembly.GetExecutingAssembly());
            }
            if (this.TopSide != null)
            {
                Serializer.SerializeObject(this.TopSide, "Top", writer, Assembly.GetExecutingAssembly());
            }
            if (this.RightSide != null)
            {
                Serializer.SerializeObject(this.RightSide, "Right", writer, Assembly.GetExecutingAssembly());
            }
            if (this.BottomSide != null)
            {
                Serializer.SerializeObject(this.BottomSide, "Bottom", writer, Assembly.GetExecutingAssembly());
            }
            if (this.VerticalSide != null)
            {
                Serializer.SerializeObject(this.VerticalSide, "Vertical", writer, Assembly.GetExecutingAssembly());
            }
            if (this.HorizontalSide != null)
            {
                Serializer.SerializeObject(this.HorizontalSide, "Horizontal", writer, Assembly.GetExecutingAssembly());
            }
            return true;
        }

        /// <summary>
        /// Each recognized side element is handed to a nested deserializer. isBackground is then
        /// cleared so the next pass examines the node that deserializer left the reader on, instead
        /// of reading past it. Other node types and unrecognized elements are skipped. The loop
        /// runs until Read returns false, and the method reports true in all cases.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            bool isBackground = true;
            while (isBackground ? reader.Read() : true)
            {
                isBackground = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("Left"))
                        {
                            this.LeftSide = Serializer.CreateObjectInstanceAndDeserialize(reader,typeof(ComplexBorderSide)) as ComplexBorderSide;
                            isBackground = false;
                        }
                        else if (reader.Name.Equals("Top"))
                        {
                            TopSide = Serializer.CreateObjectInstanceAndDeserialize(reader,typeof(ComplexBorderSide)) as ComplexBorderSide;
                            isBackground = false;
                        }
                        else if (reader.Name.Equals("Right"))
                        {
                            RightSide = Serializer.CreateObjectInstanceAndDeserialize(reader,typeof(ComplexBorderSide)) as ComplexBorderSide;
                            isBackground = false;
                        }
                        else if (reader.Name.Equals("Bottom"))
                        {
                            BottomSide = Serializer.CreateObjectInstanceAndDeserialize(reader,typeof(ComplexBorderSide)) as ComplexBorderSide;
                            isBackground = false;
                        }
                        else if (reader.Name.Equals("Vertical"))
                        {
                            VerticalSide = Serializer.CreateObjectInstanceAndDeserialize(reader,typeof(ComplexBorderSide)) as ComplexBorderSide;
                            isBackground = false;
                        }
                        else if (reader.Name.Equals("Horizontal"))
                        {
                            HorizontalSide = Serializer.CreateObjectInstanceAndDeserialize(reader,typeof(ComplexBorderSide)) as ComplexBorderSide;
                            isBackground = false;
                        }
                        break;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Adds an entry only for sides that are set, so a missing entry means a null side on
        /// deserialization.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (this.LeftSide != null)
                info.AddValue("Left", this.LeftSide);
            if (this.TopSide != null)
                info.AddValue("Top", this.TopSide);
            if (this.RightSide != null)
                info.AddValue("Right", this.RightSide);
            if (this.BottomSide != null)
                info.AddValue("Bottom", this.BottomSide);
            if (this.VerticalSide != null)
                info.AddValue("Vertical", this.VerticalSide);
            if (this.HorizontalSide != null)
                info.AddValue("Horizontal", this.HorizontalSide);
        }


        
        /// <summary>
        /// Deserialization constructor: sides with no entry stay null, and unknown entry names are
        /// ignored.
        /// </summary>
        internal TableBorder(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                ParseSerializedProperty(entry);
            }
        }

        private void ParseSerializedProperty(SerializationEntry entry)
        {
            switch (entry.Name)
            {
                case "Left":
                    // The as cast turns a value of another type into a null side instead of
                    // throwing.
                    LeftSide = entry.Value as ComplexBorderSide;
                    break;
                case "Top":
                    TopSide = entry.Value as ComplexBorderSide;
                    break;
                case "Right":
                    RightSide = entry.Value as ComplexBorderSide;
                    break;
                case "Bottom":
                    BottomSide = entry.Value as ComplexBorderSide;
                    break;
                case "Vertical":
                    VerticalSide = entry.Value as ComplexBorderSide;
                    break;
                case "Horizontal":
                    HorizontalSide = entry.Value as ComplexBorderSide;
                    break;
            }
        }


        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>The new <strong>Clone</strong>.</returns>
        public object Clone()
        {
            // Builds a new ComplexBorderSide from each non-null side, so the clone shares no side
            // objects with this border. Sides that were one shared object become separate objects
            // in the clone.
            return new TableBorder(this.LeftSide != null ? new ComplexBorderSide(this.LeftSide) : null, this.TopSide != null ? new ComplexBorderSide(this.TopSide) : null, this.RightSide != null ? new ComplexBorderSide(this.RightSide) : null, this.BottomSide != null ? new ComplexBorderSide(this.BottomSide) : null, this.VerticalSide != null ? new ComplexBorderSide(this.VerticalSide) : null, this.HorizontalSide != null ? new ComplexBorderSide(this.HorizontalSide) : null);
        }

        /// <summary>
        /// Chooses the shortest constructor that reproduces the border for designer code. With all
        /// six sides null it uses the parameterless one; when all six sides compare equal it uses
        /// the single-side constructor; otherwise it uses the six-argument form.
        /// </summary>
        private class TableBorderConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    TableBorder format = (TableBorder)value;
                    Type typeofBorderSide = typeof(ComplexBorderSide);
                    // The five equalities chain all six sides together. For example, a border
                    // built with new TableBorder(side) satisfies them all and is described by the
                    // single-argument constructor.
                    if ((format.LeftSide == format.RightSide) &&
                        (format.TopSide == format.BottomSide) &&
                        (format.HorizontalSide == format.VerticalSide) &&
                        (format.LeftSide == format.TopSide) &&
                        (format.LeftSide == format.HorizontalSide))
                    {
                        if (format.LeftSide == null)
                        {
                            return new InstanceDescriptor(format.GetType().GetConstructor(Type.EmptyTypes), null, true);
                        }
                        else
                        {
                            return new InstanceDescriptor(format.GetType().GetConstructor(new Type[] { typeofBorderSide }), new object[] { format.LeftSide }, true);

                        }
                    }
                    else
                    {
                        // Argument order has to follow the six-side constructor: left, top, right,
                        // bottom, vertical, horizontal.
                        return new InstanceDescriptor(format.GetType().GetConstructor(new Type[] { typeofBorderSide, typeofBorderSide, typeofBorderSide, typeofBorderSide, typeofBorderSide, typeofBorderSide }), new object[] { format.LeftSide, format.TopSide, format.RightSide, format.BottomSide, format.VerticalSide, format.HorizontalSide }, true);
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

        }

    }
}
