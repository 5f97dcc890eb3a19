	/*
	 * Converts formatting in both directions between the worksheet model's differential formats,
	 * fonts and borders and the grid's table element styles, font styles and complex borders.
	 * ToTableElementStyle reads a format's back color, border, fore color and font through the
	 * Get* helpers and ToSpreadFontStyle, and ApplyTableElementStyle writes a table element style
	 * back onto a format. Borders convert side by side through ToBorderLine and
	 * ToComplexBorderSide. A border that this side-by-side form cannot hold is stored whole as
	 * extension data through StyleUtils, and ToTableBorderFromBorder returns that stored payload
	 * in place of the rebuilt sides. Colors read from the worksheet side are resolved against the
	 * workbook passed in.
	 */
	using System;
	using FarPoint.Win;
	using FarPoint.Win.Spread;
	using GrapeCity.Spreadsheet;
	using GrapeCity.Spreadsheet.Win;
	using Border = GrapeCity.Spreadsheet.Border;
	using BorderLine = GrapeCity.Spreadsheet.BorderLine;
	using BorderLineStyle = GrapeCity.Spreadsheet.BorderLineStyle;
	using Color = System.Drawing.Color;
	using Font = GrapeCity.Spreadsheet.Font;
	using FontStyle = GrapeCity.Spreadsheet.FontStyle;
	using HorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;
	using VerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment;
	using Win = FarPoint.Win;

	internal static class DifferentialFormatExtensions
	{
		/// <summary>
		/// A table side carrying this style makes ToBorderFromTable keep the whole table border as
		/// extension data instead of converting it side by side.
		/// </summary>
		private const ComplexBorderSideStyle ExtendedSideStyle = (ComplexBorderSideStyle)99;

		/// <summary>
		/// Returns null for a null or empty format, so callers can tell "no style" apart from a
		/// style whose parts are all unset. Any part the format lacks stays Color.Empty, a null
		/// border or NotSet. The three font fields are copied only when ToSpreadFontStyle returns a
		/// style whose IsFontStyleSet is true.
		/// </summary>
		public static TableElementStyle ToTableElementStyle(this DifferentialFormat style, Workbook book)
		{
			if (style == null || style.IsEmpty())
			{
				return null;
			}
			var tableElementStyle = new TableElementStyle();
			Color backColor = Color.Empty;
			Color foreColor = Color.Empty;
			UnderlineFontStyle underline = UnderlineFontStyle.NotSet;
			StrikeoutFontStyle strikeout = StrikeoutFontStyle.NotSet;
			RegularBoldItalicFontStyle fontStyle = RegularBoldItalicFontStyle.NotSet;
			TableBorder border = null;
			backColor = style.GetBackColor(book);
			border = style.GetTableBorder(book);
			foreColor = style.GetForeColor(book);
			var spreadFontStyle = style.Font.ToSpreadFontStyle();
			if (spreadFontStyle != null && spreadFontStyle.IsFontStyleSet())
			{
				underline = spreadFontStyle.Underline;
				strikeout = spreadFontStyle.Strikeout;
				fontStyle = spreadFontStyle.RegularBoldItalic;
			}
			return new TableElementStyle(border, backColor, foreColor, fontStyle, strikeout, underline);
		}

		/// <summary>
		/// Returns null both for a null or empty format and for a format whose border equals
		/// Border.NoBorder, so callers get one null check for "no border".
		/// </summary>
		public static TableBorder GetTableBorder(this DifferentialFormat style, Workbook book)
		{
			if (style == null || style.IsEmpty())
			{
				return null;
			}
			if (!style.Border.Equals(Border.NoBorder))
			{
				return style.Border.ToTableBorderFromBorder(book);
			}
			return null;
		}

		/// <summary>
		/// Yields a color only when the font is not Font.Empty and its Color attribute is
		/// explicitly set; Color.Empty otherwise means the format does not override the text color.
		/// </summary>
		public static Color GetForeColor(this DifferentialFormat style, Workbook book)
		{
			if (style == null || style.IsEmpty())
			{
				return Color.Empty;
			}
			if (!style.Font.Equals(Font.Empty) && style.Font.IsSet(FontAttributes.Color))
			{
				return style.Font.Color.ToDrawingColor(book);
			}
			return Color.Empty;
		}

		/// <summary>
		/// A color comes back only when the fill is non-empty and has a background color; otherwise
		/// Color.Empty.
		/// </summary>
		public static Color GetBackColor(this DifferentialFormat style, Workbook book)
		{
			if (style == null || style.IsEmpty())
			{
				return Color.Empty;
			}
			if (!style.Fill.IsEmpty() && !style.Fill.BackgroundColor.IsEmpty())
			{
				return style.Fill.BackgroundColor.ToDrawingColor(book);
			}
			return Color.Empty;
		}

		/// <summary>
		/// A null table style clears the whole format. Otherwise an empty back color, or a border
		/// whose six sides are all null, leaves the format's fill or border as it was. The font is
		/// replaced only when the font built below ends up non-empty.
		/// </summary>
		public static void ApplyTableElementStyle(this DifferentialFormat style, TableElementStyle tableStyle)
		{
			if (tableStyle == null)
			{
				style.Clear();
				return;
			}
			if (!tableStyle.BackColor.IsEmpty)
			{
				style.Fill = SCStyleExtensions.GetFillFromBackColor(tableStyle.BackColor);
			}
			if (tableStyle.Border is TableBorder tableBorder && (tableBorder.LeftSide != null || tableBorder.TopSide != null || tableBorder.RightSide != null || tableBorder.BottomSide != null || tableBorder.HorizontalSide != null || tableBorder.VerticalSide != null))
			{
				style.Border = tableBorder.ToBorderFromTable();
			}
			// Every part starts at a not-applicable or inherit value, so only the attributes
			// assigned below make the font non-empty.
			var font = new Font(FontFamily.NotApplicable, (string)null, 0.0, FontStyle.Regular, GrapeCity.Spreadsheet.Color.Empty, UnderlineStyle.Inherit, VerticalTextAlignment.Inherit, ThemeFont.Inherit);
			// With Style reset, a FontStyle of NotSet leaves it unset, because no case of the
			// switch below matches NotSet.
			font.Reset(FontAttributes.Style);
			font.Color = tableStyle.ForeColor.ToColorData();
			switch (tableStyle.FontStyle)
			{
				case RegularBoldItalicFontStyle.Regular:
					font.Style = FontStyle.Regular;
					break;
				case RegularBoldItalicFontStyle.Bold:
					font.Style = FontStyle.Bold;
					font.Italic = false;
					break;
				case RegularBoldItalicFontStyle.Italic:
					font.Style = FontStyle.Italic;
					font.Bold = false;
					break;
				case RegularBoldItalicFontStyle.BoldItalic:
					font.Style = FontStyle.Bold | FontStyle.Italic;
					break;
			}
			// NotSet, or any value without a case, leaves Strikethrough untouched. The underline
			// switch below works the same way and maps Underline to a single line.
			switch (tableStyle.StrikeOut)
			{
				case StrikeoutFontStyle.Strikeout:
					font.Strikethrough = true;
					break;
				case StrikeoutFontStyle.None:
					font.Strikethrough = false;
					break;
			}
			switch (tableStyle.Underline)
			{
				case UnderlineFontStyle.Underline:
					font.Underline = UnderlineStyle.Single;
					break;
				case UnderlineFontStyle.None:
					font.Underline = UnderlineStyle.None;
					break;
			}
			// A font with nothing set is not assigned, so the format keeps its existing font.
			if (!font.IsEmpty())
			{
				style.Font = font;
			}
		}

		/// <summary>
		/// Pairs with GetStyleName; both go through the style data name helpers rather than a field
		/// of the format.
		/// </summary>
		public static void SetStyleName(this DifferentialFormat style, string name)
		{
			style.SetStyleDataName(name);
		}

		public static string GetStyleName(this DifferentialFormat style)
		{
			return style.GetStyleDataName();
		}

		/// <summary>
		/// Bold outranks the separate checks: Bold and Italic both true give BoldItalic, Bold alone
		/// gives Bold, Italic alone gives Italic. Regular is chosen only when neither is on but
		/// IsSetBoldItalicFontStyle reports the attribute set; otherwise the value stays NotSet.
		/// The result is null for Font.Empty and when none of the three parts ends up set.
		/// </summary>
		public static SpreadFontStyle ToSpreadFontStyle(this Font font)
		{
			if (font.Equals(Font.Empty))
			{
				return null;
			}
			var fontStyle = RegularBoldItalicFontStyle.NotSet;
			var fontStyle2 = StrikeoutFontStyle.NotSet;
			var fontStyle3 = UnderlineFontStyle.NotSet;
			if (font.Bold && font.Italic)
			{
				fontStyle = RegularBoldItalicFontStyle.BoldItalic;
			}
			else if (font.Bold)
			{
				fontStyle = RegularBoldItalicFontStyle.Bold;
			}
			else if (font.Italic)
			{
				fontStyle = RegularBoldItalicFontStyle.Italic;
			}
			else if (SCStyleExtensions.IsSetBoldItalicFontStyle(ref font))
			{
				fontStyle = RegularBoldItalicFontStyle.Regular;
			}
			// Example: Strikethrough explicitly set to false gives None rather than NotSet, so a
			// format can turn strikeout off on purpose.
			if (font.IsSet(FontAttributes.Strikethrough))
			{
				fontStyle2 = (font.Strikethrough ? StrikeoutFontStyle.Strikeout : StrikeoutFontStyle.None);
			}
			else
			{
				fontStyle2 = StrikeoutFontStyle.NotSet;
			}
			// Any set underline kind other than None maps to the grid's single Underline value.
			if (font.IsSet(FontAttributes.Underline))
			{
				if (font.Underline == UnderlineStyle.None)
				{
					fontStyle3 = UnderlineFontStyle.None;
				}
				else
				{
					fontStyle3 = UnderlineFontStyle.Underline;
				}
			}
			var spreadFontStyle = new SpreadFontStyle(fontStyle, fontStyle2, fontStyle3);
			if (!spreadFontStyle.IsFontStyleSet())
			{
				return null;
			}
			return spreadFontStyle;
		}

		// The worksheet's alignments are numbered otherwise than the grid's (the worksheet has
		// General first and no general vertical alignment), so they convert value by value.
		public static CellHorizontalAlignment ToCellHorizontalAlignment(this HorizontalAlignment alignment)
		{
			return AlignmentHelper.ToCellHorizontalAlignment(alignment);
		}

		public static CellVerticalAlignment ToCellVerticalAlignment(this VerticalAlignment alignment)
		{
			return AlignmentHelper.ToCellVerticalAlignment(alignment);
		}

		public static VerticalAlignment ToVerticalAlignment(this CellVerticalAlignment alignment)
		{
			return AlignmentHelper.ToSCVerticalAlignment(alignment);
		}

		public static HorizontalAlignment ToHorizontalAlignment(this CellHorizontalAlignment alignment)
		{
			return AlignmentHelper.ToSCHorizontalAlignment(alignment);
		}

		/// <summary>
		/// Maps each listed line style by name. Values outside the listed cases fall back to None.
		/// </summary>
		internal static BorderLineStyle ToBorderLineStyle(this ComplexBorderSideStyle style)
		{
			switch (style)
			{
				case ComplexBorderSideStyle.DashDot:
					return BorderLineStyle.DashDot;
				case ComplexBorderSideStyle.DashDotDot:
					return BorderLineStyle.DashDotDot;
				case ComplexBorderSideStyle.Dashed:
					return BorderLineStyle.Dashed;
				case ComplexBorderSideStyle.Dotted:
					return BorderLineStyle.Dotted;
				case ComplexBorderSideStyle.DoubleLine:
					return BorderLineStyle.Double;
				case ComplexBorderSideStyle.HairLine:
					return BorderLineStyle.Hair;
				case ComplexBorderSideStyle.MediumDashDot:
					return BorderLineStyle.MediumDashDot;
				case ComplexBorderSideStyle.MediumDashDotDot:
					return BorderLineStyle.MediumDashDotDot;
				case ComplexBorderSideStyle.MediumDashed:
					return BorderLineStyle.MediumDashed;
				case ComplexBorderSideStyle.MediumLine:
					return BorderLineStyle.Medium;
				case ComplexBorderSideStyle.None:
					return BorderLineStyle.None;
				case ComplexBorderSideStyle.SlantedDashDot:
					return BorderLineStyle.SlantedDashDot;
				case ComplexBorderSideStyle.ThickLine:
					return BorderLineStyle.Thick;
				case ComplexBorderSideStyle.ThinLine:
					return BorderLineStyle.Thin;
				default:
					return BorderLineStyle.None;
			}
		}

		/// <summary>
		/// Inverse of ToBorderLineStyle, used by ToComplexBorderSide; unlisted values also become
		/// None.
		/// </summary>
		private static ComplexBorderSideStyle ToComplexBorderSideStyle(this BorderLineStyle style)
		{
			switch (style)
			{
				case BorderLineStyle.DashDot:
					return ComplexBorderSideStyle.DashDot;
				case BorderLineStyle.DashDotDot:
					return ComplexBorderSideStyle.DashDotDot;
				case BorderLineStyle.Dashed:
					return ComplexBorderSideStyle.Dashed;
				case BorderLineStyle.Dotted:
					return ComplexBorderSideStyle.Dotted;
				case BorderLineStyle.Double:
					return ComplexBorderSideStyle.DoubleLine;
				case BorderLineStyle.Hair:
					return ComplexBorderSideStyle.HairLine;
				case BorderLineStyle.MediumDashDot:
					return ComplexBorderSideStyle.MediumDashDot;
				case BorderLineStyle.MediumDashDotDot:
					return ComplexBorderSideStyle.MediumDashDotDot;
				case BorderLineStyle.MediumDashed:
					return ComplexBorderSideStyle.MediumDashed;
				case BorderLineStyle.Medium:
					return ComplexBorderSideStyle.MediumLine;
				case BorderLineStyle.None:
					return ComplexBorderSideStyle.None;
				case BorderLineStyle.SlantedDashDot:
					return ComplexBorderSideStyle.SlantedDashDot;
				case BorderLineStyle.Thick:
					return ComplexBorderSideStyle.ThickLine;
				case BorderLineStyle.Thin:
					return ComplexBorderSideStyle.ThinLine;
				default:
					return ComplexBorderSideStyle.None;
			}
		}

		/// <summary>
		/// A null side gives default(BorderLine), while ComplexBorderSide.Empty gives
		/// BorderLine.Empty, so the two cases stay distinct.
		/// </summary>
		public static BorderLine ToBorderLine(this ComplexBorderSide sp)
		{
			if (sp == null)
			{
				return default(BorderLine);
			}
			if (sp.Equals(ComplexBorderSide.Empty))
			{
				return BorderLine.Empty;
			}
			// The exporter's style is cast through byte, so its numeric value becomes the
			// worksheet line style unchanged.
			SpreadExcelExporter.TryGetExcelBorderStyle(sp, out var style, out var color);
			return new BorderLine((BorderLineStyle)(byte)style, color.ToColorData());
		}

		/// <summary>
		/// Only a line with a setting converts. Otherwise the result is null, which leaves that
		/// table side unset. An empty line color becomes black.
		/// </summary>
		public static ComplexBorderSide ToComplexBorderSide(this BorderLine line, Workbook book)
		{
			if (line.HasSetting())
			{
				return new ComplexBorderSide(line.Style.ToComplexBorderSideStyle(), (line.Color.IsEmpty() ? Color.Black : line.Color.ToDrawingColor(book)));
			}
			return null;
		}

		/// <summary>
		/// Only line borders with at least one side on become real sides. Any other border, and a
		/// line border with no side on, is kept only as extension data on an otherwise NoBorder
		/// result. A double line border becomes Double on every side it has on, with no extension
		/// data.
		/// </summary>
		public static Border ToBorder(this Win.IBorder border)
		{
			Border result = Border.NoBorder;
			if (border is Win.LineBorder line)
			{
				BorderExtensionData slb = null;
				BorderLineStyle lineStyle = BorderLineStyle.Thin;
				GrapeCity.Spreadsheet.Color color = line.Color.ToColorData();
				if (border is Win.DoubleLineBorder)
				{
					lineStyle = BorderLineStyle.Double;
				}
				else
				{
					ToggleState kind = ToggleState.Off;
					if (border is Win.RoundedLineBorder)
					{
						kind = ToggleState.On;
					}
					if (line.Thickness < 3)
					{
						// Thickness below 3 is used directly as the numeric line style value; for
						// example, thickness 1 becomes (BorderLineStyle)1. A thickness of 3 or
						// more becomes Thick.
						lineStyle = (BorderLineStyle)(byte)line.Thickness;
					}
					else
					{
						lineStyle = BorderLineStyle.Thick;
					}
					// Extension data is saved only for rounded borders or thick lines, since a
					// plain line style cannot carry these details. Kind On marks rounded
					// here.
					if (kind != ToggleState.Off || line.Thickness >= 3)
					{
						slb = new BorderExtensionData(kind, line.Thickness);
						StyleUtils.SetBorderExtendData(ref result, slb);
					}
				}
				bool isSet = false;
				// The same line is given to every side whose flag is on, so all drawn sides share
				// one style and color.
				var bl = new BorderLine(lineStyle, color);
				if (line.Top)
				{
					result.Top = bl;
					isSet = true;
				}
				if (line.Right)
				{
					result.Right = bl;
					isSet = true;
				}
				if (line.Bottom)
				{
					result.Bottom = bl;
					isSet = true;
				}
				if (line.Left)
				{
					result.Left = bl;
					isSet = true;
				}
				if (!isSet)
				{
					StyleUtils.SetBorderExtendData(ref result, new BorderExtensionData(border));
				}
			}
			else
			{
				StyleUtils.SetBorderExtendData(ref result, new BorderExtensionData(border));
			}
			return result;
		}

		/// <summary>
		/// The first selected side, in the order left, right, top, bottom, supplies the reference
		/// style and color. Every selected side must then match that reference. Example: with left
		/// and top selected, the same style but different colors return false. With no side
		/// selected, the result is true with None and an empty color.
		/// </summary>
		internal static bool GetCommonBorderLine(this Border border, bool left, bool right, bool top, bool bottom, out BorderLineStyle style, out GrapeCity.Spreadsheet.Color color)
		{
			if (left || right || top || bottom)
			{
				style = (left ? border.Left.Style : (right ? border.Right.Style : (top ? border.Top.Style : border.Bottom.Style)));
				color = (left ? border.Left.Color : (right ? border.Right.Color : (top ? border.Top.Color : border.Bottom.Color)));
				if (left)
				{
					if (style != border.Left.Style || !color.Equals(border.Left.Color))
					{
						return false;
					}
				}
				if (right)
				{
					if (style != border.Right.Style || !color.Equals(border.Right.Color))
					{
						return false;
					}
				}
				if (top)
				{
					if (style != border.Top.Style || !color.Equals(border.Top.Color))
					{
						return false;
					}
				}
				if (bottom)
				{
					if (style != border.Bottom.Style || !color.Equals(border.Bottom.Color))
					{
						return false;
					}
				}
				return true;
			}
			style = BorderLineStyle.None;
			color = GrapeCity.Spreadsheet.Color.Empty;
			return true;
		}

		/// <summary>
		/// Null gives Border.Empty. Left is converted unless it is extended. After any side is
		/// found extended, the sides checked later are skipped, and the whole table border is
		/// cloned into extension data so that ToTableBorderFromBorder can restore it. Example: a
		/// thin Left and an extended Top give a border with only Left set, plus the stored clone.
		/// </summary>
		public static Border ToBorderFromTable(this TableBorder border)
		{
			if (border == null)
			{
				return Border.Empty;
			}
			bool hasExtendData = false;
			var pelvoNorBorder = Border.Empty;
			if (border.Left != null)
			{
				if (border.Left.Style == ExtendedSideStyle)
				{
					hasExtendData = true;
				}
				else
				{
					pelvoNorBorder.Left = border.Left.ToBorderLine();
				}
			}
			if (border.Right != null)
			{
				if (border.Right.Style == ExtendedSideStyle)
				{
					hasExtendData = true;
				}
				else if (!hasExtendData)
				{
					pelvoNorBorder.Right = border.Right.ToBorderLine();
				}
			}
			if (border.Top != null)
			{
				if (border.Top.Style == ExtendedSideStyle)
				{
					hasExtendData = true;
				}
				else if (!hasExtendData)
				{
					pelvoNorBorder.Top = border.Top.ToBorderLine();
				}
			}
			if (border.Bottom != null)
			{
				if (border.Bottom.Style == ExtendedSideStyle)
				{
					hasExtendData = true;
				}
				else if (!hasExtendData)
				{
					pelvoNorBorder.Bottom = border.Bottom.ToBorderLine();
				}
			}
			if (border.Vertical != null)
			{
				if (border.Vertical.Style == ExtendedSideStyle)
				{
					hasExtendData = true;
				}
				else if (!hasExtendData)
				{
					pelvoNorBorder.Vertical = border.Vertical.ToBorderLine();
				}
			}
			if (border.Horizontal != null)
			{
				if (border.Horizontal.Style == ExtendedSideStyle)
				{
					hasExtendData = true;
				}
				else if (!hasExtendData)
				{
					pelvoNorBorder.Horizontal = border.Horizontal.ToBorderLine();
				}
			}
			if (hasExtendData)
			{
				StyleUtils.SetBorderExtendData(ref pelvoNorBorder, new BorderExtensionData(border.Clone()));
			}
			return pelvoNorBorder;
		}

		/// <summary>
		/// Builds each side that has a setting. When the border carries a TableBorder payload, a
		/// clone of that payload is returned instead and the rebuilt sides are dropped.
		/// </summary>
		public static TableBorder ToTableBorderFromBorder(this Border border, Workbook book)
		{
			var tableBorder = new TableBorder();
			if (border.Left.HasSetting())
			{
				tableBorder.LeftSide = border.Left.ToComplexBorderSide(book);
			}
			if (border.Bottom.HasSetting())
			{
				tableBorder.BottomSide = border.Bottom.ToComplexBorderSide(book);
			}
			if (border.Horizontal.HasSetting())
			{
				tableBorder.HorizontalSide = border.Horizontal.ToComplexBorderSide(book);
			}
			if (border.Top.HasSetting())
			{
				tableBorder.TopSide = border.Top.ToComplexBorderSide(book);
			}
			if (border.Right.HasSetting())
			{
				tableBorder.RightSide = border.Right.ToComplexBorderSide(book);
			}
			if (border.Vertical.HasSetting())
			{
				tableBorder.VerticalSide = border.Vertical.ToComplexBorderSide(book);
			}
			object storeData = StyleUtils.GetBorderExtendData(ref border);
			TableBorder tableBorder2 = (storeData as BorderExtensionData)?.Payload as TableBorder;
			if (tableBorder2 != null)
			{
				// Cloning keeps the returned border a separate object from the stored payload.
				tableBorder = tableBorder2.Clone() as TableBorder;
			}
			return tableBorder;
		}
	}
