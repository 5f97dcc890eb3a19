/*
 * Translates between the spreadsheet engine's StyleFormat and the grid control's notions of cell
 * types, editors, renderers, formatters, borders, alignment, fonts, colors, padding and note
 * indicators. A style keeps data in two places: its own members (Alignment, Font, Fill, Border,
 * Protection) and extension objects reached through StyleUtils, namely a CellStyleInfo holding
 * editor, renderer, padding, IME and note settings, and a WinNumberFormatExtendData holding the
 * formatter. Setters read a member into a local, change it and assign it back. Extension objects
 * are cloned or copied before being changed and then stored again. A cell type counts as linked
 * only when one instance is editor, renderer and formatter at once; SetCellType creates that
 * state, and ClearCellType or SetCellType(null) removes it.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Drawing;

internal static class StyleBridge
{
	/// <summary>
	/// Reads the IME sentence mode from the CellStyleInfo extension; without one the enum's default
	/// value is returned.
	/// </summary>
	public static ImeSentenceMode GetImeSentenceMode(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if (!((cellStyle = (extendData as CellStyleInfo)) == null))
		{
			return cellStyle.ImeSentenceMode;
		}
		return default(ImeSentenceMode);
	}

	/// <summary>
	/// Unlike the sentence mode, a missing CellStyleInfo yields ImeMode.Inherit rather than the
	/// enum default.
	/// </summary>
	public static System.Windows.Forms.ImeMode GetImeMode(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if (!((cellStyle = (extendData as CellStyleInfo)) == null))
		{
			return cellStyle.ImeMode;
		}
		return System.Windows.Forms.ImeMode.Inherit;
	}

	/// <summary>
	/// Bold and Italic together give BoldItalic, and either flag alone gives that style. Underline
	/// and strikeout change from NotSet only when explicitly set on the font. For example, bold
	/// with underline value 1 and no strikethrough setting gives (Bold, NotSet, Underline).
	/// </summary>
	internal static SpreadFontStyle ToSpreadFontStyle(ref GrapeCity.Spreadsheet.Font font)
	{
		bool hasStyle = false;
		RegularBoldItalicFontStyle fontStyle = RegularBoldItalicFontStyle.NotSet;
		UnderlineFontStyle underlineStyle = UnderlineFontStyle.NotSet;
		StrikeoutFontStyle strikeoutStyle = StrikeoutFontStyle.NotSet;
		if (font.Bold)
		{
			fontStyle = (font.Italic ? RegularBoldItalicFontStyle.BoldItalic : RegularBoldItalicFontStyle.Bold);
			hasStyle = true;
		}
		else if (font.Italic)
		{
			fontStyle = RegularBoldItalicFontStyle.Italic;
			hasStyle = true;
		}
		else
		{
			fontStyle = RegularBoldItalicFontStyle.NotSet;
			hasStyle = true;
		}
		if (font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Underline))
		{
			// Any nonzero underline value becomes a single Underline; zero becomes an explicit
			// None.
			underlineStyle = ((font.Underline != 0) ? UnderlineFontStyle.Underline : UnderlineFontStyle.None);
			hasStyle = true;
		}
		if (font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Strikethrough))
		{
			strikeoutStyle = (font.Strikethrough ? StrikeoutFontStyle.Strikeout : StrikeoutFontStyle.None);
			hasStyle = true;
		}
		if (!hasStyle)
		{
			return null;
		}
		return new SpreadFontStyle(fontStyle, strikeoutStyle, underlineStyle);
	}

	/// <summary>
	/// Builds an IBorder in one of two ways. If the border carries BorderExtensionData, the result
	/// comes from that data and is cached there. Otherwise it is built from the side settings.
	/// Passing complex forces a ComplexBorder and skips the cache read. With cacheResult, fresh
	/// extension data is attached to the caller's border.
	/// </summary>
	internal static IBorder GetBorder(ref GrapeCity.Spreadsheet.Border border, GrapeCity.Spreadsheet.Workbook workbook, bool complex = false, bool cacheResult = false)
	{
		BorderExtensionData extendData;
		IBorder result = null;
		TableBorder tableBorder;
		bool hasLeft = border.Left.HasSetting();
		bool hasRight = border.Right.HasSetting();
		bool hasTop = border.Top.HasSetting();
		bool hasBottom = border.Bottom.HasSetting();
		bool hasDiagonal = border.Diagonal.HasSetting();
		Color defaultColor = Color.Black;
		if (!((extendData = StyleUtils.GetBorderExtendData(ref border) as BorderExtensionData) == null))
		{
			// The cache is consulted only for non-complex requests. A complex request that falls
			// through to the TableBorder or IBorder branches still overwrites the cache below.
			if (!complex && extendData.CachedBorder != null)
			{
				return extendData.CachedBorder;
			}
			// An empty extension yields no border even when sides are set.
			if (extendData.IsEmptyInternal())
			{
				return null;
			}
			if (extendData.Data == null)
			{
				if (complex)
				{
					// A complex request with no stored data returns at once, so it is never
					// cached.
					return CreateComplexBorder(ref border, workbook);
				}
				// The color comes from the first set side in the order left, right, top. If none
				// of those three is set, the bottom color is used whether or not bottom is set.
				GrapeCity.Spreadsheet.Color color = hasLeft ? border.Left.Color : (hasRight ? border.Right.Color : (hasTop ? border.Top.Color : border.Bottom.Color));
				Color drawingColor = color.ToDrawingColor(defaultColor, workbook);
				// LineType 0 yields a LineBorder and any other value a RoundedLineBorder. Both
				// take the extension's thickness and the per-side flags.
				result = (extendData.LineType == 0) ? ((IBorder)new LineBorder(drawingColor, extendData.Thickness, hasLeft, hasTop, hasRight, hasBottom)) : ((IBorder)new RoundedLineBorder(drawingColor, extendData.Thickness, hasLeft, hasTop, hasRight, hasBottom));
			}
			else if ((tableBorder = extendData.Data as TableBorder) != null)
			{
				// A TableBorder's four sides are copied into a ComplexBorder without a diagonal.
				result = new ComplexBorder(tableBorder.Left, tableBorder.Top, tableBorder.Right, tableBorder.Bottom);
			}
			else
			{
				// Any other stored object is used directly if it implements IBorder; otherwise the
				// result is null, and null is then cached.
				result = extendData.Data as IBorder;
			}
			extendData.CachedBorder = result;
			return result;
		}
		// Without extension data, a border with no side set leaves the result null.
		if (hasLeft || hasRight || hasTop || hasBottom || hasDiagonal)
		{
			GrapeCity.Spreadsheet.BorderLineStyle lineStyle = GrapeCity.Spreadsheet.BorderLineStyle.None;
			GrapeCity.Spreadsheet.Color lineColor = GrapeCity.Spreadsheet.Color.Auto;
			// The simple-border shortcut needs a non-complex request, no diagonal, and
			// GetCommonBorderLine reporting one style and color shared by the set sides. Anything
			// else becomes a ComplexBorder.
			if (!complex && !hasDiagonal && DifferentialFormatExtensions.GetCommonBorderLine(border, hasLeft, hasRight, hasTop, hasBottom, out lineStyle, out lineColor))
			{
				if (lineStyle == GrapeCity.Spreadsheet.BorderLineStyle.Double)
				{
					result = new DoubleLineBorder(lineColor.ToDrawingColor(defaultColor, workbook), hasLeft, hasTop, hasRight, hasBottom);
				}
				else if ((byte)lineStyle < 3)
				{
					result = new LineBorder(lineColor.ToDrawingColor(defaultColor, workbook), (int)(byte)lineStyle, hasLeft, hasTop, hasRight, hasBottom);
				}
				else if (lineStyle == GrapeCity.Spreadsheet.BorderLineStyle.Thick)
				{
					// Thick is drawn as a LineBorder of thickness 3.
					result = new LineBorder(lineColor.ToDrawingColor(defaultColor, workbook), 3, hasLeft, hasTop, hasRight, hasBottom);
				}
				else
				{
					result = CreateComplexBorder(ref border, workbook);
				}
			}
			else
			{
				result = CreateComplexBorder(ref border, workbook);
			}
		}
		// This point is reached only when the border had no extension data, because that path
		// returns earlier. The new extension stores the result even when it is null.
		if (cacheResult)
		{
			extendData = new BorderExtensionData();
			StyleUtils.SetBorderExtendData(ref border, extendData);
			extendData.CachedBorder = result;
		}
		return result;
	}

	/// <summary>
	/// Converts all five sides. It returns null rather than an empty ComplexBorder when every side
	/// converts to null, and passes the DiagonalUp and DiagonalDown flags through.
	/// </summary>
	internal static ComplexBorder CreateComplexBorder(ref GrapeCity.Spreadsheet.Border border, GrapeCity.Spreadsheet.Workbook workbook)
	{
		ComplexBorderSide leftSide = DifferentialFormatExtensions.ToComplexBorderSide(border.Left, workbook);
		ComplexBorderSide topSide = DifferentialFormatExtensions.ToComplexBorderSide(border.Top, workbook);
		ComplexBorderSide rightSide = DifferentialFormatExtensions.ToComplexBorderSide(border.Right, workbook);
		ComplexBorderSide bottomSide = DifferentialFormatExtensions.ToComplexBorderSide(border.Bottom, workbook);
		ComplexBorderSide diagonalSide = DifferentialFormatExtensions.ToComplexBorderSide(border.Diagonal, workbook);
		if (leftSide != null || topSide != null || rightSide != null || bottomSide != null || diagonalSide != null)
		{
			return new ComplexBorder(leftSide, topSide, rightSide, bottomSide, diagonalSide, border.DiagonalUp, border.DiagonalDown);
		}
		return null;
	}

	/// <summary>
	/// An empty alignment is treated as having no horizontal setting before the attribute is
	/// examined.
	/// </summary>
	public static bool HasHorizontalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		if (!style.Alignment.IsEmpty())
		{
			return style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.HorizontalAlignment);
		}
		return false;
	}

	public static CellHorizontalAlignment GetHorizontalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// An unset horizontal alignment reads as General.
		if (!style.Alignment.IsEmpty() && style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.HorizontalAlignment))
		{
			return DifferentialFormatExtensions.ToCellHorizontalAlignment(style.Alignment.HAlignment);
		}
		return CellHorizontalAlignment.General;
	}

	public static void SetHorizontalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style, CellHorizontalAlignment horizontalAlignment)
	{
		GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
		// The grid enum's byte value is reused directly as the engine value, whereas
		// SetVerticalAlignment goes through a converter.
		alignment.HAlignment = (GrapeCity.Spreadsheet.HorizontalAlignment)(byte)horizontalAlignment;
		style.Alignment = alignment;
	}

	/// <summary>
	/// Clears only the horizontal attribute, leaving the other alignment settings as they were.
	/// </summary>
	public static void ResetHorizontalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
		alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.HorizontalAlignment);
		style.Alignment = alignment;
	}

	public static bool HasVerticalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		if (!style.Alignment.IsEmpty())
		{
			return style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.VerticalAlignment);
		}
		return false;
	}

	public static CellVerticalAlignment GetVerticalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// An unset vertical alignment reads as General.
		if (!style.Alignment.IsEmpty() && style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.VerticalAlignment))
		{
			return DifferentialFormatExtensions.ToCellVerticalAlignment(style.Alignment.VAlignment);
		}
		return CellVerticalAlignment.General;
	}

	public static void SetVerticalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style, CellVerticalAlignment verticalAlignment)
	{
		GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
		// The vertical value is mapped through DifferentialFormatExtensions rather than cast.
		alignment.VAlignment = DifferentialFormatExtensions.ToVerticalAlignment(verticalAlignment);
		style.Alignment = alignment;
	}

	public static void ResetVerticalAlignment(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
		alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.VerticalAlignment);
		style.Alignment = alignment;
	}

	public static int GetIndent(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// An unset indent reads as 0.
		if (!style.Alignment.IsEmpty() && style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.Indent))
		{
			return style.Alignment.Indent;
		}
		return 0;
	}

	public static void SetIndent(ref GrapeCity.Spreadsheet.StyleFormat style, int indent)
	{
		GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
		alignment.Indent = indent;
		style.Alignment = alignment;
	}

	public static void ResetIndent(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
		alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.Indent);
		style.Alignment = alignment;
	}

	public static bool HasIndent(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// Tests the attribute without the empty-alignment check the other Has methods make.
		return style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.Indent);
	}

	/// <summary>
	/// Null removes the cell type. Editor and renderer are stripped from a clone of the
	/// CellStyleInfo, and the extension is dropped when the clone is then empty. The formatter is
	/// removed from a copy of the number format, and WrapText, ShrinkToFit and Addition are reset.
	/// A non-null type is stored as editor, renderer and formatter alike, which is exactly what
	/// IsCellTypeLinked and GetCellType test.
	/// </summary>
	public static void SetCellType(ref GrapeCity.Spreadsheet.StyleFormat style, ICellType cellType)
	{
		if (cellType == null)
		{
			SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
			if (extendData is CellStyleInfo)
			{
				CellStyleInfo cellStyle = extendData.CloneInternal() as CellStyleInfo;
				cellStyle.Editor = null;
				cellStyle.Renderer = null;
				if (cellStyle.IsEmpty)
				{
					StyleUtils.SetExtendData(ref style, null);
				}
				else
				{
					StyleUtils.SetExtendData(ref style, cellStyle);
				}
			}
			ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
			WinNumberFormatExtendData numberFormat;
			if (!((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) == null))
			{
				numberFormat = numberFormat.CreateCopy();
				// A number format with neither a provider nor a format code is discarded entirely,
				// so null is passed to CorrectNumberFormat.
				if (numberFormat.formatProvider == null && string.IsNullOrEmpty(numberFormat.formatCode))
				{
					numberFormat = null;
				}
				else
				{
					numberFormat.Formatter = null;
				}
				StyleUtils.CorrectNumberFormat(ref style, numberFormat);
			}
			GrapeCity.Spreadsheet.Alignment alignment = style.Alignment;
			alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.Addition);
			alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.WrapText);
			alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.ShrinkToFit);
			style.Alignment = alignment;
		}
		else
		{
			SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
			CellStyleInfo cellStyle;
			if ((cellStyle = (extendData as CellStyleInfo)) == null)
			{
				// With no existing CellStyleInfo, a new one is created so the cell type always has
				// somewhere to live.
				cellStyle = new CellStyleInfo();
			}
			else
			{
				cellStyle = cellStyle.CloneInternal() as CellStyleInfo;
			}
			StyleUtils.SetExtendData(ref style, cellStyle);
			cellStyle.Editor = cellType;
			cellStyle.Renderer = cellType;
			ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
			WinNumberFormatExtendData numberFormat;
			if ((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) == null)
			{
				// A missing number format extension is created so the cell type can also act as
				// formatter.
				numberFormat = new WinNumberFormatExtendData();
			}
			else
			{
				numberFormat = numberFormat.CreateCopy();
			}
			numberFormat.Formatter = cellType;
			StyleUtils.CorrectNumberFormat(ref style, numberFormat);
		}
	}

	/// <summary>
	/// True only when both extension objects exist and the editor is an ICellType that is the same
	/// instance as both the renderer and the formatter.
	/// </summary>
	public static bool IsCellTypeLinked(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
		WinNumberFormatExtendData numberFormat;
		if (!((cellStyle = (extendData as CellStyleInfo)) == null) && !((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) == null))
		{
			IEditor editor = cellStyle.Editor;
			// The object casts make these reference comparisons, so an equal but separate instance
			// does not count as linked.
			return editor is ICellType && (object)editor == cellStyle.Renderer && (object)editor == numberFormat.Formatter;
		}
		return false;
	}

	public static bool HasFormatter(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
		WinNumberFormatExtendData numberFormat;
		// Without a WinNumberFormatExtendData extension the style reports no formatter.
		if ((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) != null)
		{
			return numberFormat.Formatter != null;
		}
		return false;
	}

	/// <summary>
	/// Returns the note indicator color, or Color.Empty when there is no CellStyleInfo.
	/// </summary>
	public static Color GetExtendBackColor(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if ((cellStyle = (extendData as CellStyleInfo)) == null)
		{
			return Color.Empty;
		}
		return cellStyle.NoteIndicatorColor;
	}

	/// <summary>
	/// Returns the note indicator size, or Size.Empty when there is no CellStyleInfo.
	/// </summary>
	public static Size GetExtendSize(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if ((cellStyle = (extendData as CellStyleInfo)) == null)
		{
			return Size.Empty;
		}
		return cellStyle.NoteIndicatorSize;
	}

	/// <summary>
	/// Without CellStyleInfo the position defaults to TopLeft.
	/// </summary>
	public static NoteIndicatorPosition GetNotePosition(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if ((cellStyle = (extendData as CellStyleInfo)) == null)
		{
			return NoteIndicatorPosition.TopLeft;
		}
		return cellStyle.NoteIndicatorPosition;
	}

	/// <summary>
	/// Works on a copy of the style's border with cacheResult false, so this call never attaches
	/// cache data to the style.
	/// </summary>
	public static IBorder GetBorderFromStyle(ref GrapeCity.Spreadsheet.StyleFormat style, GrapeCity.Spreadsheet.Workbook workbook, bool complex = false)
	{
		GrapeCity.Spreadsheet.Border border = style.Border;
		return StyleBridge.GetBorder(ref border, workbook, complex, false);
	}

	/// <summary>
	/// Replaces the whole border with the converted IBorder.
	/// </summary>
	public static void SetBorder(ref GrapeCity.Spreadsheet.StyleFormat style, IBorder border)
	{
		style.Border = DifferentialFormatExtensions.ToBorder(border);
	}

	public static void ClearBorder(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		style.Border = GrapeCity.Spreadsheet.Border.Empty;
	}

	/// <summary>
	/// backColorFromFill is passed through unchanged to the fill conversion.
	/// </summary>
	public static Color GetBackColor(ref GrapeCity.Spreadsheet.StyleFormat style, GrapeCity.Spreadsheet.Workbook workbook, bool backColorFromFill = true)
	{
		GrapeCity.Spreadsheet.Fill fill = style.Fill;
		return GrapeCity.Spreadsheet.Win.SCStyleExtensions.GetBackColorFromFill(ref fill, workbook, backColorFromFill);
	}

	public static void SetBackColor(ref GrapeCity.Spreadsheet.StyleFormat style, Color backColor)
	{
		// The fill is rebuilt from the color alone, replacing any previous fill.
		style.Fill = backColor.GetFillFromBackColor();
	}

	public static void ClearFill(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		style.Fill = GrapeCity.Spreadsheet.Fill.Empty;
	}

	public static bool HasFontColor(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// Style Font must be non-empty first, then its Color attribute must be set.
		if (StyleBridge.HasFont(ref style))
		{
			return style.Font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Color);
		}
		return false;
	}

	public static Color GetFontColor(ref GrapeCity.Spreadsheet.StyleFormat style, GrapeCity.Spreadsheet.Workbook workbook)
	{
		GrapeCity.Spreadsheet.Font font = style.Font;
		// An unset font color reads as Color.Empty, not as the WindowText fallback below.
		if (!font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Color))
		{
			return Color.Empty;
		}
		// SystemColors.WindowText is the default handed to ToDrawingColor when the font color is
		// resolved against the workbook.
		return font.Color.ToDrawingColor(SystemColors.WindowText, workbook);
	}

	public static void SetFontColor(ref GrapeCity.Spreadsheet.StyleFormat style, Color foreColor)
	{
		GrapeCity.Spreadsheet.Font font = style.Font;
		// The font is rebuilt with the new color and assigned back into the style.
		style.Font = StyleUtils.CreateFontWithColor(ref font, foreColor.ToColorData());
	}

	public static void ClearFontColor(RalraNoWorkbook workbook, ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// Clearing is done by setting Color.Empty through SetFontColor.
		StyleBridge.SetFontColor(ref style, Color.Empty);
	}

	public static bool HasFont(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		return style.Font != GrapeCity.Spreadsheet.Font.Empty;
	}

	public static void SetFont(ref GrapeCity.Spreadsheet.StyleFormat style, System.Drawing.Font drawingFont)
	{
		// Keeps the style's current font color while the other font attributes come from the
		// drawing font.
		GrapeCity.Spreadsheet.Font font = drawingFont.ToSCFont(style.Font.Color);
		style.Font = font;
	}

	public static void ResetFont(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// Resets every font attribute except the color, which is carried into the new Font.
		GrapeCity.Spreadsheet.Font font = new GrapeCity.Spreadsheet.Font(style.Font.Color);
		style.Font = font;
	}

	public static bool IsLocked(ref GrapeCity.Spreadsheet.StyleFormat style, bool defaultValue)
	{
		return style.Protection.Locked;
	}

	public static void ResetProtection(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		// Only the Locked attribute is reset; other protection settings are untouched.
		style.Protection.Reset(GrapeCity.Spreadsheet.CellProtectionAttributes.Locked);
	}

	public static bool HasCellPadding(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if ((cellStyle = (extendData as CellStyleInfo)) != null)
		{
			// Padding counts as present only when a CellStyleInfo exists and its CellPadding is
			// non-null.
			return cellStyle.CellPadding != null;
		}
		return false;
	}

	public static CellPadding GetCellPadding(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		if ((cellStyle = (extendData as CellStyleInfo)) != null)
		{
			return cellStyle.CellPadding;
		}
		// Returns null when the style has no CellStyleInfo.
		return null;
	}

	public static void SetCellPadding(ref GrapeCity.Spreadsheet.StyleFormat style, CellPadding cellPadding)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		// A missing CellStyleInfo is created; an existing one is cloned, and the clone receives
		// the padding and is stored back.
		if ((cellStyle = (extendData as CellStyleInfo)) == null)
		{
			cellStyle = new CellStyleInfo();
		}
		else
		{
			cellStyle = cellStyle.CloneInternal() as CellStyleInfo;
		}
		cellStyle.CellPadding = cellPadding;
		StyleUtils.SetExtendData(ref style, cellStyle);
	}

	/// <summary>
	/// Copies or creates the number format extension, sets only its formatter and stores it through
	/// CorrectNumberFormat. Editor and renderer are left alone, so this does not create a linked
	/// cell type.
	/// </summary>
	public static void SetFormatter(ref GrapeCity.Spreadsheet.StyleFormat style, FarPoint.Win.Spread.CellType.IFormatter formatter)
	{
		ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
		WinNumberFormatExtendData numberFormat;
		if ((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) == null)
		{
			numberFormat = new WinNumberFormatExtendData();
		}
		else
		{
			numberFormat = numberFormat.CreateCopy();
		}
		numberFormat.Formatter = formatter;
		StyleUtils.CorrectNumberFormat(ref style, numberFormat);
	}

	/// <summary>
	/// Returns null when the style has no WinNumberFormatExtendData.
	/// </summary>
	public static FarPoint.Win.Spread.CellType.IFormatter GetFormatter(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
		WinNumberFormatExtendData numberFormat;
		if ((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) != null)
		{
			return numberFormat.Formatter;
		}
		return null;
	}

	/// <summary>
	/// The default renderer is substituted only when the Style legacy flag is clear. With that flag
	/// set, a style with no renderer yields null.
	/// </summary>
	public static FarPoint.Win.Spread.CellType.IRenderer GetRendererOrDefault(ref GrapeCity.Spreadsheet.StyleFormat style, LegacyBehaviors legacyBehaviors, FarPoint.Win.Spread.CellType.IRenderer defaultRenderer, FarPoint.Win.Spread.CellType.GeneralCellType generalCellType, bool e = false, bool f = false)
	{
		FarPoint.Win.Spread.CellType.IRenderer renderer = StyleBridge.GetRenderer(ref style);
		if (renderer == null && (legacyBehaviors & LegacyBehaviors.Style) == 0)
		{
			renderer = defaultRenderer;
		}
		return renderer;
	}

	/// <summary>
	/// Looks first at the CellStyleInfo renderer, then at the number format's CellType if it
	/// implements IRenderer.
	/// </summary>
	public static FarPoint.Win.Spread.CellType.IRenderer GetRenderer(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		FarPoint.Win.Spread.CellType.IRenderer cellTypeRenderer;
		if (!((cellStyle = (extendData as CellStyleInfo)) == null))
		{
			FarPoint.Win.Spread.CellType.IRenderer renderer = cellStyle.Renderer;
			if (renderer != null)
			{
				return renderer;
			}
		}
		FarPoint.Win.Spread.CellType.IRenderer numberFormatRenderer = style.NumberFormat.CellType as FarPoint.Win.Spread.CellType.IRenderer;
		if ((cellTypeRenderer = numberFormatRenderer) == null)
		{
			return null;
		}
		return cellTypeRenderer;
	}

	/// <summary>
	/// Follows the same order as GetRenderer: the CellStyleInfo editor first, then the number
	/// format's CellType if it implements IEditor.
	/// </summary>
	public static FarPoint.Win.Spread.CellType.IEditor GetEditor(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		FarPoint.Win.Spread.CellType.IEditor cellTypeEditor;
		if (!((cellStyle = (extendData as CellStyleInfo)) == null))
		{
			FarPoint.Win.Spread.CellType.IEditor editor = cellStyle.Editor;
			if (editor != null)
			{
				return cellStyle.Editor;
			}
		}
		FarPoint.Win.Spread.CellType.IEditor numberFormatEditor = style.NumberFormat.CellType as FarPoint.Win.Spread.CellType.IEditor;
		if ((cellTypeEditor = numberFormatEditor) == null)
		{
			return null;
		}
		return cellTypeEditor;
	}

	/// <summary>
	/// A linked editor takes precedence. Otherwise the number format's CellType is returned if it
	/// is an ICellType.
	/// </summary>
	public static ICellType GetCellType(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		if (StyleBridge.IsCellTypeLinked(ref style))
		{
			SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
			CellStyleInfo cellStyle = extendData as CellStyleInfo;
			ICellType cellType = cellStyle.Editor as ICellType;
			if (cellType != null)
			{
				return cellType;
			}
		}
		ICellType numberFormatCellType = style.NumberFormat.CellType as ICellType;
		if (numberFormatCellType == null)
		{
			return null;
		}
		return numberFormatCellType;
	}

	/// <summary>
	/// Does the same linked-instance test as IsCellTypeLinked, but on extension objects supplied by
	/// the caller. The formatter is reported whenever a number format extension exists, even when
	/// no linked cell type is found.
	/// </summary>
	public static ICellType ExtractCellType(SpreadWinExtendData extendData, ISpreadWinNumberFormatExtendData numberFormatExtendData, out IFormatter formatter)
	{
		CellStyleInfo cellStyle = extendData as CellStyleInfo;
		WinNumberFormatExtendData numberFormat = numberFormatExtendData as WinNumberFormatExtendData;
		if (numberFormat != null)
		{
			formatter = numberFormat.Formatter;
		}
		else
		{
			formatter = null;
		}
		if (cellStyle != null && numberFormat != null)
		{
			IEditor editor = cellStyle.Editor;
			if (editor is ICellType && (object)editor == cellStyle.Renderer && (object)editor == numberFormat.Formatter)
			{
				return editor as ICellType;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes editor, renderer and formatter like SetCellType(null). Unlike that branch, it keeps
	/// a number format that has no provider or code, and it leaves alignment untouched.
	/// </summary>
	public static void ClearCellType(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		// Any extension is cloned before the type test, so only a CellStyleInfo clone is changed
		// and stored.
		CellStyleInfo cellStyle = ((extendData != null) ? (extendData.CloneInternal() as CellStyleInfo) : null);
		if (!((cellStyle == null)))
		{
			cellStyle.Editor = null;
			cellStyle.Renderer = null;
			if (cellStyle.IsEmpty)
			{
				StyleUtils.SetExtendData(ref style, null);
			}
			else
			{
				StyleUtils.SetExtendData(ref style, cellStyle);
			}
		}
		ISpreadWinNumberFormatExtendData numberFormatExtendData = StyleUtils.GetNumberFormatExtendData(ref style);
		WinNumberFormatExtendData numberFormat;
		if (!((numberFormat = (numberFormatExtendData as WinNumberFormatExtendData)) == null))
		{
			numberFormat = numberFormat.CreateCopy();
			numberFormat.Formatter = null;
			StyleUtils.CorrectNumberFormat(ref style, numberFormat);
		}
	}

	/// <summary>
	/// Fills a grid Appearance from a style, creating one when the reference is null; the workbook
	/// must be an RalraNoWorkbook or the cast throws.
	/// </summary>
	internal static void ApplyToAppearance(ref GrapeCity.Spreadsheet.StyleFormat style, GrapeCity.Spreadsheet.Workbook workbook, ref Appearance appearance, bool backColorFromFill = true)
	{
		GrapeCity.Spreadsheet.Font font;
		if (appearance == null)
		{
			appearance = new Appearance();
		}
		appearance.OwnerView = ((RalraNoWorkbook)workbook).RootSpreadView;
		// The owner view's scale is divided by its zoom; for example, scale 2 at zoom 2 gives 1.
		// With no owner view the scale is 1.
		appearance.ScaleDimensionX = ((appearance.OwnerView != null) ? (appearance.OwnerView.ScaleDimensionX / appearance.OwnerView.ZoomFactor) : 1f);
		appearance.BackColor = StyleBridge.GetBackColor(ref style, workbook, backColorFromFill);
		appearance.ForeColor = StyleBridge.GetFontColor(ref style, workbook);
		font = style.Font;
		// A theme font is replaced by the theme's render font before binding, so the appearance
		// shows the resolved face.
		if (font.ThemeFont != 0)
		{
			workbook.Theme.GetRenderFont(workbook, ref font);
		}
		appearance.BindSpreadFont(workbook, font);
		// When binding produced no Font, only the style-related settings are applied, and only if
		// size, family or style attributes are set.
		if (appearance.Font == null)
		{
			font = style.Font;
			if (font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Size | GrapeCity.Spreadsheet.FontAttributes.Family | GrapeCity.Spreadsheet.FontAttributes.Style))
			{
				GrapeCity.Spreadsheet.Font styleFont = style.Font;
				appearance.FontStyleSettings = StyleBridge.ToSpreadFontStyle(ref styleFont);
			}
		}
		Appearance target = appearance;
		font = style.Font;
		// The font is marked dirty according to the AutoSize attribute.
		target.IsFontDirty = font.IsSet(GrapeCity.Spreadsheet.FontAttributes.AutoSize);
		// An empty alignment gives General and Bottom and leaves TextIndent as it was.
		if (style.Alignment.IsEmpty())
		{
			appearance.HorizontalAlignment = CellHorizontalAlignment.General;
			appearance.VerticalAlignment = CellVerticalAlignment.Bottom;
		}
		else
		{
			appearance.HorizontalAlignment = DifferentialFormatExtensions.ToCellHorizontalAlignment(style.Alignment.HAlignment);
			appearance.VerticalAlignment = DifferentialFormatExtensions.ToCellVerticalAlignment(style.Alignment.VAlignment);
			// The indent is multiplied by PixelsPerIndent only for flattened styles; for example,
			// indent 2 with 9 pixels per indent gives 18.
			appearance.TextIndent = style.Alignment.Indent * (workbook.Styles.IsFlattenStyles ? workbook.Styles.PixelsPerIndent : 1);
		}
		// Buttons and the row selector are always switched off, whatever the appearance held
		// before.
		appearance.DrawPrimaryButton = false;
		appearance.DrawSecondaryButton = false;
		appearance.RowSelector = RowSelectorState.None;
		SpreadWinExtendData extendData = StyleUtils.GetExtendData(ref style);
		CellStyleInfo cellStyle;
		// Lock flags, visual styles and padding are copied only when the style has a
		// CellStyleInfo.
		if (!((cellStyle = (extendData as CellStyleInfo)) == null))
		{
			appearance.LockBackColor = cellStyle.LockBackColor;
			appearance.LockForeColor = cellStyle.LockForeColor;
			appearance.LockFont = cellStyle.LockFont;
			appearance.VisualStyles = cellStyle.VisualStyles;
			appearance.CellPadding.CopyFrom(cellStyle.CellPadding, false);
		}
	}

	/// <summary>
	/// Copies only the properties marked as set on the StyleInfo, and does nothing for null. Font
	/// is applied after ForeColor, and SetFont keeps the style's current font color, so a fore
	/// color set in the same call survives.
	/// </summary>
	internal static void ApplyStyleInfo(ref GrapeCity.Spreadsheet.StyleFormat style, StyleInfo styleInfo)
	{
		if (styleInfo == null)
		{
			return;
		}
		if (styleInfo.IsBackColorSet())
		{
			StyleBridge.SetBackColor(ref style, styleInfo.BackColor);
		}
		if (styleInfo.IsForeColorSet())
		{
			StyleBridge.SetFontColor(ref style, styleInfo.ForeColor);
		}
		if (styleInfo.IsFontSet())
		{
			StyleBridge.SetFont(ref style, styleInfo.Font);
		}
		if (styleInfo.IsTextIndentSet())
		{
			StyleBridge.SetIndent(ref style, styleInfo.TextIndent);
		}
		if (styleInfo.IsBorderSet())
		{
			StyleBridge.SetBorder(ref style, styleInfo.Border);
		}
		if (styleInfo.IsHorizontalAlignmentSet())
		{
			StyleBridge.SetHorizontalAlignment(ref style, styleInfo.HorizontalAlignment);
		}
		if (styleInfo.IsVerticalAlignmentSet())
		{
			StyleBridge.SetVerticalAlignment(ref style, styleInfo.VerticalAlignment);
		}
	}

	/// <summary>
	/// Enhanced renderers receive row, column, sheet and location through the settings. A settings
	/// object that is passed in is overwritten in place rather than copied. Other renderers use the
	/// plain PaintCell, and settings are ignored.
	/// </summary>
	internal static void PaintCellWithSettings(this FarPoint.Win.Spread.CellType.IRenderer renderer, SheetView sheetView, PaintingLocation location, int row, int column, Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings = null)
	{
		IEnhancedRenderer enhancedRenderer = renderer as IEnhancedRenderer;
		if (enhancedRenderer != null)
		{
			if (settings == null)
			{
				settings = new ExtraRendererSettings(sheetView, location, row, column, null);
			}
			else
			{
				settings.SheetView = sheetView;
				settings.Location = location;
				settings.Row = row;
				settings.Column = column;
			}
			enhancedRenderer.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor, settings);
			return;
		}
		renderer.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
	}
}
