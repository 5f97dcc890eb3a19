/*
 * Runs the built-in action held in this.action, with its optional this.argument, against the view
 * passed as sender. PerformAction reads the view's sheet, owner, worksheet and active cell once.
 * Each case then checks its own conditions, such as sheet type, protection, an open editor,
 * selected drawing objects or an active child control, before it opens a dialog, changes the
 * selection or runs a command. Some changes go through owner.UndoManager or view.ExecuteCommand as
 * commands, while others act on the worksheet directly. SelectEntireTableOrWorksheet holds the
 * two-step selection growth.
 */
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        public partial class BuiltInAction
        {
            /// <summary>
            /// Runs the action on the view that received the key (the sender).
            /// </summary>
            public override void PerformAction(object sender)
            {
                // A sender that is not a SpreadView, or a view without a sheet, makes every action
                // do nothing.
                SpreadView view = sender as SpreadView;
                if (view == null)
                    return;
                SheetView sheet = view.GetSheetView();
                if (sheet == null)
                    return;
                RalraNo owner = view.Owner;
                Worksheet worksheet = sheet.Worksheet;
                // These are the SheetView's view indices; the threaded comment case converts them
                // to model indices before it reads worksheet cells.
                int row = sheet.ActiveRowIndex;
                int column = sheet.ActiveColumnIndex;
                switch (this.action)
                {
                    case Actions.ShowFormatCellsDialog:
                        ShowFormatCellsDialog2(view);
                        break;
                    case Actions.ShowHyperlinkDialog:
                        if (((ISheet)worksheet).Type != WorksheetType.ChartSheet)
                            ShowHyperlinkOrShapeDialog(view);
                        break;
                    case Actions.ShowActivateSheetDialog:
                        Dialogs.BuiltInDialogs.ActivateSheet(owner);
                        break;
                    case Actions.DisplayFormulas:
                        view.ToggleFormulaDisplay();
                        break;
                    case Actions.ShowCard:
                        // Only a rich value has a card.
                        GrapeCity.CalcEngine.IRichValue richValue = sheet.GetValue(row, column) as GrapeCity.CalcEngine.IRichValue;
                        if (richValue != null)
                            view.ShowRichValueDetailsAtCell(sheet, view.GetActiveRowPaneIndex(), view.GetActiveColumnPaneIndex(), row, column, richValue);
                        break;
                    case Actions.ToggleInsertFunction:
                        // With an editor open the editor takes the function; otherwise the dialog opens on
                        // the active cell, unless something else than a cell is active or the cell is locked.
                        if (!owner.AllowUserFormulasInternal)
                            break;
                        // If the open editor is not an IEditorHost, the null-conditional call does
                        // nothing, and no dialog opens either, because the else branch is skipped.
                        if (view.editorControl != null)
                            (view.editorControl as IEditorHost)?.Reset2();
                        else if (!(sheet.DataModel is Model.IGroupSupport) && owner.ActiveChildControl == null && owner.ActiveWindowlessObject == null
                            && !(owner.Features.EnhancedShapeEngine && worksheet.Drawing.ContainsSelectedDrawingObjects)
                            && !(sheet.Protect && sheet.HasLockedCells(row, column, row, column)))
                            Dialogs.BuiltInDialogs.ToggleInsertFunction(owner, null);
                        break;
                    case Actions.PasteName:
                        // Unlike the function dialog, this check counts selected drawing objects
                        // whether or not the enhanced shape engine is on.
                        if (owner.ActiveWindowlessObject == null && owner.ActiveChildControl == null && !worksheet.Drawing.ContainsSelectedDrawingObjects)
                            Dialogs.BuiltInDialogs.PasteName(owner);
                        break;
                    case Actions.SelectEntireTableOrWorksheet:
                        SelectEntireTableOrWorksheet(view, sheet, row, column);
                        break;
                    case Actions.MergeCells:
                    case Actions.MergeCellsCenter:
                    case Actions.MergeCellsAcross:
                    case Actions.UnmergeCells:
                        // One call serves all four actions: merge is false only for UnmergeCells,
                        // and the two flags pick the merge kind; MergeCellsAcross, for example,
                        // passes (true, false, true).
                        ApplyStyleChange(sheet, this.action != Actions.UnmergeCells, this.action == Actions.MergeCellsCenter, this.action == Actions.MergeCellsAcross);
                        break;
                    case Actions.FormatCell:
                        // The argument names the font attribute (bold, italic, underline) to toggle
                        // on the selection (a child view with a selection takes it first), or the
                        // number format to give the selection.
                        if (this.argument is FontAttributes)
                        {
                            // When FindActiveChildView returns null, the sheet itself is the
                            // target.
                            SheetView target = FindActiveChildView(sheet) ?? sheet;
                            StyleFormat format = BuildFontStyleFormat(target, (FontAttributes)this.argument);
                            // The format is passed by ref, so ApplyStyleFormatLegacy may change
                            // it.
                            ApplyStyleFormatLegacy(target, ref format);
                        }
                        else if (this.argument is PredefinedNumberFormats && (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                        {
                            // This branch runs only when the owner's LegacyBehaviors has no Style
                            // flag; with the flag set, a number format argument does nothing.
                            // Starting from StyleFormat.Empty, only NumberFormat is filled in.
                            StyleFormat format = StyleFormat.Empty;
                            format.NumberFormat = BuiltInNumberFormats.GetPredefinedNumberFormat((PredefinedNumberFormats)this.argument);
                            // The command covers all current selections of the worksheet and runs
                            // through ExecuteCommand instead of changing cells directly.
                            view.ExecuteCommand(new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(worksheet, format, worksheet.View.GetSelections(false), null, false, false));
                        }
                        break;
                    case Actions.CreateCommentThreaded:
                    case Actions.StartAddingCommentThreaded:
                    case Actions.StartReplyingToCommentThreaded:
                        // Replying opens the cell's thread; adding opens a new one on a cell with no
                        // comment or note; creating does whichever the cell calls for.
                        if (this.action != Actions.CreateCommentThreaded && !owner.Features.EnhancedShapeEngine)
                            break;
                        // The worksheet's Cells are indexed by model row and column, so the active
                        // view indices are converted first.
                        CommentBase comment = worksheet.Cells[sheet.GetModelRowFromViewRow(row), sheet.GetModelColumnFromViewColumn(column)].CommentThreaded as CommentBase;
                        // Since && binds tighter than ?:, the test reads (threaded and not legacy)
                        // ? not adding : (not replying, no comment and an empty note). For
                        // example, CreateCommentThreaded on a cell with a legacy comment takes the
                        // second branch, where comment == null is false, so nothing is shown.
                        if (comment != null && !comment.IsLegacyComment() ? this.action != Actions.StartAddingCommentThreaded
                            : this.action != Actions.StartReplyingToCommentThreaded && comment == null && string.IsNullOrEmpty(sheet.GetNote(row, column)))
                            view.ShowCommentAtActiveCell();
                        break;
                    case Actions.CancelCommentThreaded:
                        view.UpdateSplitBoxes(true);
                        view.ResetCommentState(true, true, true);
                        break;
                    case Actions.StartCommentEditing:
                        // Opens the note (legacy comment) of the active cell for editing.
                        Comment note = worksheet.ActiveCell.Comment as Comment;
                        // When ActiveCell.Comment is not a Comment, nothing is edited; otherwise
                        // its shape goes to the annotation handler on the active viewports.
                        if (note != null)
                            owner.AnnotationHandler.BeginTextEdit(view, owner.GetActiveRowViewportIndex(), owner.GetActiveColumnViewportIndex(), worksheet, (GrapeCity.Spreadsheet.Drawing.Shape)((IComment)note).Shape, '\0');
                        break;
                    case Actions.DeleteSheet:
                    case Actions.HideSheet:
                        // The workbook keeps one visible sheet: nothing is done while every visible sheet is selected.
                        Workbook workbook = owner.Workbook;
                        if (view.CountHiddenSheets(workbook) == workbook.SelectedSheets.Count)
                            break;
                        // Any shape text edit is ended before a sheet is hidden or removed.
                        owner.AnnotationHandler.EndTextEdit(view, false);
                        // SelectedSheets is copied first, so hiding or removing sheets does not
                        // change the collection the loop walks.
                        System.Collections.Generic.List<SpreadWorksheet2> selected = new System.Collections.Generic.List<SpreadWorksheet2>();
                        foreach (ISheet selectedSheet in workbook.SelectedSheets)
                            selected.Add((SpreadWorksheet2)selectedSheet);
                        foreach (SpreadWorksheet2 selectedSheet in selected)
                        {
                            if (this.action == Actions.HideSheet)
                                selectedSheet.SetVisibility(SheetVisibility.Hidden, true);
                            else
                                owner.Sheets.RemoveAtNoReset(owner.Sheets.IndexOf(selectedSheet.SheetView));
                        }
                        // The UI state is refreshed once, after all the sheets have changed.
                        view.RefreshUiState();
                        break;
                    case Actions.UnhideSheets:
                        // The argument holds the names of the sheets to show; the first of them is activated.
                        owner.AnnotationHandler.EndTextEdit(view, false);
                        // The argument must be a string array; the cast throws on any other type.
                        string[] names = (string[])this.argument;
                        ISheet activate = null;
                        // Walking backwards leaves activate at names[0]: for {"A","B"}, B is
                        // shown, then A, and A is the one activated.
                        for (int i = names.Length - 1; i >= 0; i--)
                        {
                            activate = owner.Workbook.Sheets[names[i]];
                            ((SpreadWorksheet2)activate).SetVisibility(SheetVisibility.Visible, true);
                        }
                        // Every tab is deselected, so no earlier multi-sheet selection survives
                        // the unhide.
                        foreach (ISheet each in owner.Workbook.Sheets)
                            each.View.TabSelected = false;
                        // An empty names array leaves activate null, so no sheet is activated;
                        // CanActivateSheet can also refuse.
                        if (activate != null && view.CanActivateSheet(activate))
                            activate.Activate();
                        view.AdjustLeftTabForActiveSheet();
                        break;
                    case Actions.AutoFitRows:
                        // This goes through the UndoManager, so row fitting can be undone, unlike
                        // the column fitting below.
                        owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.AutoFitRows(worksheet, null));
                        break;
                    case Actions.AutoFitColumns:
                        // The core has no column-fitting command (not undoable): the selection's columns are fitted directly.
                        ((IWorksheet)worksheet).Selection.AutoFit(true, false);
                        break;
                    case Actions.ZoomToSelections:
                        // A chart sheet fits its page (scale -1, content at the page padding); a cell
                        // sheet fits the selection and scrolls to it.
                        int scale = -1, topRow, leftColumn;
                        if (((ISheet)worksheet).Type == WorksheetType.ChartSheet)
                        {
                            view.SetViewportTopOffsetInternal(0, owner.ChartsheetOffsetY);
                            view.SetViewportLeftOffsetInternal(0, owner.ChartsheetOffsetX);
                        }
                        else
                        {
                            // A negative topRow or leftColumn means no scroll along that axis;
                            // otherwise the active viewport scrolls so that the fitted area starts
                            // there.
                            scale = DrawingSpace.Zoom.CalculateFitZoom(owner, out topRow, out leftColumn);
                            if (topRow >= 0)
                                owner.SetViewportTopRow(owner.GetActiveRowViewportIndex(), topRow, false);
                            if (leftColumn >= 0)
                                owner.SetViewportLeftColumn(owner.GetActiveColumnViewportIndex(), leftColumn, false);
                        }
                        // Both sheet kinds end with one undoable ZoomScaleCommand, after the
                        // scroll position is set.
                        owner.UndoManager.Execute(new GrapeCity.Spreadsheet.Commands.ZoomScaleCommand(worksheet, scale));
                        break;
                    case Actions.ToggleTableTotalRow:
                        // The table is looked up at the worksheet's own active cell; outside any
                        // table it is null, and nothing changes.
                        GrapeCity.Spreadsheet.Table table = worksheet.Tables.Find(worksheet.View.ActiveRow, worksheet.View.ActiveColumn);
                        if (table != null)
                            owner.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.TableActionsCommand.ToggleTotalRow(table));
                        break;
                    case Actions.CreateTable:
                        // One selected range on a cell sheet, holding no table yet.
                        if (((ISheet)worksheet).Type != WorksheetType.Worksheet || worksheet.View.SelectionCount != 1)
                            break;
                        // RefineAccessibleRangeReference takes the range by ref and may change it;
                        // the table query then runs on the refined range.
                        Reference range = worksheet.View.GetSelection(0);
                        ((WorksheetBase)worksheet).RefineAccessibleRangeReference(ref range);
                        // The dialog opens only when the query returns an empty array.
                        if (worksheet.Tables.Query(range, false).Length == 0)
                            Dialogs.BuiltInDialogs.CreateTable(owner, null, false);
                        break;
                    case Actions.ShowNameManager:
                        // The name manager is shown with the owner's TopLevelControl as its parent
                        // window.
                        if (((ISheet)worksheet).Type == WorksheetType.Worksheet)
                            Dialogs.BuiltInDialogs.NameManager(owner).Show(owner.TopLevelControl);
                        break;
                    case Actions.CalculateEntireWorkbook:
                        // Recalculates the whole workbook, whereas CalculateSheet below
                        // recalculates only this worksheet.
                        worksheet.Workbook.Calculate();
                        break;
                    case Actions.CalculateSheet:
                        worksheet.CalculateAll();
                        break;
                }
            }

            /// <summary>
            /// Each call grows the selection one level: to the block of non-empty cells around the
            /// active cell, then to the whole sheet; the active cell moves to the block's top left.
            /// </summary>
            private static void SelectEntireTableOrWorksheet(SpreadView view, SheetView sheet, int row, int column)
            {
                RalraNo owner = view.Owner;
                Worksheet worksheet = sheet.Worksheet;
                // Nothing happens while a cell is being edited or while something other than the
                // grid has focus: selected drawing objects, a windowless object or a child
                // control.
                if (view.EditMode || (owner.Features.EnhancedShapeEngine && worksheet.Drawing.ContainsSelectedDrawingObjects) || owner.ActiveWindowlessObject != null || owner.ActiveChildControl != null)
                    return;
                // ActiveCellIndex picks the selection that holds the active cell; a negative index
                // means no selection holds it.
                int index = worksheet.View.ActiveCellIndex;
                Reference active = index >= 0 ? worksheet.View.GetSelection(index) : Reference.Empty;
                // Growth stops at the last level: a selection with both Row and Column negative,
                // or one that spans every row and column. For example, on a sheet of 100 rows and
                // 20 columns, a 100 x 20 selection returns here.
                if (index >= 0 && ((active.Row < 0 && active.Column < 0) || (active.RowCount == worksheet.RowCount && active.ColumnCount == worksheet.ColumnCount)))
                    return;
                Reference block = worksheet.SelectNeighborNonEmptyCells(row, column, true);
                // A single-cell block, or one equal to the current selection, means the first
                // level is already reached, so the next level is the whole sheet: rows 0 to
                // RowCount-1 and columns 0 to ColumnCount-1.
                if (block.IsOneCell() || (index >= 0 && block.Equals(active)))
                    block = new Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1);
                // If CanSelectRange refuses the range, the selection stays as it was.
                if (!view.CanSelectRange(sheet, block.Row, block.Column, block.Row2, block.Column2))
                    return;
                // The selection that holds the active cell is replaced in place; when there is
                // none, the block is added as a new selection.
                if (index >= 0)
                    worksheet.View.ModifySelection(block.Row, block.Column, block.Row2, block.Column2, index, true, false);
                else
                    worksheet.View.AddSelection(block.Row, block.Column, block.Row2, block.Column2, true, false);
                worksheet.View.SetActiveCell(block.Row, block.Column, false, false);
                // The sheet view's selection follows the worksheet's.
                (sheet.SelectionModel as Model.DefaultSheetSelectionModel)?.SetAnchorAndLead(block.Row, block.Column, block.Row2, block.Column2);
            }
        }
    }
}
