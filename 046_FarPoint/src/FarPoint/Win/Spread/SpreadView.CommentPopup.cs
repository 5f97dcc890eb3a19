/*
 * Drives the threaded-comment popups of a spread view, and the delayed hover tooltip. A primary
 * popup shows a cell's comment thread. While a commenting cell is set, a request for any other
 * cell goes to a secondary popup instead, and each popup's visibility handler hides the other when
 * it appears. Two references hold the shared state: the commenting cell, where a popup is held
 * open, with its pane indexes in commentOffsetX/Y; and the showing cell, which is the last cell a
 * popup was shown for. Model updates are routed to whichever popup covers the changed range, and
 * ResetCommentState clears the state. Tooltips go through a lazily created timer whose Tag carries
 * the text to OnHoverTimerTick.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Commands;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Re-syncs the primary popup with the model. If the popup is visible, it is hidden when
        /// its cell has lost its threaded comment. When a is true and the popup sits on
        /// activeCommentRow/activeCommentColumn, it is hidden and shown again with forceReload, so
        /// the thread is reloaded rather than switched to edit mode. If the popup is not visible,
        /// the popup for the active comment cell is reopened.
        /// </summary>
        internal void UpdateCommentPopup(bool a = false)
        {
            SheetView activeSheet = Owner.ActiveSheet;
            Worksheet worksheet = activeSheet.Worksheet;
            ThreadedCommentContainer tooltipArea = commentPopup;
            if (tooltipArea != null && tooltipArea.Visible)
            {
                int row = tooltipArea.Row;
                int column = tooltipArea.Column;
                ICommentThreaded cellComment = worksheet.Cells[row, column].CommentThreaded;
                // A cell that also carries a Comment is never shown through the threaded popup.
                if (cellComment == null || worksheet.Cells[row, column].Comment != null)
                {
                    tooltipArea.Hide();
                }
                else
                {
                    if (a && row == activeCommentRow && column == activeCommentColumn)
                    {
                        tooltipArea.Hide();
                        ShowCommentPopup(GetActiveRowPaneIndex(), GetActiveColumnPaneIndex(), row, column, cellComment, false, false, false, true);
                    }
                }
            }
            else if (activeSheet.IsWorksheet)
            {
                // The check passes when at least one of the two indexes differs from -1.
                if (activeCommentRow != -1 || activeCommentColumn != -1)
                {
                    // Sheets whose data model implements IGroupSupport get no popup here.
                    if (!(spreadControl.ActiveSheet.DataModel is IGroupSupport))
                    {
                        ICommentThreaded cellComment2 = null;
                        // Only a view with no parentView2, and only with EnhancedShapeEngine on,
                        // looks up the thread; the thread must also be a CommentBase.
                        if (parentView2 == null && spreadControl.Features.EnhancedShapeEngine)
                        {
                            CommentBase commentBase = worksheet.Cells[activeCommentRow, activeCommentColumn].CommentThreaded as CommentBase;
                            if (commentBase != null && worksheet.Cells[activeCommentRow, activeCommentColumn].Comment == null)
                            {
                                cellComment2 = (ICommentThreaded)commentBase;
                            }
                        }
                        if (cellComment2 != null)
                        {
                            ShowCommentPopup(GetActiveRowPaneIndex(), GetActiveColumnPaneIndex(), activeCommentRow, activeCommentColumn, cellComment2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the worksheet by ==, so a cell on another sheet at the same row and column
        /// returns false.
        /// </summary>
        internal bool IsCommentingCellAt(IWorksheet worksheet, int row, int column)
        {
            if (_commentingCell.Worksheet == worksheet)
            {
                return _commentingCell.Range.Contains(row, column);
            }
            return false;
        }

        /// <summary>
        /// Opens the popup for the commenting cell, or else for the active cell. The commenting
        /// cell's worksheet is activated first, so GetSheetView returns that sheet. If the
        /// commenting cell is on that sheet, it becomes the active cell and its popup is reopened,
        /// kept open, at the saved panes. Otherwise the active cell's popup is shown pinned.
        /// </summary>
        internal void ShowCommentAtActiveCell()
        {
            WorksheetReference commentingCell = _commentingCell;
            if (!commentingCell.IsEmpty)
            {
                commentingCell = _commentingCell;
                if (commentingCell.Worksheet != null)
                {
                    commentingCell = _commentingCell;
                    commentingCell.Worksheet.Activate();
                }
            }
            // Read after the activation above, so it reflects the sheet that was just activated.
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            commentingCell = _commentingCell;
            if (!commentingCell.IsEmpty)
            {
                commentingCell = _commentingCell;
                if (commentingCell.Worksheet == sheetView.Worksheet)
                {
                    commentingCell = _commentingCell;
                    Reference range = commentingCell.Range;
                    int row = range.Row;
                    commentingCell = _commentingCell;
                    range = commentingCell.Range;
                    int column = range.Column;
                    sheetView.SetActiveCell(row, column);
                    spreadControl.NotifyCellFullUpdate();
                    // commentOffsetX/Y hold pane indexes and are passed as rowPane/columnPane.
                    ShowCommentPopup(commentOffsetX, commentOffsetY, row, column, sheetView.AsWorksheet().Cells[row, column].CommentThreaded, true, false, false, false);
                    return;
                }
            }
            int activeRowIndex = sheetView.ActiveRowIndex;
            int activeColumnIndex = sheetView.ActiveColumnIndex;
            int area = GetActiveRowPaneIndex();
            int kind = GetActiveColumnPaneIndex();
            ShowCommentPopup(area, kind, activeRowIndex, activeColumnIndex, sheetView.AsWorksheet().Cells[activeRowIndex, activeColumnIndex].CommentThreaded, false, true, false, false);
            // A cell with no thread yet becomes the commenting cell, and the current panes are
            // saved so later reshows use the same panes.
            if (sheetView.AsWorksheet().Cells[activeRowIndex, activeColumnIndex].CommentThreaded == null)
            {
                _commentingCell = new WorksheetReference(sheetView.AsWorksheet(), activeRowIndex, activeColumnIndex);
                commentOffsetX = area;
                commentOffsetY = kind;
            }
            // Repaints only the single active cell.
            InvalidateCells(activeRowIndex, activeColumnIndex, 1, 1);
        }

        /// <summary>
        /// Carries the commenting cell along when a block of cells moves, keeping its offset inside
        /// the block. For example, a 3x3 block at (5,2) moved to (10,4) takes a commenting cell at
        /// (6,3) to (6+10-5, 3+4-2) = (11,5). Cells outside the block are left alone, and a zero
        /// rowCount or colCount never matches.
        /// </summary>
        internal void ShiftCommentingCell(int row, int col, int rowCount, int colCount, int toRow, int toCol)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            if (!_commentingCell.IsEmpty)
            {
                if (_commentingCell.Worksheet == sheetView.Worksheet)
                {
                    if (_commentingCell.Range.Row >= row)
                    {
                        if (_commentingCell.Range.Row < row + rowCount)
                        {
                            if (_commentingCell.Range.Column >= col)
                            {
                                if (_commentingCell.Range.Column < col + colCount)
                                {
                                    int row2 = _commentingCell.Range.Row + toRow - row;
                                    int col2 = _commentingCell.Range.Column + toCol - col;
                                    _commentingCell = new WorksheetReference(sheetView.AsWorksheet(), row2, col2);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// nr and nc are counts, turned into inclusive end coordinates. For example, r=2 and nr=3
        /// test rows 2..4. A null worksheet matches any sheet. The result is false when there is no
        /// sheet view or no commenting cell.
        /// </summary>
        internal bool IsCommentingRangeOverlapped(int r, int c, int nr, int nc, IWorksheet worksheet = null)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView != null)
            {
                if (worksheet == null || worksheet == _commentingCell.Worksheet)
                {
                    if (!_commentingCell.IsEmpty)
                    {
                        return _commentingCell.Range.IsOverlapped(r, c, r + nr - 1, c + nc - 1);
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Property wrappers over the commentingCellRef and showingCommentCellRef fields.
        /// </summary>
        private WorksheetReference _commentingCell
        {
            get
            {
                return commentingCellRef;
            }
            set
            {
                commentingCellRef = value;
            }
        }

        private WorksheetReference _showingCommentCell
        {
            get
            {
                return showingCommentCellRef;
            }
            set
            {
                showingCommentCellRef = value;
            }
        }

        /// <summary>
        /// Clears the commenting state when a moved range covers the commenting cell but starts
        /// somewhere else. If the range starts exactly at that cell, the state is kept. The popup
        /// and the showing cell are not touched.
        /// </summary>
        internal void HideCommentIfMoved(Reference movedRange)
        {
            if (!_commentingCell.IsEmpty)
            {
                Reference range = _commentingCell.Range;
                int row = range.Row;
                int column = range.Column;
                if (movedRange.Contains(row, column))
                {
                    if (movedRange.Row != row || movedRange.Column != column)
                    {
                        ResetCommentState(disposePopup: false, resetShowingCell: false, removeCommandCellViewModel: true);
                    }
                }
            }
        }

        /// <summary>tooltip 表示処理</summary>
        internal void ShowCommentPopup(int rowPane, int columnPane, int row, int column, ICommentThreaded comment, bool keepOpen = false, bool pinned = false, bool noFocus = false, bool forceReload = false)
        {
            // Nothing is shown while a modeless form is showing.
            if (IsModelessFormShowing)
                return;
            ThreadedCommentContainer popup = commentPopup;
            // When the popup is already visible for the same sheet, panes and cell, nothing is
            // rebuilt; a pinned request only refreshes the thread.
            if (popup != null && popup.Visible && popup.CurrentSheet == Sheets[activeSheet] && popup.viewRow == rowPane && popup.viewColumn == columnPane && popup.Row == row && popup.Column == column)
            {
                if (pinned)
                {
                    popup.UpdateThread(false);
                }
                return;
            }
            Workbook workbook = spreadControl.Workbook;
            // flag: this cell was the last one shown on the active sheet. In that case the popup
            // switches to edit mode instead of reloading the thread.
            bool flag = !_showingCommentCell.IsEmpty && _showingCommentCell.Worksheet == workbook.ActiveSheet && _showingCommentCell.Range.Row == row && _showingCommentCell.Range.Column == column;
            if (commentPopup == null)
            {
                // The primary popup is created once, on first use, and both of its visibility
                // handlers are attached at that point.
                commentPopup = (popup = new ThreadedCommentContainer(1000, 200));
                popup.VisibleChanged += OnPrimaryPopupVisibleChanged;
                popup.VisibilityChanged += OnPrimaryPopupChanged;
            }
            var activeCell = workbook.ActiveSheet.ActiveCell;
            // flag2: the target is the active cell; it is recorded as
            // TemporaryExpandedCommentCell.
            bool flag2 = activeCell.Row == row && activeCell.Column == column;
            if (flag2)
            {
                TemporaryExpandedCommentCell = new WorksheetReference((IWorksheet)workbook.ActiveSheet, row, column);
            }
            bool flag3 = false;
            // Unpinned popups auto-hide, and HasShown starts out equal to pinned.
            popup.AutoHide = !pinned;
            ((CellPopupForm)popup).HasShown = pinned;
            this.keepPopupOpen = keepOpen;
            popup.keepOpen = pinned;
            // With a commenting cell set, a request for that exact cell reuses the primary popup
            // in non-edit mode, held open, and returns before _showingCommentCell is updated. A
            // request for any other cell goes to the secondary popup, and flag3 is passed on to
            // LoadThread.
            if (!_commentingCell.IsEmpty)
            {
                if (workbook.ActiveSheet == _commentingCell.Worksheet)
                {
                    if (row == _commentingCell.Range.Row)
                    {
                        if (column == _commentingCell.Range.Column)
                        {
                            popup.SetEditMode(false);
                            ((CellPopupForm)popup).HasShown = true;
                            popup.AutoHide = false;
                            if (keepOpen)
                            {
                                popup.keepOpen = true;
                                popup.Padding = new Padding(4);
                            }
                            // Focus is taken only when neither noFocus nor keepOpen is set.
                            popup.focusOnShow = !noFocus && !keepOpen;
                            popup.ShowAt(this, rowPane, columnPane, row, column);
                            return;
                        }
                    }
                }
                flag3 = true;
                if (secondaryCommentPopup == null)
                {
                    secondaryCommentPopup = new ThreadedCommentContainer(1000, 200);
                    secondaryCommentPopup.VisibleChanged += OnSecondaryPopupVisibleChanged;
                }
                popup = secondaryCommentPopup;
            }
            // A visible popup is hidden before its content is replaced.
            if (popup.Visible)
            {
                popup.HidePopup();
            }
            // Showing the last shown cell again switches to edit mode, and the editor is cleared
            // when that cell is the active cell. forceReload bypasses this and reloads the thread.
            if (flag && !forceReload)
            {
                if (flag2)
                {
                    popup.ClearEditor();
                }
                popup.SetEditMode(true);
            }
            else
            {
                popup.LoadThread(workbook, comment, row, column, spreadControl.ActiveSkin.ContextMenuRenderer, flag3);
            }
            popup.focusOnShow = !noFocus && !pinned && !keepOpen;
            popup.ShowAt(this, rowPane, columnPane, row, column);
            // Saved for the flag test on the next call and for NotifyRangeUpdated.
            _showingCommentCell = new WorksheetReference((IWorksheet)workbook.ActiveSheet, row, column);
        }

        /// <summary>
        /// Routes a thread command on a range to the popup that shows it. An overlap with the
        /// commenting cell goes to the primary popup. Otherwise, an overlap with the showing cell
        /// goes to the primary popup when no commenting cell is set, and to the secondary one when
        /// it is, since ShowCommentPopup puts other cells there. Popups that are null are skipped.
        /// </summary>
        internal void NotifyRangeUpdated(IWorksheet worksheet, int row, int column, int row2, int column2, ThreadedCommandAction action, ICommentThreaded comment)
        {
            bool flag;
            if (!_commentingCell.IsEmpty && _commentingCell.Worksheet == worksheet)
            {
                flag = _commentingCell.Range.IsOverlapped(row, column, row2, column2);
            }
            else
            {
                flag = false;
            }
            bool flag2 = flag;
            if (flag2)
            {
                commentPopup?.ApplyCommand(action, comment);
            }
            else
            {
                bool flag3;
                if (!_showingCommentCell.IsEmpty && _showingCommentCell.Worksheet == worksheet)
                {
                    flag3 = _showingCommentCell.Range.IsOverlapped(row, column, row2, column2);
                }
                else
                {
                    flag3 = false;
                }
                bool flag4 = flag3;
                if (flag4)
                {
                    if (_commentingCell.IsEmpty)
                    {
                        commentPopup?.ApplyCommand(action, comment);
                    }
                    else
                    {
                        secondaryCommentPopup?.ApplyCommand(action, comment);
                    }
                }
            }
        }

        /// <summary>
        /// On the primary popup becoming visible after a keepOpen show, the thread is refreshed
        /// with true once, and both keep flags are cleared. A visible secondary popup is hidden.
        /// </summary>
        private void OnPrimaryPopupVisibleChanged(object sender, EventArgs e)
        {
            CellPopupForm popup = (CellPopupForm)sender;
            if (popup.Visible)
            {
                if (keepPopupOpen)
                {
                    commentPopup.UpdateThread(true);
                    keepPopupOpen = false;
                    commentPopup.keepOpen = false;
                }
                if (secondaryCommentPopup != null && secondaryCommentPopup.Visible)
                {
                    secondaryCommentPopup.HidePopup();
                }
            }
        }

        /// <summary>
        /// When the popup becomes visible, a pending keepOpen is used up by a single
        /// UpdateThread(false) and the popup is repainted. When it is hidden, the code checks
        /// whether no commenting cell is set or the popup sits on that cell. If so, a popup with
        /// HasShown set, or with a non-null IsFlat, becomes the commenting cell and its panes are
        /// saved. Otherwise, only that cell is repainted.
        /// </summary>
        private void OnPrimaryPopupChanged(object sender, EventArgs e)
        {
            ThreadedCommentContainer popup = (ThreadedCommentContainer)sender;
            if (popup.Visible)
            {
                if (popup.keepOpen)
                {
                    commentPopup.UpdateThread(false);
                    popup.keepOpen = false;
                }
                popup.Invalidate(invalidateChildren: true);
                return;
            }
            WorksheetReference commentingCell = _commentingCell;
            if (commentingCell.IsEmpty || (popup.CurrentSheet.AsWorksheet() == _commentingCell.Worksheet && popup.Row == _commentingCell.Range.Row && popup.Column == _commentingCell.Range.Column))
            {
                if (popup.IsFlat != null || popup.HasShown)
                {
                    _commentingCell = new WorksheetReference(popup.CurrentSheet.AsWorksheet(), popup.Row, popup.Column);
                    commentOffsetX = popup.viewRow;
                    commentOffsetY = popup.viewColumn;
                }
                else
                {
                    InvalidateCells(popup.Row, popup.Column, 1, 1);
                }
            }
        }

        /// <summary>
        /// The secondary popup appearing hides the primary one, mirroring the primary handler.
        /// </summary>
        private void OnSecondaryPopupVisibleChanged(object sender, EventArgs e)
        {
            CellPopupForm popup = (CellPopupForm)sender;
            if (popup.Visible && commentPopup != null && commentPopup.Visible)
            {
                commentPopup.HidePopup();
            }
            popup.Invalidate(invalidateChildren: true);
        }

        /// <summary>
        /// Clears the comment state; the three flags choose how much is cleared. The repaints come
        /// first because InvalidateReferenceInPane uses commentOffsetX/Y, which
        /// removeCommandCellViewModel then resets to 0. The secondary popup is disposed every time,
        /// while the primary one is disposed only when disposePopup is set.
        /// </summary>
        internal void ResetCommentState(bool disposePopup = false, bool resetShowingCell = false, bool removeCommandCellViewModel = true)
        {
            if (!_commentingCell.IsEmpty)
            {
                if (!_showingCommentCell.Equals(_commentingCell))
                {
                    if (!_showingCommentCell.IsEmpty)
                    {
                        InvalidateReferenceInPane(commentOffsetX, commentOffsetY, _showingCommentCell.Range);
                    }
                    // From here on, the showing cell equals the commenting cell, so a later
                    // resetShowingCell=false keeps it.
                    _showingCommentCell = _commentingCell;
                }
                InvalidateReferenceInPane(commentOffsetX, commentOffsetY, _commentingCell.Range);
            }
            if (removeCommandCellViewModel)
            {
                _commentingCell = WorksheetReference.Empty;
                commentOffsetX = 0;
                commentOffsetY = 0;
            }
            secondaryCommentPopup?.Dispose();
            secondaryCommentPopup = null;
            if (commentPopup != null)
            {
                ((CellPopupForm)commentPopup).HasShown = false;
            }
            if (resetShowingCell)
            {
                _showingCommentCell = WorksheetReference.Empty;
            }
            if (disposePopup)
            {
                commentPopup?.Dispose();
                commentPopup = null;
            }
            TemporaryExpandedCommentCell = WorksheetReference.Empty;
        }

        /// <summary>
        /// Clears all comment state and disposes the primary popup only when the removed comment
        /// is, by ==, the thread at the commenting cell on this view's sheet.
        /// </summary>
        internal void OnCommentRemoved(SheetView sheetView, ICommentThreaded comment)
        {
            if (!_commentingCell.IsEmpty && GetSheetView() == sheetView && sheetView.AsWorksheet().Cells[_commentingCell.Range.Row, _commentingCell.Range.Column].CommentThreaded == comment)
            {
                ResetCommentState(disposePopup: true, resetShowingCell: true);
            }
        }

        /// <summary>
        /// Brings the commenting cell back into view. It finds that cell's sheet in the owner's
        /// Sheets and changes ActiveSheetIndex only when needed. It then sets the active cell,
        /// repaints, and reopens the popup, kept open, at the saved panes. The loop stops at the
        /// first matching sheet.
        /// </summary>
        internal void ActivateCommentingSheet()
        {
            if (!_commentingCell.IsEmpty)
            {
                RalraNo owner = spreadControl;
                SheetViewCollection sheets = owner.Sheets;
                for (int i = 0; i < sheets.Count; i++)
                {
                    SheetView sheetView = sheets[i];
                    if (sheetView.AsWorksheet() == _commentingCell.Worksheet)
                    {
                        if (sheetView != owner.ActiveSheet)
                        {
                            owner.ActiveSheetIndex = i;
                        }
                        int row = _commentingCell.Range.Row;
                        int column = _commentingCell.Range.Column;
                        sheetView.SetActiveCell(row, column);
                        Owner.NotifyCellFullUpdate();
                        TemporaryExpandedCommentCell = new WorksheetReference(sheetView.AsWorksheet(), row, column);
                        ShowCommentPopup(commentOffsetX, commentOffsetY, row, column, sheetView.AsWorksheet().Cells[_commentingCell.Range.Row, _commentingCell.Range.Column].CommentThreaded, true, false, false, false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Without rich text, a call is ignored when there is no stored text and comment is null,
        /// or when all six key values equal the stored ones. The text falls back to richtext.Text.
        /// </summary>
        internal void ShowToolTip(int left, int top, int width, int height, string toolTipText, string comment, Point commentPos, int initialDelay = -1, RichText richtext = null)
        {
            if (richtext == null || richtext.Length == 0)
            {
                if (ToolTipText == null && comment == null || hoverRowIndex == left && hoverColumnIndex == top && LastTipRow == width && LastTipColumn == height && ToolTipKey == toolTipText && ToolTipText == comment)
                {
                    return;
                }
            }
            hoverRowIndex = left;
            hoverColumnIndex = top;
            LastTipRow = width;
            LastTipColumn = height;
            ToolTipKey = toolTipText;
            ToolTipText = comment ?? richtext?.Text;
            Timer timer = hoverTimer;
            // If the comment is empty and there is no rich text, the timer is stopped. The call
            // returns unless a mouse tooltip has text or activeTipPopup is visible; in that case
            // the timer restarts with the empty payload. With no timer at all, it simply returns.
            if (string.IsNullOrEmpty(comment) && richtext == null)
            {
                if (timer != null)
                {
                    if (timer.Enabled)
                    {
                        timer.Stop();
                    }
                    bool flag = string.IsNullOrEmpty(spreadControl.GetMouseToolTip(false)?.GetToolTip(spreadControl));
                    bool flag2 = activeTipPopup == null || !activeTipPopup.Visible;
                    if (flag && flag2)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            else if (timer == null)
            {
                timer = new Timer();
                timer.Tick += OnHoverTimerTick;
                hoverTimer = timer;
            }
            else
            {
                timer.Stop();
            }
            // The tick handler reads its payload from Tag, so Tag is set before any tick can run.
            timer.Tag = new Tuple<string, string, RichText, Point>(toolTipText, comment, richtext, commentPos);
            // A delay of 0 runs the tick at once; -1 selects the 500 ms default.
            if (initialDelay == 0)
            {
                OnHoverTimerTick(timer, null);
                return;
            }
            timer.Interval = ((initialDelay == -1) ? 500 : initialDelay);
            timer.Start();
        }

        /// <summary>
        /// Hides the tooltip by scheduling an empty one, with -1 in the width and height positions
        /// and a default 200 ms delay. Nothing happens while the left button is held.
        /// </summary>
        internal void HideToolTip(MouseEventArgs e = null, int delay = 200)
        {
            if (e == null || (e.Button & MouseButtons.Left) == MouseButtons.None)
            {
                ShowToolTip(0, 0, -1, -1, null, null, Point.Empty, delay);
            }
        }

        /// <summary>
        /// When reserved locations are not allowed, this returns true only for a cell that has a
        /// PivotTable.
        /// </summary>
        private bool CanEditLocation(SheetView sheetView, int row, int column)
        {
            if (!AllowEditorReservedLocationsInternal)
            {
                return sheetView.AsWorksheet().Cells[row, column].PivotTable != null;
            }
            return true;
        }
    }
}
