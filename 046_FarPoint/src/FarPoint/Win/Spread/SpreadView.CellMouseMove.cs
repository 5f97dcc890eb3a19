/*
 * Handles mouse movement over one viewport pane of the spreadsheet view, deciding the cursor shape
 * and which tips, comment popups, note popups and range highlights appear for the point under the
 * mouse. HandleMouseMove first dismisses tips and popups tied to another pane, then offers the
 * move to hosted controls, the data validation note, table interaction, cell notes and drawings,
 * returning early when one of them claims it. For a hit cell it picks a cursor through a priority
 * chain (drag-fill handle, table resize handle, selection edge, buttons, table select areas, then
 * note indicators, hyperlinks, error icons, renderer and editor reserved areas), then updates
 * formula reference hover, chart data range hover and validation icon tips. Fields such as
 * hoverRowIndex, activeCommentRow, lastSelectedIndex, hyperlinkMode, IsTipShown and IsTipLocked
 * carry state from one move to the next, so each call depends on what the previous call left
 * behind.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region Methods

        /// <summary>
        /// rowPane and columnPane identify the pane under the mouse, and e carries the position in
        /// control coordinates. Every path returns false except the one where table interaction
        /// handles the move, so false does not mean nothing happened: cursor, tip and popup state
        /// change on most paths.
        /// </summary>
        internal bool HandleMouseMove(int rowPane, int columnPane, MouseEventArgs e)
        {
            SheetView sheetView = GetSheetView();
            // Without a sheet view there is nothing to hit-test, so the move is ignored before any
            // tip or popup state is touched.
            if (sheetView == null)
            {
                return false;
            }
            // hoverRowIndex and hoverColumnIndex hold the panes recorded when a text tip was last
            // shown. Moving into a different pane hides an unlocked tip; a locked tip, such as an
            // error icon or validation tip, is left for its own checks further down to release.
            if (hoverRowIndex != rowPane || hoverColumnIndex != columnPane)
            {
                if (toolTip.Visible && !IsTipLocked)
                {
                    HideTextTip();
                }
            }
            // When the popup's viewRow or viewColumn no longer matches the current panes, a
            // visible popup is scheduled to hide rather than closed at once. The secondary popup
            // below gets the same treatment.
            if (commentPopup != null)
            {
                if (commentPopup.viewRow != rowPane || commentPopup.viewColumn != columnPane)
                {
                    if (commentPopup.Visible)
                    {
                        commentPopup.ScheduleHide();
                    }
                }
            }
            if (secondaryCommentPopup != null)
            {
                if (secondaryCommentPopup.viewRow != rowPane || secondaryCommentPopup.viewColumn != columnPane)
                {
                    if (secondaryCommentPopup.Visible)
                    {
                        secondaryCommentPopup.ScheduleHide();
                    }
                }
            }
            // Over the suggestion button of the active editor overlay the cursor becomes an arrow
            // and a titled tooltip is shown. mouseToolTipShown keeps the tip from being rebuilt on
            // every move while the mouse stays on the button, and returning here skips all cell
            // hit testing.
            if (IsDropDownAvailable(sheetView) && IsPointInSuggestionButton(e.Location, rowPane, columnPane))
            {
                if (!mouseToolTipShown)
                {
                    spreadControl.Cursor = Cursors.Arrow;
                    Rectangle buttonBounds = ActiveEditorOverlay.Bounds2;
                    Invalidate(buttonBounds);
                    // The tip sits 2 pixels right of the button and 2 pixels below its top; for
                    // button bounds (100, 50, 16, 16) the location is (118, 52).
                    Point tipLocation = new Point(buttonBounds.Right + 2, buttonBounds.Top + 2);
                    ShowToolTip(rowPane, columnPane, ActiveEditorOverlay.RowIndex, ActiveEditorOverlay.ColumnIndex,
                        SpreadResources.ResourceStrings2.GetString("SpreadCardViewButton.ToolTipTitle"),
                        SpreadResources.ResourceStrings2.GetString("SpreadCardViewButton.ToolTip"), tipLocation, -1, null);
                    mouseToolTipShown = true;
                }
                return false;
            }
            else if (mouseToolTipShown)
            {
                // After leaving the button the flag is cleared, the button area repainted, and
                // ShowToolTip is called with null title and text and an empty location, the same
                // call used for a hovered cell near the end of the cell path. This happens only
                // while the overlay still exists and has fields.
                if (ActiveEditorOverlay != null && ActiveEditorOverlay.HasFields)
                {
                    mouseToolTipShown = false;
                    Invalidate(ActiveEditorOverlay.Bounds2);
                    ShowToolTip(rowPane, columnPane, ActiveEditorOverlay.RowIndex, ActiveEditorOverlay.ColumnIndex, null, null, Point.Empty, 200, null);
                }
            }
            if (sheetView.ControlContainer != null)
            {
                // The viewport state is set for this pane before the hosted control container sees
                // the move. If a hosted control sets MouseProcessingSkipped, the chart data
                // indicator hover is cleared and nothing else runs.
                SetViewportState(sheetView, rowPane, columnPane);
                sheetView.ControlContainer.DoMouseMove(this.spreadControl, e);
                if (this.spreadControl.MouseProcessingSkipped)
                {
                    SetChartDataIndicatorHover(ChartDataIndicatorHoveringType.None, -1);
                    return false;
                }
            }

            // overNote becomes true when the point lies on a note object; later it blocks
            // hyperlink tips, renderer reserved objects, and formula and chart range hover.
            bool overNote = false;
            if (sheetView.dataValidationNote != null)
            {
                // The data validation note sees every move but, unlike the containers around it,
                // cannot stop further processing.
                sheetView.dataValidationNote.DoMouseMove(this.spreadControl, e);
            }
            // Table interaction runs only when no other interaction is pending; if it handles the
            // move this is the sole place the method returns true.
            if (!HasPendingInteraction(false) && spreadControl.TableInteraction.ProcessMouseMove(this, rowPane, columnPane, sheetView.Worksheet, e))
            {
                return true;
            }
            if (sheetView.NotesContainer != null)
            {
                // The notes container receives this pane's geometry (offsets, visible row and
                // column range, scroll offsets) before DoMouseMove, so its hit testing works in
                // this pane. The values are rewritten on each move because the pane can change
                // between calls.
                sheetView.NotesContainer.XOffset = GetViewportX(columnPane);
                sheetView.NotesContainer.YOffset = GetViewportY(rowPane);
                sheetView.NotesContainer.RowPane = rowPane;
                sheetView.NotesContainer.ColumnPane = columnPane;
                sheetView.NotesContainer.LeftColumn = GetViewportLeftColumn(columnPane);
                sheetView.NotesContainer.TopRow = GetViewportTopRow(rowPane);
                sheetView.NotesContainer.RightColumn = GetViewportRightColumn(columnPane);
                sheetView.NotesContainer.BottomRow = GetViewportBottomRow(rowPane);
                sheetView.NotesContainer.LeftOffset = GetViewportLeftOffset(columnPane);
                sheetView.NotesContainer.TopOffset = GetViewportTopOffset(rowPane);

                sheetView.NotesContainer.DoMouseMove(this.spreadControl, e);
                // When a note claims the move, the chart hover is cleared and a visible text tip
                // is hidden if a windowless object is active, then processing stops.
                if (this.spreadControl.MouseProcessingSkipped)
                {
                    SetChartDataIndicatorHover(ChartDataIndicatorHoveringType.None, -1);
                    if (this.spreadControl.ActiveWindowlessObject != null && toolTip.Visible)
                    {
                        HideTextTip();
                    }
                    return false;
                }

                // A non-null child at the mouse point means the cursor is over a note; the move
                // still continues to cell handling.
                if (sheetView.NotesContainer.ChildContains(new Point(e.X, e.Y), true) != null)
                {
                    overNote = true;
                }
            }
            // Drawings get the next chance; if they consume the move, cell hit testing is skipped.
            if (ProcessDrawingMouseMove(sheetView, rowPane, columnPane, e))
            {
                return false;
            }

            // legacyStyleFormat is true when the Style flag of LegacyBehaviors is clear; it is
            // only used as the second argument to CellPainter.IsLocked.
            bool legacyStyleFormat = (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0;

            // TryHitTestCell yields the view row and column, the cell rectangle, the row band, the
            // column segment and any span information for the point. When it fails the mouse is
            // outside cells and the final else branch sets the gray-area cursor instead.
            if (TryHitTestCell(out var row,
                    out var column,
                    out var cellX,
                    out var cellY,
                    out var cellWidth,
                    out var cellHeight,
                    out var rowBand,
                    out var columnSegment,
                    out var spanInfo))
            {
                // Model indexes are used for data lookups (comments, values, validation, notes),
                // while view indexes are used for painting and popups. For a span with Mode 0 the
                // view column is taken from spanInfo.Row instead of the hit column.
                var modelRow = sheetView.GetModelRowFromViewRow(row);
                var viewColumn = spanInfo != null && spanInfo.Mode == 0 ? spanInfo.Row : column;
                var modelColumn = sheetView.GetModelColumnFromViewColumn(viewColumn);
                // sheet holds the workbook object, not a worksheet; comments are read from its
                // ActiveSheet cells.
                var sheet = sheetView.Worksheet.WorkbookImpl;

                GrapeCity.Spreadsheet.ICommentThreaded threadedComment = null;
                // Comment lookup only happens when the data model does not implement
                // IGroupSupport, this view has no parentView2, the enhanced shape engine is on and
                // no cell selection is in progress; otherwise threadedComment stays null and
                // HoverComment is not updated.
                if (!(sheetView.DataModel is IGroupSupport) && parentView2 == null &&
                    spreadControl.Features.EnhancedShapeEngine &&
                    !cellSelecting)
                {
                    // HoverComment is set to the model cell's comment, or null when the cell has
                    // none or its comment is not of that type, because of the as-cast.
                    sheet.HoverComment =
                        sheet.ActiveSheet.Cells[modelRow, modelColumn].Comment as GrapeCity.Spreadsheet.Comment;

                    // A threaded comment is accepted only when it is a CommentBase not marked as
                    // legacy; this lookup indexes the cells with the view row and column.
                    if (sheet.ActiveSheet.Cells[row, column].CommentThreaded is GrapeCity.Spreadsheet.CommentBase
                            commentBase &&
                        !commentBase.IsLegacyComment())
                    {
                        // threadedComment drives both popup branches below; it stays null for
                        // cells with only a legacy comment.
                        threadedComment = (GrapeCity.Spreadsheet.ICommentThreaded)commentBase;
                    }
                }
                // The popup is captured before ShowCommentPopup may replace it, so the check after
                // the index update can still hide the old popup.
                var previousPopup = commentPopup;
                // Since && binds tighter than ||, this is true when a comment row is recorded and
                // the row changed, or a comment column is recorded and the column changed. Moving
                // from (3, 5) to (3, 6) gives true; with both recorded values at -1 it is false
                // and the threaded comment branch runs instead.
                if (activeCommentRow != -1 && row != activeCommentRow || activeCommentColumn != -1 && column != activeCommentColumn)
                {
                    // Both the previous and the new cell are repainted so comment-related drawing
                    // follows the mouse.
                    InvalidateCells(activeCommentRow, activeCommentColumn, 1, 1);
                    InvalidateCells(row, column, 1, 1);
                    // A popup is wanted for a cell with a threaded comment, or for the cell
                    // currently being commented on, matched by worksheet and view row and column.
                    if (threadedComment != null ||
                        (!_commentingCell.IsEmpty &&
                        _commentingCell.Worksheet == sheetView.Worksheet &&
                        _commentingCell.Range.Row == row &&
                        _commentingCell.Range.Column == column))
                    {
                        // A new popup is requested only when none exists, when the current one is
                        // hidden and not already pending for the commenting cell, or when it
                        // auto-hides. This keeps a popup that is about to appear for the
                        // commenting cell from being recreated.
                        if ((commentPopup == null || ((!commentPopup.Visible &&
                            (!((CellPopupForm)commentPopup).IsPendingShow ||
                            _commentingCell.IsEmpty ||
                            commentPopup.Row != _commentingCell.Range.Row ||
                            commentPopup.Column != _commentingCell.Range.Column) ||
                            commentPopup.AutoHide))))
                        {
                            ShowCommentPopup(rowPane, columnPane, row, column, threadedComment, false, false, true, false);
                        }
                    }
                    else
                    {
                        // On a cell without a comment, auto-hiding popups are scheduled to hide
                        // unless the mouse is inside them; Control.MousePosition is in screen
                        // coordinates and is converted to each popup's client space first.
                        if ((commentPopup != null && commentPopup.AutoHide))
                        {
                            if (!commentPopup.ClientRectangle.Contains(commentPopup.PointToClient(Control.MousePosition)))
                            {
                                commentPopup.ScheduleHide();
                            }
                        }
                        if (secondaryCommentPopup != null && secondaryCommentPopup.AutoHide)
                        {
                            if (!secondaryCommentPopup.ClientRectangle.Contains(secondaryCommentPopup.PointToClient(Control.MousePosition)))
                            {
                                secondaryCommentPopup.ScheduleHide();
                            }
                        }
                        // Locked note and validation tips are hidden when the mouse reaches a cell
                        // without a comment, and both flags are reset whether or not a tip was
                        // visible, so the next cell can show its own tip.
                        if (IsTipShown && toolTip.Visible && IsTipLocked)
                        {
                            HideTextTip();
                        }
                        IsTipShown = false;
                        if (this.validationTipShown && toolTip.Visible && IsTipLocked)
                        {
                            HideTextTip();
                        }
                        this.validationTipShown = false;
                        // A notes container holding objects is refreshed after leaving the
                        // previous cell.
                        if (sheetView.NotesContainer != null && sheetView.NotesContainer.ContainedObjects.Count > 0)
                        {
                            sheetView.NotesContainer.Update();
                        }
                    }
                }
                else if (threadedComment != null)
                {
                    // Staying on the same cell only shows a threaded comment popup when a recorded
                    // index is still negative while the current one is not, which is the first
                    // hover after the indexes were reset. This branch also refuses to replace a
                    // popup flagged keepOpen.
                    if ((activeCommentRow < 0 && row >= 0 || activeCommentColumn < 0 && column >= 0))
                    {
                        if ((commentPopup == null ||
                            ((!commentPopup.Visible &&
                            !commentPopup.keepOpen &&
                            (!((CellPopupForm)commentPopup).IsPendingShow ||
                            _commentingCell.IsEmpty ||
                            commentPopup.Row != _commentingCell.Range.Row ||
                            commentPopup.Column != _commentingCell.Range.Column)) || commentPopup.AutoHide)))
                        {
                            ShowCommentPopup(rowPane, columnPane, row, column, threadedComment, false, false, true, false);
                        }
                    }
                }
                // The indexes are recorded after the comparisons above, so the next move compares
                // against this cell.
                activeCommentRow = row;
                activeCommentColumn = column;

                if (previousPopup != null && !previousPopup.Visible)
                {
                    // Because && binds tighter than ||, a hidden previous popup is eligible when
                    // it auto-hides, or when it is not kept open and belongs to the commenting
                    // cell.
                    if (previousPopup.AutoHide ||
                    !previousPopup.keepOpen &&
                    !_commentingCell.IsEmpty &&
                    previousPopup.Row == _commentingCell.Range.Row && previousPopup.Column == _commentingCell.Range.Column)
                    {
                        // It is scheduled to hide only when it belongs to a cell other than the
                        // one now under the mouse.
                        if (previousPopup.Row != row || previousPopup.Column != column)
                        {
                            previousPopup.ScheduleHide();
                        }
                    }
                }
                // The style format of the view cell feeds the extend data, the appearance, the
                // cell type, borders and lock state used through the rest of the method.
                var styleFormat = sheetView.GetStyleFormat(row, column);
                var extendData = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref styleFormat) as StyleExtendData;
                var appearance = CreateCellAppearance(ref styleFormat);
                // While a modeless form is showing, the table lookup and the button hit test are
                // skipped, so table stays null and the table-related cursor branches cannot match.
                var noModelessForm = !this.IsModelessFormShowing;

                var table = noModelessForm ? sheetView.GetTable(row, column) : null;

                CellHitResult hitResult = null;

                var worksheet = sheetView.Worksheet;

                // The cursor is chosen by the first matching branch of this chain. The drag-fill
                // handle comes first and needs drag fill allowed, no active table interaction, a
                // selectable cell and a sheet that is not read-only.
                if (this.allowDragFillInternal &&
                    !this.spreadControl.TableInteraction.IsActive &&
                    CanSelectRange(sheetView, row, column, row, column) &&
                    IsDragFillIndicatorHit(rowPane, columnPane, e.X, e.Y) &&
                    sheetView.OperationModeInternal != OperationMode.ReadOnly)
                {
                    // With DragFillMode at ControlSeries or above and Control held, the fill
                    // cursor is used; otherwise the normal one. A custom cursor, when set, wins
                    // over the holder's default.
                    if (this.dragFillMode >= DragFillMode.ControlSeries && (Control.ModifierKeys & Keys.Control) != 0)
                    {
                        this.spreadControl.Cursor = FillCursor != null ? FillCursor : DragFillCursorHolder.Cursor;
                    }
                    else
                    {
                        this.spreadControl.Cursor = NormalCursor != null ? NormalCursor : DefaultCursorHolder.Cursor;
                    }
                    // A visible text tip is hidden so it does not sit over the fill handle.
                    if (this.toolTip.Visible)
                    {
                        HideTextTip();
                    }
                }
                else if (noModelessForm &&
                    (hitResult = GetButtonHitInfo(table, row, column, cellX, cellY, cellWidth, cellHeight, e.Location)) != null &&
                    ((worksheet.WorkbookImpl.LegacyBehaviorsValue & LegacyBehaviors.Protect) == 0 ||
                        IsSheetUnlockedFor(worksheet, GrapeCity.Spreadsheet.WorksheetLocks.InsertRows)) &&
                    !IsWorking &&
                    hitResult.InResizeHandle &&
                    !this.EditModePermanentInternal &&
                    sheetView.OperationModeInternal != OperationMode.ReadOnly)
                {
                    // Reached when the button hit falls in a table's resize handle and protection
                    // permits it: either the Protect legacy flag is clear or the sheet is unlocked
                    // for inserting rows. hitResult is assigned inside that condition, so later
                    // branches can use it even when this one fails; it remains null when a
                    // modeless form is showing. A bound table only resizes horizontally; otherwise
                    // the diagonal cursor is mirrored for right-to-left layout.
                    if (table.BoundTable.IsBinding())
                    {
                        this.spreadControl.Cursor = Cursors.SizeWE;
                    }
                    else
                    {
                        this.spreadControl.Cursor = this.spreadControl.RightToLeft == RightToLeft.Yes ? Cursors.SizeNESW : Cursors.SizeNWSE;
                    }
                }
                else if (!this.IsModelessFormShowing &&
                    AllowDragDropInternal &&
                    !this.spreadControl.TableInteraction.IsActive &&
                    CanSelectRange(sheetView, row, column, row, column) &&
                    sheetView.OperationModeInternal != OperationMode.ReadOnly &&
                    IsSelectionEdgeHit(e.X, e.Y, row, column, cellX, cellY, cellWidth, cellHeight))
                {
                    // Reached when the mouse is on the selection edge and drag-drop is allowed,
                    // which gives the drag cursor; a custom override cursor wins over the
                    // provider's cursor.
                    this.spreadControl.Cursor = dragOverrideCursor != null ? dragOverrideCursor : dragCursorProvider.Cursor;
                    if (this.toolTip.Visible)
                    {
                        HideTextTip();
                    }
                }
                else if (noModelessForm && sheetView.OperationModeInternal != OperationMode.ReadOnly &&
                    !this.IsWorking &&
                    this.ActiveButton.Area2.Contains(e.X, e.Y))
                {
                    // The active button's area gets a plain arrow so it does not show a cell
                    // cursor.
                    this.spreadControl.Cursor = Cursors.Arrow;
                }
                else if (sheetView.OperationModeInternal != OperationMode.ReadOnly &&
                    !this.IsWorking &&
                    this.publicStateByCellKey.ContainsKey(new CellBounds(rowPane, columnPane, rowBand.Origin, columnSegment.Index)) &&
                    this.publicStateByCellKey[new CellBounds(rowPane, columnPane, rowBand.Origin, columnSegment.Index)].Area2.Contains(e.Location))
                {
                    // publicStateByCellKey is keyed by pane pair, row band origin and column
                    // segment index; when the entry's area contains the point the hand cursor is
                    // shown.
                    this.spreadControl.Cursor = Cursors.Hand;
                }
                else if (hitResult != null && !hitResult.IsEmpty)
                {
                    // Table select areas from hitResult are checked in the order table, row,
                    // column; when the cell cannot be selected the cursor is left as it was.
                    if (CanSelectRange(sheetView, row, column, row, column))
                    {
                        if (hitResult.InTableSelectArea)
                        {
                            this.spreadControl.Cursor = this.spreadControl.RightToLeft == RightToLeft.Yes ? spreadCursorSelectAllRTL.Cursor : spreadCursorSelectAll?.Cursor;
                        }
                        else if (hitResult.InRowSelectArea)
                        {
                            this.spreadControl.Cursor = this.spreadControl.RightToLeft == RightToLeft.Yes ? spreadCursorRowRTL.Cursor : spreadCursorRow.Cursor;
                        }
                        else if (hitResult.InColumnSelectArea)
                        {
                            this.spreadControl.Cursor = spreadCursorColumn?.Cursor;
                        }
                        else
                        {
                            this.spreadControl.Cursor = spreadCursorDefault.Cursor;
                        }
                    }
                }
                else if (noModelessForm &&
                        sheetView.OperationModeInternal != OperationMode.ReadOnly &&
                        !IsWorking &&
                        this.HoverButton.Area2.Contains(e.X, e.Y))
                {
                    // The hover button's area also gets a plain arrow.
                    this.spreadControl.Cursor = Cursors.Arrow;
                }
                else
                {
                    // The general cell path starts from the cell rectangle. In virtual row mode it
                    // is clipped to the pane viewport so indicators and icons are placed in the
                    // visible part: a cell (0, 90, 100, 30) in a viewport (0, 0, 200, 100) leaves
                    // the area (0, 90, 100, 10).
                    var areaX = cellX;
                    var areaY = cellY;
                    var areaWidth = cellWidth;
                    var areaHeight = cellHeight;

                    Rectangle viewportRect = new Rectangle();
                    if (this.isVirtualRowMode)
                    {
                        viewportRect.X = GetViewportX(columnPane);
                        viewportRect.Width = GetViewportWidth(columnPane, true);
                        viewportRect.Y = GetViewportY(rowPane);
                        viewportRect.Height = GetViewportHeight(rowPane, true);
                        var clipped = new Rectangle(cellX, cellY, cellWidth, cellHeight);
                        clipped.Intersect(viewportRect);
                        areaX = clipped.X;
                        areaY = clipped.Y;
                        areaWidth = clipped.Width;
                        areaHeight = clipped.Height;
                    }
                    // noteText and cellText are read once and drive the note indicator, the error
                    // icon tip and the sticky note below.
                    string noteText = sheetView.GetNote(row, column);
                    string cellText = GetViewCellText(sheetView, row, column);
                    bool noteHit = false;

                    var noteStyle = extendData != null ? extendData.NoteStyle : NoteStyle.PopupNote;
                    // Because && binds tighter than ||, the indicator is tested when either a
                    // popup-style note is present, the indicator is visible and this cell is not
                    // being edited in this pane, or suppressNoteText is false and cellText is not
                    // empty.
                    if ((!EditMode ||
                        GetActiveRowPaneIndex() != rowPane ||
                        GetActiveColumnPaneIndex() != columnPane ||
                        editRow != row ||
                        editColumn != column) &&
                        this.CellNoteIndicatorVisible
                        && !string.IsNullOrEmpty(noteText) && (noteStyle == NoteStyle.PopupNote ||
                            noteStyle == NoteStyle.PopupStickyNote) ||
                        !suppressNoteText && !string.IsNullOrEmpty(cellText))
                    {
                        // The indicator size comes from the extend data when present, otherwise
                        // from the cell; a null cell leaves it empty, giving a zero-sized
                        // indicator.
                        Cell cell = sheetView.Cells[row, column];
                        Size indicatorSize = Size.Empty;
                        if (cell != null)
                        {
                            if (extendData != null)
                            {
                                indicatorSize = extendData.NoteIndicatorSize;
                            }
                            else
                            {
                                indicatorSize = cell.NoteIndicatorSize;
                            }
                            // The size is grown by one pixel each way before use, so a 6x6
                            // indicator becomes 7x7.
                            indicatorSize.Width++;
                            indicatorSize.Height++;
                        }
                        // The size is clamped to the area and then scaled; a 7x7 indicator in a
                        // 100x30 area at ScaleDimensionX 2 becomes 14x14.
                        var indicatorWidth = Math.Min(indicatorSize.Width, areaWidth);
                        var indicatorHeight = Math.Min(indicatorSize.Height, areaHeight);
                        indicatorWidth = DoubleMath.CeilingRounded(indicatorWidth * this.ScaleDimensionX);
                        indicatorHeight = DoubleMath.CeilingRounded(indicatorHeight * this.ScaleDimensionX);
                        // The position falls back from extend data to the cell and finally to
                        // TopRight.
                        NoteIndicatorPosition indicatorPosition = extendData != null ? extendData.NoteIndicatorPosition :
                            cell != null ? cell.NoteIndicatorPosition : NoteIndicatorPosition.TopRight;
                        // The returned pair holds x and y offsets added to the indicator rectangle
                        // for this pane, span and position.
                        var indicatorOffset = GetNoteIndicatorPointsInViewport(rowBand, columnSegment, spanInfo, indicatorPosition, indicatorWidth, indicatorHeight, true, rowPane, columnPane);
                        // In left-to-right layout the indicator hugs the right edge: area x 0,
                        // width 100 and indicator 14 with zero offsets gives x 86. Right-to-left
                        // layout puts it at the left edge instead.
                        Rectangle indicatorRect = new Rectangle(areaX + areaWidth - indicatorWidth + indicatorOffset[0], areaY + indicatorOffset[1], indicatorWidth, indicatorHeight);
                        if (!this.IsLeftToRight())
                        {
                            indicatorRect = new Rectangle(areaX + indicatorOffset[0], areaY + indicatorOffset[1], indicatorWidth, indicatorHeight);
                        }
                        // On an indicator hit the cursor becomes an arrow and one of three tips is
                        // chosen: a tip for cellText, a sticky note, or a popup tip for the note
                        // text.
                        if (IsNoteIndicatorHit(indicatorRect, indicatorPosition, new Point(e.X, e.Y)))
                        {
                            noteHit = true;
                            this.spreadControl.Cursor = Cursors.Arrow;
                            if (!suppressNoteText && !string.IsNullOrEmpty(cellText))
                            {
                                // A new tip is requested only when none is visible; RequestTextTip
                                // lets handlers change or cancel it, and it is shown only when
                                // ShowTip is set and the text is not empty.
                                if (!toolTip.Visible)
                                {
                                    TextTipFetchEventArgs errorTipArgs = new TextTipFetchEventArgs(this,
                                        cellText, row, column, false, F9KeyCode, true, false, false, false, true);
                                    spreadControl.RequestTextTip(errorTipArgs);
                                    if (errorTipArgs.ShowTip && errorTipArgs.TipText != null && errorTipArgs.TipText.Length > 0)
                                    {
                                        // The panes are recorded so that moving to another pane
                                        // hides this tip at the top of the next call.
                                        this.hoverRowIndex = rowPane;
                                        this.hoverColumnIndex = columnPane;
                                        // The tip is placed to the right of the cell, 10 pixels
                                        // below its top, shifted by RowSelectorImageDisabled and
                                        // the indicator offset; in right-to-left layout it is
                                        // placed left of the cell, moved further left by the tip
                                        // width. The point is then converted to screen
                                        // coordinates.
                                        Point tipLocation = new Point(areaX + areaWidth
                                            + RowSelectorImageDisabled + indicatorOffset[0], areaY + 10 + indicatorOffset[1]);

                                        if (!this.IsLeftToRight())
                                        {
                                            tipLocation = new Point(areaX - RowSelectorImageDisabled - errorTipArgs.TipWidth + indicatorOffset[0], areaY + 10 + indicatorOffset[1]);
                                        }
                                        tipLocation = this.spreadControl.PointToScreen(tipLocation);
                                        ShowTextTipAt(tipLocation, true, errorTipArgs.TipText,
                                            false, errorTipArgs.TipWidth, true, true, row, column);
                                        this.IsTipShown = true;
                                    }
                                }
                            }
                            else if (noteStyle == NoteStyle.PopupStickyNote)
                            {
                                // A sticky note reuses the CellNote already at the model cell or
                                // creates and adds one, and replaces activeCellNote after clearing
                                // the previous note.
                                if (!string.IsNullOrEmpty(noteText) && sheetView.NotesContainer != null)
                                {
                                    CellNote note = sheetView.NotesContainer.FindNoteAt(modelRow, modelColumn);
                                    if (note == null)
                                    {
                                        note = sheetView.CreateCellNote(modelRow, modelColumn, row, column, noteText);
                                        sheetView.NotesContainer.AddNote(note);
                                    }
                                    if (note != this.activeCellNote)
                                    {
                                        ClearActiveCellNote();
                                        this.activeCellNote = note;
                                    }
                                }
                                // The note width is converted back to unscaled pixels with
                                // rounding: width 150 at scale 1.5 gives (int)(100 + 0.5) = 100.
                                TextTipFetchEventArgs stickyArgs = new TextTipFetchEventArgs(this,
                                    this.activeCellNote.Comment,
                                    row, column,
                                    true, (int)(this.activeCellNote.Width / sheetView.ScaleDimensionX + 0.5),
                                    true, false, false, false, true);
                                spreadControl.RequestTextTip(stickyArgs);
                                // When the request is approved, the note displays the returned
                                // text and becomes visible, and IsTipShown keeps the cleanup at
                                // the end from hiding it.
                                if (stickyArgs.ShowTip && stickyArgs.TipText != null && stickyArgs.TipText.Length > 0)
                                {
                                    this.activeCellNote.DisplayText = stickyArgs.TipText;
                                    this.activeCellNote.Visible = true;
                                    this.IsTipShown = true;

                                    // The other views of the sheet are repainted so the note
                                    // appears in them as well; the loop covers every view in
                                    // SpreadViews except the last one.
                                    if (sheetView.SpreadViews.Count > 1)
                                    {
                                        for (int i = 0; i < sheetView.SpreadViews.Count - 1; i++)
                                        {
                                            ((SpreadView)(sheetView.SpreadViews[i])).spreadControl.Invalidate();
                                        }
                                    }
                                }
                            }
                            else if (!toolTip.Visible)
                            {
                                // The plain popup note uses the same request, placement and screen
                                // conversion as the cellText tip, but with the note text.
                                TextTipFetchEventArgs noteArgs = new TextTipFetchEventArgs(this,
                                noteText, row, column, false, F9KeyCode, true, false, false, false, true);
                                spreadControl.RequestTextTip(noteArgs);
                                if (noteArgs.ShowTip && noteArgs.TipText != null && noteArgs.TipText.Length > 0)
                                {
                                    this.hoverRowIndex = rowPane;
                                    this.hoverColumnIndex = columnPane;
                                    Point noteTipLocation = new Point(areaX + areaWidth +
                                        RowSelectorImageDisabled + indicatorOffset[0],
                                        areaY + 10 + indicatorOffset[1]);
                                    if (!this.IsLeftToRight())
                                    {
                                        noteTipLocation = new Point(areaX - RowSelectorImageDisabled -
                                        noteArgs.TipWidth + indicatorOffset[0], areaY + 10 + indicatorOffset[1]);
                                    }
                                    noteTipLocation = this.spreadControl.PointToScreen(noteTipLocation);
                                    ShowTextTipAt(noteTipLocation, true, noteArgs.TipText, false,
                                        noteArgs.TipWidth, true, true, row, column);
                                    this.IsTipShown = true;
                                }
                            }
                        }
                        else
                        {
                            // With no indicator hit, IsTipShown is cleared so later steps may hide
                            // tips and the sticky note cleanup at the end can run.
                            this.IsTipShown = false;
                        }
                    }
                    // When suppressNoteText is set, cellText is shown from an error icon instead
                    // of the note indicator. The cell type supplies the icon bounds through
                    // IErrorIconSupport, measured with a temporary Graphics that is disposed right
                    // away; otherwise a default icon rectangle is built.
                    if (suppressNoteText && !string.IsNullOrEmpty(cellText))
                    {
                        IErrorIconSupport errorIconSupport = CellPainter.GetCellType(ref styleFormat) as IErrorIconSupport;
                        Rectangle errorIconBounds = Rectangle.Empty;
                        if (errorIconSupport != null)
                        {
                            var g = this.spreadControl.CreateGraphics();
                            errorIconBounds = errorIconSupport.GetErrorIconBound(g,
                                appearance, new Rectangle(areaX, areaY, areaWidth, areaHeight), this.ScaleDimensionX);
                            if (g != null)
                            {
                                g.Dispose();
                            }
                        }
                        else
                        {
                            errorIconBounds = CreateErrorIconRectangle(areaX, areaY, areaWidth, areaHeight, this.ScaleDimensionX);
                        }
                        if (!string.IsNullOrEmpty(cellText))
                        {
                            // The tip anchors at the icon's right edge, halfway down: bounds (80,
                            // 10, 16, 16) give (96, 18) before conversion to screen coordinates.
                            Point errorTipLocation = new Point(errorIconBounds.Right, errorIconBounds.Top + errorIconBounds.Height / 2);
                            errorTipLocation = this.spreadControl.PointToScreen(errorTipLocation);
                            // A locked tip is released once the mouse leaves the icon, so the next
                            // check can show a new one.
                            if (IsTipLocked && !errorIconBounds.Contains(new Point(e.X, e.Y)))
                            {
                                HideTextTip();
                                IsTipLocked = false;
                            }
                            // Entering the icon shows the tip and locks it, so the pane check at
                            // the top of later calls leaves it alone.
                            if (!IsTipLocked && errorIconBounds.Contains(new Point(e.X, e.Y)))
                            {
                                TextTipFetchEventArgs errorArgs = new TextTipFetchEventArgs(this,
                                    cellText, row, column, false, F9KeyCode, true, false, false, false, true);
                                spreadControl.RequestTextTip(errorArgs);
                                if (errorArgs.ShowTip && !string.IsNullOrEmpty(errorArgs.TipText))
                                {
                                    // hoverColumnIndex is set to HeaderRegionMarker rather than
                                    // the column pane.
                                    hoverRowIndex = rowPane;
                                    hoverColumnIndex = HeaderRegionMarker;
                                    toolTip.Text = errorArgs.TipText;
                                    ShowTextTip(errorTipLocation, true, errorArgs.TipText,
                                        F9KeyCode == errorArgs.TipWidth,
                                        errorArgs.TipWidth, errorArgs.WrapText, true);
                                    IsTipLocked = true;
                                }
                            }
                        }
                    }
                    bool tipTargetSet = false;
                    // The model value is passed to the hyperlink display text and to the
                    // reserved-object checks below.
                    var value = sheetView.GetModelValue(modelRow, modelColumn);
                    var cellType = CellPainter.GetCellType(ref styleFormat);
                    var hyperlinkType = cellType as HyperLinkCellType;
                    if (hyperlinkType != null)
                    {
                        // get client rectangle with padding
                        Rectangle linkRect = BaseCellType.GetInnerRectangle(appearance.CellPadding,
                            new Rectangle(areaX, areaY, areaWidth, areaHeight), sheetView.ScaleDimensionX);
                        // For a hyperlink cell type, FpHyperlink.IsPointInLink gives the index of
                        // the link under the mouse, or -1 when there is none, within the padded
                        // rectangle.
                        if (linkRect != Rectangle.Empty && linkRect.Contains(e.X, e.Y))
                        {
                            var linkText = hyperlinkType.GetDisplayLink(value); // text

                            // With a scale other than 1 the font is scaled for measurement and
                            // disposed afterwards; at scale 1 the appearance font is used as is
                            // and not disposed.
                            var font = appearance.Font;
                            if (sheetView.ScaleDimensionX != 1)
                            {
                                font = FontScaler.Scale(font, sheetView.ScaleDimensionX);
                            }
                            Graphics graphics = spreadControl.CreateGraphics();
                            int linkIndex = FpHyperlink.IsPointInLink(graphics, e.X, e.Y, linkRect, linkText, font,
                                    hyperlinkType.ToHorizontalAlignment(appearance.HorizontalAlignment),
                                    hyperlinkType.ToVerticalAlignment(appearance.VerticalAlignment), hyperlinkType.LinkAreas,
                                    hyperlinkType.BackgroundImage, appearance.RightToLeft);
                            graphics.Dispose();
                            if (sheetView.ScaleDimensionX != 1)
                            {
                                font.Dispose();
                                font = null;
                            }
                            // forceRefresh is set whenever the hovered link index differs from the
                            // last one, and lastSelectedIndex then stores the new index.
                            if (linkIndex != lastSelectedIndex)
                            {
                                this.forceRefresh = true;
                            }
                            else
                            {
                                this.forceRefresh = false;
                            }
                            lastSelectedIndex = linkIndex;
                            // hyperlinkMode is set when a link is under the mouse; this method
                            // does not clear it.
                            if (lastSelectedIndex != -1)
                            {
                                hyperlinkMode = true;
                            }
                        }
                        else
                        {
                            // A hyperlink cell with the mouse outside its padded rectangle forces
                            // a refresh and clears the index; any other cell type resets the index
                            // without forcing a refresh.
                            this.forceRefresh = true;
                            lastSelectedIndex = -1;
                        }
                    }
                    else
                    {
                        this.forceRefresh = false;
                        lastSelectedIndex = -1;
                    }

                    // In hyperlink mode, away from notes, the tip target is the mouse point
                    // itself. Otherwise a target is set only when no tip is locked or shown and
                    // the tip policy is not Off.
                    if (hyperlinkMode && !overNote)
                    {
                        SetTipTarget(rowPane, columnPane, row, column, e.X, e.Y, e.X, e.Y, areaWidth, areaHeight);
                        tipTargetSet = true;
                    }
                    else if (!IsTipLocked && !IsTipShown && this.TextTipPolicy != TextTipPolicy.Off)
                    {
                        // column and cellWidth are overwritten with the column segment's values,
                        // so a span no longer widens the target.
                        column = columnSegment.Index;
                        cellWidth = columnSegment.Width;
                        // Fixed and Floating policies target any cell; other policies only target
                        // the active cell.
                        if (TextTipPolicy == TextTipPolicy.Fixed || TextTipPolicy == TextTipPolicy.Floating)
                        {
                            SetTipTarget(rowPane, columnPane, row, column, e.X, e.Y, cellX, cellY, areaWidth, areaHeight);
                            tipTargetSet = true;
                        }
                        else if (row == sheetView.ActiveRowIndex && column == sheetView.ActiveColumnIndex)
                        {
                            SetTipTarget(rowPane, columnPane, row, column, e.X, e.Y, areaX, areaY, areaWidth, areaHeight);
                            tipTargetSet = true;
                        }
                    }

                    // The content rectangle strips grid lines and cell borders from the area. Left
                    // and right grid insets are swapped for right-to-left layout.
                    var horizontalLine = sheetView.HorizontalGridLine;
                    var verticalLine = sheetView.VerticalGridLine;
                    var rightToLeft = IsRightToLeftLayout();
                    var leftLine = rightToLeft ? verticalLine.GetRightInset() : verticalLine.GetLeftInset();
                    var rightLine = rightToLeft ? verticalLine.GetLeftInset() : verticalLine.GetRightInset();
                    var topLine = horizontalLine.GetTopInset();
                    var bottomLine = horizontalLine.GetBottomInset();
                    // In Collapse mode a border is partly shared with the neighbor, so the
                    // opposite side's grid inset (1 when it is zero) is subtracted from the border
                    // inset: rightAdjust applies only left-to-right, leftAdjust only
                    // right-to-left, bottomAdjust always.
                    var collapse = borderCollapseMode == BorderCollapse.Collapse;
                    var rightAdjust = collapse && !rightToLeft ? rightLine == 0 ? 1 : rightLine : 0;
                    var leftAdjust = collapse & rightToLeft ? leftLine == 0 ? 1 : leftLine : 0;
                    var bottomAdjust = collapse ? bottomLine == 0 ? 1 : bottomLine : 0;
                    var border = CellPainter.GetBorder(ref styleFormat, Owner.Workbook, false);
                    var borderLeft = GetBorderLeftInset(border, IsRightToLeftLayout());
                    var borderRight = GetBorderRightInset(border, IsRightToLeftLayout());
                    var borderTop = GetBorderTopInset(border);
                    var borderBottom = GetBorderBottomInset(border);

                    // Each side uses the larger of its grid inset and its adjusted border inset.
                    // In left-to-right Collapse with left grid 1, right grid 0 and left border 3:
                    // rightAdjust is 1, the left inset is max(1, 2) = 2, so area x 10 and width
                    // 100 give contentX 12 and width 98.
                    var contentX = areaX + Math.Max(leftLine, borderLeft - rightAdjust);
                    var contentY = areaY + Math.Max(topLine, borderTop - bottomAdjust);
                    var contentWidth = Math.Max(0, areaWidth - Math.Max(leftLine, borderLeft - rightAdjust) - Math.Max(rightLine, borderRight - leftAdjust));
                    var contentHeight = Math.Max(0, areaHeight - Math.Max(topLine, borderTop - bottomAdjust) - Math.Max(bottomLine, borderBottom));
                    object reservedObject = null;
                    bool toolTipShown = false;
                    // Lock state uses the cell style and is checked against sheet protection
                    // further down.
                    bool isLocked = CellPainter.IsLocked(ref styleFormat, legacyStyleFormat);
                    // Reserved-object checks run only when no note indicator was hit and, for the
                    // renderer check, the mouse is not over a note.
                    if (!noteHit)
                    {
                        if (!overNote)
                        {
                            // The renderer falls back from the cell type to the style renderer and
                            // then to the active skin renderer.
                            IRenderer renderer;
                            if (cellType == null)
                            {
                                renderer = CellPainter.GetRenderer(ref styleFormat);
                            }
                            else
                            {
                                renderer = cellType;
                            }
                            if (renderer == null)
                            {
                                renderer = this.spreadControl.ActiveSkin.Renderer;
                            }
                            // Renderers implementing IReservedMouseSupport may claim a sub-area of
                            // a cell with a non-null value, such as a button or glyph, and supply
                            // its cursor and tooltip.
                            if (value != null)
                            {
                                IReservedMouseSupport mouseSupport = renderer as IReservedMouseSupport;
                                if (mouseSupport != null)
                                {
                                    if (spanInfo == null)
                                    {
                                        reservedObject = mouseSupport.GetReservedObject(e, Control.ModifierKeys, new Rectangle(contentX, contentY, contentWidth, contentHeight), sheetView, row, column, value);
                                    }
                                    else
                                    {
                                        // For spanned cells the rectangle takes spanInfo's
                                        // ViewColumn and ViewRow as its origin and widens the
                                        // content size by the span counts minus the cell size, and
                                        // spanInfo.Level and Depth are passed in place of the row
                                        // and column.
                                        reservedObject = mouseSupport.GetReservedObject(e, Control.ModifierKeys, new Rectangle(spanInfo.ViewColumn, spanInfo.ViewRow, contentWidth + (spanInfo.ViewColumnCount - cellWidth), contentHeight + (spanInfo.ViewRowCount - cellHeight)), sheetView, spanInfo.Level, spanInfo.Depth, value);
                                    }
                                    if (reservedObject != null)
                                    {
                                        // The reserved cursor is applied at once; a tooltip is
                                        // added only outside hyperlink mode, away from notes, and
                                        // when the cursor differs from the shared cursor.
                                        Cursor reservedCursor = mouseSupport.GetReservedCursor(reservedObject);
                                        spreadControl.Cursor = reservedCursor;
                                        if (!hyperlinkMode && !overNote && reservedCursor != GetSharedCursor())
                                        {
                                            // Rich values show a card shortcut hint 24 pixels
                                            // below the mouse, only when ShowRichValueCards is on.
                                            if (reservedObject is GrapeCity.CalcEngine.IRichValue)
                                            {
                                                if (this.spreadControl.ShowRichValueCards)
                                                {
                                                    string cardTip = SpreadResources.ResourceStrings2.GetString("RichValue.ShowCardShortcut");
                                                    Point mouseLocation = e.Location;
                                                    ShowToolTip(rowPane, columnPane, row, column, null, cardTip, new Point(mouseLocation.X, mouseLocation.Y + 24), -1, null);
                                                    toolTipShown = true;
                                                    tipTargetSet = false;
                                                }
                                            }
                                            else
                                            {
                                                // Other reserved objects show the renderer's tooltip
                                                // centered under the row band: segment start 200 and
                                                // width 80 with band start 40 and count 20 give
                                                // (240, 66). hyperlinkMode is set as well.
                                                string reservedTip = mouseSupport.GetTooltip(reservedObject);
                                                if (!string.IsNullOrEmpty(reservedTip))
                                                {
                                                    ShowToolTip(rowPane, columnPane, row, column, null, reservedTip, new Point(columnSegment.Start + columnSegment.Width / 2, rowBand.Start + rowBand.Count + 6), -1, null);
                                                    hyperlinkMode = true;
                                                    toolTipShown = true;
                                                    tipTargetSet = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Without a reserved object, a protected sheet gives the locked cursor for
                        // a locked non-pivot cell, or for a pivot cell when the worksheet locks
                        // pivot tables.
                        if (reservedObject == null)
                        {
                            var isPivotCell = cellType is GrapeCity.Spreadsheet.PivotTables.IPivotTableCellType;
                            if (sheetView.Protect &&
                                (isLocked && !isPivotCell || isPivotCell && (((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Locks & GrapeCity.Spreadsheet.WorksheetLocks.PivotTables) != 0))
                            {
                                this.spreadControl.Cursor = lockedCellCursor != null ? lockedCellCursor : spreadCursorDefault.Cursor;
                            }
                            else
                            {
                                // Otherwise an editor may claim a reserved location: it comes from
                                // the cell type, or from the extend data when there is no cell
                                // type. Pivot cells are always checked; other cells need to be off
                                // notes, editable under protection, in row mode and on the sheet
                                // being edited (or with no editing sheet).
                                if (CanEditLocation(sheetView, row, column))
                                {
                                    if (isPivotCell ||
                                    !overNote &&
                                    (!isLocked || !sheetView.Protect) &&
                                    (this.EditingSheetViewIndex == -1 ||
                                    this.EditingSheetViewIndex == this.ActiveSheetIndex) &&
                                    IsRowMode())
                                    {
                                        IEditor editor;
                                        if (cellType == null)
                                        {
                                            editor = extendData != null ? extendData.Editor : null;
                                        }
                                        else
                                        {
                                            editor = cellType;
                                        }
                                        if (editor != null)
                                        {
                                            // A temporary Graphics lets the editor measure the
                                            // content rectangle and is disposed immediately after
                                            // the call.
                                            Graphics editorGraphics = spreadControl.CreateGraphics();
                                            reservedObject = editor.IsReservedLocation(editorGraphics, e.X, e.Y,
                                                new Rectangle(contentX, contentY, contentWidth, contentHeight),
                                                appearance, value, ScaleDimensionX);
                                            editorGraphics.Dispose();
                                            if (reservedObject != null)
                                            {
                                                this.spreadControl.Cursor = editor.GetReservedCursor(reservedObject);
                                            }
                                        }
                                    }
                                }
                                // When nothing claimed the point, the default cell cursor is set,
                                // unless the active windowless object is a chart whose shape is
                                // under the mouse, in which case the chart keeps its cursor.
                                if (reservedObject == null)
                                {
                                    var chartShapeHit = false;
                                    if (this.spreadControl.ActiveWindowlessObject != null)
                                    {
                                        chartShapeHit = IsChartShapeHit(this.spreadControl.ActiveWindowlessObject);
                                    }
                                    if (!chartShapeHit)
                                    {
                                        this.spreadControl.Cursor = spreadCursor != null ? spreadCursor : spreadCursorDefault.Cursor;
                                    }
                                }
                            }
                        }
                    }
                    // When no tip target was set and no tip is shown, a visible unlocked tip is
                    // hidden so a stale tip does not follow the mouse.
                    if (!tipTargetSet)
                    {
                        if (!IsTipShown)
                        {
                            if (this.toolTip.Visible && !IsTipLocked)
                            {
                                HideTextTip();
                                IsTipLocked = false;
                            }
                        }
                    }
                    // Unless a reserved tooltip was just shown, ShowToolTip is called with null
                    // content for this cell.
                    if (!toolTipShown)
                    {
                        ShowToolTip(rowPane, columnPane, row, column, null, null, Point.Empty, 200, null);
                    }
                    // While a formula is being entered, the cursor follows the editor's selection
                    // unit, overriding the cursor chosen above.
                    var formulaEditor = this.FormulaEditor;
                    if (formulaEditor != null && this.AllowInputingFormulas)
                    {
                        if (formulaEditor.SelectionUnit == SelectionUnit.Row)
                        {
                            this.spreadControl.Cursor = spreadCursorRow.Cursor;
                        }
                        else if (formulaEditor.SelectionUnit == SelectionUnit.Column)
                        {
                            this.spreadControl.Cursor = spreadCursorColumn.Cursor;
                        }
                        // In a child view, the parentView2 chain is walked and the first secondary
                        // highlight found is repainted and cleared.
                        if (parentView2 != null)
                        {
                            for (var view = parentView2; view != null; view = view.parentView2)
                            {
                                var highlight = view.secondaryHighlight;
                                if (highlight != null)
                                {
                                    view.RefreshRange(highlight);
                                    view.secondaryHighlight = null;
                                    break;
                                }
                            }
                        }
                        // References already typed into the formula are tested so their range
                        // borders can be dragged. This only happens when the working sheet view is
                        // this one or none, and no table interaction is active.
                        var pendingRanges = this.PendingFormulaRanges;
                        if (pendingRanges != null && pendingRanges.Length > 0)
                        {
                            if (this.CurrentWorkingSheetView == null ||
                                this.CurrentWorkingSheetView == GetSheetView())
                            {
                                if (!this.spreadControl.TableInteraction.IsActive)
                                {
                                    FormulaReference hoveredReference = null;

                                    foreach (var reference in pendingRanges)
                                    {
                                        // Each reference must belong to this sheet, be valid and
                                        // map to a range. CreateHitInfo returning Header is
                                        // treated as no hit, and overNote forces that result.
                                        if (reference.BelongsTo(sheetView))
                                        {
                                            if (!reference.IsInvalid)
                                            {
                                                CellRange range = reference.ToCellRange(Owner);
                                                if (range != null)
                                                {
                                                    if (overNote)
                                                    {
                                                        this.ActiveResizeDirection = ChartHitKind.Header;
                                                    }
                                                    else
                                                    {
                                                        this.ActiveResizeDirection = CreateHitInfo(sheetView, rowPane, columnPane,
                                                        rowBand, columnSegment, range, e.Location);
                                                    }
                                                    if (this.ActiveResizeDirection != ChartHitKind.Header)
                                                    {
                                                        // A drawing object under the point cancels the hit
                                                        // and stops the loop, leaving hoveredReference null.
                                                        sheetView.DrawingContainer.UpdateViewport(this, rowPane, columnPane, false, true);
                                                        Point drawingPoint = sheetView.DrawingContainer.AdjustPointForViewport(e.Location);
                                                        PSObject drawingObject = sheetView.DrawingContainer.ChildContains(drawingPoint, true);
                                                        if (drawingObject != null)
                                                        {
                                                            this.ActiveResizeDirection = ChartHitKind.Header;
                                                            break;
                                                        }
                                                        // Body and Border hits give the NWSE cursor, Footer
                                                        // and Corner NESW, Scrollbar SizeAll; these set
                                                        // hoveredReference and isHandledByWorksheet.
                                                        switch (this.ActiveResizeDirection)
                                                        {
                                                            case ChartHitKind.Body:
                                                            case ChartHitKind.Border:
                                                                this.spreadControl.Cursor = Cursors.SizeNWSE;
                                                                hoveredReference = reference;
                                                                this.isHandledByWorksheet = true;
                                                                break;
                                                            case ChartHitKind.Footer:
                                                            case ChartHitKind.Corner:
                                                                this.spreadControl.Cursor = Cursors.SizeNESW;
                                                                hoveredReference = reference;
                                                                this.isHandledByWorksheet = true;
                                                                break;
                                                            case ChartHitKind.Scrollbar:
                                                                this.spreadControl.Cursor = Cursors.SizeAll;
                                                                hoveredReference = reference;
                                                                this.isHandledByWorksheet = true;
                                                                break;
                                                            // Any other non-Header result restores the default
                                                            // cell cursor and clears isHandledByWorksheet.
                                                            default:
                                                                this.spreadControl.Cursor = spreadCursor != null ? spreadCursor : spreadCursorDefault.Cursor;
                                                                this.isHandledByWorksheet = false;
                                                                break;
                                                        }
                                                        // The first reference with a non-Header result ends
                                                        // the search.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The old highlight is repainted, replaced and the new one
                                    // repainted, so only the hovered reference stays highlighted.
                                    RefreshRange(this.secondaryHighlight);
                                    this.secondaryHighlight = hoveredReference;
                                    RefreshRange(this.secondaryHighlight);
                                }
                            }
                        }
                    }
                    // Chart data indicator hover runs only with a chart context, no modeless form
                    // and a chart that is neither locked nor captured.
                    if (chartContext != null &&
                        !IsModelessFormShowing &&
                        !this.isChartLocked &&
                        this.chart != null &&
                        !IsChartCaptured(this.chart))
                    {
                        ChartDataIndicatorHoveringType hoverType = ChartDataIndicatorHoveringType.None;
                        if (this.overlayData == null)
                        {
                            // The enum values are cached in overlayData on first use.
                            this.overlayData = Enum.GetValues(typeof(ChartDataIndicatorHoveringType));
                        }
                        var stopped = false;
                        var rangeIndex = 0;
                        // Every hover type except None is tried in enum order, testing each of its
                        // data ranges with the same hit rules used for formula references.
                        foreach (ChartDataIndicatorHoveringType candidate in overlayData)
                        {
                            if (candidate != ChartDataIndicatorHoveringType.None)
                            {
                                IEnumerable<FarPoint.Win.Spread.Chart.SheetCellRange> dataRanges = EnumerateChartDataRanges(candidate);
                                rangeIndex = 0;
                                foreach (FarPoint.Win.Spread.Chart.SheetCellRange dataRange in dataRanges)
                                {
                                    this.hoverChartHit = CreateHitInfo(sheetView, rowPane, columnPane,
                                   rowBand, columnSegment, dataRange, e.Location);
                                    if (this.hoverChartHit != ChartHitKind.Header)
                                    {
                                        // A hit under a note, a drawing object or a hosted control
                                        // is cancelled: the hover type is reset, the hit kind
                                        // becomes Header, and stopped ends both loops.
                                        if (overNote)
                                        {
                                            hoverType = ChartDataIndicatorHoveringType.None;
                                            this.hoverChartHit = ChartHitKind.Header;
                                            stopped = true;
                                            break;
                                        }
                                        sheetView.DrawingContainer.UpdateViewport(this, rowPane, columnPane, false, true);
                                        Point containerPoint = sheetView.DrawingContainer.AdjustPointForViewport(
                                            e.Location);
                                        PSObject drawingObject = sheetView.DrawingContainer.ChildContains(containerPoint, true);
                                        if (drawingObject != null)
                                        {
                                            hoverType = ChartDataIndicatorHoveringType.None;
                                            this.hoverChartHit = ChartHitKind.Header;
                                            stopped = true;
                                            break;
                                        }
                                        SetViewportState(sheetView, rowPane, columnPane);
                                        containerPoint = sheetView.ControlContainer.AdjustPointForViewport(e.Location, false);
                                        Control hostedControl = sheetView.ControlContainer.GetChildAtPoint(e.Location);
                                        if (hostedControl != null)
                                        {
                                            hoverType = ChartDataIndicatorHoveringType.None;
                                            this.hoverChartHit = ChartHitKind.Header;
                                            stopped = true;
                                            break;
                                        }
                                        // Body, Border, Footer, Corner and Scrollbar hits set the
                                        // resize cursor and record the candidate as the hover
                                        // type; other non-Header kinds only end the inner loop.
                                        switch (this.hoverChartHit)
                                        {
                                            case ChartHitKind.Body:
                                            case ChartHitKind.Border:
                                                this.spreadControl.Cursor = Cursors.SizeNWSE;
                                                hoverType = candidate;
                                                this.isHandledByWorksheet = true;
                                                break;
                                            case ChartHitKind.Footer:
                                            case ChartHitKind.Corner:
                                                this.spreadControl.Cursor = Cursors.SizeNESW;
                                                hoverType = candidate;
                                                this.isHandledByWorksheet = true;
                                                break;
                                            case ChartHitKind.Scrollbar:
                                                this.spreadControl.Cursor = Cursors.SizeAll;
                                                hoverType = candidate;
                                                this.isHandledByWorksheet = true;
                                                break;
                                        }
                                    }
                                    if (this.hoverChartHit != ChartHitKind.Header || stopped)
                                    {
                                        break;
                                    }
                                    rangeIndex++;
                                }
                                if (hoverType != ChartDataIndicatorHoveringType.None || stopped)
                                {
                                    break;
                                }
                            }
                        }
                        // rangeIndex is the position of the hit range within the candidate's
                        // ranges; a hit on the second range gives 1.
                        SetChartDataIndicatorHover(hoverType, rangeIndex);
                    }
                }

                // The validation icon check runs for every hit cell, whichever cursor branch
                // matched above. A Mode 0 span uses the span rectangle; otherwise the cell
                // rectangle is rebuilt from the column segment and row band, and cellX, cellY,
                // cellWidth and cellHeight are overwritten.
                var validationMap = sheetView.ValidationsInternal?.validationGrid;
                if (validationMap != null && validationMap.ElementCount > 0)
                {
                    if (spanInfo != null && spanInfo.Mode == 0)
                    {
                        cellX = spanInfo.ViewColumn;
                        cellY = spanInfo.ViewRow;
                        cellWidth = spanInfo.ViewColumnCount;
                        cellHeight = spanInfo.ViewRowCount;
                    }
                    else
                    {
                        cellX = columnSegment.Start;
                        cellY = rowBand.Start;
                        cellWidth = columnSegment.Width;
                        cellHeight = rowBand.Count;
                    }
                    if (validationMap[modelRow, modelColumn] is List<ValidateActionState> states && states.Count > 0)
                    {
                        int count = states.Count;

                        // States are scanned from the last to the first, following their z-order,
                        // and the loop stops at the first icon state whether or not the mouse is
                        // on it, so only the topmost icon can show a tip.
                        for (int index = count - 1 /*zorder*/; index >= 0; index--)
                        {
                            ValidateActionState state = states[index];
                            if (state.IsIcon)
                            {
                                IValidateActionHost host = state;
                                Rectangle iconBounds = host.Renderer.GetRenderBounds(new Rectangle(cellX, cellY, cellWidth, cellHeight), ScaleDimensionX, host.ActionContext);
                                Point mousePoint = new Point(e.X, e.Y);
                                if (iconBounds.Contains(mousePoint))
                                {
                                    // The validation tip appears only when no other tip is visible
                                    // and the validation text is not empty. It is locked and
                                    // flagged so that moving to a cell without a comment hides it.
                                    if (!toolTip.Visible)
                                    {
                                        if (!string.IsNullOrEmpty(host.ActionContext.ValidateInfo))
                                        {
                                            // It anchors at the icon's right edge, halfway down,
                                            // converted to screen coordinates.
                                            Point validationTipLocation = new Point(iconBounds.Right, iconBounds.Top + iconBounds.Height / 2);
                                            validationTipLocation = this.spreadControl.PointToScreen(validationTipLocation);
                                            toolTip.Text = host.ActionContext.ValidateInfo;
                                            ShowTextTip(validationTipLocation, true, toolTip.Text, true, F9KeyCode, true, true);
                                            this.validationTipShown = true;
                                            this.IsTipLocked = true;
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Outside any cell the cursor falls back from DefaultCellCursor to the workbook's
                // gray-area cursor, then spreadCursor, then the default.
                this.spreadControl.Cursor = DefaultCellCursor != null ? DefaultCellCursor :
                    this.spreadControl.GetRootWorkbook().GetCursor(CursorType.GrayArea) != null ? this.spreadControl.GetRootWorkbook().GetCursor(CursorType.GrayArea) :
                    spreadCursor != null ? spreadCursor : spreadCursorDefault.Cursor;
                // Tips are hidden and IsTipShown cleared; the chart hover is kept while a chart is
                // updating or being dragged.
                HideTextTip2();
                this.IsTipShown = false;
                if (!IsChartUpdating && !IsChartDragging)
                {
                    SetChartDataIndicatorHover(ChartDataIndicatorHoveringType.None, -1);
                }
            }

            // With no tip shown on this move the sticky note is hidden and released, unless it is
            // the owner's active windowless object, which keeps it open.
            if (!IsTipShown && activeCellNote != null)
            {
                if (activeCellNote != Owner.ActiveWindowlessObject)
                {
                    activeCellNote.Visible = false;
                    this.activeCellNote = null;
                }

                // The other views are repainted whether or not the note was released; the loop
                // covers every view in SpreadViews except the last one.
                if (sheetView.SpreadViews.Count > 1)
                {
                    for (int i = 0; i < sheetView.SpreadViews.Count - 1; i++)
                    {
                        ((SpreadView)(sheetView.SpreadViews[i])).spreadControl.Invalidate();
                    }
                }
            }

            // Every path that gets this far returns false, including paths that changed the cursor
            // or showed a tip.
            return false;
        }
        #endregion Methods
    }
}
