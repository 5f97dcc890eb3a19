/*
 * Represents the formatting of one table style element (back and fore color, regular/bold/italic,
 * strikeout, underline and a TableBorder) in one of two modes. Detached, the values live in local
 * fields. Attach writes them into a GrapeCity TableStyle element's differential format and
 * switches every value getter to read from that element, and Detach converts the element's
 * formatting back into the local fields. Compose layers several styles into one, filling only
 * unset values and choosing outer or inner border lines by the cell's position. The class also
 * saves to XML and binary form writing only set values, orders styles field by field, and
 * describes itself for designer code generation.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;


namespace FarPoint.Win.Spread
{
	[TypeConverter(typeof(TableElementStyleConverter))]
	[Serializable]
	public sealed class TableElementStyle
		: ICloneable, ISerializable, ISerializeSupport, IComparable<TableElementStyle>
	{

		private const RegularBoldItalicFontStyle _regularBoldItalicFontStyleDefault = RegularBoldItalicFontStyle.NotSet;
		private const StrikeoutFontStyle _StrikeoutFontStyleDefault = StrikeoutFontStyle.NotSet;
		private const UnderlineFontStyle _UnderlineFontStyleDefault = UnderlineFontStyle.NotSet;

		/// <summary>
		/// _tableStyle, _workbook and _type are meaningful only while attached; _isData tells the
		/// getters whether to read from the attached element or from the local fields below.
		/// </summary>
		private GrapeCity.Spreadsheet.TableStyle _tableStyle;
		private Workbook _workbook;
		private bool _isData;
		TableStyleElementType _type;

		/// <summary>
		/// Local storage used while detached; Attach resets these after copying them into the
		/// element, and Detach refills them from it.
		/// </summary>
		RegularBoldItalicFontStyle _regularBoldItalicFontStyle = RegularBoldItalicFontStyle.NotSet;
		TableBorder _border;
		StrikeoutFontStyle _strikeoutFontStyle = StrikeoutFontStyle.NotSet;
		UnderlineFontStyle _underlineFontStyle = UnderlineFontStyle.NotSet;
		Color _backColor = Color.Empty;
		Color _foreColor = Color.Empty;

		internal TableElementStyle()
		{

		}

		/// <summary>
		/// Leaves strikeout and underline NotSet; the type converter picks this constructor when
		/// both of those are zero.
		/// </summary>
		public TableElementStyle(TableBorder border, Color backColor, Color foreColor, RegularBoldItalicFontStyle fontStyle)
			: this(border, backColor, foreColor, fontStyle, StrikeoutFontStyle.NotSet, UnderlineFontStyle.NotSet)
		{
		}
		public TableElementStyle(
			TableBorder border,
			Color backColor, 
			Color foreColor,
			RegularBoldItalicFontStyle fontStyle,
			StrikeoutFontStyle strikethrough,
			UnderlineFontStyle underline)
		{
			// The border is stored by reference, not cloned.
			_border = border;
			_backColor = backColor;
			_foreColor = foreColor;
			_regularBoldItalicFontStyle = fontStyle;
			_strikeoutFontStyle = strikethrough;
			_underlineFontStyle = underline;
		}



		/// <summary>
		/// Moves the local values into tableStyle[type]. IsEmpty is checked before _isData is set,
		/// so it still looks at the local values; if anything is set, it is applied to the
		/// element's Formatting. The local fields are then reset and _isData turns on, so later
		/// reads come from the element. An empty style still attaches but writes nothing into the
		/// element.
		/// </summary>
		internal void Attach(GrapeCity.Spreadsheet.TableStyle tableStyle, Workbook workbook, TableStyleElementType type)
		{
			if (!IsEmpty)
			{
				// Copy this style's formatting into the table style element
				DifferentialFormatExtensions.ApplyTableElementStyle(tableStyle[type].Formatting, this);
			}

			_workbook = workbook;
			_tableStyle = tableStyle;
			_type = type;
			_isData = true;
			_backColor = Color.Empty;
			_foreColor = Color.Empty;
			_regularBoldItalicFontStyle = RegularBoldItalicFontStyle.NotSet;
			_border = null;
			_strikeoutFontStyle = StrikeoutFontStyle.NotSet;
			_underlineFontStyle = UnderlineFontStyle.NotSet;
		}

		/// <summary>
		/// Reverses Attach. With copyPrivateStorage true and a non-empty element, the element's
		/// formatting is converted back into the local fields; an empty element leaves them as
		/// Attach reset them. Copying reads _dfx, which goes through _tableStyle, so it needs an
		/// attached instance.
		/// </summary>
		internal void Detach(bool copyPrivateStorage = true)
		{
			if (copyPrivateStorage)
			{
				if (_dfx != null)
				{
					// Copy the table style element formatting back to local storage
					TableElementStyle fb = DifferentialFormatExtensions.ToTableElementStyle(_dfx, _workbook);
					_backColor = fb._backColor;
					_foreColor = fb._foreColor;
					_regularBoldItalicFontStyle = fb._regularBoldItalicFontStyle;
					_border = fb._border;
					_strikeoutFontStyle = fb._strikeoutFontStyle;
					_underlineFontStyle = fb._underlineFontStyle;
				}
			}

			_isData = false;
			_workbook = null;
			_tableStyle = null;
		}


		~TableElementStyle()
		{
			// Passes false, so no formatting is read back; only the references are dropped and the
			// getters return to local storage.
			Detach(false);
		}

		/// <summary>
		/// Null when the attached element is empty, otherwise that element's Formatting; it
		/// dereferences _tableStyle, so it can only be read while attached.
		/// </summary>
		DifferentialFormat _dfx
		{
			get
			{
				if(_tableStyle[_type].IsEmpty())
				{
					return null;
				}
				return _tableStyle[_type].Formatting;
			}
		}

		[DefaultValue(typeof(Color), ""), FpDescription("TableElementStyle.BackColor")]
		public Color BackColor
		{
			get
			{
				// Attached: the color from the element's formatting, resolved with the workbook,
				// or Color.Empty for an empty element. Detached: the local field. ForeColor
				// follows the same rule.
				return _isData ? ((_dfx == null) ? Color.Empty : DifferentialFormatExtensions.GetBackColor(_dfx, _workbook)) : _backColor;
			}
		}

		[DefaultValue(typeof(Color), ""), FpDescription("TableElementStyle.ForeColor")]
		public Color ForeColor
		{
			get
			{
				return _isData ? ((_dfx == null) ? Color.Empty : DifferentialFormatExtensions.GetForeColor(_dfx, _workbook)) : _foreColor;
			}
		}

		[DefaultValue(RegularBoldItalicFontStyle.NotSet), FpDescription("TableElementStyle.FontStyle")]
		public RegularBoldItalicFontStyle FontStyle
		{
			get
			{
				// Font parts are read through SpreadFontStyle; an empty element or a null
				// SpreadFontStyle reports NotSet. StrikeOut and Underline below use the same
				// pattern.
				if (!_isData)
				{
					return _regularBoldItalicFontStyle;
				}

				if (_dfx == null)
				{
					return RegularBoldItalicFontStyle.NotSet;
				}
				else
				{
					SpreadFontStyle sf = DifferentialFormatExtensions.ToSpreadFontStyle(_dfx.Font);
					if (sf == null)
					{
						return RegularBoldItalicFontStyle.NotSet;
					}
					return sf.RegularBoldItalic;
				}
			}
		}

		[DefaultValue(null), FpDescription("TableElementStyle.Border")]
		public TableBorder Border
		{
			get
			{
				// Attached: a TableBorder built from the formatting by GetTableBorder. Detached:
				// the stored instance itself, so edits to its sides change this style.
				return _isData ? ((_dfx == null) ? null : DifferentialFormatExtensions.GetTableBorder(_dfx, _workbook)) : _border;
			}
		}

		[DefaultValue(StrikeoutFontStyle.NotSet)]
		public StrikeoutFontStyle StrikeOut
		{
			get
			{
				if (!_isData)
				{
					return _strikeoutFontStyle;
				}

				if (_dfx == null)
				{
					return StrikeoutFontStyle.NotSet;
				}
				else
				{
					SpreadFontStyle sf = DifferentialFormatExtensions.ToSpreadFontStyle(_dfx.Font);
					if (sf == null)
					{
						return StrikeoutFontStyle.NotSet;
					}
					return sf.Strikeout;
				}
			}
		}

		[DefaultValue(UnderlineFontStyle.NotSet)]
		public UnderlineFontStyle Underline
		{
			get
			{
				if (!_isData)
				{
					return _underlineFontStyle;
				}

				if (_dfx == null)
				{
					return UnderlineFontStyle.NotSet;
				}
				else
				{
					SpreadFontStyle sf = DifferentialFormatExtensions.ToSpreadFontStyle(_dfx.Font);
					if (sf == null)
					{
						return UnderlineFontStyle.NotSet;
					}
					return sf.Underline;
				}
			}
		}

		/// <summary>
		/// Reads through the properties, so an attached style clones into a detached one holding
		/// the element's current values, with its own copy of the border.
		/// </summary>
		public object Clone()
		{
			return new TableElementStyle(
				Border != null ? (TableBorder)Border.Clone() : null,
				BackColor, 
				ForeColor, 
				FontStyle, 
				StrikeOut, 
				Underline);
		}

		/// <summary>
		/// Fills each unset local value from elementStyle and leaves set values alone, so calling
		/// it with styles in priority order lets the first set value win. It works on the local
		/// fields, not on an attached element. Returns true when elementStyle is null or when any
		/// value or border side was still unset when checked, telling the caller a later style may
		/// still contribute. Returns false only when all five values and all six border sides were
		/// already set.
		/// </summary>
		public bool Compose(TableElementStyle elementStyle, bool isTop, bool isBottom, bool isLeft, bool isRight)
		{
			if(elementStyle == null)
			{
				return true;
			}

			bool isComplete = false;

			// An empty color or a zero enum means unset; the field counts toward a true result
			// even when elementStyle's value is unset as well.
			if (_backColor.IsEmpty)
			{
				_backColor = elementStyle.BackColor;
				isComplete = true;
			}
			if (_foreColor.IsEmpty)
			{
				_foreColor = elementStyle.ForeColor;
				isComplete = true;
			}
			if (_regularBoldItalicFontStyle == 0)
			{
				_regularBoldItalicFontStyle = elementStyle.FontStyle;
				isComplete = true;
			}
			if(_strikeoutFontStyle == 0)
			{
				_strikeoutFontStyle = elementStyle.StrikeOut;
				isComplete = true;
			}
			if (_underlineFontStyle == 0)
			{
				_underlineFontStyle = elementStyle.Underline;
				isComplete = true;
			}

			TableBorder other = elementStyle.Border;
			// The other border is absent or has no sides: nothing is copied, but any missing local
			// side still makes the result true.
			if (other == null || (other.LeftSide == null && other.TopSide == null && other.RightSide == null && other.BottomSide == null && other.VerticalSide == null && other.HorizontalSide == null))
			{
				if (_border == null || _border.LeftSide == null || _border.TopSide == null || _border.RightSide == null || _border.BottomSide == null || _border.VerticalSide == null || _border.HorizontalSide == null)
				{
					isComplete = true;
				}
			}
			else
			{
				if (_border == null)
				{
					// A new TableBorder starts with all six sides null.
					_border = new TableBorder();
				}

				// An outer side depends on the cell's position: on the left edge the cell takes
				// other's Left, elsewhere other's inner Vertical line. Example: isLeft false and
				// other.VerticalSide = v gives LeftSide = v, the same object as other's. If the
				// chosen source is null the side stays null, and the result is still true.
				if (_border.LeftSide == null)
				{
					if (isLeft)
					{
						if (other.LeftSide != null)
						{
							_border.LeftSide = other.LeftSide;
						}
					}
					else
					{
						if (other.VerticalSide != null)
						{
							_border.LeftSide = other.VerticalSide;
						}
					}

					isComplete = true;

				}

				// Top and bottom work the same way, using Top or Bottom on the edge and the inner
				// Horizontal line elsewhere.
				if (_border.TopSide == null)
				{
					if (isTop)
					{
						if (other.TopSide != null)
						{
							_border.TopSide = other.TopSide;
						}
					}
					else
					{
						if (other.HorizontalSide != null)
						{
							_border.TopSide = other.HorizontalSide;
						}
					}

					isComplete = true;
				}


				if (_border.RightSide == null)
				{
					if (isRight)
					{
						if (other.RightSide != null)
						{
							_border.RightSide = other.RightSide;
						}
					}
					else
					{
						if (other.VerticalSide != null)
						{
							_border.RightSide = other.VerticalSide;
						}
					}

					isComplete = true;
				}

				if (_border.BottomSide == null)
				{
					if (isBottom)
					{
						if (other.BottomSide != null)
						{
							_border.BottomSide = other.BottomSide;
						}
					}
					else
					{
						if (other.HorizontalSide != null)
						{
							_border.BottomSide = other.HorizontalSide;
						}
					}

					isComplete = true;
				}


				// The inner lines are taken as they are, whatever the cell's position.
				if (_border.VerticalSide == null)
				{
					if (other.VerticalSide != null)
					{
						_border.VerticalSide = other.VerticalSide;
					}

					isComplete = true;
				}

				if (_border.HorizontalSide == null)
				{
					if (other.HorizontalSide != null)
					{
						_border.HorizontalSide = other.HorizontalSide;
					}

					isComplete = true;
				}
			}

			return isComplete;

		}



		/// <summary>
		/// Reads through the properties, so it reflects the element when attached and the local
		/// fields when detached; a border with all six sides null counts as empty, the same as no
		/// border.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return (BackColor == Color.Empty
						&& ForeColor == Color.Empty
						&& FontStyle == 0
						&& StrikeOut == 0
						&& Underline == 0
						&& (Border == null || (Border.LeftSide == null
						&& Border.TopSide == null
						&& Border.RightSide == null
						&& Border.BottomSide == null
						&& Border.HorizontalSide == null
						&& Border.VerticalSide == null)));
			}
		}

		#region ISerializable implementation
		/// <summary>
		/// Only set values are written, through the properties; colors go as ARGB integers and the
		/// border as the object itself, so an empty style adds no entries.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (FontStyle != 0)
			{
				info.AddValue("FontStyle", FontStyle);
			}
			if (StrikeOut != 0)
			{
				info.AddValue("StrikeOut", StrikeOut);
			}
			if (Underline != 0)
			{
				info.AddValue("Underline", Underline);
			}
			if (!BackColor.IsEmpty)
			{
				info.AddValue("BackColor", BackColor.ToArgb());
			}
			if (!ForeColor.IsEmpty)
			{
				info.AddValue("ForeColor", ForeColor.ToArgb());
			}
			if (Border != null)
			{
				info.AddValue("Border", Border);
			}
		}
		/// <summary>
		/// The result is detached: entries land in the local fields and _isData stays false.
		/// </summary>
		internal TableElementStyle(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator e = info.GetEnumerator();
			while (e.MoveNext())
			{
				SerializationEntry entry = e.Current;
				this.SetSerializationEntry(entry);
			}
		}
		private void SetSerializationEntry(SerializationEntry entry)
		{
			switch (entry.Name)
			{
				case "FontStyle":
					_regularBoldItalicFontStyle = (RegularBoldItalicFontStyle)entry.Value;
					break;

				case "StrikeOut":
					_strikeoutFontStyle = (StrikeoutFontStyle)entry.Value;
					break;

				case "Underline":
					_underlineFontStyle = (UnderlineFontStyle)entry.Value;
					break;

				case "BackColor":
					// Color.FromArgb never yields Color.Empty, even for 0, so a stored color stays
					// set after a round trip.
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



		#region ISerializeSupport Implementation
		/// <summary>
		/// Same rule as GetObjectData: only set values are written, enums through SerializeEnum,
		/// colors as invariant-culture ARGB text, and the border as a nested TableBorder element.
		/// </summary>
		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			// FontStyle is enum, can not use default, need a test for if dirty
			if (FontStyle != 0)
			{
				Serializer.SerializeEnum(FontStyle, "FontStyle", writer);
			}
			if (StrikeOut != 0)
			{
				Serializer.SerializeEnum(StrikeOut, "StrikeOut", writer);
			}
			if (Underline != 0)
			{
				Serializer.SerializeEnum(Underline, "Underline", writer);
			}
			if (!BackColor.IsEmpty)
			{
				writer.WriteElementString("BackColor", BackColor.ToArgb().ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			if (!ForeColor.IsEmpty)
			{
				writer.WriteElementString("ForeColor", ForeColor.ToArgb().ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			if (Border != null)
			{
				Serializer.SerializeObject(Border, "Border", writer, Assembly.GetExecutingAssembly());
			}
			return true;
		}
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			bool rtn = true;
			// Each flag marks that the reader is inside the matching element, so the next Text
			// node is parsed into that field; the matching EndElement clears it.
			bool fontStyleFlag = false, strikeOutFlag = false, underlineFlag = false, backColorFlag = false, foreColorFlag = false;

			while (true)
			{
				if (rtn)
				{
					if (!reader.Read())
					{
						break;
					}
				}
				else
				{
					rtn = true;
				}

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{

							if (reader.Name.Equals("FontStyle"))
							{
								fontStyleFlag = true;
							}
							else if (reader.Name.Equals("StrikeOut"))
							{
								strikeOutFlag = true;
							}
							else if (reader.Name.Equals("Underline"))
							{
								underlineFlag = true;
							}
							else if (reader.Name.Equals("BackColor"))
							{
								backColorFlag = true;
							}
							else if (reader.Name.Equals("ForeColor"))
							{
								foreColorFlag = true;
							}
							else if (reader.Name.Equals("Border"))
							{
								// The nested read moves the reader itself; rtn false stops the
								// loop from calling Read before it examines the node the nested
								// read stopped on.
								_border = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableBorder)) as TableBorder;
								rtn = false;
							}
							break;
						}

					case XmlNodeType.Text:
						{

							if (fontStyleFlag)
							{
								_regularBoldItalicFontStyle = (RegularBoldItalicFontStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(RegularBoldItalicFontStyle));
							}
							else if (strikeOutFlag)
							{
								_strikeoutFontStyle = (StrikeoutFontStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(StrikeoutFontStyle));
							}
							else if (underlineFlag)
							{
								_underlineFontStyle = (UnderlineFontStyle)Serializer.DeserializeEnumValue(reader.Value, typeof(UnderlineFontStyle));
							}
							else if (backColorFlag)
							{
								_backColor = Color.FromArgb(XmlConvert.ToInt32(reader.Value));
							}
							else if (foreColorFlag)
							{
								_foreColor = Color.FromArgb(XmlConvert.ToInt32(reader.Value));
							}

							break;
						}

					case XmlNodeType.EndElement:
						if (fontStyleFlag && reader.Name.Equals("FontStyle"))
						{
							fontStyleFlag = false;
						}
						else if (strikeOutFlag && reader.Name.Equals("StrikeOut"))
						{
							strikeOutFlag = false;
						}
						else if (underlineFlag && reader.Name.Equals("Underline"))
						{
							underlineFlag = false;
						}
						else if (backColorFlag && reader.Name.Equals("BackColor"))
						{
							backColorFlag = false;
						}
						else if (foreColorFlag && reader.Name.Equals("ForeColor"))
						{
							foreColorFlag = false;
						}

						break;
				}
			}

			// Returns false when the input ended while one of the value elements was still open,
			// and true otherwise.
			if (!(fontStyleFlag | strikeOutFlag | underlineFlag | backColorFlag | foreColorFlag))
			{
				return true;
			}
			return false;
		}
		#endregion

		#region IComparable Implementation
		/// <summary>
		/// Null borders and null sides sort before set ones. Sides are compared in the order
		/// Bottom, Top, Left, Right, Horizontal, Vertical, stopping at the first difference.
		/// Example: equal bottoms where only the second border has a Top returns -1.
		/// </summary>
		int CompareBorder(TableBorder left, TableBorder right)
		{
			if (left == null && right == null)
			{
				return 0;
			}
			if (left == null && right != null)
			{
				return -1;
			}
			if (left != null && right == null)
			{
				return 1;
			}
			if (left.BottomSide == null && right.BottomSide != null)
			{
				return -1;
			}
			if (left.BottomSide != null && right.BottomSide == null)
			{
				return 1;
			}

			int rtn = 0;
			if (left.BottomSide != null && right.BottomSide != null)
			{
				rtn = left.BottomSide.CompareTo(right.BottomSide);
			}
			if (rtn == 0)
			{
				if (left.TopSide == null && right.TopSide != null)
				{
					return -1;
				}
				if (left.TopSide != null && right.TopSide == null)
				{
					return 1;
				}
				if (left.TopSide != null && right.TopSide != null)
				{
					rtn = left.Top.CompareTo(right.Top);
				}
				if (rtn == 0)
				{

					if (left.LeftSide == null && right.LeftSide != null)
					{
						return -1;
					}
					if (left.LeftSide != null && right.LeftSide == null)
					{
						return 1;
					}
					if (left.LeftSide != null && right.LeftSide != null)
					{
						rtn = left.Left.CompareTo(right.Left);
					}
					if (rtn == 0)
					{

						if (left.RightSide == null && right.RightSide != null)
						{
							return -1;
						}
						if (left.RightSide != null && right.RightSide == null)
						{
							return 1;
						}
						if (left.RightSide != null && right.RightSide != null)
						{
							rtn = left.Right.CompareTo(right.Right);
						}
						if (rtn == 0)
						{

							if (left.HorizontalSide == null && right.HorizontalSide != null)
							{
								return -1;
							}
							if (left.HorizontalSide != null && right.HorizontalSide == null)
							{
								return 1;
							}
							if (left.HorizontalSide != null && right.HorizontalSide != null)
							{
								rtn = left.Horizontal.CompareTo(right.Horizontal);
							}

							if (rtn == 0)
							{

								if (left.VerticalSide == null && right.VerticalSide != null)
								{
									return -1;
								}
								if (left.VerticalSide != null && right.VerticalSide == null)
								{
									return 1;
								}
								if (left.VerticalSide != null && right.VerticalSide != null)
								{
									rtn = left.Vertical.CompareTo(right.Vertical);
								}
							}
						}
					}
				}
			}
			return rtn;

		}
		/// <summary>
		/// Any style sorts after null. Keys in order: font style, strikeout, underline, back color
		/// ARGB, fore color ARGB, then border. An unset color compares as ARGB 0.
		/// </summary>
		public int CompareTo(TableElementStyle other)
		{
			if (other == null)
			{
				return 1;
			}

			int rtn = FontStyle.CompareTo(other.FontStyle);
			if (rtn == 0)
			{
				rtn = StrikeOut.CompareTo(other.StrikeOut);
			}
			if (rtn == 0)
			{
				rtn = Underline.CompareTo(other.Underline);
			}
			if (rtn == 0)
			{
				rtn = BackColor.ToArgb().CompareTo(other.BackColor.ToArgb());
			}
			if (rtn == 0)
			{
				rtn = ForeColor.ToArgb().CompareTo(other.ForeColor.ToArgb());
			}
			if (rtn == 0)
			{
				rtn = ForeColor.ToArgb().CompareTo(other.ForeColor.ToArgb());
			}
			if (rtn == 0)
			{
				rtn = CompareBorder(Border, other.Border);
			}
			return rtn;
		}
		#endregion




		/// <summary>
		/// Describes a style as a constructor call: the four-argument constructor when StrikeOut
		/// and Underline are both zero, otherwise the six-argument one. Values come from the
		/// properties, so an attached style is described with its element's values.
		/// </summary>
		class TableElementStyleConverter : InstanceDescriptorTypeConverter
		{
			#region TableElementStyleConverter Implementation


			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					TableElementStyle es = (TableElementStyle)value;

					if (es.StrikeOut == 0 && es.Underline == 0)
					{
						return new InstanceDescriptor(es.GetType().GetConstructor(new Type[] { typeof(TableBorder), typeof(Color), typeof(Color), typeof(RegularBoldItalicFontStyle) }),
							new object[] { es.Border, es.BackColor, es.ForeColor, es.FontStyle }, true);
					}

					return new InstanceDescriptor(es.GetType().GetConstructor(new Type[] { typeof(TableBorder), typeof(Color), typeof(Color), typeof(RegularBoldItalicFontStyle), typeof(StrikeoutFontStyle), typeof(UnderlineFontStyle) }),
						new object[] { es.Border, es.BackColor, es.ForeColor, es.FontStyle, es.StrikeOut, es.Underline }, true);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			#endregion

		}

	}
}
