/*
 * Records and reverses a cut that removes only cell data from a sheet. PerformUndoAction does the
 * cut itself: it selects the range, removes the cells' contents and refits row heights. It then
 * reads the CellInfoRange on the clipboard into cellInfo, and Undo pastes that back into the same
 * range. One path runs when no sheet view was given and the view shows row headers; it deletes the
 * selection and also saves row auto-heights and a range-actions command for Undo. The other path
 * clears the clipboard range of the given sheet view. Undo depends on state that PerformUndoAction
 * fills in, so it must run afterwards.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// This UndoRedo action is used to undo the clipboard cut operation that cuts only the data.
    /// </summary>
    public class ClipboardCutDataOnlyUndoAction : UndoAction
    {
        /// <summary>
        /// The sheet view.
        /// </summary>
        protected SheetView sheetView;
        /// <summary>
        /// The cut range.
        /// </summary>
        protected FarPoint.Win.Spread.Model.CellRange cellRange;
        /// <summary>
        /// The cell infomation.
        /// </summary>
        protected CellInfoRange cellInfo;
        /// <summary>
        /// The text. This field is not used.
        /// </summary>
        protected string text;

        /// <summary>
        /// Row auto-heights captured before the delete, starting at cellRange.Row; null when the
        /// AutoRowHeight legacy behavior is on, in which case Undo skips restoring them.
        /// </summary>
        private int[]                  savedAutoHeights;
        /// <summary>
        /// Holds state captured before the delete so Undo can roll back table, merge, condition and
        /// similar structures. It is set only on the selection-delete path when Style legacy
        /// behavior is off; otherwise it stays null.
        /// </summary>
        private GrapeCity.Spreadsheet.Commands.Command rangeActionsCommand;

        /// <summary>
        /// Initializes a new instance of the action.
        /// </summary>
        public ClipboardCutDataOnlyUndoAction()
        {
        }


        /// <summary>
        /// Initializes the instance with a sheet view, the row index, column index, row count and column count.
        /// </summary>
        /// <param name="sheetView">The sheet view.</param>
        /// <param name="row">The zero-based row index of the cut range.</param>
        /// <param name="column">The zero-based column index of the cut range.</param>
        /// <param name="rowCount">The row count of the cut range.</param>
        /// <param name="columnCount">The column count of the cut range.</param>
        public ClipboardCutDataOnlyUndoAction(SheetView sheetView, int row, int column, int rowCount, int columnCount)
        {
            this.sheetView = sheetView;
            this.cellRange = new FarPoint.Win.Spread.Model.CellRange(row, column, rowCount, columnCount);
        }

        /// <summary>
        /// This method is called when the undo buffer has been created and before this command is added to it.
        /// 
        /// Modifying the undo step here should be avoided.
        /// </summary>
        /// <returns>False to have this action removed from the undo queue.</returns>
        protected override bool SaveUndoState()
        {
            // Nothing is captured here; true keeps the action queued, and the state Undo needs is
            // collected inside PerformUndoAction instead.
            return true;
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        /// <param name="sender">The object that raised the action.</param>
        /// <returns>False to have this action removed from the undo queue.</returns>
        public override bool PerformUndoAction(object sender)
        {
            // The original cursor is kept so the finally block can put it back on every return
            // path, including the early returns.
            Cursor current = Cursor.Current;
            if (current != Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            try
            {
                SpreadView spreadView = sender as SpreadView;
                if ((spreadView != null) && spreadView.GetActiveWorkbook().EditMode)
                {
                    // Editing is in progress in the workbook, so the cut is refused and false
                    // drops the action from the undo queue.
                    return false;
                }

                bool succeeded = true;
                Exception error = null;

                // This path needs a SpreadView sender, because both the sheet view and the cells
                // to delete come from it.
                if ((sheetView == null) && (spreadView != null) && spreadView.ShowRowHeaders)
                {
                    sheetView = spreadView.GetSheetView();
                    RalraNo owner = spreadView.Owner;

                    // SetSelection
                    if (sheetView != null)
                    {
                        // Range-actions state is captured only when an owner exists and the Style
                        // legacy behavior is not set.
                        bool flag = (owner != null) && ((owner.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None);

                        // cellRange is null only after the parameterless constructor; the range is
                        // then taken from the sheet instead of being applied to it.
                        if (cellRange == null)
                        {
                            int selectionCount = sheetView.SelectionModel.Count;
                            if (selectionCount > 0)
                            {
                                // With several selections, only the last one added is cut.
                                cellRange = sheetView.GetSelection(selectionCount - 1);
                            }
                            else
                            {
                                // With no selection, the cut covers just the active cell, as a 1x1
                                // range.
                                cellRange = new FarPoint.Win.Spread.Model.CellRange(sheetView.ActiveRowIndex,
                                                                      sheetView.ActiveColumnIndex,
                                                                      1, 1);
                            }
                        }
                        else if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                        {
                            sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                        }
                        if (flag)
                        {
                            GrapeCity.Spreadsheet.ManipulationOptions manipulationOptions = GrapeCity.Spreadsheet.ManipulationOptions.ExpandingRowTables
                               | GrapeCity.Spreadsheet.ManipulationOptions.ExpandingColumnTables
                               | GrapeCity.Spreadsheet.ManipulationOptions.TableFormatting
                               | GrapeCity.Spreadsheet.ManipulationOptions.SharedFormulas
                               | GrapeCity.Spreadsheet.ManipulationOptions.MergedRanges
                               | GrapeCity.Spreadsheet.ManipulationOptions.Conditions
                               | GrapeCity.Spreadsheet.ManipulationOptions.LinkedRanges
                               | GrapeCity.Spreadsheet.ManipulationOptions.HyperLinks
                               | GrapeCity.Spreadsheet.ManipulationOptions.ForcedRowRangeExpansion
                               | GrapeCity.Spreadsheet.ManipulationOptions.ForcedColumnRangeExpansion
                               | GrapeCity.Spreadsheet.ManipulationOptions.OutlineRowExpansion
                               | GrapeCity.Spreadsheet.ManipulationOptions.OutlineColumnExpansion
                               | GrapeCity.Spreadsheet.ManipulationOptions.SlicerOrTimeline;
                            
                            // A -1 row or column index marks a range spanning whole columns or
                            // rows, so span handling is added to the options.
                            if (cellRange.Row == -1 || cellRange.Column == -1)
                            {
                                manipulationOptions |= SheetView.SpanManipulationOption;
                            }
                            GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[] { new GrapeCity.Spreadsheet.Reference(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2) };
                            rangeActionsCommand = new GrapeCity.Spreadsheet.Commands.RangeActionsCommand((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, references, manipulationOptions);
                            // The snapshot must be taken before DeleteSelection changes the cells,
                            // because Undo(true) later restores this pre-cut state.
                            rangeActionsCommand.SaveUndoState();
                        }
                        if ((owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None)
                        {
                            // Heights are read before the delete so Undo can restore the rows
                            // exactly as they were, not as refitted afterwards.
                            savedAutoHeights = GrapeCity.Spreadsheet.Win.WorksheetExtension.GetAutoHeights((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, cellRange.Row, cellRange.Row2, true);
                        }
                        else
                        {
                            savedAutoHeights = null;
                        }
                        try
                        {
                            // Failures are caught rather than rethrown, so layouts are still reset
                            // and the rollback and edit-error report below still run.
                            spreadView.DeleteSelection();                            
                        }
                        catch (Exception e)
                        {
                            succeeded = false;
                            error = e;
                        }
                        if(succeeded && (owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None)
                        {
                            // Rows are refitted only after a successful delete, because removing
                            // content can change the height each row needs.
                            sheetView.Worksheet.AutoFitRow(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, true);
                        }

                        //save this information for undo process.
                        IDataObject iDataObject = Clipboard.GetDataObject();
                        if (iDataObject != null)
                        {
                            // If the clipboard has no CellInfoRange, cellInfo becomes null and
                            // Undo later returns false without restoring anything.
                            cellInfo = (CellInfoRange)iDataObject.GetData(typeof(CellInfoRange));
                        }

                        spreadView.ResetAllLayouts(false);
                        if (!succeeded)
                        {
                            // Rolls back whatever the failed delete managed to change, using the
                            // state saved above, before the error is reported.
                            this.Undo(sender);
                            if (spreadView != null)
                            {
                                // The failure reaches the owner as an edit error at the range's
                                // top-left cell, carrying the caught exception.
                                spreadView.Owner.RaiseEditError(spreadView, false, EditError.None, cellRange.Row, cellRange.Column, "Clipboard cut failed.", error, false);
                            }
                        }
                        // False on failure also removes this action from the undo queue.
                        return succeeded;
                    }
                    // The view yielded no sheet view, so there is nothing to cut.
                    return false;
                }

                // This path captures neither auto-heights nor range-actions state, so its Undo
                // only pastes the saved cells back.
                if (cellRange.IsValidRange(sheetView, false))
                {
                    // Make sure this is inside the valid range and set the active cell.
                    sheetView.SetActiveCell(Math.Max(cellRange.Row, 0), Math.Max(cellRange.Column, 0));
                    if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                    {
                        // Selection is changed only when the view allows cell block selection, or
                        // when there is no SpreadView to ask.
                        sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                    }
                    try
                    {
                        // Same error handling as the other path: a failure is recorded and rolled
                        // back below instead of escaping.
                        sheetView.ClearClipboardRange();
                    }
                    catch (Exception e)
                    {
                        succeeded = false;
                        error = e;
                    }
                    if (succeeded)
                    {
                        var owner = spreadView.Owner;
                        if ((owner.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == LegacyBehaviors.None)
                        {
                            sheetView.Worksheet.AutoFitRow(cellRange.Row, cellRange.Column, cellRange.Row2, cellRange.Column2, false, true);
                        }
                    }

                    //save this information for undo process.
                    IDataObject iDataObject = Clipboard.GetDataObject();
                    if (iDataObject != null)
                    {
                        cellInfo = (CellInfoRange)iDataObject.GetData(typeof(CellInfoRange));
                    }

                    spreadView.ResetAllLayouts(false);
                    if (!succeeded)
                    {
                        // The rollback pastes back cellInfo read just above, so it can restore
                        // only what the clipboard holds.
                        this.Undo(sender);
                        if (spreadView != null)
                        {
                            spreadView.Owner.RaiseEditError(spreadView, false, EditError.None, cellRange.Row, cellRange.Column, "Clipboard cut failed.", error, false);
                        }
                    }
                    return succeeded;
                }
                return false;
            }
            finally
            {
                Cursor.Current = current;
            }
        }

        /// <summary>
        /// Undoes the action.
        /// </summary>
        /// <param name="sender">The object that raised the action.</param>
        /// <returns>True if the UI is to be refreshed.</returns>
        public override bool Undo(object sender)
        {
            // An invalid range, or no cellInfo captured during the cut, makes Undo return false
            // with nothing restored.
            if (cellRange.IsValidRange(sheetView, false))
            {
                //Set selection to the range.
                SpreadView spreadView = sender as SpreadView;
                if (spreadView == null || (spreadView.SelectionBlockFlags & SelectionBlockOptions.Cells) == SelectionBlockOptions.Cells)
                {
                    sheetView.SelectionModel.SetSelection(cellRange.Row, cellRange.Column, cellRange.RowCount, cellRange.ColumnCount);
                }
                if (cellInfo != null)
                {
                    DataObject gData = new DataObject();
                    gData.SetData(cellInfo);
                    // The current flag is saved so the finally block can restore it even if the
                    // paste throws.
                    bool undo = sheetView.IsSerializationPending;
                    sheetView.IsSerializationPending = true;
                    try
                    {
                        bool pasted;
                        // The saved cells are pasted with all paste options, using a data object
                        // built in memory, into the original cut range.
                        sheetView.PasteFromClipboard(ClipboardPasteOptions.All, gData, cellRange, -1, -1, false, null, null, out pasted, true, true, GrapeCity.Spreadsheet.ManipulationOptions.None);
                    }
                    finally
                    {
                        sheetView.IsSerializationPending = undo;
                    }
                    // Heights are applied after the paste, so they end up as the rows' final
                    // values rather than being overwritten by it.
                    if (savedAutoHeights != null)
                    {
                        GrapeCity.Spreadsheet.Win.WorksheetExtension.SetAutoHeights((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet, savedAutoHeights, cellRange.Row);
                    }
                    if (rangeActionsCommand != null)
                    {
                        // The structural rollback runs last, after both data and heights are back
                        // in place.
                        rangeActionsCommand.Undo(true);
                    }
                    spreadView.ResetAllLayouts(false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The description of the undo/redo action including the action being undone/redone and its result.
        /// </summary>
        /// <returns>A description of the UndoRedoAction.</returns>
        public override string ToString()
        {
            // The text comes from localized resources under the cut-action key, so it follows the
            // current UI language.
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Cut", null);
        }

    }
} // FarPoint.Win.Spread.UndoRedo
