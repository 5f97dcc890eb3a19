/*
 * Renders one print pane of a sheet, either into a PDF graphics object or, when none is passed,
 * through clipping on a GDI+ Graphics. PrintViewport builds row, column and cell layout models for
 * the pane. It clips and fills the pane background and optionally draws grid lines. It then walks
 * each row and column layout that meets the print range, resolves the cell's style, value,
 * conditional format and group styling, and hands the cell to a PDF-capable renderer before
 * painting its border. Notes are gathered per row into noteCells, cover rectangles are filled past
 * the last row and column, and an optional outer border is sized from every printed extent.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Renderer;
using FarPoint.PDF;
using OWC = FarPoint.Web.Spread.Model;
using PDF = FarPoint.PDF;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// PdfExport class.
	/// </summary>
    internal partial class PdfExport
    {
        /// <summary>
        /// rowPane and columnPane of -1 select the frozen area (frozenX, frozenY, frozenWidth,
        /// frozenHeight); any other value selects PrintInfo.viewRect. g is used in every case for
        /// Save and Restore, so it must be non-null even when gPDF is given. noteCells receives one
        /// new ArrayList for each intersecting row, and each note entry is an object[] of the note
        /// text and its RectangleF.
        /// </summary>
        private void PrintViewport(Graphics g, SheetView sheetView, int rowPane, int columnPane, PDF.PdfGraphics gPDF, ArrayList noteCells)
        {			
            GridLine gridLineRow;
            GridLine gridLineColumn;
            // Converts the sheet's web grid-line settings into a row GridLine and a column
            // GridLine. Their insets, read below, set how far cell content is kept in from the
            // lines.
            ConvertWebGrid2WinGrid(sheetView, out gridLineRow, out gridLineColumn);
            int gridLineStartPaddingLeft = gridLineColumn.GetInsetLeft();
            int gridLineStartPaddingRight = gridLineColumn.GetInsetRight();
            int gridLineStartPaddingTop = gridLineRow.GetInsetTop();
            int gridLineStartPaddingBottom = gridLineRow.GetInsetBottom();
            // Because this flag is fixed at true, the enabled paddings always equal the right and
            // bottom insets. Each cell rectangle is later stretched left and up by these amounts
            // so it covers the grid-line band before it.
            bool startPaddingVisible = true;
            int gridLineEnabledPaddingLeft = startPaddingVisible ? gridLineStartPaddingRight : 0;
            int gridLineEnabledPaddingTop = startPaddingVisible ? gridLineStartPaddingBottom : 0;

            #region Layout

			// The cell model is built from the row and column models, so those two must be created
			// first.
			RowLayoutModel rowLayoutModel = CreatePrintViewportRowLayoutModel(g, sheetView, rowPane);
            ColumnLayoutModel colLayoutModel = CreatePrintViewportColumnLayoutModel(g, sheetView, columnPane);
			CellLayoutModel cellLayoutModel = CreatePrintViewportCellLayoutModel(g, sheetView, rowLayoutModel, colLayoutModel, rowPane, columnPane);
            #endregion

			RowLayout rowLayout;
            ColumnLayout colLayout;
            CellLayout cellLayout;
            #region Cells & Border
            GraphicsState preState = null;
            GraphicsState childState = null;
            StyleInfo styleInfo = new StyleInfo();
            Appearance paintAppearance = new Appearance();
            // Origin includes offsetX/offsetY; a pane of -1 takes frozen origin and size,
            // otherwise viewRect. The frozen X adds a truncated offset, while the scrolling X
            // rounds the sum: viewRect.X 20.4 plus offsetX 0.3 gives Math.Round(20.7) = 21. The
            // scrolling Y casts each part separately, so 20.4 and 0.3 give 20 + 0 = 20.
            Rectangle printRange = new Rectangle((columnPane == -1 ? sheetView.PrintInfo.frozenX + (int)sheetView.PrintInfo.offsetX : (int)Math.Round(sheetView.PrintInfo.viewRect.X + sheetView.PrintInfo.offsetX)), (rowPane == -1 ? sheetView.PrintInfo.frozenY + (int)sheetView.PrintInfo.offsetY : (int)sheetView.PrintInfo.viewRect.Y + (int)sheetView.PrintInfo.offsetY), (columnPane == -1 ? sheetView.PrintInfo.frozenWidth : (int)sheetView.PrintInfo.viewRect.Width), (rowPane == -1 ? sheetView.PrintInfo.frozenHeight : (int)sheetView.PrintInfo.viewRect.Height));
            Rectangle modelRect = Rectangle.Empty;
            Rectangle childRect = Rectangle.Empty;
            // PDF only: the pane is clipped to the print range trimmed to the laid-out rows and
            // columns, filled with the sheet BackColor, and given grid lines first so cell content
            // and borders paint over them.
            if (gPDF != null)
            {
                modelRect = AdjustRectangeByLayoutModel(rowLayoutModel, colLayoutModel, printRange);
                gPDF.SetClip(modelRect);
                using (SolidBrush t = new SolidBrush(sheetView.BackColor))
                    gPDF.FillRectangle(t, modelRect);
                if (sheetView.PrintInfo.ShowGrid)
                {
                    PrintGridLine(gPDF, gridLineRow, gridLineColumn, rowLayoutModel, colLayoutModel, cellLayoutModel,
                        printRange);
                }
            }
            int rowViewIndex;
            int columnViewIndex;
            int viewX;
            int viewY;
            int viewWidth;
            int viewHeight;

            // preState save default small state
            preState = g.Save();

            // Cells
            if ((rowLayoutModel.Count > 0) && (colLayoutModel.Count > 0))
            {
                // Only rows and then columns whose layouts intersect printRange are visited.
                // Everything else in the pane is skipped.
                for (int r = 0; r < rowLayoutModel.Count; r++)
                {
                    rowLayout = rowLayoutModel[r];
                    if (rowLayout.Intersects(printRange))
                    {
						// An empty note list is appended for each intersecting row before its
						// columns are visited. The note code below always adds to the last list,
						// which is the one for the current row.
						noteCells.Add(new ArrayList());
                        for (int c = 0; c < colLayoutModel.Count; c++)
                        {
                            colLayout = colLayoutModel[c];
                            if (colLayout.Intersects(printRange))
                            {
                                // FindCell yields the layout that covers this row and column. Its
                                // CellRow and CellColumn may differ from the current slot (see the
                                // MergeCell check below), and its X/Y/Width/Height give the whole
                                // cell. The clip is nonetheless set to this single row/column
                                // slot, so a spanning cell is painted once per slot, each pass
                                // clipped to that slot.
                                cellLayout = cellLayoutModel.FindCell(rowLayout.Row, colLayout.Column);
                                bool iscell = true;
                                if (cellLayout != null)
                                {
                                    // Padding applies only in the slot where the cell starts.
                                    // Example: enabled left padding 1, cell starting at column 3
                                    // and visited at column 4 gives a left padding of 0 there, so
                                    // inner slots do not reach back over a grid line.
                                    int cellPaddingLeft = (cellLayout.CellColumn == colLayout.Column) ? gridLineEnabledPaddingLeft : 0;
                                    int cellPaddingTop = (cellLayout.CellRow == rowLayout.Row) ? gridLineEnabledPaddingTop : 0;

                                    rowViewIndex = cellLayout.CellRow;
                                    columnViewIndex = cellLayout.CellColumn;
                                    viewX = cellLayout.X;
                                    viewY = cellLayout.Y;
                                    viewWidth = cellLayout.Width;
                                    viewHeight = cellLayout.Height;

                                    if (gPDF != null)
                                    {
                                        // The slot rectangle, stretched by the padding, is
                                        // intersected with modelRect so drawing stays inside the
                                        // pane. Replace discards the previous cell's clip.
                                        childRect = new Rectangle(colLayout.X - cellPaddingLeft, rowLayout.Y - cellPaddingTop,
                                                colLayout.Width + cellPaddingLeft, rowLayout.Height + cellPaddingTop);
                                        childRect.Intersect(modelRect);
                                        gPDF.SetClip(childRect, CombineMode.Replace);
                                    }
                                    else
                                    {
                                        // The GDI state is saved so that Restore after painting
                                        // removes this intersected clip. That restore happens only
                                        // when cellLayout is non-null, which matches this branch.
                                        childState = g.Save();
                                        g.IntersectClip(new Rectangle(colLayout.X - cellPaddingLeft, rowLayout.Y - cellPaddingTop,
                                                colLayout.Width + cellPaddingLeft, rowLayout.Height + cellPaddingTop));
                                    }
                                }
                                else
                                {
                                    // Without a cell layout the plain row and column slot is the
                                    // cell. The PDF clip stays at modelRect, and childRect is set
                                    // to it for the border painting below.
                                    rowViewIndex = rowLayout.Row;
                                    columnViewIndex = colLayout.Column;
                                    viewX = colLayout.X;
                                    viewY = rowLayout.Y;
                                    viewWidth = colLayout.Width;
                                    viewHeight = rowLayout.Height;
                                    if (gPDF != null)
                                    {
                                        childRect = modelRect;
                                    }
                                }
                                // View rows at or past RowCount are column-footer rows placed
                                // after the data rows, indexed from RowCount. Example: RowCount 50
                                // and rowViewIndex 51 give footer row 1. Data rows map view to
                                // model through GetModelRowFromViewRow.
                                bool isColumnHeader = rowViewIndex >= sheetView.RowCount;
                                int modelRow;
                                if (isColumnHeader)
                                {
                                    modelRow = rowViewIndex - sheetView.RowCount;
                                }
                                else
                                {
                                    modelRow = sheetView.GetModelRowFromViewRow(rowViewIndex);
                                }
                                int modelColumn = sheetView.GetModelColumnFromViewColumn(columnViewIndex);
                                if (isColumnHeader)
                                {
                                    // The single StyleInfo instance is refilled for each cell.
                                    // Footer rows pick their alternate style from the footer row
                                    // index modulo AltRowCount, while data rows use the view row
                                    // index, so alternation follows printed order.
                                    sheetView.ColumnFooterStyleModel.GetCompositeInfo(
                                        modelRow,
                                        modelColumn,
                                        modelRow % sheetView.ColumnFooterStyleModel.AltRowCount,
                                        styleInfo);
                                }
                                else
                                {
                                    sheetView.StyleModel.GetCompositeInfo(
                                        modelRow,
                                        modelColumn,
                                        rowViewIndex % sheetView.StyleModel.AltRowCount,
                                        styleInfo);
                                }
                                object value;
                                if (isColumnHeader)
                                {
                                    // Footer values come from SpreadColumnFooter using model
                                    // indexes, and data values are read with view indexes.
                                    value = SpreadColumnFooter.GetColumnFooterValue(sheetView, modelRow, modelColumn, false);
                                }
                                else
                                {
									value = sheetView.GetValue(rowViewIndex, columnViewIndex);
                                }
                                // Conditional formats apply only to data rows. When the style
                                // model supports them, the style returned for this cell's value is
                                // merged over the composite style, and a null return leaves the
                                // style unchanged.
                                if (!isColumnHeader)
                                {
                                    NamedStyle style = null;
                                    if (sheetView.StyleModel is IConditionalFormatSupport)
                                    {
                                        IConditionalFormatSupport cfss = (IConditionalFormatSupport)sheetView.StyleModel;
                                        style = cfss.GetValidConditionalFormat(
                                            modelRow,
                                            modelColumn,
                                            value,
                                            sheetView.DataModel);
                                        if (style != null)
                                            styleInfo.Merge(style, true);
                                    }
                                }

                                // When the data model supports grouping, group header rows take
                                // their colours, font, border, alignment, background and tab stop
                                // from GroupInfo. The border is a clone, so the size edits below
                                // act on that copy, and a null clone becomes a new Border.
                                OWC.IGroupSupport groupSupport = (sheetView.DataModel as OWC.IGroupSupport);
                                if (groupSupport != null)
                                {
                                    if (groupSupport.IsGroup(rowViewIndex))
                                    {
                                        OWC.Group group = groupSupport.GetGroup(rowViewIndex);
                                        GroupInfo groupInfo = sheetView.GetGroupInfo(group);
                                        styleInfo.BackColor = groupInfo.BackColor;
                                        styleInfo.ForeColor = groupInfo.ForeColor;
                                        styleInfo.Font = groupInfo.Font;
                                        styleInfo.Border = groupInfo.Border.Clone() as Border;
                                        if (styleInfo.Border == null)
                                            styleInfo.Border = new Border();
                                        // The left border is forced to 0 unless an overall size or
                                        // a left size is defined.
                                        if (!styleInfo.Border.IsDefined(BorderProperty.BorderSize) && !styleInfo.Border.IsDefined(BorderProperty.BorderSizeLeft))
                                            styleInfo.Border.BorderSizeLeft = 0;
                                        styleInfo.HorizontalAlign = groupInfo.HorizontalAlign;
                                        styleInfo.VerticalAlign = groupInfo.VerticalAlign;
                                        styleInfo.Background = groupInfo.Background;
                                        styleInfo.TabStop = groupInfo.TabStop;

                                        // The indent counts the group itself plus each ancestor at
                                        // 15 units per level. Example: a group with two ancestors
                                        // gives parentCount 3 and a left margin of 45.
                                        int parentCount = 1;
                                        while (group.Parent != null)
                                        {
                                            group = group.Parent;
                                            parentCount = parentCount + 1;
                                        }
                                        if (parentCount > 0)
                                            styleInfo.Margin = new Inset(parentCount * 15, 0, 0, 0);
                                    }
                                    else if (groupSupport.IsGroupFooter(rowViewIndex))
                                    {
                                        // Group footer rows copy the same GroupInfo fields. A
                                        // missing border colour defaults to GridLineColor. Unless
                                        // BorderSize is defined, all sizes reset to 0 and
                                        // grid-line edges are re-added by GridLines: Horizontal
                                        // gives bottom 1, Vertical gives left 1, Both gives both.
                                        // Left is skipped when c is 0, the first laid-out column
                                        // of this pane, and any side already defined is kept.
                                        OWC.GroupFooter gf = groupSupport.GetGroupFooter(rowViewIndex);
                                        GroupInfo groupInfo = sheetView.GetGroupFooterInfo(gf);
                                        styleInfo.BackColor = groupInfo.BackColor;
                                        styleInfo.ForeColor = groupInfo.ForeColor;
                                        styleInfo.Font = groupInfo.Font;
                                        styleInfo.Border = groupInfo.Border.Clone() as Border;
                                        styleInfo.HorizontalAlign = groupInfo.HorizontalAlign;
                                        styleInfo.VerticalAlign = groupInfo.VerticalAlign;
                                        styleInfo.Background = groupInfo.Background;
                                        styleInfo.TabStop = groupInfo.TabStop;
                                        if (styleInfo.Border == null)
                                            styleInfo.Border = new Border();
                                        if (!styleInfo.Border.IsDefined(BorderProperty.BorderColor))
                                            styleInfo.Border.BorderColor = sheetView.GridLineColor;
                                        if (!styleInfo.Border.IsDefined(BorderProperty.BorderSize))
                                        {
                                            styleInfo.Border.BorderSize = 0;
                                            if (sheetView.GridLines == GridLines.Horizontal)
                                            {
                                                if (!styleInfo.Border.IsDefined(BorderProperty.BorderSizeBottom))
                                                    styleInfo.Border.BorderSizeBottom = 1;
                                            }
                                            else if (sheetView.GridLines == GridLines.Vertical)
                                            {
                                                if (!styleInfo.Border.IsDefined(BorderProperty.BorderSizeLeft))
                                                    if (c != 0)
                                                        styleInfo.Border.BorderSizeLeft = 1;
                                            }
                                            else if (sheetView.GridLines == GridLines.Both)
                                            {
                                                if (!styleInfo.Border.IsDefined(BorderProperty.BorderSizeBottom))
                                                    styleInfo.Border.BorderSizeBottom = 1;
                                                if (!styleInfo.Border.IsDefined(BorderProperty.BorderSizeLeft))
                                                    if (c != 0)
                                                        styleInfo.Border.BorderSizeLeft = 1;
                                            }
                                        }

                                    }
                                }

                                // Footer rows with no vertical alignment are centred vertically.
                                // Lock colours, page, background and sheetView.RalraNo are copied
                                // in, and a missing font falls back to the spread's font.
                                styleInfo.GetAppearance(paintAppearance);
                                if (paintAppearance.VerticalAlign == VerticalAlign.NotSet)
                                    if (isColumnHeader)
                                        paintAppearance.VerticalAlign = VerticalAlign.Middle;
                                paintAppearance.LockBackColor = sheetView.LockBackColor;
                                paintAppearance.LockForeColor = sheetView.LockForeColor;
                                paintAppearance.Page = spread.Page;
                                if (paintAppearance.Font == null)
                                    paintAppearance.Font = spread.Font;
                                paintAppearance.Background = styleInfo.Background;
                                paintAppearance.Spread = sheetView.RalraNo;
                                // For a horizontally centred merged cell the rectangle is made
                                // symmetric about the anchor column's layout. Example: cell X 0
                                // width 300, anchor column X 0 width 100 gives left 0 and right
                                // 200, so viewX becomes -200 and width 500, with its centre at 50,
                                // the column's centre. If FindColumn returns null, nothing
                                // changes.
                                if (cellLayout != null && cellLayout.Type == CellLayoutType.MergeCell)
                                {
                                    if ((iscell) && paintAppearance.HorizontalAlign == HorizontalAlign.Center)
                                    {
                                        ColumnLayout viewColumn = colLayoutModel.FindColumn(
                                            cellLayout.CellColumn);
                                        if (viewColumn != null)
                                        {
                                            int left = viewColumn.X - viewX;
                                            int right = viewX + viewWidth - viewColumn.X - viewColumn.Width;
                                            if (left > right)
                                            {
                                                viewWidth = 2 * left + viewColumn.Width;
                                            }
                                            else if (right > left)
                                            {
                                                viewX = viewColumn.X - right;
                                                viewWidth = 2 * right + viewColumn.Width;
                                            }
                                        }
                                    }
                                }

                                #region Border&Background
                                Border border = styleInfo.Border;

                                #region Layout Info
                                int borderLeftSize = border.LeftSize;
                                int borderRightSize = border.RightSize;
                                int borderTopSize = border.TopSize;
                                int borderBottomSize = border.BottomSize;

                                // Each side is inset by the larger of the grid inset and the
                                // border size; on the leading sides the padding is subtracted
                                // first. Example: insets 0 left and 1 right, padding 1, borders 2
                                // and 2, viewX 100, width 80: left inset max(0, 2-1) = 1 and right
                                // inset max(1, 2) = 2, so paintX is 101 and paintWidth 77, never
                                // below 0.
                                int paintX = viewX + Math.Max(gridLineStartPaddingLeft, borderLeftSize - gridLineEnabledPaddingLeft);
                                int paintY = viewY + Math.Max(gridLineStartPaddingTop, borderTopSize - gridLineEnabledPaddingTop);
                                int paintWidth = Math.Max(0, viewWidth
                                    - Math.Max(gridLineStartPaddingLeft, borderLeftSize - gridLineEnabledPaddingLeft)
                                    - Math.Max(gridLineStartPaddingRight, borderRightSize)
                                    );
                                int paintHeight = Math.Max(0, viewHeight
                                    - Math.Max(gridLineStartPaddingTop, borderTopSize - gridLineEnabledPaddingTop)
                                    - Math.Max(gridLineStartPaddingBottom, borderBottomSize)
                                    );
                                #endregion
								// This carries the group indent, if any, into the appearance.
								paintAppearance.Margin = styleInfo.Margin;

                                // Footer rows always paint fully opaque, while data rows use the
                                // print opacity.
                                if (isColumnHeader)
                                {
                                    paintAppearance.ColorAlpha = 255;
                                }
                                else
                                {
                                    paintAppearance.ColorAlpha = sheetView.PrintInfo.Opacity;
                                }

                                // Content is drawn only for a positive area and only on the PDF
                                // path, through an IPdfSupport renderer. Group rows and cells with
                                // no renderer use the sheet's default cell type. The rectangle is
                                // shrunk by PDF_SMART_DISTANCE on every side, the locked flag is
                                // Protect and Locked together, and a zoom factor of 0 is passed as
                                // 1.
                                if (paintWidth > 0 && paintHeight > 0)
                                {
                                    IRenderer renderer = styleInfo.Renderer;
                                    if (renderer == null || (groupSupport != null && groupSupport.IsGroup(rowViewIndex)))
                                        renderer = sheetView.GetDefaultCellType();

                                    if (gPDF != null && renderer is IPdfSupport)
                                    {
                                        ((IPdfSupport)renderer).PaintCell(gPDF,
                                                                          new RectangleF(paintX + PDF_SMART_DISTANCE,
                                                                                         paintY + PDF_SMART_DISTANCE,
                                                                                         paintWidth -
                                                                                         (PDF_SMART_DISTANCE*2),
                                                                                         paintHeight -
                                                                                         (PDF_SMART_DISTANCE*2)
                                                                              ),
                                                                          paintAppearance,
                                                                          value,
                                                                          false,
                                                                          sheetView.Protect && styleInfo.Locked,
                                                                          sheetView.PrintInfo.ZoomFactor != 0
                                                                              ? sheetView.PrintInfo.ZoomFactor
                                                                              : 1
                                            );
                                    }
                                }
                                // The merged cell's true bounds are restored after the centring
                                // trick, so the border below uses the real cell rectangle.
                                if (cellLayout != null && cellLayout.Type == CellLayoutType.MergeCell)
                                {
                                    if ((iscell) && paintAppearance.HorizontalAlign == HorizontalAlign.Center)
                                    {
                                        viewX = cellLayout.X;
                                        viewWidth = cellLayout.Width;
                                    }
                                }
                                if (border != null)
                                {
                                    // topVisible and bottomVisible test the left and right border
                                    // sizes against the padded height. leftVisible and
                                    // rightVisible test the top and bottom sizes against the
                                    // padded width. The fills below use them that way: topVisible
                                    // draws the left strip, leftVisible the top strip,
                                    // bottomVisible the right strip and rightVisible the bottom
                                    // strip.
                                    bool topVisible = borderLeftSize > 0 && (viewHeight + gridLineEnabledPaddingTop) > 0;
                                    bool leftVisible = (viewWidth + gridLineEnabledPaddingLeft) > 0 && borderTopSize > 0;
                                    bool bottomVisible = borderRightSize > 0 && (viewHeight + gridLineEnabledPaddingTop) > 0;
                                    bool rightVisible = (viewWidth + gridLineEnabledPaddingLeft) > 0 && borderBottomSize > 0;
                                    // On the GDI path the border strips are filled with the cell
                                    // BackColor, each stretched by the padding, and only when a
                                    // back colour is set.
                                    if (gPDF == null)
                                    {
                                        if (!styleInfo.BackColor.IsEmpty)
                                        {
                                            if (topVisible || leftVisible || bottomVisible || rightVisible)
                                            {
                                                SolidBrush brush =
                                                    new SolidBrush(styleInfo.BackColor);
                                                if (topVisible)
                                                    g.FillRectangle(brush,
                                                        viewX - gridLineEnabledPaddingLeft,
                                                        viewY - gridLineEnabledPaddingTop,
                                                        borderLeftSize,
                                                        viewHeight + gridLineEnabledPaddingTop);
                                                if (leftVisible)
                                                    g.FillRectangle(brush,
                                                        viewX - gridLineEnabledPaddingLeft,
                                                        viewY - gridLineEnabledPaddingTop,
                                                        viewWidth + gridLineEnabledPaddingLeft,
                                                        borderTopSize);
                                                if (bottomVisible)
                                                    g.FillRectangle(brush,
                                                        viewX + viewWidth - borderRightSize,
                                                        viewY - gridLineEnabledPaddingTop,
                                                        borderRightSize,
                                                        viewHeight + gridLineEnabledPaddingTop);
                                                if (rightVisible)
                                                    g.FillRectangle(brush,
                                                        viewX - gridLineEnabledPaddingLeft,
                                                        viewY + viewHeight - borderBottomSize,
                                                        viewWidth + gridLineEnabledPaddingLeft,
                                                        borderBottomSize);
                                                brush.Dispose();
                                            }
                                        }
                                    }

                                    // PDF Border
                                    if (topVisible || bottomVisible)
                                    {
                                        // If only the top/bottom flags are set, height grows by 1;
                                        // if only the left/right flags are set, width grows by 1;
                                        // with both or neither set, the size is unchanged. Only
                                        // the PDF border paint below reads viewWidth and
                                        // viewHeight afterwards.
                                        if (leftVisible || rightVisible)
                                            {}
                                        else 
                                            viewHeight = viewHeight + 1;
                                    }
                                    else if (leftVisible || rightVisible)
                                    {
                                        if (topVisible || bottomVisible) {}
                                        else 
                                            viewWidth = viewWidth + 1;
                                    }

                                    // The border is clipped to childRect, either the slot or
                                    // modelRect, and painted over the padded rectangle. The cast
                                    // requires the border to implement IPdfBorderSupport.
                                    // Afterwards the clip is re-set to childRect and ClipRect
                                    // cleared, so later drawing is not limited by this cell's
                                    // ClipRect.
                                    if (gPDF != null && border != null && !border.IsEmpty)
                                    {
                                        gPDF.ClipRect = childRect;
                                        ((IPdfBorderSupport) border).Paint(
                                            gPDF,
                                            viewX - gridLineEnabledPaddingLeft,
                                            viewY - gridLineEnabledPaddingTop,
                                            viewWidth + gridLineEnabledPaddingLeft,
                                            viewHeight + gridLineEnabledPaddingTop,
                                            false
                                            );
                                        gPDF.SetClip(childRect, CombineMode.Replace);
                                        gPDF.ClipRect = RectangleF.Empty;
                                    }
                                }
                                #endregion
                                // This undoes the per-cell clip: the PDF path returns to modelRect
                                // and the GDI path restores the saved state. Cells without a
                                // layout changed no GDI clip.
                                if (cellLayout != null)
                                {
                                    if (gPDF != null)
                                    {
                                        gPDF.SetClip(modelRect);
                                    }
                                    else
                                        g.Restore(childState);
                                }
                                // Notes are collected only for data cells on the PDF path with
                                // PrintNotes.AsDisplayed and a non-empty note. The note text and
                                // the same shrunk content rectangle go into the current row's
                                // list.
                                if (!isColumnHeader && (gPDF != null) && (sheetView.PrintInfo.PrintNotes == PrintNotes.AsDisplayed)
                                    && (sheetView.Cells[rowViewIndex, columnViewIndex].Note != null) && (sheetView.Cells[rowViewIndex, columnViewIndex].Note.Length > 0))
                                {
                                    object[] noteData = { sheetView.Cells[rowViewIndex, columnViewIndex].Note, new RectangleF(paintX + PDF_SMART_DISTANCE,
                                        paintY + PDF_SMART_DISTANCE,
                                        paintWidth - (PDF_SMART_DISTANCE * 2),
                                        paintHeight - (PDF_SMART_DISTANCE * 2))};
                                    ((ArrayList)noteCells[noteCells.Count - 1]).Add(noteData);
                                }
                            }
                        }
                    }
                }
				// The enclosing check guarantees both models are non-empty, so the last row and
				// last column layouts exist for the cover area below.
				rowLayout = rowLayoutModel[rowLayoutModel.Count - 1];
				colLayout = colLayoutModel[colLayoutModel.Count - 1];
                #region Cover
                // The cover colour is white with alpha 0.
                Color transparentColor = Color.FromArgb(0, 255, 255, 255);
                Rectangle rectangle1 = Rectangle.Empty; 
                Rectangle rectangle2 = Rectangle.Empty;
                // When both panes are 0 the page area is viewRect. Otherwise both starts use the
                // frozen origin, while width and height switch to frozen sizes only for a pane of
                // -1. Example: columnPane 0 and rowPane -1 give pageXStart = frozenX + offsetX
                // with pageWidth = viewRect.Width.
                int pageXStart = (int)(columnPane == 0 && rowPane == 0 ? sheetView.PrintInfo.viewRect.X + sheetView.PrintInfo.offsetX
                    : sheetView.PrintInfo.frozenX + sheetView.PrintInfo.offsetX);
                int pageYStart = (int)(columnPane == 0 && rowPane == 0 ? sheetView.PrintInfo.viewRect.Y + sheetView.PrintInfo.offsetY
                    : sheetView.PrintInfo.frozenY + sheetView.PrintInfo.offsetY);
                int pageWidth = columnPane == 0 && rowPane == 0 ? (int)sheetView.PrintInfo.viewRect.Width
                    : (columnPane == -1 ? (int)sheetView.PrintInfo.frozenWidth : (int)sheetView.PrintInfo.viewRect.Width);
                int pageHeight = columnPane == 0 && rowPane == 0 ? (int)sheetView.PrintInfo.viewRect.Height
                    : (rowPane == -1 ? (int)sheetView.PrintInfo.frozenHeight : (int)sheetView.PrintInfo.viewRect.Height);

                // When the last column ends left of viewRect's right edge, the strip from that end
                // to pageXStart + pageWidth is filled over viewRect's vertical band.
                if ((colLayout.X + colLayout.Width) < (sheetView.PrintInfo.viewRect.X + sheetView.PrintInfo.viewRect.Width))
                {
                    //padding exists
                    SolidBrush brush = new SolidBrush(transparentColor);
                    rectangle1 = new Rectangle(colLayout.X + colLayout.Width, (int)sheetView.PrintInfo.viewRect.Y + (int)sheetView.PrintInfo.offsetY,
                        (pageXStart + pageWidth) - (colLayout.X + colLayout.Width),
                        (int)sheetView.PrintInfo.viewRect.Height);
                    if (gPDF != null)
                        gPDF.FillRectangle(brush, rectangle1);
                    else
                        g.FillRectangle(brush, rectangle1);
                    brush.Dispose();
                }
                // The bottom strip runs from the last row's end to the page bottom. Its width is
                // reduced by the right strip's width, which is 0 when no right strip was made, so
                // the two strips do not overlap.
                if ((rowLayout.Y + rowLayout.Height) < (sheetView.PrintInfo.viewRect.Y + sheetView.PrintInfo.viewRect.Height))
                {
                    //padding exists
                    SolidBrush brush = new SolidBrush(transparentColor);
                    rectangle2 = new Rectangle(pageXStart, (rowLayout.Y + rowLayout.Height),
                        pageWidth - rectangle1.Width,
                        (pageYStart + pageHeight) - (rowLayout.Y + rowLayout.Height));
                    if (gPDF != null)
                        gPDF.FillRectangle(brush, rectangle2);
                    else
                        g.FillRectangle(brush, rectangle2);
                    brush.Dispose();
                }
                // The clip is cleared so the outer border below is not limited to this pane.
                if (gPDF != null)
                    gPDF.ResetClip();
                #endregion

                #region Header & padding
                // Starting from 2, totalW and totalH add each printed size multiplied by
                // ZoomFactor and rounded by Convert.ToInt32. The sizes come from column header
                // rows, row header columns, repeated columns and rows, this page's columns and
                // rows, frozen columns and rows, and footer rows. Hidden entries count 0, and each
                // single size is capped at the viewRect or frozen extent.
                if (sheetView.PrintInfo.ShowBorder)
                {
                    int totalW = 2;
                    int totalH = 2;

                    if (sheetView.PrintInfo.GetColumnHeaderPrinted(sheetView.ColumnHeaderVisible))
                    {
                        // The heights of the column header rows are added only when column headers
                        // are printed.
                        for (int i = 0; i < sheetView.ColumnHeaderRowCount; i++)
                        {
                            float sz = sheetView.ColumnHeaderRowAxisModel.GetVisible(i) ? 
                                Convert.ToSingle(sheetView.ColumnHeaderRowAxisModel.GetSize(i)) : 0.0F;
                            float printSz = sz * sheetView.PrintInfo.ZoomFactor;
                            totalH = totalH + Convert.ToInt32(printSz);
                        }
                    }

                    if (sheetView.PrintInfo.GetRowHeaderPrinted(sheetView.RowHeaderVisible))
                    {
                        // The widths of the row header columns are added only when row headers are
                        // printed.
                        for (int i = 0; i < sheetView.RowHeaderColumnCount; i++)
                        {
                            float sz = sheetView.RowHeaderColumnAxisModel.GetVisible(i) ? 
                                Convert.ToSingle(sheetView.RowHeaderColumnAxisModel.GetSize(i)) : 0.0F;
                            float printSz = sz * sheetView.PrintInfo.ZoomFactor;
                            totalW = totalW + Convert.ToInt32(printSz);
                        }
                    }

                    // Repeated columns count only when the page starts beyond both RepeatColStart
                    // and the frozen count. Example: RepeatColStart 0, two frozen columns and page
                    // ColumnStart 5 gives 5 > 2, so columns 0 through RepeatColEnd are added;
                    // ColumnStart 2 adds none.
                    if ((sheetView.PrintInfo.RepeatColStart != -1) && (sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].ColumnStart > Math.Max(sheetView.PrintInfo.RepeatColStart, sheetView.FrozenColumnCount)))
                    {
                        for (int i = sheetView.PrintInfo.RepeatColStart; i <= sheetView.PrintInfo.RepeatColEnd; i++)
                        {
                            // Columns use preferred widths when either best-fit flag is set, while
                            // rows below use preferred heights only under BestFitRows.
                            if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                            {
                                float de = sheetView.GetColumnVisible(i) ? GetPreferredPrintColumnWidth(sheetView, g, i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                                if (de > sheetView.PrintInfo.viewRect.Width)
                                {
                                    de = sheetView.PrintInfo.viewRect.Width;
                                }
                                totalW = totalW + Convert.ToInt32(de);
                            }
                            else
                            {
                                float sz = sheetView.GetColumnVisible(i) ? sheetView.GetColumnWidth(i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                                if (sz > sheetView.PrintInfo.viewRect.Width)
                                {
                                    sz = sheetView.PrintInfo.viewRect.Width;
                                }
                                totalW = totalW + Convert.ToInt32(sz);
                            }
                        }
                    }
                    // Repeated rows count only when the page's RowStart is beyond both
                    // RepeatRowStart and the frozen row count, on the same rule as the repeated
                    // columns.
                    if (((sheetView.PrintInfo.RepeatRowStart != -1) && (sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].RowStart > Math.Max(sheetView.PrintInfo.RepeatRowStart, sheetView.FrozenRowCount))))
                    {
                        for (int i = sheetView.PrintInfo.RepeatRowStart; i <= sheetView.PrintInfo.RepeatRowEnd; i++)
                        {
                            if (sheetView.PrintInfo.BestFitRows)
                            {
                                float fe = sheetView.GetRowVisible(i) ? GetPreferredPrintRowHeight(sheetView, g, i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                                if (fe > sheetView.PrintInfo.viewRect.Height)
                                {
                                    fe = sheetView.PrintInfo.viewRect.Height;
                                }
                                totalH = totalH + Convert.ToInt32(fe);
                            }
                            else
                            {
                                float sz = sheetView.GetRowVisible(i) ? sheetView.GetRowHeight(i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                                if (sz > sheetView.PrintInfo.viewRect.Height)
                                {
                                    sz = sheetView.PrintInfo.viewRect.Height;
                                }
                                totalH = totalH + Convert.ToInt32(sz);
                            }
                        }
                    }
                    // The widths of this page's columns, from ColumnStart through ColumnEnd
                    // inclusive, are added.
                    for (int i = sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].ColumnStart; i <= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].ColumnEnd; i++)
                    {
                        if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                        {
                            float sz = sheetView.GetColumnVisible(i) ? GetPreferredPrintColumnWidth(sheetView, g, i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.viewRect.Width)
                            {
                                sz = sheetView.PrintInfo.viewRect.Width;
                            }
                            totalW = totalW + Convert.ToInt32(sz);
                        }
                        else
                        {
                            float sz = sheetView.GetColumnVisible(i) ? sheetView.GetColumnWidth(i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.viewRect.Width)
                            {
                                sz = sheetView.PrintInfo.viewRect.Width;
                            }
                            totalW = totalW + Convert.ToInt32(sz);
                        }
                    }
                    // The heights of this page's rows, from RowStart through RowEnd inclusive, are
                    // added.
                    for (int i = sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].RowStart; i <= sheetView.PrintInfo.pageLayoutModel[sheetView.PrintInfo.page].RowEnd; i++)
                    {
                        if (sheetView.PrintInfo.BestFitRows)
                        {
                            float sz = sheetView.GetRowVisible(i) ? GetPreferredPrintRowHeight(sheetView, g, i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.viewRect.Height)
                            {
                                sz = sheetView.PrintInfo.viewRect.Height;
                            }
                            totalH = totalH + Convert.ToInt32(sz);
                        }
                        else
                        {
                            float sz = sheetView.GetRowVisible(i) ? sheetView.GetRowHeight(i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.viewRect.Height)
                            {
                                sz = sheetView.PrintInfo.viewRect.Height;
                            }
                            totalH = totalH + Convert.ToInt32(sz);
                        }
                    }
                    // Frozen columns are limited to ColumnCount, and each width is capped at
                    // frozenWidth rather than at viewRect.
                    for (int i = 0; i < Math.Min(sheetView.FrozenColumnCount, sheetView.ColumnCount); i++)
                    {
                        if (sheetView.PrintInfo.BestFitCols || sheetView.PrintInfo.useBestFitCols)
                        {
                            float sz = sheetView.GetColumnVisible(i) ? GetPreferredPrintColumnWidth(sheetView, g, i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.frozenWidth)
                            {
                                sz = sheetView.PrintInfo.frozenWidth;
                            }
                            totalW = totalW + Convert.ToInt32(sz);
                        }
                        else
                        {
                            float sz = sheetView.GetColumnVisible(i) ? sheetView.GetColumnWidth(i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.frozenWidth)
                            {
                                sz = sheetView.PrintInfo.frozenWidth;
                            }
                            totalW = totalW + Convert.ToInt32(sz);
                        }
                    }
                    // Frozen rows are limited to RowCount, and each height is capped at
                    // frozenHeight.
                    for (int i = 0; i < Math.Min(sheetView.FrozenRowCount, sheetView.RowCount); i++)
                    {
                        if (sheetView.PrintInfo.BestFitRows)
                        {
                            float sz = sheetView.GetRowVisible(i) ? GetPreferredPrintRowHeight(sheetView, g, i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.frozenHeight)
                            {
                                sz = sheetView.PrintInfo.frozenHeight;
                            }
                            totalH = totalH + Convert.ToInt32(sz);
                        }
                        else
                        {
                            float sz = sheetView.GetRowVisible(i) ? sheetView.GetRowHeight(i) * sheetView.PrintInfo.ZoomFactor : 0.0F;
                            if (sz > sheetView.PrintInfo.frozenHeight)
                            {
                                sz = sheetView.PrintInfo.frozenHeight;
                            }
                            totalH = totalH + Convert.ToInt32(sz);
                        }
                    }
                    // Footer heights are added unless footers are not shown on every page and the
                    // last laid-out row is still before PrintInfo.row2.
                    if (sheetView.PrintInfo.GetColumnFooterPrinted(sheetView.ColumnFooterVisible))
                    {
                        bool flag = true;
                        if (!(sheetView.PrintInfo.ShowColumnFooterEachPage) && (rowLayoutModel.Count > 0) && (rowLayoutModel[rowLayoutModel.Count - 1].Row < sheetView.PrintInfo.row2))
                        {
                            flag = false;
                        }
                        if (flag)
                        {
                            for (int i = 0; i < sheetView.ColumnFooterRowCount; i++)
                            {
                                float sz = sheetView.ColumnFooterRowAxisModel.GetVisible(i) ? 
                                    Convert.ToSingle(sheetView.ColumnFooterRowAxisModel.GetSize(i)) : 0.0F;
                                float printSz = sz * sheetView.PrintInfo.ZoomFactor;
                                totalH = totalH + Convert.ToInt32(printSz);
                            }
                        }
                    }
				    // The rectangle is drawn only on the PDF path, anchored at the row header
				    // rectangle's X and the column header rectangle's Y plus offsets, minus
				    // PDF_SMART_DISTANCE. Its size is total minus 1; for example, totalW 102 gives
				    // a width of 101.
				    if (gPDF != null)
				    {
                        gPDF.DrawRectangle(Pens.Black, sheetView.PrintInfo.rowHeadRect.X + sheetView.PrintInfo.offsetX - PDF_SMART_DISTANCE,
                            sheetView.PrintInfo.colHeadRect.Y + sheetView.PrintInfo.offsetY - PDF_SMART_DISTANCE, totalW - 1f, totalH - 1f);
				    }
                }
                #endregion

            }
            else
            {
                // With no laid-out rows or columns, the whole viewRect is filled with the
                // transparent brush, but only when print opacity is 0.
                Color transparentColor = Color.FromArgb(0, 255, 255, 255);
                SolidBrush brush = new SolidBrush(transparentColor);
                if (sheetView.PrintInfo.Opacity == 0)
                {
                    if (gPDF != null)
                        gPDF.FillRectangle(brush, sheetView.PrintInfo.viewRect.X + sheetView.PrintInfo.offsetX,
                            sheetView.PrintInfo.viewRect.Y + sheetView.PrintInfo.offsetY,
                            sheetView.PrintInfo.viewRect.Width,
                            sheetView.PrintInfo.viewRect.Height);
                    else
                        g.FillRectangle(brush, sheetView.PrintInfo.viewRect.X + sheetView.PrintInfo.offsetX,
                            sheetView.PrintInfo.viewRect.Y + sheetView.PrintInfo.offsetY,
                            sheetView.PrintInfo.viewRect.Width,
                            sheetView.PrintInfo.viewRect.Height);
                }
                brush.Dispose();
            }
            // This balances the Save at the start, so g's clip returns to the caller's state on
            // both branches.
            g.Restore(preState);
            #endregion
        }

        #region Static Helper

        /// <summary>
        /// Returns Empty for a null or empty model. Otherwise the origin moves to the first
        /// column's X and first row's Y while the size is kept, and width and height shrink, never
        /// grow, to end at the last layout's far edge. Example: rect (15, 20, 300, 200) with the
        /// last column at X 200 and width 60 gives 260 &lt; 315, so the width becomes 245.
        /// </summary>
        private Rectangle AdjustRectangeByLayoutModel(RowLayoutModel rowLayoutModel, ColumnLayoutModel colLayoutModel, Rectangle rect)
        {
            if (rowLayoutModel == null || colLayoutModel == null)
                return Rectangle.Empty;
            if (rowLayoutModel.Count == 0 || colLayoutModel.Count == 0)
                return Rectangle.Empty;
            rect.X = colLayoutModel[0].X;
            rect.Y = rowLayoutModel[0].Y;

            RowLayout rowLayout = rowLayoutModel[rowLayoutModel.Count - 1];
            if (rowLayout.Y + rowLayout.Height < rect.Y + rect.Height)
                rect.Height = rowLayout.Y + rowLayout.Height - rect.Y;
            ColumnLayout colLayout = colLayoutModel[colLayoutModel.Count - 1];
            if (colLayout.X + colLayout.Width < rect.X + rect.Width)
                rect.Width = colLayout.X + colLayout.Width - rect.X;
            return rect;
        }
        #endregion

    }
}
