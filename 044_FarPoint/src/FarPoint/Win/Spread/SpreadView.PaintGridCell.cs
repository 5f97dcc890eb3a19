/*
 * Paints one grid cell of the sheet view in a single pass. It first folds any group-footer styling
 * into the conditional-format result, then lets ApplySelectionAppearance work out border widths
 * and the content rectangle. The cell body is painted as a group bar item, through a universal
 * cell type via PaintCell2, or through a classic renderer via StyleBridge.PaintCellWithSettings,
 * with a function visualizer taking over when it hides the value. Sparklines, the error indicator,
 * grid lines, border fills and borders, the note indicator, filter button and focus rectangle
 * follow. The Graphics clip, the shared Appearance and the CellPaintingContext are changed along
 * the way, and most clip and zoom changes are restored right after the call that needed them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// The result argument is passed by ref because this method writes into result.Format: it
        /// composites footer styles into it, stores padding in it and lets ApplyOverflow and
        /// TryGetFormulaDisplay adjust it. Later reads in the same call, such as the fill used for
        /// borders, therefore see those changes. cellX, cellY, cellWidth and cellHeight describe
        /// the whole cell. contentX and its siblings are derived from them and are shrunk step by
        /// step below.
        /// </summary>
        private void PaintCell3(bool isFilterBarCell, CellPaintingContext context, int rowViewport, int columnViewport, GridLayout layout, SheetSegment rowSegment, AxisBand columnBand, CellSpan span, SheetView sheet, bool rightToLeft, RalraNo spread, bool isActivePane, bool isSelectionVisible, int rowPane, int columnPane, AxisBandList rowBands, int firstColumn, VisualStyles visualStyles, float zoomFactor, AxisBandList columnBands, bool useSpan, int activeColumn, int activeRow, Appearance appearance, ref GrapeCity.Spreadsheet.CfExecutedResult result, int focusLeft, int focusTop, int focusRight, int focusBottom, bool isActiveCell, int row, int column, int cellX, int cellY, int cellWidth, int cellHeight, GridLine horizontalGridLine, GridLine verticalGridLine, OperationMode operationMode, bool isProtected, ISheetSelectionModel selectionModel, SelectionStyles selectionStyle, int leftOffset, int rightOffset, int topOffset, int bottomOffset, int leftExtent, int rightExtent, int topExtent, object value, int modelRow, int modelColumn, bool suppressSelection, ExtraRendererSettings extraSettings, IBorder border, bool drawNoteIndicator, bool paintErrorIndicator, bool isPrinting, bool printSelection, bool useDefaultCellType, Dictionary<CellSpan, Bitmap[]> bitmapCache, bool clipToBounds, Rectangle clipBounds, bool paintBackground, bool paintForeground, Rectangle clipRectangle)
        {
            // The context carries the model row and column. The group checks, renderers and note
            // calls below receive row and column instead, so the two pairs must not be swapped.
            context.Row = modelRow;
            context.Column = modelColumn;
            Graphics graphics = context.Graphics;
            // Printing uses a scale of 1, so the control's screen scale factor never enlarges
            // print output. The value feeds appearance.ScaleDimensionX and later divides
            // zoomFactor for function visualizers.
            float scale = isPrinting ? 1f : this.spreadControl.ScaleFactor;
            bool isSelected = false;
            bool isGroupFooter = false;
            StyleInfo footerStyle = null;

            // For a group footer row, the footer's group border replaces the border argument. The
            // column's footer style is then composited onto result.Format, and if that style sets
            // its own border, it wins over the group footer border.
            IGroupFooterSupport footerSupport = sheet.Models.Data as IGroupFooterSupport;
            if (footerSupport != null && footerSupport.IsGroupFooter(row))
            {
                isGroupFooter = true;
                GroupFooter footer = footerSupport.GetGroupFooter(row);
                GroupInfo footerInfo = GetGroupInfo(footer.Group, sheet);
                footerStyle = footer.StyleManager.GetColumnStyle(column);
                border = footerInfo.FooterBorder;
                if (footerStyle != null)
                {
                    // The footer StyleInfo is converted to a StyleFormat and composited into
                    // result.Format. This has to happen before ApplySelectionAppearance reads the
                    // border from the format.
                    GrapeCity.Spreadsheet.StyleFormat footerFormat = sheet.Worksheet.p_f.ConvertToStyleFormatFromStyleInfo(footerStyle);
                    GrapeCity.Spreadsheet.Styles.Composite(ref result.Format, ref footerFormat);
                    if (footerStyle.IsBorderSet())
                    {
                        border = footerStyle.Border;
                    }
                }
            }

            // The style model is in use only when the Style legacy flag is clear. It decides how
            // IsLocked reads the format and whether a conditional-format render style is fetched
            // before classic painting.
            bool useStyleModel = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool skipCell = false;
            int leftBorder = 0;
            int rightBorder = 0;
            int topBorder = 0;
            int bottomBorder = 0;
            // The content rectangle starts as the whole cell. ApplySelectionAppearance then moves
            // and shrinks it by ref, and also fills in the four border widths, isSelected and
            // skipCell.
            int contentX = cellX;
            int contentY = cellY;
            int contentWidth = cellWidth;
            int contentHeight = cellHeight;
            // The border passed here is read from result.Format after the footer composite. The
            // border widths it returns drive the border fill and print bounds further down.
            ApplySelectionAppearance(spread, isFilterBarCell, ref isSelected, ref leftBorder, ref rightBorder, StyleBridge.GetBorderFromStyle(ref result.Format, Owner.Workbook, false), rightToLeft, ref topBorder, ref bottomBorder, cellX, cellY, cellWidth, cellHeight, leftOffset, rightOffset, topOffset, bottomOffset, leftExtent, rightExtent, topExtent, ref contentX, ref contentY, ref contentWidth, ref contentHeight, ref skipCell, sheet, columnBand, rowSegment, span, selectionModel, operationMode, row, column, activeRow, activeColumn, appearance, rowViewport, columnViewport, rowPane, columnPane, isPrinting, printSelection);

            IGroupSupport groupSupport = sheet.Models.Data as IGroupSupport;
            IGroupFooterSupport groupFooterSupport = sheet.Models.Data as IGroupFooterSupport;
            // Group rows are painted as a group bar instead of a normal cell. Both group
            // interfaces come from the same data model, so either may be null when the model does
            // not support grouping.
            bool isGroupRow = groupSupport != null && groupSupport.IsGroup(row);

            int rowIndex = rowSegment.Index;
            int columnIndex = columnBand.Index;
            string errorText = null;
            Rectangle errorIconBounds = Rectangle.Empty;
            // Worked example: with enhanced borders on, a span whose Kind is not 2,
            // paintBackground true and paintForeground false, enhancedSpan and spanBackground are
            // true and spanForeground is false. PaintCell2 then gets Rectangle.Empty for content
            // and paints only the background.
            bool enhancedBorders = this.spreadControl.UsesEnhancedBorderCollapse();
            bool paintedFromSpan = false;
            bool isOverflowSpan = span != null && span.Kind == 2;
            bool isOtherSpan = span != null && !(span.Kind == 2);
            bool enhancedSpan = enhancedBorders & isOtherSpan;
            bool spanBackground = paintBackground & enhancedSpan;
            bool spanForeground = paintForeground & enhancedSpan;
            // The renderer comes from the format, with the active skin's renderer used when the
            // format has none. Only renderers that implement IUniversalCellType take the
            // PaintCell2 paths below.
            IRenderer renderer = StyleBridge.GetRenderer(ref result.Format);
            if (renderer == null)
            {
                renderer = spread.ActiveSkin.Renderer;
            }
            IUniversalCellType universalCellType = renderer as IUniversalCellType;
            bool isUniversal = universalCellType != null;

            // When ShouldDrawCell refuses, the body, visualizer and error-icon steps are skipped.
            // Sparklines, grid lines, borders, the note indicator and the focus rectangle after
            // this block still run.
            if (ShouldDrawCell(isFilterBarCell, skipCell, row, column, columnBand, rowSegment, span, contentWidth, contentHeight))
            {
                ICellType cellType = StyleBridge.GetCellType(ref result.Format);
                Image resolvedImage = null;
                bool disposeImage = false;
                if (isGroupRow)
                {
                    // For the first column, the group bar is painted one pixel taller.
                    if (column == 0)
                    {
                        contentHeight++;
                    }
                    FarPoint.Win.Spread.Model.Group group = groupSupport.GetGroup(row);
                    // The shared column-header renderer's TextAlign is switched for the group bar.
                    // The finally block puts the saved value back even if painting throws.
                    ButtonTextAlign savedTextAlign = columnHeaderRenderer.TextAlign;
                    try
                    {
                        // A non-empty clipRectangle narrows the clip only around
                        // PaintGroupBarItem. The previous Region is restored afterwards.
                        bool clipGroup = clipRectangle != Rectangle.Empty;
                        Region groupClip = null;
                        if (clipGroup)
                        {
                            groupClip = graphics.Clip;
                            graphics.IntersectClip(clipRectangle);
                        }
                        columnHeaderRenderer.TextAlign = ButtonTextAlign.TextRightPicture;
                        PaintGroupBarItem(null, graphics, contentX, contentY, contentWidth, contentHeight, appearance, group, value, zoomFactor, sheet, false, isPrinting);
                        if (clipGroup)
                        {
                            graphics.Clip = groupClip;
                        }
                    }
                    finally
                    {
                        columnHeaderRenderer.TextAlign = savedTextAlign;
                    }
                }
                else
                {
                    // Indent stripes for nested groups are drawn only in the first visible column
                    // of ordinary (non-footer) rows of a grouping model.
                    if (!isGroupFooter && groupSupport != null && column == firstColumn)
                    {
                        // The loop checks rows 0 and 1 and stops at 2, so depth > 1 means both of
                        // the first two rows are groups.
                        int depth = 0;
                        while (groupSupport.IsGroup(depth) && depth < 2)
                        {
                            depth++;
                        }
                        if (depth > 1)
                        {
                            // The loop walks the leading run of group rows. Each group whose first
                            // item is itself a Group adds one indent stripe and takes that much
                            // width from the content area.
                            for (int groupRow = 0; groupSupport.IsGroup(groupRow) && groupRow < sheet.RowCount; groupRow++)
                            {
                                FarPoint.Win.Spread.Model.Group outerGroup = groupSupport.GetGroup(groupRow);
                                if (outerGroup.Rows[0] is FarPoint.Win.Spread.Model.Group)
                                {
                                    GroupInfo groupInfo = GetGroupInfo(outerGroup, sheet);
                                    int indent = groupInfo.Indent;
                                    Brush indentBrush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(groupInfo.IndentColor) : groupInfo.IndentColor);
                                    Rectangle indentBounds;
                                    // Worked example for left-to-right: with indent 10, contentX
                                    // 100 and contentWidth 80, the stripe covers x 100 to 110,
                                    // contentX becomes 110 and the width becomes 70. In
                                    // right-to-left the stripe sits at the right edge and only the
                                    // width shrinks.
                                    if (IsLeftToRight())
                                    {
                                        indentBounds = new Rectangle(contentX, contentY, indent, contentHeight + 1);
                                        contentX += indent;
                                    }
                                    else
                                    {
                                        indentBounds = new Rectangle(contentX + contentWidth - indent, contentY, indent, contentHeight + 1);
                                    }
                                    // The stripe is trimmed to the current clip so that nothing
                                    // outside it is filled. The brush is created and disposed on
                                    // each pass of the loop.
                                    indentBounds.Intersect(Rectangle.Round(graphics.ClipBounds));
                                    if (!indentBounds.IsEmpty)
                                    {
                                        graphics.FillRectangle(indentBrush, indentBounds);
                                    }
                                    indentBrush.Dispose();
                                    contentWidth -= indent;
                                }
                            }
                        }
                    }

                    // Intersecting with clipBounds can give an empty rectangle when they do not
                    // overlap. The zero width then makes the contentWidth > 0 check below skip
                    // painting.
                    if (clipToBounds)
                    {
                        Rectangle clipped = new Rectangle(contentX, contentY, contentWidth, contentHeight);
                        clipped.Intersect(clipBounds);
                        contentX = clipped.X;
                        contentY = clipped.Y;
                        contentWidth = clipped.Width;
                        contentHeight = clipped.Height;
                    }

                    Rectangle contentBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
                    Rectangle backgroundBounds;
                    // With enhanced borders, the background covers the whole column band and row
                    // segment, grown by one pixel upward and sideways, so it also covers the
                    // shared grid line. Worked example (left-to-right): band Start 50 and Size 60
                    // with segment Origin 20 and Size 18 gives (49, 19, 61, 19). A zero-width band
                    // gives an empty background.
                    if (enhancedBorders)
                    {
                        int bandWidth = columnBand.Size;
                        if (bandWidth == 0)
                        {
                            backgroundBounds = Rectangle.Empty;
                        }
                        else if (rightToLeft)
                        {
                            // In right-to-left the x origin stays at the band start, and the extra
                            // pixel of width extends the rectangle to the right.
                            backgroundBounds = new Rectangle(columnBand.Start, rowSegment.Origin - 1, bandWidth + 1, rowSegment.Size + 1);
                        }
                        else
                        {
                            backgroundBounds = new Rectangle(columnBand.Start - 1, rowSegment.Origin - 1, bandWidth + 1, rowSegment.Size + 1);
                        }
                    }
                    else
                    {
                        backgroundBounds = contentBounds;
                    }

                    if (isFilterBarCell)
                    {
                        // A filter bar cell is drawn hot only while filter-bar selection and the
                        // mouse are active and the cursor, in client coordinates, lies inside the
                        // background bounds. Its right-to-left setting comes from the control
                        // rather than from the rightToLeft argument.
                        bool isHot = IsFilterBarSelecting && IsMouseActive && backgroundBounds.Contains(spread.PointToClient(System.Windows.Forms.Control.MousePosition));
                        appearance.MouseOver = isHot;
                        appearance.ShowActive = isHot;
                        appearance.RightToLeft = spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                    }
                    else
                    {
                        appearance.RightToLeft = rightToLeft;
                    }

                    // paintBounds keeps the content rectangle as it stands here. Classic renderers
                    // and function visualizers paint into it.
                    Rectangle paintBounds = new Rectangle(contentX, contentY, contentWidth, contentHeight);
                    if (isGroupFooter)
                    {
                        // The footer's group appearance is applied first and the column footer
                        // style second. If neither supplies a font, the font that was in place
                        // before is put back.
                        Font savedFont = appearance.Font;
                        GroupFooter groupFooter = groupFooterSupport.GetGroupFooter(row);
                        GroupInfo footerGroupInfo = GetGroupInfo(groupFooter.Group, sheet);
                        footerGroupInfo.GetFooterAppearance(appearance);
                        if (footerStyle != null)
                        {
                            ApplyStyleInfo(appearance, footerStyle);
                        }
                        if (appearance.Font == null)
                        {
                            appearance.Font = savedFont;
                        }
                    }

                    // padding is the Appearance's own CellPadding object, so the changes below
                    // persist in the appearance. When the format has no padding, a new one is
                    // stored so that CopyFrom always has a target.
                    CellPadding padding = appearance.CellPadding;
                    CellPadding formatPadding = StyleBridge.GetCellPadding(ref result.Format);
                    if (formatPadding == null)
                    {
                        formatPadding = new CellPadding();
                        StyleBridge.SetCellPadding(ref result.Format, formatPadding);
                    }
                    // In right-to-left the left and right padding are swapped. For example, Left 2
                    // and Right 5 become Left 5 and Right 2, and the result is copied into the
                    // format.
                    if (appearance.RightToLeft)
                    {
                        int leftPadding = padding.Left;
                        padding.Left = padding.Right;
                        padding.Right = leftPadding;
                        formatPadding.CopyFrom(padding, true);
                    }

                    // The default cell type path runs only when useDefaultCellType is set, the
                    // renderer is universal and the Style legacy flag is clear. An image value
                    // switches the renderer to imageCellType. Otherwise the lazily created
                    // GeneralCellType is used with text rotation applied.
                    if (useDefaultCellType & isUniversal && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                    {
                        resolvedImage = value != null ? ResolveImage(ref this.imageCellType, ref value, out disposeImage) : null;
                        if (resolvedImage != null)
                        {
                            renderer = this.imageCellType;
                        }
                        else
                        {
                            if (DefaultCellType == null)
                            {
                                DefaultCellType = new GeneralCellType();
                            }
                            renderer = ApplyTextRotation(DefaultCellType, ref result.Format);
                            // Alignment is resolved from the raw value before FormatCellValue
                            // replaces the value with its formatted form, so that resolution still
                            // sees the original value.
                            if (value != null)
                            {
                                appearance.HorizontalAlignment = ResolveHorizontalAlignment(appearance, value, ref result.Format);
                                value = FormatCellValue(value, ref result.Format, sheet.Worksheet);
                            }
                        }
                    }

                    // When the renderer can overflow, padding is zeroed on the side the text
                    // spills toward. Left and General zero the right padding in left-to-right and
                    // the left padding in right-to-left. Center zeroes both sides. Right zeroes
                    // the left padding in left-to-right and the right padding in right-to-left.
                    if (spread.AllowCellOverflow)
                    {
                        if (isUniversal ? universalCellType.CanOverflow(context) : renderer != null && renderer.CanOverflow())
                        {
                            appearance.isWorkbookBound = spread.AllowCellOverflow;
                            CellHorizontalAlignment horizontalAlignment = DifferentialFormatExtensions.ToCellHorizontalAlignment(result.Format.Alignment.HAlignment);
                            if (horizontalAlignment == CellHorizontalAlignment.Left || horizontalAlignment == CellHorizontalAlignment.General)
                            {
                                if (appearance.RightToLeft)
                                {
                                    padding.Left = 0;
                                }
                                else
                                {
                                    padding.Right = 0;
                                }
                            }
                            else if (horizontalAlignment == CellHorizontalAlignment.Center)
                            {
                                padding.Left = 0;
                                padding.Right = 0;
                            }
                            else if (horizontalAlignment == CellHorizontalAlignment.Right)
                            {
                                if (appearance.RightToLeft)
                                {
                                    padding.Right = 0;
                                }
                                else
                                {
                                    padding.Left = 0;
                                }
                            }
                        }
                    }
                    // The padding is copied into the format on every path, so the format matches
                    // the possibly swapped or zeroed appearance padding.
                    formatPadding.CopyFrom(padding, true);

                    // In group footer rows, a cell type that supports parse formats gets
                    // SetParseFormat called with zeros, an empty string and null.
                    if (isGroupFooter && cellType is IParseFormatSupport)
                    {
                        ((IParseFormatSupport)cellType).SetParseFormat(0, 0, string.Empty, null);
                    }

                    // A content area with zero or negative size, for example after the indent or
                    // clipBounds trimming above, skips every body paint and the visualizer.
                    if (contentWidth > 0 && contentHeight > 0)
                    {
                        GrapeCity.Spreadsheet.Workbook workbook = Owner.Workbook;
                        GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                        bool displayFormulas = worksheet.View.DisplayFormulas;
                        GrapeCity.CalcEngine.IFunctionVisualizer visualizer;
                        // While formulas are displayed, the only visualizer used is the image
                        // visualizer, and only for a LocalImage value in a cell with no
                        // expression. Everything else shows as plain or formula text.
                        if (displayFormulas)
                        {
                            if (value is GrapeCity.CalcEngine.LocalImage)
                            {
                                bool isArrayFormula;
                                GrapeCity.CalcEngine.Expression expression = worksheet.GetExpression2(modelRow, modelColumn, out isArrayFormula);
                                visualizer = expression == null ? FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible : null;
                            }
                            else
                            {
                                visualizer = null;
                            }
                        }
                        else
                        {
                            // Otherwise the visualizer comes from the conditional-format result,
                            // and a CellImage value falls back to the Excel-compatible image
                            // visualizer.
                            visualizer = result.FunctionVisualizer;
                            if (visualizer == null && value is GrapeCity.CalcEngine.CellImage)
                            {
                                visualizer = FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible;
                            }
                        }
                        // hideCell is true only for a visual visualizer that reports the value
                        // should not be shown. In that case the normal body paint is skipped and
                        // the visualizer paints at the end of this block.
                        bool notVisual = visualizer == null || !visualizer.IsVisual;
                        bool hideCell = !notVisual && !visualizer.IsShowCell(value);

                        // Because hideCell already requires a visual visualizer, this condition is
                        // the same as !hideCell.
                        if (notVisual || !hideCell)
                        {
                            // This branch handles a visibly selected cell whose selection style is
                            // SelectionRenderer or None. Here the cell itself is painted as
                            // unselected: IsSelected is false and the classic renderer receives
                            // false. The & and && mix means all terms must hold.
                            if ((paintBackground || universalCellType != null || universalCellType == null && span != null && span.Kind == 2) & isSelectionVisible & isSelected && !suppressSelection
                                && (selectionStyle == SelectionStyles.SelectionRenderer || selectionStyle == SelectionStyles.None))
                            {
                                if (renderer != null)
                                {
                                    // When the view's ScaleDimensionX differs from its ZoomFactor
                                    // on screen, the appearance fonts are scaled for this paint.
                                    // ResetFonts undoes this afterwards unless paintedFromSpan was
                                    // set.
                                    bool rescale = ScaleDimensionX != ZoomFactor && !isPrinting;
                                    appearance.ScaleDimensionX = scale;
                                    if (rescale)
                                    {
                                        appearance.ApplyDpiScaling();
                                    }
                                    if (universalCellType != null)
                                    {
                                        // TryGetFormulaDisplay may replace value by ref with the
                                        // cell's formula text when formulas are displayed and the
                                        // cell type supports it.
                                        bool showFormula = displayFormulas && value != null && universalCellType.SupportDisplayFormulas;
                                        TryGetFormulaDisplay(sheet, modelRow, modelColumn, showFormula, ref result.Format, ref value);
                                        context.IsSelected = false;
                                        // A cell counts as locked when the control is disabled, or
                                        // when the sheet is protected and the format marks the
                                        // cell locked. Lock colors are copied into the context
                                        // only in that case.
                                        context.IsLocked = (spread != null && !spread.Enabled) || isProtected && StyleBridge.IsLocked(ref result.Format, useStyleModel);
                                        context.extraRenderer = extraSettings;
                                        context.appearance = appearance;
                                        // The context zoom is saved here and restored after
                                        // PaintCell2, so later cells painted with the same context
                                        // keep their zoom.
                                        float savedZoom = context.ZoomFactorIncludeDpi;
                                        context.ZoomFactorIncludeDpi = zoomFactor;
                                        if (context.IsLocked)
                                        {
                                            context.LockBackColor = appearance.LockBackColor;
                                            context.LockForeColor = appearance.LockForeColor;
                                        }
                                        if (appearance.ContainsSelection)
                                        {
                                            context.SelectionFont = appearance.SelectionFont;
                                        }
                                        // With enhanced borders, a background-only pass over a
                                        // Kind 2 span paints just the background and sets
                                        // paintedFromSpan. That flag makes the method return
                                        // before the error, sparkline, border, filter button and
                                        // focus steps.
                                        if (enhancedBorders && !paintForeground && span != null && span.Kind == 2)
                                        {
                                            PaintCell2(context, this, universalCellType, Rectangle.Empty, backgroundBounds, null, ref result, value);
                                            paintedFromSpan = true;
                                        }
                                        else if (!enhancedBorders & isOverflowSpan | spanBackground | spanForeground | paintForeground)
                                        {
                                            if (useSpan && span != null)
                                            {
                                                // For a Kind 2 span, ApplyOverflow adjusts the
                                                // context and format. Without enhanced borders, the
                                                // background is widened to the span's columns on
                                                // this row. Other spans under enhanced borders use
                                                // the span rectangle grown by one pixel, as for the
                                                // band above.
                                                if (span.Kind == 2)
                                                {
                                                    context.ApplyOverflow(span, ref result.Format);
                                                    if (!enhancedBorders)
                                                    {
                                                        backgroundBounds = context.GetRangeBounds(this, row, span.StartColumn, row, span.EndColumn);
                                                    }
                                                }
                                                else if (enhancedBorders)
                                                {
                                                    if (rightToLeft)
                                                    {
                                                        backgroundBounds = new Rectangle(span.X, span.Y - 1, span.Width + 1, span.Height + 1);
                                                    }
                                                    else
                                                    {
                                                        backgroundBounds = new Rectangle(span.X - 1, span.Y - 1, span.Width + 1, span.Height + 1);
                                                    }
                                                }
                                            }
                                            // On a printed page with non-empty print clip bounds
                                            // that meet the current clip, the clip is narrowed to
                                            // those bounds only around PaintCell2. The saved
                                            // Region is restored right after.
                                            Region printClip = null;
                                            if (!enhancedBorders)
                                            {
                                                if (isPrinting && !this.spreadControl.LayoutCache.printClipBounds.IsEmpty)
                                                {
                                                    RectangleF currentClip = graphics.ClipBounds;
                                                    if (currentClip.IntersectsWith(this.spreadControl.LayoutCache.printClipBounds))
                                                    {
                                                        printClip = graphics.Clip;
                                                        graphics.IntersectClip(this.spreadControl.LayoutCache.printClipBounds);
                                                    }
                                                }
                                            }
                                            // When enhancedSpan is false, both content and
                                            // background are painted. When it is true, only the
                                            // part this pass asked for is passed, and the other
                                            // rectangle is Rectangle.Empty.
                                            if (!enhancedSpan)
                                            {
                                                PaintCell2(context, this, universalCellType, contentBounds, backgroundBounds, null, ref result, value);
                                            }
                                            else
                                            {
                                                PaintCell2(context, this, universalCellType, spanForeground ? contentBounds : Rectangle.Empty, spanBackground ? backgroundBounds : Rectangle.Empty, null, ref result, value);
                                            }
                                            if (!enhancedBorders && printClip != null)
                                            {
                                                graphics.Clip = printClip;
                                            }
                                        }
                                        context.ZoomFactorIncludeDpi = savedZoom;
                                    }
                                    else
                                    {
                                        // Classic renderers show formula text only if they
                                        // implement IDisplayFormulaSupport. When formula text is
                                        // shown, alignment comes straight from the format, the
                                        // indent is zeroed and DisplayFormulas is set on the
                                        // shared appearance, and it is cleared again after
                                        // painting.
                                        bool showFormula = value != null && displayFormulas && renderer is IDisplayFormulaSupport;
                                        showFormula = TryGetFormulaDisplay(sheet, modelRow, modelColumn, showFormula, ref result.Format, ref value);
                                        if (showFormula)
                                        {
                                            GrapeCity.Spreadsheet.Alignment alignment = result.Format.Alignment;
                                            appearance.HorizontalAlignment = DifferentialFormatExtensions.ToCellHorizontalAlignment(alignment.HAlignment);
                                            appearance.VerticalAlignment = DifferentialFormatExtensions.ToCellVerticalAlignment(alignment.VAlignment);
                                            appearance.TextIndent = 0;
                                            appearance.DisplayFormulas = true;
                                        }
                                        // previousClip is captured only once, before the first
                                        // intersect. Restoring it therefore undoes both the span
                                        // clip and the print clip at once.
                                        bool clipToSpan = !clipRectangle.IsEmpty && span != null && span.Kind == 2;
                                        Region previousClip = null;
                                        if (clipToSpan || !enhancedBorders)
                                        {
                                            if (clipToSpan)
                                            {
                                                previousClip = graphics.Clip;
                                                graphics.IntersectClip(clipRectangle);
                                            }
                                            if (!enhancedBorders && isPrinting && !this.spreadControl.LayoutCache.printClipBounds.IsEmpty)
                                            {
                                                RectangleF currentClip = graphics.ClipBounds;
                                                if (currentClip.IntersectsWith(this.spreadControl.LayoutCache.printClipBounds))
                                                {
                                                    if (!clipToSpan)
                                                    {
                                                        previousClip = graphics.Clip;
                                                    }
                                                    graphics.IntersectClip(this.spreadControl.LayoutCache.printClipBounds);
                                                }
                                            }
                                        }
                                        // The selection flag is false here because this branch
                                        // paints the cell as unselected. The lock flag uses the
                                        // same rule as context.IsLocked.
                                        StyleBridge.PaintCellWithSettings(renderer, sheet, PaintingLocation.Viewport, row, column, graphics, paintBounds, appearance, value, false, (spread != null && !spread.Enabled) || isProtected && StyleBridge.IsLocked(ref result.Format, useStyleModel), zoomFactor, extraSettings);
                                        if (previousClip != null)
                                        {
                                            graphics.Clip = previousClip;
                                        }
                                        if (showFormula)
                                        {
                                            appearance.DisplayFormulas = false;
                                        }
                                    }
                                    if (rescale && !paintedFromSpan)
                                    {
                                        appearance.ResetFonts();
                                    }
                                }
                            }
                            else
                            {
                                // paintSelected is true when the cell is visibly selected and the
                                // selection style is something other than SelectionRenderer or
                                // None. The renderer then draws the selection itself.
                                bool paintSelected = selectionStyle != SelectionStyles.SelectionRenderer && selectionStyle != SelectionStyles.None && (isSelectionVisible & isSelected && !suppressSelection);
                                // Kind 0 spans can reuse an offscreen bitmap cached per span with
                                // two slots: index 1 for the selected look and index 0 for the
                                // unselected look. A hit draws the bitmap at the content origin
                                // and skips painting.
                                bool useBitmapCache = span != null & useSpan && span.Kind == 0 && bitmapCache != null;
                                bool needsPaint = true;
                                int cacheSlot = paintSelected ? 1 : 0;
                                Bitmap[] cachedBitmaps = null;
                                Bitmap cellBitmap = null;
                                if (useBitmapCache && bitmapCache.TryGetValue(span, out cachedBitmaps) && cachedBitmaps != null)
                                {
                                    cellBitmap = cachedBitmaps[cacheSlot];
                                    if (cellBitmap != null)
                                    {
                                        graphics.DrawImageUnscaled(cellBitmap, contentX, contentY);
                                        needsPaint = false;
                                    }
                                }
                                if (needsPaint && renderer != null && (paintBackground || universalCellType != null || universalCellType == null && span != null && span.Kind == 2))
                                {
                                    // Only a RichTextCellType renderer is cached. The bitmap
                                    // matches the content size, and its Graphics is shifted by
                                    // -contentX and -contentY so that drawing in sheet coordinates
                                    // lands at the bitmap origin. The local graphics variable
                                    // points at the bitmap until the cache step restores it.
                                    useBitmapCache &= renderer is RichTextCellType;
                                    Graphics targetGraphics = graphics;
                                    if (useBitmapCache)
                                    {
                                        cellBitmap = new Bitmap(contentWidth, contentHeight, graphics);
                                        graphics = Graphics.FromImage(cellBitmap);
                                        graphics.TranslateTransform(-contentX, -contentY);
                                    }
                                    // This is the same screen font rescale as in the
                                    // selection-renderer branch, undone after painting unless
                                    // paintedFromSpan was set.
                                    bool rescale = !isPrinting && !(ScaleDimensionX == ZoomFactor);
                                    appearance.ScaleDimensionX = scale;
                                    if (rescale)
                                    {
                                        appearance.ApplyDpiScaling();
                                    }
                                    if (universalCellType != null)
                                    {
                                        bool showFormula = value != null && worksheet.View.DisplayFormulas && universalCellType.SupportDisplayFormulas;
                                        // The result of TryGetFormulaDisplay is stored in
                                        // context.isCalcMode, so the universal cell type knows
                                        // whether value now holds formula text.
                                        context.isCalcMode = TryGetFormulaDisplay(sheet, modelRow, modelColumn, showFormula, ref result.Format, ref value);
                                        // paintSelected already includes the visibility,
                                        // isSelected and suppressSelection terms, so this value
                                        // equals paintSelected. Selection colors are copied into
                                        // the context only when it is true.
                                        context.IsSelected = paintSelected & isSelected && !suppressSelection;
                                        context.IsLocked = (spread != null && !spread.Enabled) || isProtected && StyleBridge.IsLocked(ref result.Format, useStyleModel);
                                        float savedZoom = context.ZoomFactorIncludeDpi;
                                        context.ZoomFactorIncludeDpi = zoomFactor;
                                        context.extraRenderer = extraSettings;
                                        context.appearance = appearance;
                                        if (context.IsLocked)
                                        {
                                            context.LockBackColor = appearance.LockBackColor;
                                            context.LockForeColor = appearance.LockForeColor;
                                        }
                                        if (context.IsSelected)
                                        {
                                            context.SelectionBackColor = appearance.SelectionBackColor;
                                            context.SelectionForeColor = appearance.SelectionForeColor;
                                        }
                                        if (appearance.ContainsSelection)
                                        {
                                            context.SelectionFont = appearance.SelectionFont;
                                        }
                                        // This mirrors the selection-renderer branch. An
                                        // enhanced-borders background pass over a Kind 2 span
                                        // paints only the background and ends most later
                                        // decoration through paintedFromSpan.
                                        if (enhancedBorders && !paintForeground && span != null && span.Kind == 2)
                                        {
                                            PaintCell2(context, this, universalCellType, Rectangle.Empty, backgroundBounds, null, ref result, value);
                                            paintedFromSpan = true;
                                        }
                                        else if (!enhancedBorders & isOverflowSpan | spanBackground | spanForeground | paintForeground)
                                        {
                                            Region spanClip = null;
                                            if (useSpan && span != null)
                                            {
                                                // For Kind 2 spans the overflow range widens the
                                                // background as before. Other spans save the clip
                                                // first, and when printing they restrict it to the
                                                // span's clipped bounds from GetClippedCellBounds.
                                                if (span.Kind == 2)
                                                {
                                                    context.ApplyOverflow(span, ref result.Format);
                                                    if (!enhancedBorders)
                                                    {
                                                        backgroundBounds = context.GetRangeBounds(this, row, span.StartColumn, row, span.EndColumn);
                                                    }
                                                }
                                                else
                                                {
                                                    if (enhancedBorders)
                                                    {
                                                        if (rightToLeft)
                                                        {
                                                            backgroundBounds = new Rectangle(span.X, span.Y - 1, span.Width + 1, span.Height + 1);
                                                        }
                                                        else
                                                        {
                                                            backgroundBounds = new Rectangle(span.X - 1, span.Y - 1, span.Width + 1, span.Height + 1);
                                                        }
                                                    }
                                                    spanClip = graphics.Clip;
                                                    if (isPrinting)
                                                    {
                                                        SheetSegment startRowSegment;
                                                        AxisBand startColumnBand;
                                                        SheetSegment endRowSegment;
                                                        AxisBand endColumnBand;
                                                        Rectangle spanBounds = GetClippedCellBounds(context, span, rowSegment, columnBand, out startRowSegment, out startColumnBand, out endRowSegment, out endColumnBand);
                                                        graphics.IntersectClip(spanBounds);
                                                    }
                                                }
                                            }
                                            // printClip is captured after the span clip intersect.
                                            // So the print clip is restored first and the span
                                            // clip second, which brings back the clip from before
                                            // this block.
                                            Region printClip = null;
                                            if (!enhancedBorders)
                                            {
                                                if (isPrinting && !this.spreadControl.LayoutCache.printClipBounds.IsEmpty)
                                                {
                                                    RectangleF currentClip = graphics.ClipBounds;
                                                    if (currentClip.IntersectsWith(this.spreadControl.LayoutCache.printClipBounds))
                                                    {
                                                        printClip = graphics.Clip;
                                                        graphics.IntersectClip(this.spreadControl.LayoutCache.printClipBounds);
                                                    }
                                                }
                                            }
                                            if (!enhancedSpan)
                                            {
                                                PaintCell2(context, this, universalCellType, contentBounds, backgroundBounds, null, ref result, value);
                                            }
                                            else
                                            {
                                                PaintCell2(context, this, universalCellType, spanForeground ? contentBounds : Rectangle.Empty, spanBackground ? backgroundBounds : Rectangle.Empty, null, ref result, value);
                                            }
                                            if (!enhancedBorders && printClip != null)
                                            {
                                                graphics.Clip = printClip;
                                            }
                                            if (spanClip != null)
                                            {
                                                graphics.Clip = spanClip;
                                            }
                                        }
                                        context.ZoomFactorIncludeDpi = savedZoom;
                                    }
                                    else
                                    {
                                        bool showFormula = value != null && worksheet.View.DisplayFormulas && renderer is IDisplayFormulaSupport;
                                        showFormula = TryGetFormulaDisplay(sheet, modelRow, modelColumn, showFormula, ref result.Format, ref value);
                                        if (showFormula)
                                        {
                                            GrapeCity.Spreadsheet.Alignment alignment = result.Format.Alignment;
                                            appearance.HorizontalAlignment = DifferentialFormatExtensions.ToCellHorizontalAlignment(alignment.HAlignment);
                                            appearance.VerticalAlignment = DifferentialFormatExtensions.ToCellVerticalAlignment(alignment.VAlignment);
                                            appearance.TextIndent = 0;
                                            appearance.DisplayFormulas = true;
                                        }
                                        bool clipToSpan = !clipRectangle.IsEmpty && span != null && span.Kind == 2;
                                        Region previousClip = null;
                                        if (clipToSpan || !enhancedBorders)
                                        {
                                            if (clipToSpan)
                                            {
                                                previousClip = graphics.Clip;
                                                graphics.IntersectClip(clipRectangle);
                                            }
                                            if (!enhancedBorders && isPrinting && !this.spreadControl.LayoutCache.printClipBounds.IsEmpty)
                                            {
                                                RectangleF currentClip = graphics.ClipBounds;
                                                if (currentClip.IntersectsWith(this.spreadControl.LayoutCache.printClipBounds))
                                                {
                                                    if (!clipToSpan)
                                                    {
                                                        previousClip = graphics.Clip;
                                                    }
                                                    graphics.IntersectClip(this.spreadControl.LayoutCache.printClipBounds);
                                                }
                                            }
                                        }
                                        // With the style model and extra settings present, a
                                        // BaseCellType that has format painting disabled gets the
                                        // cell's conditional-format render style written into
                                        // extraSettings.renderStyle before it paints.
                                        if (useStyleModel && extraSettings != null)
                                        {
                                            BaseCellType baseCellType = renderer as BaseCellType;
                                            if (baseCellType != null && !baseCellType.IsFormatPaintEnabled)
                                            {
                                                workbook.Styles.GetRenderStyle(worksheet, row, column, GrapeCity.Spreadsheet.CellRenderOptions.ConditionalFormat, out extraSettings.renderStyle);
                                            }
                                        }
                                        // Unlike the selection-renderer branch, the classic
                                        // renderer here receives paintSelected, so it draws the
                                        // selection highlight itself.
                                        StyleBridge.PaintCellWithSettings(renderer, sheet, PaintingLocation.Viewport, row, column, graphics, paintBounds, appearance, value, paintSelected & isSelected && !suppressSelection, (spread != null && !spread.Enabled) || isProtected && StyleBridge.IsLocked(ref result.Format, useStyleModel), zoomFactor, extraSettings);
                                        if (previousClip != null)
                                        {
                                            graphics.Clip = previousClip;
                                        }
                                        if (showFormula)
                                        {
                                            appearance.DisplayFormulas = false;
                                        }
                                    }
                                    if (!paintedFromSpan)
                                    {
                                        if (rescale)
                                        {
                                            appearance.ResetFonts();
                                        }
                                        // After a cached paint, the bitmap's Graphics is disposed
                                        // and the caller's Graphics is restored. A two-slot array
                                        // is added for a new span, the bitmap is stored in its
                                        // slot and then drawn onto the real surface. The stored
                                        // bitmap stays owned by bitmapCache.
                                        if (useBitmapCache)
                                        {
                                            graphics.Dispose();
                                            graphics = targetGraphics;
                                            if (cachedBitmaps == null)
                                            {
                                                cachedBitmaps = new Bitmap[2];
                                                bitmapCache.Add(span, cachedBitmaps);
                                            }
                                            cachedBitmaps[cacheSlot] = cellBitmap;
                                            graphics.DrawImageUnscaled(cellBitmap, contentX, contentY);
                                        }
                                    }
                                }
                            }
                        }

                        // When a visualizer hides the value, only FunctionVisualizer instances
                        // paint anything here. The background fill is skipped if the visualizer
                        // paints its own background.
                        if (hideCell)
                        {
                            FarPoint.Win.Spread.Visualization.FunctionVisualizer functionVisualizer = visualizer as FarPoint.Win.Spread.Visualization.FunctionVisualizer;
                            if (functionVisualizer != null)
                            {
                                if (paintBackground && !functionVisualizer.IsBackgroundSupported)
                                {
                                    // Under enhanced borders with a span, the fill rectangle
                                    // follows the span: a Kind 2 span goes through ApplyOverflow,
                                    // and other spans use the span rectangle grown by one pixel.
                                    if ((useSpan && span != null) & enhancedBorders)
                                    {
                                        if (span.Kind == 2)
                                        {
                                            context.ApplyOverflow(span, ref result.Format);
                                        }
                                        else if (rightToLeft)
                                        {
                                            backgroundBounds = new Rectangle(span.X, span.Y - 1, span.Width + 1, span.Height + 1);
                                        }
                                        else
                                        {
                                            backgroundBounds = new Rectangle(span.X - 1, span.Y - 1, span.Width + 1, span.Height + 1);
                                        }
                                    }
                                    bool disposeFillBrush;
                                    // The fill brush is built from the format fill, in grayscale
                                    // when the context asks for it. It is disposed only when the
                                    // converter reports that the caller owns it.
                                    Brush fillBrush = context.IsGrayscale
                                        ? GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiGrayscaleBrush(result.Format.Fill, (GrapeCity.Spreadsheet.IWorkbook)workbook, ref backgroundBounds, out disposeFillBrush)
                                        : GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiBrush(result.Format.Fill, (GrapeCity.Spreadsheet.IWorkbook)workbook, ref backgroundBounds, out disposeFillBrush);
                                    if (fillBrush != null)
                                    {
                                        UniversalCellType.FillBrushRect(graphics, backgroundBounds, fillBrush);
                                        if (disposeFillBrush)
                                        {
                                            fillBrush.Dispose();
                                        }
                                    }
                                }
                                // The visualizer paints with zoomFactor divided by scale. For
                                // example, zoom 1.5 with scale 1.5 gives 1.0. The context zoom is
                                // restored right after.
                                if (!enhancedBorders & isOverflowSpan | paintForeground)
                                {
                                    float savedZoom = context.ZoomFactorIncludeDpi;
                                    context.ZoomFactorIncludeDpi = zoomFactor / scale;
                                    functionVisualizer.PaintCell(context, paintBounds, value, ref result.Format);
                                    context.ZoomFactorIncludeDpi = savedZoom;
                                }
                            }
                        }
                    }
                }

                // ComputeErrorIconBounds fills errorText and errorIconBounds by ref. Both are used
                // later by PaintClippedContent and DrawNoteIndicator, so this call must come
                // before those.
                if (!paintedFromSpan)
                {
                    if (paintErrorIndicator)
                    {
                        ComputeErrorIconBounds(graphics, columnBand, rowSegment, span, leftOffset, rightOffset, topOffset, leftExtent, rightExtent, topExtent, leftBorder, rightBorder, topBorder, zoomFactor, contentX, contentY, contentWidth, contentHeight, sheet, row, column, rowIndex, columnIndex, cellType, appearance, ref errorText, ref errorIconBounds, clipToBounds, clipBounds);
                    }
                    // An image that ResolveImage reported as owned by this call is disposed once
                    // the body has been painted.
                    if (disposeImage)
                    {
                        resolvedImage.Dispose();
                    }
                }
            }

            // Everything in this block is skipped when an enhanced-borders background-only span
            // paint already happened for this cell.
            if (!paintedFromSpan)
            {
                // Universal cell types draw sparklines on foreground passes, or on Kind 2 spans
                // without enhanced borders. Classic renderers draw them on background passes. The
                // width is the span width for Kind 0 spans and the column band size otherwise. The
                // last argument requests colorless output when printing without color.
                if ((!enhancedBorders & isOverflowSpan | paintForeground) & isUniversal || !isUniversal & paintBackground)
                {
                    PaintSparkline(context, graphics, cellX, cellY, span != null && span.Kind == 0 ? span.Width : columnBand.Size, cellHeight, sheet, modelRow, modelColumn, isPrinting && !sheet.PrintInfo.ShowColor);
                }
                if (paintErrorIndicator)
                {
                    PaintClippedContent(graphics, contentX, contentY, contentWidth, contentHeight, errorText, errorIconBounds, span, sheet, row, column);
                }
                // AdjustCenteredButtonOffsets may move cellX and cellWidth by ref. The grid lines,
                // borders and note indicator below use the adjusted values.
                AdjustCenteredButtonOffsets(span, columnBand, rowSegment, useSpan, appearance, ref cellX, ref cellWidth, isFilterBarCell, column, columnViewport, row, sheet);
                // Grid lines are drawn here only without enhanced border collapse, and on paper
                // only when the print settings show the grid. A non-empty clipRectangle limits
                // them and is undone afterwards.
                if (!this.spreadControl.UsesEnhancedBorderCollapse())
                {
                    if (!isPrinting || sheet.PrintInfo.ShowGrid)
                    {
                        bool clipGrid = clipRectangle != Rectangle.Empty;
                        Region gridClip = null;
                        if (clipGrid)
                        {
                            gridClip = graphics.Clip;
                            graphics.IntersectClip(clipRectangle);
                        }
                        PaintGroupedCell(graphics, cellX, cellY, cellWidth, cellHeight, row, column, firstColumn, isGroupRow, sheet, horizontalGridLine, verticalGridLine, appearance, rightToLeft, groupSupport);
                        if (clipGrid)
                        {
                            graphics.Clip = gridClip;
                        }
                    }
                }

                // Borders are painted for classic renderers, for Kind 2 spans, or on foreground
                // passes. originalClip is kept so that both the printing and clip-rectangle
                // changes can be undone at the end.
                if (border != null)
                {
                    if ((isOverflowSpan || !isUniversal) | paintForeground)
                    {
                        Region originalClip = graphics.Clip;
                        // Only classic renderers honour clipRectangle here. When printing, SetClip
                        // replaces the whole clip with that rectangle inflated by one pixel on
                        // each side. On screen the clip is intersected instead.
                        bool clipToRectangle = !isUniversal && clipRectangle != Rectangle.Empty;
                        if (isPrinting)
                        {
                            if (clipToRectangle)
                            {
                                Rectangle inflated = clipRectangle;
                                inflated.Inflate(1, 1);
                                graphics.SetClip(inflated);
                            }
                        }
                        else if (clipToRectangle)
                        {
                            graphics.IntersectClip(clipRectangle);
                        }

                        // A border strip is filled only when its width is positive and the strip
                        // has a positive length. For example, the left strip's length is
                        // cellHeight + topExtent.
                        bool fillLeft = leftBorder > 0 && cellHeight + topExtent > 0;
                        bool fillTop = topBorder > 0 && cellWidth + leftExtent + rightExtent > 0;
                        bool fillRight = rightBorder > 0 && cellHeight + topExtent > 0;
                        bool fillBottom = bottomBorder > 0 && cellWidth + leftExtent + rightExtent > 0;
                        Region borderClip = graphics.Clip;
                        Rectangle borderBounds;
                        if (isPrinting)
                        {
                            int left;
                            int top;
                            int right;
                            int bottom;
                            // For a printed span that covers more than one cell, each edge is
                            // taken from the clipped span bands. If the span starts before the
                            // first printed band, the band start is used with no padding. Starting
                            // exactly at that band next to printed row headers also drops the
                            // padding. Otherwise the padding is the border width plus extent, and
                            // the same holds for top and column headers.
                            if (span != null && (span.ColumnCount > 1 || span.RowCount > 1))
                            {
                                PrintInfo printInfo = sheet.PrintInfo;
                                SheetSegment startRowSegment;
                                AxisBand startColumnBand;
                                SheetSegment endRowSegment;
                                AxisBand endColumnBand;
                                GetClippedCellBounds(context, span, rowSegment, columnBand, out startRowSegment, out startColumnBand, out endRowSegment, out endColumnBand);
                                bool startsInColumn = span.StartColumn >= startColumnBand.Index;
                                int leftPadding = !startsInColumn || span.StartColumn == startColumnBand.Index && printInfo.ShowRowHeaders ? 0 : leftBorder + leftExtent;
                                left = (startsInColumn ? cellX : startColumnBand.Start) - leftPadding;
                                bool startsInRow = span.StartRow >= startRowSegment.Index;
                                int topPadding = !startsInRow || span.StartRow == startRowSegment.Index && printInfo.ShowColumnHeaders ? 0 : topBorder + topExtent;
                                top = (startsInRow ? cellY : startRowSegment.Origin) - topPadding;
                                // At the far edges, a span that ends inside the printed bands uses
                                // the cell edge plus border (and extent on the right). A span cut
                                // off by the page uses the band end, or the segment BodyEnd, with
                                // no padding.
                                bool endsInColumn = span.EndColumn <= endColumnBand.Index;
                                int rightPadding = !endsInColumn ? 0 : rightBorder + rightExtent;
                                right = (endsInColumn ? cellX + cellWidth : endColumnBand.End) + rightPadding;
                                bool endsInRow = span.EndRow <= endRowSegment.Index;
                                int bottomPadding = !endsInRow ? 0 : bottomBorder;
                                bottom = (endsInRow ? cellY + cellHeight : endRowSegment.BodyEnd) + bottomPadding;
                            }
                            else
                            {
                                // Worked example for a single cell: cellX 100, cellWidth 60 and
                                // border width 1 on each side with zero extents gives left 99,
                                // right 161 and a width of 62.
                                left = cellX - (leftBorder + leftExtent);
                                top = cellY - (topBorder + topExtent);
                                right = cellX + cellWidth + rightBorder + rightExtent;
                                bottom = cellY + cellHeight + bottomBorder;
                            }
                            borderBounds = new Rectangle(left, top, right - left, bottom - top);
                            if (!clipToRectangle)
                            {
                                graphics.SetClip(borderBounds);
                            }
                        }
                        else
                        {
                            // On screen the border area is the cell plus its left, right and top
                            // extents, with none added below. The clip is intersected with it so
                            // the gap fills stay inside.
                            borderBounds = new Rectangle(cellX - leftExtent, cellY - topExtent, cellWidth + leftExtent + rightExtent, cellHeight + topExtent);
                            graphics.IntersectClip(borderBounds);
                        }

                        GrapeCity.Spreadsheet.Workbook borderWorkbook = Owner.Workbook;
                        GrapeCity.Spreadsheet.Fill fill = result.Format.Fill;
                        // Border gaps are filled with the cell's own fill only when some side
                        // qualifies and the fill is not empty. A null brush falls back to
                        // SystemBrushes.Window, which is never disposed here.
                        if (fillLeft | fillTop | fillRight | fillBottom && !fill.IsEmpty())
                        {
                            bool disposeBorderBrush;
                            Brush borderFillBrush;
                            if (appearance.IsGrayscale)
                            {
                                borderFillBrush = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiGrayscaleBrush(fill, (GrapeCity.Spreadsheet.IWorkbook)borderWorkbook, ref borderBounds, out disposeBorderBrush);
                            }
                            else
                            {
                                borderFillBrush = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiBrush(fill, (GrapeCity.Spreadsheet.IWorkbook)borderWorkbook, ref borderBounds, out disposeBorderBrush);
                            }
                            Brush brush = borderFillBrush ?? SystemBrushes.Window;
                            // In Separate collapse mode each strip is inset by one pixel. For
                            // example, a left border of width 3 gets a fill 2 pixels wide starting
                            // at cellX - leftExtent + 1. A width of 1 leaves nothing to fill.
                            int inset = 0;
                            if (borderCollapseMode == BorderCollapse.Separate)
                            {
                                inset = 1;
                            }
                            if (fillLeft)
                            {
                                int fillWidth = leftBorder - inset;
                                if (fillWidth > 0)
                                {
                                    graphics.FillRectangle(brush, cellX - leftExtent + inset, cellY - topExtent, fillWidth, cellHeight + topExtent);
                                }
                            }
                            if (fillTop)
                            {
                                int fillHeight = topBorder - inset;
                                if (fillHeight > 0)
                                {
                                    graphics.FillRectangle(brush, cellX - leftExtent, cellY - topExtent + inset, cellWidth + leftExtent + rightExtent, fillHeight);
                                }
                            }
                            if (fillRight)
                            {
                                int fillWidth = rightBorder - inset;
                                if (fillWidth > 0)
                                {
                                    graphics.FillRectangle(brush, cellX + cellWidth + rightExtent - rightBorder, cellY - topExtent, fillWidth, cellHeight + topExtent);
                                }
                            }
                            if (fillBottom)
                            {
                                int fillHeight = bottomBorder - inset;
                                if (fillHeight > 0)
                                {
                                    graphics.FillRectangle(brush, cellX - leftExtent, cellY + cellHeight - bottomBorder, cellWidth + leftExtent + rightExtent, fillHeight);
                                }
                            }
                            if (disposeBorderBrush && borderFillBrush != null)
                            {
                                borderFillBrush.Dispose();
                            }
                        }
                        // On screen the clip returns to its state before the border-area intersect
                        // before PaintBorder draws. When printing, the border-bounds clip stays in
                        // place while the borders are drawn.
                        if (!isPrinting)
                        {
                            graphics.Clip = borderClip;
                        }
                        // Borders are drawn over the cell rectangle grown by the left, right and
                        // top extents, matching the on-screen border area.
                        PaintBorder(graphics, cellX - leftExtent, cellY - topExtent, cellWidth + leftExtent + rightExtent, cellHeight + topExtent, border, rightToLeft, appearance.IsGrayscale, isPrinting);
                        // On screen without a clip rectangle, the only change was the border-area
                        // intersect, which has already been undone, so the original Region needs
                        // restoring only in the other two cases.
                        if (clipToRectangle | isPrinting)
                        {
                            graphics.Clip = originalClip;
                        }
                    }
                }
            }

            // The note indicator is drawn even after a span background-only paint. Its rectangle
            // is the whole cell, trimmed to clipBounds when clipToBounds is set, and it receives
            // errorText so it can take the error indicator into account.
            if (drawNoteIndicator)
            {
                Rectangle noteBounds = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                if (clipToBounds)
                {
                    noteBounds.Intersect(clipBounds);
                }
                DrawNoteIndicator(graphics, noteBounds.X, noteBounds.Y, noteBounds.Width, noteBounds.Height, row, column, contentX, contentY, contentWidth, contentHeight, sheet, StyleBridge.GetExtendBackColor(ref result.Format), StyleBridge.GetNotePosition(ref result.Format), StyleBridge.GetExtendSize(ref result.Format), span, columnBand, rowSegment, errorText, leftBorder, rightBorder, topBorder, leftExtent, rightExtent, topExtent, leftOffset, rightOffset, topOffset, rightToLeft, zoomFactor, rowIndex, columnIndex, isFilterBarCell, rowViewport, columnViewport);
            }
            // A span background-only paint ends here, so the filter button, group indent
            // adjustment and focus rectangle are drawn only on the other passes.
            if (paintedFromSpan)
            {
                return;
            }
            // Filter buttons appear only on screen and never inside filter bar cells. Their locked
            // state uses sheet.Protect together with the format's lock flag.
            if (!isPrinting && !isFilterBarCell)
            {
                PaintFilterButton(graphics, cellX, cellY, cellWidth, cellHeight, row, column, rowViewport, columnViewport, contentX, contentY, contentWidth, contentHeight, sheet, sheet.Protect && StyleBridge.IsLocked(ref result.Format, useStyleModel), appearance);
            }
            // AdjustGroupIndentOffsets may move cellX and cellWidth by ref so that the focus
            // rectangle lines up with group indents.
            AdjustGroupIndentOffsets(ref cellX, ref cellWidth, isFilterBarCell, groupSupport, column, firstColumn, row, isGroupRow, sheet);
            // The view draws its own focus rectangle only when the active skin has no focus
            // indicator renderer.
            if (this.spreadControl.ActiveSkin.FocusIndicatorRenderer == null)
            {
                PaintFocusRect(graphics, cellX, cellY, cellWidth, cellHeight, rightToLeft, row, column, isFilterBarCell, rowViewport, columnViewport, span, columnBand, rowSegment, focusLeft, focusRight, focusTop, focusBottom);
            }
        }
    }
}
