/*
 * Ends or abandons in-place cell editing for a spread view. CommitEditing first works out where
 * focus is heading in the owner form. It then reads the value from the active editor, the formula
 * editor or an IEditorHost adapter, compares it with the stored model value and runs the sheet's
 * data validations. Depending on the outcome it stops the editor, reloads it, or keeps focus; it
 * returns false when the edit must stay open. ConvertEditValue turns an editor value into the data
 * value that validation compares, evaluating "=" text as a formula at the active cell, and
 * TryApplyFormula reports formula parse failures through the control's commit error handler.
 * CancelEditInternal, reached through CancelCellEditing, returns to the editing sheet, rolls back
 * row edits, reloads the editor with the stored value and drops an unused auto-added row; both
 * paths raise focusLocked around sheet switches and clear undo history when cached validation
 * state changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView
    {
        #region SpreadView

        /// <summary>
        /// End cell editing. If valid would apply cell editor's value to the edit cell. 
        /// Otherwise the edit value will be attached to cell editor and you could reedit 
        /// it using it's type's editor.
        /// </summary>
        internal bool CommitEditing(global::Layout layout, GrapeCity.Spreadsheet.Direction direction = default(GrapeCity.Spreadsheet.Direction))
        {
            // Captured at entry so the finally block re-enables auto-complete on the formula
            // editor only when edit mode was on at entry and is off at exit; it is null when not
            // in edit mode.
            IFormulaEditor2 activeFormulaEditor = EditMode ? this.FormulaEditor : null;
            
            try {
                // Layout2 sets isCommittingByEnter and Layout1 sets isCommittingByTab further
                // down; either one forces the value path below even when the editor reports no
                // modification.
                bool isEnterMoveToNextCell = (layout == global::Layout.Layout2);
                bool isReturnMoveToNextCell = (layout == global::Layout.Layout1);
                bool keepFocus = false;
                // Cleared before any early return, so sub-editor state is dropped on every call.
                spreadControl.subEditorActive = false;

                // While focus is locked, a commit or sheet switch is already under way, so the
                // call reports success without doing anything; this also stops re-entry from focus
                // events raised later in this method.
                if (focusLocked)
                {
                    return true;
                }

                SheetView sheetView = this.GetSheetView();
                bool editMode = EditMode;

                // Outside edit mode a commit still happens in one case: the formula editor has
                // focus and IsRowMode() holds. The active cell then becomes the edit cell, and
                // every other case returns true at once.
                if (!editMode)
                {
                    if (formulaEditor == null || !formulaEditor.Focused || !IsRowMode())
                    {
                        return true;
                    }
                    this.editRow = sheetView.ActiveRowIndex;
                    this.editColumn = sheetView.ActiveColumnIndex;

                    // On a protected sheet a locked active cell cannot take the formula editor's
                    // text, so nothing is committed and true is returned.
                    if (sheetView.Protect)
                    {
                        if (sheetView.HasLockedCells(this.editRow, this.editColumn, this.editRow, this.editColumn))
                        {
                            return true;
                        }
                    }
                }

                this.ArrowKeyMoveHandler = null;

                // When EditingSheetViewIndex is not -1, editing began on that sheet, so it is made
                // active again before the value is written. focusLocked is raised during the
                // switch so the resulting sheet-change handling does not start another commit,
                // then restored to its earlier value.
                if (this.EditingSheetViewIndex != -1)
                {
                    var wasLocked = this.focusLocked;
                    this.focusLocked = true;
                    this.ActiveSheetIndex = this.EditingSheetViewIndex;
                    this.focusLocked = wasLocked;
                    // sheetView is fetched again because the active sheet has just changed.
                    sheetView = this.GetSheetView();
                }

                if (sheetView == null)
                    return false;


                // Validations are only run later when the sheet holds at least one.
                bool hasDataValidation = sheetView.ValidationsInternal != null && sheetView.ValidationsInternal.Count != 0;

                // From here on every exit path must reset focusLocked, which is why the early
                // returns below clear it themselves.
                focusLocked = true; // in case of getting a selection changed event during this process
                SetEditingRowSelector(false);//remove pop window

                // Walks down from the owner form, at each level taking the child that contains
                // focus, to find the control focus is moving to. The walk stops at the focused
                // control or at the editor control. If a container reports ContainsFocus but none
                // of its children do, the lock is released and the commit fails with false.
                Form ownerForm = this.spreadControl.FindForm();
                Control controlWillBeActive = null;
                if (ownerForm != null)
                {
                    controlWillBeActive = ownerForm;
                    while (controlWillBeActive.ContainsFocus && !controlWillBeActive.Focused)
                    {
                        bool isok = false;
                        foreach (Control ctl in controlWillBeActive.Controls)
                        {
                            if (ctl.ContainsFocus)
                            {
                                controlWillBeActive = ctl;
                                isok = true;
                                break;
                            }
                        }
                        if (!isok)
                        {
                            focusLocked = false;
                            return false;
                        }
                        // Reaching the editor control ends the walk, since focus inside the editor
                        // means no other control is taking it.
                        if (controlWillBeActive == this.editorControl)
                        {
                            break;
                        }
                    }

                    // Remembered so focus can be handed back to it if the commit is cancelled
                    // below.
                    Control oldActiveControl = GetDeepActiveControl(ownerForm.ActiveControl);
                    // Reset so that only a cancel raised during this focus change is acted on.
                    this.cancelRequested = false;
                    try
                    {
                        // If focus is moving to another live control of the form, that control is
                        // activated. If focus is on the editor itself, or the form has no focus,
                        // the spread control becomes the active control instead and the IME mode
                        // is reapplied.
                        if (controlWillBeActive != ownerForm && controlWillBeActive != this.editorControl && !controlWillBeActive.IsDisposed && !ownerForm.IsDisposed)
                        {
                            ownerForm.ActiveControl = controlWillBeActive;
                        }
                        else if (!ownerForm.ContainsFocus || controlWillBeActive == this.editorControl)
                        {
                            if (!this.spreadControl.IsDisposed && !ownerForm.IsDisposed)
                            {
                                controlWillBeActive = this.spreadControl;
                                ownerForm.ActiveControl = this.spreadControl;
                                ApplyImeMode();
                            }
                        }
                    }
                    catch
                    {
                        // Setting ActiveControl can throw. In permanent edit mode with a
                        // GeneralEditor, a throw while moving to an FpButton is treated as a
                        // cancel; any other throw falls back to activating the spread control.
                        if (EditModePermanentInternal && controlWillBeActive is FpButton
                            && this.editorControl is CellType.GeneralEditor)
                        {
                            this.cancelRequested = true;
                        }
                        else
                        {
                            ownerForm.ActiveControl = this.spreadControl;
                            controlWillBeActive = this.spreadControl;
                            ApplyImeMode();
                        }
                    }

                    // A cancelled commit marks the editor state as checked and disabled, unlocks
                    // focus, puts focus back on the earlier control and returns false, so editing
                    // continues.
                    if (this.cancelRequested)
                    {
                        if (this.editorState != null)
                        {
                            this.editorState.IsChecked = true;
                            this.editorState.IsEnabled = false;
                        }

                        this.focusLocked = false;
                        this.cancelRequested = false;
                        ownerForm.ActiveControl = oldActiveControl;
                        return false;
                    }

                }
                else
                {
                    // With no owner form, the spread control stands in as the focus target.
                    controlWillBeActive = this.spreadControl;
                }

                bool cellChanged = false;
                // By operator precedence this reads as (an editor and a live editor control exist)
                // OR (not in edit mode). The formula-editor commit from outside edit mode
                // therefore also enters this block.
                if (activeEditor != null && editorControl != null && !editorControl.IsDisposed || !editMode)
                {
                    //begin stop editing
                    int modelRow = sheetView.GetModelRowFromViewRow(editRow);
                    // editRow and editColumn are view indexes. The model is read through model
                    // indexes, and -1 from either conversion means there is no model cell, which
                    // takes the last else branch below.
                    int modelColumn = sheetView.GetModelColumnFromViewColumn(editColumn);

                    Rectangle bounds = this.GetCellRectangle(this.GetActiveRowViewportIndex(), this.GetActiveColumnViewportIndex(), editRow, editColumn);
                    // Anchor for validation notifications: the bottom centre of the edit cell. For
                    // a cell with Right 180, Width 80 and Bottom 40 it is (140, 40).
                    Point middleBottom = new Point(bounds.Right - bounds.Width / 2, bounds.Bottom); // in case of "..." 
                    bool needRecalculateValidations = false;
                    bool ongoingEditDataChanged = false;

                    // Editors implementing IEditorHost hand over a CalcEngine CellValue through
                    // CurrentValue; other editors are read through activeEditor.GetEditorValue.
                    IEditorHost controlAdapter = editorControl as IEditorHost;

                    if (modelRow != -1 && modelColumn != -1)
                    {
                        bool isValueChanged = false;
                        // tmpValue is the model value before the commit. It is compared with the
                        // edit value here, and with the model value after the commit further down,
                        // to decide cellChanged.
                        object tmpValue = sheetView.DataModel.GetValue(modelRow, modelColumn);
                        bool isFormula = false;
                        string formula = sheetView.Worksheet.GetFormula(modelRow, modelColumn, out isFormula, out _, true, out _);
                        object editValue = null;

                        // The value path runs only for a focusable view and when one of these
                        // holds: the commit moves to the next cell, the cell holds a formula, the
                        // commit comes from outside edit mode, the editor reports a modification,
                        // or a read-only IEditorHost sits on a cell without WrapText. Otherwise
                        // validations are only rechecked and editing is cancelled in the else
                        // branch.
                        bool oDoCellChanged = isFocusable && (
                            (isReturnMoveToNextCell || isEnterMoveToNextCell || isFormula) ||
                            !editMode || EditorState.IsEditorModified(editorControl, this) ||
                            (controlAdapter != null && controlAdapter.IsReadOnly
                                && !((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).Cells[modelRow, modelColumn].WrapText)
                            );
                        // Non-null for a UniversalCellType editor; such editors skip the IsValid
                        // check and hand their CellValue, not editValue, to validation.
                        var ut = this.activeEditor as CellType.UniversalCellType;

                        GrapeCity.CalcEngine.CellValue value = default(GrapeCity.CalcEngine.CellValue);
                        if (oDoCellChanged)
                        {
                            try
                            {
                                bool editValueTaken = false;
                                if (this.formulaEditor != null)
                                {
                                    // The formula editor's text becomes the edit value when
                                    // formulas may be typed, or the editor is a button, a
                                    // multi-column combo or a formatter that cannot edit formulas.
                                    // It is taken only if the editor does not support formula
                                    // editing through IFormulaEditingSupport or
                                    // IFormulaEditingSupport2.
                                    if (AllowInputingFormulas
                                        || this.activeEditor is CellType.ButtonCellType
                                        || this.activeEditor is CellType.MultiColumnComboBoxCellType
                                        || this.activeEditor is CellType.IFormatter2 && !((CellType.IFormatter2)this.activeEditor).CanEditFormula)
                                    {
                                        if (!(this.activeEditor is IFormulaEditingSupport))
                                        {
                                            var support = this.activeEditor as IFormulaEditingSupport2;
                                            if (support == null || !support.CanSupportFormulaEditing)
                                            {
                                                editValue = this.formulaEditor.Text;
                                                editValueTaken = true;
                                            }
                                        }
                                    }
                                }

                                // When the formula editor's text was not taken, the value comes
                                // from the cell editor itself.
                                if (!editValueTaken)
                                {
                                    if (controlAdapter != null)
                                    {
                                        // On this path value is filled and editValue stays null;
                                        // later steps test controlAdapter to know which one to
                                        // use.
                                        value = controlAdapter.CurrentValue;
                                    }
                                    else
                                    {
                                        editValue = this.activeEditor.GetEditorValue();
                                        if (this.activeEditor is CellType.ComboBoxCellType)
                                        {
                                            CellType.ComboBoxCellType cb = (CellType.ComboBoxCellType)this.activeEditor;

                                            // A combo box that stores the index reports -1 for no
                                            // selection. That is treated as no value, so the text
                                            // in the formula editor can be used instead.
                                            if (cb.EditorValue == CellType.EditorValue.Index && (this.activeEditor.GetEditorValue() != null && ((int)this.activeEditor.GetEditorValue() == -1)))
                                            {
                                                editValue = null;
                                            }
                                        }

                                        // With no editor value, non-empty formula editor text
                                        // becomes the edit value. For an EditBaseCellType whose
                                        // editor Owner's controls already contain, the editor
                                        // field is pointed at the editor control of another view
                                        // sharing the same cell type; otherwise the reused editor
                                        // control is hidden.
                                        if (editValue == null && this.formulaEditor != null && this.formulaEditor.Text.Length > 0)
                                        {
                                            editValue = this.formulaEditor.Text;

                                            var ec = this.activeEditor as CellType.EditBaseCellType;
                                            if (ec != null)
                                            {
                                                if (Owner.Controls.Contains(ec.editor))
                                                {
                                                    foreach (SpreadView other in sheetView.SpreadViews)
                                                    {
                                                        if (other != this && other.activeEditor == this.activeEditor)
                                                        {
                                                            ec.editor = (CellType.GeneralEditor)other.editorControl;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    Control ctl = this.spreadControl.GetReusedEditor((CellType.IReuseEditorControl)this.activeEditor);
                                                    ctl.Visible = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // editValue already null
                                if (!this.spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellData, this.editRow, this.editColumn,
                                    SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData"), null, false))
                                {
                                    // Reading the editor failed. RaiseErrorWithDefaults gets the
                                    // first chance with the InvalidCellData message, and only when
                                    // it returns false does a plain EditError event follow; the
                                    // commit itself continues.
                                    this.spreadControl.RaiseEditError(this, EditError.InvalidCellData, this.editRow, this.editColumn);
                                }
                            }

                            // Formula編集の場合は書式を確認しない
                            if (this.activeEditor is Model.IParseFormatSupport && sheetView.StyleModel is Model.IParseFormatSupport &&
                                (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) != 0 && this.AllowUndoInternal)
                            {
                                // Runs only with legacy Style behaviour and undo enabled. The
                                // style model's parse format is saved into editFormat and
                                // editFormatProvider. Unless the editor holds a formula value, the
                                // editor's parse format is then copied into the style model, so
                                // the commit parses text with the editor's format; both fields are
                                // cleared after the commit below.
                                Model.IParseFormatSupport parse = (Model.IParseFormatSupport)this.activeEditor;
                                Model.IParseFormatSupport styleParse = (Model.IParseFormatSupport)sheetView.StyleModel;
                                string parseFormat = string.Empty;
                                IFormatProvider fmtProvider = null;

                                styleParse.GetParseFormat(modelRow, modelColumn, ref this.editFormat, ref this.editFormatProvider);
                                if (!(this.activeEditor is CellType.IFormulaEditor) || !((CellType.IFormulaEditor)this.activeEditor).IsFormulaValue)
                                {
                                    parse.GetParseFormat(modelRow, modelColumn, ref parseFormat, ref fmtProvider);
                                    styleParse.SetParseFormat(modelRow, modelColumn, parseFormat, fmtProvider);
                                }
                            }

                            if (controlAdapter != null)
                            {
                                // For an IEditorHost any valid CellValue counts as a change,
                                // except an Empty value over a null model cell. For example,
                                // clearing an already blank cell gives Empty over null, so
                                // isValueChanged stays false.
                                isValueChanged = value.IsValid();
                                if (isValueChanged && tmpValue == null && value.Type2 == GrapeCity.CalcEngine.ValueType.Empty)
                                {
                                    isValueChanged = false;
                                }
                            }
                            else
                            {
                                // Reference inequality is tested first, then Equals on the old
                                // value; a null old value with a non-null edit value counts as
                                // changed. When both are null the multi-cell check below may still
                                // apply.
                                if (editValue != tmpValue && (tmpValue == null || !tmpValue.Equals(editValue)))
                                {
                                    isValueChanged = true;
                                }
                                else if (tmpValue == null && (isEnterMoveToNextCell || isReturnMoveToNextCell) && sheetView.SelectionModel.Count > 0)
                                {
                                    // An Enter or Tab commit with a null value on an empty cell
                                    // still counts as a change if any cell of the last selection
                                    // range is non-null or the edit cell has an expression. A row
                                    // or column of -1 means a whole-column or whole-row selection
                                    // and is widened to the sheet, so Row -1 with RowCount 100
                                    // covers rows 0 to 99. The loops stop at the first hit.
                                    Model.CellRange range = sheetView.SelectionModel[sheetView.SelectionModel.Count - 1];
                                    if (range.Row == -1)
                                    {
                                        range.Row = 0;
                                        range.RowCount = sheetView.RowCount;
                                    }
                                    if (range.Column == -1)
                                    {
                                        range.Column = 0;
                                        range.ColumnCount = sheetView.ColumnCount;
                                    }
                                    for (int c = 0; c < range.ColumnCount && !isValueChanged; c++)
                                    {
                                        for (int r = 0; r < range.RowCount && !isValueChanged; r++)
                                        {
                                            if (sheetView.GetValue(r + range.Row, c + range.Column) != null || sheetView.GetExpression(modelRow, modelColumn) != null)
                                            {
                                                isValueChanged = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (isValueChanged)
                        {
                            // An invalid value raises InvalidCellValue but does not stop the
                            // commit; the value is still passed on below.
                            if (ut == null && this.activeEditor != null && !this.activeEditor.IsValid(editValue))
                            {
                                this.spreadControl.RaiseEditError(this, EditError.InvalidCellValue, this.editRow, this.editColumn);
                            }

                            // For a GroupDataModel the row is turned into its target index before
                            // the commit and mapped back afterwards, so the edited row can be
                            // found again if the commit moves it.
                            Model.GroupDataModel target = sheetView.DataModel as Model.GroupDataModel;
                            int modelIndex = modelRow;
                            if (target != null)
                            {
                                modelIndex = target.GetIndex(modelIndex);
                            }
                            bool cancelEdit = false;
                            // These flags stay set while the value is committed below and are
                            // cleared right after it.
                            if (isEnterMoveToNextCell)
                            {
                                this.isCommittingByEnter = true;
                            }
                            else if (isReturnMoveToNextCell)
                            {
                                this.isCommittingByTab = true;
                            }

                            try
                            {
                                if (hasDataValidation)
                                {
                                    // Only the first condition's container is tested. A
                                    // BuiltInDataValidation skips the ValidateCell pass, but
                                    // ValidateEditorCell below still runs.
                                    var v = sheetView.ValidationsInternal.DumpConditions(modelRow, modelColumn, modelRow, modelColumn);
                                    if (v.Length != 0)
                                    {
                                        // if validations attached to a cell we will apply them.
                                        if (!(v[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation))
                                        {
                                            ValidateActionContext info;
                                            // The cached validationGrid entry is compared by
                                            // reference before and after ValidateCell. Any
                                            // difference, or pending notifications, sets
                                            // ongoingEditDataChanged, which clears the undo
                                            // history near the end.
                                            object oldTempValue = (sheetView.ValidationsInternal.validationGrid != null) ? sheetView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                                            // ConvertEditValue turns the editor value into a data
                                            // value, evaluating a formula, so the rule compares it
                                            // with tmpValue; UniversalCellType editors pass their
                                            // CellValue instead.
                                            needRecalculateValidations = sheetView.ValidationsInternal.ValidateCell(modelRow, modelColumn, true, ValidateReasons.EndEdit,
                                                tmpValue, ConvertEditValue(ut != null ? (object)value : editValue), out info, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet);
                                            object newTempValue = (sheetView.ValidationsInternal.validationGrid != null) ? sheetView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                                            if (oldTempValue != newTempValue)
                                            {
                                                ongoingEditDataChanged = true;
                                            }

                                            if (info.pendingActions != null && info.pendingActions.Count > 0)
                                            {
                                                ongoingEditDataChanged = true;
                                                ErrorStyledValidateAction action; DialogResult dr;
                                                sheetView.ValidationsInternal.ShowNotificationsCore(info.pendingActions, Owner, middleBottom, out action, out dr);
                                            }

                                            // KeepFocus from the rule keeps the editor open. If
                                            // the rule changed the value, the new value is written
                                            // back into the editor, through SetValue for an
                                            // IEditorHost and SetEditorValue otherwise.
                                            keepFocus = info.KeepFocus;
                                            if (info.ValueChanged && this.activeEditor != null)
                                            {
                                                IEditorHost host = editorControl as IEditorHost;
                                                if (host != null)
                                                {
                                                    host.SetValue(info.EditedValue);
                                                }
                                                else if (this.activeEditor != null)
                                                {
                                                    this.activeEditor.SetEditorValue(info.EditedValue);
                                                }
                                            }
                                        }
                                        // A second pass through ValidateEditorCell; its context
                                        // may keep focus and, through useConditions, turn the
                                        // commit into a cancel.
                                        if (!keepFocus && v.Length != 0)
                                        {
                                            ValidateActionContext context;
                                            ValidateEditorCell(sheetView, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet, null, ref ongoingEditDataChanged, out context);
                                            if (context != null)
                                            {
                                                keepFocus = context.KeepFocus;
                                                cancelEdit = context.useConditions;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }

                            // Before a value beginning with "=" is stored, it is test-parsed. The
                            // text comes from the formula box when editing there, otherwise from
                            // the editor when user formulas are allowed: TryCommit decides for an
                            // IEditorHost, IsFormulaValue for an IFormulaEditor cell.
                            if (!keepFocus && !cancelEdit)
                            {
                                bool editingInFormulaBox = this.formulaEditor != null && this.formulaEditor.IsEditingInSpread;
                                bool isFormulaText = false;
                                string formulaText = null;
                                if (editingInFormulaBox)
                                {
                                    isFormulaText = this.formulaEditor.CanEditFormula(false);
                                    formulaText = this.formulaEditor.Text;
                                }
                                else if (AllowUserFormulasInternal)
                                {
                                    object enteredValue = null;
                                    if (controlAdapter != null)
                                    {
                                        isFormulaText = controlAdapter.TryCommit(false);
                                        enteredValue = value;
                                    }
                                    else
                                    {
                                        CellType.IFormulaEditor formulaCell = this.activeEditor as CellType.IFormulaEditor;
                                        if (formulaCell != null)
                                        {
                                            isFormulaText = formulaCell.IsFormulaValue;
                                            enteredValue = this.activeEditor.GetEditorValue();
                                        }
                                    }
                                    if (enteredValue != null)
                                    {
                                        if (enteredValue is GrapeCity.CalcEngine.CellValue)
                                        {
                                            GrapeCity.CalcEngine.CellValue cellValue = (GrapeCity.CalcEngine.CellValue)enteredValue;
                                            // A Text cell value gives its text directly; other
                                            // types are rendered by GetText with a default
                                            // evaluation context.
                                            formulaText = cellValue.Type2 == GrapeCity.CalcEngine.ValueType.Text ? cellValue.Text : cellValue.GetText(default(GrapeCity.CalcEngine.IEvaluationContext));
                                        }
                                        else
                                        {
                                            formulaText = enteredValue.ToString();
                                        }
                                    }
                                }
                                // The leading "=" is stripped, so "=SUM(A1" becomes "SUM(A1".
                                // TryApplyFormula returns true only after a failed parse whose
                                // error handler returned true; focus then goes back to the box or
                                // the editor and keepFocus stops the commit.
                                if (isFormulaText && formulaText != null && formulaText.StartsWith("="))
                                {
                                    formulaText = formulaText.Remove(0, 1);
                                    if (formulaText.Length > 0 && TryApplyFormula(sheetView, formulaText, modelRow, modelColumn))
                                    {
                                        if (editingInFormulaBox)
                                        {
                                            // Focus returns to the place the text came from, so
                                            // the user can correct the formula there.
                                            this.formulaEditor.Focus();
                                        }
                                        else if (this.editorControl != null)
                                        {
                                            this.editorControl.Focus();
                                        }
                                        keepFocus = true;
                                    }
                                }
                            }

                            // The value is written here. An IEditorHost gets EnterCell with the
                            // model cell and, for a non-default direction, a DirectionHolder; on
                            // cancel it is reloaded with BeginEdit. Other editors get StopEditing
                            // or CancelEditing in edit mode, and CommitEdit outside it.
                            if (!keepFocus)
                            {
                                if (controlAdapter != null)
                                {
                                    if (cancelEdit)
                                    {
                                        controlAdapter.BeginEdit(sheetView.Worksheet, EditingRowModelIndex, EditingColumnModelIndex);
                                    }
                                    else
                                    {
                                        DirectionHolder semg = null;
                                        if (direction != default(GrapeCity.Spreadsheet.Direction))
                                        {
                                            semg = new DirectionHolder { Direction = direction };
                                        }
                                        controlAdapter.EnterCell(sheetView.Worksheet, modelRow, modelColumn, semg);
                                    }
                                }
                                else if (editMode)
                                {
                                    if (cancelEdit)
                                    {
                                        this.activeEditor.CancelEditing();
                                    }
                                    else
                                    {
                                        this.activeEditor.StopEditing();
                                    }
                                }
                                else if (!cancelEdit)
                                {
                                    CommitEdit(null, EventArgs.Empty);
                                }
                            }

                            // Cleared after every commit so a later edit does not reuse this
                            // cell's parse format or commit-key flags.
                            editFormat = null; editFormatProvider = null;
                            isCommittingByEnter = false; isCommittingByTab = false;

                            // if target is GroupDataModel, new modelIndex may be different 
                            // eg The edited row is hided when there is an row filter.
                            if (target != null)
                            {
                                // The target index is mapped back to a model row. If that row is
                                // still in range, it becomes the row used below and its view row
                                // is made active in the same edit column.
                                modelIndex = target.GetModelIndexFromTargetIndex(modelIndex);
                                if (modelIndex >= 0 && modelIndex < sheetView.RowCount)
                                {
                                    modelRow = modelIndex;
                                    int viewIndex = sheetView.GetViewRowFromModelRow(modelIndex);
                                    sheetView.SetActiveCell(viewIndex, editColumn);
                                }
                            }

                            if (!keepFocus)
                            {
                                // Re-reading the model after the commit decides cellChanged. When
                                // the stored value still equals tmpValue, no Change event is
                                // raised even though a commit ran.
                                editValue = sheetView.DataModel.GetValue(modelRow, modelColumn);
                                if ((editValue == null && tmpValue != null) || (editValue != null && !editValue.Equals(tmpValue)))
                                {
                                    cellChanged = true;
                                }
                            }
                            if (!keepFocus)
                            {
                                if (formulaEditor != null)
                                {
                                    // multi spreadview for sheetView, getactiverowIndex will be changed
                                    modelRow = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
                                    modelColumn = sheetView.GetModelColumnFromViewColumn(sheetView.ActiveColumnIndex);
                                    // The formula box is refreshed from the active cell after the
                                    // commit, and its argument tip is hidden once edit mode has
                                    // ended.
                                    SyncFormulaTextBox(modelRow, modelColumn, true);
                                    if (!EditMode) formulaEditor.HideArgumentTip();
                                }
                                // With column filters or hidden rows present, the whole view is
                                // repainted rather than one cell.
                                if ((columnFilterList != null && columnFilterList.Count > 0) || (hiddenRows != null && hiddenRows.Count > 0))
                                {
                                    Invalidate();
                                }
                            }
                            // When ValidateCell asked for recalculation, the cell is removed from
                            // the validation state; a successful removal counts as a data change
                            // for the undo history.
                            if (needRecalculateValidations && sheetView.ValidationsInternal != null && sheetView.ValidationsInternal.RemoveCell(modelRow, modelColumn))
                            {
                                ongoingEditDataChanged = true;
                            }
                        }
                        else
                        {
                            // check if there is a validation for cell just in case
                            if (sheetView.ValidationsInternal != null)
                            {
                                // No value change: volatile cells are refreshed, then validations
                                // still run with ValidateReasons.CancelEdit and the old value on
                                // both sides, so a cell that is already invalid can still show its
                                // notification.
                                spreadControl.RefreshVolatileCells();

                                var v = sheetView.ValidationsInternal.DumpConditions(modelRow, modelColumn, modelRow, modelColumn);
                                if (isFocusable && v.Length != 0)
                                {
                                    // if validations attached to a cell we will apply them.
                                    if (!(v[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation))
                                    {
                                        ValidateActionContext info;
                                        object oldTempValue = (sheetView.ValidationsInternal.validationGrid != null) ? sheetView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                                        needRecalculateValidations = sheetView.ValidationsInternal.ValidateCell(modelRow, modelColumn, isFocusable, ValidateReasons.CancelEdit,
                                            tmpValue, tmpValue, out info, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet);
                                        object newTempValue = (sheetView.ValidationsInternal.validationGrid != null) ? sheetView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                                        if (oldTempValue != newTempValue)
                                        {
                                            ongoingEditDataChanged = true;
                                        }

                                        if (info.pendingActions != null && info.pendingActions.Count > 0)
                                        {
                                            ongoingEditDataChanged = true;
                                            ErrorStyledValidateAction action; DialogResult dr;
                                            sheetView.ValidationsInternal.ShowNotificationsCore(info.pendingActions, Owner, middleBottom, out action, out dr);
                                        }

                                        keepFocus = info.KeepFocus;
                                    }
                                }
                                if (!keepFocus && v.Length != 0)
                                {
                                    ValidateActionContext info;
                                    ValidateEditorCell(sheetView, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet, null, ref ongoingEditDataChanged, out info);
                                    if (info != null)
                                    {
                                        keepFocus = info.KeepFocus;
                                    }
                                }
                            }

                            // if instant alert validation occurs, do not show EditControl again
                            isFocusable = true; //always cell data validation when cell data changed by cell editor
                            // Unless validation keeps focus, an unchanged edit is cancelled: an
                            // IEditorHost reloads the editing cell with BeginEdit, other editors
                            // call CancelEditing, and the formula box is resynced.
                            if (editMode && !keepFocus)
                            {
                                if (controlAdapter != null)
                                {
                                    controlAdapter.BeginEdit(sheetView.Worksheet, EditingRowModelIndex, EditingColumnModelIndex);
                                }
                                else
                                {
                                    this.activeEditor.CancelEditing();
                                }
                                if (formulaEditor != null)
                                {
                                    SyncFormulaTextBox(modelRow, modelColumn, true);
                                    if (!EditMode) formulaEditor.HideArgumentTip();
                                }
                            }
                            if (needRecalculateValidations && sheetView.ValidationsInternal != null && sheetView.ValidationsInternal.RemoveCell(modelRow, modelColumn))
                            {
                                ongoingEditDataChanged = true;
                            }
                        }
                    }
                    else //no valid cell to edit
                    {
                        // No model cell exists here, so validation runs with null values on both
                        // sides. In edit mode keepFocus is then forced, so the method returns
                        // false.
                        if (sheetView.ValidationsInternal != null)
                        {
                            var v = sheetView.ValidationsInternal.DumpConditions(modelRow, modelColumn, modelRow, modelColumn);
                            if (v.Length != 0 && !(v[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation))
                            {
                                // if validations attached to a cell we will apply them.

                                ValidateActionContext info;
                                object oldTempValue = (sheetView.ValidationsInternal.validationGrid != null) ? sheetView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                                sheetView.ValidationsInternal.ValidateCell(modelRow, modelColumn, true, ValidateReasons.CancelEdit,
                                    null, null, out info, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet);
                                object newTempValue = (sheetView.ValidationsInternal.validationGrid != null) ? sheetView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                                if (oldTempValue != newTempValue)
                                {
                                    ongoingEditDataChanged = true;
                                }
                                keepFocus = info.KeepFocus;
                                if (info.pendingActions != null && info.pendingActions.Count > 0)
                                {
                                    sheetView.ValidationsInternal.ShowNotifications(info.pendingActions, Owner, middleBottom);
                                }
                            }
                        }
                        if (editMode && !keepFocus)
                        {
                            keepFocus = true;
                        }
                    }

                    // Any change to cached validation state clears the undo history.
                    if (ongoingEditDataChanged)
                    {
                        this.UndoManager.ClearHistory();
                    }

                    // Without an editor control, that is when editing in the formula box, the
                    // pending formula ranges and the ranges picked while choosing references are
                    // taken, their fields nulled, and the ranges repainted.
                    if (this.formulaEditor != null && this.editorControl == null)
                    {
                        FormulaReference[] depBuffer = this.PendingFormulaRanges;
                        this.PendingFormulaRanges = null;
                        RefreshRanges(depBuffer);

                        List<GrapeCity.CalcEngine.RangeReference> refBuffer = this.formulaEditor.ChoosingRanges;
                        this.formulaEditor.ChoosingRanges = null;
                        InvalidateRanges(refBuffer);
                    }

                    // The arrow-key message filter used with AutoScrollWhenKeyboardShowing is
                    // removed from the application now that editing ends.
                    if (this.spreadControl.AutoScrollWhenKeyboardShowing && this.arrowKeyFilter != null)
                    {
                        Application.RemoveMessageFilter(this.arrowKeyFilter);
                    }

                    if (this.editorControl is CellType.GeneralEditor)
                    {
                        ((CellType.GeneralEditor)this.editorControl).SetDirtyState(false);
                    }
                }

                // Runs on every path that gets past the early returns, together with clearing
                // activeFormulaBox and the focus lock.
                DisposeCachedFonts();

                activeFormulaBox = null;
                focusLocked = false;

                // A real change clears the drag-fill and edit state and raises Change for the edit
                // cell. If EditMode is still true after the event, the editor state is disabled
                // and false is returned.
                if (cellChanged)
                {
                    dragFillPending = false;
                    activeEditState = null;
                    spreadControl.RaiseChange(this, this.editRow, this.editColumn);
                    if (EditMode)
                    {
                        if (this.editorState != null)
                        {
                            this.editorState.IsEnabled = false;
                        }
                        return false;
                    }
                }

                IsUICopySelecting = 0;
                this.InvalidateSparklineRange(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex, false);
                // True means editing ended and focus may move; false means validation or a formula
                // error kept the editor open.
                return !keepFocus;
            } finally {
                // Runs on every exit, including the early returns and the cancel path.
                if(!EditMode && activeFormulaEditor != null) {
                    activeFormulaEditor.IsAutoComplete = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when a commit error handler is attached, the text does not parse at
        /// the given cell, and RaiseCellValueCommitError returns true; CommitEditing then keeps the
        /// editor open. Without a handler, or when parsing succeeds, it returns false.
        /// </summary>
        bool TryApplyFormula(SheetView currentSheetView, string formula, int rowIndex, int columnIndex)
        {
            if(this.spreadControl.HasCellValueCommitErrorHandler()) {
                // A null result from ParseFormula is taken as a parse failure; no reference style
                // is passed here.
                if(((GrapeCity.Spreadsheet.Worksheet)currentSheetView.Worksheet).ParseFormula(formula, rowIndex, columnIndex, default(bool?), false) == null) {
                    return this.spreadControl.RaiseCellValueCommitError(this, rowIndex, columnIndex, true);
                }
            }
            return false;
        }

        // 実際の値を取得する
        internal object ConvertEditValue(object editValue)
        {
            // Without user formulas the value is returned unchanged. Otherwise a CellValue is
            // unpacked to its plain value for Number, Logical, Error, DateTime and TimeSpan, other
            // types give null, and Text goes on as a string so it can still be read as a formula.
            if (this.AllowUserFormulasInternal)
            {
                if (editValue is GrapeCity.CalcEngine.CellValue)
                {
                    GrapeCity.CalcEngine.CellValue cValue = (GrapeCity.CalcEngine.CellValue)editValue;
                    switch (cValue.Type2)
                    {
                        case GrapeCity.CalcEngine.ValueType.Number:
                            return cValue.Number;
                        case GrapeCity.CalcEngine.ValueType.Logical:
                            return cValue.Logical;
                        case GrapeCity.CalcEngine.ValueType.Error:
                            return cValue.Error; // Error
                        case GrapeCity.CalcEngine.ValueType.Text:
                            editValue = cValue.Text;
                            break;
                        case GrapeCity.CalcEngine.ValueType.DateTime:
                            return cValue.DateTime;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            return cValue.TimeSpan;
                        default:
                            return null;
                    }
                }

                SheetView sheetView = this.GetSheetView();

                String textValue;
                textValue = editValue as String;
                // expressionText keeps a string only when it begins with "=" and the data model
                // supports expressions; any other value leaves it null.
                String expressionText = textValue != null ? (String)textValue : null;

                if (expressionText != null && sheetView.DataModel is FarPoint.Win.Spread.Model.IExpressionSupport
                    && expressionText.StartsWith("="))
                {
                    expressionText = expressionText.Remove(0, 1);

                    // After the "=" is stripped, BalanceParentheses is applied; an empty result,
                    // as from "=" alone, means no expression.
                    expressionText = BalanceParentheses(expressionText);

                    if (expressionText.Length == 0)
                    {
                        expressionText = null;
                    }
                }
                else
                {
                    expressionText = null;
                }

                if (expressionText != null)
                {
                    // The formula is parsed relative to the active cell; negative model indexes
                    // are clamped to 0 so relative references still resolve.
                    int row = sheetView.GetModelRowFromViewRow(sheetView.ActiveRowIndex);
                    int column = sheetView.GetModelColumnFromViewColumn(sheetView.ActiveColumnIndex);

                    if (row < 0)
                        row = 0;
                    if (column < 0)
                        column = 0;

                    try
                    {
                        FarPoint.Win.Spread.Model.ISheetDataModel dm = sheetView.Models.Data;
						if (dm is Model.WorksheetDataModel) {
							// Only a WorksheetDataModel evaluates the text, using A1 style when
							// the sheet's ReferenceStyle is A1. A parse failure returns null; with
							// any other data model the original "=" string is returned unchanged.
							var expr = ((GrapeCity.Spreadsheet.Worksheet)sheetView.Worksheet).ParseFormula(expressionText, row, column, (bool?) (sheetView.ReferenceStyle == Model.ReferenceStyle.A1), false);
							if(expr != null) {
	                            Model.WorksheetDataModel worksheet = (Model.WorksheetDataModel)dm;
                                GrapeCity.CalcEngine.IValue tempValue;
	                            editValue = worksheet.EvaluateSpreadCommonExpression(row, column, expr, out tempValue);
	                            return editValue;
							}
							return null;
						}
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                else if (this.activeEditor != null)
                {
                    // Non-formula values go through GetEditorCellValue for the active editor and
                    // editor control at the active cell.
                    return this.GetEditorCellValue(this.activeEditor, this.editorControl, sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
                }
            }

            return editValue;
        }

        /// <summary>
        /// Public entry point; it cancels without the current-view check, so a dirty IEditorHost is
        /// reloaded with BeginEdit rather than refreshed.
        /// </summary>
        public void CancelCellEditing()
        {
            this.CancelEditInternal(false);
        }

        /// <summary>
        /// Order matters: sub-editor state and the row selector popup are cleared, the editing
        /// sheet is restored, row-level edits are cancelled, the editor is reset, validations are
        /// rerun, and an unused auto-added row is removed.
        /// </summary>
        internal void CancelEditInternal(bool isCurrentViewCheck)
        {
            this.spreadControl.subEditorActive = false;

            SetEditingRowSelector(false);// remove popup,after stop editing,it may have exception

            // if view index changed, switch to previous view index and remove focus

            if (this.EditingSheetViewIndex != -1)
            {
                // Uses the same lock pattern as CommitEditing, but EditingSheetViewIndex is also
                // reset to -1 here, so the cancel ends the cross-sheet edit.
                var wasLocked = this.focusLocked;
                this.focusLocked = true;
                this.ActiveSheetIndex = this.EditingSheetViewIndex;
                this.EditingSheetViewIndex = -1;
                this.focusLocked = wasLocked;
            }
            // Read after any switch back, so it is the sheet that was being edited.
            SheetView oView = GetSheetView();
            // Any pending drag fill is restored before data or editor state is touched.
            RestoreDragFill();
            if (oView != null)
            {
                // Outside edit mode, or in permanent edit mode, an IEditableObject row item has
                // its edit cancelled, and the whole active row is repainted across every column.
                if (!EditMode || EditModePermanentInternal)
                {
                    int modelRow = oView.GetModelRowFromViewRow(oView.ActiveRowIndex);
                    int modelColumn = oView.GetModelColumnFromViewColumn(oView.ActiveColumnIndex);
                    if (oView.Models.Data is FarPoint.Win.Spread.Model.IEditableObjectSupport)
                    {
                        FarPoint.Win.Spread.Model.IEditableObjectSupport editing =
                            (FarPoint.Win.Spread.Model.IEditableObjectSupport)oView.Models.Data;
                        IEditableObject rowData = editing.GetItem(modelRow);
                        // A row without an item is skipped, but the row is still repainted.
                        if (rowData != null) rowData.CancelEdit();
                        InvalidateCells(oView.ActiveRowIndex, 0, 1, oView.ColumnCount);
                    }
                }
            }

            bool doValidation = false;

            if (this.editorControl != null && this.activeEditor != null)
            {

                // The formula editor's references are captured before the editor is reset so their
                // highlighting can be repainted afterwards.
                IFormulaEditor2 temp = this.FormulaEditor;
                List<GrapeCity.CalcEngine.RangeReference> depBuffer = temp == null ? null : temp.References;

                // Keep out recursion
                if (this.EditModePermanentInternal && !this.isScrollingSuppressed)
                {
                    // In permanent edit mode the editor is not closed. It is reloaded with the
                    // stored value, edit mode is switched off and on again, and BeginEdit starts a
                    // fresh edit on the same cell; if HandleEditModeOff leaves no active editor,
                    // the method returns at once.
                    SheetView oCurrentView = GetSheetView();
                    if (oCurrentView != null)
                    {
                        this.editorControl.ImeMode = ImeMode.Inherit;
                        object dataValue = oCurrentView.GetValue(this.editRow, this.editColumn);
                        IEditorHost controlAdapter = this.editorControl as IEditorHost;
                        if (controlAdapter != null)
                        {
                            controlAdapter.SetValue(dataValue);
                            this.spreadControl.HandleEditModeOff();
                            if (activeEditor == null) return;

                            // The state handed to LeaveCell carries the stored value in Tag and
                            // State, the replace-mode flag in IsBusy, and whether the cell can
                            // take a formula in IsActive.
                            EditorState2 status = new EditorState2(true) { IsBusy = EditModeReplace, IsActive = CanEditFormulaAtActiveCell(), Tag = dataValue, State = dataValue };
                            controlAdapter.LeaveCell(oCurrentView.Worksheet, EditingRowModelIndex, EditingColumnModelIndex, status);
                        }
                        else
                        {
                            this.activeEditor.SetEditorValue(dataValue);
                            this.spreadControl.HandleEditModeOff();
                            if (activeEditor == null) return;
                            this.activeEditor.StartEditing(null, this.EditModeReplace, this.AutoClipboardInternal);
                        }
                        bool handled = false;
                        bool started;
                        // The second argument tells BeginEdit whether the stored value is
                        // RichText.
                        this.spreadControl.BeginEdit(false, dataValue is GrapeCity.Spreadsheet.RichText,
                            ref handled,
                            out started);
                        this.spreadControl.HandleEditModeOn();
                    }
                }
                else
                {
                    // Normal cancel: an IEditorHost is only refreshed when isCurrentViewCheck is
                    // set and it holds unsaved changes, and otherwise reloaded with BeginEdit. If
                    // edit mode is still on afterwards, the method returns here and skips
                    // validation and cleanup.
                    IEditorHost controlAdapter = this.editorControl as IEditorHost;
                    if (controlAdapter != null)
                    {
                        if (isCurrentViewCheck && controlAdapter.IsDirty)
                        {
                            controlAdapter.Refresh();
                        }
                        else
                        {
                            controlAdapter.BeginEdit(oView.Worksheet, EditingRowModelIndex, EditingColumnModelIndex);
                        }
                        if (EditMode)
                        {
                            return;
                        }
                    }
                    else
                    {
                        this.activeEditor.CancelEditing();
                    }

                    // if there is aray data valition for this cell we will remove invalid data from cache on CancelEdit
                    if (oView.ValidationsInternal != null)
                    {
                        // After a cancel, validations run with the stored value on both sides, as
                        // in CommitEditing. A change in the cached grid entry or any pending
                        // notification sets doValidation, which clears the undo history.
                        int modelRow = oView.GetModelRowFromViewRow(oView.ActiveRowIndex);
                        int modelColumn = oView.GetModelColumnFromViewColumn(oView.ActiveColumnIndex);

                        var v = oView.ValidationsInternal.DumpConditions(modelRow, modelColumn, modelRow, modelColumn);
                        if (v.Length != 0 && !(v[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation))
                        {
                            ValidateActionContext info;
                            object dataValue = oView.GetValue(oView.ActiveRowIndex, oView.ActiveColumnIndex);
                            object oldTempValue = (oView.ValidationsInternal.validationGrid != null) ? oView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                            oView.ValidationsInternal.ValidateCell(modelRow, modelColumn, true, ValidateReasons.CancelEdit,
                                dataValue, dataValue, out info, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet);
                            object newTempValue = (oView.ValidationsInternal.validationGrid != null) ? oView.ValidationsInternal.validationGrid[modelRow, modelColumn] : null;
                            if (oldTempValue != newTempValue)
                            {
                                doValidation = true;
                            }

                            if (info.pendingActions != null && info.pendingActions.Count > 0)
                            {
                                doValidation = true;
                                // The notification anchor is the bottom centre of the edit cell,
                                // computed as in CommitEditing.
                                Rectangle bnd1 = this.GetCellRectangle(this.GetActiveRowViewportIndex(), this.GetActiveColumnViewportIndex(), this.editRow, this.editColumn);
                                Point pos = new Point(bnd1.Right - bnd1.Width / 2, bnd1.Bottom); // in case of "..." 

                                oView.ValidationsInternal.ShowNotifications(info.pendingActions, Owner, pos);
                            }
                        }
                    }
                }


                // When the editor control is gone by this point, as when editing in the formula
                // box, pending ranges are cleared, the captured references are repainted and the
                // formula box is resynced from the edit cell.
                if (this.editorControl == null)
                {
                    this.ClearPendingRanges();
                    if (depBuffer != null && depBuffer.Count > 0)
                    {
                        this.InvalidateRanges(depBuffer);
                    }

                    if (this.formulaEditor != null)
                    {
                        this.formulaEditor.ChoosingRanges = null;
                        this.SyncFormulaTextBox(oView.GetModelRowFromViewRow(this.editRow), oView.GetModelColumnFromViewColumn(this.editColumn), true);
                    }
                }
            }

            if (doValidation)
            {
                this.UndoManager.ClearHistory();
            }

            DisposeCachedFonts();

            // Unless a new row is being committed, an auto-added row that holds no data is
            // removed. RemoveRows targets the model row of the current UnBoundNewRowIndex, and the
            // finally block then moves the auto-add index into UnBoundNewRowIndex and resets
            // AutoAddNewRowIndex to -1, even if RemoveRows throws.
            if (!isCommittingNewRow && oView != null)
            {
                int row = oView.AutoAddNewRowIndex;

                // IsRowUsed returning false means the auto-added row was never filled.
                if (row != -1 && !oView.DataModel.IsRowUsed(oView.GetModelRowFromViewRow(row)))
                {
                    int modelRow = oView.GetModelRowFromViewRow(oView.UnBoundNewRowIndex);
                    try
                    {
                        if (oView.DataModel is FarPoint.Win.Spread.Model.IRangeSupport)
                        {
                            FarPoint.Win.Spread.Model.IRangeSupport managed = (FarPoint.Win.Spread.Model.IRangeSupport)oView.DataModel;
                            managed.RemoveRows(modelRow, 1);
                        }
                    }
                    finally
                    {
                        oView.UnBoundNewRowIndex = row;
                        oView.AutoAddNewRowIndex = -1;
                    }
                }
            }
            IsUICopySelecting = 0;
            if (oView != null)
            {
                this.InvalidateSparklineRange(oView.ActiveRowIndex, oView.ActiveColumnIndex, false);
                // Sparklines at the active cell are repainted and the editor overlay is updated
                // for the sheet that was edited.
                this.UpdateEditorOverlay(oView, false, false);
            }
        }

        /// <summary>
        /// Exposes the current editor control; it can be null, as the null checks on editorControl
        /// in this class show.
        /// </summary>
        public Control EditingControl
        {
            get { return this.editorControl; }
        }

        #endregion //SpreadView
    }
}
