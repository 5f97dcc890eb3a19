/*
 * Records and reverses a "clear cells" edit on a spreadsheet sheet view. PerformUndoAction runs
 * the clear and calls SaveUndoState first, except on redo. It clears either by building a
 * RangeActionsCommand over the selection or by hand: it blanks every snapshotted cell through
 * UndoRestoreValues with clear set to true. SaveUndoState records the active cell, selection
 * anchor and lead, the auto row heights of each range, a style stream per range from a legacy
 * clipboard copy, and per-cell values and formulas, with array formulas kept apart. Undo either
 * hands off to the command or replays values, then styles, then selection and row heights.
 * _command decides which path Undo and PerformUndoAction take, and on redo the first _sheet and
 * _backupRanges are reused.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Runtime;
using System.Data;
using System.IO;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.CellType;
using FarPoint.CalcEngine;
using Expression = FarPoint.CalcEngine.Expression;
using Reference = GrapeCity.Spreadsheet.Reference;
using Row = FarPoint.Win.Spread.Row;
using Column = FarPoint.Win.Spread.Column;
using StyleInfo = FarPoint.Win.Spread.StyleInfo;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;

#endregion //NameSpaces

    #region ClearCellsUndoAction>>

    /// <summary>
    /// Undo entry for clearing the selected cells; a null _command means the manual clear path, and
    /// a non-null one means a RangeActionsCommand does the clear and its undo.
    /// </summary>
    internal class ClearCellsUndoAction : UndoAction
	{
        /// <summary>
        /// Sheet the action works on; PerformUndoAction sets it only when the call is not a redo,
        /// so a redo acts on the sheet captured the first time.
        /// </summary>
        SheetView _sheet;
        /// <summary>
        /// Snapshots of cells and header formulas taken from the backup ranges; a non-null value
        /// also makes later SaveUndoState calls keep the first snapshot.
        /// </summary>
        List<CutCellSnapshot> _infoBackup;
        /// <summary>
        /// Clones of the selection ranges taken at the first perform; Undo reselects them, and a
        /// redo rebuilds the selection or the command references from them.
        /// </summary>
        List<CellRange> _backupRanges;
        /// <summary>
        /// Active cell at save time, put back by Undo before the selection is rebuilt.
        /// </summary>
        int activeRow;
        int activeColumn;
        /// <summary>
        /// Anchor and lead of the selection model; Undo sets the anchor and, if the lead differs,
        /// extends to it, so the selection's corners come back as they were.
        /// </summary>
        int anchorRow;
        int anchorCol;
        int leadRow;
        int leadCol;
        /// <summary>
        /// Array formulas keyed by the range they span, one entry per array; GetBackupCellInfo
        /// fills it instead of snapshotting array cells one by one.
        /// </summary>
        Dictionary<GrapeCity.CalcEngine.RangeReference, String> _arraysBackup;
        /// <summary>
        /// Auto row heights for each backup range, in the order of _backupRanges; it is null when
        /// the spread's AutoRowHeight legacy flag is set, and Undo uses that null to skip height
        /// restoring.
        /// </summary>
        int[][] _autoHeights;
        /// <summary>
        /// Style data produced by the legacy clipboard copy, one stream per entry of _rangeRefs
        /// (same order); each is replayed into its range on undo.
        /// </summary>
        MemoryStream[] _styleStream;
        /// <summary>
        /// Backup ranges as adjusted by FindBackupRange, in the same order as _styleStream; Undo
        /// replays each stream into the matching reference.
        /// </summary>
        Reference[] _rangeRefs;
        /// <summary>
        /// Set by PerformUndoAction when Excel-compatible shortcuts are on with a
        /// WorksheetDataModel; once set, both the clear and its undo go through this command.
        /// </summary>
        RangeActionsCommand _command;
        /// <summary>
        /// Selections of the worksheet view at save time on the command path; Undo reselects them
        /// after the command undo succeeds.
        /// </summary>
        Reference[] _commandSelection;
        /// <summary>
        /// Returns whether there is anything to undo; PerformUndoAction clears only when this is
        /// true, except on redo, where it is not called.
        /// </summary>
        protected override bool SaveUndoState()
        {
            GrapeCity.Spreadsheet.Worksheet worksheet = _sheet.Worksheet;

            // Save active row and column
            activeRow = _sheet.ActiveRowIndex;
            activeColumn = _sheet.ActiveColumnIndex;
            // On the command path only the view selections are recorded and the command saves its
            // own state, so true comes back even if nothing would change.
            if (_command != null)
            {
                _commandSelection = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.GetSelections(false);
                _command.SaveUndoState();
                return true;
            }

            // A snapshot from an earlier call is kept as it is and counts as success.
            if (_infoBackup != null)
            {
                return true;
            }

            // Anchor and lead are read before the loop, while the selection model still holds the
            // user's selection.
            ISheetSelectionModel selectionModel = _sheet.SelectionModel;
            int count = selectionModel.Count;

            anchorRow = selectionModel.AnchorRow;
            anchorCol = selectionModel.AnchorColumn;
            leadRow = selectionModel.LeadRow;
            leadCol = selectionModel.LeadColumn;

            RalraNo spread = _sheet.GetFirstOwnerSpread();
            // Row heights are tracked only when there is an owner spread and its AutoRowHeight
            // legacy bit is clear; the same test decides auto fitting after the clear.
            bool changeHeight = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0;

            if (count > 0)
            {
                _backupRanges = new List<CellRange>();
                if (changeHeight)
                {
                    // One height array per selected range, indexed like _backupRanges.
                    _autoHeights = new int[count][];
                }
                else
                {
                    _autoHeights = null;
                }
                Reference[] selectionRanges = new Reference[count];
                for (int i = 0; i < count; i++)
                {
                    int row = selectionModel[i].Row;
                    int col = selectionModel[i].Column;
                    int rowCount = selectionModel[i].RowCount;
                    int colCount = selectionModel[i].ColumnCount;
                    // FindBackupRange may change row, column and both counts through the ref
                    // parameters; only the style-copy references use the changed values, while
                    // _backupRanges keeps the plain clone.
                    worksheet.FindBackupRange(ref row, ref col, ref rowCount, ref colCount, false, false, false);

                    // Counts become inclusive end indexes: row 2 with rowCount 3 gives Row2 = 4.
                    selectionRanges[i] = new Reference(row, col, row + rowCount - 1, col + colCount - 1);

                    _backupRanges.Add( selectionModel[i].Clone2());
                    if (changeHeight)
                    {
                        // Heights for the rows Row through Row2 of the unadjusted range, later
                        // passed back to SetAutoHeights starting at that range's Row.
                        _autoHeights[i] = _sheet.Worksheet.GetAutoHeights(_backupRanges[i].Row, _backupRanges[i].Row2, true);
                    }
                }

                // A clipboard copy is run only to serialize styles into a stream, so the styles
                // can be pasted back over the same references on undo.
                // One copy per range (the copy command takes one range).
                // spread is dereferenced without a null check here, although changeHeight above
                // tolerates a null owner.
                SpreadWorkbookImpl spreadWorkbook = spread.Workbook;
                _styleStream = new MemoryStream[count];
                for (int i = 0; i < count; i++)
                {
                    Reference r = selectionRanges[i];
                    GrapeCity.Spreadsheet.Commands.Command copyCommand = new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand(
                        worksheet, r.Row, r.Column, r.Row2, r.Column2, SheetView.CellManipulationOptions, false, false);
                    CommandResult result = copyCommand.Execute(spreadWorkbook);
                    // The "as" cast leaves null when the copy result carries no MemoryStream; Undo
                    // skips null entries.
                    _styleStream[i] = result.CustomData as System.IO.MemoryStream;
                }
                // Stored only after every range has a stream slot, so _rangeRefs and _styleStream
                // have the same length.
                _rangeRefs = selectionRanges;
            }

            // backup changed cells and all arrays
            _arraysBackup = new Dictionary<GrapeCity.CalcEngine.RangeReference, string>();
            // The arrays dictionary is replaced just before the snapshot because GetBackupCellInfo
            // adds to it while CreateBackupCellInfo runs; with no selection, _backupRanges and the
            // snapshot both stay null.
            _infoBackup = _backupRanges != null ? CreateBackupCellInfo(_backupRanges.ToArray()) : null;
            // False when neither a cell snapshot nor an array formula was found, which makes
            // PerformUndoAction refresh volatile cells and report failure.
            return (_infoBackup != null && _infoBackup.Count > 0) || _arraysBackup.Count > 0;
        }
		/// <summary>
		/// Reverses the clear: nothing happens and false comes back when the context is not a
		/// SpreadView, it has no active workbook, there is no sheet, or the sheet is read-only.
		/// </summary>
		public override bool Undo(Object context)
		{
            bool success = false;
            SpreadView view = context as SpreadView;
            SpreadView workbook = view != null ? view.GetActiveWorkbook() : null;

            if (workbook != null && _sheet != null && _sheet.OperationModeInternal != OperationMode.ReadOnly)
            {
                if (_command != null)
                {
                    // The command does the restore; the selection is rebuilt only when its undo
                    // reports success.
                    CommandResult result = _command.Undo(true);
                    success = result.Success;
                    if (success)
                    {
                        // A single saved range is reselected through the worksheet Range; several
                        // ranges get the active cell back, a cleared selection, and each range
                        // added to the view in turn.
                        if (_commandSelection.Length == 1)
                        {
                            Reference commandSelection = _commandSelection[0];
                            _sheet.Worksheet.Range(commandSelection).Select();
                        }
                        else
                        {
                            _sheet.ActiveRowIndex = activeRow;
                            _sheet.ActiveColumnIndex = activeColumn;

                            _sheet.ClearSelection();
                            for (int idx = 0; idx < _commandSelection.Length; idx++)
                            {
                                Reference range = _commandSelection[idx];
                                _sheet.Worksheet.View.AddSelection(range.Row, range.Column, range.Row2, range.Column2, true, false);
                            }
                        }
                        workbook.Owner.RefreshSelection();
                    }
                }
                else
                {
                // Height restoring follows whether SaveUndoState kept heights, not the spread's
                // current flag.
                bool changeSize = _autoHeights != null;
                // restore values
                if ((_infoBackup != null && _infoBackup.Count > 0) || (_arraysBackup != null && _arraysBackup.Count > 0))
                {
                    // clear set to false writes the snapshotted values, formulas and array
                    // formulas back; this result alone decides success.
                    success = UndoRestoreValues(_infoBackup, false, workbook);
                }

                // restore style
                if (_styleStream != null)
                {
                    // Sheet protection is lifted while the style streams are replayed and then set
                    // back to the value saved here; styles are replayed even when the value
                    // restore failed.
                    GrapeCity.Spreadsheet.Worksheet tempWorkbook = null;
                    GrapeCity.Spreadsheet.Worksheet worksheet = _sheet.Worksheet;
                    bool isProtect = _sheet.Protect;
                    _sheet.Protect = false;
                    for (int i = 0, count = _rangeRefs.Length; i < count; i++)
                    {
                        Reference rangeRef = _rangeRefs[i];
                        if (_styleStream[i] == null)
                            continue;
                        // Each range has its own stream; its temporary worksheet is closed
                        // without saving.
                        tempWorkbook = GrapeCity.Spreadsheet.Win.CommandExtension.ProcessStream(worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, SheetView.CellManipulationOptions, _styleStream[i], null, false, false);
                        tempWorkbook?.Workbook.Close(false, null, true);
                    }
                    _sheet.Protect = isProtect;
                }
                // Selection and heights are restored only after a successful value restore.
                if (success)
                {
                    int count = _backupRanges.Count;
                    if (_backupRanges.Count > 0)
                    {
                        ISheetSelectionModel selectionModel = _sheet.SelectionModel;
                        _sheet.ActiveRowIndex = activeRow;
                        _sheet.ActiveColumnIndex = activeColumn;
                        selectionModel.ClearSelection();
                        for (int i = 0; i < count; i++)
                        {
                            CellRange range = _backupRanges[i];
                            selectionModel.AddSelection(range.Row, range.Column, range.RowCount, range.ColumnCount);

                            if (changeSize)
                            {
                                // Each range's saved heights are applied from that range's first
                                // row.
                                _sheet.Worksheet.SetAutoHeights(_autoHeights[i], range.Row);
                            }
                        }
                        selectionModel.SetAnchor(anchorRow, anchorCol);
                        // When anchor and lead have the same value, do not call the ExtendSelection method.
                        if (anchorCol != leadCol || anchorRow != leadRow)
                        {
                            // Extends from the anchor set above to the saved lead, rebuilding the
                            // range the user had dragged.
                            selectionModel.ExtendSelection(leadRow, leadCol);
                        }
                        if (changeSize)
                        {
                            // Views are refreshed once after all heights are set, only when
                            // heights were changed.
                            _sheet.RefreshSpreadViews();
                        }

                        workbook.Owner.RefreshSelection();
                    }
                    }
                }
            }
            return success;
		}
        /// <summary>
        /// Runs the clear; on a first run it snapshots through SaveUndoState, and on redo it reuses
        /// the saved ranges and snapshot; it returns false when nothing could be cleared or a check
        /// blocks the clear.
        /// </summary>
        public override bool PerformUndoAction( Object context )
        {
            SpreadView view = context as SpreadView;
            SpreadView workbook = view != null ? view.GetActiveWorkbook() : null;
            if (workbook != null)
            {
                if (!workbook.UndoManager.IsRedoAction)
                {
                    // A redo keeps the sheet captured first so the saved ranges still refer to it.
                    _sheet = workbook.GetSheetView();
                }
                if (_sheet != null && _sheet.OperationModeInternal != OperationMode.ReadOnly)
                {
                    SpreadWorksheet2 worksheet = _sheet.Worksheet;
                    int row, column;
                    // An open editor overlay gives the edited cell; cursorChanged stays null
                    // without an editor, is false while that cell is outside the cleared ranges,
                    // and turns true once a range holds it, which ends the edit at the end.
                    SpreadView.ButtonHitInfo pos = workbook.ActiveEditorOverlay;
                    bool? cursorChanged = null;
                    if (pos != null)
                    {
                        row = pos.RowIndex;
                        column = pos.ColumnIndex;
                        cursorChanged = false;
                    }
                    else
                    {
                        // No editor: -1 row and column, and cursorChanged stays null so no range
                        // check matters.
                        row = column = -1;
                    }
                    
                    // A WorksheetDataModel with Excel-compatible shortcuts and no command yet
                    // switches to the command path.
                    var sheetModel = _sheet.DataModel as WorksheetDataModel;
                    // convert excel special cells reference to individual cells
                    if (workbook.Owner.Features.ExcelCompatibleKeyboardShortcuts && sheetModel != null
                        && this._command == null)
                    {
                        int count;
                        Reference[] refs;
                        // A redo rebuilds the references from the saved ranges; a first run reads
                        // the live view selections and stops with false when there are none.
                        if (workbook.UndoManager.IsRedoAction)
                        {
                            count = _backupRanges.Count;
                            refs = new Reference[count];
                            for (int i = 0; i < count; i++)
                            {
                                refs[i] = _backupRanges[i].ToReference();
                            }
                        }
                        else
                        {
                            refs = ((GrapeCity.Spreadsheet.Worksheet)worksheet).View.GetSelections(false);
                            count = refs.Length;
                            if (count == 0)
                            {
                                workbook.Owner.RefreshVolatileCells();
                                return false;
                            }
                        }


                        for (int i = 0; i < count; i++)
                        {
                            // convert excel special cells references to individual cells.
                            Reference reference = refs[i];
                            // The reference is written back into refs, so both the command and the
                            // editor check use its refined bounds.
                            worksheet.RefineAccessibleRangeReference(ref reference);
                            refs[i] = reference;
                            if (cursorChanged.HasValue && !cursorChanged.Value
                                && reference.Contains(row, column))
                            {
                                cursorChanged = true;
                            }
                        }

                        // The command is built with IncludeUndoManager added to the sheet's usual
                        // cell manipulation options.
                        _command = new RangeActionsCommand(worksheet, refs, ManipulationOptions.IncludeUndoManager | SheetView.CellManipulationOptions);
                    }
                    // On redo SaveUndoState is skipped so the first snapshot stays the undo
                    // target.
                    if (workbook.UndoManager.IsRedoAction || SaveUndoState())
                    {
                        if (_command != null)
                        {
                            // A failed command returns false without ending any cell edit.
                            if (!_command.Execute((GrapeCity.Spreadsheet.Workbook)worksheet.SpreadBook).Success)
                            {
                                return false;
                            }
                        }
                        else
                        {
                        ISheetSelectionModel selectionModel = _sheet.SelectionModel;
                        // The manual clear works on the live selection, so a redo first puts the
                        // saved ranges back into it.
                        if(workbook.UndoManager.IsRedoAction)
                        {
                            int count = _backupRanges.Count;
                            selectionModel.ClearSelection();
                            for (int i = 0; i < count; i++)
                            {
                                CellRange range = _backupRanges[i];
                                selectionModel.AddSelection( range.Row, range.Column, range.RowCount, range.ColumnCount );
                            }
                        }
                            // Each selected range is checked and stripped of array formulas before
                            // any value is cleared; a failure returns false with the snapshot
                            // already taken.
                            for (int ii = 0, ie = selectionModel.Count; ii < ie; ii++)
                            {
                                CellRange range = selectionModel[ii];
                                IWorksheet ws = worksheet;

                                // A range that cuts into a pivot table without containing its
                                // whole TableRange2 stops the clear: a pivot on rows 5 to 10 with
                                // a selection of rows 8 to 20 intersects but is not contained, so
                                // false is returned. A range holding the whole pivot, or missing
                                // it, passes.
                                for (int i = 0; i < ws.PivotTables.Count; i++)
                                {
                                    IRange refRange = ws.PivotTables[i].TableRange2;
                                    if (!range.Contains(refRange.Row, refRange.Column, refRange.RowCount, refRange.ColumnCount) && range.Intersects(refRange.Row, refRange.Column, refRange.RowCount, refRange.ColumnCount))
                                    {
                                        return false;
                                    }
                                }

                                // clear array formula
                                if (!worksheet.ClearAllArrayFormulaInRange(range.Row, range.Column, range.RowCount, range.ColumnCount, false, false))
                                {
                                    return false;
                                }
                                if (cursorChanged.HasValue && !cursorChanged.Value
                                    && range.Contains(row, column))
                                {
                                    cursorChanged = true;
                                }
                            }
                        // clear set to true writes null or empty text into each snapshotted cell,
                        // which is the actual clear of the backed-up values and formulas.
                        UndoRestoreValues(_infoBackup, true, workbook);

                            // For a WorksheetDataModel each selected range is also cleared through
                            // the worksheet cells and its quote prefix turned off.
                            if (sheetModel != null)
                            {
                        for (int ii = 0, ie = selectionModel.Count; ii < ie; ii++)
                        {
                            CellRange range = selectionModel[ii];
                                    ((GrapeCity.Spreadsheet.Worksheet)worksheet).Cells[range.Row, range.Column, range.Row2, range.Column2].Clear(SheetView.CellManipulationOptions);
                                    worksheet.SetQuotePrefix(range.Row, range.Column, range.Row2, range.Column2, false);
                        }
                            }

                            workbook.Owner.RefreshVolatileCells();

                            // Row auto fitting follows the owner's AutoRowHeight legacy bit, the
                            // same bit SaveUndoState tests for saving heights.
                            var legacyResizeRows = (workbook.Owner.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.AutoRowHeight) == 0;
                            CellRange autoFitRow = new CellRange();

                        // The loop bound is the live selection count but the ranges come from
                        // _backupRanges, so both lists have to line up; a range that intersects
                        // the pending one is handed to Union with it instead of being fitted on
                        // its own.
                        for (int ii = 0, ie = selectionModel.Count; ii < ie; ii++)
                        {
                            var range = _backupRanges[ii];
                            // AutoFit Row if change the row height.
                                if (legacyResizeRows)
                                {
                                    // The first range starts the pending group.
                                    if (autoFitRow.IsEmpty())
                                    {
                                        autoFitRow = range;
                                    }
                                    else
                                    {
                                        if (autoFitRow.Intersects(range))
                                        {
                                            autoFitRow.Union(range);
                                            continue;
                                        }
                                        else
                                        {
                                            // A range apart from the pending group triggers auto
                                            // fitting of the rows of the pending group and then
                                            // becomes the new pending group.
                                            this._sheet.Worksheet.AutoFitRow(autoFitRow.Row, autoFitRow.Column, autoFitRow.Row2, autoFitRow.Column2, false, false);
                                            autoFitRow = range;
                                        }
                                    }
                                }
                            }

                            // The last pending group is fitted after the loop, because the loop
                            // fits a group only when a later range does not intersect it.
                            if (legacyResizeRows && !autoFitRow.IsEmpty())
                            {
                                this._sheet.Worksheet.AutoFitRow(autoFitRow.Row, autoFitRow.Column, autoFitRow.Row2, autoFitRow.Column2, false, false);
                            }
                        }
                        if (cursorChanged.HasValue && cursorChanged.Value)
                        {
                            // The editor is closed only when its cell lay inside a cleared range.
                            workbook.EndCellEdit();
                        }
                        return true; // success
                    }
                }
                // Reached on a read-only or missing sheet, or when SaveUndoState found nothing to
                // back up.
                workbook.Owner.RefreshVolatileCells();
            }
            return false; // failure
        }

        /// <summary>
        /// Sets the expression on the group's target model when it supports expressions, and also
        /// on the data model itself when that implements IExpressionSupport, so both writes can
        /// happen for one cell.
        /// </summary>
        void SetExpressionFormula( int row, int col, Expression expression )
        {
            if ( _sheet.DataModel is IGroupSupport )
            {
                IGroupSupport groupSupport = (IGroupSupport)_sheet.DataModel;
                if ( groupSupport.TargetModel is IExpressionSupport )
                {
                    IExpressionSupport expressionSupport = (IExpressionSupport)groupSupport.TargetModel;
                    expressionSupport.SetExpression( row, col, expression );
                }
            } 

            if ( _sheet.DataModel is IExpressionSupport )
            {
                IExpressionSupport expressionSupport = (IExpressionSupport)_sheet.DataModel;
                expressionSupport.SetExpression( row, col, expression );
            }
        }

        /// <summary>
        /// Reads the formula from the group's target model first, then from the data model; empty
        /// text when neither supports expressions.
        /// </summary>
        string GetFormula( int row, int col )
        {
            if ( _sheet.DataModel is IGroupSupport )
            {
                IGroupSupport groupSupport = (IGroupSupport)_sheet.DataModel;
                if ( groupSupport.TargetModel is IExpressionSupport )
                {
                    IExpressionSupport expressionSupport = (IExpressionSupport)groupSupport.TargetModel;
                    return expressionSupport.GetFormula(row, col );
                }
            } 

            if ( _sheet.DataModel is IExpressionSupport )
            {
                IExpressionSupport expressionSupport = (IExpressionSupport)_sheet.DataModel;
                return expressionSupport.GetFormula(row, col );
            }
            return String.Empty;
        }

        /// <summary>
        /// Text-formula version of the expression setter, with the same two possible writes.
        /// </summary>
        void SetExpressionFormula( int row, int col, string formula )
        {
            if ( _sheet.DataModel is IGroupSupport )
            {
                IGroupSupport groupSupport = (IGroupSupport)_sheet.DataModel;
                if ( groupSupport.TargetModel is IExpressionSupport )
                {
                    IExpressionSupport expressionSupport = (IExpressionSupport)groupSupport.TargetModel;
                    expressionSupport.SetFormula( row, col, formula );
                }
            } 

            if ( _sheet.DataModel is IExpressionSupport )
            {
                IExpressionSupport expressionSupport = (IExpressionSupport)_sheet.DataModel;
                expressionSupport.SetFormula( row, col, formula );
            }
        }

        /// <summary>
        /// Unwraps a grouping model to its target model so reads and writes reach the underlying
        /// data.
        /// </summary>
        ISheetDataModel GetDataModel()
        {
            IGroupSupport groupSupport = _sheet.DataModel as IGroupSupport;
            if ( groupSupport != null )
            {
                return groupSupport.TargetModel;
            }
            else
            {
                return _sheet.DataModel;
            }
        }

        /// <summary>
        /// Acts only on header entries, and only when the unwrapped model is a WorksheetDataModel:
        /// row -1 with column 3 clears ClearData(0, 3, RowCount, 1), a whole column, while a column
        /// of -1 clears the whole given row.
        /// </summary>
        void ClearDataAndFormula(int row, int col )
        {
            if( row == -1 || col == -1 )
            {
                WorksheetDataModel dataModel = GetDataModel() as WorksheetDataModel;
                if( dataModel != null )
                {
                    if( row == -1 )
                    {
                        dataModel.ClearData( 0, col, dataModel.RowCount, 1 );
                    }
                    else
                    {
                        dataModel.ClearData( row, 0, 1, dataModel.ColumnCount );
                    }
                }
            }
        }

        /// <summary>
        /// Row and column are model indexes; a grouping model gets them directly on its target, and
        /// otherwise they are turned into view indexes for SetValueCore.
        /// </summary>
        void SetValue( int row, int col, object value )
        {
            int dataViewRow = _sheet.GetViewRowFromModelRow( row );
            int dataViewCol = _sheet.GetViewColumnFromModelColumn( col );
            if ( _sheet.DataModel is IGroupSupport )
            {
                IGroupSupport groupSupport = (IGroupSupport)_sheet.DataModel;
                groupSupport.TargetModel.SetValue( row, col, value );
            }
            else
            {
                _sheet.SetValueCore( dataViewRow, dataViewCol, value, true, false );
            }
        }


        /// <summary>
        /// Writes the snapshot back when clear is false, or blanks each snapshotted cell when clear
        /// is true; false when there is nothing to write. Layout is suspended for the whole run and
        /// resumed in the finally block.
        /// </summary>
        bool UndoRestoreValues(List<CutCellSnapshot> backupInfos, bool clear, SpreadView view)
        {
            if ((backupInfos == null || backupInfos.Count == 0) && (_arraysBackup == null || _arraysBackup.Count == 0))
                return false;

            // Tracks the view row being checked in the data view scan below, so an error report
            // can name it.
            int undoErrorRow = -1;
            
            try
            {
                view.Owner.SuspendLayout();

            bool originalVal = false;
            // Grouping is suspended during the writes and put back to its first value afterwards.
            IGroupSupport2 groupSupport = _sheet.DataModel as IGroupSupport2;

                if (groupSupport != null)
                {
                    originalVal = groupSupport.SuspendGrouping;
                    groupSupport.SuspendGrouping = true;
                }

                var model = GetDataModel() as DefaultSheetDataModel;
                var isSheetModel = model is WorksheetDataModel;
                // The model's auto calculation setting is kept so the clear path can switch it off
                // per entry and set it back at the end.
                var calculate = model != null ? model.AutoCalculation : false;

                DataView view1;

                foreach (CutCellSnapshot backupInfo in backupInfos)
                {
                    // For a model that is not a WorksheetDataModel, auto calculation is switched
                    // off before each entry is cleared.
                    if (!isSheetModel && model != null && clear)
                    {
                        //turn off autocalc (state is in WBS now)
                        model.AutoCalculation = false;
                    }
                    bool handeled = false;
                    // IsText false means TextValue holds an Expression; on clear a null expression
                    // is set, and a restored non-null expression marks the entry as handled so no
                    // plain value is written over it.
                    if (backupInfo.IsText == false)
                    {
                        Expression exp = clear ? null : backupInfo.TextValue as Expression;

                        if (exp != null)
                        {
                            handeled = true;
                        }
                        SetExpressionFormula(backupInfo.ExtraRow, backupInfo.ExtraColumn, exp);
                    }
                    else
                    {
                        // Text formulas take the same route: empty text on clear, and handled only
                        // when the restored text is non-empty.
                        string expString = clear ? string.Empty : backupInfo.TextValue as String;

                        if (!string.IsNullOrEmpty(expString))
                        {
                            handeled = true;
                        }

                        SetExpressionFormula(backupInfo.ExtraRow, backupInfo.ExtraColumn, expString);
                    }
                    //undo clear then finally clean up
                    if (model != null && clear)
                    {
                        // On clear, header entries also have their whole row or column data
                        // removed.
                        ClearDataAndFormula(backupInfo.ExtraRow, backupInfo.ExtraColumn);
                        bool oldFlag = model.autoCalcEnabled;
                        // autoCalcEnabled is dropped briefly so that turning auto calculation back
                        // on can start a recalculation, and then the old flag is put back.
                        model.autoCalcEnabled = false;
                        if (!isSheetModel)
                        {
                            model.AutoCalculation = true;
                        }
                        model.autoCalcEnabled = oldFlag;
                    }


                    // Plain values are written only for real cells, where neither Row nor Column
                    // is -1, and only when no formula was restored.
                    if (!handeled && backupInfo.Row != -1 && backupInfo.Column != -1)
                    {
                        Object objData = clear ? null : backupInfo.Data;
                        SetValue(backupInfo.ExtraRow, backupInfo.ExtraColumn, objData);
                        // modified holds the quote-prefix state read at backup time; when set, the
                        // prefix is put back on the cell.
                        if (backupInfo.modified)
                            this._sheet.Worksheet.SetQuotePrefix(backupInfo.ExtraRow, backupInfo.ExtraColumn, true);
                    }

                }

                //restore arrays now (if has any)
                if (!clear)
                {
                    // Array formulas are rebuilt only on undo; sizes come from inclusive bounds,
                    // so Row 2 to Row2 4 gives 3 rows.
                    foreach (GrapeCity.CalcEngine.RangeReference range in _arraysBackup.Keys)
                    {
                        this._sheet.SetArrayFormulaCore(range.Row, range.Column, range.Row2 - range.Row + 1, range.Column2 - range.Column + 1, _arraysBackup[range], true);
                    }
                }

                // restore calc flag
                if (!isSheetModel && model != null && clear)
                {
                    //undo clear then finally restore calc flag
                    model.AutoCalculation = calculate;
                }

                // When the sheet has a data view, row edits still open on rows touched by the
                // snapshot are committed.
                view1 = _sheet.GetDataView(false);
                if (view1 != null)
                {
                    SortedList<int, DataRowView> editingRows = new SortedList<int, DataRowView>();
                    try
                    {
                        //find edits for autocommi addnews in remote 
                        IDataSourceSupport datasource = _sheet.DataModel as IDataSourceSupport;
                        int loopStart;
                        int loopEnd;
                        foreach (CutCellSnapshot backupInfo in backupInfos)
                        {
                            // A cell entry checks only its own row; a header entry, with Row below
                            // zero, checks every view row. Row 7 gives loopStart 7 and loopEnd 1,
                            // one pass at row 7; a header gives a pass from RowCount - 1 down to
                            // 0.
                            if (backupInfo.Row >= 0)
                            {
                                loopStart = backupInfo.Row;
                                loopEnd = 1;
                            }
                            else
                            {
                                loopStart = 0;
                                loopEnd = _sheet.RowCount;
                            }
                            undoErrorRow = loopEnd + loopStart - 1;
                            for (; undoErrorRow >= loopStart; undoErrorRow--)
                            {
                                int modelRowindex = _sheet.GetModelRowFromViewRow(undoErrorRow);
                                // View rows are mapped to model rows and then to data rows; -1
                                // means the row has no data row behind it.
                                int dataRowIndex = datasource.GetDataRowFromModelRow(modelRowindex);
                                if (dataRowIndex != -1)
                                {
                                    DataRowView rowview = view1[dataRowIndex];
                                    if (rowview.IsEdit)
                                    {
                                        // Keyed by data row index, so a row touched by several
                                        // entries is stored once and the list stays sorted.
                                        editingRows[dataRowIndex] = rowview;
                                    }
                                }
                            }
                        }
                        // Edits are committed only when more than one row is editing, from the
                        // highest data row index down to the lowest.
                        if (editingRows.Count > 1)
                        {
                            for (int i = editingRows.Count - 1; i >= 0; i--)
                            {
                                DataRowView rowview = editingRows[editingRows.Keys[i]];
                                rowview.EndEdit();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (view != null)
                        {
                            // On failure the whole action is undone, an error naming the last
                            // checked row is raised, and false comes back; the finally block still
                            // resumes layout.
                            Undo(view);
                            view.Owner.RaiseErrorWithDefaults(view, false, default(EditError), undoErrorRow, -1, SpreadResources.ResourceStrings2.GetString("RalraNo.ClearSelectedCellsUnSuccess"), ex, false);
                        }
                        return false;
                    }
                }

                // Sync once more
                if (groupSupport != null)
                {
                    // When grouping was active before, every row is regrouped once after all the
                    // writes.
                    groupSupport.SuspendGrouping = originalVal;
                    if (!originalVal)
                    {
                        _sheet.RegroupAffectedRows(groupSupport, 0, _sheet.ColumnCount, 0, 0, _sheet.RowCount);
                    }
                }
            }
            finally
            {
                view.Owner.ResumeLayout();
            }
            return true;
        }
        /// <summary>
        /// Turns a view row into a model row and, when the data model is an IMapper, into its
        /// mapped index.
        /// </summary>
        int GetModelRow( int row )
        {
            int modelRow = _sheet.GetModelRowFromViewRow(row);
            if (_sheet.DataModel is IMapper)
            {
                IMapper mapper = (IMapper)_sheet.DataModel;
                return mapper.GetIndex(modelRow);
            }
            else
            {
                return modelRow;
            }
        }

        /// <summary>
        /// Reads a cell's expression from the group's target model at model indexes, or from the
        /// sheet at view indexes; null when no expression support exists.
        /// </summary>
        FarPoint.CalcEngine.Expression GetExpression( int row, int col )
        {
            int modelRow = GetModelRow(row);
            int modelCol = _sheet.GetModelColumnFromViewColumn(col);


            if (_sheet.DataModel is IGroupSupport && (_sheet.DataModel as IGroupSupport).TargetModel is IExpressionSupport)
            {
                IExpressionSupport expressionSupport = (IExpressionSupport)(_sheet.DataModel as IGroupSupport).TargetModel;
                return expressionSupport.GetExpression(modelRow, modelCol);
            }
            else if (_sheet.DataModel is IExpressionSupport)
            {
                return _sheet.GetExpression(row, col);
            }
            return null;
        }

        /// <summary>
        /// Reads a cell's value from the group's target model at model indexes, otherwise from the
        /// sheet at view indexes.
        /// </summary>
        Object GetDataModelValue( int row, int col )
        {
            int modelRow = GetModelRow(row);
            int modelCol = _sheet.GetModelColumnFromViewColumn(col);

            if ( _sheet.DataModel is IGroupSupport )
            {
                IGroupSupport groupSupport = (IGroupSupport)_sheet.DataModel;
                return groupSupport.TargetModel.GetValue( modelRow, modelCol );
            } 

            return _sheet.GetValue( row, col );
        }

		/// <summary>
		/// Builds a snapshot of one cell, or null when the cell must not or need not be saved:
		/// locked in a protected sheet, static or read-only cell type, empty, or part of an array
		/// formula.
		/// </summary>
		CutCellSnapshot GetBackupCellInfo(int row, int col)
		{
            StyleFormat resolveStyle = _sheet.GetStyleFormat(row, col);
            // A locked style blocks the snapshot only when the sheet is protected.
            if (!CellPainter.IsLocked(ref resolveStyle, ((GrapeCity.Spreadsheet.Workbook)this._sheet.Worksheet.SpreadBook).Styles.IsFlattenStyles) || !_sheet.Protect)
            {
                ICellType cell = CellPainter.GetCellType(ref resolveStyle);
                if (cell is IStaticSupport && ((IStaticSupport)cell).Static)
                {
                    return null;
                }
                if (cell is IReadOnlySupport && ((IReadOnlySupport)cell).ReadOnly)
                {
                    return null;
                }

                Expression exp = null;
                object val = null;

                try
                {
                    exp = GetExpression(row, col);
                    // A cell with no expression but with array formula text, on a
                    // WorksheetDataModel with calc feature bit 0x4 set, is handled here and never
                    // reaches the value read below.
                    if (exp == null && _sheet.DataModel is WorksheetDataModel && ((int)(_sheet.Worksheet.SpreadBook.WorkbookSet as WorkbookSet).CalculationEngine.CalcFeatures & 0x4) != 0 &&
                        !String.IsNullOrEmpty(_sheet.Worksheet.Cells[row, col].FormulaArray))
                    {
                        // With bound data only the bound value is saved, with no expression; in
                        // every other case such a cell yields no snapshot.
                        if (_sheet.Worksheet.IsBindingData())
                        {
                            val = _sheet.DataModel.GetValue(GetModelRow(row), _sheet.GetModelColumnFromViewColumn(col));
                            if (val != null)
                            {
                                return new CutCellSnapshot(row, col, val, null, GetModelRow(row), _sheet.GetModelColumnFromViewColumn(col));
                            }
                        }
                        return null;
                    }
                    val = GetDataModelValue(row, col);
                }
                catch (System.Data.DataException)
                {
                    // A data error while reading leaves the cell treated as empty, so no snapshot
                    // is made.
                    exp = null;
                    val = null;
                }
                if (val != null || exp != null)
				{
                    // A cell in an array formula adds its whole array once to _arraysBackup, keyed
                    // by the array's range, so later cells of the same array add nothing.
                    if (exp != null && !String.IsNullOrEmpty(_sheet.Worksheet.Cells[row, col].FormulaArray))
                    {
                        GrapeCity.CalcEngine.RangeReference refRange;
                        string ss = this._sheet.GetFormulaArray(row, col, out refRange);
                        if (!_arraysBackup.ContainsKey(refRange))
                        {
                            _arraysBackup.Add(refRange, ss);
                        }
                        return null;
                    }
                    else
						return new CutCellSnapshot(row, col, val, exp, GetModelRow(row), _sheet.GetModelColumnFromViewColumn(col));
				}
			}

			return null;
		}
        /// <summary>
        /// Reads a formula at model indexes through the group's target model, or through GetFormula
        /// at the given indexes; the arguments are treated as view indexes and mapped first.
        /// </summary>
        string GetDataModelFormulaString( int row, int col )
        {
            int modelRow = GetModelRow(row);
            int modelCol = _sheet.GetModelColumnFromViewColumn(col);

            if ( _sheet.DataModel is IGroupSupport )
            {
                IGroupSupport groupSupport = (IGroupSupport)_sheet.DataModel;
                return ((IExpressionSupport)groupSupport.TargetModel).GetFormula( modelRow, modelCol );
            } 

            return GetFormula( row, col );
        }

        /// <summary>
        /// Sparse snapshot: instead of visiting every cell, it jumps between non-empty rows,
        /// columns and cells using the model's enumeration support.
        /// </summary>
        List<CutCellSnapshot> BuildManualBackupInfo(CellRange[] ranges)
        {
            int count = ranges.Length;
            List<CutCellSnapshot> infoBackup = null;

            if (_sheet != null && count > 0)
            {
                infoBackup = new List<CutCellSnapshot>();

                // The model is cast directly; CreateBackupCellInfo picks this path only when the
                // model implements IOptimizedEnumerationSupport6.
                IOptimizedEnumerationSupport6 optimizedEnumerationSupport = (IOptimizedEnumerationSupport6)_sheet.DataModel;
                for (int i = 0; i < count; i++)
                {
                    CellRange range = ranges[i];
                    // -1 bounds mean the whole sheet in that direction, so start becomes 0 and the
                    // count becomes the sheet's row or column count.
                    int startRow = range.Row > -1 ? range.Row : 0;
                    int startCol = range.Column > -1 ? range.Column : 0;
                    int rowCount = range.RowCount > -1 ? range.RowCount : _sheet.RowCount;
                    int colCount = range.ColumnCount > -1 ? range.ColumnCount : _sheet.ColumnCount;

                    // check row header
                    int rowIndex = -1;
                    // A range with -1 column and column count is a whole-row selection, so row
                    // header formulas are saved as well.
                    if (range.Column == -1 && range.ColumnCount == -1)
                    {
                        // The search starts one before startRow so that startRow itself can be
                        // returned.
                        rowIndex = startRow - 1;
                        do
                        {
                            rowIndex = optimizedEnumerationSupport.NextNonEmptyRowFormula(rowIndex);
                            // Stops at the end of the data or past the range: startRow 10 with
                            // rowCount 5 stops at any index of 15 or more.
                            if (rowIndex == -1 || rowIndex - startRow >= rowCount)
                            {
                                break;
                            }
                            Row model = _sheet.Rows[rowIndex];
                            int modelRowIndex = GetModelRow(rowIndex);
                            String str = GetDataModelFormulaString(modelRowIndex, -1);
                            StyleInfo style = _sheet.GetStyleInfo(rowIndex, -1);
                            // Rows that are locked in a protected sheet, static or read-only are
                            // skipped; the do-while condition then asks for the next row.
                            if (style.Locked && _sheet.Protect)
                            {
                                continue;
                            }
                            else if (style.CellType is IStaticSupport && ((IStaticSupport)style.CellType).Static)
                            {
                                continue;
                            }
                            else if (style.CellType is IReadOnlySupport && ((IReadOnlySupport)style.CellType).ReadOnly)
                            {
                                continue;
                            }
                            if (!String.IsNullOrEmpty(str))
                            {
                                // Row entries keep the Row object's index and Formula, with -1 for
                                // the column.
                                CutCellSnapshot info = new CutCellSnapshot(model.Index, -1, null, model.Formula, modelRowIndex, -1);
                                infoBackup.Add(info);
                            }
                        }
                        while (rowIndex != -1);
                    }

                    // check column header
                    if (range.Row == -1 && range.RowCount == -1)
                    {
                        // rowIndex is reused here to hold column indexes for the whole-column
                        // case.
                        rowIndex = startCol - 1;
                        do
                        {
                            rowIndex = optimizedEnumerationSupport.NextNonEmptyColumnFormula(rowIndex);
                            if (rowIndex == -1 || rowIndex - startCol >= colCount)
                            {
                                break;
                            }

                            int modelCol = _sheet.GetModelColumnFromViewColumn(rowIndex);
                            String str = GetDataModelFormulaString(-1, modelCol);
                            StyleInfo style = _sheet.GetStyleInfo(-1, rowIndex);
                            Column col = _sheet.Columns[rowIndex];

                            if (style.Locked && _sheet.Protect)
                            {
                                continue;
                            }
                            else if (style.CellType is IStaticSupport && ((IStaticSupport)style.CellType).Static)
                            {
                                continue;
                            }
                            else if (style.CellType is IReadOnlySupport && ((IReadOnlySupport)style.CellType).ReadOnly)
                            {
                                continue;
                            }
                            if (!String.IsNullOrEmpty(str))
                            {
                                // Column entries keep the Column object's index and Formula, with
                                // -1 for the row.
                                CutCellSnapshot info = new CutCellSnapshot(-1, col.Index, null, col.Formula, -1, modelCol);
                                infoBackup.Add(info);
                            }
                        }
                        while (rowIndex != -1);
                    }

                    // check cells
                    int modelStartRow = startRow - 1;
                    do
                    {
                        // Tags, notes and error text do not count as content when looking for the
                        // next non-empty row.
                        modelStartRow = optimizedEnumerationSupport.NextNonEmptyRow(modelStartRow,
                            ExcludeContents.Tag | ExcludeContents.Note | ExcludeContents.ErrorText);
                        if (modelStartRow == -1 || modelStartRow - startRow >= rowCount)
                        {
                            break;
                        }
                        // Column search restarts one before startCol for each non-empty row.
                        int modelStartCol = startCol - 1;
                        do
                        {
                            modelStartCol = optimizedEnumerationSupport.NextNonEmptyColumnInRow(modelStartRow, modelStartCol,
                                ExcludeContents.Tag | ExcludeContents.Note | ExcludeContents.ErrorText);
                            if (modelStartCol == -1 || modelStartCol - startCol >= colCount)
                            {
                                break;
                            }
                            // Each non-empty cell goes through the same protection, cell-type and
                            // array checks as the dense path.
                            CutCellSnapshot cellInfo = GetBackupCellInfo(modelStartRow, modelStartCol);
                            if (cellInfo != null)
                            {
                                bool isQuotePrefixed;
                                // The quote-prefix flag from the number format is stored in
                                // modified so the undo can set the prefix again.
                                this._sheet.Worksheet.GetNumberFormat(modelStartRow, modelStartCol, out isQuotePrefixed);
                                cellInfo.modified = isQuotePrefixed;
                                infoBackup.Add(cellInfo);
                            }
                        }
                        while (true);
                    }
                    while (true);
                }
            }

            return infoBackup;
        }

        /// <summary>
        /// Dense snapshot: visits every cell of each range, plus header formulas for whole-row or
        /// whole-column ranges. A range with Row and RowCount -1 on column 2 becomes rows 0 to
        /// RowCount - 1, saves column 2's header formula, and then checks each cell of column 2.
        /// </summary>
        List<CutCellSnapshot> BuildBackupInfo(CellRange[] ranges )
        {
            int count = ranges.Length;
            List<CutCellSnapshot> infoBackup = null;

            if(_sheet != null && count > 0)
            {
                infoBackup = new List<CutCellSnapshot>();

                for ( int rangeIndex = 0; rangeIndex < count; rangeIndex++ )
                {
                    CellRange range = ranges[rangeIndex];
                    int startRow = range.Row > -1 ? range.Row : 0;
                    int startCol = range.Column > -1 ? range.Column : 0;
                    int rowCount = range.RowCount > -1 ? range.RowCount : _sheet.RowCount;
                    int colCount = range.ColumnCount > -1 ? range.ColumnCount : _sheet.ColumnCount;

                    // check row header
                    if ( range.Column == -1 && range.ColumnCount == -1)
                    {
                        // Row header formulas are saved with the view row and the mapped model
                        // row; the formula text itself is stored, not an expression.
                        for ( int rowOffset = startRow; rowOffset < startRow + rowCount; rowOffset++ )
                        {
                            int modelRowIndex = GetModelRow(rowOffset);
                            String str = GetDataModelFormulaString(modelRowIndex, -1);
                            StyleInfo style = _sheet.GetStyleInfo(rowOffset, -1);
                            if (style.Locked && _sheet.Protect)
                            {
                                continue;
                            }
                            else if (style.CellType is IStaticSupport && ((IStaticSupport)style.CellType).Static)
                            {
                                continue;
                            }
                            else if (style.CellType is IReadOnlySupport && ((IReadOnlySupport)style.CellType).ReadOnly)
                            {
                                continue;
                            }
                            if (!String.IsNullOrEmpty(str))
                            {
                                CutCellSnapshot info = new CutCellSnapshot(rowOffset, -1, null, str, modelRowIndex, -1);
                                infoBackup.Add(info);
                            }
                        }
                    }

                    // check column header
                    if ( range.Row == -1 && range.RowCount == -1)
                    {
                        // Column header formulas are saved the same way with view and model column
                        // indexes.
                        for ( int colOffset = startCol; colOffset < startCol + colCount; colOffset++ )
                        {
                            int modelCol = _sheet.GetModelColumnFromViewColumn(colOffset);
                            String str = GetDataModelFormulaString(-1, modelCol);
                            StyleInfo style = _sheet.GetStyleInfo(-1, colOffset);
                            if (style.Locked && _sheet.Protect) 
                            {                                
                                continue;
                            }
                            else if (style.CellType is IStaticSupport && ((IStaticSupport)style.CellType).Static)
                            {
                                continue;
                            }
                            else if (style.CellType is IReadOnlySupport && ((IReadOnlySupport)style.CellType).ReadOnly)
                            {
                                continue;
                            }
                            if (!String.IsNullOrEmpty(str))
                            {
                                CutCellSnapshot info = new CutCellSnapshot(-1, colOffset, null, str, -1, modelCol);
                                infoBackup.Add(info);
                            }
                        }
                    } 

                    // check cells
                    for ( int rowOffset = startRow; rowOffset < startRow + rowCount; rowOffset++ )
                    {
                        // Every cell in the range is tried; GetBackupCellInfo returns null for
                        // cells that need no snapshot.
                        for ( int colOffset = startCol; colOffset < startCol + colCount; colOffset++ )
                        {
							CutCellSnapshot cellInfo = GetBackupCellInfo(rowOffset, colOffset);
							if ( cellInfo != null )
							{
                                bool isQuotePrefixed;
                                // The quote-prefix state goes into modified, as in the sparse
                                // path.
                                this._sheet.Worksheet.GetNumberFormat(rowOffset, colOffset, out isQuotePrefixed);
                                cellInfo.modified = isQuotePrefixed;
                            infoBackup.Add(cellInfo);
                        }
                    }
                }
            }
            }
            return infoBackup;
        }

        /// <summary>
        /// Chooses between the sparse and dense snapshot; returns an empty list when there is no
        /// sheet or no range.
        /// </summary>
        List<CutCellSnapshot> CreateBackupCellInfo( CellRange[] selections )
        {
            int count = selections.Length;
            List<CutCellSnapshot> infoBackup = new List<CutCellSnapshot>();

            if (_sheet != null && count > 0)
            {
                // optimize now

                if (!(_sheet.DataModel is WorksheetDataModel) && _sheet.DataModel is IOptimizedEnumerationSupport6 && _sheet.RowIndexes.Count == 0 && _sheet.ColumnIndexes.Count == 0)
                {
                    // The sparse path is used only for a model that is not a WorksheetDataModel,
                    // that supports optimized enumeration, and whose RowIndexes and ColumnIndexes
                    // are both empty.
                    infoBackup = BuildManualBackupInfo(selections);
                }
                else
                {
                    infoBackup = BuildBackupInfo(selections);
                }
            }


            return infoBackup;
        }

        /// <summary>
        /// Gives the localized text for the "Action.Description.Clear" resource as the action's
        /// description.
        /// </summary>
        public override String ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Clear");
        }
	}
	#endregion //ClearCellsUndoAction>>
