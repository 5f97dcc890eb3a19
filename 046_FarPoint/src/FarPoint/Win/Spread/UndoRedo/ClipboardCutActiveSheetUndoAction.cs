/*
 * Cuts the active sheet to the clipboard as an undoable step and puts it back on undo.
 * PerformUndoAction first records the sheet, its index and a dependent-formula snapshot through
 * SaveUndoState. It then places the SheetView in a DataObject, adds a MemoryStream from a
 * whole-sheet cut command when the Style legacy behavior is off, sets the clipboard and removes
 * the sheet. Undo reinserts that same SheetView at its recorded index and reapplies the snapshot.
 * A wait cursor and Parser.LocalSupport.ignoreLocalSupport are set while it runs and put back
 * afterwards.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    public class ClipboardCutActiveSheetUndoAction : UndoAction
    {
        /// <summary>
        /// Set from the sender on every PerformUndoAction and Undo call, so each call works against
        /// whichever SpreadView passes itself in.
        /// </summary>
        private SpreadView spreadView;
        /// <summary>
        /// The same SheetView object is put on the clipboard, removed from the view, and later
        /// reinserted by Undo.
        /// </summary>
        private SheetView sheet;
        private int sheetIndex;
        /// <summary>
        /// Snapshot returned by GetDependentCells; it is null between an Undo and the next capture.
        /// </summary>
        private Dictionary<string, FormulaSnapshot> dependentFormulas;

        public ClipboardCutActiveSheetUndoAction()
        {
        }

        public override bool PerformUndoAction(object sender)
        {
            // Remembered so the finally block can bring back whatever cursor was showing before
            // the wait cursor.
            Cursor cursor = Cursor.Current;
            if (cursor != Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            try
            {
                bool flag = false;
                this.spreadView = sender as SpreadView;
                if (this.spreadView == null)
                {
                    flag = false;
                }
                else
                {
                    if (this.SaveUndoState())
                    {
                        // The previous parser setting is kept here and restored in the inner
                        // finally, even when the cut throws.
                        bool flag0 = Parser.LocalSupport.ignoreLocalSupport;
                        try
                        {
                            Parser.LocalSupport.ignoreLocalSupport = true;
                            // The recorded sheet is activated before the clipboard data is built,
                            // since the active sheet may have changed before a redo.
                            if (this.spreadView.ActiveSheetIndex != this.sheetIndex)
                            {
                                this.spreadView.ActiveSheetIndex = this.sheetIndex;
                            }
                            DataObject ev = new DataObject();
                            ev.SetData(typeof(SheetView).FullName, this.sheet);
                            // The stream from the cut command is added only when the Style legacy
                            // behavior is off; otherwise the clipboard carries just the SheetView.
                            if ((this.spreadView != null) && (this.spreadView.Owner.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
                            {
                                // The range spans the whole sheet: with 100 rows and 26 columns it
                                // is rows 0 to 99 and columns 0 to 25.
                                GrapeCity.Spreadsheet.Commands.Command command = new GrapeCity.Spreadsheet.Commands.LegacyClipboardCutCommand(this.sheet.Worksheet, 0, 0, this.sheet.RowCount - 1, this.sheet.ColumnCount - 1,
                                    GrapeCity.Spreadsheet.ManipulationOptions.ClearControlCellReferences | 
                                    GrapeCity.Spreadsheet.ManipulationOptions.ClearARH);
                                var wb = this.spreadView.Owner.Workbook;
                                var result = wb.WorkbookSet.CommandManager.Execute(command, wb, true);
                                // The as cast stores null when the command result's CustomData is
                                // not a MemoryStream.
                                ev.SetData(typeof(MemoryStream).FullName, result.CustomData as MemoryStream);
                            }
                            Clipboard.SetDataObject(ev);
                            flag = true;
                        }
                        catch (Exception exception)
                        {
                            // A failure here leaves flag false, so the sheet is not removed below.
                            this.spreadView.Owner.RaiseErrorWithDefaults(this.spreadView, false, default(EditError), -1, -1, exception.Message, exception, false);
                            flag = false;
                        }
                        finally
                        {
                            Parser.LocalSupport.ignoreLocalSupport = flag0;
                        }
                        if (flag)
                        {
                            // Recalculation of dependent formulas is switched off on the sheet's
                            // model before removal; Undo switches it back on after reinsertion.
                            if (this.spreadView.Sheets[this.sheetIndex].DataModel is DefaultSheetDataModel)
                            {
                                ((DefaultSheetDataModel)this.spreadView.Sheets[this.sheetIndex].DataModel).NotRecalculateDependentFormulas = true;
                            }
                            // Removal comes only after the clipboard was set, so a failed copy
                            // keeps the sheet in place.
                            this.spreadView.Sheets.RemoveSheetCore(this.sheetIndex, true, false, true);
                        }
                    }
                }
                return flag;
            }
            catch (Exception exception2)
            {
                if (this.spreadView != null)
                {
                    this.spreadView.Owner.RaiseErrorWithDefaults(this.spreadView, false, default(EditError), -1, -1, exception2.Message, exception2, false);
                }
                return false;
            }
            finally
            {
                Cursor.Current = cursor;
                if (this.spreadView != null)
                {
                    // Runs on every exit once a SpreadView was given, including failures.
                    this.spreadView.Owner.OnModelChanged();
                }
            }
        }

        /// <summary>
        /// Captures state once. A later call keeps the first sheet and index, so redo cuts the same
        /// sheet again, and takes the formula snapshot again when Undo dropped it.
        /// </summary>
        protected override bool SaveUndoState()
        {
            if ((this.sheet == null) && (this.spreadView != null))
            {
                this.sheet = this.spreadView.GetSheetView();
                if (this.sheet != null)
                {
                    this.sheetIndex = this.spreadView.Sheets.IndexOf(this.sheet);
                }
            }
            // The (-1,-1,-1,-1) range is passed to collect the dependent cells. Undo restores them
            // with this snapshot after the sheet returns and drops it, so it is taken on the first
            // run and again on each redo.
            if ((this.sheet != null) && (this.dependentFormulas == null))
            {
                this.dependentFormulas = this.sheet.GetDependentCells(new CellRange(-1, -1, -1, -1));
            }
            // False means no sheet was found, and PerformUndoAction then does nothing further.
            return (this.sheet != null);
        }

        /// <summary>
        /// Reinserts the removed sheet at its recorded index and restores the dependent formulas.
        /// The snapshot is then dropped; a redo takes it again before the sheet is removed.
        /// </summary>
        public override bool Undo(object sender)
        {
            bool flag = false;
            this.spreadView = sender as SpreadView;
            if (this.spreadView == null)
            {
                flag = false;
            }
            else if (this.sheet != null)
            {
                // Inserting at the recorded index puts the sheet back at the position it had
                // before the cut.
                this.spreadView.Sheets.Insert(this.sheetIndex, this.sheet);
                if (this.sheet.DataModel is DefaultSheetDataModel)
                {
                    ((DefaultSheetDataModel)this.sheet.DataModel).NotRecalculateDependentFormulas = false;
                }
                // The snapshot is applied only after the sheet is back in the collection.
                FormulaSnapshot.ApplyToSpread(this.spreadView.Owner, this.dependentFormulas, null);
                this.dependentFormulas = null;
                if (this.spreadView.ActiveSheetIndex != this.sheetIndex)
                {
                    this.spreadView.ActiveSheetIndex = this.sheetIndex;
                }
                flag = true;
            }
            return flag;
        }
    }
}
