/*
 * Paints individual cell parts for a spreadsheet view: grouped-cell gridline bevels, note and
 * comment indicators, resize-handle corners, filter buttons, selection and focus outlines, cell
 * content, rotatable borders, laid-out images, preview rows and the child views of expanded
 * hierarchical rows. Callers pass in coordinates and view or model indexes they have already
 * computed, and each helper only decides what to draw from that input and the sheet, skin and
 * control state. Some helpers change shared view state. DrawResizeHandle records hit rectangles in
 * cachedTextRects, and PaintFocusRect switches an AltFocusIndicator's Style before painting and
 * sets it back to Cell afterwards. PaintChildViews forces spreadControl.isLayoutPending on while
 * child views paint and restores the saved value before it returns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
   public partial class SpreadView
   {
      /// <summary>
      /// Draws the gridline bevel for a cell, narrowed by group indentation. Only the first
      /// displayed column (or column 0 when isFirstGroupColumn) is indented. Example: the row's
      /// group has two ancestors with indents 10 and 12, x=100 and width=80; left-to-right draws at
      /// 122 with width 58, and right-to-left keeps x=100 with width 58.
      /// </summary>
      private void PaintGroupedCell(Graphics g, int x, int y, int width, int height, int row, int column, int firstColumn, bool isFirstGroupColumn, SheetView sheet, GridLine horizontalLine, GridLine verticalLine, Appearance appearance, bool highlighted, Model.IGroupSupport groupSupport)
      {
         int num = x;
         int num3 = width;
         // Without group support, or in any other column, the bevel covers the full cell rectangle
         // passed in.
         if (groupSupport != null && (column == firstColumn || (isFirstGroupColumn && column == 0)))
         {
            Model.Group group = groupSupport.GetGroup(row);
            if (group != null)
            {
               // The walk starts at the group's parent, so the row's own group adds no indent; it
               // goes up to the root, adding one indent per ancestor.
               for (Model.Group parent = group.Parent; parent != null; parent = parent.Parent)
               {
                  GroupInfo groupInfo = GetGroupInfo(parent, sheet);
                  // In right-to-left layout the indent is taken from the far side, so only the
                  // width shrinks and the left edge stays put.
                  if (IsLeftToRight())
                  {
                     num += groupInfo.Indent;
                  }

                  num3 -= groupInfo.Indent;
               }
            }
         }

         // The indented rectangle is painted with the appearance's back color and grayscale flag.
         DrawGridLineBevel(g, num, y, num3, height, horizontalLine, verticalLine, appearance.BackColor, highlighted, appearance.IsGrayscale);
      }

      /// <summary>
      /// Resolves which cell owns the note, picks the indicator colour, size and renderer, and
      /// paints the indicator in a corner of the cell or span. Nothing is drawn unless
      /// IsMouseCaptured is true and noteRow and noteColumn are both non-negative.
      /// </summary>
      private void DrawNoteIndicator(Graphics graphics, int spanX, int spanY, int spanWidth, int spanHeight, int row, int column, int x, int y, int width, int height, SheetView sheet, Color color, NoteIndicatorPosition position, Size size, CellSpan span, AxisBand columnBand, SheetSegment rowSegment, string noteText, int leftInset, int rightInset, int topInset, int leftOverlap, int rightOverlap, int topOverlap, int minLeft, int minRight, int minTop, bool isRightToLeft, float zoom, int noteRow, int noteColumn, bool adjust, int adjustX, int adjustY)
      {
         // A span object with a zero span count means the painted cell is not merged, so the note
         // is looked up on the painted cell itself.
         if (span != null && span.SpanCount == 0)
         {
            noteRow = row;
            noteColumn = column;
         }
         // For a real span whose note cell is not the painted cell, the indicator style comes from
         // the note cell's extended data; if that data is null, the colour, size and position
         // passed in are kept.
         if (span != null && span.SpanCount != 0 && (noteRow != row || noteColumn != column))
         {
            CellStyleInfo styleInfo = sheet.GetCellExtendData(noteRow, noteColumn);
            if (styleInfo != null)
            {
               color = styleInfo.NoteIndicatorColor;
               size = styleInfo.NoteIndicatorSize;
               position = styleInfo.NoteIndicatorPosition;
            }
         }
         if (this.IsMouseCaptured && noteRow > -1 && noteColumn > -1)
         {
            // The threaded comment and legacy note are only read when the enhanced shape engine is
            // on and the data model lacks group support; otherwise both stay null.
            bool enhancedShapeEngine = this.spreadControl.Features.EnhancedShapeEngine && !(sheet.DataModel is Model.IGroupSupport);
            // View indexes are converted to model indexes before the worksheet cell is looked up.
            GrapeCity.Spreadsheet.ICommentThreaded modelComment = enhancedShapeEngine ? sheet.AsWorksheet().Cells[sheet.GetModelRowFromViewRow(noteRow), sheet.GetModelColumnFromViewColumn(noteColumn)].CommentThreaded : null;
            // The note cell counts as selected when the active cell reference is non-empty, points
            // at this very worksheet object and its range starts at the note cell.
            bool selected = !this.ActiveCellReference.IsEmpty && ReferenceEquals(this.ActiveCellReference.Worksheet, sheet.Worksheet) && this.ActiveCellReference.Range.Row == noteRow && this.ActiveCellReference.Range.Column == noteColumn;
            // A threaded comment only makes the view-model style available when it is not flagged
            // as a legacy comment; selection alone also makes it available.
            bool viewModelCommentAvailable = selected || (modelComment != null && !((GrapeCity.Spreadsheet.CommentBase)modelComment).IsLegacyComment());
            GrapeCity.Spreadsheet.IComment legacyNote = enhancedShapeEngine ? sheet.AsWorksheet().Cells[sheet.GetModelRowFromViewRow(noteRow), sheet.GetModelColumnFromViewColumn(noteColumn)].Comment : null;

            // Any one of five sources enables painting. Plain noteText only counts when
            // AllowRowDrag is false.
            if (modelComment != null || selected || sheet.GetNote(noteRow, noteColumn) != null || (!this.AllowRowDrag && !string.IsNullOrEmpty(noteText)) || legacyNote != null)
            {
               // The fixed ARGB colour replaces the style colour whenever the view-model style
               // applies.
               if (viewModelCommentAvailable)
                  color = Color.FromArgb(255, 189, 103, 201);

               // Without the Style legacy flag, a selected or threaded-comment cell gets a square
               // indicator: 10 when selected, 8 for a non-legacy threaded comment and 6 for a
               // legacy one that is not selected.
               if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
               {
                  if (selected || modelComment != null)
                     size.Width = size.Height = viewModelCommentAvailable ? selected ? 10 : 8 : 6;
               }

               // The indicator is scaled by zoom, rounded up and clamped to the cell: size 8 at
               // zoom 1.5 gives 12, and a cell 10 wide limits it to 10.
               int num = System.Math.Min(DoubleMath.CeilToInt(size.Width * zoom), width);
               int num2 = System.Math.Min(DoubleMath.CeilToInt(size.Height * zoom), height);
               // The returned array holds corrections added to the paint position: index 0 to x
               // and index 1 to y.
               int[] correct = ComputeNoteOffsetsInternal(isRightToLeft, rowSegment, columnBand, span, position, num, num2, adjust, adjustX, adjustY);

               object noteRenderer;
               // The default renderer is used only when no threaded comment, selection or legacy
               // note is involved; the two view-model cases use skin renderers, and the rest use
               // Enabled.
               if (modelComment == null && !selected && legacyNote == null)
                  noteRenderer = defaultNoteRenderer;
               else if (viewModelCommentAvailable)
                  noteRenderer = selected ? (object)spreadControl.ActiveSkin.kcy : spreadControl.ActiveSkin.asz;
               else
                  noteRenderer = Enabled;
               // Only a renderer implementing INoteIndicatorRenderer2 goes through the positioned
               // paint path below; anything else falls through to the Enabled paint at the end.
               INoteIndicatorRenderer2 noteAddressedIndicator = noteRenderer as INoteIndicatorRenderer2;

               bool spanless = span != null && span.SpanCount == 0;
               int left = x;
               int top = y;
               int extent = width;
               // A null span also takes this path, since spanless is only true for a span object
               // with a zero count. Example: band Start 50, Size 40, minLeft 1, leftInset 3,
               // leftOverlap 1 gives leading 2 and left 52; minRight 1, rightInset 2, rightOverlap
               // 0 gives extent 40 - 2 - 2 = 36.
               if (!spanless)
               {
                  int leading = System.Math.Max(minLeft, leftInset - leftOverlap);
                  left = columnBand.Start + leading;
                  top = rowSegment.Origin + System.Math.Max(minTop, topInset - topOverlap);
                  // The extent is clamped at zero so large insets cannot yield a negative width.
                  extent = System.Math.Max(0, columnBand.Size - leading - System.Math.Max(minRight, rightInset - rightOverlap));
               }

               if (noteAddressedIndicator != null)
               {
                  // While animating, the span rectangle passed in replaces the band-based area.
                  if (!spanless && IsAnimating)
                  {
                     left = spanX;
                     top = spanY;
                     extent = spanWidth;
                  }

                  // Right-to-left pins the indicator to the left edge and left-to-right to the
                  // right edge: left 52, extent 36 and indicator width 8 give 80 plus the x
                  // correction.
                  int paintX = isRightToLeft ? left + correct[0] : left + extent - num + correct[0];
                  int paintY = top + correct[1];
                  // The most specific interface is tried first: version 4 also receives zoom,
                  // version 3 receives position and direction, and the base call receives only the
                  // colour.
                  if (noteAddressedIndicator is INoteIndicatorRenderer4 noteAddressedIndicator4)
                     noteAddressedIndicator4.Paint(graphics, paintX, paintY, num, num2, color, position, isRightToLeft, zoom);
                  else if (noteAddressedIndicator is INoteIndicatorRenderer3 noteAddressedIndicator3)
                     noteAddressedIndicator3.Paint(graphics, paintX, paintY, num, num2, color, position, isRightToLeft);
                  else
                     noteAddressedIndicator.Paint(graphics, paintX, paintY, num, num2, color);
                  // Returning here keeps the fallback paint below from drawing a second indicator.
                  return;
               }

               // The fallback ignores colour, position and direction and always anchors at the
               // right edge of the extent.
               Enabled.Paint(graphics, left + extent - num + correct[0], top + correct[1], num, num2);
            }
         }
      }

      /// <summary>
      /// Draws an L-shaped corner mark at the bottom-right of the bounds (bottom-left in
      /// right-to-left) and registers that corner square as a hit area. The side length is the skin
      /// value times ScaleDimensionX, never less than 2.
      /// </summary>
      private void DrawResizeHandle(Rectangle bounds, Graphics graphics, int viewRow, int viewColumn, int modelRow, int modelColumn)
      {
         int ftr = Math.Max(2, (int)(spreadControl.ActiveSkin.hsb * ScaleDimensionX));

         Rectangle noteRect;
         int tr = ftr;

         Brush resizeNoteIndicaterBrush = spreadControl.ActiveSkin.nmq;
         // The bar thickness is 2 with the default black brush; with a skin brush it is scaled and
         // kept at least 1 (scale 1.5 gives 3).
         int indicatorWidth = 2;

         if (resizeNoteIndicaterBrush == null)
            resizeNoteIndicaterBrush = Brushes.Black;
         else
            indicatorWidth = (int)Math.Max(1, indicatorWidth * ScaleDimensionX);

         if (spreadControl.RightToLeft == RightToLeft.Yes)
         {
            // Right-to-left draws the horizontal bar along the bottom and the vertical bar along
            // the left edge of the corner square.
            noteRect = new Rectangle(bounds.Left, bounds.Bottom - tr, tr, tr);
            graphics.FillRectangle(resizeNoteIndicaterBrush, bounds.Left, bounds.Bottom - indicatorWidth, tr, indicatorWidth);
            graphics.FillRectangle(resizeNoteIndicaterBrush, bounds.Left, bounds.Bottom - tr, indicatorWidth, tr);
         }
         else // LeftToRight, Inherit
         {
            // Left-to-right mirrors this, with the vertical bar on the right edge.
            noteRect = new Rectangle(bounds.Right - tr, bounds.Bottom - tr, tr, tr);
            graphics.FillRectangle(resizeNoteIndicaterBrush, bounds.Right - tr, bounds.Bottom - indicatorWidth, tr, indicatorWidth);
            graphics.FillRectangle(resizeNoteIndicaterBrush, bounds.Right - indicatorWidth, bounds.Bottom - tr, indicatorWidth, tr);
         }

         CellKey info = new CellKey(modelRow, modelColumn, viewRow, viewColumn);
         // The dictionary is keyed by rectangle, so a later handle at the same place replaces the
         // earlier cell key.
         cachedTextRects[noteRect] = info;
      }

      /// <summary>
      /// Paints the filter or sort button for a header cell, taking its state either from a table
      /// at the cell or from the worksheet's range autofilter.
      /// </summary>
      private void PaintFilterButton(Graphics g, int x, int y, int cellWidth, int cellHeight, int viewRowIndex, int colViewIndex, int modelRowIndex, int modelColIndex, int filterLeft, int filterTop, int filterWidth, int filterHeight, SheetView sheet, bool hitTest, Appearance app)
      {
         TableView tv = sheet.GetTable(viewRowIndex, colViewIndex);
         bool sheetProtected = (sheet.Worksheet.p_f.p_f & LegacyBehaviors.Protect) != 0;
         if (tv != null)
         {
            // The probe point is the cell's bottom-right pixel, or bottom-left in right-to-left
            // layout, and is used to query the table's UI flags for this cell.
            Point point = new Point(((this.spreadControl.RightToLeft == RightToLeft.Yes) ? (x + 1) : (x + cellWidth - 1)), y + cellHeight - 1);
            CellStateFlags tableUIModel = this.GetFilterHitInfo(tv, viewRowIndex, colViewIndex, x, y, cellWidth, cellHeight, point);
            // A null result means the table shows nothing in this cell.
            if (tableUIModel == null)
            {
               return;
            }
            // Grouped cells with a visible filter button get a plain button with no filter or sort
            // state; only this case passes the table on.
            if (tableUIModel.Grouped)
            {
               if (tv.FilterButtonVisible)
               {
                  Rectangle r = new Rectangle(filterLeft, filterTop, filterWidth, filterHeight);
                  // Protection or an allowed AutoFilter or Sort lock exempts the button, so the
                  // last argument is true only for a protected sheet with no exemption during hit
                  // testing.
                  bool flag2 = sheetProtected || IsEditAllowed(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter) || IsEditAllowed(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort);
                  this.PaintFilterButton(g, modelRowIndex, modelColIndex, FilterState.None, SortState.None, tv, r, viewRowIndex, colViewIndex, sheet.Protect && !flag2 && hitTest);
                  return;
               }
            }
            else if (tableUIModel.FilterButtons)
            {
               // When the table shows filter buttons but the cell is not grouped, the resize
               // corner is drawn inside the filter rectangle instead of a button.
               Rectangle rectangle = new Rectangle(filterLeft, filterTop, filterWidth, filterHeight);
               this.DrawResizeHandle(rectangle, g, viewRowIndex, colViewIndex, modelRowIndex, modelColIndex);
            }
         }
         else if (((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter != null)
         {
            var autoFilter = (RangeAutoFilter)((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).AutoFilter;
            GrapeCity.Spreadsheet.AutoFilter filter = autoFilter;
            bool flag3 = sheet.HasMappedColumn;
            // Only cells in the header row of the autofilter range get a button.
            if (autoFilter.IsSheetRangeHeaderRowFilter(viewRowIndex, colViewIndex))
            {
               Rectangle r2 = new Rectangle(filterLeft, filterTop, filterWidth, filterHeight);
               
               FilterState state = FilterState.None;
               // Filter columns are indexed relative to the range's first column: view column 5 in
               // a range starting at column 3 reads filter entry 2.
               if (filter[colViewIndex - filter.Range.Column].ActiveFilter != null)
               {
                  // A disabled control gets the disabled variants of the active or inactive state.
                  state = this.spreadControl.Enabled ? FilterState.FilterActive : FilterState.FilterActiveDisabled;
               }
               else
               {
                  state = this.spreadControl.Enabled ? FilterState.FilterInactive : FilterState.FilterInactiveDisabled;
               }
               
               var state2 = SortState.None;
               GrapeCity.Spreadsheet.Sort sort = filter.Sort;
               // Every sort field is checked, so if several fields point at this column the last
               // one sets the arrow direction.
               if (sort.Count != 0)
               {
                  int num7;
                  for (int i = 0; i < sort.Count; i++)
                  {
                     GrapeCity.Spreadsheet.ISortField sortField = ((GrapeCity.Spreadsheet.ISort)sort).SortFields[i];
                     // Sort keys hold model columns; they are mapped to view columns only when the
                     // sheet has mapped columns.
                     num7 = flag3 ? sheet.GetViewColumnFromModelColumn(sortField.Key.Column) : sortField.Key.Column;
                     if (num7 == colViewIndex)
                     {
                        state2 = sortField.Order == GrapeCity.Spreadsheet.SortOrder.Ascending ? SortState.SortAscending : SortState.SortDescending;
                     }
                  }
               }

               var flag4 = sheetProtected || IsEditAllowed(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.AutoFilter) || IsEditAllowed(sheet.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.Sort);
               // Here the hit-test flag depends only on hitTest and the lack of an exemption, not
               // on sheet.Protect.
               PaintFilterButton(g, modelRowIndex, modelColIndex, state, state2, null, r2, viewRowIndex, colViewIndex, hitTest && !flag4);
            }
         }
      }

      /// <summary>
      /// Paints the selection highlight through SelectionRenderer. This happens only when a border
      /// is requested, the view is focused, no hit test is running, the style is SelectionRenderer
      /// or Both, and a renderer is set.
      /// </summary>
      private void PaintSelectionRenderer(Graphics g, int x, int y, int cellWidth, int cellHeight, bool drawSelectionBorder, bool focused, bool hitTest, SelectionStyles selectionStyle)
      {
         if (drawSelectionBorder && focused && !hitTest)
         {
            if (selectionStyle == SelectionStyles.SelectionRenderer || selectionStyle == SelectionStyles.Both)
            {
               if (SelectionRenderer != null)
               {
                  // The ISelectionPainter overload is preferred when the renderer implements it.
                  if (SelectionRenderer is ISelectionPainter)
                     ((ISelectionPainter)SelectionRenderer).PaintSelection(g, x, y, cellWidth, cellHeight);
                  else
                     SelectionRenderer.PaintSelection(g, x, y, cellWidth, cellHeight);
               }
            }
         }
      }

      /// <summary>
      /// Paints focus outlines for a cell during drag-drop, drag-fill and table resizing. It
      /// returns at once when HasSheetView is true, and draws nothing while an editor control
      /// exists, drawFocus is false or edit overflow is allowed. Four independent blocks may each
      /// paint.
      /// </summary>
      private void PaintFocusRect(Graphics g, int x, int y, int width, int height, bool flipVertical, int activeRow, int activeColumn, bool drawFocus, int viewportRow, int viewportColumn, CellSpan span, AxisBand columnBand, SheetSegment rowSegment, int leftColumn, int topRow, int columnCount, int rowCount)
      {
         if (this.HasSheetView())
            return;
         if (drawFocus && editorControl == null && !this.EffectiveAllowEditOverflow)
         {
            // For a merged span the geometry and indexes come from the span's band and segment
            // instead of the single-cell values.
            if (span != null && span.SpanCount != 0)
            {
               activeRow = rowSegment.Index;
               activeColumn = columnBand.Index;
               x = columnBand.Start;
               y = rowSegment.Origin;
               width = columnBand.Size;
               height = rowSegment.Size;
            }
            // The skin's indicator takes priority over CellFocusRenderer; AltFocusIndicator is the
            // only type whose Style is switched.
            IFocusIndicatorRenderer FI = spreadControl.ActiveSkin.cqd ?? CellFocusRenderer;
            AltFocusIndicator altIndicator = FI as AltFocusIndicator;
            // A pending insert marker applies only during drag-drop, not while resizing, with a
            // row or column focus pending and a pending index set.
            bool pendingHandled = this.isDragDropping && !this.isResizing2 && (this.isRowFocusPending || this.isColumnFocusPending) && this.pendingFocusIndex != -1;
            if (pendingHandled)
            {
               int pe = this.pendingFocusIndex;
               int row = rowSegment.Index;
               int column = columnBand.Index;
               // The row matches if it is the pending index. When moving down (anchor before
               // pending), it also matches if it is the viewport's top row and the pending index
               // is the row just above it. When moving up, it matches if it is the viewport's
               // bottom row and the pending index is the row just below.
               bool rowMatches = pe == row
                  || (this.anchorRow3 < pe && pe == row - 1 && row == GetViewportTopRow(viewportRow))
                  || (this.anchorRow3 > pe && pe == row + 1 && row + 1 == GetViewportBottomRow(viewportRow));
               bool columnMatches = pe == column
                  || (this.anchorColumn3 < pe && pe == column - 1 && column == GetViewportLeftColumn(viewportColumn))
                  || (this.anchorColumn3 > pe && pe == column + 1 && column + 1 == GetViewportRightColumn(viewportColumn));
               // The marker row must differ from the anchor, and the painted column must lie in
               // the anchor's column range of columnCount columns.
               if (this.isRowFocusPending && rowMatches && pe != this.anchorRow3 && column >= this.anchorColumn3 && column < this.anchorColumn3 + columnCount)
               {
                  bool isDown;
                  // Being a neighbour of the pending index decides which edge gets the marker;
                  // otherwise the direction from anchor to pending index decides.
                  if (pe == row - 1) isDown = false;
                  else if (pe == row + 1) isDown = true;
                  else isDown = this.anchorRow3 < pe;
                  bool topV = false;
                  bool bottomV = false;
                  // The alternate indicator is switched to its vertical style, and the first and
                  // third flags are set on the first and last visible columns of the range.
                  if (altIndicator != null)
                  {
                     altIndicator.Style = AltFocusIndicator.FocusRectStyle.Vertical;
                     topV = activeColumn == this.GetVisibleColumnIndex(leftColumn, false, false);
                     bottomV = activeColumn == this.FindVisibleColumnBackward(leftColumn + columnCount - 1, false, false);
                  }
                  // Flipping swaps the flags at the two horizontal ends so they stay on the
                  // correct side when mirrored.
                  if (flipVertical)
                  {
                     bool tmp = topV;
                     topV = bottomV;
                     bottomV = tmp;
                  }
                  // The flag arguments follow the same left, top, right, bottom order as the range
                  // outline below; the top or bottom flag is chosen by isDown.
                  FI.Paint(g, columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size, topV, !isDown, bottomV, isDown);
               }
               else if (this.isColumnFocusPending && columnMatches && pe != this.anchorColumn3 && row >= this.anchorRow3 && row < this.anchorRow3 + rowCount)
               {
                  // For columns, isRight is true when the pending index is the column just left of
                  // the painted one, false when it is just right of it, and otherwise true only
                  // when the anchor is not before the pending index.
                  bool isBack = this.anchorColumn3 < pe;
                  bool isRight;
                  if (pe == column - 1)
                  {
                     isRight = true;
                  }
                  else if (pe == column + 1)
                  {
                     isRight = false;
                  }
                  else
                  {
                     isRight = !isBack;
                  }

                  bool leftV = false;
                  bool rightV = false;
                  if (altIndicator != null)
                  {
                     // The horizontal style marks the first and last visible rows of the range
                     // through the second and fourth flags.
                     altIndicator.Style = AltFocusIndicator.FocusRectStyle.Horizontal;
                     leftV = activeRow == this.FindVisibleRowForward(topRow, false);
                     rightV = activeRow == this.FindVisibleRowBackward(topRow + rowCount - 1, false);
                  }

                  // The side flags come from isRight and its negation, swapped when flipVertical
                  // is set.
                  FI.Paint(g, columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size, flipVertical ? !isRight : isRight, leftV, flipVertical ? isRight : !isRight, rightV);
               }
            }
            // Without a pending marker, each cell inside the dragged range gets the outline edges
            // that lie on the range border. Example: topRow 2, leftColumn 3, 4 rows by 2 columns;
            // cell (2, 4) gets top and right edges.
            if (!pendingHandled && this.isDragDropping && topRow <= rowSegment.Index && rowSegment.Index < topRow + rowCount && leftColumn <= columnBand.Index && columnBand.Index < leftColumn + columnCount)
            {
               if (altIndicator != null)
               {
                  altIndicator.Style = AltFocusIndicator.FocusRectStyle.Cell;
               }
               FI.Paint(g, columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size, flipVertical ? (columnBand.Index == leftColumn + columnCount - 1) : (columnBand.Index == leftColumn), rowSegment.Index == topRow, flipVertical ? (columnBand.Index == leftColumn) : (columnBand.Index == leftColumn + columnCount - 1), rowSegment.Index == topRow + rowCount - 1);
            }
            // The style is reset to Cell before the fill and resize outlines and for the next
            // paint call.
            if (altIndicator != null)
            {
               altIndicator.Style = AltFocusIndicator.FocusRectStyle.Cell;
            }
            // The drag-fill outline uses the active cell's rectangle, which may have been replaced
            // by the span geometry above.
            if (this.IsDragFilling && topRow <= activeRow && activeRow < topRow + rowCount && leftColumn <= activeColumn && activeColumn < leftColumn + columnCount)
            {
               FI.Paint(g, x, y, width, height, flipVertical ? (activeColumn == leftColumn + columnCount - 1) : (activeColumn == leftColumn), activeRow == topRow, flipVertical ? (activeColumn == leftColumn) : (activeColumn == leftColumn + columnCount - 1), activeRow == topRow + rowCount - 1);
            }

            // For table resizing, TableResizeRowDelta and TableResizeColumnDelta act as the range
            // origin and SplitHorizontalPixels and SplitVerticalPixels as its row and column
            // counts.
            if (this.IsResizingTable && TableResizeRowDelta <= activeRow && activeRow < TableResizeRowDelta + SplitHorizontalPixels && TableResizeColumnDelta <= activeColumn && activeColumn < TableResizeColumnDelta + SplitVerticalPixels)
            {
               // Here bu and bd mark the first and last column and bl and br the first and last
               // row; flipping swaps bu and bd.
               var bu = activeColumn == TableResizeColumnDelta;
               var bl = activeRow == TableResizeRowDelta;
               var bd = activeColumn == TableResizeColumnDelta + SplitVerticalPixels - 1;
               var br = activeRow == TableResizeRowDelta + SplitHorizontalPixels - 1;

               if (flipVertical)
                  FI.Paint(g, x, y, width, height, bd, bl, bu, br);
               else
                  FI.Paint(g, x, y, width, height, bu, bl, bd, br);
            }
         }
      }

      /// <summary>
      /// Widens a rectangle by tableRows when isRightFrozen is set, otherwise by RowCount. A
      /// negative value also moves the left edge: -5 gives X - 5 and Width + 5, while +5 only adds
      /// 5 to Width.
      /// </summary>
      private void AdjustRectForDirection(ref Rectangle r, bool isRightFrozen, int RowCount, int tableRows)
      {
         int num4 = isRightFrozen ? tableRows : RowCount;
         if (num4 < 0)
            r.X += num4;
         r.Width += System.Math.Abs(num4);
      }

      /// <summary>
      /// Paints a cell's value with the cell type's renderer, using values cached in the paint
      /// state. A selected cell in SelectionRenderer or default style takes an early path that
      /// paints unselected text; all other cases take the general path.
      /// </summary>
      private void PaintCellContent(CellPaintingContext info, FarPoint.Win.Spread.CellType.IRenderer bc, bool f1, SelectionStyles ss, RalraNo owningSpread, bool setFocused, int RowCount, int tableRows, Rectangle paintRect, bool isRightCell, bool isRightFrozen, CellPaintState cach)
      {
         // The device context of the native graphics wrapper is used for text renderers; universal
         // cell types get the painting context itself.
         Graphics dc = ((GrapeCity.Spreadsheet.Win.SpreadWindowGraphics)info.nativeGraphics).DeviceContext as Graphics;
         object value = cach.tag;
         var multilineText = cach.isTemplate;
         var b1V = cach.hasFocusRect;
         var b2V = cach.isDirty;
         Appearance appearanceFromCache = cach.appearance;

         // A direct cast, so a renderer not implementing ITextOrientationSupport2 throws
         // InvalidCastException here.
         var cell = (FarPoint.Win.Spread.CellType.ITextOrientationSupport2)bc;
         ExtraRendererSettings erSetting = cach.rendererSettings;
         // DPI scaling is applied to the cached appearance when ScaleDimensionX differs from
         // ZoomFactor and the cell is not right-frozen. Both exit paths then reset the fonts so
         // the scaled fonts do not remain on the cached appearance.
         bool scaleDimensionChange = this.ScaleDimensionX != this.ZoomFactor && !isRightFrozen;
         appearanceFromCache.ScaleDimensionX = this.spreadControl.ScaleFactor;
         if (scaleDimensionChange)
         {
            appearanceFromCache.ApplyDpiScaling();
         }

         // Merged-view painting is assumed only when both counts are nonzero.
         bool isViewMerged = RowCount != 0 && tableRows != 0;

         var univrCellType = cell as FarPoint.Win.Spread.CellType.IUniversalCellType;
         // The selection-renderer path applies to a selected, focus-rectangle cell that is not
         // dirty.
         if ((f1 && b1V) && (!b2V))
         {
            if ((ss == SelectionStyles.SelectionRenderer) || (ss == default(SelectionStyles)))
            {
               if (univrCellType != null)
               {
                  if (isViewMerged)
                  {
                     // The content rectangle is widened by the relevant count before a universal
                     // cell type paints.
                     AdjustRectForDirection(ref paintRect, isRightCell, RowCount, tableRows);
                  }

                  univrCellType.PaintContent(info, paintRect, value, ref cach.cfResult);
               }
               else
               {
                  // The text is dimmed when the owning spread is disabled or when a focused cell
                  // has the template flag, and the count passed is tableRows for the right cell
                  // and RowCount otherwise.
                  cell.PaintText(dc, paintRect, appearanceFromCache, value, false, ((owningSpread != null) ? !owningSpread.Enabled : false) || (setFocused && multilineText),
                     info.ZoomFactorIncludeDpi, erSetting, isViewMerged,
                     isRightCell ? tableRows : RowCount);
               }
               if (scaleDimensionChange)
               {
                  appearanceFromCache.ResetFonts();
               }
               // Returning here keeps the general path from painting the content a second time.
               return;
            }
         }

         if (univrCellType != null)
         {
            if (isViewMerged)
            {
               AdjustRectForDirection(ref paintRect, isRightCell, RowCount, tableRows);
            }

            univrCellType.PaintContent(info, paintRect, value, ref cach.cfResult);
         }
         else
         {
            // Here the selected argument is true for the same condition that the early path
            // handled with false, which covers styles other than SelectionRenderer or default.
            cell.PaintText(dc, paintRect, appearanceFromCache, value, (f1 && b1V) && (!b2V), ((owningSpread != null) ? !owningSpread.Enabled : false) || (setFocused && multilineText),
                     info.ZoomFactorIncludeDpi, erSetting, isViewMerged,
                     isRightCell ? tableRows : RowCount);
         }
         if (scaleDimensionChange)
         {
            appearanceFromCache.ResetFonts();
         }
      }

      /// <summary>
      /// Paints a cell border through IBorderRotationSupport; any other border type is not drawn.
      /// When grayscale is requested, the value returned by the first GetBorderGrayscale call is
      /// passed back afterwards to restore the border.
      /// </summary>
      private void PaintBorder(Graphics g, int x,
         int y, int width, int height,
         IBorder border, int leftExtent, int topExtent,
         int rightExtent, int topLeftShift,
         int topRightShift, bool drawTopBottom,
         bool drawDiagUp, bool drawDiagDown,
         bool drawLeft, bool drawRight,
         bool drawTopLeft, int leftBoundary, int tableWidth,
         bool grayscale)
      {
         bool previousGrayscale = false;
         if (grayscale)
         {
            previousGrayscale = GetBorderGrayscale(border, grayscale);
         }
         if (border is IBorderRotationSupport borderRotationSupport)
         {
            // The rectangle grows by the extents on the left, top and right but not at the bottom:
            // x 10, y 20, 50 by 16 with extents 1, 1, 2 gives (9, 19, 53, 17).
            var cellRect = new Rectangle(x - leftExtent, y - topExtent, width + leftExtent + rightExtent, height + topExtent);
            var cellLeft = cellRect.X; var cellWidth = cellRect.Width;

            Point upperLeft, upperRight, lowerLeft, lowerRight;
            // Only the top corners are shifted sideways, which slants the top edge while the
            // bottom corners stay on the rectangle.
            upperLeft = new Point(cellRect.Left + topLeftShift, cellRect.Top);
            upperRight = new Point(cellRect.Right + topRightShift, cellRect.Top);
            lowerRight = new Point(cellRect.Right, cellRect.Bottom);
            lowerLeft = new Point(cellRect.Left, cellRect.Bottom);
            // The upward diagonal is dropped when the shifts put the upper-left point to the right
            // of the upper-right one; the points are passed in the order upper-left, lower-left,
            // lower-right, upper-right.
            borderRotationSupport.Paint(g, upperLeft, lowerLeft, lowerRight, upperRight, drawTopBottom, drawDiagUp && !(upperLeft.X > upperRight.X), drawDiagDown, drawLeft, drawRight, drawTopLeft, cellLeft, leftBoundary, cellWidth, tableWidth);
         }
         if (grayscale)
         {
            GetBorderGrayscale(border, previousGrayscale);
         }
      }

      /// <summary>
      /// Passes paintRect as the image bounds, so the offscreen resize step in
      /// DrawImageLayoutClipped is skipped.
      /// </summary>
      internal static void DrawImageLayout(Graphics graph, Image image, SheetView.ImageLayout imageLayout, Color backColor, Rectangle paintRect, Rectangle clipBounds, Point offset, bool RightToLeftUI, bool isLeftToRight)
      {
         DrawImageLayoutClipped(graph, image, imageLayout, backColor, paintRect, clipBounds, offset, RightToLeftUI, paintRect, isLeftToRight);
      }

      /// <summary>
      /// Draws an image with the given layout, clipped to clipBounds when that is not empty. If
      /// imgbounds differs from a non-degenerate paintRect, the image is drawn into a
      /// paintRect-sized bitmap that is then stretched into imgbounds.
      /// </summary>
      internal static void DrawImageLayoutClipped(Graphics graph, Image image, SheetView.ImageLayout imageLayout, Color backColor,
         Rectangle paintRect, Rectangle clipBounds, Point offset, bool RightToLeftUI, Rectangle imgbounds, bool isLeftToRight)
      {
         GraphicsState state = null;

         if (!clipBounds.IsEmpty)
         {
            // The graphics state is saved before clipping so the caller's clip comes back at the
            // end.
            state = graph.Save();
            graph.SetClip(clipBounds);
         }

         bool resizingImage = (paintRect != imgbounds) && (paintRect.Width != 0 && paintRect.Height != 0);
         Bitmap resizedImage = null;
         Graphics gOfResized = null;

         if (resizingImage)
         {
            // The offscreen bitmap is filled with the background colour only when that colour is
            // not empty.
            resizedImage = new Bitmap(paintRect.Width, paintRect.Height);
            gOfResized = Graphics.FromImage(resizedImage);

            if (!backColor.IsEmpty)
            {
               using (Brush brush = new SolidBrush(backColor))
               {
                  gOfResized.FillRectangle(brush, paintRect);
               }
            }
         }
         else
         {
            gOfResized = graph;
         }

         Image OutputImage = image;
         // When isLeftToRight is false, a grayscale copy from ElementWindowless.ToGrayscale is
         // drawn and disposed afterwards; the caller's image is never disposed.
         if (!isLeftToRight && image != null)
         {
            OutputImage = ElementWindowless.ToGrayscale(image);
         }

         // The default layout, or a missing _fillMethod, draws the image at its natural size.
         // Right-to-left aligns it to the right: paintRect X 10, width 100, image 30, offset X 10
         // gives 110 - 30 + 10 - 10 = 80.
         if (imageLayout == default(SheetView.ImageLayout) || _fillMethod == null)
         {
            int destX = (RightToLeftUI) ? (paintRect.Right - OutputImage.Width) + offset.X -
                    paintRect.X : offset.X;
            gOfResized.DrawImage(OutputImage, destX, offset.Y, OutputImage.Width, OutputImage.Height);
         }
         else
         {
            // The layout fill is invoked by reflection as a static method; an empty clipBounds is
            // replaced by paintRect in its arguments.
            _fillMethod.Invoke(null, new object[] { gOfResized, OutputImage, backColor, (System.Windows.Forms.ImageLayout)imageLayout, paintRect, (clipBounds.IsEmpty ? paintRect : clipBounds), offset, (RightToLeftUI ? RightToLeft.Yes : RightToLeft.No) });
         }

         if (!isLeftToRight && image != null)
         {
            OutputImage.Dispose();
         }
         if (resizingImage)
         {
            // The buffer is stretched into imgbounds on the real surface, then its graphics and
            // bitmap are disposed.
            graph.DrawImage(resizedImage, imgbounds);
            gOfResized.Dispose();
            resizedImage.Dispose();
         }

         if (!clipBounds.IsEmpty)
         {
            // The state is restored only when it was saved, since state stays null for an empty
            // clip.
            graph.Restore(state);
         }
      }

      /// <summary>
      /// Returns the pixel rectangle spanning the visible rows and columns and sets point to where
      /// the sheet's first cell would lie, for anchoring a background image. Both lists must be
      /// non-empty, because their first and last entries are read.
      /// </summary>
      internal static Rectangle ComputeRangeBounds(SheetView sheet, SegmentList rows,
            AxisBandList columns, float zoomx, float zoomy,
            bool isRightToLeft, out Rectangle spanBounds,
            out Point point, int startColumn, int startRow)
      {
         point = Point.Empty;
         var ptBounds = Point.Empty;
         var ptRight = Point.Empty;
         SheetSegment firstRow = rows[0];
         AxisBand firstColumn = columns[0];
         // Right-to-left takes the right edge from the first column's end; left-to-right takes the
         // left edge from its start.
         if (isRightToLeft)
         {
            ptRight.X = firstColumn.Start + firstColumn.Size;
         }
         else
         {
            ptBounds.X = firstColumn.Start;
         }
         ptBounds.Y = firstRow.Origin;

         // The zoomed widths of columns before the first visible one are summed with zoomy: widths
         // 50, 60 and 70 before column 3 at zoom 1 give 180, which moves point left by 180 in
         // left-to-right layout.
         if (!isRightToLeft || sheet.BackgroundImageLayout == default(SheetView.ImageLayout))
         {
            int num = 0;
            for (int i = firstColumn.Index - 1; i >= 0; i--)
            {
               num += (int)(sheet.GetColumnWidth(i) * zoomy);
            }

            if (!isRightToLeft)
            {
               point.X -= num;
            }
            else if (sheet.BackgroundImageLayout == default(SheetView.ImageLayout))
            {
               point.X += num;
            }
         }
         // Without axis optimization each preceding row's height is subtracted, and firstRow.Extra
         // is subtracted once per row as well; otherwise GetRangeSize gives the total in one call.
         if (!sheet.CanOptimizeRowAxis(sheet.RowAxisModel))
         {
            for (int i = firstRow.Index - 1; i >= 0; i--)
            {
               point.Y -= (int)(sheet.GetRowHeight(i) * zoomy) +
                  firstRow.Extra;
            }

         }
         else
         {
            point.Y -= sheet.GetRangeSize(0, firstRow.Index, zoomy, sheet.RowAxisModel, -1, -1, 0);
         }
         // The variables are reused for the last visible row and column to close the rectangle.
         firstRow = rows[rows.Count - 1];
         firstColumn = columns[columns.Count - 1];
         if (isRightToLeft)
         {
            ptBounds.X = firstColumn.Start;
            // Tiled right-to-left backgrounds shift point left by every column from the last
            // visible one to the end of the sheet.
            if (sheet.BackgroundImageLayout == SheetView.ImageLayout.Tile)
            {
               for (int count = sheet.ColumnCount, i = firstColumn.Index;
                  i < count; i++)
               {
                  point.X -= (int)(sheet.GetColumnWidth(i) * zoomy);
               }
            }
         }
         else
         {
            ptRight.X = firstColumn.Start + firstColumn.Size;
         }
         ptRight.Y = firstRow.Origin + firstRow.Size;
         // Adding the range origin turns the accumulated offsets into view coordinates.
         point.X += ptBounds.X;
         point.Y += ptBounds.Y;

         // With unequal zooms, spanBounds sums each size divided by zoomx / zoomy and rounds up;
         // the return value stays the unscaled rectangle. Example: row sizes 20 and 20 with zoomx
         // 2 and zoomy 1 give a height of 10 + 10.
         if (zoomx != zoomy)
         {
            spanBounds = new Rectangle(ptBounds.X, ptBounds.Y, 0, 0);
            float diff = zoomx / zoomy;

            for (int i = 0; i < rows.Count; i++)
            {
               spanBounds.Height += (int)Math.Ceiling((double)(rows[i].Size / diff));
            }


            for (int i = 0; i < columns.Count; i++)
            {
               spanBounds.Width += (int)Math.Ceiling((double)(columns[i].Size / diff));
            }
            return new Rectangle(ptBounds.X, ptBounds.Y, ptRight.X - ptBounds.X, ptRight.Y - ptBounds.Y);
         }

         // With equal zooms the span bounds and the return value are the same rectangle.
         spanBounds = new Rectangle(ptBounds.X, ptBounds.Y,
             ptRight.X - ptBounds.X, ptRight.Y - ptBounds.Y);
         return spanBounds;
      }

      /// <summary>
      /// Supplies a custom conditional-formatting icon from the control's container, looked up by
      /// name when the icon set index has one and by numeric index otherwise. It returns null when
      /// there is no spread control.
      /// </summary>
      private Icon GetCustomIcon(object sender, GetCustomIconEventArgs e)
      {
         Icon icon = null;
         if (this.spreadControl != null)
         {
            ConditionalFormattingIconSetIndex index = e.IconSetIndex;
            if (index.Name != null)
               return this.spreadControl.CustomIconContainer[index.Name];
            else
               return this.spreadControl.CustomIconContainer[index.Index];
         }

         return icon;
      }

      /// <summary>
      /// Paints the preview strip under a row and fills the parts of the view rectangle beside the
      /// columns with the gray area. Nothing is drawn when preview rows are hidden or there are no
      /// columns; the strip height is the row segment's Extra.
      /// </summary>
      private void PaintPreviewRow(SheetView sheet, Graphics g, bool isRightToLeft, SheetSegment ry2, AxisBandList columns, Rectangle rectangle, int actualBottom, bool isRightFrozen, int previewTop, int previewWidth)
      {
         if (sheet.PreviewRowInfo.Visible && columns.Count > 0)
         {
            //draw preview
            int rows = ry2.Extra;
            int top;
            int zw;
            // Left-to-right places the strip directly below the row; right-to-left uses the
            // previewTop passed in.
            if (isRightToLeft)
            {
               top = previewTop;
            }
            else
            {
               top = ry2.Origin + ry2.Size;
            }
            // Right-frozen layouts align the strip's right edge with the end of the first column.
            if (isRightFrozen)
            {
               zw = (columns[0].Start + columns[0].Size) - previewWidth;
            }
            else
            {
               zw = columns[0].Start;
            }
            this.PaintPreviewRow(g, sheet, new Rectangle(zw, top, previewWidth, rows), ry2.Index, actualBottom, false, false, false);
            // Beyond the last column the gray fill lies to its left when right-frozen and to its
            // right otherwise, and only when a gap remains inside the rectangle.
            AxisBand ck = columns[columns.Count - 1];
            if (isRightFrozen)
            {
               if (rectangle.X < ck.Start)
               {
                  this.PaintGrayArea(g, rectangle.X, top, ck.Start - rectangle.X, rows);
               }
            }
            else
            {
               int lft = ck.Start + ck.Size;
               if (lft < rectangle.Right)
               {
                  this.PaintGrayArea(g, lft, top, rectangle.Right - lft, rows);
               }
            }


            // The side before the first column is filled the same way, mirrored.
            ck = columns[0];
            if (isRightFrozen)
            {
               int left = ck.Start + ck.Size;
               if (left < rectangle.Right)
               {
                  this.PaintGrayArea(g, left, top, rectangle.Right - left, rows);
               }
            }
            else
            {
               if (rectangle.X < ck.Start)
               {
                  this.PaintGrayArea(g, rectangle.X, top, ck.Start - rectangle.X, rows);
               }
            }
         }
      }

      /// <summary>
      /// Paints the child views of the expanded row at position i, stacking them downward inside
      /// that row's cached height. It returns true when the row was expanded and overlapped
      /// actualBounds; parentLeft and parentTop are left at the last placement.
      /// </summary>
      private bool PaintChildViews(SheetView sheet, Graphics g,
        SegmentList cachRows, GridLayout rows, AxisBandList cachCols,
        Rectangle viewPort,
          bool isRightToLeft, int modelTopRow, int modelLeftColumn, Rectangle actualBounds, SheetSegment forColumn,
          int i, ref int parentLeft, ref int parentTop)
      {
         bool flag = false;

         // The layout-pending flag is forced on while children paint, and the saved value is
         // restored before returning.
         bool layoutPending = spreadControl.isLayoutPending;
         spreadControl.isLayoutPending = true;
         int frozenColumnCount = sheet.FrozenColumnCount;
         // Children are painted when both model indexes are non-negative, or when frozen columns
         // cover all cached columns and the left column is non-negative.
         if (0 <= modelTopRow && 0 <= modelLeftColumn || frozenColumnCount > 0 && frozenColumnCount >= cachCols.Count && modelLeftColumn >= 0)
         {
            if (sheet.ChildRelationCount > 0)
            {
               // The index of forColumn is used as the model row whose children are painted.
               int modelRow = forColumn.Index;
               SheetSegment forRow = null;
               if (cachRows != null && cachRows[i] != null)
               {
                  // The row segment's height includes forColumn.Extra, which is the area checked
                  // for overlap.
                  forRow = new SheetSegment(modelRow, cachRows[i].Origin, cachRows[i].Size + forColumn.Extra);
               }
               if (forRow != null && sheet.IsRowExpanded(modelRow) && i < cachRows.Count && forRow.OverlapsBody(actualBounds))
               {
                  flag = true;
                  if (!isRightToLeft)
                  {
                     // Left-to-right views scrolled to column 0 start children left of the
                     // viewport by rows.GetRowSize(-1).
                     if (modelLeftColumn == 0)
                     {
                        parentLeft = viewPort.X - rows.GetRowSize(-1);
                     }
                     else
                     {
                        parentLeft = viewPort.X;
                     }
                  }
                  else
                  {
                     parentLeft = viewPort.X;
                  }
                  // Children start at the row's top, and sumHeight is the row's cached size, which
                  // bounds the stack.
                  parentTop = cachRows[i].Origin;
                  int sumHeight = cachRows[i].Size;
                  int relationCount = sheet.ChildRelationCount;

                  for (int j = 0; j < relationCount; j++)
                  {
                     SheetView gridChild = sheet.GetChildView(modelRow, j);

                     if (gridChild != null && sheet.GetChildVisible(gridChild))
                     {
                        // The value from MeasureViewWidth is clipped so the child ends at the
                        // row's bottom: origin 100, sumHeight 60 and parentTop 130 cut a height of
                        // 50 down to 30.
                        int childHeight = MeasureViewWidth(gridChild);
                        if (parentTop + childHeight > cachRows[i].Origin + sumHeight)
                        {
                           childHeight = (cachRows[i].Origin + sumHeight) - parentTop;
                        }
                        // At column 0 the child's width also covers the rows.GetRowSize(-1) strip
                        // it was shifted into.
                        int tableRight = viewPort.Width;

                        if (modelLeftColumn == 0)
                        {
                           tableRight += rows.GetRowSize(-1);
                        }

                        SpreadView childView = CreateChildView(sheet, modelTopRow, modelLeftColumn, forColumn.Index, j, parentLeft, parentTop, tableRight, childHeight);

                        // Each child paints under its own clip, and the saved state is restored
                        // afterwards.
                        var tmpState = g.Save();
                        if (GetRootWorkbook().forceOverflowClip)
                        {
                           // With forceOverflowClip, a current clip that has height is intersected
                           // vertically with the child bounds; a zero-height clip uses the child
                           // bounds alone.
                           Rectangle clipBounds = Rectangle.Round(g.ClipBounds);
                           if (clipBounds.Height == 0)
                           {
                              g.SetClip(childView.Bounds);
                           }
                           else
                           {
                              int clipTop = System.Math.Max(childView.Bounds.Top, clipBounds.Top);
                              int clipBottom = System.Math.Min(childView.Bounds.Bottom, clipBounds.Bottom);
                              g.SetClip(new Rectangle(childView.Bounds.Left, clipTop, childView.Bounds.Width, clipBottom - clipTop));
                           }
                        }
                        else
                        {
                           g.SetClip(childView.Bounds);
                        }
                        childView.PaintHeaderBand(g);
                        g.Restore(tmpState);
                        // The next visible child is placed right below this one.
                        parentTop += childHeight;
                     }

                     // The loop stops once the row's height is filled, checked after every
                     // relation, including hidden ones.
                     if (parentTop >= cachRows[i].Origin + sumHeight)
                     {
                        break;
                     }
                  }
               }
            }
         }

         spreadControl.isLayoutPending = layoutPending;
         return flag;
      }
   }
}
