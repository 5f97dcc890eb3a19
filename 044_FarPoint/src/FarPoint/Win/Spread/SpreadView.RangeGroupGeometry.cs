/*
 * Paints the overlay that follows the mouse while a band of header columns or rows is dragged,
 * paints a title area, and works out where range group indicators and their strips sit on screen.
 * The drag overlay is built once into BackgroundImage in one of three ways: header cells rendered
 * one by one, a cropped snapshot of PaintContent output, or a translucent yellow placeholder of
 * header cells. While that bitmap stays non-null, later paints only redraw it at an offset taken
 * from the mouse-down position. Indicator geometry rests on GetGroupIndicatorSize, an 18-pixel
 * base scaled by the smaller of two scale factors. Strip sizes, level offsets, centers and edge
 * positions are built from that size and from the segments and bands returned by GetRowPane and
 * GetColumnPane. ActiveRowCol decides whether the row and column strips have any size, and
 * changing it calls ResetLayout.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Design;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security.Permissions;

using System.Collections;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Wraps LastHitCell. GetRowRangeGroupWidth and GetColumnRangeGroupHeightFor test its Rows
        /// and Columns flags, so a change alters strip sizes. The setter compares first, so
        /// assigning the current value does not trigger a relayout.
        /// </summary>
        internal RowCol ActiveRowCol
        {
            get { return LastHitCell; }
            set
            {
                if (value != LastHitCell)
                {
                    LastHitCell = value;
                    // Runs only on a real change, after the new flags are stored, so the layout is
                    // rebuilt with the new strip sizes.
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Paints the view and then, when a header band is being dragged, the cached band image on
        /// top of it. When dragFillController.p_b is set, the normal path is replaced entirely: the
        /// client area is grayed, m_d draws at the client origin, and the method returns. Otherwise
        /// the content is painted with an emptied clipRegion. The column branch (IsNoteVisible) or
        /// the row branch (IsDragFilling2) then builds BackgroundImage if it is null and draws it.
        /// </summary>
        internal void PaintHeaderBand(Graphics a)
        {
            if (dragFillController.p_b)
            {
                PaintGrayArea(a, clientBounds.X, clientBounds.Y, clientBounds.Width, clientBounds.Height);
                dragFillController.m_d(a, clientBounds.X, clientBounds.Y);
                return;
            }

            // PaintContent may change the clip or transform; restoring the saved state keeps those
            // changes out of the overlay drawn afterwards on the same Graphics.
            GraphicsState save = a.Save();

            clipRegion.MakeEmpty();
            PaintContent(a);
            a.Restore(save);

            // The overlay is drawn when a skin is applied, or when both GroupBarVisible and
            // IsNoteVisible are set. Inside, IsNoteVisible selects columns and its absence selects
            // rows, and rows draw only while IsDragFilling2 is true.
            if (IsSkinApplied || (GroupBarVisible && IsNoteVisible))
            {
                SheetView view = GetSheetView();

                if (IsNoteVisible)
                {
                    // Column Group Bar
                    global::GridLayout viewport = GetRowHeaderPane(true);
                    // The pane's RowCount is used as a pane index below: trailing frozen columns
                    // are looked up in that pane, and MouseDownViewport is compared against it.
                    int activeRow = viewport.RowCount;
                    // The image is built only while BackgroundImage is null. Once built, it is
                    // kept and only redrawn at a new offset on later calls, so everything measured
                    // in this block reflects the layout at the first paint of the drag.
                    if (this.BackgroundImage == null)
                    {
                        // expand marks that the left edge x is fixed (left-to-right only). width
                        // accumulates the band's on-screen span. cellIsHidden records a column
                        // that has real width but no usable on-screen segment. sizes keeps one
                        // width per dragged column for the per-cell painting. lastX holds the
                        // previous column's start for right-to-left gap checks.
                        bool expand = false;
                        int x = 0;
                        int width = 0;
                        bool cellIsHidden = false;
                        List<int> sizes = new List<int>();
                        int lastX = 0;
                        // A column that starts left of this row header rectangle's right edge is
                        // discarded below, as is one that runs past the client's right edge, so
                        // partly clipped columns count as off screen.
                        Rectangle activeRowHeaderRectangle = this.GetRowHeaderRectangle(this.GetActiveRowViewportIndex());
                        // Visits insertMarkerCount consecutive columns starting at RowSplitIndex,
                        // which are the columns carried by the drag.
                        for (int i = 0; i < insertMarkerCount; i++)
                        {
                            int columnWidth = 60;
                            global::AxisBand column = null;
                            //for all columns that are frozen, get their info. 
                            if (RowSplitIndex + i < view.FrozenColumnCount)
                            {
                                // The pane is picked by column kind. Leading frozen columns use
                                // pane -1 and trailing frozen columns use pane activeRow. Other
                                // columns use MouseDownViewport when it is set and differs from
                                // activeRow. They use the pane before it when it equals activeRow
                                // and trailing columns exist, and MouseDownViewport + 1 otherwise,
                                // so an unset -1 becomes pane 0.
                                column = GetColumnSegmentInPane(-1, RowSplitIndex + i);
                            }
                            else if (view.FrozenTrailingColumnCount > 0 &&
                                view.ColumnCount - view.FrozenTrailingColumnCount <= RowSplitIndex + i)
                            {
                                column = GetColumnSegmentInPane(activeRow, RowSplitIndex + i);
                            }
                            else if (MouseDownViewport != -1 && MouseDownViewport != activeRow)
                            {
                                column = GetColumnSegmentInPane(MouseDownViewport, RowSplitIndex + i);
                            }
                            else if (MouseDownViewport == activeRow && view.FrozenTrailingColumnCount > 0)
                            {
                                column = GetColumnSegmentInPane(MouseDownViewport - 1, RowSplitIndex + i);
                            }
                            else
                            {
                                column = GetColumnSegmentInPane(MouseDownViewport + 1, RowSplitIndex + i);
                            }
                            if (column != null)
                            {
                                // Rejects partially visible columns, turning them into the "no
                                // segment" case below, so the snapshot path is used only when
                                // every dragged column is fully inside the visible area.
                                if (activeRowHeaderRectangle.Right > column.Start || column.Start + column.Size > this.clientBounds.Right)
                                {
                                    column = null;
                                }
                            }
                            if (column != null)
                            {
                                // Left to right, x is the start of the first usable column. Right
                                // to left, x is taken from the last iteration only, and only if
                                // that column was found.
                                if (this.IsLeftToRight())
                                {
                                    if (!expand)
                                    {
                                        x = column.Start;
                                        expand = true;
                                    }
                                }
                                else if (i == this.insertMarkerCount - 1)
                                {
                                    x = column.Start;
                                }
                                // determine if a column in the viewport is hidden
                                if ((x + width < column.Start) && this.IsLeftToRight())
                                {
                                    // A gap means hidden columns sit between the band's columns.
                                    // Example: x=100, width=50 so far, next column starts at 200;
                                    // width becomes 100 here and 100+size after the addition
                                    // below, so the bitmap spans the gap too.
                                    width = column.Start - x;
                                }
                                else if (!this.IsLeftToRight() && i != 0 && (lastX - column.Size) > column.Start)
                                {
                                    // Right-to-left counterpart, comparing against the previous
                                    // column's start. Example: lastX=300, size 50, start 200: 250
                                    // > 200, so width grows by 300-200-50 = 50 before this
                                    // column's 50 is added.
                                    width = lastX - column.Start + width - column.Size;
                                }

                                lastX = column.Start;
                                columnWidth = column.Size;
                            }
                            else
                            {
                                // The sheet width stands in for a column with no segment. Only a
                                // nonzero width marks the band as hidden, so zero-width columns do
                                // not force the placeholder path.
                                columnWidth = GetSheetView().GetColumnWidth(RowSplitIndex + i);
                                if (columnWidth != 0)
                                {
                                    cellIsHidden = true;
                                }
                            }
                            sizes.Add(columnWidth);
                            // width always grows by the column's own width, so after the loop it
                            // covers every dragged column plus any gaps widened above.
                            width += columnWidth;
                        }

                        if (this.GroupBarVisible)
                        {
                            // With no AutoTextIndex (-1), the label comes from the last column
                            // header row.
                            int columnHeaderDataIndex = view.ColumnHeader.AutoTextIndex;

                            if (columnHeaderDataIndex == -1)
                            {
                                columnHeaderDataIndex = view.ColumnHeaderDataModel.RowCount - 1;
                            }

                            // Height falls back in three steps: the header row's size, then the
                            // header row axis default (index -1), then the skin default, each
                            // scaled by ControlScaleDimension. A later step is used only when the
                            // earlier result is zero or negative.
                            int columnHeaderHeight = (int)(view.GetRowSizeOrDefault(columnHeaderDataIndex, spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight) * ControlScaleDimension);
                            if (columnHeaderHeight <= 0)
                            {
                                columnHeaderHeight = (int)(view.Models.ColumnHeaderRowAxis.GetSize(-1) * ControlScaleDimension);
                                if (columnHeaderHeight <= 0)
                                {
                                    columnHeaderHeight = (int)(spreadControl.ActiveSkin.DefaultColumnHeaderRowHeight * ControlScaleDimension);
                                }
                            }

                            // A zero total would give a zero-width bitmap. Widths are re-read from
                            // the column axis, and zero entries take the axis default (index -1),
                            // so the image gets width as long as those sizes are positive.
                            if (width == 0)
                            {
                                for (int j = 0; j < insertMarkerCount; j++)
                                {
                                    sizes[j] = view.Models.ColumnAxis.GetSize(RowSplitIndex + j);
                                    if (sizes[j] == 0)  //if size is 0, use column width of -1, defaultColumnWidth
                                    {
                                        sizes[j] = view.Models.ColumnAxis.GetSize(-1);
                                    }
                                    width += sizes[j];
                                }
                            }

                            //create bitmap at the calculated width, same height as the column header (so button is the same size)
                            this.BackgroundImage = new Bitmap(width, columnHeaderHeight);
                            // Builds a header-only strip the height of one column header row, each
                            // dragged column painted side by side from x=0 with its own width from
                            // sizes.
                            Graphics g = Graphics.FromImage(this.BackgroundImage);
                            GridLine horizontalLine = view.ColumnHeaderHorizontalGridLine;
                            GridLine verticalLine = view.ColumnHeaderVerticalGridLine;
                            
                            int xPosition = 0;
                            for (int k = 0; k < insertMarkerCount; k++)
                            {
                                int currentWidth = sizes[k];

                                int currentColumn = RowSplitIndex + k;
                                
                                StyleInfo style = new StyleInfo();
                                // Uses header row 0 of the column when the sheet has header rows
                                // and columns; otherwise the defaults at (-1, -1) give the style.
                                if (view.ColumnHeader.RowCount > 0 && view.ColumnCount > 0)
                                {
                                    view.ColumnHeaderStyleModel.GetCompositeInfo(0, currentColumn, 0, style);
                                }
                                else
                                {
                                    view.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, style);
                                }

                                FarPoint.Win.Spread.CellType.IRenderer foundRenderer = style.Renderer;
                                if (foundRenderer == null)
                                {
                                    // Without a renderer in the style, the default column header
                                    // renderer is used, so the paint call below always has one.
                                    foundRenderer = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();
                                }
                            
                                IBorder foundBorder = style.Border;
                                
                                Appearance foundAppearance = new Appearance();
                                style.GetAppearance(foundAppearance);

                                if (foundAppearance.Font == null)
                                    foundAppearance.Font = spreadControl.Font;

                                // A column header renderer gets the formatted column label. Any
                                // other renderer gets the raw header cell value from the same
                                // header row.
                                object label = (foundRenderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer ? 
                                    view.GetColumnLabel(columnHeaderDataIndex, currentColumn) : view.GetColumnHeaderValue<object>(columnHeaderDataIndex, currentColumn));

                                // When ScaleDimensionX differs from ZoomFactor, DPI scaling is
                                // applied to this appearance before painting and ResetFonts undoes
                                // it afterwards. This happens per cell because each appearance is
                                // new.
                                bool wasModified = ScaleDimensionX != ZoomFactor;
                                foundAppearance.ScaleDimensionX = spreadControl.p_al;
                                if (wasModified)
                                    foundAppearance.ApplyDpiScaling();
                                Color foreColor = foundAppearance.ForeColor;
                                // An empty header fore color is replaced by the skin's header fore
                                // color, so labels are not drawn with an empty color.
                                if (foreColor.IsEmpty)
                                    foundAppearance.ForeColor = this.Owner.ActiveSkin.GetHeaderForeColor();

                                if (foundRenderer != null)
                                    global::StyleBridge.PaintCellWithSettings(foundRenderer, view, FarPoint.Win.Spread.CellType.PaintingLocation.Viewport, 0, currentColumn, g, new Rectangle(xPosition, 0, currentWidth, columnHeaderHeight), foundAppearance, label, false, false, view.ScaleDimensionX, null);
                                if (wasModified)
                                    foundAppearance.ResetFonts();

                                //just draw and fill rectangle (don't need to take into account zoomfactor)
                                DrawGridLine(g, xPosition, 0, currentWidth, columnHeaderHeight, horizontalLine, verticalLine, foundAppearance.BackColor, false);

                                // The border is painted after the grid line so it sits on top of
                                // it in the same cell rectangle.
                                if (foundBorder != null)
                                    foundBorder.Paint(g, xPosition, 0, currentWidth, columnHeaderHeight);

                                // Cells are laid end to end. Example: widths 60, 80, 40 place
                                // cells at x = 0, 60 and 140, filling a 180-pixel bitmap.
                                xPosition += currentWidth;
                            }//for
                            // Only the Graphics is released; the bitmap stays in BackgroundImage
                            // for later paints.
                            g.Dispose();
                        }
                        else if (!cellIsHidden && width != 0)
                        {
                            // Snapshot path, used when every dragged column was fully on screen.
                            // The bitmap is width + x wide so that content from x=0 to the band's
                            // right edge fits. Its height comes from the pane's ViewportColumns
                            // minus FrameWidth and HeaderWidth, or the control height without a
                            // pane.
                            this.BackgroundImage = new Bitmap(width + x, viewport != null ? viewport.ViewportColumns - viewport.FrameWidth - viewport.HeaderWidth : this.Bounds.Height);
                            Graphics g = Graphics.FromImage(this.BackgroundImage);
                            int firstRowInViewport = clientBounds.Y;
                            firstRowInViewport += viewport.HeaderWidth;
                            // Shifts drawing up by the client top plus HeaderWidth, so the content
                            // just below the header lands at y=0 of the bitmap.
                            g.TranslateTransform(0, -firstRowInViewport);
                            // forceClassicStyle is set only while PaintContent draws into the
                            // bitmap and cleared right after, so on-screen painting is unaffected.
                            forceClassicStyle = true;
                            PaintContent(g);
                            forceClassicStyle = false;

                            // The blue outline is drawn in the untranslated coordinates
                            // PaintContent used, around the band starting at x.
                            g.DrawRectangle(Pens.Blue, x, firstRowInViewport, width - 1, viewport != null ? viewport.ViewportColumns - viewport.FrameWidth - 1 : this.Bounds.Height);

                            g.Dispose();
                            Bitmap tempBitmap = new Bitmap(width, viewport != null ? viewport.ViewportColumns - viewport.FrameWidth - viewport.HeaderWidth : this.Bounds.Height);
                            g = Graphics.FromImage(tempBitmap);
                            // Cropping step: drawing at -x drops the left x pixels. Example:
                            // x=120, width=200 gives a 320-pixel source, and pixels 120..319
                            // become 0..199 of the new bitmap.
                            g.DrawImage(this.BackgroundImage, new Point(-x, 0));
                            g.Dispose();
                            // The full-width source is disposed only after it has been copied,
                            // then replaced by the cropped image.
                            this.BackgroundImage.Dispose();
                            this.BackgroundImage = tempBitmap;
                        }
                        else
                        {
                            // Placeholder path, used when some dragged column is off screen or the
                            // band has no width. It paints every header row of the dragged columns
                            // over a translucent yellow fill instead of copying screen content.
                            int defaultColumnWidth = view.GetColumnWidth(-1);
                            if (width == 0)
                            {
                                // With nothing measured, each dragged column is counted at the
                                // default column width.
                                width = defaultColumnWidth * this.insertMarkerCount;
                            }

                            this.BackgroundImage = new Bitmap(width, viewport != null ? viewport.ViewportColumns - viewport.FrameWidth - viewport.HeaderWidth : this.Bounds.Height);
                            Graphics g = Graphics.FromImage(this.BackgroundImage);

                            forceClassicStyle = true;
                            // Yellow at alpha 60 is translucent, so the selection and header cells
                            // painted afterwards show through.
                            using (Brush b = new SolidBrush(Color.FromArgb(60, Color.Yellow)))
                            {
                                g.FillRectangle(b, new Rectangle(new Point(0, 0), new Size(this.BackgroundImage.Width, this.BackgroundImage.Height)));
                            }
                            SelectionRenderer.PaintSelection(g, 0, 0, this.BackgroundImage.Width, this.BackgroundImage.Height);

                            int xPosition = 0;
                            int yPosition = 0;
                            int viewportHeight = 0;
                            int currentWidth = 0;
                            // The skin's column footer row height serves as the default for any
                            // header row without its own size.
                            int defaultHeight = spreadControl.ActiveSkin.DefaultColumnFooterRowHeight;
                            for (int i = 0; i < view.ColumnHeader.RowCount; i++)
                            {
                                xPosition = 0;
                                for (int j = 0; j < insertMarkerCount; j++)
                                {
                                    // Row height depends only on i, so it is the same for every
                                    // column in this header row; it moves yPosition down after the
                                    // row.
                                    viewportHeight = view.GetRowSizeOrDefault(i, defaultHeight);
                                    currentWidth = sizes[j];
                                    // A zero stored width is drawn at the default column width, so
                                    // each cell keeps a visible slot.
                                    if (currentWidth == 0)
                                        currentWidth = defaultColumnWidth;
                                    int currentColumn = RowSplitIndex + j;


                                    StyleInfo style = new StyleInfo();
                                    if (view.ColumnHeader.RowCount > 0 && view.ColumnCount > 0)
                                    {
                                        view.ColumnHeaderStyleModel.GetCompositeInfo(i, currentColumn, 0, style);
                                    }
                                    else
                                    {
                                        view.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, style);
                                    }

                                    IRenderer foundRenderer = style.Renderer;
                                    if (foundRenderer == null)
                                    {
                                        foundRenderer = new FarPoint.Win.Spread.CellType.ColumnHeaderRenderer();				
                                    }
     
                                    IBorder foundBorder = style.Border;

                                    Appearance foundAppearance = new Appearance();
                                    style.GetAppearance(foundAppearance);

                                    if (foundAppearance.Font == null)
                                        foundAppearance.Font = spreadControl.Font;

                                    // Every back color is forced to the same translucent yellow,
                                    // so cells blend into the fill regardless of selection or lock
                                    // state.
                                    foundAppearance.BackColor = Color.FromArgb(60, Color.Yellow);
                                    foundAppearance.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                                    foundAppearance.LockBackColor = Color.FromArgb(60, Color.Yellow);

                                    object label = (foundRenderer is FarPoint.Win.Spread.CellType.ColumnHeaderRenderer ? 
                                        view.GetColumnLabel(i, currentColumn) : view.GetColumnHeaderValue<object>(i, currentColumn));

                                    bool wasModified = ScaleDimensionX != ZoomFactor;
                                    foundAppearance.ScaleDimensionX = spreadControl.p_al;
                                    if (wasModified)
                                        foundAppearance.ApplyDpiScaling();

                                    if (foundRenderer != null)
                                        global::StyleBridge.PaintCellWithSettings(foundRenderer, view, FarPoint.Win.Spread.CellType.PaintingLocation.ColumnHeader, i, currentColumn, g, new Rectangle(xPosition, yPosition, currentWidth, viewportHeight), foundAppearance, label, false, false, view.ScaleDimensionX, null);
                                    if (wasModified)
                                        foundAppearance.ResetFonts();
                                   
                                    xPosition += currentWidth;
                                    // The outline around the whole image is redrawn after each
                                    // cell, so it stays on top of cell painting.
                                    g.DrawRectangle(Pens.Blue, 0, 0, width - 1, viewport != null ? viewport.ViewportColumns - viewport.FrameWidth - 1 : this.Bounds.Height);
                                }
                                yPosition += viewportHeight;
                            }
                            forceClassicStyle = false;
                            g.Dispose();
                        }
                    }

                    // offset horizontally
                    int offsetX = MouseDownX - MouseDownOffsetX;
                    // offset vertically
                    int offsetY = clientBounds.Y;
                    // The image follows the mouse horizontally, keeping the grab point under the
                    // cursor. With the group bar it sits 8 pixels above the mouse-down y;
                    // otherwise it stays aligned just below the header.
                    if (GroupBarVisible)
                    {
                        offsetY = MouseDownY - 8;
                    }
                    else
                    {
                        offsetY += viewport.HeaderWidth;
                    }

                    a.DrawImage(BackgroundImage, offsetX, offsetY);
                }
                else
                {
                    // Row counterpart of the column branch. FocusedRowIndex rows starting at
                    // ColumnSplitIndex are carried, pressedRegion plays the role of
                    // MouseDownViewport, and the image is drawn at x=0 and moved only vertically.
                    if (IsDragFilling2)
                    {
                        // Row Group Bar
                        // create bitmap
                        global::GridLayout viewport = GetRowHeaderPane(true);
                        // The pane's ColumnCount is used as the pane index for trailing frozen
                        // rows, as RowCount is for columns above.
                        int activeColumn = viewport.ColumnCount;
                        bool cellIsHidden = false;

                        // Maps each dragged row index to the height used when painting it. The
                        // measuring loop fills every index from ColumnSplitIndex to
                        // ColumnSplitIndex + FocusedRowIndex - 1, so the unboxing reads below find
                        // a value.
                        Hashtable rowSizes = new Hashtable();

                        if (BackgroundImage == null)
                        {
                            int y = 0;
                            int height = 0;
                            bool expand = false;
                            // count sizes
                            Rectangle activeColumnHeaderRectangle = this.GetColumnHeaderRectangle(this.GetActiveColumnViewportIndex());
                            int viewportFrozenRow = view.FrozenRowCount;
                            // Unlike the column branch there is no final fallback pane. When
                            // pressedRegion is -1 and the row is not frozen, row stays null and
                            // the band is treated as hidden.
                            for (int i = 0; i < FocusedRowIndex; i++)
                            {
                                global::SheetSegment row = null;
                                // for all rows that are frozen, get their info. 
                                if (ColumnSplitIndex + i < viewportFrozenRow)
                                {
                                    row = GetRowSegmentInPane(-1, ColumnSplitIndex + i);
                                }
                                else if (view.FrozenTrailingRowCount > 0 && view.RowCount - view.FrozenTrailingRowCount <= ColumnSplitIndex + i)
                                {
                                    row = GetRowSegmentInPane(activeColumn, ColumnSplitIndex + i);
                                }
                                else if (pressedRegion != -1 && pressedRegion != activeColumn)
                                {
                                    row = GetRowSegmentInPane(pressedRegion, ColumnSplitIndex + i);
                                }
                                else if (pressedRegion == activeColumn && view.FrozenTrailingRowCount > 0)
                                {
                                    row = GetRowSegmentInPane(pressedRegion - 1, ColumnSplitIndex + i);
                                }
                                if (row != null)
                                {
                                    // Rows starting above the column header rectangle's bottom, or
                                    // running past the client bottom, are treated as off screen.
                                    if (activeColumnHeaderRectangle.Bottom > row.Origin || row.Origin + row.Size > this.clientBounds.Bottom)
                                    {
                                        row = null;
                                    }
                                }
                                if (row == null)
                                {
                                    // Any missing row, even one of zero height, forces the
                                    // placeholder path below; the column branch only flags columns
                                    // with nonzero width.
                                    cellIsHidden = true;
                                }
                                int index = ColumnSplitIndex + i;
                                if (row != null)
                                {
                                    rowSizes[index] = row.Size;
                                    if (!expand)
                                    {
                                        y = row.Origin;
                                        expand = true;
                                    }
                                    height += row.Size;

                                    // determine if a row in the viewport is hidden
                                    if ((y + height < row.Origin))
                                    {
                                        // Widens height over hidden rows between found rows.
                                        // Example: y=100, earlier rows total 40, next row at
                                        // origin 200 with size 20: height reaches 60, and since
                                        // 160 < 200 it becomes 200-100+20 = 120.
                                        height = row.Origin - y + row.Size;
                                    }
                                }
                                else
                                {
                                    int rowheight = view.GetRowHeight(index);
                                    height += rowheight;
                                    rowSizes[index] = rowheight;
                                }
                                // When preview rows are visible, each dragged row adds the preview
                                // row height to the band's height.
                                if (view.PreviewRowInfo.Visible)
                                {
                                    height += view.PreviewRowInfo.Height;
                                }

                            }
                            // The pane's FrameY is subtracted from the bitmap width left to right;
                            // right to left nothing is subtracted.
                            int cornerOffset = viewport.FrameY;
                            if (IsRightToLeft())
                            {
                                cornerOffset = 0;
                            }
                            int defaultRowHeight = view.RowAxisModel.GetSize(-1);
                            // Height zero means nothing was measured. The band is forced onto the
                            // placeholder path with the default row height for every dragged row,
                            // and rowSizes is filled to match.
                            if (height == 0)
                            {
                                cellIsHidden = true;
                                height = defaultRowHeight * FocusedRowIndex;
                                for (int j = ColumnSplitIndex; j < ColumnSplitIndex + FocusedRowIndex; j++)
                                {
                                    rowSizes[j] = defaultRowHeight;
                                }
                            }
                            // Height is height + y so the snapshot can hold content from the top
                            // down to the band's bottom before it is cropped.
                            this.BackgroundImage = new Bitmap(viewport != null ? viewport.ViewportRows - cornerOffset + clientBounds.X : this.Bounds.Width,
                                height + y);
                            Graphics g = Graphics.FromImage(this.BackgroundImage);
                            forceClassicStyle = true;
                            // Snapshot path: content is painted untranslated and outlined at the
                            // band's y. It is then copied into a bitmap of the band's height at
                            // -y, which drops the top y pixels.
                            if (!cellIsHidden)
                            {
                                this.PaintContent(g);
                                g.DrawRectangle(Pens.Blue, this.clientBounds.X, y,
                                    viewport != null ? viewport.ViewportRows - cornerOffset - 1 : this.Bounds.Width, height - 1);
                                g.Dispose();
                                Bitmap temp = new Bitmap(viewport != null ? viewport.ViewportRows - cornerOffset + this.clientBounds.X : this.Bounds.Width,
                                    height);
                                g = Graphics.FromImage(temp);
                                g.DrawImage(this.BackgroundImage, new Point(0, -y));
                                this.BackgroundImage.Dispose();
                                this.BackgroundImage = temp;
                                g.Dispose();
                            }
                            else
                            {
                                int xPosition = 0;
                                int yPosition = 0;
                                int viewportHeight = 0;
                                int defaultWidth = 0;
                                StyleInfo style = new StyleInfo();
                                Brush coupColor = new SolidBrush(Color.FromArgb(60, Color.Yellow));
                                int defaultRowHeaderColumnWidth = spreadControl.ActiveSkin.DefaultRowHeaderColumnWidth;
                                for (int i = 0; i < FocusedRowIndex; i++)
                                {
                                    xPosition = 0;
                                    int currentRow = ColumnSplitIndex + i;
                                    // Unboxes the height stored for this row. Rows stored as zero
                                    // are skipped without moving yPosition, so they take no space
                                    // in the placeholder.
                                    viewportHeight = (int)rowSizes[currentRow];
                                    if (viewportHeight != 0)
                                    {
                                        for (int j = 0; j < view.RowHeader.ColumnCount; j++)
                                        {

                                            // One StyleInfo is reused for every cell and cleared
                                            // with Reset after each one, so nothing from the
                                            // previous cell leaks into the next composite.
                                            view.RowHeaderStyleModel.GetCompositeInfo(currentRow, j, 0, style);

                                            Cell rowHeaderCell = view.RowHeader.Cells[currentRow, j];

                                            // Renderer precedence: the cell's own renderer, then
                                            // the composite style's, then the skin's row header
                                            // renderer, then a new default row header renderer.
                                            IRenderer foundRenderer = rowHeaderCell.Renderer;
                                            if (foundRenderer == null)
                                            {
                                                foundRenderer = style.Renderer;
                                            }
                                            if (foundRenderer == null)
                                            {
                                                foundRenderer = this.Owner.ActiveSkin.RowHeaderRenderer;
                                            }
                                            if (foundRenderer == null)
                                            {
                                                foundRenderer = new FarPoint.Win.Spread.CellType.RowHeaderRenderer();
                                            }

                                            // Each header column takes its own axis size, or the
                                            // skin's default row header column width when none is
                                            // set; cells advance left to right by that width.
                                            defaultWidth = view.GetAxisSizeOrDefault(j, defaultRowHeaderColumnWidth);
                                            // A row header renderer gets the formatted row label;
                                            // any other renderer gets the raw row header value.
                                            object label = (foundRenderer is FarPoint.Win.Spread.CellType.RowHeaderRenderer ? 
                                                view.GetRowLabel(currentRow, j) : view.GetRowHeaderValue<object>(currentRow, j));

                                            Appearance foundAppearance = new Appearance();
                                            style.GetAppearance(foundAppearance);

                                            if (foundAppearance.Font == null)
                                                foundAppearance.Font = spreadControl.Font;
                                            var skin = this.Owner.Skin ?? this.Owner.ActiveSkin;
                                            Color aColor = foundAppearance.BackColor;
                                            if (aColor.IsEmpty)
                                                foundAppearance.BackColor = skin.GetHeaderBackColor();
                                            aColor = foundAppearance.ForeColor;
                                            if (aColor.IsEmpty)
                                                foundAppearance.ForeColor = style.ForeColor = skin.GetHeaderForeColor();
                                            // The back colors are overwritten with translucent
                                            // yellow after the fallbacks, matching the column
                                            // placeholder.
                                            foundAppearance.BackColor = Color.FromArgb(60, Color.Yellow);
                                            foundAppearance.SelectionBackColor = Color.FromArgb(60, Color.Yellow);
                                            foundAppearance.LockBackColor = Color.FromArgb(60, Color.Yellow);

                                            bool wasModified = ScaleDimensionX != ZoomFactor;
                                            foundAppearance.ScaleDimensionX = spreadControl.p_al;
                                            if (wasModified)
                                                foundAppearance.ApplyDpiScaling();

                                            if (foundRenderer != null)
                                                global::StyleBridge.PaintCellWithSettings(foundRenderer, view, FarPoint.Win.Spread.CellType.PaintingLocation.RowHeader, currentRow, j, g, new Rectangle(xPosition, yPosition, defaultWidth, viewportHeight), foundAppearance, label, false, false, view.ScaleDimensionX, null);
                                            if (wasModified)
                                                foundAppearance.ResetFonts();
                                            xPosition += defaultWidth;
                                            style.Reset();
                                        }
                                        yPosition += viewportHeight;
                                    }
                                }
                                // The yellow fill and blue outline are drawn after the cells and
                                // cover only yPosition, the summed height of rows with nonzero
                                // size.
                                g.FillRectangle(coupColor, new Rectangle(0, 0, viewport != null ? viewport.ViewportRows - cornerOffset - 1 : this.Bounds.Width, 
                                    yPosition));
                                g.DrawRectangle(Pens.Blue, 0, 0, viewport != null ? viewport.ViewportRows - cornerOffset - 1 : this.Bounds.Width, 
                                    yPosition - 1);
                                // The brush is created outside a using block, so it is disposed by
                                // hand together with the Graphics.
                                coupColor.Dispose();
                                g.Dispose();
                            }
                            forceClassicStyle = false;
                        }

                        // offset vertically
                        int offsetY = MouseDownY - pressOffsetY;

                        // Row drags are drawn at x=0 and moved vertically by the mouse position
                        // minus pressOffsetY.
                        a.DrawImage(BackgroundImage, 0, offsetY);
                    }
                }
            }
        }

        #region Painting
        /// <summary>
        /// Paints a title area. When b is true it uses the sheet's TitleInfo at the pane's
        /// HeaderHeight; otherwise it uses this view's TitleInfo at HeaderY. The style is copied
        /// into a new StyleInfo before it is adjusted, so the title's stored style is not modified.
        /// The value is drawn inside the border insets, and the border is then painted over the
        /// full title rectangle within a clip that is restored at the end.
        /// </summary>
        private void PaintTitleInfo(Graphics a, bool b)
        {
            SheetView view = GetSheetView();
            global::GridLayout viewport = GetRowHeaderPane(true);

            StyleInfo styleInfo = new StyleInfo();
            object value;

            TitleInfo titleInfo = b ? view.TitleInfo : this.TitleInfo;

            styleInfo.CopyFrom(titleInfo.StyleInfo);
            // A title without a cell type is given a general cell type on the copy.
            if (styleInfo.CellType == null)
            {
                styleInfo.CellType = new FarPoint.Win.Spread.CellType.GeneralCellType();
            }
            Appearance appearance = new Appearance();
            // Nonempty padding is zeroed so the text rectangle is determined by the border insets
            // alone.
            if (!styleInfo.CellPadding.IsEmpty)
            {
                styleInfo.CellPadding.All = 0;
            }
            styleInfo.GetAppearance(appearance);
            // A VisualStyles value of 0 falls back to defaultVisualStyles; any other value is
            // kept.
            appearance.VisualStyles = (int)appearance.VisualStyles == 0 ? defaultVisualStyles : appearance.VisualStyles;
            appearance.DrawPrimaryButton = true;
            appearance.DrawSecondaryButton = true;
            appearance.DisplayZero = true;
            appearance.HorizontalAlignment = titleInfo.HorizontalAlign;
            appearance.VerticalAlignment = titleInfo.VerticalAlign;
            appearance.BackColor = titleInfo.BackColor;
            appearance.Font = titleInfo.Font != null ? titleInfo.Font : spreadControl.Font;
            appearance.RightToLeft = IsRightToLeft();

            // An empty title fore color means black text.
            if (titleInfo.ForeColor.IsEmpty)
            {
                appearance.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                appearance.ForeColor = titleInfo.ForeColor;
            }

            value = titleInfo.Value;

            int firstColumnInViewport = viewport.FrozenRows;
            int firstRowInViewport = b ? viewport.HeaderHeight : viewport.HeaderY;
            // Title height is scaled and rounded up. Example: 20 × 1.25 = 25 exactly, while 21 ×
            // 1.25 = 26.25 becomes 27.
            int viewportHeight = global::DoubleMath.CeilToInt(titleInfo.Height * this.ScaleDimensionX);
            int viewportWidth = viewport.ViewportRows;

            IBorder border = styleInfo.Border;
            int leftInset = this.GetBorderInsetLeft(border, this.IsRightToLeft());
            int rightInset = this.GetBorderInsetRight(border, this.IsRightToLeft());
            int topInset = this.GetBorderInsetTop(border);
            int bottomInset = this.GetBorderInsetBottom(border);

            int aphX = firstColumnInViewport + leftInset;
            int aphY = firstRowInViewport + topInset;
            // Max(0, …) keeps the inner rectangle from getting a negative width or height when the
            // insets exceed the title size.
            int paphWidth = Math.Max(0, viewportWidth - leftInset - rightInset);
            int aphHeight = Math.Max(0, viewportHeight - topInset - bottomInset);
            Rectangle rectangle = new Rectangle(aphX, aphY, paphWidth, aphHeight);

            GraphicsState state = a.Save();
            // Clipping to the full title rectangle keeps renderer and border output inside the
            // title area.
            a.SetClip(new Rectangle(firstColumnInViewport, firstRowInViewport, viewportWidth, viewportHeight));

            bool isScaled = ScaleDimensionX != ZoomFactor;
            appearance.ScaleDimensionX = spreadControl.p_al;
            if (isScaled)
                appearance.ApplyDpiScaling();

            // No renderer in the copied style means no value is painted, though the border below
            // still is.
            if (styleInfo.Renderer != null)
            {
                styleInfo.Renderer.PaintCell(a, rectangle, appearance, value, false, false, ScaleDimensionX);
            }

            // Fonts are reset here whether or not DPI scaling was applied above.
            appearance.ResetFonts();

            // The border uses the full title rectangle, not the inset one the value was painted
            // into.
            if (border != null)
            {
                PaintBorder(a, firstColumnInViewport, firstRowInViewport, viewportWidth, 
                    viewportHeight, border, this.IsRightToLeft(), appearance.IsGrayscale, false);
            }

            a.Restore(state);
        }

        #endregion Painting

        #region Hit Test of Range Groups

        ///<summary>
        ///Hit test row range group of the specified row range group index, viewport index and 
        ///row index.  
        ///</summary>
        internal bool TryGetRowGroupCenter(int groupIndex, int viewportIndex, out int y)
        {
            // Centers an indicator on a row of the given pane. Example: origin 100, size 30,
            // indicator 18 gives y = 106. A row smaller than the indicator yields a negative
            // offset: size 10 gives 96. A missing or zero-height row returns false with y =
            // int.MinValue.
            global::SegmentList viewport = GetRowPane(viewportIndex, true);
            //get the range for the row
            global::SheetSegment range = viewport.FindSegment(groupIndex);

            bool valid = range != null && range.Size != 0;
            if (valid)
            {
                y = range.Origin + (range.Size - GetGroupIndicatorSize()) / 2; 
            }
            else
            {
                y = int.MinValue;
            }

            return valid;
        }

        /// <summary>
        /// Column counterpart of TryGetRowGroupCenter. Example: start 200, size 60, indicator 18
        /// gives x = 221. A missing or zero-width column returns false with int.MinValue.
        /// </summary>
        internal bool TryGetColumnGroupCenter(int groupIndex, int viewportIndex, out int x)
        {
            global::AxisBandList viewport = GetColumnPane(viewportIndex, true);
            //get the range for the column
            global::AxisBand range = viewport.FindByIndex(groupIndex);

            bool valid = range != null && range.Size != 0;
            if (valid)
            {
                x = range.Start + (range.Size - GetGroupIndicatorSize()) / 2;
            }
            else
            {
                x = int.MinValue;
            }

            return valid;
        }

        // this method returns the rectangle of the range group according to row range group index, 
        // SpreadView index and row range index
        private bool TryGetRangeGroupRectangle(int groupIndex, bool isRow, int viewportIndex, out Rectangle groupRectangle)
        {
            // The row group rectangle starts at the pane's TrailerEnd with the full row group
            // strip width and the row's origin and height. The column group rectangle spans the
            // column's start and width at TrailerHeight, with the column group strip height.
            // Unlike the center methods, a zero-size segment still returns true.
            global::GridLayout viewport = GetRowHeaderPane(true);

            if (isRow)
            {
                global::SegmentList rowViewport = GetRowPane(viewportIndex, true);
                global::SheetSegment range = rowViewport.FindSegment(groupIndex);

                // can't get the range, range is null
                if (range == null)
                {
                    groupRectangle = Rectangle.Empty;
                    return false;
                }

                groupRectangle = new Rectangle(viewport.TrailerEnd, range.Origin, GetRowRangeGroupWidth(), range.Size);
            }
            else
            {
                global::AxisBandList columnViewport = GetColumnPane(viewportIndex, true);
                global::AxisBand range = columnViewport.FindByIndex(groupIndex);

                // can't get the range, range is null
                if (range == null)
                {
                    groupRectangle = Rectangle.Empty;
                    return false;
                }

                groupRectangle = new Rectangle(range.Start, viewport.TrailerHeight, range.Size, GetColumnRangeGroupHeight());
            }

            return true;
        }

        // this method returns whether the row range is at the start of the subviewport
        private bool FindRowGroupEdge(RangeGroupInfo range, int groupIndex, int viewportIndex, out int y, 
            bool consideringFirstRowRange)
        {
            // Scans for the first row with nonzero size, from range.Start up to range.End + 1
            // inclusive when consideringFirstRowRange, or from range.End down to range.Start - 1.
            // y is that row's top (forward scan) or bottom (backward scan). Example: range 5..8
            // with rows 5 and 6 at zero height gives row 7's top, returning 7 == groupIndex. An
            // inverted range or no visible row gives y = -1 and false.
            int startY = -1;
            global::SegmentList viewport = GetRowPane(viewportIndex, true);

            // when considering first row range, this meand we are checking 
            // the first one of the hit test infos of the range group who has 2 hit test infos,
            // ususally these 2 hit test infos will be located in the same subviewport
            // in the different rectangles
            // consideringLastRowRange is used when checking sencond hit test info, 
            // we calculate each hit test info seperately
            int startRowIndex = consideringFirstRowRange ? range.Start : range.End;
            int endRowIndex = consideringFirstRowRange ? range.End + 1 : range.Start - 1;
            int indexDirection = consideringFirstRowRange ? 1 : -1;

            if (range.Start <= range.End)
            {
                for (int i = startRowIndex; (consideringFirstRowRange && i <= endRowIndex) || (!consideringFirstRowRange && i >= endRowIndex); i += indexDirection)
                {
                    // i is the row index of the spreadview
                    global::SheetSegment row = viewport.FindSegment(i);
                    if (row != null && row.Size != 0)
                    {
                        startY = i;
                        break;
                    }
                }
            }

            // all the rows are invisible in this range group in this subviewport
            if (startY < 0)
            {
                y = -1;
                return false;
            }

            global::SheetSegment rowInfo = viewport.FindSegment(startY);
            y = rowInfo.Origin + (consideringFirstRowRange ? 0 : rowInfo.Size); // top or bottom

            // startY is the current row
            return startY == groupIndex;
        }

        // this method returns whether the column range is at the start of the subviewport
        private bool FindColumnGroupEdge(RangeGroupInfo range, int groupIndex, int viewportIndex, out int x, 
            bool consideringFirstColumnRange)
        {
            // Column version of FindRowGroupEdge, with the same scan bounds and result. The edge
            // follows layout direction: when IsLeftToRight equals consideringFirstColumnRange the
            // column's start is used, otherwise start + size. So a forward scan left to right and
            // a backward scan right to left both take the start.
            global::AxisBandList viewport = GetColumnPane(viewportIndex, true);

            // see comments in FindRowGroupEdge
            int startX = -1;
            int startColumnIndex = consideringFirstColumnRange ? range.Start : range.End;
            int endColumnIndex = consideringFirstColumnRange ? range.End + 1 : range.Start - 1;
            int indexDirection = consideringFirstColumnRange ? 1 : -1;

            if (range.Start <= range.End)
            {
                for (int i = startColumnIndex; (consideringFirstColumnRange && i <= endColumnIndex) 
                    || (!consideringFirstColumnRange && i >= endColumnIndex); i += indexDirection)
                {
                    // i is the column index of the spreadview
                    global::AxisBand column = viewport.FindByIndex(i);
                    if (column != null && column.Size != 0)
                    {
                        startX = i;
                        break;
                    }
                }
            }

            // all the columns are invisible in this range group in this subviewport
            if (startX < 0)
            {
                x = -1;
                return false;
            }

            global::AxisBand columnInfo = viewport.FindByIndex(startX);
            if (!(this.IsLeftToRight() ^ consideringFirstColumnRange))
            {
                x = columnInfo.Start;
            }
            else
            {
                x = columnInfo.Start + columnInfo.Size;
            }

            // startX is the current column
            return startX == groupIndex;
        }

        // this method returns the x or y coordinates of the hit test info according to 
        // the range group, the group index, the viewport index and whether we will check the first 
        // or second hit test info of the hit test infos of the range group
        private int GetRowGroupEdgePosition(RangeGroupInfo range, int viewportIndex, out bool found, 
            bool consideringFirstRowRange)
        {
            // Places a range's indicator relative to its neighbour row: range.End + 1 for the
            // first indicator, range.Start - 1 for the second. There are three cases: the
            // neighbour is not in the pane, it has zero height, or it is visible. found is false
            // only when the first case finds no usable row, and the result then stays
            // int.MinValue.
            bool foundHitTestInfo = false;
            int hitTestInfoCoordinate = int.MinValue;
            global::SegmentList viewport = GetRowPane(viewportIndex, true);
            global::SegmentList rowViewport = GetRowCell(viewportIndex);

            // rows in the range group in the display
            int endRowIndexInDisplay = consideringFirstRowRange ? range.End + 1 : range.Start - 1;
            // display the outline when the outmost row range is collapsed
            // we need to calculate and draw the hit test info of the collapsed outmost row range 
            // in the displayed neighbor row (not collapsed row)
            global::SheetSegment rowInfo = viewport.FindSegment(endRowIndexInDisplay); 

            SheetView view = this.GetSheetView();
            bool isOutlined = rowInfo == null;
            if (isOutlined)
            {
                // The neighbour lies outside the pane. The pane's boundary row, last by origin for
                // the first indicator and first by origin for the second, is taken when the
                // neighbour index lies beyond it in that direction. Otherwise the range's own End
                // or Start row is used.
                global::SheetSegment expandedRangeRow = consideringFirstRowRange ? viewport.GetLastByOrigin(true) : viewport.GetFirstByOrigin(true);
                if (expandedRangeRow != null)
                {
                    if ((consideringFirstRowRange && endRowIndexInDisplay >= expandedRangeRow.Index) || (!consideringFirstRowRange && endRowIndexInDisplay <= expandedRangeRow.Index))
                    {
                        // this row is expanded, scroll size is modified already, so is the hit test info's coordinate
                        if (view != null && view.IsRowExpanded(expandedRangeRow.Index) && rowViewport != null)
                        {
                            for (int i = 0; i < rowViewport.Count; i++)
                            {
                                if (rowViewport[i] != null && rowViewport[i].Index == expandedRangeRow.Index)
                                {
                                    expandedRangeRow = rowViewport[i];
                                    break;
                                }
                            }
                        }
                        // The first indicator sits at the boundary row's bottom including Extra;
                        // the second sits at its top.
                        hitTestInfoCoordinate = expandedRangeRow.Origin + 
                            (consideringFirstRowRange ? expandedRangeRow.Size + expandedRangeRow.Extra : 0);
                        foundHitTestInfo = true;
                    }
                    else
                    {
                        expandedRangeRow = viewport.FindSegment(consideringFirstRowRange ? range.End : range.Start);
                        if (expandedRangeRow != null)
                        {
                            hitTestInfoCoordinate = expandedRangeRow.Origin + 
                                (consideringFirstRowRange ? expandedRangeRow.Size + expandedRangeRow.Extra : 0);
                            foundHitTestInfo = true;
                        }
                    }
                }
            }
            else if (rowInfo.Size == 0)
            {
                // A zero-height neighbour defers to the range's own End row (bottom plus Extra) or
                // Start row (top). If that row is missing, the neighbour's origin is used.
                global::SheetSegment hiddenRow = viewport.FindSegment(consideringFirstRowRange ? range.End : range.Start);
                if (hiddenRow != null)
                {
                    hitTestInfoCoordinate = hiddenRow.Origin +
                        (consideringFirstRowRange ? hiddenRow.Size + hiddenRow.Extra  : 0);
                }
                else
                {
                    hitTestInfoCoordinate = rowInfo.Origin;
                }
                foundHitTestInfo = true;
                
            }
            else
            {
                // Visible neighbour. The first indicator starts at its top and the second at its
                // bottom, then shifts inward to centre when the row fits the indicator. Example
                // (first): origin 200, size 30, indicator 18 gives 206. Example (second): origin
                // 100, size 30 gives 130 - 6 = 124, the bottom of a centered indicator.
                hitTestInfoCoordinate = rowInfo.Origin + (consideringFirstRowRange ? 0 : rowInfo.Size);
                if (rowInfo.Size >= GetGroupIndicatorSize())
                {
                    hitTestInfoCoordinate += (rowInfo.Size - GetGroupIndicatorSize()) / 2 * (consideringFirstRowRange ? 1 : -1);
                }
                foundHitTestInfo = true;
            }
            found = foundHitTestInfo;
            return hitTestInfoCoordinate;
        }

        /// <summary>
        /// Column version of GetRowGroupEdgePosition. Every edge choice also depends on layout
        /// direction, through the same "IsLeftToRight equals consideringFirstColumnRange" test that
        /// FindColumnGroupEdge uses. The neighbour is End + 1 or Start - 1 as for rows. Only a
        /// missing neighbour with no usable fallback band leaves found false and the result at
        /// int.MinValue.
        /// </summary>
        private int GetColumnGroupEdgePosition(RangeGroupInfo range, int viewportIndex, out bool found, 
            bool consideringFirstColumnRange)
        {
            int hitTestInfoCoordinate = int.MinValue;
            bool foundHitTestInfo = false;
            global::AxisBandList viewport = GetColumnPane(viewportIndex, true);

            // columns in the range group in the display
            int endColumnIndexInDisplay = consideringFirstColumnRange ? range.End + 1 : range.Start - 1;
            // display the outline when the outmost column range is collapsed
            // we need to calculate and draw the hit test info of the collapsed outmost column range 
            // in the displayed neighbor column (not collapsed column)
            global::AxisBand columnInfo = viewport.FindByIndex(endColumnIndexInDisplay);
            bool isOutlined = columnInfo == null;
            if (isOutlined)
            {
                // When direction and edge agree, GetLargestBand is used as the boundary band;
                // otherwise GetSmallestBand. The arguments are passed as true, matching the row
                // version's boundary lookup.
                global::AxisBand expandedRangeColumn = !(this.IsLeftToRight() ^ consideringFirstColumnRange) ? viewport.GetLargestBand(true) : 
                    viewport.GetSmallestBand(true);
                if (expandedRangeColumn != null)
                {
                    // As in the row version, the test uses the neighbour column on the edge being considered.
                    if ((consideringFirstColumnRange && endColumnIndexInDisplay >= expandedRangeColumn.Index) || (!consideringFirstColumnRange && endColumnIndexInDisplay <= expandedRangeColumn.Index))
                    {
                        hitTestInfoCoordinate = !(this.IsLeftToRight() ^ consideringFirstColumnRange) ? 
                            expandedRangeColumn.Start + expandedRangeColumn.Size : 
                            expandedRangeColumn.Start; // scroll size is modified already, so is the info's 
                        // coordinate
                        foundHitTestInfo = true;
                    }
                    else
                    {
                        expandedRangeColumn = viewport.FindByIndex(consideringFirstColumnRange ? range.End : range.Start);
                        if (expandedRangeColumn != null)
                        {
                            // This fallback picks its edge from layout direction alone: the
                            // range's End or Start column's right edge left to right, its left
                            // edge right to left.
                            hitTestInfoCoordinate = this.IsLeftToRight() ? 
                                expandedRangeColumn.Start + expandedRangeColumn.Size : 
                                expandedRangeColumn.Start; // scroll size is modified already, so is the info's 
                            // coordinate
                            foundHitTestInfo = true;
                        }
                    }
                }
            }
            else if (columnInfo.Size == 0)
            {
                // A zero-width neighbour defers to the range's own End or Start column, taking its
                // far or near edge by the direction test. If that column is missing, the
                // neighbour's start is used.
                global::AxisBand hiddenColumn = viewport.FindByIndex(consideringFirstColumnRange ? range.End : range.Start);
                if (hiddenColumn != null)
                {
                    hitTestInfoCoordinate = !(this.IsLeftToRight() ^ consideringFirstColumnRange) ? 
                        hiddenColumn.Start + hiddenColumn.Size : hiddenColumn.Start;
                }
                else
                {
                    hitTestInfoCoordinate = columnInfo.Start;
                }
                foundHitTestInfo = true;
            }
            else
            {
                // Visible neighbour. Example: start 200, size 60, indicator 18. When direction and
                // edge agree the result is 200 + 21 = 221, the left of a centered indicator.
                // Otherwise it is 259 - 21 = 238, that indicator's last pixel. No centering
                // happens if the column is narrower than the indicator.
                if (!(this.IsLeftToRight() ^ consideringFirstColumnRange))
                {
                    hitTestInfoCoordinate = columnInfo.Start;
                    if (GetGroupIndicatorSize() <= columnInfo.Size)
                    {
                        hitTestInfoCoordinate += (columnInfo.Size - GetGroupIndicatorSize()) / 2;
                    }
                }
                else
                {
                    hitTestInfoCoordinate = columnInfo.Start + columnInfo.Size - 1;
                    if (GetGroupIndicatorSize() <= columnInfo.Size)
                    {
                        hitTestInfoCoordinate -= (columnInfo.Size - GetGroupIndicatorSize()) / 2;
                    }
                }
                foundHitTestInfo = true;
            }
            found = foundHitTestInfo;
            return hitTestInfoCoordinate;
        }

        #endregion Hit Test of Range Groups

        #region Drawing Related

        /// <summary>
        /// Current indicator size in pixels for the view's sheet; every strip and offset in this
        /// group is built from it.
        /// </summary>
        internal int GetGroupIndicatorSize()
        {
            SheetView view = GetSheetView();
            return GetScaledIndicatorSize(view);
        }

        /// <summary>
        /// 18 pixels scaled by the smaller of the sheet's ScaleDimensionX and OwnerScaleDimension,
        /// truncated. Example: 1.5 and 1.25 give 18 × 1.25 = 22.5, returned as 22.
        /// </summary>
        private int GetScaledIndicatorSize(SheetView view)
        {
            return (int)(view.ScaleDimensionX < OwnerScaleDimension ? 18f * view.ScaleDimensionX : 18f * OwnerScaleDimension);
        }

        /// <summary>Gets the width of the RangeGroup column on the left of the SpreadView.</summary>
        ///<returns>If the RangeGroup column exists, the width is returned; otherwise, 0 is returned.</returns>
        public int GetRowRangeGroupWidth()
        {
            // Zero unless the Rows flag is set and the sheet reports at least one row group level.
            // Otherwise it reserves one indicator slot more than the level count, plus 2 pixels.
            // Example: 2 levels with an 18-pixel indicator gives 2 + 3 × 18 = 56.
            if ((this.ActiveRowCol & RowCol.Rows) != 0)
            {
                SheetView view = GetSheetView();

                int numberOfLevels = (view == null) ? 0 : ((IRangeGroupSupport)view).GetRangeGroupLevels(true);
                numberOfLevels = (numberOfLevels == 0) ? 0 : (numberOfLevels + 1);

                if (numberOfLevels != 0)
                {
                    //add 2 pixels for starting margin   
                    return 2 + numberOfLevels * GetGroupIndicatorSize();
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>Gets the height of the RangeGroup row at the top of the SpreadView.</summary>
        public int GetColumnRangeGroupHeight()
        {
            // Same rule as GetRowRangeGroupWidth, but for the Columns flag and column group
            // levels.
            SheetView view = GetSheetView();
            return GetColumnRangeGroupHeightFor(view);
        }

        private int GetColumnRangeGroupHeightFor(SheetView view)
        {
            // A null view counts as zero levels, so the height is 0 and no cast is attempted.
            if ((this.ActiveRowCol & RowCol.Columns) != 0)
            {
                int numberOfLevels = (view == null) ? 0 : ((IRangeGroupSupport)view).GetRangeGroupLevels(false);
                numberOfLevels = (numberOfLevels == 0) ? 0 : (numberOfLevels + 1);

                if (numberOfLevels != 0)
                {
                    //add 2 pixel to start the row range at border.
                    return 2 + numberOfLevels * GetGroupIndicatorSize();
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Vertical position for a column group indicator below the column group strip, centered
        /// within the pane's ColumnsScrolled. Example: TrailerHeight 0, strip 56, ColumnsScrolled
        /// 24, indicator 18 gives 56 + 3 = 59.
        /// </summary>
        internal int GetColumnRangeGroupTop()
        {
            global::GridLayout viewport = GetRowHeaderPane(true);
            int y = viewport.TrailerHeight + this.GetColumnRangeGroupHeight();
            y += (viewport.ColumnsScrolled - this.GetGroupIndicatorSize()) / 2;

            return y;
        
        }

        /// <summary>
        /// Offset of a range's level slot, measured from TrailerHeight + 1 and stepping one
        /// indicator size per level, plus (indicator - 5) / 2. Example: level 2, indicator 18,
        /// TrailerHeight 0 gives 1 + 18 + 6 = 25.
        /// </summary>
        private int GetRangeGroupLevelOffset(RangeGroupInfo range)
        {
            global::GridLayout viewport = GetRowHeaderPane(true);
            return viewport.TrailerHeight + 1 + (range.Level - 1) * GetGroupIndicatorSize() + (GetGroupIndicatorSize() - 5) / 2;
        }

        /// <summary>
        /// Start of a level's slot without the inner offset. Level 1 begins at TrailerHeight + 1
        /// and each further level adds one indicator size.
        /// </summary>
        internal int GetGroupLevelStart(int level)
        {
            global::GridLayout viewport = GetRowHeaderPane(true);
            return viewport.TrailerHeight + 1 + (level - 1) * GetGroupIndicatorSize();
        }

        /// <summary>
        /// Walks up the parent chain while the range's end (or start, when isEnd is false)
        /// coincides with its parent's, so a shared edge is placed at the outermost coincident
        /// level. Example: child 3..8 at level 2 inside parent 1..8 at level 1, with isEnd true,
        /// gives TrailerHeight + 1.
        /// </summary>
        private int GetGroupLevelEdgeOffset(RangeGroupInfo range, bool isEnd)
        {
            global::GridLayout viewport = GetRowHeaderPane(true);
            if (range.Parent != null)
            {
                if ((isEnd && range.End == range.Parent.End) || (!isEnd && range.Start == range.Parent.Start))
                {
                    return GetGroupLevelEdgeOffset(range.Parent, isEnd);
                }
            }
            return viewport.TrailerHeight + 1 + (range.Level - 1) * GetGroupIndicatorSize();
        }

        /// <summary>
        /// Horizontal position of a row group indicator: the pane's OriginX plus half the amount by
        /// which RowsScrolled exceeds the indicator size. Example: OriginX 10, RowsScrolled 30,
        /// indicator 18 gives 16.
        /// </summary>
        internal int GetRowRangeGroupLeft()
        {
            global::GridLayout viewport = GetRowHeaderPane(true);
            return viewport.OriginX + (viewport.RowsScrolled - this.GetGroupIndicatorSize()) / 2;
        }
        #endregion Drawing Related
    }
}
