/*
 * Paints one grid cell of a sheet view onto a GDI+ Graphics, both for on-screen display and for
 * printing. Group-footer styling and the selection-adjusted cell rectangle are resolved first. A
 * renderer is then chosen: universal cell types go through the shared painter and
 * PaintUniversalCell, and other renderers go through CellPainter.PaintCell. The cell is painted on
 * either the selection-renderer path or the ordinary path, with temporary clip regions saved and
 * put back around each call, and rich-text span bitmaps may be cached. Sparklines, error icons,
 * grid lines, border fill strips and borders, the note indicator, the filter button and the focus
 * indicator follow. The painter, the appearance and result.Format are changed in place, so later
 * steps and the caller see those changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Extensions.Gdi;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Works on view coordinates (row, column, left, top, width, height) and model coordinates
        /// (modelRow, modelColumn) side by side. result is passed by ref, and its Format gets
        /// group-footer styles, cell padding and overflow flags written into it. bitmapCache maps a
        /// span to a two-slot bitmap array, with slot 0 for unselected and slot 1 for selected. An
        /// empty clipRectangle means no extra clip. When a mode-2 span is painted background-only
        /// under enhanced borders, most decorations after the content are skipped.
        /// </summary>
        private void PaintGridCell(bool interactive, SpreadCellPainter painter, int hoverRow, int hoverColumn, GridLayout2 layout, BandRange rowBand, ColumnSegment columnSegment, CellSpanInfo span, SheetView sheet, bool rightToLeft, RalraNo spread, bool extraFlag, bool paintSelection, int paneRow, int paneColumn, ColumnSegmentList columnSegments, int groupColumn, VisualStyles visualStyles, float zoomFactor, ColumnSegmentList printColumnSegments, bool useSpan, int activeColumn, int activeRow, Appearance appearance, ref GrapeCity.Spreadsheet.CfExecutedResult result, int focusLeft, int focusTop, int focusRight, int focusBottom, bool reservedFlag, int row, int column, int left, int top, int width, int height, GridLine horizontalGridLine, GridLine verticalGridLine, OperationMode operationMode, bool isProtected, FarPoint.Win.Spread.Model.ISheetSelectionModel selectionModel, SelectionStyles selectionStyle, int gridLeft, int gridTop, int gridRight, int gridBottom, int borderLeft, int borderRight, int borderTop, object value, int modelRow, int modelColumn, bool suppressSelection, ExtraRendererSettings rendererSettings, IBorder border, bool showNote, bool showErrors, bool printing, bool isPreview, bool useGeneralRenderer, Dictionary<CellSpanInfo, Bitmap[]> bitmapCache, bool clipToBounds, Rectangle clipBounds, bool paintBackground, bool paintContent, Rectangle clipRectangle)
        {
            // The shared painter gets the model coordinates before anything else, so every later
            // painter call in this method refers to this cell, while the view row and column stay
            // in row and column.
            painter.Row = modelRow;
            painter.Column = modelColumn;
            Graphics graphics = painter.Graphics;
            // Printing always uses a scale of 1.0; on screen the control's effective zoom is used.
            // The value feeds appearance.ScaleDimensionX and the visualizer zoom at the end of the
            // content block.
            float scaleX = (!printing ? this.spreadControl.EffectiveZoomFactor : 1.0f);
            bool cellSelected = false;
            bool isGroupFooter = false;
            StyleInfo styleInfo = null;
            // A group-footer row takes its column style from the footer's style manager. That
            // style is composited into result.Format, and the group's footer border replaces the
            // incoming border unless the style sets its own border.
            FarPoint.Win.Spread.Model.IGroupFooterSupport groupFooterSupport = sheet.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
            if (groupFooterSupport != null && groupFooterSupport.IsGroupFooter(row))
            {
                isGroupFooter = true;
                FarPoint.Win.Spread.Model.GroupFooter footer = groupFooterSupport.GetGroupFooter(row);
                GroupInfo groupInfo = GetGroupInfoForGroup(footer.Group, sheet);
                styleInfo = footer.StyleManager.GetColumnStyle(column);
                border = groupInfo.FooterBorder;
                if (styleInfo != null)
                {
                    GrapeCity.Spreadsheet.StyleFormat format = sheet.Worksheet.WorkbookImpl.ToStyleFormat(styleInfo);
                    // Composite merges the footer style into result.Format in place, so every
                    // later format query in this method (renderer, padding, fill, locked state)
                    // sees the footer style.
                    GrapeCity.Spreadsheet.Styles.Composite(ref result.Format, ref format);
                    if ((styleInfo.IsBorderSet()))
                    {
                        border = styleInfo.Border;
                    }
                }
            }
            // Modern style is on when the Style legacy flag is cleared. It is passed to every
            // IsLocked check and gates the render-style refresh before PaintCell.
            bool modernStyle = (this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            bool editOverlap = false;
            // The border widths start at zero, and the inner rectangle starts as the full cell.
            // ApplySelectionAppearance may change all of them through ref, and the border fill
            // strips near the end depend on the widths it leaves.
            int leftBorderWidth = 0;
            int rightBorderWidth = 0;
            int topBorderWidth = 0;
            int bottomBorderWidth = 0;
            int cellLeft = left;
            int cellTop = top;
            int cellWidth = width;
            int cellHeight = height;
            // Returns through ref whether the cell is selected, the per-side border widths, the
            // inner rectangle used for content, and editOverlap. The border argument is read from
            // the current format, which includes any footer style composited above.
            ApplySelectionAppearance(spread, interactive, ref cellSelected, ref leftBorderWidth, ref rightBorderWidth, global::CellPainter.GetBorder(ref result.Format, Owner.Workbook, false), rightToLeft, ref topBorderWidth, ref bottomBorderWidth, left, top, width, height, gridLeft, gridTop, gridRight, gridBottom, borderLeft, borderRight, borderTop, ref cellLeft, ref cellTop, ref cellWidth, ref cellHeight, ref editOverlap, sheet, columnSegment, rowBand, span, selectionModel, operationMode, row, column, activeRow, activeColumn, appearance, hoverRow, hoverColumn, paneRow, paneColumn, printing, isPreview);
            bool isGroup = false;
            FarPoint.Win.Spread.Model.IGroupSupport groupSupport = null;
            FarPoint.Win.Spread.Model.IGroupFooterSupport groupFooterSupport2 = null;
            // Both interfaces are cast from the same data model. groupFooterSupport2 is therefore
            // non-null whenever isGroupFooter was set above, and the footer-appearance step relies
            // on this.
            groupSupport = sheet.Models.Data as FarPoint.Win.Spread.Model.IGroupSupport;
            groupFooterSupport2 = sheet.Models.Data as FarPoint.Win.Spread.Model.IGroupFooterSupport;
            if (groupSupport != null)
            {
                isGroup = groupSupport.IsGroup(row);
            }
            // The band origin and segment index are captured before any geometry changes. They are
            // only passed through to the error-icon and note-indicator helpers.
            int rowOrigin = rowBand.Origin;
            int columnOrigin = columnSegment.Index;
            string errorText = null;
            Rectangle errorBounds = Rectangle.Empty;
            // enhancedBorders is read once here and drives the paint rectangle, clipping and span
            // handling below. The grid-line step near the end queries the control again.
            bool enhancedBorders = this.spreadControl.UsesEnhancedBorders();
            bool paintedBySpan = false;
            // Mode 2 spans go through overflow flags and range bounds. enhancedSpan covers only
            // other span modes under enhanced borders. enhancedBackground and enhancedContent then
            // say which pass was asked for. Example: enhanced borders, a span with Mode 0,
            // paintBackground true and paintContent false give enhancedBackground true and
            // enhancedContent false, so PaintUniversalCell later gets an empty content rectangle
            // and the span rectangle as background.
            bool spanMode2 = span != null && span.Mode == 2;
            bool otherSpanMode = span != null && span.Mode != 2;
            bool enhancedSpan = enhancedBorders && otherSpanMode;
            bool enhancedBackground = paintBackground && enhancedSpan;
            bool enhancedContent = paintContent && enhancedSpan;
            // If the format names no renderer, the active skin's renderer is used. A universal
            // cell type is painted through the shared painter and PaintUniversalCell. Any other renderer
            // goes through m_ba.
            FarPoint.Win.Spread.CellType.IRenderer renderer = CellPainter.GetRenderer(ref result.Format) ?? spread.ActiveSkin.Renderer;
            // isUniversal and universalCellType are fixed here. The general-renderer step below
            // may replace renderer, but these two keep their values, and the universal branches
            // paint through universalCellType.
            FarPoint.Win.Spread.CellType.IUniversalCellType universalCellType = renderer as FarPoint.Win.Spread.CellType.IUniversalCellType;
            bool isUniversal = universalCellType != null;
            // When this returns false, the whole content block is skipped. Sparklines, error
            // icons, grid lines, borders, note, filter and focus below still run, because they sit
            // outside this block.
            if (EvaluateEditingOverlap(interactive, editOverlap, row, column, columnSegment, rowBand, span, cellWidth, cellHeight))
            {
                Region region = null;
                FarPoint.Win.Spread.CellType.ICellType cellType = CellPainter.GetCellType(ref result.Format);
                Image image = null;
                bool disposeImage = false;
                // A group header row is painted as a group bar instead of a normal cell. In column
                // 0 the bar is one pixel taller.
                if (isGroup)
                {
                    if (column == 0)
                    {
                        cellHeight++;
                    }
                    FarPoint.Win.Spread.Model.Group group = groupSupport.GetGroup(row);
                    // The shared column header renderer's text alignment is changed for the bar
                    // and put back in finally, so a throw inside PaintGroupBarCell does not leave
                    // the other header painting with the wrong alignment.
                    ButtonTextAlign textAlign = columnHeaderRenderer.TextAlign;
                    try
                    {
                        // The clip is saved and narrowed only when a clip rectangle was given, and
                        // it is put back right after the bar is painted.
                        bool restoreClip = clipRectangle != Rectangle.Empty;
                        Region savedClip = null;
                        if (restoreClip)
                        {
                            savedClip = graphics.Clip;
                            graphics.IntersectClip(clipRectangle);
                        }
                        columnHeaderRenderer.TextAlign = ButtonTextAlign.TextRightPictLeft;
                        PaintGroupBarCell(null, graphics, cellLeft, cellTop, cellWidth, cellHeight, appearance, group, value, zoomFactor, sheet, false, printing);
                        if (restoreClip)
                        {
                            graphics.Clip = savedClip;
                        }
                    }
                    finally
                    {
                        columnHeaderRenderer.TextAlign = textAlign;
                    }
                }
                else
                {
                    // Nesting indent strips are drawn only in the group column, and never on a
                    // group-footer row's group column.
                    if (!isGroupFooter || column != groupColumn)
                    {
                        if (groupSupport != null && column == groupColumn)
                        {
                            int indent = 0;
                            int groupRow = 0;
                            // Counts leading group rows but stops at 2. A count above 1 means rows
                            // 0 and 1 are both group rows. Example: if row 0 is a group and row 1
                            // is not, groupRow ends at 1 and no indent is drawn.
                            while (groupSupport.IsGroup(groupRow) && groupRow < 2)
                            {
                                groupRow++;
                            }
                            if (groupRow > 1)
                            {
                                groupRow = 0;
                                // Walks the leading group rows. Each group whose first child row
                                // is itself a Group adds one indent strip in that group's
                                // IndentColor, grayscaled when the appearance is grayscale. The
                                // strips stack inward: in left-to-right mode cellLeft advances
                                // past each strip, and in right-to-left mode each strip sits at
                                // the current right edge. Example: two nested levels with indent
                                // 10 and a 100-pixel cell leave cellWidth 80, and in left-to-right
                                // mode cellLeft moves 20 to the right.
                                while (groupSupport.IsGroup(groupRow) && groupRow < sheet.RowCount)
                                {
                                    FarPoint.Win.Spread.Model.Group group2 = groupSupport.GetGroup(groupRow);
                                    if (group2.Rows[0] is FarPoint.Win.Spread.Model.Group)
                                    {
                                        GroupInfo groupInfo2 = GetGroupInfoForGroup(group2, sheet);
                                        indent = groupInfo2.Indent;
                                        Brush brush = new SolidBrush((appearance.IsGrayscale ? ElementWindowless.ToGrayscale(groupInfo2.IndentColor) : groupInfo2.IndentColor));
                                        Rectangle rect = (!IsLeftToRight()) ? new Rectangle(cellLeft + (cellWidth - indent), cellTop, indent, cellHeight + 1) : new Rectangle(cellLeft, cellTop, indent, cellHeight + 1);
                                        if (IsLeftToRight())
                                        {
                                            cellLeft += indent;
                                        }
                                        // The strip is clipped to the current clip bounds, so
                                        // strips outside the visible area are not filled. The
                                        // brush is disposed after each strip.
                                        rect.Intersect(Rectangle.Round(graphics.ClipBounds));
                                        if (!rect.IsEmpty)
                                        {
                                            graphics.FillRectangle(brush, rect);
                                        }
                                        brush.Dispose();
                                        cellWidth -= indent;
                                    }
                                    groupRow++;
                                }
                            }
                        }
                    }
                    // When clipping to bounds, the inner rectangle is cut to clipBounds. If there
                    // is no overlap, Intersect yields an empty rectangle, so the size check
                    // further down skips content painting.
                    if (clipToBounds)
                    {
                        Rectangle clippedBounds = new Rectangle(cellLeft, cellTop, cellWidth, cellHeight);
                        clippedBounds.Intersect(clipBounds);
                        cellLeft = clippedBounds.X;
                        cellTop = clippedBounds.Y;
                        cellWidth = clippedBounds.Width;
                        cellHeight = clippedBounds.Height;
                    }
                    Rectangle cellRect = new Rectangle(cellLeft, cellTop, cellWidth, cellHeight);
                    Rectangle paintRect;
                    // Without enhanced borders the background covers only the inner cell. With
                    // them it spans the whole column segment and row band, extended one pixel
                    // upward, plus one pixel leftward in left-to-right mode, and one pixel wider
                    // and taller. A zero-width segment gives an empty rectangle.
                    if (!enhancedBorders)
                    {
                        paintRect = cellRect;
                    }
                    else
                    {
                        int segmentWidth = columnSegment.Width;
                        if (segmentWidth == 0)
                        {
                            paintRect = Rectangle.Empty;
                        }
                        else if (rightToLeft)
                        {
                            paintRect = new Rectangle(columnSegment.Start, rowBand.Start - 1, segmentWidth + 1, rowBand.Count + 1);
                        }
                        else
                        {
                            paintRect = new Rectangle(columnSegment.Start - 1, rowBand.Start - 1, segmentWidth + 1, rowBand.Count + 1);
                        }
                    }
                    if (interactive)
                    {
                        // Hover is true only when the filter is hovered, the mouse is active, and
                        // the current cursor position, converted to the control's client
                        // coordinates, falls inside the paint rectangle. Printing and other
                        // non-interactive paints take the direction from the parameter instead.
                        bool hovered = isFilterHovered && IsMouseActive && paintRect.Contains(spread.PointToClient(System.Windows.Forms.Control.MousePosition));
                        appearance.MouseOver = hovered;
                        appearance.ShowActive = hovered;
                        appearance.RightToLeft = spread.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
                    }
                    else
                    {
                        appearance.RightToLeft = rightToLeft;
                    }
                    Rectangle bounds = new Rectangle(cellLeft, cellTop, cellWidth, cellHeight);
                    // A footer cell takes the group's footer appearance and then any column style
                    // on top of it. If neither supplies a font, the font the appearance had before
                    // is put back.
                    if (isGroupFooter)
                    {
                        Font font = appearance.Font;
                        FarPoint.Win.Spread.Model.GroupFooter groupFooter = groupFooterSupport2.GetGroupFooter(row);
                        GroupInfo groupInfo3 = GetGroupInfoForGroup(groupFooter.Group, sheet);
                        groupInfo3.GetFooterAppearance(appearance);
                        if (styleInfo != null)
                        {
                            ApplyStyleToAppearance(appearance, styleInfo);
                        }
                        if (appearance.Font == null)
                        {
                            appearance.Font = font;
                        }
                    }
                    // The appearance padding object is changed in place. The format's padding is
                    // created and stored into result.Format when missing, so the CopyFrom calls
                    // below always have a target.
                    CellPadding cellPadding = appearance.CellPadding;
                    CellPadding styleCellPadding = CellPainter.GetCellPadding(ref result.Format);
                    if (styleCellPadding == null)
                    {
                        styleCellPadding = new CellPadding();
                        CellPainter.SetCellPadding(ref result.Format, styleCellPadding);
                    }
                    // Right-to-left swaps the horizontal padding. Example: Left 2 and Right 5
                    // become Left 5 and Right 2, and the format padding is synced to match.
                    if (appearance.RightToLeft)
                    {
                        int paddingLeft = cellPadding.Left;
                        cellPadding.Left = cellPadding.Right;
                        cellPadding.Right = paddingLeft;
                        styleCellPadding.CopyFrom(cellPadding, true);
                    }
                    // The general-renderer path applies only to universal types in modern style. A
                    // value that yields an image switches to ImageCellType. Otherwise a shared
                    // GeneralCellType, created on first use, is oriented from the format, and the
                    // value is aligned and formatted for display before painting.
                    if (useGeneralRenderer && isUniversal && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                    {
                        // disposeImage records whether the image was created here. It is disposed
                        // after the content block, unless the span-background shortcut was taken.
                        image = (value == null ? null : TryGetImageFromValue(ref ImageCellType, ref value, out disposeImage));
                        if (image != null)
                        {
                            renderer = ImageCellType;
                        }
                        else
                        {
                            if (DefaultCellType == null)
                            {
                                DefaultCellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
                            }
                            renderer = ApplyTextOrientation(DefaultCellType, ref result.Format);
                            if (value != null)
                            {
                                appearance.HorizontalAlignment = ResolveHorizontalAlignment(appearance, value, ref result.Format);
                                value = FormatCellValue(value, ref result.Format, sheet.Worksheet);
                            }
                        }
                    }
                    // When the cell type can overflow, the padding on the side the text spills
                    // toward is removed. Left or General alignment clears the trailing side (right
                    // in left-to-right mode, left in right-to-left mode), Center clears both
                    // sides, and Right clears the leading side. IsRowSelectorVisible is set to
                    // true on the appearance here.
                    if (spread.AllowCellOverflow)
                    {
                        if (((!isUniversal) ? (renderer != null && renderer.CanOverflow()) : universalCellType.CanOverflow(painter)))
                        {
                            appearance.IsRowSelectorVisible = spread.AllowCellOverflow;
                            CellHorizontalAlignment cellHorizontalAlignment = AlignmentHelper.ToCellHorizontalAlignment(result.Format.Alignment.HAlignment);
                            if (cellHorizontalAlignment == CellHorizontalAlignment.Left || cellHorizontalAlignment == CellHorizontalAlignment.General)
                            {
                                if (appearance.RightToLeft)
                                {
                                    cellPadding.Left = 0;
                                }
                                else
                                {
                                    cellPadding.Right = 0;
                                }
                            }
                            else if (cellHorizontalAlignment == CellHorizontalAlignment.Center)
                            {
                                cellPadding.Left = 0;
                                cellPadding.Right = 0;
                            }
                            else if (cellHorizontalAlignment == CellHorizontalAlignment.Right)
                            {
                                if (appearance.RightToLeft)
                                {
                                    cellPadding.Right = 0;
                                }
                                else
                                {
                                    cellPadding.Left = 0;
                                }
                            }
                        }
                    }
                    // The padding in result.Format is re-synced after the overflow adjustments, so
                    // the format and the appearance carry the same values when the cell is
                    // painted.
                    styleCellPadding.CopyFrom(cellPadding, true);
                    // Footer cells whose cell type supports parse formats have their parse format
                    // set to empty values before painting.
                    if (isGroupFooter && cellType is FarPoint.Win.Spread.Model.IParseFormatSupport)
                    {
                        ((FarPoint.Win.Spread.Model.IParseFormatSupport)cellType).SetParseFormat('\0', '\0', string.Empty, null);
                    }
                    // Content is painted only for a positive inner size. A cell clipped away or
                    // shrunk by indent strips skips straight to the error and image handling.
                    if (cellWidth > 0 && cellHeight > 0)
                    {
                        GrapeCity.Spreadsheet.Workbook workbook = Owner.Workbook;
                        GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
                        bool displayFormulas = worksheet.View.DisplayFormulas;
                        IFunctionVisualizer functionVisualizer;
                        // While formulas are displayed, only a LocalImage value with no formula
                        // expression gets the image visualizer. Otherwise the visualizer from the
                        // executed result is used, falling back to the image visualizer for
                        // CellImage values.
                        if (displayFormulas)
                        {
                            functionVisualizer = ((!(value is LocalImage)) ? null : ((worksheet.GetExpression2(modelRow, modelColumn, out bool isArrayFormula) == null) ? FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible : null));
                        }
                        else
                        {
                            functionVisualizer = result.FunctionVisualizer;
                            if (functionVisualizer == null && value is CellImage)
                            {
                                functionVisualizer = FarPoint.Win.Spread.Visualization.ImageVisualizer.ExcelCompatible;
                            }
                        }
                        // hideCell is true only for a visual visualizer that reports the cell
                        // should not be shown. In that case normal painting is skipped, and the
                        // visualizer paints the cell in the block further down.
                        bool notVisual = functionVisualizer == null || !functionVisualizer.IsVisual;
                        bool hideCell = !notVisual && !functionVisualizer.IsShowCell(value);
                        if (notVisual || !hideCell)
                        {
                            bool painted = false;
                            // The selection-renderer path needs a background pass, a universal
                            // type, or a mode-2 span, plus selection painting requested, a
                            // selected cell, and selection not suppressed. The non-short-circuit &
                            // evaluates each operand.
                            if ((paintBackground || universalCellType != null || (universalCellType == null && span != null && span.Mode == 2)) & paintSelection & cellSelected && !suppressSelection)
                            {
                                if (selectionStyle == SelectionStyles.SelectionRenderer || selectionStyle == 0)
                                {
                                    // painted is set even when renderer is null, which keeps the
                                    // ordinary path below from also running for this selected
                                    // cell.
                                    painted = true;
                                    if (renderer != null)
                                    {
                                        // On screen, when the stored scale differs from the zoom,
                                        // the fonts are backed up before painting and restored
                                        // afterward. The restore is skipped when the
                                        // span-background shortcut set paintedBySpan.
                                        bool rescale = ScaleDimensionX != this.ZoomFactor && !printing;
                                        appearance.ScaleDimensionX = scaleX;
                                        if (rescale)
                                        {
                                            appearance.BackupFonts();
                                        }
                                        if (universalCellType != null)
                                        {
                                            bool displayFormulas2 = displayFormulas && value != null && universalCellType.SupportDisplayFormulas;
                                            displayFormulas2 = TryGetFormulaDisplay(sheet, modelRow, modelColumn, displayFormulas2, ref result.Format, ref value);
                                            // On this path the painter is told the cell is not
                                            // selected. The ordinary path instead derives
                                            // IsSelected from paintSelected.
                                            painter.IsSelected = false;
                                            painter.IsLocked = (spread != null && !spread.Enabled) || (isProtected && global::CellPainter.IsLocked(ref result.Format, modernStyle));
                                            painter.RendererSettings = rendererSettings;
                                            painter.CellAppearance = appearance;
                                            // The painter's zoom is swapped for this cell's zoom
                                            // and put back after painting on each branch below.
                                            float zoomFactorIncludeDpi = painter.ZoomFactorIncludeDpi;
                                            painter.ZoomFactorIncludeDpi = zoomFactor;
                                            if (painter.IsLocked)
                                            {
                                                painter.LockBackColor = appearance.LockBackColor;
                                                painter.LockForeColor = appearance.LockForeColor;
                                            }
                                            if (appearance.ContainsSelection)
                                            {
                                                painter.SelectionFont = appearance.SelectionFont;
                                            }
                                            // Under enhanced borders, a mode-2 span's
                                            // background-only pass paints just the background over
                                            // paintRect with an empty content rectangle.
                                            // paintedBySpan then suppresses sparkline, error icon,
                                            // grid, border, filter and focus painting for this
                                            // call; the note indicator is still drawn.
                                            if (enhancedBorders && !paintContent && span != null && span.Mode == 2)
                                            {
                                                PaintUniversalCell(painter, this, universalCellType, Rectangle.Empty, paintRect, null, ref result, value);
                                                painter.ZoomFactorIncludeDpi = zoomFactorIncludeDpi;
                                                paintedBySpan = true;
                                            }
                                            else
                                            {
                                                // Painting happens for a mode-2 span without
                                                // enhanced borders, for either enhanced span pass,
                                                // or whenever content was requested.
                                                if (((!enhancedBorders && spanMode2) || enhancedBackground) || enhancedContent || paintContent)
                                                {
                                                    if (useSpan && span != null)
                                                    {
                                                        if (span.Mode == 2)
                                                        {
                                                            // A mode-2 span writes overflow flags into
                                                            // result.Format. Without enhanced borders, the
                                                            // background is widened to the bounds GetRangeBounds
                                                            // returns for this row and the span's Row and
                                                            // LastRow.
                                                            painter.ApplyOverflowFlags(span, ref result.Format);
                                                            if (!enhancedBorders)
                                                            {
                                                                paintRect = painter.GetRangeBounds(this, row, span.Row, row, span.LastRow);
                                                            }
                                                        }
                                                        else if (enhancedBorders)
                                                        {
                                                            if (rightToLeft)
                                                            {
                                                                // Other span modes under enhanced borders use the
                                                                // span's view rectangle, grown one pixel up, left in
                                                                // left-to-right mode, and one pixel wider and
                                                                // taller, matching the segment rectangle built
                                                                // earlier.
                                                                paintRect = new Rectangle(span.ViewColumn, span.ViewRow - 1, span.ViewColumnCount + 1, span.ViewRowCount + 1);
                                                            }
                                                            else
                                                            {
                                                                paintRect = new Rectangle(span.ViewColumn - 1, span.ViewRow - 1, span.ViewColumnCount + 1, span.ViewRowCount + 1);
                                                            }
                                                        }
                                                    }
                                                    if (!enhancedBorders)
                                                    {
                                                        region = null;
                                                        // When printing with a non-empty print area that
                                                        // meets the current clip bounds, the clip is saved
                                                        // and narrowed to the print area, then restored
                                                        // right after painting.
                                                        if (printing && !this.spreadControl.PageState.PrintArea.IsEmpty && graphics.ClipBounds.IntersectsWith(this.spreadControl.PageState.PrintArea))
                                                        {
                                                            region = graphics.Clip;
                                                            graphics.IntersectClip(this.spreadControl.PageState.PrintArea);
                                                        }
                                                    }
                                                    if (!enhancedSpan)
                                                    {
                                                        PaintUniversalCell(painter, this, universalCellType, cellRect, paintRect, null, ref result, value);
                                                    }
                                                    else
                                                    {
                                                        // An enhanced span passes an empty rectangle for
                                                        // whichever pass was not requested, so content and
                                                        // background are painted in separate calls.
                                                        PaintUniversalCell(painter, this, universalCellType, (enhancedContent ? cellRect : Rectangle.Empty), (enhancedBackground ? paintRect : Rectangle.Empty), null, ref result, value);
                                                    }
                                                    if (!enhancedBorders && region != null)
                                                    {
                                                        graphics.Clip = region;
                                                    }
                                                }
                                                painter.ZoomFactorIncludeDpi = zoomFactorIncludeDpi;
                                            }
                                        }
                                        else if (renderer != null)
                                        {
                                            // Formula display on a non-universal renderer takes
                                            // alignment from the format, removes the text indent,
                                            // and turns on DisplayFormulas. The flag is switched
                                            // off again after painting.
                                            bool showFormula = value != null && displayFormulas && renderer is FarPoint.Win.Spread.CellType.IDisplayFormulaSupport;
                                            showFormula = TryGetFormulaDisplay(sheet, modelRow, modelColumn, showFormula, ref result.Format, ref value);
                                            if (showFormula)
                                            {
                                                GrapeCity.Spreadsheet.Alignment alignment = result.Format.Alignment;
                                                appearance.HorizontalAlignment = AlignmentHelper.ToCellHorizontalAlignment(alignment.HAlignment);
                                                appearance.VerticalAlignment = AlignmentHelper.ToCellVerticalAlignment(alignment.VAlignment);
                                                appearance.TextIndent = 0;
                                                appearance.DisplayFormulas = true;
                                            }
                                            // region holds only the clip from before any
                                            // narrowing. If both the span clip and the print area
                                            // apply, the second step does not overwrite region, so
                                            // one restore undoes both intersections.
                                            bool clipToSpan = !clipRectangle.IsEmpty && span != null && span.Mode == 2;
                                            if (clipToSpan || !enhancedBorders)
                                            {
                                                region = null;
                                                if (clipToSpan)
                                                {
                                                    region = graphics.Clip;
                                                    graphics.IntersectClip(clipRectangle);
                                                }
                                                if (!enhancedBorders && printing && !this.spreadControl.PageState.PrintArea.IsEmpty && graphics.ClipBounds.IntersectsWith(this.spreadControl.PageState.PrintArea))
                                                {
                                                    if (!clipToSpan)
                                                    {
                                                        region = graphics.Clip;
                                                    }
                                                    graphics.IntersectClip(this.spreadControl.PageState.PrintArea);
                                                }
                                            }
                                            // Painted as not selected. The cell counts as locked
                                            // when the control is disabled, or when the sheet is
                                            // protected and the format marks the cell locked.
                                            global::CellPainter.PaintCell(renderer, sheet, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, row, column, graphics, bounds, appearance, value, false, (spread != null && !spread.Enabled) || (isProtected && global::CellPainter.IsLocked(ref result.Format, modernStyle)), zoomFactor, rendererSettings);
                                            if (clipToSpan || !enhancedBorders)
                                            {
                                                if (region != null)
                                                {
                                                    graphics.Clip = region;
                                                }
                                            }
                                            if (showFormula)
                                            {
                                                appearance.DisplayFormulas = false;
                                            }
                                        }
                                        if (rescale && !paintedBySpan)
                                        {
                                            appearance.RestoreFonts();
                                        }
                                    }
                                }
                            }
                            // Runs for unselected cells, for selection styles other than
                            // SelectionRenderer and 0, and when the selection-renderer condition
                            // failed.
                            if (!painted)
                            {
                                // With the other selection styles the cell painter draws the
                                // selection itself, so paintSelected is passed down as the
                                // selected state.
                                bool paintSelected = selectionStyle != SelectionStyles.SelectionRenderer && selectionStyle != 0 && (paintSelection && cellSelected && !suppressSelection);
                                // Caching applies only to mode-0 spans when spans are used and a
                                // cache was supplied. The slot is 1 for a selected look and 0
                                // otherwise. Example: a selected cell in a cached span draws
                                // cachedBitmaps[1] and skips painting.
                                bool useCache = span != null && useSpan && span.Mode == 0 && bitmapCache != null;
                                bool needsPaint = true;
                                int index = paintSelected ? 1 : 0;
                                Bitmap[] cachedBitmaps = null;
                                Bitmap bitmap = null;
                                if (useCache && bitmapCache.TryGetValue(span, out cachedBitmaps) && cachedBitmaps != null)
                                {
                                    bitmap = cachedBitmaps[index];
                                    if (bitmap != null)
                                    {
                                        graphics.DrawImageUnscaled(bitmap, cellLeft, cellTop);
                                        needsPaint = false;
                                    }
                                }
                                if (needsPaint && renderer != null && (paintBackground || universalCellType != null || (universalCellType == null && span != null && span.Mode == 2)))
                                {
                                    // Caching is narrowed to RichTextCellType renderers. The
                                    // bitmap is cell-sized, and the transform shifts drawing so
                                    // the cell's corner lands at the bitmap origin. Example:
                                    // cellLeft 120 and cellTop 40 map a draw at (120, 40) to (0,
                                    // 0).
                                    useCache = useCache && renderer is FarPoint.Win.Spread.CellType.RichTextCellType;
                                    Graphics originalGraphics = graphics;
                                    if (useCache)
                                    {
                                        bitmap = new Bitmap(cellWidth, cellHeight, originalGraphics);
                                        graphics = Graphics.FromImage(bitmap);
                                        graphics.TranslateTransform(-cellLeft, -cellTop);
                                    }
                                    bool rescale2 = !printing && ScaleDimensionX != this.ZoomFactor;
                                    appearance.ScaleDimensionX = scaleX;
                                    if (rescale2)
                                    {
                                        appearance.BackupFonts();
                                    }
                                    if (universalCellType != null)
                                    {
                                        bool displayFormulas3 = value != null && worksheet.View.DisplayFormulas && universalCellType.SupportDisplayFormulas;
                                        displayFormulas3 = TryGetFormulaDisplay(sheet, modelRow, modelColumn, displayFormulas3, ref result.Format, ref value);
                                        // The painter is marked hidden whenever formulas are being
                                        // displayed for this universal cell.
                                        painter.IsHidden = displayFormulas3;
                                        painter.IsSelected = (paintSelected && cellSelected && !suppressSelection);
                                        painter.IsLocked = (spread != null && !spread.Enabled) || (isProtected && global::CellPainter.IsLocked(ref result.Format, modernStyle));
                                        float zoomFactorIncludeDpi2 = painter.ZoomFactorIncludeDpi;
                                        painter.ZoomFactorIncludeDpi = zoomFactor;
                                        painter.RendererSettings = rendererSettings;
                                        painter.CellAppearance = appearance;
                                        if (painter.IsLocked)
                                        {
                                            painter.LockBackColor = appearance.LockBackColor;
                                            painter.LockForeColor = appearance.LockForeColor;
                                        }
                                        // Selection colors are copied to the painter only when it
                                        // paints the cell as selected.
                                        if (painter.IsSelected)
                                        {
                                            painter.SelectionBackColor = appearance.SelectionBackColor;
                                            painter.SelectionForeColor = appearance.SelectionForeColor;
                                        }
                                        if (appearance.ContainsSelection)
                                        {
                                            painter.SelectionFont = appearance.SelectionFont;
                                        }
                                        if (enhancedBorders && !paintContent && span != null && span.Mode == 2)
                                        {
                                            PaintUniversalCell(painter, this, universalCellType, Rectangle.Empty, paintRect, null, ref result, value);
                                            painter.ZoomFactorIncludeDpi = zoomFactorIncludeDpi2;
                                            paintedBySpan = true;
                                        }
                                        else
                                        {
                                            if (((!enhancedBorders && spanMode2) || enhancedBackground) || enhancedContent || paintContent)
                                            {
                                                Region savedClip2 = null;
                                                if (useSpan && span != null)
                                                {
                                                    if (span.Mode == 2)
                                                    {
                                                        painter.ApplyOverflowFlags(span, ref result.Format);
                                                        if (!enhancedBorders)
                                                        {
                                                            paintRect = painter.GetRangeBounds(this, row, span.Row, row, span.LastRow);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (enhancedBorders)
                                                        {
                                                            if (rightToLeft)
                                                            {
                                                                paintRect = new Rectangle(span.ViewColumn, span.ViewRow - 1, span.ViewColumnCount + 1, span.ViewRowCount + 1);
                                                            }
                                                            else
                                                            {
                                                                paintRect = new Rectangle(span.ViewColumn - 1, span.ViewRow - 1, span.ViewColumnCount + 1, span.ViewRowCount + 1);
                                                            }
                                                        }
                                                        // For spans other than mode 2, the clip is saved.
                                                        // When printing, it is narrowed to the span's
                                                        // printed range, then restored after painting.
                                                        savedClip2 = graphics.Clip;
                                                        if (printing)
                                                        {
                                                            Rectangle printRect = GetPrintCellRange(painter, span, rowBand, columnSegment, out BandRange _, out ColumnSegment _, out BandRange _, out ColumnSegment _);
                                                            graphics.IntersectClip(printRect);
                                                        }
                                                    }
                                                }
                                                if (!enhancedBorders)
                                                {
                                                    region = null;
                                                    if (printing && !this.spreadControl.PageState.PrintArea.IsEmpty && graphics.ClipBounds.IntersectsWith(this.spreadControl.PageState.PrintArea))
                                                    {
                                                        region = graphics.Clip;
                                                        graphics.IntersectClip(this.spreadControl.PageState.PrintArea);
                                                    }
                                                }
                                                if (!enhancedSpan)
                                                {
                                                    PaintUniversalCell(painter, this, universalCellType, cellRect, paintRect, null, ref result, value);
                                                }
                                                else
                                                {
                                                    PaintUniversalCell(painter, this, universalCellType, (enhancedContent ? cellRect : Rectangle.Empty), (enhancedBackground ? paintRect : Rectangle.Empty), null, ref result, value);
                                                }
                                                if (!enhancedBorders && region != null)
                                                {
                                                    graphics.Clip = region;
                                                }
                                                if (savedClip2 != null)
                                                {
                                                    graphics.Clip = savedClip2;
                                                }
                                            }
                                            painter.ZoomFactorIncludeDpi = zoomFactorIncludeDpi2;
                                        }
                                    }
                                    else if (renderer != null)
                                    {
                                        bool displayFormulas4 = value != null && worksheet.View.DisplayFormulas && renderer is FarPoint.Win.Spread.CellType.IDisplayFormulaSupport;
                                        displayFormulas4 = TryGetFormulaDisplay(sheet, modelRow, modelColumn, displayFormulas4, ref result.Format, ref value);
                                        if (displayFormulas4)
                                        {
                                            GrapeCity.Spreadsheet.Alignment alignment2 = result.Format.Alignment;
                                            appearance.HorizontalAlignment = AlignmentHelper.ToCellHorizontalAlignment(alignment2.HAlignment);
                                            appearance.VerticalAlignment = AlignmentHelper.ToCellVerticalAlignment(alignment2.VAlignment);
                                            appearance.TextIndent = 0;
                                            appearance.DisplayFormulas = true;
                                        }
                                        bool clipToSpan2 = !clipRectangle.IsEmpty && span != null && span.Mode == 2;
                                        if (clipToSpan2 || !enhancedBorders)
                                        {
                                            region = null;
                                            if (clipToSpan2)
                                            {
                                                region = graphics.Clip;
                                                graphics.IntersectClip(clipRectangle);
                                            }
                                            if (!enhancedBorders && printing && !this.spreadControl.PageState.PrintArea.IsEmpty && graphics.ClipBounds.IntersectsWith(this.spreadControl.PageState.PrintArea))
                                            {
                                                if (!clipToSpan2)
                                                {
                                                    region = graphics.Clip;
                                                }
                                                graphics.IntersectClip(this.spreadControl.PageState.PrintArea);
                                            }
                                        }
                                        // In modern style, with renderer settings supplied, a base
                                        // cell type that does not use legacy text rendering gets
                                        // its executed render style recomputed with the calculated
                                        // style before painting.
                                        if (modernStyle && rendererSettings != null)
                                        {
                                            FarPoint.Win.Spread.CellType.BaseCellType baseCellType = renderer as FarPoint.Win.Spread.CellType.BaseCellType;
                                            if (baseCellType != null && !baseCellType.LegacyTextRenderCore)
                                            {
                                                workbook.Styles.GetRenderStyle(worksheet, row, column, GrapeCity.Spreadsheet.CellRenderOptions.CalculatedStyle, out rendererSettings.executedResult);
                                            }
                                        }
                                        global::CellPainter.PaintCell(renderer, sheet, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, row, column, graphics, bounds, appearance, value, (paintSelected && cellSelected && !suppressSelection), (spread != null && !spread.Enabled) || (isProtected && global::CellPainter.IsLocked(ref result.Format, modernStyle)), zoomFactor, rendererSettings);
                                        if (clipToSpan2 || !enhancedBorders)
                                        {
                                            if (region != null)
                                            {
                                                graphics.Clip = region;
                                            }
                                        }
                                        if (displayFormulas4)
                                        {
                                            appearance.DisplayFormulas = false;
                                        }
                                    }
                                    // When the span-background shortcut was not taken, fonts are
                                    // restored. A newly rendered cache bitmap has its Graphics
                                    // disposed, the original Graphics restored, and is stored in
                                    // its slot, with the two-slot array created and added on first
                                    // use. It is then drawn onto the target.
                                    if (!paintedBySpan)
                                    {
                                        if (rescale2)
                                        {
                                            appearance.RestoreFonts();
                                        }
                                        if (useCache)
                                        {
                                            graphics.Dispose();
                                            graphics = originalGraphics;
                                            if (cachedBitmaps == null)
                                            {
                                                cachedBitmaps = new Bitmap[2];
                                                bitmapCache.Add(span, cachedBitmaps);
                                            }
                                            cachedBitmaps[index] = bitmap;
                                            graphics.DrawImageUnscaled(bitmap, cellLeft, cellTop);
                                        }
                                    }
                                }
                            }
                        }
                        // When the visualizer hides the cell, it paints in its place. If it cannot
                        // draw backgrounds, the format's fill is painted first over paintRect,
                        // using span geometry under enhanced borders.
                        if (hideCell)
                        {
                            FarPoint.Win.Spread.Visualization.FunctionVisualizer functionVisualizer2 = functionVisualizer as FarPoint.Win.Spread.Visualization.FunctionVisualizer;
                            if (functionVisualizer2 != null)
                            {
                                if (paintBackground && !functionVisualizer2.IsBackgroundSupported)
                                {
                                    if ((useSpan && span != null) && enhancedBorders)
                                    {
                                        if (span.Mode == 2)
                                        {
                                            painter.ApplyOverflowFlags(span, ref result.Format);
                                        }
                                        else if (rightToLeft)
                                        {
                                            paintRect = new Rectangle(span.ViewColumn, span.ViewRow - 1, span.ViewColumnCount + 1, span.ViewRowCount + 1);
                                        }
                                        else
                                        {
                                            paintRect = new Rectangle(span.ViewColumn - 1, span.ViewRow - 1, span.ViewColumnCount + 1, span.ViewRowCount + 1);
                                        }
                                    }
                                    bool disposeBrush;
                                    // The brush is built from the format fill, grayscaled if the
                                    // painter is grayscale, and disposed only when the conversion
                                    // says it was created for this call.
                                    Brush brush2 = (painter.IsGrayscale ? GdiExtensions.ToGdiGrayscaleBrush(result.Format.Fill, workbook, ref paintRect, out disposeBrush) : GdiExtensions.ToGdiBrush(result.Format.Fill, workbook, ref paintRect, out disposeBrush));
                                    if (brush2 != null)
                                    {
                                        FarPoint.Win.Spread.CellType.UniversalCellType.FillBrushRect(graphics, paintRect, brush2);
                                        if (disposeBrush)
                                        {
                                            brush2.Dispose();
                                        }
                                    }
                                }
                                if ((!enhancedBorders && spanMode2) || paintContent)
                                {
                                    float zoomFactorIncludeDpi3 = painter.ZoomFactorIncludeDpi;
                                    // The visualizer gets the zoom divided by the view scale, and
                                    // the painter's zoom is put back afterward. Example:
                                    // zoomFactor 1.5 on screen with scaleX 1.5 gives 1.0; when
                                    // printing, scaleX is 1 and the zoom passes through unchanged.
                                    painter.ZoomFactorIncludeDpi = zoomFactor / scaleX;
                                    functionVisualizer2.PaintCell(painter, bounds, value, ref result.Format);
                                    painter.ZoomFactorIncludeDpi = zoomFactorIncludeDpi3;
                                }
                            }
                        }
                    }
                }
                // Error-icon bounds are computed only here, inside the content block, so errorText
                // and errorBounds stay null and empty when that block was skipped.
                if (!paintedBySpan)
                {
                    if (showErrors)
                    {
                        ComputeErrorIconBounds(graphics, columnSegment, rowBand, span, gridLeft, gridTop, gridRight, borderLeft, borderRight, borderTop, leftBorderWidth, rightBorderWidth, topBorderWidth, zoomFactor, cellLeft, cellTop, cellWidth, cellHeight, sheet, row, column, rowOrigin, columnOrigin, cellType, appearance, ref errorText, ref errorBounds, clipToBounds, clipBounds);
                    }
                    if (disposeImage)
                    {
                        image.Dispose();
                    }
                }
            }
            if (!paintedBySpan)
            {
                // Universal cells draw the sparkline in the content pass, others in the background
                // pass. The width is the span's view column count for a mode-0 span and the
                // segment width otherwise. When printing without color, the sparkline is drawn
                // grayscale.
                if ((((!enhancedBorders && spanMode2) || paintContent) && isUniversal) || (!isUniversal && paintBackground))
                {
                    PaintSparkline(painter, graphics, left, top, (span == null || span.Mode != 0) ? columnSegment.Width : span.ViewColumnCount, height, sheet, modelRow, modelColumn, printing && !sheet.PrintInfo.ShowColor);
                }
                if (showErrors)
                {
                    PaintErrorIcon(graphics, cellLeft, cellTop, cellWidth, cellHeight, errorText, errorBounds, span, sheet, row, column);
                }
                // left and width may be adjusted here by ref, and the grid lines, border, note
                // bounds and filter button below use the adjusted values.
                ApplyEditingAlignment(span, columnSegment, rowBand, useSpan, appearance, ref left, ref width, interactive, column, hoverColumn, row, sheet);
                // Grid lines are drawn here only without enhanced borders, and when printing only
                // if the sheet prints its grid. The optional clip rectangle is applied and
                // restored around them.
                if (!this.spreadControl.UsesEnhancedBorders())
                {
                    if (!printing || sheet.PrintInfo.ShowGrid)
                    {
                        bool clipGrid = clipRectangle != Rectangle.Empty;
                        Region clip = null;
                        if (clipGrid)
                        {
                            clip = graphics.Clip;
                            graphics.IntersectClip(clipRectangle);
                        }
                        PaintCellWithGroupIndent(graphics, left, top, width, height, row, column, groupColumn, isGroup, sheet, horizontalGridLine, verticalGridLine, appearance, rightToLeft, groupSupport);
                        if (clipGrid)
                        {
                            graphics.Clip = clip;
                        }
                    }
                }
                // Borders are drawn for mode-2 spans, non-universal types, or content passes.
                // clip2 keeps the original clip for the final restore.
                if (border != null && (spanMode2 || !isUniversal || paintContent))
                {
                    Region clip2 = graphics.Clip;
                    bool clipToRectangle = !isUniversal && clipRectangle != Rectangle.Empty;
                    // When printing, a given clip rectangle grown by one pixel replaces the clip
                    // entirely. On screen it is intersected instead.
                    if (printing)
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
                    // A side gets a fill strip only when ApplySelectionAppearance left it a
                    // positive border width and the cell has a positive extent along that side.
                    bool fillLeft = leftBorderWidth > 0 && height + borderTop > 0;
                    bool fillTop = topBorderWidth > 0 && width + borderLeft + borderRight > 0;
                    bool fillRight = rightBorderWidth > 0 && height + borderTop > 0;
                    bool fillBottom = bottomBorderWidth > 0 && width + borderLeft + borderRight > 0;
                    // borderClip is the clip before the border area is applied. On screen it is
                    // restored before PaintBorder, so only the fill strips are limited to the
                    // border area.
                    Region borderClip = graphics.Clip;
                    Rectangle borderArea;
                    if (printing)
                    {
                        int areaLeft;
                        int areaTop;
                        int areaRight;
                        int areaBottom;
                        // A printed multi-cell span takes each edge either from the cell plus its
                        // border widths or from the printed range's start or end segment and band,
                        // depending on the comparisons with span.Row, span.Column, span.LastRow
                        // and span.LastColumn.
                        if (span != null && (span.RowCount > 1 || span.ColumnCount > 1))
                        {
                            PrintInfo printInfo = sheet.PrintInfo;
                            BandRange startBand;
                            ColumnSegment startSegment;
                            BandRange endBand;
                            ColumnSegment endSegment;
                            GetPrintCellRange(painter, span, rowBand, columnSegment, out startBand, out startSegment, out endBand, out endSegment);
                            bool afterStartSegment = span.Row >= startSegment.Index;
                            int leftExtra = (!afterStartSegment || (span.Row == startSegment.Index && printInfo.ShowRowHeaders)) ? 0 : leftBorderWidth + borderLeft;
                            areaLeft = (afterStartSegment ? left : startSegment.Start) - leftExtra;
                            bool afterStartBand = span.Column >= startBand.Origin;
                            int topExtra = (!afterStartBand || (span.Column == startBand.Origin && printInfo.ShowColumnHeaders)) ? 0 : topBorderWidth + borderTop;
                            areaTop = (afterStartBand ? top : startBand.Start) - topExtra;
                            bool beforeEndSegment = span.LastRow <= endSegment.Index;
                            int rightExtra = (!beforeEndSegment) ? 0 : (rightBorderWidth + borderRight);
                            areaRight = (beforeEndSegment ? (left + width) : endSegment.End) + rightExtra;
                            bool beforeEndBand = span.LastColumn <= endBand.Origin;
                            int bottomExtra = (!beforeEndBand) ? 0 : bottomBorderWidth;
                            areaBottom = (beforeEndBand ? (top + height) : endBand.StartPlusCount) + bottomExtra;
                        }
                        else
                        {
                            // Example for a single printed cell: left 100, width 50, border widths
                            // 2, borderLeft 1 and borderRight 1 give left 97 and right 153; top
                            // 20, height 18, topBorderWidth 2, borderTop 1 and bottomBorderWidth 2
                            // give top 17 and bottom 40.
                            areaLeft = left - (leftBorderWidth + borderLeft);
                            areaTop = top - (topBorderWidth + borderTop);
                            areaRight = left + width + rightBorderWidth + borderRight;
                            areaBottom = top + height + bottomBorderWidth;
                        }
                        borderArea = new Rectangle(areaLeft, areaTop, areaRight - areaLeft, areaBottom - areaTop);
                        if (!clipToRectangle)
                        {
                            graphics.SetClip(borderArea);
                        }
                    }
                    else
                    {
                        // On screen the border area is the cell grown by borderLeft, borderRight
                        // and borderTop, with no bottom growth, intersected into the current clip.
                        borderArea = new Rectangle(left - borderLeft, top - borderTop, width + borderLeft + borderRight, height + borderTop);
                        graphics.IntersectClip(borderArea);
                    }
                    GrapeCity.Spreadsheet.Workbook workbook2 = Owner.Workbook;
                    GrapeCity.Spreadsheet.Fill fill = result.Format.Fill;
                    // The strips paint the cell's fill into the border widths. If the fill yields
                    // no brush, the system window brush is used, and only a brush created here is
                    // disposed.
                    if ((fillLeft | fillTop | fillRight | fillBottom) && !fill.IsEmpty())
                    {
                        bool disposeBrush2;
                        Brush brush3 = (appearance.IsGrayscale ? GdiExtensions.ToGdiGrayscaleBrush(fill, workbook2, ref borderArea, out disposeBrush2) : GdiExtensions.ToGdiBrush(fill, workbook2, ref borderArea, out disposeBrush2));
                        Brush brush4 = brush3 ?? SystemBrushes.Window;
                        int collapseOffset = 0;
                        // In collapse mode 0 each strip is one pixel narrower, and the left and
                        // top strips start one pixel inward. Example: leftBorderWidth 3 gives a
                        // 2-pixel strip at left - borderLeft + 1; a width of 1 draws nothing.
                        if (borderCollapseMode == 0)
                        {
                            collapseOffset = 1;
                        }
                        if (fillLeft)
                        {
                            int stripLeft = leftBorderWidth - collapseOffset;
                            if (stripLeft > 0)
                            {
                                graphics.FillRectangle(brush4, left - borderLeft + collapseOffset, top - borderTop, stripLeft, height + borderTop);
                            }
                        }
                        if (fillTop)
                        {
                            int stripTop = topBorderWidth - collapseOffset;
                            if (stripTop > 0)
                            {
                                graphics.FillRectangle(brush4, left - borderLeft, top - borderTop + collapseOffset, width + borderLeft + borderRight, stripTop);
                            }
                        }
                        if (fillRight)
                        {
                            int stripRight = rightBorderWidth - collapseOffset;
                            if (stripRight > 0)
                            {
                                graphics.FillRectangle(brush4, left + width + borderRight - rightBorderWidth, top - borderTop, stripRight, height + borderTop);
                            }
                        }
                        if (fillBottom)
                        {
                            int stripBottom = bottomBorderWidth - collapseOffset;
                            if (stripBottom > 0)
                            {
                                graphics.FillRectangle(brush4, left - borderLeft, top + height - bottomBorderWidth, width + borderLeft + borderRight, stripBottom);
                            }
                        }
                        if (disposeBrush2 && brush3 != null)
                        {
                            brush3.Dispose();
                        }
                    }
                    if (!printing)
                    {
                        graphics.Clip = borderClip;
                    }
                    // The border is drawn over the cell grown by borderLeft, borderRight and
                    // borderTop. The clip is restored afterward whenever it was changed for a clip
                    // rectangle or for printing.
                    PaintBorder(graphics, left - borderLeft, top - borderTop, width + borderLeft + borderRight, height + borderTop, border, rightToLeft, appearance.IsGrayscale, printing);
                    if (clipToRectangle || printing)
                    {
                        graphics.Clip = clip2;
                    }
                }
            }
            // The note indicator is drawn even when paintedBySpan is set. Its bounds use the
            // possibly adjusted left and width and are cut to clipBounds when clipping to bounds.
            if (showNote)
            {
                Rectangle noteBounds = new Rectangle(left, top, width, height);
                if (clipToBounds)
                {
                    noteBounds.Intersect(clipBounds);
                }
                PaintNoteIndicator(graphics, noteBounds.X, noteBounds.Y, noteBounds.Width, noteBounds.Height, row, column, cellLeft, cellTop, cellWidth, cellHeight, sheet, CellPainter.GetNoteIndicatorColor(ref result.Format), CellPainter.GetNoteIndicatorPosition(ref result.Format), CellPainter.GetNoteIndicatorSize(ref result.Format), span, columnSegment, rowBand, errorText, leftBorderWidth, rightBorderWidth, topBorderWidth, borderLeft, borderRight, borderTop, gridLeft, gridTop, gridRight, rightToLeft, zoomFactor, rowOrigin, columnOrigin, interactive, hoverRow, hoverColumn);
            }
            if (!paintedBySpan)
            {
                // The filter button is painted only when neither printing nor interactive. Its
                // locked state comes from sheet protection together with the format's locked flag.
                if (!printing && !interactive)
                {
                    PaintFilterButton(graphics, left, top, width, height, row, column, hoverRow, hoverColumn, cellLeft, cellTop, cellWidth, cellHeight, sheet, sheet.Protect && global::CellPainter.IsLocked(ref result.Format, modernStyle), appearance);
                }
                // left and width are shifted again by the group indent before the focus indicator
                // is placed.
                GetGroupIndentOffsets(ref left, ref width, interactive, groupSupport, column, groupColumn, row, isGroup, sheet);
                // The focus indicator is drawn here only when the active skin has no focus
                // indicator renderer of its own.
                if (this.spreadControl.ActiveSkin.FocusIndicatorRenderer == null)
                {
                    PaintFocusIndicator(graphics, left, top, width, height, rightToLeft, row, column, interactive, hoverRow, hoverColumn, span, columnSegment, rowBand, focusLeft, focusRight, focusTop, focusBottom);
                }
            }
        }
    }
}
