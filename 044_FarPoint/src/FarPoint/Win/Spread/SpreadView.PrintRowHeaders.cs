/*
 * Paints the row header area of one printed page, either onto a GDI+ Graphics target or onto a
 * PdfGraphics target when one is passed. PaintRowHeaders builds the page's row segments, header
 * column bands and span layout, then puts them into the shared painting context in place of the
 * caller's values. It walks every row and column pair that overlaps the page's header rectangle
 * and composes each cell's style, appearance, value and renderer. It then paints the cell, its
 * grid lines and border, and any preview row beneath it. Finally it fills the unused page area
 * right of and below the headers, and restores the graphics state, the PDF clip and the context
 * fields it replaced.
 */
using FarPoint.PDF;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the section of the view that displays cell information.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// rowBegin is the first view row of the current page; a null pdf selects the Graphics
        /// path, otherwise most clipping, grid lines and borders go to the PDF target.
        /// </summary>
        private void PaintRowHeaders(global::CellPaintingContext context, SheetView sheetView, int rowBegin, PdfGraphics pdf = null)
        {
            Graphics graphics = context.Graphics;
            // Span layout is measured on the context's buffer graphics when there is one, so
            // measurement does not depend on the printer target.
            Graphics layoutGraphics = context.BufferGraphics ?? graphics;
            GridLine rowHeaderHorizontalGridLine = sheetView.RowHeaderHorizontalGridLine;
            GridLine rowHeaderVerticalGridLine = sheetView.RowHeaderVerticalGridLine;
            bool isRightToLeft = IsRightToLeft();
            // The grid line sizes feed the collapsed border sizes: num and num2 later widen a
            // cell's clip and border to the left and right, and num3 extends them upward.
            GetGridLineSizes(sheetView, rowHeaderVerticalGridLine, rowHeaderHorizontalGridLine, out _, out var rowHeaderTopMargin, out var rowHeaderBottomMargin, out var rowHeaderBottomMargin3);
            GetCollapsedBorderSizes(rowHeaderTopMargin, rowHeaderBottomMargin, rowHeaderBottomMargin3, out var num, out var num2, out var num3);
            global::SegmentList rows = BuildRowPrintSegments(context, sheetView, rowBegin);
            global::AxisBandList columns = GetRowHeaderColumns(sheetView);
            global::SpanList2 region = GetHeaderSpanLayouts(layoutGraphics, sheetView, rows, columns, rowBegin);
            // The context's row, column, merge and subtype fields are saved here and replaced with
            // this page's header layout, because the painting helpers read them from the context;
            // the saved values are written back at the end of the method.
            int clipCellRowIndex = context.firstRowOffset;
            int clipCellColumnIndex = context.firstColumnOffset;
            global::SegmentList uIRows = context.rowCache;
            global::AxisBandList uIColumns = context.columnCache;
            global::SpanList2 uIRowHeaderColumns = context.mergeState;
            WorksheetSubType exportWorksheetSubType = context.subType;
            context.firstRowOffset = rowBegin;
            context.firstColumnOffset = 0;
            context.rowCache = rows;
            context.columnCache = columns;
            context.mergeState = region;
            context.subType = WorksheetSubType.RowHeader;
            StyleInfo current = new StyleInfo();
            Appearance appearance = new Appearance();
            // Printing in grayscale is the inverse of the ShowColor print setting.
            appearance.IsGrayscale = !sheetView.PrintInfo.ShowColor;
            // flag2 both stores the PrintToPdf setting in appearance.skipSerialize and tests it,
            // so PdfQualityMode is copied only for PDF printing.
            bool flag2 = (appearance.skipSerialize = sheetView.PrintInfo.PrintToPdf);
            if (flag2)
            {
                appearance.renderQuality = sheetView.PrintInfo.PdfQualityMode;
            }
            // Alpha 0 makes the fill brush fully transparent; it is used for every area-filling
            // call below.
            Color fillColor = Color.FromArgb(0, 255, 255, 255);
            SolidBrush solidBrush = new SolidBrush(fillColor);
            Rectangle rectangle;
            // The margin rectangle's Y is used as the top unchanged, while its height and the page
            // width go through ToPixels.
            RectangleF rectangleF = spreadControl.PrintGetPrinterMargins(sheetView, sheetView.PrintInfo.CurrentPageNumber, true);
            int num4 = (int)rectangleF.Y;
            int num5 = ToPixels(rectangleF.Height);
            // The header offset shifts the page rectangle right in left-to-right layout and left
            // in right-to-left layout.
            if (IsLeftToRight())
            {
                rectangle = new Rectangle((int)sheetView.PrintInfo.PageBounds.X + (int)sheetView.PrintInfo.HeaderOffset, num4, ToPixels(sheetView.PrintInfo.PageBounds.Width), num5);
            }
            else
            {
                rectangle = new Rectangle((int)sheetView.PrintInfo.PageBounds.X - (int)sheetView.PrintInfo.HeaderOffset, num4, ToPixels(sheetView.PrintInfo.PageBounds.Width), num5);
            }
            Rectangle rectangle2 = Rectangle.Empty;
            Rectangle rectangle3 = Rectangle.Empty;
            // For PDF output everything is first clipped to the area shared by the rows, columns
            // and page rectangle, and grid lines are printed once here unless enhanced border
            // collapse is on; the Graphics path draws grid lines per cell instead.
            if (pdf != null)
            {
                rectangle2 = GetIntersectionRect(rows, columns, rectangle);
                pdf.SetClip(rectangle2);
                if (!spreadControl.UsesEnhancedBorderCollapse())
                {
                    PrintGridLines(pdf, sheetView, rowHeaderHorizontalGridLine, rowHeaderVerticalGridLine, rows, columns, region, rectangle, isRightToLeft);
                }
            }
            int num15 = 0;
            int num16 = 0;
            IBorder border = null;
            // Saving here lets the final Restore undo both the page clip below and any span clip
            // left behind.
            GraphicsState state = graphics.Save();
            if (pdf == null)
            {
                graphics.IntersectClip(rectangle);
            }
            // With no rows or no header columns the else branch fills the whole header rectangle
            // instead of painting cells.
            if (rows.Count > 0 && columns.Count > 0)
            {
                // flag8 holds when borders are not printed; flag9 also needs the column header to
                // be hidden (Hide, or Auto with an invisible column header) and no title area, in
                // which case the top edge of the first row gets extra handling.
                bool isEmpty = sheetView.PrintInfo.TitleArea.IsEmpty;
                bool flag8 = !sheetView.PrintInfo.ShowBorder;
                bool flag9 = !sheetView.PrintInfo.ShowBorder && (sheetView.PrintInfo.ShowColumnHeader == PrintHeader.Hide || sheetView.PrintInfo.ShowColumnHeader == PrintHeader.Auto && sheetView.ColumnHeader.Visible == false) && isEmpty;
                // num7 marks the first overlapping row: -1 before any, that row's index while it
                // is painted, then -2. Example: row 0 skipped, row 1 overlaps gives 1, row 2 gives
                // -2, so only row 1 satisfies num7 >= 0.
                int num7 = -1;
                // borderLine is a GridLine of type None, used for the outer left or top edge when
                // borders are off.
                GridLine borderLine = (flag8 || flag9) ? new GridLine(GridLineType.None) : null;
                // The SubDefaultSheetStyleModel path below is used only when the Style bit is
                // clear in LegacyBehaviors.
                bool flag10 = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                for (int i = 0; i < rows.Count; i++)
                {
                    global::SheetSegment rowSegment = rows[i];
                    if (!rowSegment.OverlapsBody(rectangle))
                    {
                        continue;
                    }
                    if (flag9)
                    {
                        if (num7 == -1)
                        {
                            num7 = i;
                        }
                        else
                        {
                            num7 = -2;
                        }
                    }
                    // num8 follows the same -1, index, -2 scheme across columns and is reset for
                    // every row, so num8 >= 0 only for the first overlapping column of each row.
                    int num8 = -1;
                    for (int j = 0; j < columns.Count; j++)
                    {
                        global::AxisBand columnBand = columns[j];
                        if (!columnBand.Intersects(rectangle))
                        {
                            continue;
                        }
                        // A span supplies the merged cell's anchor row, column and geometry; the
                        // left and right collapse widths apply only on the anchor column, and the
                        // top one only on the anchor row.
                        global::CellSpan span = region.FindFirstSpan(rowSegment.Index, columnBand.Index);
                        int num9;
                        int num10;
                        int num11;
                        int num12;
                        int num13;
                        int num14;
                        int num17;
                        GraphicsState graphicsState = null;
                        if (span != null)
                        {
                            num9 = ((span.AnchorColumn == columnBand.Index) ? num : 0);
                            num10 = ((span.AnchorColumn == columnBand.Index) ? num2 : 0);
                            num11 = ((span.AnchorRow == rowSegment.Index) ? num3 : 0);
                            num12 = span.Row;
                            num13 = span.Column;
                            num14 = span.X;
                            num15 = span.Y;
                            num17 = span.Width;
                            num16 = span.Height;
                            // Each spanned cell gets its own clip, widened by the collapse sizes;
                            // the saved state or PDF page clip is put back once the cell is
                            // finished.
                            graphicsState = graphics.Save();
                            if (pdf != null)
                            {
                                // On PDF the widened band rectangle is intersected with the page
                                // clip before replacing the current clip, so a span cannot draw
                                // outside the page area.
                                rectangle3 = new Rectangle(columnBand.Start - num9, rowSegment.Origin - num11, columnBand.Size + num9 + num10, rowSegment.Size + num11);
                                rectangle3.Intersect(rectangle2);
                                pdf.SetClip(rectangle3, CombineMode.Replace);
                            }
                            else
                            {
                                graphics.IntersectClip(new Rectangle(columnBand.Start - num9, rowSegment.Origin - num11, columnBand.Size + num9 + num10, rowSegment.Size + num11));
                            }
                        }
                        else
                        {
                            num12 = rowSegment.Index;
                            num13 = columnBand.Index;
                            num14 = columnBand.Start;
                            num15 = rowSegment.Origin;
                            num17 = columnBand.Size;
                            num16 = rowSegment.Size;
                            if (pdf != null)
                            {
                                // Cells outside any span keep the page clip; rectangle3 is
                                // recorded so a border print can restore it later.
                                rectangle3 = rectangle2;
                            }
                        }
                        if (flag8)
                        {
                            if (num8 == -1)
                            {
                                num8 = j;
                            }
                            else
                            {
                                num8 = -2;
                            }
                        }
                        bool pdfCanWordWrap = true;
                        SpreadSkin activeSkin = Owner.ActiveSkin;
                        IRenderer renderer;
                        // The composite style is written into the shared StyleInfo current, which
                        // is reused for every cell, so each call must overwrite all fields the
                        // cell needs.
                        SubDefaultSheetStyleModel subDefaultSheetStyleModel = flag10 ? sheetView.RowHeaderStyleModel as SubDefaultSheetStyleModel : null;
                        if (subDefaultSheetStyleModel != null)
                        {
                            subDefaultSheetStyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(num12), num13, current, out pdfCanWordWrap);
                            if (current.Renderer == null)
                            {
                                // A missing renderer falls back to the active skin's row header
                                // renderer, so renderer is not null on this path unless the skin's
                                // renderer is.
                                current.Renderer = Owner.ActiveSkin.RowHeaderRenderer;
                            }
                            renderer = current.Renderer ?? activeSkin.RowHeaderRenderer;
                        }
                        else
                        {
                            // The fourth argument selects the alternating row style: with
                            // AltRowCount 2, view row 5 gives 5 % 2 = 1.
                            sheetView.RowHeaderStyleModel.GetCompositeInfo(sheetView.GetModelRowFromViewRow(num12), num13, num12 % sheetView.RowHeaderStyleModel.AltRowCount, current);
                            renderer = current.Renderer ?? activeSkin.RowHeaderRenderer;
                            if (current.Renderer is ColumnHeaderRenderer columnHeaderRenderer)
                            {
                                // Word wrap for this path comes from a ColumnHeaderRenderer's
                                // WordWrap2 when it has a value, otherwise true.
                                pdfCanWordWrap = (columnHeaderRenderer.WordWrap2 ?? true);
                            }
                        }
                        if (!current.CellPadding.IsEmpty)
                        {
                            // Any set cell padding is cleared to zero for printed headers.
                            current.CellPadding.All = 0;
                        }
                        // With enhanced border collapse the border is not painted per cell here.
                        border = (spreadControl.UsesEnhancedBorderCollapse() ? null : current.Border);
                        // The sheet's own VisualStyles wins over the default unless it is Auto,
                        // and it is applied below only when the cell appearance is itself Auto.
                        VisualStyles visualStyles = defaultVisualStyles;
                        if (sheetView != null && sheetView.VisualStyles != VisualStyles.Auto)
                        {
                            visualStyles = sheetView.VisualStyles;
                        }
                        // After copying the composed style, empty colors take the skin's header
                        // colors, General alignments become Center and a missing font becomes the
                        // control font.
                        current.GetAppearance(appearance);
                        appearance.IsPreferredSizeCached = pdfCanWordWrap;
                        appearance.isAlignmentSet = spreadControl.UsesEnhancedBorderCollapse();
                        if (!IsLeftToRight())
                        {
                            appearance.RightToLeft = true;
                        }
                        if (appearance.BackColor.IsEmpty)
                        {
                            appearance.BackColor = activeSkin.GetHeaderBackColor();
                        }
                        if (appearance.ForeColor.IsEmpty)
                        {
                            appearance.ForeColor = activeSkin.GetHeaderForeColor();
                        }
                        if (appearance.HorizontalAlignment == CellHorizontalAlignment.General)
                        {
                            appearance.HorizontalAlignment = CellHorizontalAlignment.Center;
                        }
                        if (appearance.VerticalAlignment == CellVerticalAlignment.General)
                        {
                            appearance.VerticalAlignment = CellVerticalAlignment.Center;
                        }
                        appearance.DisplayZero = true;
                        if (appearance.Font == null)
                        {
                            appearance.Font = spreadControl.Font;
                        }
                        appearance.DrawPrimaryButton = (appearance.DrawSecondaryButton = true);
                        appearance.VisualStyles = ((appearance.VisualStyles == VisualStyles.Auto) ? visualStyles : appearance.VisualStyles);
                        // The value comes from the row header data model; when it is null a
                        // RowHeaderRenderer gets the row label, other renderers the row header
                        // value, and CalcError values are mapped through CalcValueHelper.
                        object obj = sheetView.RowHeaderDataModel.GetValue(sheetView.GetModelRowFromViewRow(num12), num13);
                        if (obj == null)
                        {
                            obj = ((current.Renderer is RowHeaderRenderer) ? sheetView.GetRowLabel(num12, num13) : sheetView.GetRowHeaderValue<object>(num12, num13));
                        }
                        else if (obj is CalcError error)
                        {
                            obj = global::CalcValueHelper.MapError(error);
                        }
                        // rectangle4 is the content area inside the cell's border and grid lines;
                        // num14 to num16 and num17 remain the full cell rectangle.
                        Rectangle rectangle4 = GetCellBounds(sheetView, current.Border, rowHeaderVerticalGridLine, rowHeaderHorizontalGridLine, num14, num15, num17, num16);
                        int one2 = rectangle4.X;
                        int y2 = rectangle4.Y;
                        int width2 = rectangle4.Width;
                        int height2 = rectangle4.Height;
                        // Screen-style grid lines are drawn only on the Graphics path without
                        // enhanced collapse. The first column gets a None line one cell width to
                        // its left, offset by the inset, and the first row gets one a cell height
                        // above it.
                        if (pdf == null && !spreadControl.UsesEnhancedBorderCollapse())
                        {
                            DrawGridLineBevel(graphics, num14, num15, num17, num16, rowHeaderHorizontalGridLine, rowHeaderVerticalGridLine, appearance.BackColor, isRightToLeft, appearance.IsGrayscale);
                            if (flag8 && num8 >= 0)
                            {
                                DrawGridLine(graphics, num14 - num17 + rowHeaderVerticalGridLine.TopInset(), num15, num17, num16, borderLine, rowHeaderVerticalGridLine, appearance.BackColor, isRightToLeft);
                            }
                            if (flag9 && num7 >= 0)
                            {
                                DrawGridLineBevel(graphics, num14, num15 - num16 + rowHeaderHorizontalGridLine.BottomInset(), num17, num16, rowHeaderHorizontalGridLine, borderLine, appearance.BackColor, isRightToLeft, appearance.IsGrayscale);
                            }
                        }
                        // The back color is cleared after the grid lines used it, so cell painting
                        // without shadows draws no header background.
                        if (!sheetView.PrintInfo.ShowShadows)
                        {
                            appearance.BackColor = Color.Empty;
                        }
                        // Cells whose content area has collapsed to zero width or height are not
                        // painted, but their border still is.
                        if (width2 > 0 && height2 > 0)
                        {
                            Rectangle rect = new Rectangle(one2, y2, width2, height2);
                            // MouseOver compares the content rectangle with the current mouse
                            // position in the control's client coordinates; special selection
                            // renderers always get false.
                            appearance.MouseOver = rect.Contains(spreadControl.PointToClient(Control.MousePosition));
                            if (renderer is global::ISpecialSelectionRenderer)
                            {
                                appearance.MouseOver = false;
                            }
                            Rectangle rectangle5 = new Rectangle(one2, y2, width2, height2);
                            // Renderers that draw their own grid lines receive the full cell
                            // rectangle rather than the content area.
                            if (renderer is IRenderCellGridLine)
                            {
                                rectangle5 = new Rectangle(num14, num15, num17, num16);
                            }
                            // PDF-capable renderers paint straight into the PDF, and any CellImage
                            // they leave on the appearance is disposed so the next cell starts
                            // without one. Other renderers fall through to the Graphics path even
                            // when printing to PDF.
                            if (pdf != null && renderer is IPdfSupport)
                            {
                                ((IPdfSupport)renderer).PaintCell(pdf, new RectangleF(one2, y2, width2, height2), appearance, obj, false, sheetView.Protect && current.Locked, sheetView.PrintInfo.ZoomScale);
                                if (appearance.CellImage != null)
                                {
                                    appearance.CellImage.Dispose();
                                    appearance.CellImage = null;
                                }
                            }
                            else
                            {
                                if (renderer != null)
                                {
                                    global::StyleBridge.PaintCellWithSettings(renderer, sheetView, PaintingLocation.RowHeader, num12, num13, graphics, rectangle5, appearance, obj, false, sheetView.Protect && current.Locked, sheetView.PrintInfo.ZoomScale, null);
                                }
                                // Renderers that draw their own grid lines add the left edge of
                                // the first column, with the top inset as width, and the top edge
                                // of the first row across the full page rectangle width.
                                if (flag8 && num8 >= 0 && renderer is IRenderCellGridLine)
                                {
                                    IRenderCellGridLine obj2 = (IRenderCellGridLine)renderer;
                                    int cellGridLineWidth = rowHeaderVerticalGridLine.TopInset();
                                    obj2.PaintCellGridLine(graphics, rectangle5.X, rectangle5.Y, cellGridLineWidth, rectangle5.Height, appearance);
                                }
                                if (flag9 && num7 >= 0 && renderer is IRenderCellGridLine)
                                {
                                    IRenderCellGridLine obj3 = (IRenderCellGridLine)renderer;
                                    int cellGridLineWidth = rowHeaderVerticalGridLine.BottomInset();
                                    obj3.PaintCellGridLine(graphics, rectangle5.X, rectangle5.Y, rectangle.Width, cellGridLineWidth, appearance);
                                }
                            }
                        }
                        // The border covers the cell widened by the collapse sizes, matching the
                        // span clip. In grayscale the value returned by the first
                        // GetBorderGrayscale call is passed to a second call after painting.
                        if (border != null)
                        {
                            bool flag12 = false;
                            if (appearance.IsGrayscale)
                            {
                                flag12 = GetBorderGrayscale(border, appearance.IsGrayscale);
                            }
                            if (pdf != null && border is IBorder3)
                            {
                                PrintBorder(pdf, num14 - num, num15 - num3, num17 + num + num2, num16 + num3, border, IsRightToLeft());
                                // The clip is replaced with the cell's clip after the PDF border
                                // print.
                                pdf.SetClip(rectangle3, CombineMode.Replace);
                            }
                            else
                            {
                                PaintBorder(graphics, num14 - num, num15 - num3, num17 + num + num2, num16 + num3, border, IsRightToLeft(), appearance.IsGrayscale, true);
                            }
                            if (appearance.IsGrayscale)
                            {
                                GetBorderGrayscale(border, flag12);
                            }
                        }
                        // The span clip is undone before the next cell: PDF goes back to the page
                        // clip, Graphics restores the state saved for this span.
                        if (span != null)
                        {
                            if (pdf != null)
                            {
                                pdf.SetClip(rectangle2);
                            }
                            else
                            {
                                graphics.Restore(graphicsState);
                            }
                        }
                    }
                    // The preview row's height is the segment's Extra value and its width is the
                    // sum of all header column sizes; it is placed just below the last cell
                    // painted in the row.
                    if (!sheetView.PreviewRowInfo.Visible)
                    {
                        continue;
                    }
                    int previewTextHeight = rowSegment.Extra;
                    int num18 = 0;
                    for (int k = 0; k < columns.Count; k++)
                    {
                        num18 += columns[k].Size;
                    }
                    if (previewTextHeight <= 0 || num18 <= 0)
                    {
                        continue;
                    }
                    // In right-to-left layout the preview starts at the last column's Start,
                    // otherwise at the first column's.
                    int num19 = (isRightToLeft ? columns[columns.Count - 1].Start : columns[0].Start);
                    Rectangle rectangle6 = new Rectangle(num19, num15 + num16, num18, previewTextHeight);
                    // For PDF the preview row is painted into an anti-aliased bitmap at the origin
                    // and then drawn as an image into the target rectangle.
                    if (pdf == null)
                    {
                        PaintPreviewRow(graphics, sheetView, rectangle6, rowSegment.Index, 0, true, true, false);
                    }
                    else
                    {
                        using Bitmap bitmap = new Bitmap(rectangle6.Width, rectangle6.Height);
                        using Graphics g = Graphics.FromImage(bitmap);
                        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                        PaintPreviewRow(g, sheetView, new Rectangle(0, 0, rectangle6.Width, rectangle6.Height), rowSegment.Index, 0, true, true, true);
                        pdf.DrawImage(bitmap, rectangle6);
                    }
                }
                // After the loop, the area between the last column's right edge and the page's
                // right edge, and the area below the last row down to the margin bottom, are
                // filled with the transparent brush.
                global::SheetSegment lastRow = rows[rows.Count - 1];
                global::AxisBand lastColumn = columns[columns.Count - 1];
                if (lastColumn.Start + lastColumn.Size < sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset + sheetView.PrintInfo.PageBounds.Width)
                {
                    if (pdf != null)
                    {
                        pdf.FillRectangle(solidBrush, (float)(lastColumn.Start + lastColumn.Size), (float)num4, sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset + sheetView.PrintInfo.PageBounds.Width - (lastColumn.Start + lastColumn.Size), (float)num5);
                    }
                    else
                    {
                        graphics.FillRectangle(solidBrush, (float)(lastColumn.Start + lastColumn.Size), (float)num4, sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset + sheetView.PrintInfo.PageBounds.Width - (lastColumn.Start + lastColumn.Size), (float)num5);
                    }
                }
                // The bottom limit comes from a second margin query with the last argument false,
                // while the fill height uses the first query's bottom.
                int bottom = (int)spreadControl.PrintGetPrinterMargins(sheetView, sheetView.PrintInfo.CurrentPageNumber, false).Bottom;
                if (lastRow.Origin + lastRow.Size < bottom)
                {
                    if (pdf != null)
                    {
                        pdf.FillRectangle(solidBrush, sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset, (float)(lastRow.Origin + lastRow.Size), sheetView.PrintInfo.PageBounds.Width, rectangleF.Bottom - (lastRow.Origin + lastRow.Size));
                    }
                    else
                    {
                        graphics.FillRectangle(solidBrush, sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset, (float)(lastRow.Origin + lastRow.Size), sheetView.PrintInfo.PageBounds.Width, rectangleF.Bottom - (lastRow.Origin + lastRow.Size));
                    }
                }
            }
            else
            {
                // With no cells to paint the whole header rectangle is filled.
                if (pdf != null)
                {
                    pdf.FillRectangle(solidBrush, sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset, (float)num4, sheetView.PrintInfo.PageBounds.Width, (float)num5);
                }
                else
                {
                    graphics.FillRectangle(solidBrush, sheetView.PrintInfo.PageBounds.X + sheetView.PrintInfo.HeaderOffset, (float)num4, sheetView.PrintInfo.PageBounds.Width, (float)num5);
                }
            }
            // The brush, graphics state, PDF clip and the context fields saved at the start are
            // released or restored in this order, so the caller's context is unchanged on normal
            // return.
            solidBrush.Dispose();
            graphics.Restore(state);
            if (pdf != null)
            {
                pdf.ResetClip();
            }
            context.firstRowOffset = clipCellRowIndex;
            context.firstColumnOffset = clipCellColumnIndex;
            context.rowCache = uIRows;
            context.columnCache = uIColumns;
            context.mergeState = uIRowHeaderColumns;
            context.subType = exportWorksheetSubType;
        }
    }
}
