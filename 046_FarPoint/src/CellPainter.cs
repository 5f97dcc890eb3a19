using System;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Graphics = System.Drawing.Graphics;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SCBorder = GrapeCity.Spreadsheet.Border;
using SCFont = GrapeCity.Spreadsheet.Font;
using StyleFormat = GrapeCity.Spreadsheet.StyleFormat;
using Workbook = GrapeCity.Spreadsheet.Workbook;

/// <summary>
/// The grid's view of a worksheet style format: the parts the grid keeps in the format's extended
/// data (editor, renderer, IME, note indicator, padding, lock colours: StyleExtendData) and in its
/// number format (the grid formatter: NumberFormatExtendData), and the worksheet parts converted to
/// the grid's types (colours, fonts, alignment, borders, protection). Every change takes the format
/// by ref and stores a changed copy of shared data, never the shared instance itself. Also paints
/// a cell through its renderer.
/// </summary>
internal static class CellPainter
{
    #region extended data

    private static StyleExtendData GetExtendData(ref StyleFormat style)
    {
        return StyleUtils.GetExtendData(ref style) as StyleExtendData;
    }

    /// <summary>A changeable copy of the format's extended data (a new one when it has none).</summary>
    private static StyleExtendData CopyExtendData(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data == null ? new StyleExtendData() : (StyleExtendData)data.CloneInternal();
    }

    private static void StoreExtendData(ref StyleFormat style, StyleExtendData data)
    {
        StyleUtils.SetExtendData(ref style, data == null || data.IsEmpty ? null : data);
    }

    private static NumberFormatExtendData GetNumberFormatData(ref StyleFormat style)
    {
        return StyleUtils.GetNumberFormatExtendData(ref style) as NumberFormatExtendData;
    }

    /// <summary>Puts the number format data in the format's number format (null drops the number format).</summary>
    private static void StoreNumberFormatData(ref StyleFormat style, NumberFormatExtendData data)
    {
        style.NumberFormat = data == null ? null : new GrapeCity.Spreadsheet.NumberFormat(data.formatCode ?? string.Empty, data);
    }

    #endregion

    #region IME

    public static ImeSentenceMode GetImeSentenceMode(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null ? data.ImeSentenceMode : StyleExtendData.DefaultImeSentenceMode;
    }

    /// <summary>Without grid data the IME mode follows the parent control.</summary>
    public static System.Windows.Forms.ImeMode GetImeMode(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null ? data.ImeMode : System.Windows.Forms.ImeMode.Inherit;
    }

    #endregion

    #region font

    /// <summary>
    /// The grid font style of a worksheet font: weight and slant as one value, underline and
    /// strikeout when the font sets them.
    /// </summary>
    internal static SpreadFontStyle GetFontStyle(ref SCFont font)
    {
        RegularBoldItalicFontStyle fontStyle;
        if (font.Bold)
            fontStyle = font.Italic ? RegularBoldItalicFontStyle.BoldItalic : RegularBoldItalicFontStyle.Bold;
        else if (font.Italic)
            fontStyle = RegularBoldItalicFontStyle.Italic;
        else
            fontStyle = RegularBoldItalicFontStyle.NotSet;
        UnderlineFontStyle underline = UnderlineFontStyle.NotSet;
        if (font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Underline))
            underline = font.Underline != GrapeCity.Spreadsheet.UnderlineStyle.None ? UnderlineFontStyle.Underline : UnderlineFontStyle.None;
        StrikeoutFontStyle strikeout = StrikeoutFontStyle.NotSet;
        if (font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Strikethrough))
            strikeout = font.Strikethrough ? StrikeoutFontStyle.Strikeout : StrikeoutFontStyle.None;
        return new SpreadFontStyle(fontStyle, strikeout, underline);
    }

    public static bool HasFont(ref StyleFormat style)
    {
        return !style.Font.IsEmpty();
    }

    /// <summary>Sets the font; the font colour stays, a GDI font has none.</summary>
    public static void SetFont(ref StyleFormat style, Font drawingFont)
    {
        style.Font = SCStyleExtensions.ToSCFont(drawingFont, style.Font.Color);
    }

    /// <summary>Drops the font but keeps its colour.</summary>
    public static void ResetFont(ref StyleFormat style)
    {
        SCFont font = style.Font;
        if (font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Color))
        {
            SCFont colorOnly = SCFont.Empty;
            style.Font = StyleUtils.CreateFontWithColor(ref colorOnly, font.Color);
        }
        else
        {
            style.Font = SCFont.Empty;
        }
    }

    public static bool HasFontColor(ref StyleFormat style)
    {
        return HasFont(ref style) && style.Font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Color);
    }

    /// <summary>The font colour (empty when the format sets none).</summary>
    public static Color GetForeColor(ref StyleFormat style, Workbook workbook)
    {
        if (!style.Font.IsSet(GrapeCity.Spreadsheet.FontAttributes.Color))
            return Color.Empty;
        return SCStyleExtensions.ToDrawingColor(style.Font.Color, workbook);
    }

    public static void SetForeColor(ref StyleFormat style, Color foreColor)
    {
        SCFont font = style.Font;
        style.Font = StyleUtils.CreateFontWithColor(ref font, SCStyleExtensions.ToColorData(foreColor));
    }

    /// <summary>Clears the font colour (the workbook is not needed for it).</summary>
    public static void ResetFontColor(Workbook workbook, ref StyleFormat style)
    {
        SetForeColor(ref style, Color.Empty);
    }

    #endregion

    #region borders

    /// <summary>
    /// The grid border of a worksheet border. Sides of one line style and colour give a line
    /// border (double, thin to thick); anything else, a diagonal or <paramref name="complex"/>
    /// gives a complex border; no side gives null. <paramref name="cacheResult"/> is kept for the
    /// callers' sake (the worksheet border has no slot for a cached grid border).
    /// </summary>
    internal static IBorder ToComplexBorder(ref SCBorder border, Workbook workbook, bool complex = false, bool cacheResult = false)
    {
        bool hasLeft = border.Left.HasSetting();
        bool hasRight = border.Right.HasSetting();
        bool hasTop = border.Top.HasSetting();
        bool hasBottom = border.Bottom.HasSetting();
        bool hasDiagonal = border.Diagonal.HasSetting();
        if (!(hasLeft || hasRight || hasTop || hasBottom || hasDiagonal))
            return null;
        if (!complex && !hasDiagonal)
        {
            BorderLineInfo common;
            if (TryGetCommonLine(ref border, hasLeft, hasRight, hasTop, hasBottom, out common))
            {
                Color color = ToDrawingColor(common.Color, workbook);
                if (common.Style == GrapeCity.Spreadsheet.BorderLineStyle.Double)
                    return new DoubleLineBorder(color, hasLeft, hasTop, hasRight, hasBottom);
                if ((byte)common.Style < 3)
                    return new LineBorder(color, (byte)common.Style, hasLeft, hasTop, hasRight, hasBottom);
                if (common.Style == GrapeCity.Spreadsheet.BorderLineStyle.Thick)
                    return new LineBorder(color, 3, hasLeft, hasTop, hasRight, hasBottom);
            }
        }
        return CreateComplexBorder(ref border, workbook);
    }

    private struct BorderLineInfo
    {
        internal GrapeCity.Spreadsheet.BorderLineStyle Style;
        internal GrapeCity.Spreadsheet.Color Color;
    }

    /// <summary>Whether every set side has the line style and colour of the first set one.</summary>
    private static bool TryGetCommonLine(ref SCBorder border, bool left, bool right, bool top, bool bottom, out BorderLineInfo line)
    {
        line = default(BorderLineInfo);
        bool first = true;
        GrapeCity.Spreadsheet.BorderLine[] sides = { border.Left, border.Right, border.Top, border.Bottom };
        bool[] set = { left, right, top, bottom };
        for (int i = 0; i < 4; i++)
        {
            if (!set[i])
                continue;
            if (first)
            {
                line.Style = sides[i].Style;
                line.Color = sides[i].Color;
                first = false;
            }
            else if (sides[i].Style != line.Style || !sides[i].Color.Equals(line.Color))
            {
                return false;
            }
        }
        return !first;
    }

    /// <summary>A complex border of the worksheet border's sides; null when none of them draws.</summary>
    internal static ComplexBorder CreateComplexBorder(ref SCBorder border, Workbook workbook)
    {
        ComplexBorderSide left = ToComplexBorderSide(border.Left, workbook);
        ComplexBorderSide top = ToComplexBorderSide(border.Top, workbook);
        ComplexBorderSide right = ToComplexBorderSide(border.Right, workbook);
        ComplexBorderSide bottom = ToComplexBorderSide(border.Bottom, workbook);
        ComplexBorderSide diagonal = ToComplexBorderSide(border.Diagonal, workbook);
        if (left == null && top == null && right == null && bottom == null && diagonal == null)
            return null;
        return new ComplexBorder(left, top, right, bottom, diagonal, border.DiagonalUp, border.DiagonalDown);
    }

    private static ComplexBorderSide ToComplexBorderSide(GrapeCity.Spreadsheet.BorderLine line, Workbook workbook)
    {
        if (!line.HasSetting())
            return null;
        return new ComplexBorderSide(ToComplexBorderSideStyle(line.Style), ToDrawingColor(line.Color, workbook));
    }

    private static ComplexBorderSideStyle ToComplexBorderSideStyle(GrapeCity.Spreadsheet.BorderLineStyle style)
    {
        switch (style)
        {
            case GrapeCity.Spreadsheet.BorderLineStyle.Thin: return ComplexBorderSideStyle.ThinLine;
            case GrapeCity.Spreadsheet.BorderLineStyle.Medium: return ComplexBorderSideStyle.MediumLine;
            case GrapeCity.Spreadsheet.BorderLineStyle.Dashed: return ComplexBorderSideStyle.Dashed;
            case GrapeCity.Spreadsheet.BorderLineStyle.Dotted: return ComplexBorderSideStyle.Dotted;
            case GrapeCity.Spreadsheet.BorderLineStyle.Thick: return ComplexBorderSideStyle.ThickLine;
            case GrapeCity.Spreadsheet.BorderLineStyle.Double: return ComplexBorderSideStyle.DoubleLine;
            case GrapeCity.Spreadsheet.BorderLineStyle.Hair: return ComplexBorderSideStyle.HairLine;
            case GrapeCity.Spreadsheet.BorderLineStyle.MediumDashed: return ComplexBorderSideStyle.MediumDashed;
            case GrapeCity.Spreadsheet.BorderLineStyle.DashDot: return ComplexBorderSideStyle.DashDot;
            case GrapeCity.Spreadsheet.BorderLineStyle.MediumDashDot: return ComplexBorderSideStyle.MediumDashDot;
            case GrapeCity.Spreadsheet.BorderLineStyle.DashDotDot: return ComplexBorderSideStyle.DashDotDot;
            case GrapeCity.Spreadsheet.BorderLineStyle.MediumDashDotDot: return ComplexBorderSideStyle.MediumDashDotDot;
            case GrapeCity.Spreadsheet.BorderLineStyle.SlantedDashDot: return ComplexBorderSideStyle.SlantedDashDot;
            default: return ComplexBorderSideStyle.None;
        }
    }

    /// <summary>The grid border of the format (null when it has none); never changes the format.</summary>
    public static IBorder GetBorder(ref StyleFormat style, Workbook workbook, bool complex = false)
    {
        SCBorder border = style.Border;
        return ToComplexBorder(ref border, workbook, complex, false);
    }

    public static void SetBorder(ref StyleFormat style, IBorder border)
    {
        style.Border = DifferentialFormatExtensions.ToBorder(border);
    }

    public static void ResetBorder(ref StyleFormat style)
    {
        style.Border = SCBorder.Empty;
    }

    #endregion

    #region alignment

    public static bool HasHorizontalAlignment(ref StyleFormat style)
    {
        return style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment);
    }

    /// <summary>The horizontal alignment (General when the format sets none).</summary>
    public static CellHorizontalAlignment GetHorizontalAlignment(ref StyleFormat style)
    {
        if (style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment))
            return AlignmentHelper.ToCellHorizontalAlignment(style.Alignment.HAlignment);
        return CellHorizontalAlignment.General;
    }

    public static void SetHorizontalAlignment(ref StyleFormat style, CellHorizontalAlignment alignment)
    {
        style.Alignment.HAlignment = AlignmentHelper.ToSCHorizontalAlignment(alignment);
    }

    public static void ResetHorizontalAlignment(ref StyleFormat style)
    {
        style.Alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.HAlignment);
    }

    public static bool HasVerticalAlignment(ref StyleFormat style)
    {
        return style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.VAlignment);
    }

    /// <summary>The vertical alignment (General when the format sets none).</summary>
    public static CellVerticalAlignment GetVerticalAlignment(ref StyleFormat style)
    {
        if (style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.VAlignment))
            return AlignmentHelper.ToCellVerticalAlignment(style.Alignment.VAlignment);
        return CellVerticalAlignment.General;
    }

    public static void SetVerticalAlignment(ref StyleFormat style, CellVerticalAlignment alignment)
    {
        style.Alignment.VAlignment = AlignmentHelper.ToSCVerticalAlignment(alignment);
    }

    public static void ResetVerticalAlignment(ref StyleFormat style)
    {
        style.Alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.VAlignment);
    }

    public static int GetTextIndent(ref StyleFormat style)
    {
        return style.Alignment.IsSet(GrapeCity.Spreadsheet.AlignmentAttributes.Indent) ? style.Alignment.Indent : 0;
    }

    public static void SetTextIndent(ref StyleFormat style, int indent)
    {
        style.Alignment.Indent = indent;
    }

    public static void ResetTextIndent(ref StyleFormat style)
    {
        style.Alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.Indent);
    }

    /// <summary>
    /// The grid orientation of a worksheet text rotation: 0 horizontal, 90 up, 180 (-90) down,
    /// 255 stacked top-down; other angles are a custom rotation (91..180 count down from 0).
    /// </summary>
    internal static void ConvertTextRotation(int rotation, ref TextOrientation orientation, ref double angle)
    {
        switch (rotation)
        {
            case 0:
                orientation = TextOrientation.TextHorizontal;
                angle = 0;
                return;
            case 90:
                orientation = TextOrientation.TextVerticalFlipped;
                angle = 0;
                return;
            case 180:
            case -90:
                orientation = TextOrientation.TextVertical;
                angle = 0;
                return;
            case 255:
                orientation = TextOrientation.TextTopDown;
                angle = 0;
                return;
        }
        orientation = TextOrientation.TextRotateCustom;
        angle = rotation > 90 ? 90 - rotation : rotation;
    }

    #endregion

    #region fill

    /// <summary>The back colour (empty when the format has no fill); <paramref name="backColorFromFill"/>: a pattern fill gives its background colour, else its pattern colour.</summary>
    public static Color GetBackColor(ref StyleFormat style, Workbook workbook, bool backColorFromFill = true)
    {
        GrapeCity.Spreadsheet.Fill fill = style.Fill;
        if (fill.IsEmpty())
            return Color.Empty;
        GrapeCity.Spreadsheet.Color color = backColorFromFill ? fill.BackgroundColor : fill.PatternColor;
        return ToDrawingColor(color, workbook);
    }

    public static void SetBackColor(ref StyleFormat style, Color backColor)
    {
        style.Fill = SCStyleExtensions.GetFillFromBackColor(backColor);
    }

    public static void ResetBackColor(ref StyleFormat style)
    {
        style.Fill = GrapeCity.Spreadsheet.Fill.Empty;
    }

    #endregion

    #region protection

    /// <summary>Whether the format locks the cell (the worksheet default when it sets nothing); the flag is kept for the callers.</summary>
    public static bool IsLocked(ref StyleFormat style, bool flattenStyles)
    {
        return style.Protection.Locked;
    }

    public static void ResetLocked(ref StyleFormat style)
    {
        GrapeCity.Spreadsheet.CellProtection old = style.Protection;
        GrapeCity.Spreadsheet.CellProtection protection = GrapeCity.Spreadsheet.CellProtection.Empty;
        if (old.IsFormulaHiddenSet)
            protection.FormulaHidden = old.FormulaHidden;
        style.Protection = protection;
    }

    #endregion

    #region note indicator and padding

    /// <summary>The colour of the note indicator (empty without grid data).</summary>
    public static Color GetNoteIndicatorColor(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null ? data.NoteIndicatorColor : Color.Empty;
    }

    public static Size GetNoteIndicatorSize(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null ? data.NoteIndicatorSize : Size.Empty;
    }

    public static NoteIndicatorPosition GetNoteIndicatorPosition(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null ? data.NoteIndicatorPosition : NoteIndicatorPosition.TopLeft;
    }

    public static bool HasCellPadding(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null && data.CellPadding != null;
    }

    public static CellPadding GetCellPadding(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        return data != null ? data.CellPadding : null;
    }

    public static void SetCellPadding(ref StyleFormat style, CellPadding cellPadding)
    {
        StyleExtendData data = CopyExtendData(ref style);
        data.CellPadding = cellPadding;
        StyleUtils.SetExtendData(ref style, data);
    }

    #endregion

    #region cell type, editor, renderer, formatter

    /// <summary>
    /// Whether one grid cell type is the editor, the renderer and the formatter of the format
    /// (the same object for all three).
    /// </summary>
    public static bool IsCellTypeLinked(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        NumberFormatExtendData number = GetNumberFormatData(ref style);
        if (data == null || number == null)
            return false;
        IEditor editor = data.Editor;
        return editor is ICellType && editor == data.Renderer && editor == number.Formatter;
    }

    public static bool HasFormatter(ref StyleFormat style)
    {
        NumberFormatExtendData number = GetNumberFormatData(ref style);
        return number != null && number.Formatter != null;
    }

    /// <summary>
    /// Makes the cell type the editor, renderer and formatter of the format; null removes all three
    /// (and the alignment settings that only a cell type gives: wrapping and shrinking).
    /// </summary>
    public static void SetCellType(ref StyleFormat style, ICellType cellType)
    {
        if (cellType == null)
        {
            ResetCellType(ref style);
            style.Alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.WrapText);
            style.Alignment.Reset(GrapeCity.Spreadsheet.AlignmentAttributes.ShrinkToFit);
            return;
        }
        StyleExtendData data = CopyExtendData(ref style);
        data.Editor = cellType;
        data.Renderer = cellType;
        StyleUtils.SetExtendData(ref style, data);
        NumberFormatExtendData number = GetNumberFormatData(ref style);
        number = number == null ? new NumberFormatExtendData() : number.CreateCopy();
        number.Formatter = cellType;
        StoreNumberFormatData(ref style, number);
    }

    /// <summary>Removes editor, renderer and formatter; a number format left with nothing is dropped.</summary>
    public static void ResetCellType(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        if (data != null)
        {
            data = (StyleExtendData)data.CloneInternal();
            data.ResetEditor();
            data.ResetRenderer();
            StoreExtendData(ref style, data);
        }
        NumberFormatExtendData number = GetNumberFormatData(ref style);
        if (number != null)
        {
            number = number.CreateCopy();
            number.Formatter = null;
            StoreNumberFormatData(ref style, number.formatProvider == null && string.IsNullOrEmpty(number.formatCode) ? null : number);
        }
    }

    public static void SetFormatter(ref StyleFormat style, IFormatter formatter)
    {
        NumberFormatExtendData number = GetNumberFormatData(ref style);
        number = number == null ? new NumberFormatExtendData() : number.CreateCopy();
        number.Formatter = formatter;
        StoreNumberFormatData(ref style, number);
    }

    public static IFormatter GetFormatter(ref StyleFormat style)
    {
        NumberFormatExtendData number = GetNumberFormatData(ref style);
        return number != null ? number.Formatter : null;
    }

    /// <summary>The formatter of the format as a renderer (a universal cell type formats and paints).</summary>
    public static IRenderer GetRendererForFormat(ref StyleFormat style)
    {
        return GetFormatter(ref style) as IRenderer;
    }

    /// <summary>The renderer of the format: the grid data's, else the cell type of its number format.</summary>
    public static IRenderer GetRenderer(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        if (data != null && data.Renderer != null)
            return data.Renderer;
        GrapeCity.Spreadsheet.NumberFormat numberFormat = style.NumberFormat;
        return numberFormat == null ? null : numberFormat.CellType as IRenderer ?? (numberFormat.CellType as NumberFormatExtendData)?.Formatter as IRenderer;
    }

    /// <summary>
    /// The renderer to paint with: the format's, else (unless the legacy style behaviour is on)
    /// the skin's default renderer.
    /// </summary>
    public static IRenderer ResolveRenderer(ref StyleFormat style, LegacyBehaviors legacyBehaviors, IRenderer defaultRenderer, ICellType defaultCellType, bool printing = false, bool forEditing = false)
    {
        IRenderer renderer = GetRenderer(ref style);
        if (renderer == null && (legacyBehaviors & LegacyBehaviors.Style) == 0)
            renderer = defaultRenderer;
        return renderer;
    }

    /// <summary>The editor of the format: the grid data's, else the cell type of its number format.</summary>
    public static IEditor GetEditor(ref StyleFormat style)
    {
        StyleExtendData data = GetExtendData(ref style);
        if (data != null && data.Editor != null)
            return data.Editor;
        GrapeCity.Spreadsheet.NumberFormat numberFormat = style.NumberFormat;
        return numberFormat == null ? null : numberFormat.CellType as IEditor ?? (numberFormat.CellType as NumberFormatExtendData)?.Formatter as IEditor;
    }

    /// <summary>The cell type: the linked one (editor = renderer = formatter), else the number format's.</summary>
    public static ICellType GetCellType(ref StyleFormat style)
    {
        if (IsCellTypeLinked(ref style))
        {
            ICellType linked = GetExtendData(ref style).Editor as ICellType;
            if (linked != null)
                return linked;
        }
        GrapeCity.Spreadsheet.NumberFormat numberFormat = style.NumberFormat;
        return numberFormat == null ? null : numberFormat.CellType as ICellType;
    }

    /// <summary>The linked cell type of raw style parts; the formatter is given out even without one.</summary>
    public static ICellType GetCellType(SpreadWinExtendData extendData, ISpreadWinNumberFormatExtendData numberFormatExtendData, out IFormatter formatter)
    {
        StyleExtendData data = extendData as StyleExtendData;
        NumberFormatExtendData number = numberFormatExtendData as NumberFormatExtendData;
        formatter = number != null ? number.Formatter : null;
        if (data != null && number != null)
        {
            IEditor editor = data.Editor;
            if (editor is ICellType && editor == data.Renderer && editor == number.Formatter)
                return (ICellType)editor;
        }
        return null;
    }

    #endregion

    #region appearance

    /// <summary>
    /// Fills an appearance from the format (a new one when null): colours, font, alignment and
    /// indent, the grid's lock colours, visual styles and padding. Buttons and row selector state
    /// are cleared, a format has none.
    /// </summary>
    internal static void ApplyAppearance(ref StyleFormat style, Workbook workbook, ref Appearance appearance, bool backColorFromFill = true)
    {
        if (appearance == null)
            appearance = new Appearance();
        SpreadWorkbookImpl book = workbook as SpreadWorkbookImpl;
        appearance.OwnerView = book != null ? book.RootSpreadView : null;
        appearance.ScaleDimensionX = appearance.OwnerView != null ? appearance.OwnerView.ScaleDimensionX / appearance.OwnerView.ZoomFactor : 1f;
        appearance.BackColor = GetBackColor(ref style, workbook, backColorFromFill);
        appearance.ForeColor = GetForeColor(ref style, workbook);
        SCFont font = style.Font;
        SpreadWorkbook spreadBook = workbook as SpreadWorkbook;
        if (!StyleUtils.IsEmptyFont(ref font, true) && spreadBook != null)
            appearance.Font = spreadBook.ToDrawingFont(font);
        if (style.Alignment.IsEmpty())
        {
            appearance.HorizontalAlignment = CellHorizontalAlignment.General;
            // An empty alignment draws at the bottom, as worksheets do.
            appearance.VerticalAlignment = CellVerticalAlignment.Bottom;
        }
        else
        {
            appearance.HorizontalAlignment = GetHorizontalAlignment(ref style);
            appearance.VerticalAlignment = GetVerticalAlignment(ref style);
            appearance.TextIndent = style.Alignment.Indent * (workbook != null && workbook.Styles.IsFlattenStyles ? workbook.Styles.PixelsPerIndent : 1);
        }
        appearance.DrawPrimaryButton = false;
        appearance.DrawSecondaryButton = false;
        appearance.RowSelector = RowSelectorState.None;
        StyleExtendData data = GetExtendData(ref style);
        if (data != null)
        {
            appearance.LockBackColor = data.LockBackColor;
            appearance.LockForeColor = data.LockForeColor;
            appearance.LockFont = data.LockFont;
            appearance.VisualStyles = data.VisualStyles;
            if (data.CellPadding != null)
                appearance.CellPadding.CopyFrom(data.CellPadding, false);
        }
    }

    /// <summary>Copies what the style sets (colours, font, indent, border, alignment) into the format.</summary>
    internal static void MergeStyle(ref StyleFormat style, StyleInfo styleInfo)
    {
        if (styleInfo == null)
            return;
        if (styleInfo.IsBackColorSet())
            SetBackColor(ref style, styleInfo.BackColor);
        if (styleInfo.IsForeColorSet())
            SetForeColor(ref style, styleInfo.ForeColor);
        if (styleInfo.IsFontSet())
            SetFont(ref style, styleInfo.Font);
        if (styleInfo.IsTextIndentSet())
            SetTextIndent(ref style, styleInfo.TextIndent);
        if (styleInfo.IsBorderSet())
            SetBorder(ref style, styleInfo.Border);
        if (styleInfo.IsHorizontalAlignmentSet())
            SetHorizontalAlignment(ref style, styleInfo.HorizontalAlignment);
        if (styleInfo.IsVerticalAlignmentSet())
            SetVerticalAlignment(ref style, styleInfo.VerticalAlignment);
    }

    #endregion

    #region painting

    /// <summary>
    /// Paints a cell through its renderer; an enhanced renderer also gets where the cell is (in
    /// the given settings, reused and overwritten, or new ones).
    /// </summary>
    internal static void PaintCell(IRenderer renderer, SheetView sheetView, PaintingLocation location, int row, int column, Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, ExtraRendererSettings settings = null)
    {
        if (renderer == null)
            return;
        IEnhancedRenderer enhanced = renderer as IEnhancedRenderer;
        if (enhanced != null)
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
            enhanced.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor, settings);
            return;
        }
        renderer.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
    }

    #endregion

    private static Color ToDrawingColor(GrapeCity.Spreadsheet.Color color, Workbook workbook)
    {
        return SCStyleExtensions.ToDrawingColor(color, workbook);
    }
}
