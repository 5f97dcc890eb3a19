/*
 * Carries out the built-in spreadsheet actions that a SpreadView requests through a BuiltInAction
 * object. PerformAction checks the action kind against a chain of branches. Each branch looks at
 * the active sheet, the owning control and the workbook. It then opens a dialog, changes the
 * selection, or runs an undoable command. Private helpers do the heavier work: merging, the
 * hyperlink and format-cells dialogs, font toggling and comment setup. In each, the guards are
 * checked first and the action runs only if they all pass, so the order of the checks matters when
 * adding cases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class represents a single spread sheet (not to be confused with the spread book). This class is the one users work with.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// The BuiltInAction is for built-in user action.
        /// </summary>
        public partial class BuiltInAction : Action
        {
            /// <summary>
            /// The protected method performs the built-in action.
            /// </summary>
            /// <param name="sender">Object executing the action.</param>
            public override void PerformAction(object sender)
            {
                // The sender must be the SpreadView that runs the action; any other type makes
                // this cast throw. The active sheet is read from that view, and the branches below
                // do nothing when there is no sheet.
                SpreadView view = (SpreadView)sender;
                SheetView currentSheetView = view.GetSheetView();
                if (currentSheetView == null)
                {
                    return;
                }
                // The owning control gives access to the workbook, the active child controls, the
                // undo manager and the feature flags. The active row and column captured here are
                // view coordinates; some branches below convert them to model coordinates or
                // overwrite them.
                RalraNo owner = view.spreadControl;
                int currentViewRow = currentSheetView.ActiveRowIndex;
                int currentViewColumn = currentSheetView.ActiveColumnIndex;

                // The insert-function branch only runs when the control reports user formulas. For
                // that action without user formulas this flag is false, and no other branch
                // matches, so nothing happens.
                bool displayInsertFunctionDialog = (this.actionKind == Actions.ToggleInsertFunction) && owner.HasUserFormulas;
                bool displayFormatCellsDialog = (this.actionKind == Actions.ShowFormatCellsDialog);
                bool displayActivateSheetDialog = this.actionKind == Actions.ShowActivateSheetDialog;
                bool displayHyperlinkDialog = (this.actionKind == Actions.ShowHyperlinkDialog);
                bool selectTableOrWorksheet = (this.actionKind == Actions.SelectEntireTableOrWorksheet);
                bool displayNameDialog = (this.actionKind == Actions.PasteName);
                bool mergeCells = (this.actionKind == Actions.MergeCells);
                bool mergeCellsCenter = (this.actionKind == Actions.MergeCellsCenter);
                bool mergeCellsAcross = (this.actionKind == Actions.MergeCellsAcross);
                bool toggleTotalRow = (this.actionKind == Actions.ToggleTableTotalRow);
                bool unmergeCells = (this.actionKind == Actions.UnmergeCells);
                bool displayFormulas = (this.actionKind == Actions.DisplayFormulas);

                // Actions.None returns here before any branch, so it never opens a dialog or
                // changes state.
                if (this.actionKind == Actions.None)
                {
                    return;
                }

                // There are two paths. With no cell editor open, the function dialog is shown if
                // the guards below pass. With an editor open, the action commits the current edit
                // instead of showing the dialog.
                if (displayInsertFunctionDialog)
                {
                    if (view.editorControl == null)
                    {
                        // The dialog is not shown for grouped data models, for an active child
                        // control or windowless object, or when the enhanced shape engine has
                        // drawing objects selected.
                        if (currentSheetView is null ||
                            currentSheetView.DataModel is IGroupSupport
                            || owner.ActiveChildControl != null || owner.ActiveWindowlessObject != null ||
                            (owner.Features.EnhancedShapeEngine
                            && ((GrapeCity.Spreadsheet.Worksheet)currentSheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects))
                        {
                            return;
                        }

                        // On a protected sheet, the dialog is refused when the active cell is
                        // locked. The range passed is the single active cell.
                        if (currentSheetView.Protect)
                        {
                            if (currentSheetView.IsAnyCellLocked(currentViewRow, currentViewColumn, currentViewRow, currentViewColumn))
                            {
                                return;
                            }
                        }
                        Spread.Dialogs.BuiltInDialogs.ToggleInsertFunction(owner, null);
                    }
                    else
                    {
                        // Only editors that implement ICellEditor are committed; any other editor
                        // control is left as it is.
                        global::ICellEditor cellEditor = view.editorControl as global::ICellEditor;
                        if (cellEditor != null)
                            cellEditor.CommitEdit();
                    }
                }
                else if (displayFormatCellsDialog)
                {
                    // The dialog opens in two cases. Under legacy protection, the worksheet
                    // protection mode must be Strict. Otherwise, the lock check must allow
                    // formatting of either columns or cells. For example, a sheet that allows
                    // FormatCells but not FormatColumns still opens the dialog.
                    if ((currentSheetView.Worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != 0 && currentSheetView.Worksheet.ProtectionMode == GrapeCity.Spreadsheet.ProtectionMode.Strict ||
                        (currentSheetView.Worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && SpreadView.IsEditAllowed(currentSheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatColumns) ||
                        (currentSheetView.Worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) == 0 && SpreadView.IsEditAllowed(currentSheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.FormatCells))
                    {
                        OpenFormatCellsDialog(view);
                    }
                }
                else if (displayActivateSheetDialog)
                {
                    Dialogs.BuiltInDialogs.ActivateSheet(view.spreadControl);
                }
                else if (displayFormulas)
                {
                    view.ToggleDisplayFormulas();
                }
                else if (this.actionKind == Actions.ShowCard)
                {
                    // A card is shown only when the active cell's value is a rich value; plain
                    // values such as numbers or text leave this action with no effect.
                    var v = currentSheetView.GetValue(currentViewRow, currentViewColumn) as GrapeCity.CalcEngine.IRichValue;
                    if (v != null)
                    {
                        view.ShowRichValueCard(currentSheetView, view.GetActiveRowPane(), view.GetActiveColumnPane(), currentViewRow, currentViewColumn, v);
                    }
                }
                else if (displayHyperlinkDialog)
                {
                    // Chart sheets have no cells to link, so the hyperlink editor is never opened
                    // for them.
                    if (((GrapeCity.Spreadsheet.ISheet)currentSheetView.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
                        return;

                    OpenHyperlinkEditor(view);
                }
                else if (selectTableOrWorksheet)
                {
                    // This branch is the select-all behaviour. The first press selects the block
                    // of non-empty cells around the active cell. A later press, when that block is
                    // already selected, widens the selection to the whole worksheet.
                    GrapeCity.Spreadsheet.Worksheet worksheet = currentSheetView.Worksheet;

                    // If edit mode or selected drawing object in spread is shape then return.
                    if (view.EditMode || (view.Owner.Features.EnhancedShapeEngine && worksheet.Drawing.Active) || (view.spreadControl.ActiveWindowlessObject != null) || view.spreadControl.ActiveChildControl != null)
                        return;

                    // The new corner starts at the active cell. The branches below replace both
                    // corners with either the neighbour block or the full sheet extent.
                    int newViewRow = currentViewRow;
                    int newViewColumn = currentViewColumn;
                    // A negative active-cell index means the worksheet view has no current
                    // selection entry. In that case there is nothing to compare against, and a new
                    // selection is added instead of modifying one.
                    bool activeCellInWorksheet = worksheet.View.ActiveCellIndex >= 0;
                    GrapeCity.Spreadsheet.Reference activeSelection = activeCellInWorksheet ?
                        worksheet.View.GetSelection(worksheet.View.ActiveCellIndex) : GrapeCity.Spreadsheet.Reference.Empty;

                    // If the current selection already covers the entire sheet, the action stops.
                    // Full coverage shows either as negative row and column or as row and column
                    // counts equal to the sheet size.
                    if (activeCellInWorksheet)
                    {
                        // Entire worksheet selected.
                        if ((activeSelection.Row < 0 && activeSelection.Column < 0) ||
                            (activeSelection.RowCount == ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount && activeSelection.ColumnCount == ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount))
                            return;
                    }

                    // The returned reference is the region of non-empty cells that touches the
                    // active cell.
                    GrapeCity.Spreadsheet.Reference neighborRef = worksheet.SelectNeighborNonEmptyCells(currentViewRow, currentViewColumn, true);
                    // Example: with data in A1:C5 and the active cell B2, the first call selects
                    // A1:C5. On the next call the neighbour equals the selection, so the range
                    // becomes 0,0 to RowCount-1,ColumnCount-1. An isolated single cell goes
                    // straight to the whole sheet.
                    if (neighborRef.IsOneCell() || (activeCellInWorksheet && neighborRef.Equals(activeSelection)))
                    {
                        currentViewRow = currentViewColumn = 0;
                        newViewRow = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RowCount - 1;
                        newViewColumn = ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).ColumnCount - 1;
                    }
                    else
                    {
                        currentViewRow = neighborRef.Row;
                        currentViewColumn = neighborRef.Column;
                        newViewRow = neighborRef.Row2;
                        newViewColumn = neighborRef.Column2;
                    }
                    
                    // The selection change is abandoned when the view does not allow selecting
                    // this range, for example because of protection. In that case neither the
                    // worksheet nor the selection model is touched.
                    if (!view.IsCellSelectionAllowed(currentSheetView, currentViewRow, currentViewColumn, newViewRow, newViewColumn))
                        return;

                    if (activeCellInWorksheet)
                    {
                        // The existing selection at the active index is replaced in place, so any
                        // other selections are kept. Without an active selection, the range is
                        // added as a new selection instead.
                        worksheet.View.ModifySelection(currentViewRow, currentViewColumn, newViewRow, newViewColumn, worksheet.View.ActiveCellIndex, true, false);
                    }
                    else
                    {
                        worksheet.View.AddSelection(currentViewRow, currentViewColumn, newViewRow, newViewColumn, true, false);
                    }

                    // The active cell moves to the top-left corner of the new range: the block
                    // origin, or 0,0 for the whole sheet.
                    worksheet.View.SetActiveCell(currentViewRow, currentViewColumn, false, false);

                    // The SheetView keeps its own anchor and lead. Only the default selection
                    // model is updated here, so custom models keep whatever state they had.
                    DefaultSheetSelectionModel selectionModel = currentSheetView.SelectionModel as DefaultSheetSelectionModel;

                    if (selectionModel != null)
                    {
                        // Synchronize the selection of the SheetView with the worksheet view.
                        selectionModel.SetAnchorAndLead(currentViewRow, currentViewColumn, newViewRow, newViewColumn);
                    }
                }
                else if (this.actionKind == Actions.CreateCommentThreaded)
                {
                    GrapeCity.Spreadsheet.Worksheet worksheet = currentSheetView.Worksheet;

                    // The threaded comment is looked up by model indices, so the view row and
                    // column are converted first. Without this, sorted or filtered views would
                    // read another cell's comment.
                    currentViewRow = currentSheetView.GetModelRowFromViewRow(currentSheetView.ActiveRowIndex);
                    currentViewColumn = currentSheetView.GetModelColumnFromViewColumn(currentSheetView.ActiveColumnIndex);

                    var comment = worksheet.Cells[currentViewRow, currentViewColumn].CommentThreaded as GrapeCity.Spreadsheet.CommentBase;
                    // When a non-legacy threaded comment already exists, only the active cell is
                    // synchronised. Otherwise the add-comment path runs, and it acts only on cells
                    // that have neither a comment nor a note.
                    if (comment != null && !comment.IsLegacyComment())
                    {
                        view.SyncActiveCell();
                    }
                    else
                    {
                        StartAddingComment(view, currentSheetView);
                    }
                }
                else if (this.actionKind == Actions.StartAddingCommentThreaded)
                {
                    // Both threaded-comment actions below require the enhanced shape engine;
                    // without it they do nothing.
                    if (!view.Owner.Features.EnhancedShapeEngine)
                        return;

                    if (currentSheetView == null)
                        return;

                    StartAddingComment(view, currentSheetView);
                }
                else if (this.actionKind == Actions.StartReplyingToCommentThreaded)
                {
                    if (!view.Owner.Features.EnhancedShapeEngine)
                        return;

                    // Replying needs an existing non-legacy threaded comment on the active cell,
                    // read at model coordinates. If there is none, the action has no effect.
                    GrapeCity.Spreadsheet.Worksheet worksheet = currentSheetView.Worksheet;
                    var currentCell = worksheet.Cells[currentSheetView.GetModelRowFromViewRow(currentSheetView.ActiveRowIndex), currentSheetView.GetModelColumnFromViewColumn(currentSheetView.ActiveColumnIndex)];
                    var comment = currentCell.CommentThreaded as GrapeCity.Spreadsheet.CommentBase;

                    if (comment != null && !comment.IsLegacyComment())
                    {
                        view.SyncActiveCell();
                    }
                }
                else if (this.actionKind == Actions.CancelCommentThreaded)
                {
                    // Cancelling refreshes the panel state and then resets the editing state with
                    // all three flags set.
                    view.UpdatePanelState(true);
                    view.ResetEditingState(true, true, true);
                }
                else if (displayNameDialog)
                {
                    // The paste-name dialog is refused while a child control or windowless object
                    // is active, or while drawing objects are selected.
                    if (owner.ActiveWindowlessObject != null || owner.ActiveChildControl != null)
                        return;

                    var worksheet = currentSheetView.Worksheet;
                    if (worksheet.Drawing.ContainsSelectedDrawingObjects)
                        return;

                    Spread.Dialogs.BuiltInDialogs.PasteName(owner);
                }
                else if (mergeCells)
                {
                    ApplyMerge(currentSheetView, true, false, false);
                }
                else if (mergeCellsCenter)
                {
                    ApplyMerge(currentSheetView, true, true, false);
                }
                else if (mergeCellsAcross)
                {
                    ApplyMerge(currentSheetView, true, false, true);
                }
                else if (unmergeCells)
                {
                    ApplyMerge(currentSheetView, false, false, false);
                }
                else if (this.actionKind == Actions.DeleteSheet)
                {
                    // Deleting stops with a warning box, titled with the host form's caption, in
                    // one case. That case is when the workbook uses TabsOverflow behaviour and the
                    // hidden-sheet count equals the number of selected sheets.
                    var wb = owner.Workbook;
                    if ((((GrapeCity.Spreadsheet.WorkbookBase)wb).WorkbookSet.DefaultBehaviors & GrapeCity.Spreadsheet.DefaultBehaviors.TabsOverflow) != 0 && owner.ActiveView.CountHiddenSheets(wb) == wb.SelectedSheets.Count)
                    {
                        System.Windows.Forms.MessageBox.Show(global::SpreadResources.ResourceManager.GetString("RalraNo.TabStripContextMenu.WarningContainAtLeast"), owner.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // Any shape editing on the current worksheet is committed before the selected
                    // sheets are removed.
                    owner._shapeRenderer.CommitShapeEditing(view, view.GetSheetView().Worksheet, false, true);

                    var selectedSheets = wb.SelectedSheets;
                    // The selected sheets are first copied into a list of their SheetViews.
                    // Because of this, the workbook's selected-sheet collection is not being
                    // enumerated while sheets are removed.
                    var sheets = new List<SheetView>();
                    foreach (GrapeCity.Spreadsheet.ISheet sheet in selectedSheets)
                    {
                        sheets.Add(((global::SpreadWorksheetAdapter)sheet).ActiveView);
                    }

                    SheetViewCollection sheetViews = owner.Sheets;
                    foreach (var sheetView in sheets)
                    {
                        // The index is looked up again for every sheet because each removal shifts
                        // the positions of the sheets after it.
                        var index = sheetViews.IndexOf(sheetView);
                        sheetViews.RemoveSheetAtInternal(index);
                    }

                    view.RefreshUIState();
                }
                else if (this.actionKind == Actions.HideSheet)
                {
                    // Hiding uses the same TabsOverflow guard and warning as deleting. It also
                    // commits shape editing before every selected sheet is set to Hidden.
                    var wb = owner.Workbook;
                    if ((((GrapeCity.Spreadsheet.WorkbookBase)wb).WorkbookSet.DefaultBehaviors & GrapeCity.Spreadsheet.DefaultBehaviors.TabsOverflow) != 0 && owner.ActiveView.CountHiddenSheets(wb) == wb.SelectedSheets.Count)
                    {
                        System.Windows.Forms.MessageBox.Show(global::SpreadResources.ResourceManager.GetString("RalraNo.TabStripContextMenu.WarningContainAtLeast"), owner.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    owner._shapeRenderer.CommitShapeEditing(view, view.GetSheetView().Worksheet, false, true);
                    var wbs = wb.SelectedSheets;
                    foreach (GrapeCity.Spreadsheet.IWorksheet sheet in wbs)
                    {
                        ((global::SpreadWorksheetAdapter)sheet).SetVisibility(GrapeCity.Spreadsheet.SheetVisibility.Hidden, true);
                    }

                    view.RefreshUIState();
                }
                else if (this.actionKind == Actions.UnhideSheets)
                {
                    // actionArgument is expected to be an array of sheet names. Each name is
                    // looked up in the workbook's sheet collection and made visible.
                    owner._shapeRenderer.CommitShapeEditing(view, view.GetSheetView().Worksheet, false, true);

                    var sheetsToUnHide = this.actionArgument as string[];
                    var wb = owner.Workbook;
                    GrapeCity.Spreadsheet.ISheet activateSheet = null;
                    // The names are walked from last to first, so the sheet to activate ends up
                    // being the first name. Example: for A, B, C the unhide order is C, B, A, and
                    // A is activated. An empty array activates nothing.
                    for (int i = sheetsToUnHide.Length - 1; i >= 0; --i)
                    {
                        activateSheet = wb.Sheets[sheetsToUnHide[i]];
                        ((global::SpreadWorksheetAdapter)wb.Sheets[sheetsToUnHide[i]]).SetVisibility(GrapeCity.Spreadsheet.SheetVisibility.Visible, true);
                    }

                    // unselect them.
                    for (int i = 0, cnt = wb.Sheets.Count; i < cnt; i++)
                    {
                        // All tab selections are cleared so that only the sheet activated next is
                        // selected.
                        wb.Sheets[i].View.TabSelected = false;
                    }

                    // Activation is skipped when the view does not allow that sheet to be
                    // activated. The active sheet is still scrolled into the tab strip afterwards.
                    if (activateSheet != null && view.CanActivateSheet(activateSheet))
                    {
                        activateSheet.Activate();
                    }

                    view.EnsureActiveSheetVisible();
                }
                else if (this.actionKind == Actions.AutoFitRows || this.actionKind == Actions.AutoFitColumns)
                {
                    // Rows and columns share one command type. The second constructor argument is
                    // true for AutoFitColumns and false for AutoFitRows, and the command acts on
                    // all current selections.
                    bool isRow = (this.actionKind == Actions.AutoFitRows);

                    GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand rcCommand;
                    GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.Actions actionFlag = GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.Actions.AutoFitRows;
                    var worksheet = currentSheetView.Worksheet;
                    rcCommand = new GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand(actionFlag, !isRow, worksheet, worksheet.View.GetSelections(true));
                    // Running the command through the undo manager lets the auto-fit be undone.
                    view.Owner.UndoManager.Execute(rcCommand);
                }
                else if (this.actionKind == Actions.ZoomToSelections)
                {
                    int viewScale;
                    // When the sheet has its default style, the scale passed to the command is -1.
                    // The top-left viewport offsets are set to the content padding times the
                    // current scale. Example: top padding 10 at scale 1.5 gives an offset of 15.
                    if (currentSheetView.HasDefaultStyle)
                    {
                        viewScale = -1;

                        float viewScaleOld = currentSheetView.RalraNo.ScaleFactor;
                        view.SetViewportTopOffset(0, (int)(global::ShapePrinter.ContentPadding.Top * viewScaleOld));
                        view.SetViewportLeftOffset(0, (int)(global::ShapePrinter.ContentPadding.Left * viewScaleOld));
                    }
                    else
                    {
                        int viewTop;
                        int viewLeft;

                        // Otherwise a fit zoom is calculated together with a suggested top row and
                        // left column. A negative row or column means that direction is not
                        // scrolled.
                        viewScale = FarPoint.Win.Spread.DrawingSpace.Zoom.CalculateFitZoom(owner, out viewTop, out viewLeft);

                        if (viewTop >= 0)
                        {
                            owner.SetViewportTopRow(owner.GetActiveRowViewportIndex(), viewTop, false);
                        }
                        if (viewLeft >= 0)
                        {
                            owner.SetViewportLeftColumn(owner.GetActiveColumnViewportIndex(), viewLeft, false);
                        }
                    }

                    // The new scale is applied through an undoable command.
                    var cmd = new GrapeCity.Spreadsheet.Commands.ZoomScaleCommand((GrapeCity.Spreadsheet.Worksheet)currentSheetView.Worksheet, viewScale);
                    owner.UndoManager.Execute(cmd);
                }
                else if (this.actionKind == Actions.FormatCell)
                {
                    // The argument picks the kind of formatting: a font attribute to toggle or a
                    // predefined number format. Any other argument type does nothing.
                    switch (this.actionArgument)
                    {
                        case GrapeCity.Spreadsheet.FontAttributes fontAttribute:
                            {
                                // The returned style holds only the toggled font property, so
                                // applying it leaves the rest of the formatting unchanged.
                                var style = ToggleFontAttribute(currentSheetView, fontAttribute);

                                // With legacy style behaviour, the style goes through the legacy
                                // path. Otherwise it becomes an undoable command on the active
                                // sheet.
                                if ((owner.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                                {
                                    ApplyStyleFormatLegacy(currentSheetView, ref style, null);
                                }
                                else
                                {
                                    currentSheetView = owner.ActiveSheet;
                                    var worksheet = currentSheetView.Worksheet;

                                    GrapeCity.Spreadsheet.IWorksheet thisWorksheet = worksheet;
                                    GrapeCity.Spreadsheet.Commands.Command cmd;
                                    // When the enhanced shape engine has drawing objects selected,
                                    // the font change targets those objects. In all other cases it
                                    // targets the cell selections.
                                    if (view.Owner.Features.EnhancedShapeEngine && ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)thisWorksheet.Shapes).ContainsSelectedDrawingObjects)
                                    {
                                        var selectedObjects = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)thisWorksheet.Shapes).GetProcessingDrawingObjects();
                                        var shape = new GrapeCity.Spreadsheet.Drawing.Shape(GrapeCity.Spreadsheet.Drawing.AutoShapeType.CustomDesign);
                                        shape.Data = style;
                                        cmd = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Format(selectedObjects, style, (GrapeCity.Drawing.Brush)null, null);
                                    }
                                    else
                                    {
                                        cmd = new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(thisWorksheet, style, worksheet.View.GetSelections(false), null, false, false);
                                    }

                                    owner.UndoManager.Execute(cmd);
                                }

                                break;
                            }

                        case GrapeCity.Spreadsheet.PredefinedNumberFormats numberFormat:
                            {
                                var worksheet = currentSheetView.Worksheet;
                                // Number formats are ignored under legacy style behaviour.
                                if ((owner.LegacyBehaviors & LegacyBehaviors.Style) != 0)
                                {
                                    break;
                                }
                                // Starting from an empty style means only the number format is
                                // set. The format is resolved for the workbook set's culture.
                                var style = GrapeCity.Spreadsheet.StyleFormat.Empty;
                                style.NumberFormat = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetPredefinedNumberFormat(numberFormat, worksheet.WorkbookSet.Culture, 0);

                                var cmd = new GrapeCity.Spreadsheet.Commands.FormatCellsActionCommand(worksheet, style, worksheet.View.GetSelections(false), null, false, false);

                                view.ExecuteCommand(cmd);
                                break;
                            }
                    }
                }
                else if (toggleTotalRow)
                {
                    var worksheet = (GrapeCity.Spreadsheet.Worksheet)currentSheetView.Worksheet;
                    int row, col;
                    // The active cell comes from the worksheet view, and the table is looked up at
                    // that position. Outside a table this action does nothing.
                    worksheet.View.GetActiveCell(out row, out col);

                    var table = currentSheetView.GetTable(row, col);
                    if (table == null) return;

                    var cmd = GrapeCity.Spreadsheet.Commands.TableActionsCommand.ToggleTotalRow(table.BoundTable);
                    view.Owner.UndoManager.Execute(cmd);
                }
                else if (this.actionKind == Actions.CalculateEntireWorkbook)
                {
                    // The first branch recalculates the whole workbook. The next one recalculates
                    // only the workbook's active sheet.
                    var book = view.Owner.AsWorkbook();
                    book.Calculate();
                }
                else if (this.actionKind == Actions.CalculateSheet)
                {
                    var book = view.Owner.AsWorkbook();
                    var sheet = book.ActiveSheet;
                    sheet.Calculate();
                }
                else if (this.actionKind == Actions.CreateTable)
                {
                    var sheet = ((GrapeCity.Spreadsheet.Workbook)view.spreadControl.AsWorkbook()).ActiveSheet;
                    // Table creation returns early in any of these cases: there is no active
                    // sheet, it is not an ordinary worksheet, the enabled-and-protection test
                    // holds, or there is not exactly one selection.
                    if (sheet == null
                        || ((GrapeCity.Spreadsheet.ISheet)sheet).Type != GrapeCity.Spreadsheet.WorksheetType.Sheet
                        || (this.Enabled && sheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict)
                        || sheet.View.SelectionCount != 1)
                        return;

                    // The single selection is trimmed to the accessible range before the table
                    // check, and the dialog opens only when that check returns false.
                    GrapeCity.Spreadsheet.Reference selection = sheet.View.GetSelection(0);

                    ((GrapeCity.Spreadsheet.WorksheetBase)sheet).RefineAccessibleRangeReference(ref selection);
                    if (sheet.Tables.IsAvailable(selection.Row, selection.Column, selection.Row2, selection.Column2))
                        return;

                    FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateTable(view.spreadControl, null, false);
                }
                else if (this.actionKind == Actions.ShowNameManager)
                {
                    var sheet = view.spreadControl.ActiveSheet.Worksheet;
                    // The name manager is shown modelessly, owned by the control's top-level
                    // window, and only for ordinary worksheets.
                    if (((GrapeCity.Spreadsheet.ISheet)sheet).Type == GrapeCity.Spreadsheet.WorksheetType.Sheet)
                        Dialogs.BuiltInDialogs.NameManager(owner).Show((System.Windows.Forms.IWin32Window)owner.TopLevelControl);
                }
                else if (this.actionKind == Actions.StartCommentEditing)
                {
                    var activeView = owner.ActiveView2;
                    var sheetView = activeView.GetSheetView();

                    // The active cell's comment shape is opened for editing in the active row and
                    // column viewports. The value '\0' is passed as the starting character.
                    var comment = (GrapeCity.Spreadsheet.Comment)((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).ActiveCell.Comment;
                    owner._shapeRenderer.BeginShapeEditing(activeView, owner.GetActiveRowViewportIndex(), owner.GetActiveColumnViewportIndex(),
                        sheetView.Worksheet, (GrapeCity.Spreadsheet.Drawing.Shape)((GrapeCity.Spreadsheet.IComment)comment).Shape, '\0');
                }
            }

            /// <summary>
            /// The active cell is synchronised only when it has no threaded comment, read at model
            /// coordinates, and its note is null or empty. A cell that already has either is left
            /// unchanged.
            /// </summary>
            static void StartAddingComment(SpreadView view, SheetView sheetView)
            {
                GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
                int currentRow = sheetView.ActiveRowIndex;
                int currentColumn = sheetView.ActiveColumnIndex;

                var commentThreaded = worksheet.Cells[sheetView.GetModelRowFromViewRow(currentRow), sheetView.GetModelColumnFromViewColumn(currentColumn)].CommentThreaded;
                if (commentThreaded == null && string.IsNullOrEmpty(sheetView.GetNote(currentRow, currentColumn)))
                {
                    view.SyncActiveCell();
                }
            }

            /// <summary>
            /// Depth-first search over expanded rows and every child relation. It returns the first
            /// child view that has a selection, searching that child's own children before moving
            /// to the next relation. It returns null when there are no relations or nothing is
            /// selected.
            /// </summary>
            SheetView FindSelectedChildView(SheetView parentView)
            {
                SheetView foundView = null;
                int relationCount = parentView.ChildRelationCount;
                if (relationCount > 0)
                {
                    int row = 0;
                    int relation = 0;
                    for (row = 0; (row <= (parentView.RowCount - 1)); row++)
                    {
                        // IsRowExpanded and GetChildView are called with the row's Index property
                        // rather than the loop counter.
                        int index = parentView.Rows[row].Index;
                        if (parentView.IsRowExpanded(index))
                        {
                            relation = 0;
                            for (; (relation <= (relationCount - 1)); relation++)
                            {
                                SheetView childView = parentView.GetChildView(index, relation);
                                if (childView.SelectionCount != 0)
                                {
                                    return childView;
                                }
                                foundView = FindSelectedChildView(childView);
                                if (foundView != null)
                                {
                                    return foundView;
                                }
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Merge, merge-and-center, merge-across and unmerge all go through here. The two flags
            /// choose centring and merging across, and mergeCells false means unmerge. Under legacy
            /// style behaviour the method does nothing.
            /// </summary>
            void ApplyMerge(SheetView sheetView, bool mergeCells, bool horizontalCenter, bool mergeAcrossCells)
            {
                if ((sheetView.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.Style)
                    return;

                GrapeCity.Spreadsheet.Worksheet worksheet = sheetView.Worksheet;
                var references = worksheet.View.GetSelections(false);
                // Each selection is trimmed in place through a ref to its array element, so the
                // command receives the trimmed references.
                for (int i = 0; i < references.Length; i++)
                {
                    ((GrapeCity.Spreadsheet.WorksheetBase)worksheet).RefineAccessibleRangeReference(ref references[i]);
                }
                // An empty style format is passed so that only the merge state changes, not the
                // cell formatting. The command runs through the control's active view.
                var cmd = new global::FormatCellsSpreadCommand(worksheet, GrapeCity.Spreadsheet.StyleFormat.Empty, references, mergeCells, horizontalCenter, mergeAcrossCells);
                sheetView.RalraNo.ActiveView.ExecuteCommand(cmd);
            }

            /// <summary>
            /// Returns whether hyperlinks may be edited on the sheet. Null, grouped data models,
            /// edit mode, an active windowless object and several selected worksheets all give
            /// false.
            /// </summary>
            internal static bool IsSheetEditable(SheetView dv)
            {
                if (dv == null)
                {
                    return false;
                }
                GrapeCity.Spreadsheet.Worksheet worksheet = dv.Worksheet;
                RalraNo spread = dv.RalraNo;
                GrapeCity.Spreadsheet.Workbook wb = spread.Workbook;
                // Under legacy protection, the sheet is refused unless the protection mode is
                // Strict. Otherwise it is refused when the lock check disallows editing
                // hyperlinks. For example, a non-legacy sheet that allows EditHyperlinks and is
                // not in edit mode passes.
                if (((!((dv.Worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != 0) || (dv.Worksheet.ProtectionMode != GrapeCity.Spreadsheet.ProtectionMode.Strict)) &&
                    (((dv.Worksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != 0) || !SpreadView.IsEditAllowed(dv.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.EditHyperlinks))) ||
                    ((spread.EditMode || (spread.ActiveWindowlessObject != null)) || (wb.ContainsMultipleSelectedWorksheets)))
                {
                    return false;
                }
                if ((dv.DataModel as IGroupSupport) != null)
                {
                    return false;
                }
                return true;
            }

            void OpenHyperlinkEditor(SpreadView a)
            {
                RalraNo spread = a.Owner;
                SheetView currentSheetView = spread.ActiveSheet;

                if (!IsSheetEditable(currentSheetView))
                {
                    return;
                }
                GrapeCity.Spreadsheet.Workbook wb = spread.Workbook;
                GrapeCity.Spreadsheet.Worksheet sheet = wb.ActiveSheet;
                int selectedCountInDrawing = sheet.Drawing.SelectedDrawingObjectCount;
                // Three cases depend on how many drawing objects are selected. With none, exactly
                // one cell range with no locked cells is needed. With one, the object must be a
                // suitable shape. With more, the editor is not opened.
                switch (selectedCountInDrawing)
                {
                    case 0:
                        if (currentSheetView.SelectionCount != 1)
                        {
                            return;
                        }
                        CellRange selection = currentSheetView.GetSelection(0);
                        if (currentSheetView.IsAnyCellLocked(selection.Row, selection.Column,
                             selection.Row2, selection.Column2))
                        {
                            return;
                        }
                        break;
                    case 1:

                        {
                            // The unique shape is resolved from the single selected drawing
                            // object. Auto shapes, cell notes, pictures and null results are all
                            // refused.
                            var shape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetUniqueSelectedShape(sheet.Drawing.SelectedDrawingObjects[0]);

                            if (shape == null ||
                              (shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.AutoShape ||
                              shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.CellNote ||
                              shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Picture))
                            {
                                return;
                            }

                            var graph = shape as GrapeCity.Spreadsheet.Drawing.GraphicFrame;
                            // Graphic frames that hold a form control are also refused.
                            if (graph != null && graph.GraphicObject is GrapeCity.Spreadsheet.FormControls.Control)
                            {
                                return;
                            }
                        }
                        break;

                    default:
                        return;
                }
                // The editor is shown modally, and focus goes back to the spread control after it
                // closes.
                HyperlinkForm ssp = new HyperlinkForm(sheet);
                ssp.ShowDialog();
                spread.Focus();
            }

            void OpenFormatCellsDialog(SpreadView a)
            {
                RalraNo spread = a.Owner;

                var sheetView = spread.ActiveSheet;
                GrapeCity.Spreadsheet.IWorksheet sheet = ((GrapeCity.Spreadsheet.Workbook)spread.Workbook).ActiveSheet;

                // The dialog is refused in these cases: no sheet, selected drawing objects, a
                // grouped model, or an empty row or column count. It is also refused with an
                // active windowless object, styles that are not flattened, or another dialog
                // already open.
                if (sheetView == null || ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Drawing.ContainsSelectedDrawingObjects
                    || sheetView.DataModel is IGroupSupport
                    || sheetView.RowCount == 0 || sheetView.ColumnCount == 0
                    || spread.ActiveWindowlessObject != null || !((GrapeCity.Spreadsheet.Workbook)spread.Workbook).Styles.IsFlattenStyles || spread.GetActiveDialog() != null)
                    return;

                GrapeCity.Spreadsheet.IRange selection = sheet.Selection;
                if (selection != null)
                {
                    // When a rich-text editor is active, the panel is updated and the editor's own
                    // format dialog is shown. In that case the full cell dialog is not opened.
                    a.UpdatePanelState(true);

                    var editor = a.editorControl as CellType.IRichTextEditor;
                    if (editor != null)
                    {
                        Dialogs.BuiltInDialogs.FormatCells(editor);
                        return;
                    }

                    FormatCells fs = null;
                    // The dialog opens on the tab used last time, centred on its parent. The
                    // active cell is scrolled into view first.
                    FormatCells.FormatCellsTab lastTab = spread.LastFormatCellsTab;
                    fs = new FormatCells(selection, lastTab);
                    fs.StartPosition = FormStartPosition.CenterParent;
                    spread.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
                    DialogResult dr = fs.ShowDialog();

                    // The chosen tab is stored after the modal dialog closes, so the next opening
                    // starts there. The form is then disposed.
                    spread.LastFormatCellsTab = fs.SelectedTab;
                    fs.Dispose();
                }
            }

            /// <summary>
            /// Create the action using builtin action enum.
            /// </summary>
            /// <param name="actions">BuiltInActions enum.</param>
            /// <param name="parameter">The parameter</param>
            /// <returns>Action created.</returns>
            public static Action CreateAction(Actions actions, object parameter = null)
            {
                // Builds a BuiltInAction for the given kind, with an optional argument.
                // Unhide-sheets reads the argument as a name array, and format-cell reads it as a
                // font attribute or number format.
                return new BuiltInAction(actions, parameter);
            }

            /// <summary>
            /// Reads the current font from the first selected drawing object when the enhanced
            /// shape engine has a selection. Otherwise it reads the style of the active cell. It
            /// then returns a style that sets only the opposite value of the requested attribute.
            /// </summary>
            GrapeCity.Spreadsheet.StyleFormat ToggleFontAttribute(SheetView viewSheet, GrapeCity.Spreadsheet.FontAttributes b)
            {
                var stFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
                GrapeCity.Spreadsheet.Worksheet sheet = viewSheet.Worksheet;
                GrapeCity.Spreadsheet.IWorksheet thisWorksheet = sheet;

                if (viewSheet.RalraNo.Features.EnhancedShapeEngine
                    && ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)thisWorksheet.Shapes).ContainsSelectedDrawingObjects)
                {
                    var shapes = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)thisWorksheet.Shapes).GetProcessingDrawingObjects();
                    if (shapes != null)
                    {
                        var shape = shapes[0];

                        switch (shape.Type)
                        {
                            // A cell note takes the font shared by its comment's rich text. Auto
                            // shapes, and pictures that support text, take their text font. Other
                            // shape types leave the format empty.
                            case GrapeCity.Spreadsheet.Drawing.ShapeType.CellNote:
                                stFormat.Font = ((GrapeCity.Spreadsheet.Drawing.CellNote)shape).Comment.RichText.GetCommonFont((GrapeCity.Spreadsheet.IWorkbook)sheet.Workbook);
                                break;

                            case GrapeCity.Spreadsheet.Drawing.ShapeType.AutoShape:
                                stFormat.Font = shape.TextFont;
                                break;

                            case GrapeCity.Spreadsheet.Drawing.ShapeType.Picture:
                                if (!shape.IsSupportedText())
                                    break;

                                stFormat.Font = shape.TextFont;
                                break;
                        }
                    }
                }
                else
                {
                    int row, col;
                    // The active cell is converted to model indices before its style is read, so
                    // the font matches the cell actually shown.
                    sheet.View.GetActiveCell(out row, out col);
                    var row2 = viewSheet.GetModelRowFromViewRow(row);
                    var col2 = viewSheet.GetModelColumnFromViewColumn(col);
                    stFormat = sheet.GetStyleFormat(row2, col2, true);
                }

                var style = GrapeCity.Spreadsheet.StyleFormat.Empty;
                var font = GrapeCity.Spreadsheet.Font.Empty;

                switch (b)
                {
                    case GrapeCity.Spreadsheet.FontAttributes.Italic:
                        // Example: if the current font is italic, the returned style sets Italic
                        // to false.
                        font.Italic = !stFormat.Font.Italic;
                        style.Font = font;
                        break;
                    case GrapeCity.Spreadsheet.FontAttributes.Underline:
                        // Any underline style, including double, counts as underlined and is
                        // toggled off. No underline becomes a single underline.
                        if (stFormat.Font.Underline != GrapeCity.Spreadsheet.UnderlineStyle.None)
                        {
                            font.Underline = GrapeCity.Spreadsheet.UnderlineStyle.None;
                        }
                        else
                        {
                            font.Underline = GrapeCity.Spreadsheet.UnderlineStyle.Single;
                        }

                        style.Font = font;
                        break;
                    case GrapeCity.Spreadsheet.FontAttributes.Bold:
                        font.Bold = !stFormat.Font.Bold;
                        style.Font = font;
                        break;
                }
                // For an attribute with no case, the returned style is empty.
                return style;
            }

            /// <summary>
            /// Takes the font of a Cell, Column or Row object. When the object has no font or is
            /// none of these, it falls back to the sheet's default style font and then to the
            /// control's font.
            /// </summary>
            static System.Drawing.Font GetObjectFont(SheetView viewSheet, object actualObject)
            {
                System.Drawing.Font font = null;

                Cell cell = actualObject as Cell;
                if (cell != null)
                {
                    font = cell.Font;
                }
                else
                {
                    Column column = actualObject as Column;
                    if (column != null)
                        font = column.Font;
                    else
                    {
                        Row row = actualObject as Row;
                        if (row != null)
                            font = row.Font;
                    }
                }

                if (font == null)
                {
                    // font from spread, different layers
                    font = viewSheet.DefaultStyle.Font;
                    if (font == null)
                    {
                        font = viewSheet.RalraNo.Font;
                    }

                }
                return font;
            }

            /// <summary>
            /// Gives the ranges an action should work on. With no selection it uses the active cell
            /// as a 1x1 range, but only if the sheet has rows and columns; an empty sheet gives an
            /// empty array.
            /// </summary>
            static CellRange[] GetSelectionRanges(SheetView viewSheet)
            {
                int count = System.Convert.ToInt32(viewSheet.SelectionCount);
                List<CellRange> listAllSelections = new List<CellRange>();

                if (count == 0)
                {
                    if (viewSheet.RowCount > 0 && viewSheet.ColumnCount > 0)
                    {
                        listAllSelections.Add(new CellRange(viewSheet.ActiveRowIndex, viewSheet.ActiveColumnIndex, 1, 1));
                    }
                }
                else
                {
                    CellRange selection = null;
                    for (int i = 0; i <= count - 1; i++)
                    {
                        selection = viewSheet.GetSelection(i);
                        // Each selection is passed through the span-anchor lookup, and null
                        // results are left out of the array.
                        selection = GetSpanAnchorRange(selection, viewSheet.RalraNo, false, false);
                        if (selection != null)
                        {
                            listAllSelections.Add(selection);
                        }
                    }
                }

                return listAllSelections.ToArray();
            }
        }
    }
}
