/*
 * Tracks one pinned comment cell in activeCellReferenceField (worksheet plus cell, with savedRow
 * and savedColumn holding the viewport coordinates it was shown at) and, in _abs, the cell whose
 * comment popup was shown most recently. ShowCommentEditor chooses between the primary
 * commentPopup, used for the pinned cell or when nothing is pinned, and a secondary bottomPanel
 * for other cells. The popups' visibility handlers hide one popup when the other appears and pin a
 * cell when the primary popup is hidden. SyncActiveCell, MoveActiveCellReference and
 * RestoreActiveSheetSelection keep the pinned reference in step with sheet activation, selection
 * and moved cells, and ResetEditingState clears it. Tooltips are queued through a lazily created
 * timer.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// True only when ws is the same worksheet object as the pinned reference's worksheet and
        /// the pinned range contains the cell; with nothing pinned the worksheet test decides the
        /// result.
        /// </summary>
        internal bool IsPointInActiveRange(GrapeCity.Spreadsheet.IWorksheet ws, int row, int column)
        {
            if (ws == activeCellReferenceField.Worksheet)
            {
                return activeCellReferenceField.Range.Contains(row, column);
            }
            return false;
        }
        internal void SyncActiveCell()
        {
            // The pinned worksheet is activated before GetSheetView is read, so the comparison
            // below uses the view that is current after activation.
            if (!activeCellReferenceField.IsEmpty && activeCellReferenceField.Worksheet != null)
            {
                ((GrapeCity.Spreadsheet.ISheet)activeCellReferenceField.Worksheet).Activate();
            }
            var sheetView = this.GetSheetView();
            if (sheetView == null) return;
            // If the pinned cell is on the current view, select it and show its thread again as a
            // normal update at the saved viewport coordinates.
            if (!activeCellReferenceField.IsEmpty && activeCellReferenceField.Worksheet == sheetView.Worksheet)
            {
                var row = activeCellReferenceField.Range.Row;
                var column = activeCellReferenceField.Range.Column;
                sheetView.SetActiveCell(row, column);
                spreadControl.m_nz();
                ShowCommentEditor(savedRow, savedColumn, row, column, sheetView.AsWorksheet().Cells[row, column].CommentThreaded, true);
                return;
            }

            // Otherwise show the popup for the view's own active cell as a view-change request,
            // which turns off auto-hide and locks the popup.
            var activeRowIndex = sheetView.ActiveRowIndex;
            var activeColumnIndex = sheetView.ActiveColumnIndex;
            var colHdrRow = GetActiveRowPane();
            var colHdrColumn = GetActiveColumnPane();
            ShowCommentEditor(colHdrRow, colHdrColumn, activeRowIndex, activeColumnIndex, sheetView.AsWorksheet().Cells[activeRowIndex, activeColumnIndex].CommentThreaded, false, true);
            // A cell without a thread is pinned only after ShowCommentEditor has run, so that call
            // still compares against the earlier pinned reference.
            if (sheetView.AsWorksheet().Cells[activeRowIndex, activeColumnIndex].CommentThreaded == null)
            {
                activeCellReferenceField = new WorksheetReference(sheetView.AsWorksheet(), activeRowIndex, activeColumnIndex);
                savedRow = colHdrRow;
                savedColumn = colHdrColumn;
            }
            InvalidateCells(activeRowIndex, activeColumnIndex, 1, 1);
        }
        /// <summary>
        /// Shifts the pinned cell by the block's offset when it lies inside the source block on the
        /// current view's worksheet. Example: block at (2,3) of 4x4 moved to (10,3); a pinned (4,5)
        /// lies in rows 2..5 and columns 3..6, so it becomes (4+10-2, 5+3-3) = (12,5).
        /// </summary>
        internal void MoveActiveCellReference(int startRow, int startColumn, int rowCount, int columnCount, int newStartRow, int newStartColumn)
        {
            var sheetView = this.GetSheetView();
            if (sheetView == null) return;
            if (!activeCellReferenceField.IsEmpty && activeCellReferenceField.Worksheet == sheetView.Worksheet && activeCellReferenceField.Range.Row >= startRow && activeCellReferenceField.Range.Row < startRow + rowCount && activeCellReferenceField.Range.Column >= startColumn && activeCellReferenceField.Range.Column < startColumn + columnCount)
            {
                var newRow = activeCellReferenceField.Range.Row + newStartRow - startRow;
                var newColumn = activeCellReferenceField.Range.Column + newStartColumn - startColumn;
                activeCellReferenceField = new WorksheetReference(sheetView.AsWorksheet(), newRow, newColumn);
            }
        }
        /// <summary>
        /// Builds inclusive end coordinates from the counts: tblRow 5 with tblRowCount 3 covers
        /// rows 5..7. A null ws matches any worksheet, and the result is false when there is no
        /// sheet view or nothing is pinned.
        /// </summary>
        internal bool IsActiveRangeOverlapping(int tblRow, int tblColumn, int tblRowCount, int tblColumnCount, GrapeCity.Spreadsheet.IWorksheet ws = null)
        {
            var sheetView = this.GetSheetView();
            if (sheetView != null)
            {
                if (ws == null || ws == activeCellReferenceField.Worksheet)
                {
                    if (!activeCellReferenceField.IsEmpty)
                    {
                        return activeCellReferenceField.Range.IsOverlapped(tblRow, tblColumn, tblRow + tblRowCount - 1, tblColumn + tblColumnCount - 1);
                    }
                }
            }
            return false;
        }
        private GrapeCity.Spreadsheet.WorksheetReference ActiveCellReference
        {
            get { return activeCellReferenceField; }
            set { activeCellReferenceField = value; }
        }
        /// <summary>
        /// Property over _abs: ShowCommentEditor stores the last shown cell here, and
        /// ResetEditingState copies the pinned reference into it.
        /// </summary>
        private GrapeCity.Spreadsheet.WorksheetReference ColumnSelectionReference
        {
            get { return _abs; }
            set { _abs = value; }
        }
        /// <summary>
        /// Resets only when the pinned cell is inside the range but is not its top-left cell.
        /// Example: a range starting at (3,3) resets for a pinned (4,3) but keeps a pinned (3,3).
        /// The reset clears the pinned reference and keeps the popup objects.
        /// </summary>
        internal void HideEditorForRange(GrapeCity.Spreadsheet.Reference clientViewRange)
        {
            if (activeCellReferenceField.IsEmpty)
                return;
            var pos = activeCellReferenceField.Range;
            var row = pos.Row;
            var column = pos.Column;
            if (clientViewRange.Contains(row, column)
                    && (clientViewRange.Row != row || clientViewRange.Column != column))
            {
                ResetEditingState(false, false);
            }
        }
        internal void ShowCommentEditor(int clientViewX, int clientViewY, int row, int column, GrapeCity.Spreadsheet.ICommentThreaded threadedComment, bool isNormalUpdateRequest = false, bool isFromViewChanged = false, bool setImmediatelyray = false, bool gotoNotesPanel = false)
        {
            if (IsModelessFormShowing)
                return;
            var notesPanel = this.commentPopup;
            // If the primary popup is already visible for the same sheet, viewport and cell, it is
            // only refreshed, and only when the caller is a view change.
            if (notesPanel != null && notesPanel.Visible && notesPanel.ActiveSheetView == Sheets[activeSheet] && notesPanel.viewportRow == clientViewX && notesPanel.viewportColumn == clientViewY && notesPanel.AnchorRow == row && notesPanel.AnchorColumn == column)
            {
                if (isFromViewChanged)
                    notesPanel.UpdateEditor(false);
                return;
            }
            var bk = spreadControl.Workbook;
            // The sheet and its active cell come from the workbook, not from this view's
            // arguments.
            var xlSheet = ((GrapeCity.Spreadsheet.Workbook)bk).ActiveSheet;
            var xlCell = xlSheet.ActiveCell;
            bool isEqualToPosition = false;
            // True when the requested cell is the one whose popup was shown last, on the
            // workbook's active sheet.
            if (!_abs.IsEmpty)
            {
                if (_abs.Worksheet == xlSheet && row == _abs.Range.Row && column == _abs.Range.Column)
                    isEqualToPosition = true;
            }
            // The primary popup is created once and its two handlers are subscribed once;
            // ResetEditingState may dispose it, after which it is created again here.
            if (this.commentPopup == null)
            {
                this.commentPopup = notesPanel = new ThreadedCommentPopup(1000, 200);
                notesPanel.VisibleChanged += this.OnEditorPopupVisibleChanged;
                notesPanel.PopupVisibilityChanged += this.OnEditorPopupClosed;
            }
            bool isActiveCell = row == xlCell.Row && column == xlCell.Column;
            if (isActiveCell)
            {
                this.SelectedCellReference = new GrapeCity.Spreadsheet.WorksheetReference((GrapeCity.Spreadsheet.IWorksheet)xlSheet, row, column);
            }
            bool isSecodaryNotePanel = false;
            // Defaults taken from isFromViewChanged; the pinned-cell branch below overrides some
            // of them.
            notesPanel.AutoHideEnabled = !isFromViewChanged;
            ((AutoHidePopup)notesPanel).LayoutInitialized = isFromViewChanged;
            keepPopupOpen = isNormalUpdateRequest;
            notesPanel.locked = isFromViewChanged;
            // Requesting the pinned cell shows the primary popup in read mode without auto-hide
            // and returns before _abs is updated; any other cell goes to bottomPanel so the pinned
            // popup stays in place.
            if (!ActiveCellReference.IsEmpty)
            {
                if (xlSheet == ActiveCellReference.Worksheet && row == ActiveCellReference.Range.Row && column == ActiveCellReference.Range.Column)
                {
                    notesPanel.SetEditorMode(false);
                    ((AutoHidePopup)notesPanel).LayoutInitialized = true;
                    notesPanel.AutoHideEnabled = false;
                    if (isNormalUpdateRequest)
                    {
                        notesPanel.locked = true;
                        notesPanel.Padding = new Padding(4);
                    }
                    // The popup takes focus only for a request that is neither immediate nor a
                    // normal update.
                    notesPanel.focusOwnerOnShow = !setImmediatelyray && !isNormalUpdateRequest;
                    notesPanel.ShowForCell(this, clientViewX, clientViewY, row, column);
                    return;
                }
                isSecodaryNotePanel = true;
                if (this.bottomPanel == null)
                {
                    this.bottomPanel = new ThreadedCommentPopup(1000, 200);
                    this.bottomPanel.VisibleChanged += this.OnSecondaryPopupVisibleChanged;
                }
                notesPanel = this.bottomPanel;
            }
            // Hiding first lets ShowForCell below show the popup again with the new settings.
            if (notesPanel.Visible)
            {
                notesPanel.HidePopup();
            }
            // A repeat request for the last shown cell switches the popup into editor mode, reset
            // first when it is the active cell, instead of loading the thread again;
            // gotoNotesPanel forces the thread to load.
            if (isEqualToPosition && !gotoNotesPanel)
            {
                if (isActiveCell)
                    notesPanel.ResetEditor();
                notesPanel.SetEditorMode(true);
            }
            else
            {
                notesPanel.ShowThread(bk, threadedComment, row, column, this.spreadControl.ActiveSkin.ContextMenuRenderer, isSecodaryNotePanel);
            }
            notesPanel.focusOwnerOnShow = !setImmediatelyray && !isFromViewChanged && !isNormalUpdateRequest;
            notesPanel.ShowForCell(this, clientViewX, clientViewY, row, column);

            // Recorded for the isEqualToPosition test on the next call.
            this.ColumnSelectionReference = new GrapeCity.Spreadsheet.WorksheetReference((GrapeCity.Spreadsheet.IWorksheet)xlSheet, row, column);
        }

        /// <summary>
        /// Sends the command to the primary popup when the pinned cell overlaps the block.
        /// Otherwise, when the last shown cell overlaps, it goes to the primary popup if nothing is
        /// pinned and to bottomPanel if something is. A popup that does not exist is skipped.
        /// </summary>
        internal void ApplyCommentCommand(GrapeCity.Spreadsheet.IWorksheet ws, int startRow, int startColumn, int rowCount, int columnCount, GrapeCity.Spreadsheet.Commands.ThreadedCommandAction action, GrapeCity.Spreadsheet.ICommentThreaded threadedComment)
        {
            if (!activeCellReferenceField.IsEmpty && activeCellReferenceField.Worksheet == ws && activeCellReferenceField.Range.IsOverlapped(startRow, startColumn, rowCount, columnCount))
            {
                this.commentPopup?.ExecuteCommand(action, threadedComment);
                return;
            }

            if (!_abs.IsEmpty && _abs.Worksheet == ws && _abs.Range.IsOverlapped(startRow, startColumn, rowCount, columnCount))
            {
                if (activeCellReferenceField.IsEmpty)
                {
                    this.commentPopup?.ExecuteCommand(action, threadedComment);
                    return;
                }

                bottomPanel?.ExecuteCommand(action, threadedComment);
            }
        }

        /// <summary>
        /// On becoming visible, finishes a pending normal update by refreshing the editor, clearing
        /// keepPopupOpen and unlocking, and hides the secondary panel.
        /// </summary>
        private void OnEditorPopupVisibleChanged(object sender, EventArgs e)
        {
            var control = (AutoHidePopup)sender;
            if (control.Visible)
            {
                //reset
                if (keepPopupOpen)
                {
                    commentPopup.UpdateEditor(true);
                    keepPopupOpen = false;
                    commentPopup.locked = false;
                }
                if (bottomPanel != null && bottomPanel.Visible)
                {
                    bottomPanel.HidePopup();
                }
            }
        }

        /// <summary>
        /// On show, unlocks a locked popup after refreshing it. On hide, when nothing is pinned or
        /// the popup is anchored at the pinned cell, the anchor is pinned with its viewport
        /// coordinates if BorderEnabled is non-null or the layout was initialized; otherwise only
        /// the anchor cell is repainted.
        /// </summary>
        private void OnEditorPopupClosed(object sender, EventArgs e)
        {
            var notesPanel = (ThreadedCommentPopup)sender;
            if (notesPanel.Visible)
            {
                //reset
                if (notesPanel.locked)
                {
                    this.commentPopup.UpdateEditor(false);
                    notesPanel.locked = false;
                }
                notesPanel.Invalidate(true);
            }
            else
            {
                if (activeCellReferenceField.IsEmpty || (notesPanel.ActiveSheetView.AsWorksheet() == activeCellReferenceField.Worksheet && notesPanel.AnchorRow == activeCellReferenceField.Range.Row && notesPanel.AnchorColumn == activeCellReferenceField.Range.Column))
                {
                    if (notesPanel.BorderEnabled != null || notesPanel.LayoutInitialized)
                    {
                        activeCellReferenceField = new WorksheetReference(notesPanel.ActiveSheetView.AsWorksheet(), notesPanel.AnchorRow, notesPanel.AnchorColumn);
                        savedRow = notesPanel.viewportRow;
                        savedColumn = notesPanel.viewportColumn;
                    }
                    else
                    {
                        InvalidateCells(notesPanel.AnchorRow, notesPanel.AnchorColumn, 1, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Showing the secondary panel hides the primary popup, so the two are not visible
        /// together.
        /// </summary>
        private void OnSecondaryPopupVisibleChanged(object sender, EventArgs e)
        {
            var notesPanel = (ThreadedCommentPopup)sender;
            if (notesPanel.Visible && this.commentPopup != null && this.commentPopup.Visible)
            {
                this.commentPopup.HidePopup();
            }
            notesPanel.Invalidate(true);
        }

        /// <summary>
        /// Repaints the last shown and pinned cells at the saved viewport coordinates before
        /// anything is cleared, then copies the pinned reference into ColumnSelectionReference.
        /// With upToUser false the pinned cell is kept. bottomPanel is always disposed, and
        /// closeImmediately disposes the primary popup too.
        /// </summary>
        internal void ResetEditingState(bool closeImmediately = false, bool reAssignNotePanel = false, bool upToUser = true)
        {
            if (!activeCellReferenceField.IsEmpty)
            {
                // When the two references are equal the same cell is repainted only once, at the
                // line after this block.
                if (!ColumnSelectionReference.Equals(activeCellReferenceField))
                {
                    if (!ColumnSelectionReference.IsEmpty)
                        InvalidateReference(savedRow, savedColumn, ColumnSelectionReference.Range);
                    ColumnSelectionReference = activeCellReferenceField;
                }
                InvalidateReference(savedRow, savedColumn, activeCellReferenceField.Range);
            }
            if (upToUser)
            {
                activeCellReferenceField = WorksheetReference.Empty;
                savedRow = 0;
                savedColumn = 0;
            }
            bottomPanel?.Dispose();
            bottomPanel = null;
            if (this.commentPopup != null)
            {
                ((AutoHidePopup)this.commentPopup).LayoutInitialized = false;
            }
            if (reAssignNotePanel)
                ColumnSelectionReference = WorksheetReference.Empty;
            if (closeImmediately)
            {
                this.commentPopup?.Dispose();
                this.commentPopup = null;
            }

            this.SelectedCellReference = WorksheetReference.Empty;
        }

        /// <summary>
        /// Only a removal of the thread on the pinned cell of the current view triggers the reset,
        /// which also disposes the primary popup and forgets the last shown cell.
        /// </summary>
        internal void OnCommentRemoved(SheetView sheetView, GrapeCity.Spreadsheet.ICommentThreaded threadedComment)
        {
            if (activeCellReferenceField.IsEmpty)
                return;
            if (this.GetSheetView() != sheetView)
                return;
            if (sheetView.AsWorksheet().Cells[activeCellReferenceField.Range.Row, activeCellReferenceField.Range.Column].CommentThreaded == threadedComment)
                ResetEditingState(true, true);
        }

        /// <summary>
        /// Finds the first sheet whose worksheet is the pinned one, switches tabs only when it is
        /// not already active, selects the cell and shows its thread again as a normal update. If
        /// no sheet matches, nothing changes.
        /// </summary>
        internal void RestoreActiveSheetSelection()
        {
            if (activeCellReferenceField.IsEmpty)
                return;
            var Spread = this.spreadControl;
            var sheets = Spread.Sheets;
            for (int i = 0; i < sheets.Count; i++)
            {
                var sv = sheets[i];
                if (sv.AsWorksheet() == activeCellReferenceField.Worksheet)
                {
                    if (sv != Spread.ActiveSheet)
                        Spread.ActiveSheetIndex = i;
                    var row = activeCellReferenceField.Range.Row;
                    var column = activeCellReferenceField.Range.Column;
                    sv.SetActiveCell(row, column);
                    this.Owner.m_nz();
                    this.SelectedCellReference = new GrapeCity.Spreadsheet.WorksheetReference(sv.AsWorksheet(), row, column);
                    ShowCommentEditor(savedRow, savedColumn, row, column, sv.AsWorksheet().Cells[activeCellReferenceField.Range.Row, activeCellReferenceField.Range.Column].CommentThreaded, true);
                    break;
                }
            }
        }

        internal void ShowTooltip(int clientViewX, int clientViewY, int row, int column, string toolTipText, string toolTipTextAddition, Point toolTipLocation, int delayTime = -1, RichText toolTipRichText = null)
        {
            // Without rich text, a request is dropped when there is no new or earlier addition
            // text, or when it repeats the last stored request exactly.
            if (toolTipRichText == null || toolTipRichText.Length == 0)
            {
                //prevent double toolip layer showing.
                if ((hyperLinkText == null && toolTipTextAddition == null) || (currentSheetIndex == clientViewX && currentColumnIndex == clientViewY && this.TipRowIndex == row && TipColumnIndex == column && tooltipKey == toolTipText && hyperLinkText == toolTipTextAddition))
                    return;
            }
            this.currentSheetIndex = clientViewX;
            this.currentColumnIndex = clientViewY;
            this.TipRowIndex = row;
            this.TipColumnIndex = column;
            this.tooltipKey = toolTipText;
            // When there is no addition text, the rich text's plain text is stored for the repeat
            // check.
            this.hyperLinkText = toolTipTextAddition != null ? toolTipTextAddition : toolTipRichText?.Text;

            Timer toolTipTimer = this.tooltipTimer;

            //stop the timer if commnetcontent is empty
            if (string.IsNullOrEmpty(toolTipTextAddition) && toolTipRichText == null)
            {
                // With no content, a pending tip is stopped. The request only goes on to the tick
                // handler when a mouse tooltip or the note window may still be showing; with no
                // timer it ends here.
                if (toolTipTimer != null)
                {
                    if (toolTipTimer.Enabled)
                        toolTipTimer.Stop();

                    var isToolTipEmpty = string.IsNullOrEmpty(this.spreadControl.GetMouseToolTip(false)?.GetToolTip(this.spreadControl));
                    var isCommentHidden = NoteWindow == null || !NoteWindow.Visible;
                    if (isToolTipEmpty && isCommentHidden)
                        return;
                }
                else
                    return;
            }
            else
            {
                // The timer is created once and kept in tooltipTimer; later requests restart it.
                if (toolTipTimer == null)
                {
                    toolTipTimer = new Timer();
                    toolTipTimer.Tick += this.OnToolTipTimerTick;
                    this.tooltipTimer = toolTipTimer;
                }
                else
                    toolTipTimer.Stop();
            }
            // The tag carries the whole request for OnToolTipTimerTick.
            toolTipTimer.Tag = new Tuple<string, string, RichText, Point>(toolTipText, toolTipTextAddition, toolTipRichText, toolTipLocation);
            //bug 39788 to force the updating of tooltip
            if (delayTime == 0)
            {
                // A zero delay runs the tick handler at once, with null event args.
                OnToolTipTimerTick(toolTipTimer, null);
                return;
            }

            // -1 selects the 500 ms default; any other value is used as given, as the 200 ms from
            // HideTooltipForMouse.
            toolTipTimer.Interval = (delayTime == -1 ? 500 : delayTime);
            toolTipTimer.Start();
        }

        internal void HideTooltipForMouse(MouseEventArgs e = null, int defaultWaitingTime = 200)
        {
            // Ignored while the left button is held; otherwise sends an empty request at row and
            // column -1.
            if (e == null || (e.Button & MouseButtons.Left) == 0)
            {
                ShowTooltip(0, 0, -1, -1, null, null, Point.Empty, defaultWaitingTime);

            }
        }

        /// <summary>
        /// True whenever EffectiveAllowSheetTabEdit is true, without reading the cell; otherwise
        /// true only when the cell has a pivot table.
        /// </summary>
        private bool HasPivotCellAt(SheetView sv, int row, int column)
        {
            return EffectiveAllowSheetTabEdit || ((GrapeCity.Spreadsheet.Worksheet)sv.Worksheet).Cells[row, column].PivotTable != null;
        }
    }
}
