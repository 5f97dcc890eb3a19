/*
 * Converts a cell StyleInfo into a JalneFenXF Excel format record, and in the other direction
 * assigns parsed format strings and format types back onto a StyleInfo's cell type. XFFromStyle
 * maps colors, borders (through BorderToExcelBorder), font, alignment, lock state and number
 * format. When the style's font name is empty, it writes the default font name and size back into
 * the caller's StyleInfo. FindStyleInList returns the index of an equal style in a list, using
 * AreStylesEqual with its number-format and general-format helpers. ExcelSetCell stores an
 * imported value into a sheet's data model.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Web.UI.WebControls;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
	internal partial class Excel : JalneFenRead, JalneFenBiffRead, JalneFenWrite, JalneFenXml, JalneFenBiffWrite, IParseFormatHandler
	{
		/// <summary>
		/// Fills the XF border style and color arrays from the style's Border. Entries 0 to 3 hold
		/// left, top, right and bottom; the fifth entry keeps its default value.
		/// </summary>
		private void BorderToExcelBorder(StyleInfo info, JalneFenXF xf)
		{
			int[] linestyle = new int[5];
			System.Drawing.Color[] color = new System.Drawing.Color[5];
			Border border = info.Border;
			// Per-side working values start as size 1, style 0 and Color.Empty. A side with no
			// style defined therefore maps to line style 0 below.
			int[] size = new int[]{1,1,1,1};
			BorderStyle[] bs = new BorderStyle[]{0,0,0,0};
			Color[] bc = new Color[]{Color.Empty,Color.Empty,Color.Empty,Color.Empty};

			// Returns before BorderSet is touched, so a style without a Border property leaves the
			// XF's border flag and arrays as they were.
			if(!info.IsPropertySet(SheetStyleProperty.Border))
				return;
			xf.BorderSet = true;
			// The all-sides value is applied first and each per-side value afterwards, so a
			// side-specific setting wins. For example, BorderSize 2 with BorderSizeLeft 4 gives
			// sizes {4,2,2,2}.
			if(border.IsDefined(BorderProperty.BorderSize))
				size[0] = size[1] = size[2] = size[3] = info.Border.BorderSize;
			if(border.IsDefined(BorderProperty.BorderSizeLeft))
				size[0] = border.BorderSizeLeft;
			if(border.IsDefined(BorderProperty.BorderSizeTop))
				size[1] = border.BorderSizeTop;
			if(border.IsDefined(BorderProperty.BorderSizeRight))
				size[2] = border.BorderSizeRight;
			if(border.IsDefined(BorderProperty.BorderSizeBottom))
				size[3] = border.BorderSizeBottom;
			if(border.IsDefined(BorderProperty.BorderStyle))
				bs[0] = bs[1] = bs[2] = bs[3] = border.BorderStyle;
			if(border.IsDefined(BorderProperty.BorderStyleLeft))
				bs[0] = border.BorderStyleLeft;
			if(border.IsDefined(BorderProperty.BorderStyleTop))
				bs[1] = border.BorderStyleTop;
			if(border.IsDefined(BorderProperty.BorderStyleRight))
				bs[2] = border.BorderStyleRight;
			if(border.IsDefined(BorderProperty.BorderStyleBottom))
				bs[3] = border.BorderStyleBottom;
			if(border.IsDefined(BorderProperty.BorderColor))
				bc[0] = bc[1] = bc[2] = bc[3] = border.BorderColor;
			if(border.IsDefined(BorderProperty.BorderColorLeft))
				bc[0] = border.BorderColorLeft;
			if(border.IsDefined(BorderProperty.BorderColorTop))
				bc[1] = border.BorderColorTop;
			if(border.IsDefined(BorderProperty.BorderColorRight))
				bc[2] = border.BorderColorRight;
			if(border.IsDefined(BorderProperty.BorderColorBottom))
				bc[3] = border.BorderColorBottom;

			// set the line style and color arrays
			for(int i=0;i<4;i++)
			{
				color[i] = bc[i];

				// Dashed becomes code 3 below size 3 and code 8 at size 3 or more. A side of size
				// 2 gets 3; a side of size 5 gets 8.
				if(bs[i] == BorderStyle.Dashed)
				{
					if(size[i] < 3)
						linestyle[i] = 3;
					else
						linestyle[i] = 8;
				}
				else if(bs[i] == BorderStyle.Dotted)
				{
					linestyle[i] = 4;
				}
				else if(bs[i] == BorderStyle.Double ||
					bs[i] == BorderStyle.Groove ||
					bs[i] == BorderStyle.Inset ||
					bs[i] == BorderStyle.Outset ||
					bs[i] == BorderStyle.Ridge)
						
				{
					// Double and all the 3D-looking styles share one code, 6, whatever their size.
					linestyle[i] = 6;
				}
				else if(bs[i] == BorderStyle.None ||
						(int)bs[i] == 0)
				{
					// Covers both None and the zero enum value that unset sides keep from their
					// initialization.
					linestyle[i] = 0;
				}
				else if(bs[i] == BorderStyle.Solid)
				{
					// Solid chooses its code by width: 1 gives 7, 2 gives 1, 3 gives 2, 4 and
					// above give 5. A size of 0 or below matches no branch, so linestyle stays 0.
					if(size[i] == 1)
						linestyle[i] = 7;
					else if(size[i] == 2)
						linestyle[i] = 1;
					else if(size[i] == 3)
						linestyle[i] = 2;
					else if(size[i] >= 4)
						linestyle[i] = 5;
				}
			}
			xf.SetBorderStyle(linestyle);
			xf.SetBorderColor(color);
		}

		/// <summary>
		/// Builds a fresh XF from one style. defaultStyle supplies the font only when info.Font is
		/// null. isStyleComposed forces the border, background and font flags on regardless of what
		/// the style sets.
		/// </summary>
		private JalneFenXF XFFromStyle(StyleInfo info, StyleInfo defaultStyle, bool isStyleComposed)
		{
			JalneFenXF xf = new ExcelXFormat();
			// Lang starts at -1 to mean no format ID chosen yet. The cell-type branches below may
			// set it directly or through the parsers' ref parameter, and the final FormatID
			// depends on whether it is still -1.
			short Lang = -1;
			
			xf.ForeColor = info.ForeColor;
			xf.BackForeColor = info.BackColor;

			// Transparent and the system window color both export as no fill. The control color
			// also exports as no fill but still marks the background as set.
			if(xf.BackForeColor == Color.Transparent || xf.BackForeColor == SystemColors.Window)
				xf.BackForeColor = Color.Empty;
			else if(xf.BackForeColor == SystemColors.Control)
			{
				xf.BackForeColor = Color.Empty;
				xf.IsBackSet = true;
			}
			// Transparent and the system text colors export as Color.Empty, so the default text
			// color is left in place.
			if(xf.ForeColor == Color.Transparent || xf.ForeColor == SystemColors.WindowText || xf.ForeColor == SystemColors.ControlText)
				xf.ForeColor = Color.Empty;
			xf.BackBackColor = Color.Empty;

			// Borders are converted before the composed-style flags so that isStyleComposed can
			// still turn BorderSet on when the style has no Border.
			BorderToExcelBorder(info,xf);

			if(isStyleComposed)
			{
				xf.BorderSet = true;
				xf.IsBackSet = true;
				xf.IsFontSet = true;
			}

			if (info.Font != null)
			{
				FontStyle fontStyle = (FontStyle)((info.Font.Bold?FontStyle.Bold:0)
						| (info.Font.Italic?FontStyle.Italic:0)
						| (info.Font.Strikeout?FontStyle.Strikeout:0)
						| (info.Font.Underline?FontStyle.Underline:0));

				// With no font name, the low byte of the current culture's LCID selects the
				// default font. Japanese gets the Japan resource name and 10.5 pt; every other
				// culture gets the US name and 8.5 pt. These values are assigned into info.Font,
				// so the caller's style is changed.
				if(info.Font.Name == null || info.Font.Name.Length == 0)
				{
					int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
					if ((lcid & 0xFF) == (int)UILanguages.English)
					{
						info.Font.Name = resourceMgr.GetString("DefaultFontNameUS");
						if(info.Font.Size.IsEmpty)
							info.Font.Size = new FontUnit(new Unit(8.5,UnitType.Point));
					} 
					else if ((lcid & 0xFF) == (int)UILanguages.Japan)
					{
						info.Font.Name = resourceMgr.GetString("DefaultFontNameJapan");
						if(info.Font.Size.IsEmpty)
							info.Font.Size = new FontUnit(new Unit(10.5,UnitType.Point));
					}
					else
					{
						info.Font.Name = resourceMgr.GetString("DefaultFontNameUS");
						if(info.Font.Size.IsEmpty)
							info.Font.Size = new FontUnit(new Unit(8.5,UnitType.Point));
					}
				}
				// Named sizes map to fixed point sizes, from XXSmall 7 to XXLarge 36. A Size.Type
				// outside these cases leaves xf.Font unassigned.
				switch ( info.Font.Size.Type )
				{
					case FontSize.AsUnit:
						xf.Font = new Font(info.Font.Name,(float)info.Font.Size.Unit.Value, fontStyle, GraphicsUnit.Point, (byte)1);
						break;
					case FontSize.Large:
						xf.Font =  new Font(info.Font.Name,17, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.Larger:
						xf.Font = new Font(info.Font.Name,15, fontStyle, GraphicsUnit.Point, (byte)1);
						break;
					case FontSize.Medium:
						xf.Font = new Font(info.Font.Name,13, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.Small:
						xf.Font = new Font(info.Font.Name,12, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.Smaller:
						xf.Font = new Font(info.Font.Name,11, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.XLarge:
						xf.Font = new Font(info.Font.Name,22, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.XSmall:
						xf.Font = new Font(info.Font.Name,9, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.XXLarge:
						xf.Font = new Font(info.Font.Name,36, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.XXSmall:	
						xf.Font = new Font(info.Font.Name,7, fontStyle,GraphicsUnit.Point,(byte)1);
						break;
					case FontSize.NotSet:
						string fontname = info.Font.Name;
						float size = (float)info.Font.Size.Unit.Value;
						// NotSet with a zero unit value falls back to the defaultFontSize field. A
						// missing name yields a null Font rather than an exception.
						if(size == 0f)
							size = defaultFontSize;
						if(fontname != null && fontname.Length > 0)
							xf.Font = new Font(fontname,size,fontStyle,GraphicsUnit.Point,(byte)1);
						else
							xf.Font = null;
						break;
				}
			}
			else
			{
				FontStyle fontStyle = (FontStyle)((defaultStyle.Font.Bold ?FontStyle.Bold:0)
					| (defaultStyle.Font.Italic ?FontStyle.Italic:0)
					| (defaultStyle.Font.Strikeout ?FontStyle.Strikeout:0)
					| (defaultStyle.Font.Underline ?FontStyle.Underline:0));

				// The default style's font is used only when it has a name and a positive size;
				// otherwise the XF gets no font.
				if(defaultStyle.Font.Name != null && defaultStyle.Font.Size.Unit.Value > 0.0)
					xf.Font = new Font(defaultStyle.Font.Name,(float)defaultStyle.Font.Size.Unit.Value, fontStyle, GraphicsUnit.Point, (byte)1);
				else
					xf.Font = null;
			}

			// The defaults are horizontal 0 and vertical 2. They stay in place for alignments not
			// tested below, such as NotSet, Bottom or horizontal General.
			xf.AlignHorz = (byte)0;
			// Locked is copied before the cell-type branch because LabelCellType overrides it to
			// true.
			xf.Locked = info.Locked;
			xf.AlignVert = (byte)2;

			if(info.HorizontalAlign == HorizontalAlign.Left)
				xf.AlignHorz = (byte)1;
			else if(info.HorizontalAlign == HorizontalAlign.Center)
				xf.AlignHorz = (byte)2;
			else if(info.HorizontalAlign == HorizontalAlign.Right)
				xf.AlignHorz = (byte)3;
			else if(info.HorizontalAlign == HorizontalAlign.Justify)
				xf.AlignHorz = (byte)5;

			if(info.VerticalAlign == VerticalAlign.Middle)
				xf.AlignVert = (byte)1;
			else if(info.VerticalAlign == VerticalAlign.Top)
				xf.AlignVert = (byte)0;

			// Cell types are matched by exact runtime type, so a subclass of one of these types
			// skips its branch. It then reaches the later is GeneralCellType test or the final
			// else.
			if(info.CellType == null)
			{
				Lang = 0;
			}
			else if (info.CellType.GetType().Equals(typeof(CurrencyCellType)))
			{
				// The currency, double, integer and percent branches all use ParseNumberFormat. It
				// returns the format and may set Lang through the ref argument.
				ParseSpreadFormat parse = new ParseSpreadFormat();
				xf.Format = parse.ParseNumberFormat(info.CellType, ref Lang);
			}
			else if (info.CellType.GetType().Equals(typeof(DateTimeCellType)))
			{
				ParseSpreadFormat parse = new ParseSpreadFormat();
				xf.Format = parse.ParseDateTimeFormat(info.CellType, ref Lang);
			}
			else if (info.CellType.GetType().Equals(typeof(DoubleCellType)))
			{
				ParseSpreadFormat parse = new ParseSpreadFormat();
				xf.Format = parse.ParseNumberFormat(info.CellType, ref Lang);
			}
			else if (info.CellType.GetType().Equals(typeof(IntegerCellType)))
			{
				ParseSpreadFormat parse = new ParseSpreadFormat();
				xf.Format = parse.ParseNumberFormat(info.CellType, ref Lang);
			}
			else if (info.CellType.GetType().Equals(typeof(PercentCellType)))
			{
				ParseSpreadFormat parse = new ParseSpreadFormat();
				xf.Format = parse.ParseNumberFormat(info.CellType, ref Lang);
			}
			else if (info.CellType.GetType().Equals(typeof(TextCellType)))
			{
				xf.Wrap = ((TextCellType)info.CellType).AllowWrap;
				// Text and label cells get the fixed format ID 49 and no format string; only their
				// wrap setting is copied.
				Lang = 49;
			}
			else if (info.CellType.GetType().Equals(typeof(LabelCellType)))
			{
				xf.Wrap = ((LabelCellType)info.CellType).AllowWrap;
				Lang = 49;
				xf.Locked = true;
			}
			else if (info.CellType.GetType().Equals(typeof(HyperLinkCellType)))
			{
				Lang = 0;
			}
			else if(info.CellType is GeneralCellType)
			{
				ParseSpreadFormat parse = new ParseSpreadFormat();
				// Any GeneralCellType not matched exactly above is parsed as a general format, and
				// its wrap setting is copied.
				xf.Format = parse.ParseGeneralFormat((GeneralCellType)info.CellType, ref Lang);
				xf.Wrap = ((GeneralCellType)info.CellType).AllowWrap;
			}
			else
			{
				Lang = 0;
			}

			// FormatID becomes 0 only when no format was produced and Lang is still -1. Text cells
			// end with FormatID 49. A parsed format that leaves Lang at -1 passes -1 through.
			if(xf.Format == null && Lang == (short)-1)
				xf.FormatID = 0;
			else
				xf.FormatID = Lang;
			return xf;
		}


		/// <summary>
		/// Callback that stores a parsed format string on the style passed as object.
		/// DateTimeCellType receives only the string. GeneralCellType also receives the isDate
		/// flag. Any other cell type is ignored.
		/// </summary>
		public void SetFormatInfo(string formatString, object o, bool isDate)
		{
			if(((StyleInfo)o).CellType is  DateTimeCellType)
			{
				DateTimeCellType type = (DateTimeCellType)((StyleInfo)o).CellType;
				type.FormatString = formatString;
			}
			else if(((StyleInfo)o).CellType is GeneralCellType)
			{
				GeneralCellType type = (GeneralCellType)((StyleInfo)o).CellType;
				type.FormatString = formatString;
				type.IsDateFormat = isDate;
			}
		}
		/// <summary>
		/// Forwards with isNegRed false; that flag is not read by the overload it calls.
		/// </summary>
		public void SetFormatInfo(string formatString, IFormatProvider format, object o)
		{
			SetFormatInfo(formatString, format, o, false);
		}
		
		/// <summary>
		/// Selects the branch by the kind of format provider. Date providers set IsDateFormat true
		/// and number providers set it false. Both cast info.CellType straight to GeneralCellType.
		/// </summary>
		public void SetFormatInfo(string formatString, IFormatProvider format, object o, bool isNegRed)
		{
			StyleInfo info = (StyleInfo)o;

			// Only the final branch checks that the cell type is a GeneralCellType; it handles
			// providers that are neither date nor number format info.
			if(format is DateTimeFormatInfo)
			{
				((GeneralCellType)info.CellType).DateTimeFormat = (DateTimeFormatInfo)format;
				((GeneralCellType)info.CellType).FormatString = formatString;
				((GeneralCellType)info.CellType).IsDateFormat = true;
			}
			else if(format is NumberFormatInfo)
			{
				((GeneralCellType)info.CellType).NumberFormat = (NumberFormatInfo)format;
				((GeneralCellType)info.CellType).FormatString = formatString;
				((GeneralCellType)info.CellType).IsDateFormat = false;
			}
			else if(info.CellType is GeneralCellType)
			{
				((GeneralCellType)info.CellType).FormatString = formatString;
				((GeneralCellType)info.CellType).IsDateFormat = false;
			}
		}

		/// <summary>
		/// Every format type except Text maps to a general cell type.
		/// </summary>
		public void SetFormatType(FormatType type, object o)
		{
			// A FormatType value not listed in the switch leaves celltype null, which clears the
			// style's CellType.
			ICellType celltype = null;
			switch( type )
			{
				case FormatType.DateTime:
				case FormatType.ElapsedTime:
				case FormatType.Number:
				case FormatType.Currency:
				case FormatType.Percent:
				case FormatType.Scientific:
				case FormatType.Float:
				case FormatType.Integer:
				case FormatType.General:
					celltype = new GeneralCellType();
					break;
				case FormatType.Text:
					celltype = new TextCellType();
					break;
				case FormatType.Fraction:
					celltype = new GeneralCellType();
					break;
			}
			((StyleInfo)o).CellType = celltype;
		}

		/// <summary>
		/// Writes through the sheet's DataModel with no validation and reports success
		/// unconditionally. An invalid sheet index raises whatever the Sheets indexer throws.
		/// </summary>
		public bool ExcelSetCell(short sheet, int row, int col, object value)
		{
			spread.Sheets[sheet].DataModel.SetValue(row,col,value);
			return true;
		}

		/// <summary>
		/// Returns -1 for a null or empty list. Otherwise it scans from the last entry down to
		/// index 1 and returns the highest index whose style is equal.
		/// </summary>
		internal short FindStyleInList(ArrayList styleList, StyleInfo style)
		{
			if(styleList == null || styleList.Count == 0)
				return -1;
			for(short i = (short)(styleList.Count-1);i > 0;i--)
			{
				if(AreStylesEqual(style,(StyleInfo)styleList[i])) 
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Each property must be set on both styles or on neither; when set on both, the values
		/// must match. Two styles that both leave a property unset count as equal for it, whatever
		/// their values. The first difference returns false.
		/// </summary>
		internal bool AreStylesEqual(StyleInfo s1, StyleInfo s2)
		{
			bool isSet = false;
			if((isSet = s1.IsPropertySet(SheetStyleProperty.Parent))
				== s2.IsPropertySet(SheetStyleProperty.Parent))
			{
				if(isSet && s1.Parent != s2.Parent)
					return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.BackColor))
				== s2.IsPropertySet(SheetStyleProperty.BackColor))
			{
				if(isSet && s1.BackColor != s2.BackColor)
					return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.ForeColor))
				== s2.IsPropertySet(SheetStyleProperty.ForeColor))
			{
				if(isSet && s1.ForeColor != s2.ForeColor)
					return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.Locked))
				== s2.IsPropertySet(SheetStyleProperty.Locked))
			{
				if(isSet && s1.Locked != s2.Locked)
					return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.HorizontalAlign))
				== s2.IsPropertySet(SheetStyleProperty.HorizontalAlign))
			{
				if(isSet && s1.HorizontalAlign != s2.HorizontalAlign) return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.VerticalAlign))
				== s2.IsPropertySet(SheetStyleProperty.VerticalAlign))
			{
				if(isSet && s1.VerticalAlign != s2.VerticalAlign) return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.Font))
				== s2.IsPropertySet(SheetStyleProperty.Font))
			{
				// The font comparison covers name, size and all style flags, including Overline,
				// which XFFromStyle does not export.
				if (isSet && (!s1.Font.Name.Equals(s2.Font.Name) ||
						 s1.Font.Bold!=s2.Font.Bold ||
						 s1.Font.Italic != s2.Font.Italic ||
						 s1.Font.Overline != s2.Font.Overline ||
						 s1.Font.Size != s2.Font.Size ||
						 s1.Font.Strikeout != s2.Font.Strikeout ||
						 s1.Font.Underline != s2.Font.Underline))
							return false;
			}
			else
				return false;

			if((isSet = s1.IsPropertySet(SheetStyleProperty.Border))
				== s2.IsPropertySet(SheetStyleProperty.Border))
			{
				// Compares all fifteen border members, covering the all-sides and per-side color,
				// size and style values.
				if(isSet && (s1.Border.BorderColor != s2.Border.BorderColor ||
					s1.Border.BorderColorBottom != s2.Border.BorderColorBottom ||
					s1.Border.BorderColorLeft != s2.Border.BorderColorLeft ||
					s1.Border.BorderColorRight != s2.Border.BorderColorRight ||
					s1.Border.BorderColorTop != s2.Border.BorderColorTop ||
					s1.Border.BorderSize != s2.Border.BorderSize ||
					s1.Border.BorderSizeBottom != s2.Border.BorderSizeBottom ||
					s1.Border.BorderSizeLeft != s2.Border.BorderSizeLeft ||
					s1.Border.BorderSizeRight != s2.Border.BorderSizeRight ||
					s1.Border.BorderSizeTop != s2.Border.BorderSizeTop ||
					s1.Border.BorderStyle != s2.Border.BorderStyle ||
					s1.Border.BorderStyleBottom != s2.Border.BorderStyleBottom ||
					s1.Border.BorderStyleLeft != s2.Border.BorderStyleLeft ||
					s1.Border.BorderStyleRight != s2.Border.BorderStyleRight ||
					s1.Border.BorderStyleTop != s2.Border.BorderStyleTop))
						return false;
			}
			else
				return false;
			

			// A cell type present on one style and missing on the other makes the styles unequal.
			// Both null counts as equal.
			if((s1.CellType != null && s2.CellType == null)
				||(s1.CellType == null && s2.CellType != null))
				return false;

			if(s1.CellType != null)
			{
				if(s1.CellType is GeneralCellType && s2.CellType is GeneralCellType)
				{
					GeneralCellType g1 = (GeneralCellType)s1.CellType;
					GeneralCellType g2 = (GeneralCellType)s2.CellType;

					// Wrap, multiline, format string and the date flag are compared before the
					// formats themselves. Because of this, AreGeneralCellTypeFormatsEqual can rely
					// on IsDateFormat matching and test only g1's flag.
					if(g1.AllowWrap != g2.AllowWrap || g1.Multiline != g2.Multiline)
						return false;

					if((g1.FormatString == null && g2.FormatString != null)
						|| (g1.FormatString != null && g2.FormatString == null)
						|| (g1.FormatString != null && !g1.FormatString.Equals(g2.FormatString))
						|| (g1.IsDateFormat != g2.IsDateFormat))
						return false;
				
					if(!AreGeneralCellTypeFormatsEqual(g1,g2))
						return false;

					// The exact runtime type is checked only after the general-format comparison.
					// This lets the later is DoubleCellType and similar blocks cast s2's cell type
					// to the same class as s1's.
					if(s1.CellType.GetType() != s2.CellType.GetType())
						return false;

					if(s1.CellType is DoubleCellType)
					{
						DoubleCellType dcell1 = (DoubleCellType)s1.CellType;
						DoubleCellType dcell2 = (DoubleCellType)s2.CellType;

						if(!AreNumberFormatsEqual(g1.NumberFormat,g2.NumberFormat,"N")
							|| dcell1.FixedPoint != dcell2.FixedPoint
							|| dcell1.DecimalDigits != dcell2.DecimalDigits)
							return false;
					}

					if(s1.CellType is CurrencyCellType)
					{
						CurrencyCellType c1 = (CurrencyCellType)s1.CellType;
						CurrencyCellType c2 = (CurrencyCellType)s2.CellType;

						if(!AreNumberFormatsEqual(g1.NumberFormat,g2.NumberFormat,"C")
							|| c1.FixedPoint != c2.FixedPoint)
							return false;
					}

					if(s1.CellType is PercentCellType)
					{
						PercentCellType p1 = (PercentCellType)s1.CellType;
						PercentCellType p2 = (PercentCellType)s2.CellType;

						if(!AreNumberFormatsEqual(g1.NumberFormat,g2.NumberFormat,"P")
							|| p1.FixedPoint != p2.FixedPoint
							|| p1.DecimalDigits != p2.DecimalDigits)
							return false;
					}

					if((s1.CellType is IntegerCellType || s1.CellType is DoubleCellType)
						&& (!AreNumberFormatsEqual(g1.NumberFormat,g2.NumberFormat,"P")))
						return false;

				}
				else
				{
					// Non-general cell types are equal when their runtime types match; none of
					// their properties are compared.
					if(s1.CellType.GetType() != s2.CellType.GetType())
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Two null infos are equal, and one null is unequal. A null formatString also counts as
		/// equal. The selector is compared case-insensitively, so "c" picks the currency fields and
		/// "p" the percent fields. Any other selector compares the plain number fields.
		/// </summary>
		internal bool AreNumberFormatsEqual(NumberFormatInfo n1, NumberFormatInfo n2, string formatString)
		{
			if((n1 == null && n2 != null) || (n1 != null && n2 == null))
				return false;
			if(n1 == null || formatString == null)
				return true;

			if(formatString.ToUpper(CultureInfo.InvariantCulture).Equals("C"))
			{
				// String members are compared null-safely: both null is equal, one null is
				// unequal, otherwise the values are compared ordinally with Equals.
				if(n1.CurrencyDecimalDigits != n2.CurrencyDecimalDigits
					|| (n1.CurrencyDecimalSeparator == null && n2.CurrencyDecimalSeparator != null)
					|| (n1.CurrencyDecimalSeparator != null && n2.CurrencyDecimalSeparator == null)
					|| (n1.CurrencyDecimalSeparator != null && !n1.CurrencyDecimalSeparator.Equals(n2.CurrencyDecimalSeparator))
					|| (n1.CurrencyGroupSeparator == null && n2.CurrencyGroupSeparator != null)
					|| (n1.CurrencyGroupSeparator != null && n2.CurrencyGroupSeparator == null)
					|| (n1.CurrencyGroupSeparator != null && !n1.CurrencyGroupSeparator.Equals(n2.CurrencyGroupSeparator))
					|| n1.CurrencyNegativePattern != n2.CurrencyNegativePattern
					|| n1.CurrencyPositivePattern != n2.CurrencyPositivePattern
					|| (n1.CurrencySymbol == null && n2.CurrencySymbol != null)
					|| (n1.CurrencySymbol != null && n2.CurrencySymbol == null)
					|| (n1.CurrencySymbol != null && !n1.CurrencySymbol.Equals(n2.CurrencySymbol)))
					return false;
			}
			else if(formatString.ToUpper(CultureInfo.InvariantCulture).Equals("P"))
			{
				if(n1.PercentDecimalDigits != n2.PercentDecimalDigits
					|| (n1.PercentDecimalSeparator == null && n2.PercentDecimalSeparator != null)
					|| (n1.PercentDecimalSeparator != null && n2.PercentDecimalSeparator == null)
					|| (n1.PercentDecimalSeparator != null && !n1.PercentDecimalSeparator.Equals(n2.PercentDecimalSeparator))
					|| (n1.PercentGroupSeparator == null && n2.PercentGroupSeparator != null)
					|| (n1.PercentGroupSeparator != null && n2.PercentGroupSeparator == null)
					|| (n1.PercentGroupSeparator != null && !n1.PercentGroupSeparator.Equals(n2.PercentGroupSeparator))
					|| n1.PercentNegativePattern != n2.PercentNegativePattern
					|| n1.PercentPositivePattern != n2.PercentPositivePattern
					|| (n1.PercentSymbol == null && n2.PercentSymbol != null)
					|| (n1.PercentSymbol != null && n2.PercentSymbol == null)
					|| (n1.PercentSymbol != null && !n1.PercentSymbol.Equals(n2.PercentSymbol)))
					return false;
			}
			else
			{
				// The number branch compares decimal digits, the decimal and group separators, and
				// the negative pattern.
				if(n1.NumberDecimalDigits != n2.NumberDecimalDigits
					|| (n1.NumberDecimalSeparator == null && n2.NumberDecimalSeparator != null)
					|| (n1.NumberDecimalSeparator != null && n2.NumberDecimalSeparator == null)
					|| (n1.NumberDecimalSeparator != null && !n1.NumberDecimalSeparator.Equals(n2.NumberDecimalSeparator))
					|| (n1.NumberGroupSeparator == null && n2.NumberGroupSeparator != null)
					|| (n1.NumberGroupSeparator != null && n2.NumberGroupSeparator == null)
					|| (n1.NumberGroupSeparator != null && !n1.NumberGroupSeparator.Equals(n2.NumberGroupSeparator))
					|| n1.NumberNegativePattern != n2.NumberNegativePattern)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Date formats are compared by their output, and other formats by their NumberFormatInfo,
		/// chosen by g1's format string.
		/// </summary>
		internal bool AreGeneralCellTypeFormatsEqual(GeneralCellType g1, GeneralCellType g2)
		{
			// adds support for custom date formats
			if(g1.IsDateFormat)
			{
				// Both cell types format the same sample value, 1234.5678. Identical text means
				// the formats are treated as equal, even if the underlying patterns differ.
				string s1 = g1.Format(1234.5678);
				string s2 = g2.Format(1234.5678);

				// these two cells will have same formatting, even if time is different
				if(!s1.Equals(s2))
					return false;
			}
			else
			{
				// g1's FormatString acts as the selector. "C" or "P" compares currency or percent
				// fields; any other string, including a custom pattern, compares the number
				// fields.
				if(!AreNumberFormatsEqual(g1.NumberFormat,g2.NumberFormat,g1.FormatString))
					return false;
			}
			return true;
		}

	}
}
