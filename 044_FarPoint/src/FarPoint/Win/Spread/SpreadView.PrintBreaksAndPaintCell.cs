/*
 * Handles the painting side of SpreadView: clipping cells at print page breaks, clipping headers
 * and preview bounds, painting a cell's background and content with print opacity, showing
 * formulas, and rendering a cell range into a bitmap. ConfigurePaintPass fills the context's
 * rowCache, columnCache and mergeState for one sheet area. The painting routines and
 * GetClippedCellBounds and GetPreviewBounds then read those caches, so a pass must be configured
 * before it is painted. Print-mode helpers read the layout of PrintInfo.currentPage.
 * RenderToBitmap builds a temporary SpreadView over the range, measures it with
 * GetAnchorDistances, sizes a memory DIB, and paints the cell area first and the header areas
 * after it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.CellType;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Render spread data to graphic device.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Returns the column band that ends the visible run in columnCache. By default this is the
        /// last cached band. When band lies before the current page's first column, it is the band
        /// just before the first band that reaches that column, found by scanning forward from
        /// band. Example: cached columns 3..9, page starts at column 6, band is column 4, so the
        /// result is column 5. If no later band reaches the page's first column, the last cached
        /// band is kept.
        /// </summary>
        private AxisBand FindPrintRowBreak(CellPaintingContext context, AxisBand band)
        {
            SheetView view = context.sheetView;
            CellLayout ppi = view.PrintInfo.pageLayouts[view.PrintInfo.currentPage];
            AxisBandList colInfo = context.columnCache;
            AxisBand bbe = colInfo[colInfo.Count - 1];
            int firstCol = ppi.ColumnIndex;
            if (band.Index < firstCol)
            {
                int index = colInfo.IndexOf(band);
                // The scan starts at band itself, whose Index is below firstCol, so a match is
                // always after it and i - 1 never points before band when band is in the list.
                for (int i = index; i < colInfo.Count; i++)
                {
                    if (colInfo[i].Index >= firstCol)
                    {
                        bbe = colInfo[i - 1];
                        break;
                    }
                }
            }
            return bbe;
        }

        /// <summary>
        /// The row counterpart of FindPrintRowBreak. It walks rowCache segments against the page
        /// layout's RowIndex and returns the segment just before the first one on the page, or the
        /// last cached segment. Example: rows 10..20 cached, page starts at row 15, segment is row
        /// 12, so the result is row 14.
        /// </summary>
        private SheetSegment FindPrintColumnBreak(CellPaintingContext context, SheetSegment segment)
        {
            SheetView view = context.sheetView;
            CellLayout ppi = view.PrintInfo.pageLayouts[view.PrintInfo.currentPage];
            SegmentList rowInfo = context.rowCache;
            SheetSegment rbe = rowInfo[rowInfo.Count - 1];
            int firstRow = ppi.RowIndex;
            if (segment.Index < firstRow)
            {
                int index = rowInfo.IndexOf(segment);
                for (int i = index; i < rowInfo.Count; i++)
                {
                    if (rowInfo[i].Index >= firstRow)
                    {
                        rbe = rowInfo[i - 1];
                        break;
                    }
                }
            }
            return rbe;
        }

        /// <summary>
        /// Computes a cell span's rectangle trimmed to the part that lies in the current print
        /// page's cached rows and columns. It also reports, through the out parameters, the first
        /// and last row segments and column bands it clipped against. Each edge is moved only when
        /// the span reaches past the matching boundary. Example: the span covers columns 2..7 and
        /// the first page band is column 4 starting at x=100, so left becomes 100 while right stays
        /// at span.Right if column 7 is cached.
        /// </summary>
        internal Rectangle GetClippedCellBounds(CellPaintingContext context, CellSpan span, SheetSegment lastRow, AxisBand lastColumn, out SheetSegment firstRowSegment, out AxisBand firstColumnBand, out SheetSegment lastRowSegment, out AxisBand lastColumnBand)
        {
            SheetView view = context.sheetView;
            CellLayout ppi = view.PrintInfo.pageLayouts[view.PrintInfo.currentPage];
            int firstCol = ppi.ColumnIndex;
            int firstRow = ppi.RowIndex;
            SegmentList rowInfo = context.rowCache;
            AxisBandList columnInfo = context.columnCache;
            firstRowSegment = rowInfo[0];
            firstColumnBand = columnInfo[0];

            // The first page segment is searched only when the span reaches the page. Otherwise
            // the first cached segment is kept, so a span wholly above the page is not stretched
            // down to it.
            if (span.LastRow >= firstRow)
            {
                for (int i = 0; i < rowInfo.Count; i++)
                {
                    if (rowInfo[i].Index >= firstRow)
                    {
                        firstRowSegment = rowInfo[i];
                        break;
                    }
                }
            }
            // lastRow is clipped with FindPrintColumnBreak, which works on rows despite its name.
            // The column case below uses FindPrintRowBreak.
            lastRowSegment = FindPrintColumnBreak(context, lastRow);

            if (span.LastColumn >= firstCol)
            {
                for (int i = 0; i < columnInfo.Count; i++)
                {
                    if (columnInfo[i].Index >= firstCol)
                    {
                        firstColumnBand = columnInfo[i];
                        break;
                    }
                }
            }
            lastColumnBand = FindPrintRowBreak(context, lastColumn);


            // Each of the four edges is tested independently, so a span cut on the left and also
            // running past the last cached column is trimmed on both sides.
            int left = span.Left;
            int top = span.Top;
            int right = span.Right;
            int bottom = span.Bottom;
            if (span.FirstColumn < firstColumnBand.Index)
            {
                left = firstColumnBand.Start;
            }
            if (span.FirstRow < firstRowSegment.Index)
            {
                top = firstRowSegment.Origin;
            }
            if (span.LastColumn > lastColumnBand.Index)
            {
                right = lastColumnBand.End;
            }
            if (span.LastRow > lastRowSegment.Index)
            {
                bottom = lastRowSegment.BodyEnd;
            }

            Rectangle rect;
            // With enhanced border collapse, the rectangle grows by one pixel upward. In
            // left-to-right layout it also grows one pixel to the left, so it takes in the shared
            // border line on those edges. In right-to-left layout only the top is extended.
            if (spreadControl.UsesEnhancedBorderCollapse())
            {
                if (IsRightToLeft())
                {
                    rect = new Rectangle(left, top - 1, right - left, bottom - top + 1);
                }
                else
                {
                    rect = new Rectangle(left - 1, top - 1, right - left + 1, bottom - top + 1);
                }
            }
            else
            {
                rect = new Rectangle(left, top, right - left, bottom - top);
            }

            return rect;
        }

        /// <summary>
        /// Narrows the current clip to a header area derived from LayoutCache.clipBounds. Bit 0x8
        /// stretches the bottom to the page bottom. Bit 0x1 moves the left edge to the page's left
        /// while keeping the right edge. Bit 0x4 stretches the right edge to the page's right.
        /// Example: clip X=50, W=200 and page X=20 under 0x1 give X=20, W=230, so the right edge
        /// stays at 250.
        /// </summary>
        private void ApplyHeaderClip(Graphics graphics, int spreadRegionMask, RectangleF pageRect)
        {
            RectangleF rectangle = spreadControl.LayoutCache.clipBounds;
            if ((spreadRegionMask & 0x8) != 0)
            {
                rectangle.Height = pageRect.Bottom - rectangle.Y;
            }
            if ((spreadRegionMask & 0x1) != 0)
            {
                rectangle.Width -= pageRect.X - rectangle.X;
                rectangle.X = pageRect.X;
            }
            // This runs after the 0x1 step, so the width is measured from the possibly moved X.
            // IntersectClip below can only shrink the existing clip.
            if ((spreadRegionMask & 0x4) != 0)
            {
                rectangle.Width = pageRect.Right - rectangle.X;
            }
            graphics.IntersectClip(rectangle);
        }

        /// <summary>
        /// Sets space1 to 1 when the printed row header is hidden, either by Hide or by Auto with
        /// an invisible row header. Sets space2 to 1 under the same rule for the column header.
        /// Both apply only when the outline border is not clipped and ShowBorder is false; in every
        /// other case both are 0. GetPreviewBounds subtracts these flags to pull the preview edge
        /// back by one pixel.
        /// </summary>
        private void GetHiddenHeaderFlags(SheetView view, out int space1, out int space2)
        {
            if (!view.PrintInfo.OutlineBorderClipped && view.PrintInfo.ShowBorder == false)
            {
                if (view.PrintInfo.ShowRowHeader == PrintHeader.Hide ||
                    (view.PrintInfo.ShowRowHeader == PrintHeader.Auto && !view.RowHeader.Visible))
                {
                    space1 = 1;
                }
                else
                {
                    space1 = 0;
                }
                if (view.PrintInfo.ShowColumnHeader == PrintHeader.Hide ||
                    (view.PrintInfo.ShowColumnHeader == PrintHeader.Auto && !view.ColumnHeader.Visible))
                {
                    space2 = 1;
                }
                else
                {
                    space2 = 0;
                }
            }
            else
            {
                space1 = 0;
                space2 = 0;
            }
        }

        /// <summary>
        /// Builds the printed preview rectangle from the first and last cached rows and columns,
        /// pushed out by margin and by the hidden-header flags. A margin of -1 is treated as 1. The
        /// local named bottom holds the horizontal far edge and the local named right holds the
        /// vertical far edge. Example: first band Start 30, space1 1, margin 1 gives left 28.
        /// </summary>
        private RectangleF GetPreviewBounds(CellPaintingContext context, SheetView view, int margin)
        {
            if (margin == -1)
            {
                margin = 1;
            }
            int space1;
            int space2;
            GetHiddenHeaderFlags(view, out space1, out space2);
            SheetSegment rowInfo = context.rowCache.GetFirst();
            SheetSegment extentInfo = context.rowCache.GetLast();
            AxisBand item1 = context.columnCache.GetFirstBand();
            AxisBand item2 = context.columnCache.GetLastBand();
            float left;
            float bottom;
            // In right-to-left layout the last band is leftmost, so the edges are taken from
            // opposite ends of the band list.
            if (IsRightToLeft())
            {
                left = item2.Start;
                bottom = item1.End;
            }
            else
            {
                left = item1.Start;
                bottom = item2.End;
            }
            left -= (space1 + margin);
            float top = rowInfo.Origin - space2 - margin;
            // The far horizontal edge is capped at printableArea.Right. The far vertical edge is
            // capped at printableArea.Bottom and includes the last row's Extra height only when
            // PreviewRowInfo is visible.
            bottom = System.Math.Min(bottom, view.PrintInfo.printableArea.Right);
            float right = System.Math.Min(extentInfo.BodyEnd + (view.PreviewRowInfo.Visible ? extentInfo.Extra : 0), view.PrintInfo.printableArea.Bottom);
            return new RectangleF(left, top, bottom - left, right - top);
        }

        /// <summary>
        /// Rewrites the conditional-format fill so its colors carry PrintInfo.Opacity as alpha. The
        /// RGB comes from resolving the fill colors through the workbook's ColorManager. Automatic
        /// and None fills are left unchanged. A solid fill gets alpha only on its pattern color and
        /// keeps its background color as it was. Every other pattern gets alpha on both colors. The
        /// change is written back through the ref parameter.
        /// </summary>
        private static void ApplyOpacityToFill(ref CfExecutedResult format, SheetView view, SpreadView spreadView)
        {
            int opacity = view.PrintInfo.Opacity;
            var workbook = spreadView.spreadControl.Workbook;
            var format1 = format.Format.Fill;
            var colorManager = ((WorkbookBase)workbook).WorkbookSet.ColorManager;

            switch (format.Format.Fill.PatternType)
            {
                case PatternType.Automatic:
                case PatternType.None:
                    break;
                case PatternType.Solid:
                    {
                        GrapeCity.Spreadsheet.Color color = colorManager.ToArgbColor(workbook, format1.PatternColor);
                        format.Format.Fill = new Fill(format1.PatternType,
                            GrapeCity.Spreadsheet.Color.FromArgb(
                                opacity,
                                color.R,
                                color.G,
                                color.B), format1.BackgroundColor);
                        break;
                    }
                default:
                    {
                        GrapeCity.Spreadsheet.Color color1 = colorManager.ToArgbColor(workbook, format1.PatternColor);
                        GrapeCity.Spreadsheet.Color color2 = colorManager.ToArgbColor(workbook, format1.BackgroundColor);
                        format.Format.Fill = new Fill(format1.PatternType,
                            GrapeCity.Spreadsheet.Color.FromArgb(
                                opacity,
                                color1.R,
                                color1.G,
                                color1.B),
                            GrapeCity.Spreadsheet.Color.FromArgb(
                                opacity,
                                color2.R,
                                color2.G,
                                color2.B));

                        break;
                    }
            }
        }

        /// <summary>
        /// Paints one cell: first the background, clipped to backgroundRect, then the content,
        /// clipped to contentRect. The graphics clip is restored to its entry value at the end. In
        /// print mode with Opacity other than 255, the fill in result is rewritten before painting.
        /// Because result is passed by ref, the caller sees that change too.
        /// </summary>
        internal static void PaintCell2(CellPaintingContext context, SpreadView spreadView, IUniversalCellType cellType, Rectangle contentRect, Rectangle backgroundRect, GraphicsPath path, ref CfExecutedResult result, object value)
        {
            Graphics graphics = context.Graphics;
            // The clip is captured before any change so that both content branches and the final
            // line can return to it.
            System.Drawing.Region oldClip = graphics.Clip;
            bool exists = !backgroundRect.IsEmpty;
            if (exists)
            {
                graphics.SetClip(backgroundRect, CombineMode.Intersect);
            }
            var view = context.sheetView;
            if (context.IsPrintMode && view.PrintInfo.Opacity != 255)
            {
                ApplyOpacityToFill(ref result, view, spreadView);
            }

            if (exists)
            {
                cellType.PaintBackground(context, backgroundRect, path, value, ref result);
            }

            // For centered or right-aligned text flagged IgnoreHAlignment, the content rectangle
            // is widened over the overflow source cells so the text is laid out across them. All
            // other content is simply clipped to contentRect.
            if (contentRect.IsEmpty == false)
            {
                Alignment alignment = result.Format.Alignment;
                if (alignment.IsSet(AlignmentAttributes.IgnoreHAlignment) &&
                    (alignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Center ||
                     alignment.HAlignment == GrapeCity.Spreadsheet.HorizontalAlignment.Right))
                {
                    // Without enhanced border collapse the background clip stays in force, so the
                    // content clip becomes the intersection of both rectangles. With it, the
                    // content clip is taken from the original clip.
                    if (spreadView.spreadControl.UsesEnhancedBorderCollapse())
                        graphics.Clip = oldClip;

                    graphics.SetClip(contentRect, CombineMode.Intersect);

                    int startRow = context.OverflowRowStart;
                    int endRow = context.OverflowRowEnd;

                    Rectangle sourceRect;
                    // An OverflowRowEnd of -1 means the overflow source is a single cell.
                    // Otherwise a range's bounds are used.
                    if (endRow == -1)
                        sourceRect = context.GetCellBounds(spreadView, startRow, context.OverflowColumnStart);
                    else
                        sourceRect = context.GetRangeBounds(spreadView, startRow, endRow, startRow, context.OverflowColumnEnd);

                    int row = context.Row;
                    int col = context.Column;
                    // The cast requires cellType to be a UniversalCellType, or an
                    // InvalidCastException is thrown. When decoration is skipped, the left edge
                    // moves to the source's left and the right edge stays. Example: content
                    // 200..300 with source X=120 gives X=120, Width=180.
                    if (((UniversalCellType)cellType).ShouldSkipDecoration(context, row, col, ref result) == true)
                    {
                        int right = contentRect.Right;
                        contentRect.X = sourceRect.X;
                        contentRect.Width = right - sourceRect.X;
                    }
                    else
                    {
                        // Otherwise the rectangle is made symmetric around the source's center,
                        // wide enough to cover both original edges. Example: source X=100, W=60
                        // gives center 130. Content 90..200 gives radix max(40, 70) = 70, so X=60
                        // and Width=140.
                        int center = sourceRect.X + sourceRect.Width / 2;
                        int radix = System.Math.Max(center - contentRect.X, contentRect.Right - center);

                        contentRect.X = center - radix;
                        contentRect.Width = radix * 2;
                    }
                }
                else
                {
                    graphics.Clip = oldClip;
                    graphics.SetClip(contentRect, CombineMode.Intersect);
                }
                cellType.PaintContent(context, contentRect, value, ref result);
            }
            graphics.Clip = oldClip;
        }

        /// <summary>
        /// Replaces the cell's display with its formula text when metaData is set, or when the cell
        /// is the active cell in EditViewMode Mode1. It returns true only if the cell has an
        /// expression. A hidden formula shows "=" in the active cell and null elsewhere. A visible
        /// formula gets default alignment and "=" followed by the formula text. In both cases the
        /// number format becomes General. When the method returns false, format and content are
        /// untouched.
        /// </summary>
        internal bool TryGetFormulaDisplay(SheetView view, int row, int col, bool metaData, ref StyleFormat format, ref object content)
        {
            bool isActiveCell = false;

            if (spreadControl.EditViewMode == global::ViewMode.Mode1)
            {
                // The active cell's view indexes are converted to model indexes before comparing
                // them with row and col. The same local is then reused for the column.
                int r = view.GetModelRowFromViewRow(view.ActiveRowIndex);
                if (r == row)
                {
                    r = view.GetModelColumnFromViewColumn(view.ActiveColumnIndex);
                    if (r == col)
                    {
                        isActiveCell = true;
                    }
                }
            }

            if (metaData | isActiveCell)
            {
                Worksheet sheet = view.Worksheet;
                if (sheet.GetExpression2(row, col, out bool isHidden) is GrapeCity.CalcEngine.Expression exp)
                {
                    if (isHidden)
                    {
                        content = isActiveCell ? "=" : null;
                    }
                    else
                    {
                        // Set text alignment as default value
                        Alignment alignment = format.Alignment;
                        alignment.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Bottom;
                        alignment.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.General;
                        alignment.TextRotation = 0;
                        alignment.Indent = 0;
                        format.Alignment = alignment;

                        // The last argument is true only when the calculation engine's
                        // ReferenceStyle is Default.
                        content = "=" + sheet.GetFormula(row, col, exp, sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.Default);
                    }
                    format.NumberFormat = NumberFormat.General;

                    return true;
                }
            }

            return false;
        }


        private Object CreateRichValueWrapper(GrapeCity.CalcEngine.IRichValue richValue, string solution)
        {
            return new RichValueWrapper(richValue, solution);
        }

        /// <summary>
        /// Measures the pixel size of the range between start and end on pendingSheet, plus the
        /// header areas selected by subType. The first scale factor passed to GetDistance is
        /// doubled when DisplayFormulas is on. The Row flag adds the span of the row segments to
        /// height as rightSpace. The RowHeader flag adds the span of the column segments to height
        /// as bottomSpace. The Column flag adds the column panes' total size to width as
        /// widthOffset. Each unselected area contributes 0.
        /// </summary>
        private void GetAnchorDistances(ref AnchorPoint start, ref AnchorPoint end, float scaleFactor, WorksheetSubType subType, out int rightSpace, out int bottomSpace, out int widthOffset, out double width, out double height)
        {
            SheetView view = pendingSheet;
            Worksheet worksheet = view.Worksheet;
            WorksheetDrawing drawing = worksheet.Drawing;
            int displayFormulaFactor = worksheet.View.DisplayFormulas ? 2 : 1;
            double sheetWidth, sheetHeight;

            drawing.GetDistance(ref start, ref end, out sheetWidth, out sheetHeight, scaleFactor * displayFormulaFactor, scaleFactor);

            rightSpace = ((subType & WorksheetSubType.Row) == WorksheetSubType.Row) ? GetRowSegments(true).Span : 0;
            bottomSpace = ((subType & WorksheetSubType.RowHeader) == WorksheetSubType.RowHeader) ? GetColumnSegments(true).Span : 0;
            widthOffset = ((subType & WorksheetSubType.Column) == WorksheetSubType.Column) ? GetColumnPanes().TotalSize : 0;

            width = (sheetWidth + widthOffset);
            height = (sheetHeight + rightSpace + bottomSpace);
        }

        /// <summary>
        /// Fills header backgrounds with skin colors, and does nothing when forceClassicStyle is
        /// set. An empty segment list is turned into null and then serves only as a "nothing to
        /// paint" flag. Each brush is created once on first use, shared by every pane iteration and
        /// disposed afterwards.
        /// </summary>
        internal void PaintHeaders(Graphics graphics, WorksheetSubType subTypes)
        {
            SpreadSkin skin = Owner.Skin ?? Owner.ActiveSkin;
            GridLayout columnHeaderInfo = GetRowHeaderPane(true);
            SegmentList rowHeaderHeightInfo = GetRowSegments(true);
            if (rowHeaderHeightInfo.Count == 0)
            {
                rowHeaderHeightInfo = null;
            }
            SegmentList rowHeaderWidthInfo = GetColumnSegments(true);
            if (rowHeaderWidthInfo.Count == 0)
            {
                rowHeaderWidthInfo = null;
            }
            if (!forceClassicStyle)
            {
                Brush brush = null;
                Brush headerBackBrush = null;

                int kppsheaderbackcolor;

                AxisBandList rowInfo;
                bool bCHHeader = ((subTypes & WorksheetSubType.Row) == WorksheetSubType.Row);
                bool bRHHeader = ((subTypes & WorksheetSubType.RowHeader) == WorksheetSubType.RowHeader);
                var start = -1;
                var end = columnHeaderInfo.RowCount + 1;
                // The index runs from -1 through RowCount inclusive, so panes on both sides of the
                // numbered range are visited. Each pane is filled only if it has columns.
                for (int j = start; j < end; j++)
                {
                    rowInfo = GetColumnPane(j, true);
                    if (bCHHeader && rowInfo.Count > 0 && rowHeaderHeightInfo != null)
                    {
                        Rectangle itemRectangle = new Rectangle(GetColumnViewportX(j), GetColumnHeaderBottom(), GetColumnViewportWidth(j), GetColumnHeaderHeight());
                        if (brush == null)
                        {
                            Color colorHeaderBack = skin.GetHeaderBackColor();
                            brush = new SolidBrush(colorHeaderBack);
                        }
                        graphics.FillRectangle(brush, itemRectangle);
                    }
                    // This fill depends only on the flag and the segment list, not on the pane's
                    // column count, and it uses the skin's column footer back color.
                    if (bRHHeader && rowHeaderWidthInfo != null)
                    {
                        Rectangle itemRectangle = new Rectangle(GetRowViewportX(j), GetColumnHeaderRight(), GetRowViewportHeight(j), GetRowHeaderBottom());
                        if (headerBackBrush == null)
                        {
                            Color colorHeaderBack = skin.GetColumnFooterBackColor();
                            headerBackBrush = new SolidBrush(colorHeaderBack);
                        }
                        graphics.FillRectangle(headerBackBrush, itemRectangle);
                    }
                }
                if (brush != null)
                {
                    brush.Dispose();
                }
                if (headerBackBrush != null)
                {
                    headerBackBrush.Dispose();
                }
                // The first brush has already been disposed, so clearing the reference makes the
                // Column section below create a new one.
                brush = null;

                if ((subTypes & WorksheetSubType.Column) == WorksheetSubType.Column)
                {
                    rowInfo = GetColumnPanes();
                    if (rowInfo.Count > 0)
                    {
                        start = -1;
                        end = columnHeaderInfo.ColumnCount + 1;
                        // The index again runs from -1 through ColumnCount inclusive. Only panes
                        // whose row list is non-empty get a fill.
                        for (int i = start; i < end; i++)
                        {
                            kppsheaderbackcolor = GetRowPane(i, true).Count;

                            if (kppsheaderbackcolor > 0)
                            {
                                Rectangle itemRectangle = new Rectangle(GetRowHeaderRight(),
                                        GetRowViewportTop(i),
                                        GetRowHeaderWidth(),
                                        GetColumnViewportLeft(i)
                                    );
                                if (brush == null)
                                {
                                    Color colorHeaderBack = skin.GetHeaderBackColor();
                                    brush = new SolidBrush(colorHeaderBack);
                                }
                                graphics.FillRectangle(brush, itemRectangle);
                            }
                        }
                        if (brush != null)
                        {
                            brush.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the image representation of the provided area.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="topRow">The left top row index for printing</param>
        /// <param name="leftCol">The left top column index for printing</param>
        /// <param name="bottomRow">The right bottom row index for printing</param>
        /// <param name="rightCol">The right bottom column index for printing</param>
        /// <param name="imageWidth">The image width to print</param>
        /// <param name="imageHeight">The image height to print</param>
        /// <param name="adjustIfEmpty">Stretch the image to the requested size if the rendered size differs</param>
        /// <param name="areaMask">Header area</param>
        /// <param name="printTransparently">Remove white background</param>
        /// <returns>Bitmap</returns>
        internal static System.Drawing.Bitmap RenderToBitmap(SheetView view, int topRow, int leftCol, int bottomRow, int rightCol, int imageWidth, int imageHeight, bool adjustIfEmpty = false, WorksheetSubType areaMask = 0, bool printTransparently = true)
        {
            // The range is inclusive: end anchors sit one past bottomRow and rightCol. Requested
            // sizes of 0 or less mean the natural rendered size, and every size is capped at
            // 10,000 pixels per side. The method returns null when the memory DC or the DIB cannot
            // be created.
            Worksheet worksheet = view.Worksheet;
            WorksheetDrawing worksheetDrawing = worksheet.Drawing;

            SpreadView v = new SpreadView(view, topRow, leftCol, bottomRow, rightCol, areaMask);

            v.ZoomFactor = view.ZoomFactor;

            ArrayList list = view.SpreadViews;
            // The first existing view of the sheet, if any, supplies its dependency lists to the
            // temporary view.
            SpreadView mainView = list != null && list.Count > 0 ? (SpreadView)list[0] : null;
            if (mainView != null)
            {
                mainView.CopyDependencyLists(v);
            }

            AnchorPoint start = new AnchorPoint(topRow, 0, leftCol, 0);
            AnchorPoint end = new AnchorPoint(bottomRow + 1, 0, rightCol + 1, 0);

            float scale = v.ScaleDimensionX;
            int rightOffset, bottomOffset, widthOffset;
            double width, height;
            const int MaximumImageSize = 10_000;

            v.GetAnchorDistances(ref start, ref end, scale, areaMask, out rightOffset, out bottomOffset, out widthOffset, out width, out height);

            // When a footer area is included, one pixel is taken off the height, but never below
            // 0.
            height = (bottomOffset > 0) ? System.Math.Max(0, height - 1) : height;

            // Example: a natural width of 349.6 with imageWidth 0 gives (int)min(10000, 350.6) =
            // 350.
            if (imageWidth <= 0)
            {
                imageWidth = (int)System.Math.Min(MaximumImageSize, width + 1);
            }
            else if (imageWidth > MaximumImageSize)
            {
                imageWidth = MaximumImageSize;
            }

            if (imageHeight <= 0)
            {
                imageHeight = (int)System.Math.Min(MaximumImageSize, height + 1);
            }
            else if (imageHeight > MaximumImageSize)
            {
                imageHeight = MaximumImageSize;
            }

            int originWidth = imageWidth;
            int originHeight = imageHeight;

            // The larger of the two fit ratios drives the zoom, so the aspect ratio is kept and
            // one side may end up larger than requested. Example: natural size 399x199 with a
            // request of 800x300 gives ratios 2.0025 and 1.5025, so the zoom is 2.0025. The range
            // is then measured again at the new scale to get the final image size.
            float resizeFactor = (float)System.Math.Max((imageWidth - 1) / width, (imageHeight - 1) / height);
            if (resizeFactor != 1)
            {
                v.ZoomFactor = resizeFactor * view.ZoomFactor;
                resizeFactor *= scale;

                v.GetAnchorDistances(ref start, ref end, resizeFactor, areaMask, out rightOffset, out bottomOffset, out widthOffset, out width, out height);

                imageWidth = (int)System.Math.Min(MaximumImageSize, System.Math.Round(width + 1, MidpointRounding.AwayFromZero));
                imageHeight = (int)System.Math.Min(MaximumImageSize, System.Math.Round(height + 1, MidpointRounding.AwayFromZero));
            }
            else
            {
                // No resize is needed, so the base scale is used and the image is one pixel larger
                // than the truncated natural size in each direction.
                resizeFactor = scale;
                imageWidth = (int)width + 1;
                imageHeight = (int)height + 1;
            }

            v.SetViewBounds(0, 0, (int)width, (int)height);

            // View bounds are set from the truncated measured size. The origin and viewport sizes
            // are applied while layout is suspended. The viewport sizes exclude the header offsets
            // and one pixel of the image.
            v.LayoutSuspended = true;

            v.SetLeftColumnInternal(0, leftCol, false, false, false);
            v.SetViewportTopRowInternal(0, topRow, false, false, false);
            v.SetViewportPreferredWidth(0, imageWidth - widthOffset - 1);
            v.SetViewportPreferredHeight(0, imageHeight - (bottomOffset + rightOffset) - 1);

            v.LayoutSuspended = false;

            Bitmap bitmap = null;

            // A Graphics for the null window handle supplies a screen DC, used only to create a
            // compatible memory DC. It is released and disposed right away.
            Graphics graphics = Graphics.FromHwndInternal(IntPtr.Zero);
            IntPtr hdc = graphics.GetHdc();
            IntPtr compatibleDC = global::NativeMethods.CreateCompatibleDC(hdc);

            graphics.ReleaseHdc(hdc);
            graphics.Dispose();

            if (compatibleDC != IntPtr.Zero)
            {
                bool isMirrored = v.IsRightToLeft();
                // A 32-bit RGB DIB section of the final image size is the drawing target.
                global::NativeMethods.BitmapInfoHeader mappinfoheader = new global::NativeMethods.BitmapInfoHeader(imageWidth, imageHeight, 32, global::NativeMethods.BitmapCompression.Rgb);
                IntPtr myBitmap = global::NativeMethods.CreateDIBSection(compatibleDC, mappinfoheader, 0, out _, IntPtr.Zero, 0);

                if (myBitmap != IntPtr.Zero)
                {
                    // The object previously selected into the DC is kept in hBit and selected back
                    // before the DIB is deleted, because GDI objects must not be deleted while
                    // selected.
                    IntPtr hBit = global::NativeMethods.SelectObject(compatibleDC, myBitmap);

                    graphics = Graphics.FromHdc(compatibleDC);

                    // Content is shifted by one pixel, horizontally by -1 when mirrored. For
                    // right-to-left layout, a further translation below moves the viewport against
                    // the image's right edge.
                    if (isMirrored)
                    {
                        graphics.TranslateTransform(-1, 1);
                    }
                    else
                    {
                        graphics.TranslateTransform(1, 1);
                    }

                    SpreadWindowGraphics dc = new SpreadWindowGraphics(graphics, 0)
                    {
                        PreserveTransform = true
                    };

                    if (isMirrored)
                    {
                        int viewportX = v.GetViewportX(0);
                        int viewportWidth = v.GetViewportWidth(0, true);
                        graphics.TranslateTransform(imageWidth - (viewportX + viewportWidth), 0);
                    }

                    dc.IsViewPainting = true;

                    // The bitmap starts white. Any transparency handling is left to the painting
                    // calls through printTransparently.
                    graphics.Clear(Color.White);

                    // The token returned here is handed back to StopPaintingSimulation after all
                    // painting is done.
                    object point = worksheet.Drawing.StartPaintingSimulation();

                    CellPaintingContext context = new CellPaintingContext(dc, graphics, view, view.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport, null, false)
                    {
                        RightToLeft = isMirrored,
                        SpreadViewHost = v
                    };

                    bool isEnhanced = v.borderCollapseMode == BorderCollapse.Enhanced;

                    BorderLayoutEngine fLayout = null;
                    BorderLayoutEngine rLayout = null;
                    BorderLayoutEngine cLayout = null;
                    BorderLayoutEngine rlLayout = null;

                    float spreadClipLeft;
                    // The cell-area clip starts below the column header when the Row flag is set.
                    // It ends at the footer's top when the RowHeader flag is set. With the Column
                    // flag, it excludes the row header on the side where that header sits.
                    // Otherwise the current clip bounds are used.
                    float spreadClipTop = ((areaMask & WorksheetSubType.Row) == WorksheetSubType.Row) ? v.GetColumnHeaderBottom() + v.GetColumnHeaderHeight() : graphics.ClipBounds.Y;
                    float spreadClipRight;

                    if ((areaMask & WorksheetSubType.Column) == WorksheetSubType.Column)
                    {
                        if (context.RightToLeft)
                        {
                            spreadClipLeft = graphics.ClipBounds.X;
                            spreadClipRight = v.GetRowHeaderRight();
                        }
                        else
                        {
                            spreadClipLeft = v.GetRowHeaderRight() + v.GetRowHeaderWidth();
                            spreadClipRight = graphics.ClipBounds.Right;
                        }
                    }
                    else
                    {
                        spreadClipLeft = graphics.ClipBounds.X;
                        spreadClipRight = graphics.ClipBounds.Right;
                    }

                    float spreadClipBottom = ((areaMask & WorksheetSubType.RowHeader) == WorksheetSubType.RowHeader)
                        ? v.GetColumnHeaderRight()
                        : graphics.ClipBounds.Bottom;

                    graphics.SetClip(new RectangleF(spreadClipLeft, spreadClipTop, spreadClipRight - spreadClipLeft, spreadClipBottom - spreadClipTop));


                    // Cells are painted first. In enhanced mode, a second pass over the cell area
                    // follows, driven by a BorderLayoutEngine with gridlines off and configured
                    // through ConfigurePaintPass.
                    v.PaintSheetRegion(context, 0, 0, resizeFactor, resizeFactor, printTransparently);

                    if (isEnhanced)
                    {
                        cLayout = new BorderLayoutEngine(view.Worksheet, false, view.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                        cLayout.StartPainting();
                        cLayout.PaintGridlines = false;

                        v.ConfigurePaintPass(context, WorksheetSubType.None, 0, 0, cLayout);
                        v.PaintSheetSection(context, false, printTransparently, false);
                        v.PaintSheet(context, true, 0, 0, 0, 0, resizeFactor);
                    }

                    // The clip is cleared so the header areas outside the cell region can be
                    // drawn.
                    graphics.ResetClip();

                    if (isEnhanced)
                    {
                        v.PaintHeaders(graphics, areaMask);
                    }

                    bool bCHHeader = (areaMask & WorksheetSubType.Row) == WorksheetSubType.Row ? true : false;

                    // In enhanced mode, each header area follows the same order. First a gridline
                    // border pass runs through a fresh BorderLayoutEngine, then the header content
                    // is painted, then the section is painted again with gridlines off. The border
                    // passes are skipped when the area's row or column list is empty.
                    if (bCHHeader)
                    {
                        //paint enhanced border
                        if (isEnhanced)
                        {
                            SegmentList rowHeaderHeightInfo = v.GetRowSegments(true);
                            AxisBandList rowHeaderWidthInfo = v.GetColumnPane(0, true);

                            if (rowHeaderHeightInfo.Count > 0 && rowHeaderWidthInfo.Count > 0)
                            {
                                fLayout = new BorderLayoutEngine(view.Worksheet.Row, false, view.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                fLayout.StartPainting();
                                fLayout.PaintGridlines = true;

                                v.ConfigurePaintPass(context, WorksheetSubType.Row, 0, 0, fLayout);
                                v.PaintSheetSection(context, false, printTransparently, true);
                            }
                        }
                        v.PaintColumnHeaders(context, 0);
                        if (fLayout != null)
                        {
                            fLayout.PaintGridlines = false;
                            v.PaintSheetSection(context, false, printTransparently, false);
                        }
                    }

                    bool bRHHeader = (areaMask & WorksheetSubType.RowHeader) == WorksheetSubType.RowHeader ? true : false;

                    if (bRHHeader)
                    {
                        //paint enhanced border
                        if (isEnhanced)
                        {
                            AxisBandList rowHeaderHeightInfo = v.GetColumnPane(0, true);
                            SegmentList rowHeaderWidthInfo = v.GetColumnSegments(true);

                            if (rowHeaderWidthInfo.Count > 0 && rowHeaderHeightInfo.Count > 0)
                            {
                                rLayout = new BorderLayoutEngine(view.Worksheet.RowHeader, false, view.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                rLayout.StartPainting();
                                rLayout.PaintGridlines = true;

                                v.ConfigurePaintPass(context, WorksheetSubType.RowHeader, 0, 0, rLayout);
                                v.PaintSheetSection(context, false, printTransparently, true);
                            }
                        }
                        v.PaintColumnFooter(context, 0, resizeFactor);
                        if (rLayout != null)
                        {
                            rLayout.PaintGridlines = false;
                            v.PaintSheetSection(context, false, printTransparently, false);
                        }
                    }

                    if (((areaMask & WorksheetSubType.Column) == WorksheetSubType.Column))
                    {
                        //paint enhanced border
                        if (isEnhanced)
                        {
                            SegmentList rowHeaderHeight = v.GetRowPane(0, true);
                            AxisBandList rowHeaderWidth = v.GetColumnPanes();
                            if (rowHeaderHeight.Count > 0 && rowHeaderWidth.Count > 0)
                            {
                                rlLayout = new BorderLayoutEngine(view.Worksheet.Column, false, view.RalraNo.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced);
                                rlLayout.StartPainting();
                                rlLayout.PaintGridlines = true;

                                v.ConfigurePaintPass(context, WorksheetSubType.Column, 0, 0, rlLayout);
                                v.PaintSheetSection(context, false, printTransparently, true);

                                v.PaintSingleColumnHeader(context);
                            }
                        }
                        v.PaintRowHeaders(context, 0, resizeFactor);
                        if (rlLayout != null)
                        {
                            rlLayout.PaintGridlines = false;
                            v.PaintSheetSection(context, false, printTransparently, false);
                        }

                        // Paint splitter
                        if ((areaMask & WorksheetSubType.SplitBox) == WorksheetSubType.SplitBox)
                        {
                            if (bCHHeader)
                                v.PaintSheetCorner(context.Graphics, resizeFactor);
                            if (bRHHeader)
                                v.PaintCornerFooter(context.Graphics, resizeFactor);
                        }
                    }

                    // The painting simulation ends before the border layouts are stopped. Each
                    // layout is stopped only if it was created.
                    worksheet.Drawing.StopPaintingSimulation(point);

                    if (isEnhanced)
                    {
                        rLayout?.StopPainting();
                        fLayout?.StopPainting();
                        rlLayout?.StopPainting();
                        cLayout?.StopPainting();
                    }

                    // The DC wrapper and Graphics are released before FromHbitmap copies the DIB
                    // into a managed Bitmap, which lets the DIB be deleted right after.
                    dc.Dispose();
                    graphics.Dispose();

                    bitmap = Bitmap.FromHbitmap(myBitmap);

                    global::NativeMethods.SelectObject(compatibleDC, hBit);
                    global::NativeMethods.DeleteObject(myBitmap);
                    // When adjustIfEmpty is set and the rendered size differs from the requested
                    // size (after defaults and capping), the bitmap is stretched into a new image
                    // of the requested size and the first one is disposed.
                    if (adjustIfEmpty)
                    {
                        if (originWidth != imageWidth || originHeight != imageHeight)
                        {
                            Bitmap newImage = new Bitmap(originWidth, originHeight);
                            graphics = Graphics.FromImage(newImage);
                            graphics.DrawImage(bitmap, 0, 0, originWidth, originHeight);
                            graphics.Dispose();

                            bitmap.Dispose();
                            bitmap = newImage;
                        }
                    }
                }

                global::NativeMethods.DeleteDC(compatibleDC);
            }

            return bitmap;
        }

        /// <summary>
        /// Converts a StyleFormat into an Appearance through StyleBridge. It falls back to the
        /// control's font when the style gives none, and marks the appearance right-to-left when
        /// the view is not left-to-right.
        /// </summary>
        private Appearance CreateAppearance(ref StyleFormat format)
        {
            Appearance appearance = new Appearance();
            StyleBridge.ApplyToAppearance(ref format, Owner.Workbook, ref appearance, true);
            if (appearance.Font == null)
            {
                appearance.Font = spreadControl.Font;
            }
            if (!IsLeftToRight())
            {
                appearance.RightToLeft = true;
            }

            return appearance;
        }

        /// <summary>
        /// Prepares the painting context for one sheet area. The column argument is stored as
        /// firstRowOffset and selects the row pane; the row argument is stored as firstColumnOffset
        /// and selects the column pane. The method then fills rowCache, columnCache and mergeState.
        /// In print mode these are built from the print layout; on screen they come from the view's
        /// pane caches. An unlisted subType leaves the caches from the previous pass in place.
        /// </summary>
        internal void ConfigurePaintPass(CellPaintingContext context, WorksheetSubType subType, int column, int row, BorderLayoutEngine layout)
        {
            context.subType = subType;
            context.firstRowOffset = column;
            context.firstColumnOffset = row;
            context.BorderLayout = layout;

            Graphics graphics = context.BufferGraphics;
            SheetView viewInfo = context.sheetView;
            bool printInfo = context.IsPrintMode;

            switch (subType)
            {
                case WorksheetSubType.None:
                    if (printInfo)
                    {
                        // Column segments are built before row segments, and the diagonal-line
                        // cache is built from the rows before the cell blocks, because
                        // BuildCellPrintBlocks takes all three.
                        context.columnCache = BuildColumnPrintSegments(context, graphics, viewInfo, row);
                        context.rowCache = BuildRowPrintSegments(context, viewInfo, column);
                        TextRotationCache diagonalLines = CreateDiagonalLine(context.Graphics, graphics, viewInfo, context.rowCache, viewInfo.PrintInfo.PrintZoom);
                        context.mergeState = BuildCellPrintBlocks(context, viewInfo, column, row, context.rowCache, context.columnCache, diagonalLines, DefaultCellType);
                    }
                    else
                    {
                        context.rowCache = GetRowPane(column, true);
                        context.columnCache = GetColumnPane(row, true);
                        context.mergeState = GetCellCache(column, row, true);
                    }
                    break;

                case WorksheetSubType.Row:
                    if (printInfo)
                    {
                        context.rowCache = GetHeaderRows(viewInfo);
                        context.columnCache = BuildColumnPrintSegments(context, graphics, viewInfo, row);
                        context.mergeState = CalculateColumnHeaderSpans(graphics, viewInfo, row, context.rowCache, context.columnCache);
                    }
                    else
                    {
                        context.rowCache = GetRowSegments(true);
                        context.columnCache = GetColumnPane(row, true);
                        context.mergeState = GetColumnHeaderCellPane(row);
                    }
                    break;

                case WorksheetSubType.RowHeader:
                    if (printInfo)
                    {
                        context.rowCache = GetFooterRows(viewInfo);
                        // Unlike the other print branches, column segments for this area are built
                        // with no buffer graphics.
                        context.columnCache = BuildColumnPrintSegments(context, null, viewInfo, row);
                        context.mergeState = CalculateColumnFooterSpans(graphics, viewInfo, row, context.rowCache, context.columnCache);
                    }
                    else
                    {
                        context.rowCache = GetColumnSegments(true);
                        context.columnCache = GetColumnPane(row, true);
                        context.mergeState = GetRowHeaderCellRow(row);
                    }
                    break;

                case WorksheetSubType.Column:
                    if (printInfo)
                    {
                        context.rowCache = BuildRowPrintSegments(context, viewInfo, column);
                        context.columnCache = GetRowHeaderColumns(viewInfo);
                        context.mergeState = GetHeaderSpanLayouts(graphics, viewInfo, context.rowCache, context.columnCache, column);
                    }
                    else
                    {
                        context.rowCache = GetRowPane(column, true);
                        context.columnCache = GetColumnPanes();
                        context.mergeState = GetRowHeaderCellPane(column);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
