/*
 * Ends or abandons in-place cell editing for a spreadsheet view and runs the data validation tied
 * to that step. CommitEdit traces which control holds keyboard focus and reads the pending value
 * from the cell editor or the formula text box. It validates that value for the active cell, then
 * either keeps the editor open (validation or a rejected formula asks for focus) or finishes the
 * edit through the editor and raises a change event when the stored value differs. CancelEditing
 * rolls back or reloads the editor, reruns validation for the cancel and removes an unused unbound
 * new row. Both call UndoManager.m_b once at the end when validation state moved, and
 * ResolveEditValue supplies the value that validation compares.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.Win;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Tries to end the current edit. kind Full marks array-formula entry and Partial marks
        /// multiple-cell entry; a non-default moveDirection is handed to ICellEditor editors when
        /// they commit. Returns true when nothing is being edited, when a stop is already running,
        /// or when the edit finished. Returns false when the sheet view is missing, focus cannot be
        /// traced, the focus change was cancelled, validation or a formula check keeps focus, or
        /// the value changed while edit mode stayed on.
        /// </summary>
        internal bool CommitEdit(global::ResultKind kind, GrapeCity.Spreadsheet.Direction moveDirection = default(GrapeCity.Spreadsheet.Direction))
        {
            // Captured before any work so the finally block can highlight this formula editor
            // again once edit mode has really ended; outside edit mode it is null and the finally
            // block does nothing.
            global::IFormulaEditor2 p = EditMode ? ActiveCellEditor : null;
            try {
                // f and f2 force the editor value to be read even when nothing looks modified, and
                // later set isArrayFormula or isMultipleCellEdit while the editor commits.
                bool f = (kind == global::ResultKind.Full);
                bool f2 = (kind == global::ResultKind.Partial);
                // flag3 turns true whenever focus has to stay in the editor, from a validation
                // KeepFocus or from ValidateFormulaText returning true; the method then returns
                // false and skips the change event.
                bool flag3 = false;
                spreadControl.isImeEnabled = false;
                // A re-entrant call made while a stop is already under way returns true at once
                // and leaves all of the work to the outer call.
                if (IsStoppingEdit){
                    return true;
                }
                SheetView view = GetSheetView();
                bool em = EditMode;
                // Outside edit mode only a focused formula text box in row mode can carry a
                // pending value; in every other case there is nothing to commit and the call
                // counts as done.
                if (!em)
                {
                    if ((formulaTextBox == null) || (!formulaTextBox.Focused || !this.IsRowModeActive()))
                    {
                        return true;
                    }
                    // The view's active cell is synced with the sheet's, so the value is written
                    // to the cell the sheet shows as active.
                    this.ActiveRow = view.ActiveRowIndex;
                    this.ActiveColumn = view.ActiveColumnIndex;
                    // On a protected sheet a locked active cell keeps its value, and the call
                    // still reports success so the caller moves on.
                    if (view.Protect)
                    {
                        if (view.IsAnyCellLocked(this.ActiveRow, this.ActiveColumn, this.ActiveRow, this.ActiveColumn))
                        {
                            return true;
                        }
                    }
                }
                this.ArrowKeyHandler = null;
                // When the edit began on another sheet, that sheet is made active again with
                // IsStoppingEdit raised, so any nested CommitEdit returns early at the guard
                // above; the flag is restored and the view is read again for that sheet.
                if (this.EditingSheetViewIndex != -1)
                {
                    bool savedStopping = IsStoppingEdit;
                    IsStoppingEdit = true;
                    this.ActiveSheetIndex = this.EditingSheetViewIndex;
                    IsStoppingEdit = savedStopping;
                    view = GetSheetView();
                }
                if (view == null)
                {
                    return false;
                }
                // When the sheet has no validations, the end-edit validation pass further down is
                // skipped entirely.
                bool saveValidation = (view.ValidationsInternal != null) && (view.ValidationsInternal.Count != 0);
                // From here on, every return path must clear IsStoppingEdit; the focus-trace
                // failure, the cancelled focus change and the final clear before the change event
                // all do so.
                IsStoppingEdit = true;
                this.SetRowHeaderHighlight(false);
                // Without a host form the focus walk is skipped and the spread control stands in
                // as the editing control.
                Form form = spreadControl.FindForm();
                Control editingControl = null;
                if (form != null)
                {
                    editingControl = form;
                    // Walks down from the form through whichever child contains focus until it
                    // reaches the focused control itself or this view's editor control. Example:
                    // form, then panel, then spread control, then editor; the loop stops at the
                    // editor and editingControl is that editor.
                    while ((editingControl.ContainsFocus && !editingControl.Focused))
                    {
                        bool flag2 = false;
                        foreach (Control child in editingControl.Controls)
                        {
                            if (child.ContainsFocus)
                            {
                                editingControl = child;
                                flag2 = true;
                                break;
                            }
                        }
                        // A container that reports ContainsFocus while none of its children does
                        // means focus cannot be traced; the commit is abandoned and the stop flag
                        // cleared.
                        if (!flag2)
                        {
                            IsStoppingEdit = false;
                            return false;
                        }
                        if (editingControl == editorControl) break;
                    }
                    // Remembered so focus can be put back exactly where it was if the commit is
                    // cancelled below.
                    Control previousActiveControl = GetDeepActiveControl(form.ActiveControl);
                    this.IsCancelled = false;
                    try
                    {
                        // Focus on some other control makes that control the form's active
                        // control. Otherwise, when the form lost focus or focus sits in the
                        // editor, focus moves to the spread control and the IME mode is applied
                        // again; disposed controls or forms are never assigned.
                        if ((editingControl != form) && (editingControl != editorControl) && (editingControl.IsDisposed == false) && form.IsDisposed == false)
                        {
                            form.ActiveControl = editingControl;
                        }
                        else if ((form.ContainsFocus == false) || (editingControl == editorControl))
                        {
                            if ((spreadControl.IsDisposed == false) && (form.IsDisposed == false))
                            {
                                editingControl = spreadControl;
                                form.ActiveControl = spreadControl;
                                this.ApplyImeMode();
                            }
                        }
                    }
                    catch
                    {
                        // Setting ActiveControl can throw. With edit overflow on, a button taking
                        // focus from a general editor cancels the commit; in every other case
                        // focus falls back to the spread control.
                        if (this.EffectiveAllowEditOverflow && (editingControl is FpButton && editorControl is global::FarPoint.Win.Spread.CellType.GeneralEditor))
                        {
                            this.IsCancelled = true;
                        }
                        else
                        {
                            form.ActiveControl = spreadControl;
                            this.ApplyImeMode();
                        }
                    }
                    // A cancelled commit sets the focus guard's flags, clears both IsCancelled and
                    // IsStoppingEdit, hands focus back to the control active on entry, and reports
                    // failure.
                    if (this.IsCancelled)
                    {
                        if (this.focusGuard != null)
                        {
                            this.focusGuard._b = true;
                            this.focusGuard._a = false;
                        }
                        this.IsCancelled = IsStoppingEdit = false;
                        form.ActiveControl = previousActiveControl;
                        return false;
                    }
                }
                else
                {
                    editingControl = spreadControl;
                }
                // flag4 turns true when the cell's stored value after the commit differs from its
                // value before; at the end it triggers the change event.
                bool flag4 = false;
                // Proceeds with a live, undisposed editor control, or outside edit mode where the
                // value comes from the formula text box; otherwise only the cleanup at the bottom
                // runs.
                if ((activeEditor != null && editorControl != null && !editorControl.IsDisposed) || !em)
                {
                    // View indexes are mapped to model indexes. A -1 row or column means the
                    // active cell has no model cell, and the final branch then runs cancel-time
                    // validation only.
                    int row = view.GetModelRowFromViewRow(ActiveRow);
                    int col = view.GetModelColumnFromViewColumn(ActiveColumn);
                    Rectangle cellRect = GetCellRectangle(GetActiveRowViewportIndex(), GetActiveColumnViewportIndex(), ActiveRow, ActiveColumn);
                    // Anchor for validation pop-ups at the middle of the cell's bottom edge; a
                    // cell with Right 160, Width 60 and Bottom 40 gives the point (130, 40).
                    Point loc = new Point(cellRect.Right - cellRect.Width / 2, cellRect.Bottom);

                    bool hasValidationConditions = false;
                    bool syncUndo = false;
                    var cellEditor = editorControl as global::ICellEditor;
                    if (row != -1 && col != -1)
                    {
                        bool hasVInput = false;
                        // Old value and formula are captured before anything is written, so the
                        // comparison and validation below see the pre-edit state.
                        object oldValue = view.DataModel.GetValue(row, col);
                        bool isFormula;
                        string oldFormula = view.Worksheet.GetFormula(row, col, out isFormula, true);

                        object editorValue = null;

                        // The editor value is read only after a cell selection has started and
                        // there is a reason to: array or multiple entry, an existing formula, a
                        // formula-box commit, a modified editor control, or a read-only
                        // ICellEditor on a cell without text wrap.
                        bool sav = IsCellSelectionStarted && (f || isFormula || f2 || !em || global::CellEditorModifiedState.IsControlModified(editorControl, this) || 
                            (cellEditor != null 
                                && cellEditor.IsReadOnly
                                && !((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).Cells[row, col].WrapText // no wrap
                             )
                            );
                        // For universal cell types the IsValid check is skipped and validation
                        // receives the CellValue cv instead of editorValue.
                        UniversalCellType uc1 = activeEditor as UniversalCellType;
                        GrapeCity.CalcEngine.CellValue cv = default(GrapeCity.CalcEngine.CellValue);
                        if (sav)
                        {
                            try
                            {
                                bool useFormulaText = false;
                                if (formulaTextBox != null)
                                {
                                    // Cell types that cannot edit formulas in place take the
                                    // formula box text as the value: a drawing layer is present, a
                                    // button or multi-column combo cell, or an IFormatter2 whose
                                    // CanEditFormula is false. Types that support formula editing
                                    // through IFormulaEditingSupport or IFormulaEditingSupport2
                                    // keep reading their own value.
                                    if (HasDrawingLayer || activeEditor is ButtonCellType || activeEditor is MultiColumnComboBoxCellType 
                                        || (activeEditor is global::FarPoint.Win.Spread.CellType.IFormatter2 
                                            && !((global::FarPoint.Win.Spread.CellType.IFormatter2)activeEditor).CanEditFormula))
                                    {
                                        if (!(activeEditor is IFormulaEditingSupport))
                                        {
                                            IFormulaEditingSupport2 oEds = activeEditor as IFormulaEditingSupport2;
                                            if (oEds == null || !oEds.CanSupportFormulaEditing)
                                            {
                                                editorValue = formulaTextBox.Text;
                                                useFormulaText = true;
                                            }
                                        }
                                    }
                                }
                                if (!useFormulaText)
                                {
                                    // ICellEditor editors report a CellValue; other cell types
                                    // return an object from GetEditorValue.
                                    if (cellEditor != null)
                                    {
                                        cv = cellEditor.CurrentValue;
                                    }
                                    else
                                    {
                                        editorValue = activeEditor.GetEditorValue();
                                        
                                        // A combo box reporting its selection as an index returns
                                        // -1 for no selection, which is turned into a null value
                                        // so it counts as empty.
                                        if(activeEditor is ComboBoxCellType)
                                        {
                                            global::FarPoint.Win.Spread.CellType.ComboBoxCellType cbx = (ComboBoxCellType)activeEditor;
                                            if (cbx.EditorValue == EditorValue.Index && activeEditor.GetEditorValue() != null)
                                            {
                                                if ((int)activeEditor.GetEditorValue() == -1)
                                                {
                                                    editorValue = null;
                                                }
                                            }
                                        }

                                        if (editorValue == null && formulaTextBox != null && formulaTextBox.Text.Length > 0)
                                        {
                                            // editing multiple selection:
                                            // get editorvalue of IReuseEditorControl editing by another view.
                                            editorValue = formulaTextBox.Text;
                                            var ibc = activeEditor as global::FarPoint.Win.Spread.CellType.EditBaseCellType;
                                            if (ibc != null)
                                            {
                                                // When the control in ibc.b is already among the
                                                // owner's controls, ibc.b is set to the editor
                                                // control of any other SpreadView of the sheet that
                                                // shares this active editor. Otherwise a reusable
                                                // editor is fetched for the cell type and hidden.
                                                if (Owner.Controls.Contains((Control)ibc.b))
                                                {
                                                    foreach (SpreadView sv in view.SpreadViews)
                                                    {
                                                        if (sv != this && sv.activeEditor == activeEditor)
                                                        {
                                                            ibc.b = (FarPoint.Win.Spread.CellType.GeneralEditor)sv.editorControl;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // new created cell type
                                                    Control editor = this.spreadControl.GetReusableEditor((FarPoint.Win.Spread.CellType.IReuseEditorControl)activeEditor);
                                                    editor.Visible = false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // A failure while reading the editor value is reported as invalid
                                // cell data with the resource message; when that first report
                                // returns false, m_kr is called with the same error as well.
                                if (!this.spreadControl.m_kv(this, true, EditError.InvalidCellData, this.ActiveRow, this.ActiveColumn, global::ResourceHolder.Resources.GetString("EditError.InvalidCellData"), null, false))
                                {
                                    this.spreadControl.m_kr(this, EditError.InvalidCellData, this.ActiveRow, this.ActiveColumn);
                                }
                            }

                            // Only under the legacy Style behaviour, and with undo on, is the
                            // editor's parse format copied into the style model. The style's
                            // existing format is saved first in defaultParseFormat and
                            // defaultFormatProvider, which are cleared after the commit.
                            if ((activeEditor is IParseFormatSupport && view.StyleModel is IParseFormatSupport
                                && ((spreadControl.LegacyBehaviors & global::FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)))
                            {
                                if (UndoEnabled)
                                {
                                    IParseFormatSupport ips = (IParseFormatSupport)activeEditor;
                                    IParseFormatSupport styleps = (IParseFormatSupport)view.StyleModel;
                                    string tempformat = string.Empty;
                                    IFormatProvider ifv = null;
                                    styleps.GetParseFormat(row, col, ref this.defaultParseFormat, ref this.defaultFormatProvider);
                                    // A formula value keeps the style's parse format; only plain
                                    // values copy the editor's format.
                                    if (!(activeEditor is IFormulaEditor) || !((IFormulaEditor)activeEditor).IsFormulaValue)
                                    {
                                        ips.GetParseFormat(row, col, ref tempformat, ref ifv);
                                        styleps.SetParseFormat(row, col, tempformat, ifv);
                                    }
                                }
                            }

                            // hasVInput marks input worth committing. For ICellEditor editors any
                            // valid CellValue counts, except an Empty value over a cell whose
                            // stored value is already null.
                            if (cellEditor != null)
                            {
                                hasVInput = cv.IsValid();
                                if (hasVInput && oldValue == null && cv.Type2 == global::GrapeCity.CalcEngine.ValueType.Empty)
                                {
                                    hasVInput = false;
                                }
                            }
                            else
                            {
                                // Reference check first, then Equals, so both null-to-null and
                                // equal boxed values count as unchanged; an old boxed 5 and a new
                                // boxed 5 give no input.
                                if (oldValue != editorValue && (oldValue == null || !oldValue.Equals(editorValue)))
                                {
                                    hasVInput = true;
                                }
                                else if (oldValue == null && ((f || f2) && view.SelectionModel.Count > 0))
                                {
                                    // Fix issue of (Delete, Backspace) clearing Data Validation input message when the cell contains VInput message
                                    Model.CellRange range = view.SelectionModel[view.SelectionModel.Count - 1];
                                    // Row or Column -1 marks an entire-column or entire-row
                                    // selection, which is widened to the sheet; a column selection
                                    // in a 100-row sheet becomes Row 0 with RowCount 100.
                                    if (range.Row == -1)
                                    {
                                        range.Row = 0;
                                        range.RowCount = view.RowCount;
                                    }
                                    if (range.Column == -1)
                                    {
                                        range.Column = 0;
                                        range.ColumnCount = view.ColumnCount;
                                    }
                                    // An empty old cell under Full or Partial entry still counts
                                    // as input when the last selected range holds any value; both
                                    // loops stop at the first hit.
                                    for (int i = 0; i < range.ColumnCount && !hasVInput; ++i)
                                    {
                                        for (int j = 0; j < range.RowCount && !hasVInput; ++j)
                                        {
                                            if (view.GetValue(j + range.Row, i + range.Column) != null || view.GetExpression(row, col) != null)
                                            {
                                                hasVInput = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (hasVInput)
                        {
                            // An invalid editor value is reported through m_kr, but the commit
                            // continues afterwards.
                            if (uc1 == null && activeEditor != null && !activeEditor.IsValid(editorValue))
                            {
                                this.spreadControl.m_kr(this, EditError.InvalidCellValue, this.ActiveRow, this.ActiveColumn);
                            }
                            // For grouped data the model row is converted to a group index before
                            // the commit and converted back afterwards, and the active cell
                            // follows the resulting row when it lies in range.
                            GroupDataModel ddmFrom = view.DataModel as GroupDataModel;
                            int index = row;
                            if (ddmFrom != null) index = ddmFrom.GetIndex(index);
                            bool stopAtTextCellType = false;
                            // These fields stay set while the editor commits and are reset right
                            // after this block.
                            if (f) isArrayFormula = true;
                            else if (f2) isMultipleCellEdit = true;
                            // Any exception during validation is swallowed, so the commit goes on
                            // with whatever flags were set before it was thrown.
                            try
                            {
                                if (saveValidation)
                                {
                                    GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.Condition[] conditions =
                                    ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>)view.ValidationsInternal).DumpConditions(row, col, row, col);
                                    if (conditions.Length > 0)
                                    {
                                        // Custom validation runs only when the first condition on
                                        // the cell is not a built-in data validation.
                                        if ((conditions[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation) == false)
                                        {
                                            ValidateActionContext actionContext;
                                            global::ValidationErrorResult errorResult;
                                            System.Windows.Forms.DialogResult dialogResult;

                                            // The cell's validation state is read before and after
                                            // the call; a different object afterwards sets
                                            // syncUndo.
                                            object oldState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[row, col] : null;
                                            // Validates the resolved new value against oldValue
                                            // for the end-edit reason. The result tells whether
                                            // the cell has conditions, and actionContext returns
                                            // pending messages, whether to keep focus and a
                                            // possibly edited value.
                                            hasValidationConditions = view.ValidationsInternal.m_a(
                                                row,
                                                col,
                                                true,
                                                ValidateReasons.EndEdit,
                                                oldValue,
                                                this.ResolveEditValue((uc1 != null) ? (object)cv : editorValue),
                                                out actionContext,
                                                DataValidationEnum.All);
                                            object newState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[row, col] : null;
                                            if (oldState != newState)
                                            {
                                                syncUndo = true;
                                            }

                                            // Pending messages are shown at the cell anchor
                                            // through m_e and also set syncUndo.
                                            if (actionContext.pending != null && actionContext.pending.Count > 0)
                                            {
                                                syncUndo = true;
                                                view.ValidationsInternal.m_e(actionContext.pending, this.Owner, loc, out errorResult, out dialogResult);
                                            }
                                            flag3 = actionContext.KeepFocus;
                                            // A value replaced by validation is written back into
                                            // the editor, so the commit below stores that value
                                            // rather than the typed one.
                                            if (actionContext.ValueChanged && activeEditor != null)
                                            {
                                                var iur = editorControl as global::ICellEditor;
                                                if (iur != null)
                                                {
                                                    iur.SetValue(actionContext.EditedValue);
                                                }
                                                else if (activeEditor != null)
                                                {
                                                    activeEditor.SetEditorValue(actionContext.EditedValue);
                                                }
                                            }
                                        }

                                        // Unless focus is already kept, the reserved validations
                                        // run next; their result can keep focus, or set
                                        // stopAtTextCellType through matchAll.
                                        if (!flag3 && conditions.Length > 0)
                                        {
                                            // Display Error message
                                            ValidateActionContext actionContext;
                                            this.ApplyValidationResult(view, DataValidationEnum.ReservedOnly, null, ref syncUndo, out actionContext);
                                            if (actionContext != null)
                                            {
                                                flag3 = actionContext.KeepFocus;
                                                stopAtTextCellType = actionContext.matchAll;
                                            }
                                        }
                                    }
                                }

                            }
                            catch
                            {
                            }
                            // When nothing holds focus yet, a value starting with '=' is treated
                            // as formula text and checked before the commit.
                            if (!(flag3 || stopAtTextCellType))
                            {
                                // flag5 chooses the formula text box as the source when its p_q is
                                // true; otherwise, in interactive mode, the editor's own value is
                                // read.
                                bool flag5 = formulaTextBox != null && formulaTextBox.p_q;
                                bool cellValueChanged = false;
                                string cellValue = null;
                                if (flag5)
                                {
                                    cellValueChanged = formulaTextBox.m_f(false);
                                    cellValue = formulaTextBox.Text;
                                }
                                else if (IsInteractive)
                                {
                                    object editvalue = null;
                                    if (cellEditor != null)
                                    {
                                        cellValueChanged = cellEditor.ShouldCommit(false);
                                        editvalue = cv;
                                    }
                                    else
                                    {
                                        global::FarPoint.Win.Spread.CellType.IFormulaEditor formula_editor = activeEditor as global::FarPoint.Win.Spread.CellType.IFormulaEditor;
                                        if (formula_editor != null)
                                        {
                                            cellValueChanged = formula_editor.IsFormulaValue;
                                            editvalue = activeEditor.GetEditorValue();
                                        }
                                    }

                                    if (editvalue != null)
                                    {
                                        if (editvalue is global::GrapeCity.CalcEngine.CellValue)
                                        {
                                            global::GrapeCity.CalcEngine.CellValue cellV = (global::GrapeCity.CalcEngine.CellValue)editvalue;
                                            // Text values keep their raw text; any other CellValue
                                            // is turned into text through GetText(null).
                                            cellValue = cellV.Type2 == GrapeCity.CalcEngine.ValueType.Text ? cellV.Text : cellV.GetText(null);
                                        }
                                        else
                                        {
                                            cellValue = editvalue.ToString();
                                        }
                                    }
                                }
                                // Example: '=SUM(A1' becomes 'SUM(A1'. When ValidateFormulaText
                                // returns true, focus goes back to the box or the editor and flag3
                                // keeps the edit open.
                                if (cellValueChanged && (cellValue != null && cellValue.StartsWith("=")))
                                {
                                    cellValue = cellValue.Remove(0, 1);
                                    if (cellValue.Length > 0 && this.ValidateFormulaText(view, cellValue, row, col))
                                    {
                                        if (flag5)
                                        {
                                            formulaTextBox.Focus();
                                        }
                                        else if (editorControl != null)
                                        {
                                            editorControl.Focus();
                                        }
                                        flag3 = true;
                                    }
                                }
                            }
                            // With focus free, the editor commits. ICellEditor editors go through
                            // BeginEditWithHandler with the move direction, or BeginEdit on the
                            // active cell when stopAtTextCellType is set. Other editors stop
                            // editing or cancel it, and outside edit mode m_akq runs unless
                            // stopAtTextCellType is set.
                            if (!flag3)
                            {
                                if (cellEditor != null)
                                {
                                    if (stopAtTextCellType)
                                    {
                                        cellEditor.BeginEdit(view.Worksheet, this.ActiveEditRow, this.ActiveEditColumn);
                                    }
                                    else
                                    {
                                        global::DirectionHolder update_option = null;
                                        // A default direction means no move was requested, so no
                                        // DirectionHolder is passed.
                                        if (moveDirection != default(GrapeCity.Spreadsheet.Direction))
                                            update_option = new global::DirectionHolder() { direction = moveDirection };
                                        cellEditor.BeginEditWithHandler(view.Worksheet, row, col, update_option);
                                    }
                                }
                                else if (em)
                                {
                                    if (stopAtTextCellType)
                                        activeEditor.CancelEditing();
                                    else activeEditor.StopEditing();
                                }
                                else if (!stopAtTextCellType)
                                {
                                    m_akq(null, EventArgs.Empty);
                                }
                            }
                            // The saved parse format and the entry-kind flags are cleared whether
                            // or not the commit went through.
                            defaultParseFormat = null;
                            defaultFormatProvider = null;
                            isArrayFormula = this.isMultipleCellEdit = false;
                            if (ddmFrom != null)
                            {
                                index = ddmFrom.GetModelIndexFromTargetIndex(index);
                                // The range check skips a group index that no longer maps to a
                                // row, such as -1 or a value at or past RowCount.
                                if (index >= 0 && index < view.RowCount)
                                {
                                    row = index;
                                    int viIndex = view.GetViewRowFromModelRow(index);
                                    view.SetActiveCell(viIndex, ActiveColumn);
                                }
                            }
                            if (!flag3)
                            {
                                // The stored value after the commit is compared with oldValue.
                                // Null to non-null, non-null to null and unequal values all count;
                                // a boxed 5 against the string "5" counts because Int32 and String
                                // are not Equals.
                                editorValue = view.DataModel.GetValue(row, col);
                                if (editorValue == null && oldValue != null ||
                                    (editorValue != null && !editorValue.Equals(oldValue)))
                                {
                                    flag4 = true;
                                }
                            }
                            if (!flag3)
                            {
                                // The formula bar is reloaded from the sheet's current active
                                // cell, which the grouping step above can move.
                                if (formulaTextBox != null)
                                {
                                    row = view.GetModelRowFromViewRow(view.ActiveRowIndex);
                                    col = view.GetModelColumnFromViewColumn(view.ActiveColumnIndex);
                                    this.UpdateFormulaEditor(row, col, true);
                                    if (!EditMode)
                                    {
                                        formulaTextBox.m_an();
                                    }
                                }
                                // Pending deferred refreshes or invalidations are flushed with one
                                // full Invalidate.
                                if ((DeferredRefreshItems != null && DeferredRefreshItems.Count > 0) || (this.DeferredInvalidations != null && this.DeferredInvalidations.Count > 0))
                                {
                                    Invalidate();
                                }
                            }

                            // After validation found conditions, a true result from
                            // ValidationsInternal.m_f for the cell also sets syncUndo.
                            if (hasValidationConditions && view.ValidationsInternal != null)
                            {
                                if (view.ValidationsInternal.m_f(row, col))
                                {
                                    syncUndo = true;
                                }
                            }
                        }
                        else
                        {
                            // With no input to commit, volatile cells are refreshed and validation
                            // runs with the cancel-edit reason, comparing oldValue with itself.
                            if (view.ValidationsInternal != null)
                            {
                                spreadControl.RefreshVolatileCells();

                                GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.Condition[] conditions =
                                    ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>)view.ValidationsInternal).DumpConditions(row, col, row, col);

                                if (IsCellSelectionStarted && conditions.Length > 0 && (conditions[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation) == false)
                                {
                                    ValidateActionContext actionContext;

                                    object oldState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[row, col] : null;
                                    hasValidationConditions = view.ValidationsInternal.m_a(
                                        row,
                                        col,
                                        IsCellSelectionStarted,
                                        ValidateReasons.CancelEdit,
                                        oldValue,
                                        oldValue,
                                        out actionContext,
                                        DataValidationEnum.All);
                                    object newState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[row, col] : null;
                                    if (oldState != newState)
                                    {
                                        syncUndo = true;
                                    }

                                    if (actionContext.pending != null && actionContext.pending.Count > 0)
                                    {
                                        syncUndo = true;
                                        global::ValidationErrorResult errorResult;
                                        System.Windows.Forms.DialogResult dialogResult;
                                        view.ValidationsInternal.m_e(actionContext.pending, this.Owner, loc, out errorResult, out dialogResult);
                                    }
                                    flag3 = actionContext.KeepFocus;
                                }

                                if (!flag3 && conditions.Length > 0)
                                {
                                    // Display Error message
                                    ValidateActionContext actionContext;
                                    this.ApplyValidationResult(view, DataValidationEnum.ReservedOnly, null, ref syncUndo, out actionContext);
                                    if (actionContext != null)
                                    {
                                        flag3 = actionContext.KeepFocus;
                                    }
                                }
                            }

                            // Marks the cell selection as started, so later commits read the
                            // editor value.
                            this.IsCellSelectionStarted = true;
                            // In edit mode with focus free, the unchanged edit is discarded by
                            // restarting or cancelling the editor on the cell, and the formula bar
                            // is reloaded.
                            if (em && !flag3)
                            {
                                if (cellEditor != null)
                                {
                                    cellEditor.BeginEdit(view.Worksheet, this.ActiveEditRow, this.ActiveEditColumn);
                                }
                                else
                                {
                                    activeEditor.CancelEditing();
                                }

                                if (formulaTextBox != null)
                                {
                                    this.UpdateFormulaEditor(row, col, true);
                                    if (!EditMode)
                                    {
                                        formulaTextBox.m_an();
                                    }
                                }
                            }

                            if (hasValidationConditions && view.ValidationsInternal != null)
                            {
                                if (view.ValidationsInternal.m_f(row, col))
                                {
                                    syncUndo = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // No model cell: validation runs with null values for the cancel reason,
                        // skipping begin-edit rules, and pending messages go through m_d.
                        if (view.ValidationsInternal != null)
                        {
                            GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.Condition[] conditions =
                                ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>)view.ValidationsInternal).DumpConditions(row, col, row, col);

                            if (conditions.Length > 0 && (conditions[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation) == false)
                            {
                                ValidateActionContext actionContext;
                                object oldState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[row, col] : null;
                                view.ValidationsInternal.m_a(
                                               row,
                                               col,
                                               true,
                                               ValidateReasons.CancelEdit,
                                               null,
                                               null,
                                               out actionContext,
                                               DataValidationEnum.ExceptBeginEdit);
                                object newState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[row, col] : null;
                                if (oldState != newState)
                                {
                                    syncUndo = true;
                                }

                                flag3 = actionContext.KeepFocus;
                                if (actionContext.pending != null && actionContext.pending.Count > 0)
                                {
                                    view.ValidationsInternal.m_d(actionContext.pending, this.Owner, loc);
                                }
                            }
                        }

                        // On this path flag3 always ends true in edit mode, so the method returns
                        // false and the editor stays open.
                        if (em && !flag3)
                        {
                            flag3 = true;
                        }
                        if (em && !flag3)
                        {
                            if (cellEditor != null)
                            {
                                cellEditor.BeginEdit(view.Worksheet, this.ActiveEditRow, this.ActiveEditColumn);
                            }
                            else
                            {
                                activeEditor.CancelEditing();
                            }
                        }
                    }

                    // syncUndo collects every validation-state change and pending message above,
                    // and a single UndoManager.m_b call covers them all.
                    if (syncUndo)
                    {
                        UndoManager.m_b();
                    }

                    // Without an editor control, the formula references are cleared and their
                    // ranges repainted. The formula box range in p_t is saved, replaced with
                    // Reference.Empty, and the saved range is then refreshed.
                    if (formulaTextBox != null && editorControl == null)
                    {
                        global::FormulaReference[] references = this.FormulaReferences;
                        this.FormulaReferences = null;
                        this.RefreshRanges(references);

                        GrapeCity.CalcEngine.RangeReference saveRect = formulaTextBox.p_t;
                        formulaTextBox.p_t = (GrapeCity.CalcEngine.RangeReference)GrapeCity.Spreadsheet.Reference.Empty;
                        // Does not need to update indirect reference since this method eventually invoked by the users.
                        RefreshRangeReference(saveRect);
                    }

                    // When AutoScrollWhenKeyboardShowing is on, the message filter held in nt is
                    // removed from the application.
                    if (spreadControl.AutoScrollWhenKeyboardShowing && !(this.nt == null))
                    {
                        Application.RemoveMessageFilter(this.nt);
                    }
                    // A general editor's dirty flag is cleared, so its next edit starts
                    // unmodified.
                    if (this.editorControl is global::FarPoint.Win.Spread.CellType.GeneralEditor)
                    {
                        ((FarPoint.Win.Spread.CellType.GeneralEditor)editorControl).SetDirty(false);
                    }
                }

                // Runs even when no editor was active, so cached fonts and the drawing helper are
                // released on every path that gets this far.
                DisposeCachedFonts();

                this.DrawingHelper = null;

                // Cleared before RaiseChange, so a CommitEdit started from a change handler is not
                // swallowed by the guard at the top.
                IsStoppingEdit = false;
                if (flag4)
                {
                    // The controller will send EditChange event and replace the revision to the undomanager.
                    dragFillPending = false;
                    // A changed value ends any pending drag fill. If edit mode is still on after
                    // the change event, the focus guard's flag is reset and false is returned.
                    this.dragFillSnapshot = null;
                    spreadControl.RaiseChange(this, ActiveRow, this.ActiveColumn);
                    if (EditMode)
                    {
                        if (this.focusGuard != null) {
                            this.focusGuard._a = false;
                        }

                        return false;
                    }
                }

                IsUICopySelecting = 0;
                this.ProcessSparklineClick(view.ActiveRowIndex, view.ActiveColumnIndex, false);

                // flag3 means focus was kept in the editor, so the edit did not end and false is
                // returned.
                return !flag3;
            } finally {
                // Runs on every return: once edit mode is off, the formula editor captured at
                // entry is highlighted again.
                if (!EditMode && p != null)
                    p.IsHighlighted = true;
            }
        }

        /// <summary>
        /// Returns true only when formula checking is on (m_ks), the expression fails to parse at
        /// the cell, and m_kt then returns true. Any parsable formula, or checking turned off,
        /// gives false so the commit proceeds; a true result makes CommitEdit keep focus.
        /// </summary>
        private bool ValidateFormulaText(SheetView sheetView, string expression, int row, int col)
        {
            var checkFormula = spreadControl.m_ks();
            if (checkFormula)
            {
                GrapeCity.CalcEngine.Expression parsed = ((Worksheet)sheetView.Worksheet).ParseFormula(expression, row, col, (bool?)null, false);
                if (parsed == null)
                {
                    return spreadControl.m_kt(this, row, col, true);
                }
            }
            return false;
        }

        /// <summary>
        /// Turns an editor value into the value validation compares, and only in interactive mode.
        /// A CellValue is unboxed to its number, logical, error, date or time; text falls through
        /// and other types give null. A string starting with '=' on an expression-capable model is
        /// parsed and evaluated, and other values go through GetEditorCellValue; outside
        /// interactive mode the value is returned unchanged.
        /// </summary>
        internal object ResolveEditValue(object newValue)
        {
            object rv = newValue;
            if (this.IsInteractive)
            {
                if (newValue is GrapeCity.CalcEngine.CellValue)
                {
                    GrapeCity.CalcEngine.CellValue var = (GrapeCity.CalcEngine.CellValue)rv;
                    switch (var.Type2)
                    {
                        case GrapeCity.CalcEngine.ValueType.Number:
                            return var.Number;
                        case GrapeCity.CalcEngine.ValueType.Logical:
                            return var.Logical;
                        case GrapeCity.CalcEngine.ValueType.Error:
                            return var.Error;
                        case GrapeCity.CalcEngine.ValueType.Text:
                            rv = var.Text;
                            break;
                        case GrapeCity.CalcEngine.ValueType.DateTime:
                            return var.DateTime;
                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                            return var.TimeSpan;
                        default:
                            return null;
                    }
                }


                string stringFormula = rv as string;
                stringFormula = stringFormula == null ? null : stringFormula;

                SheetView view = GetSheetView();

                if (stringFormula != null && view.DataModel is FarPoint.Win.Spread.Model.IExpressionSupport && ((string)stringFormula).StartsWith("="))
                {
                    stringFormula = stringFormula.Remove(0, 1);
                    // Example: '=SUM(1,2' becomes 'SUM(1,2' before BalanceParentheses runs; a bare
                    // '=' leaves an empty string and counts as no formula.
                    stringFormula = this.BalanceParentheses(stringFormula);
                    if (stringFormula.Length == 0)
                    {
                        stringFormula = null;
                    }
                }
                else
                {
                    // Non-strings, plain text, or a model without IExpressionSupport skip
                    // evaluation and take the editor path below.
                    stringFormula = null;
                }
                if (stringFormula != null)
                {
                    int row = view.GetModelRowFromViewRow(view.ActiveRowIndex);
                    int col = view.GetModelColumnFromViewColumn(view.ActiveColumnIndex);
                    // A missing active row or column (-1) is clamped to 0, so the formula is
                    // parsed relative to the first row or column.
                    if (row < 0)
                    {
                        row = 0;
                    }
                    if (col < 0)
                    {
                        col = 0;
                    }
                    try
                    {
                        FarPoint.Win.Spread.Model.ISheetDataModel dataModel = view.Models.Data;

                        // Only a WorksheetDataModel evaluates the formula; with any other model
                        // control falls through to return newValue unchanged.
                        if (dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel)
                        {
                            // Passes true when the view uses A1 references, so the text is parsed
                            // in the sheet's own reference style.
                            GrapeCity.CalcEngine.Expression nomFormula = ((Worksheet)view.Worksheet).ParseFormula(stringFormula.ToString(), row, col,
                                view.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1, false);

                            if (nomFormula != null)
                            {
                                FarPoint.Win.Spread.Model.WorksheetDataModel wdataModel = (FarPoint.Win.Spread.Model.WorksheetDataModel)dataModel;

                                GrapeCity.CalcEngine.IValue value;

                                rv =  wdataModel.EvaluateSpreadCommonExpression(row, col, nomFormula, out value);

                                return rv;
                            }
                            else
                            {
                                // An expression that fails to parse yields null instead of a
                                // value.
                                return null;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                else if (activeEditor != null)
                {
                    return this.GetEditorCellValue(activeEditor, editorControl, view.ActiveRowIndex, view.ActiveColumnIndex);
                }
            }
            return newValue;
        }

        /// <summary>
        /// Cancels the cell editing.
        /// </summary>
        public void CancelCellEditing()
        {
            // Passes false, so a focused ICellEditor is restarted on the cell instead of
            // cancelling itself.
            this.CancelEditing(false);
        }

        /// <summary>
        /// Abandons the current edit. aFromEditEscape true lets a focused ICellEditor cancel
        /// itself; otherwise the editor restarts on the cell. With edit overflow on and
        /// keepEditingOnCancel off, the editor is refilled with the stored value and editing starts
        /// again. Afterwards validation reruns for the cancel, undo is marked when it changed, and
        /// an unused unbound new row is removed.
        /// </summary>
        internal void CancelEditing(bool aFromEditEscape)
        {
            spreadControl.isImeEnabled = false;
            SheetView view = GetSheetView();
            this.SetRowHeaderHighlight(false);
            // Switches back to the sheet where the edit began with IsStoppingEdit raised, and
            // marks that no other sheet is being edited.
            if (this.EditingSheetViewIndex != -1)
            {
                bool savedStopping = IsStoppingEdit;
                IsStoppingEdit = true;
                this.ActiveSheetIndex = this.EditingSheetViewIndex;
                this.EditingSheetViewIndex = -1;
                IsStoppingEdit = savedStopping;
            }
            // Any drag-fill range is committed before the cell is restored.
            this.CommitDragFillRange();

            if (view != null)
            {
                // Outside edit mode, or with edit overflow on, a row backed by IEditableObject is
                // rolled back through CancelEdit and the whole row is repainted: one row, all
                // columns.
                if (!EditMode || EffectiveAllowEditOverflow)
                {
                    // restore old data when escaped.
                    int modelrow = view.GetModelRowFromViewRow(view.ActiveRowIndex);
                    int modelcol = view.GetModelColumnFromViewColumn(view.ActiveColumnIndex);

                    var iebs = view.Models.Data as FarPoint.Win.Spread.Model.IEditableObjectSupport;
                    if (iebs != null)
                    {
                        System.ComponentModel.IEditableObject ieo = iebs.GetItem(modelrow);
                        if (ieo != null) ieo.CancelEdit();
                        InvalidateCells(view.ActiveRowIndex, 0, 1, view.ColumnCount);
                    }
                }
            }

            bool saveValidation = false;

            if (editorControl != null && activeEditor != null)
            {
                var activeFormulaEditor = ActiveCellEditor;
                // The editor's active range reference is kept so its range can be repainted after
                // the editor control is gone.
                GrapeCity.CalcEngine.RangeReference indirectRef = activeFormulaEditor != null ? activeFormulaEditor.ActiveReference : GrapeCity.CalcEngine.RangeReference.Empty;

                // Overflow mode: the editor is refilled with the stored cell value and editing
                // starts over in place, with the IME mode reset to Inherit.
                if (this.EffectiveAllowEditOverflow && !this.keepEditingOnCancel)
                {
                    SheetView view2 = GetSheetView();
                    if (view2 != null)
                    {
                        editorControl.ImeMode = System.Windows.Forms.ImeMode.Inherit;
                        object value = view2.GetValue(ActiveRow, ActiveColumn);
                        var iur = editorControl as global::ICellEditor;
                        if (iur != null)
                        {
                            iur.SetValue(value);
                            spreadControl.m_bp();
                            
                            // If activeEditor is null after m_bp, the method returns at once and
                            // skips the rest of the cleanup.
                            if (activeEditor == null) return;

                            // EditorState carries the stored value as both Tag and Value, replace
                            // mode from EditModeReplace, and IsCommitting from IsFormulaEditing3.
                            var option = new global::EditorState(true)
                            {
                                IsEditing = this.EditModeReplace,
                                IsCommitting = IsFormulaEditing3(),
                                Tag = value,
                                Value = value
                            };
                            iur.BeginEditWithOptions(view2.Worksheet, this.ActiveEditRow, this.ActiveEditColumn, option);
                        }
                        else
                        {
                            activeEditor.SetEditorValue(value);
                            spreadControl.m_bp();

                            if (activeEditor == null) return;
                            activeEditor.StartEditing(null, this.EditModeReplace, this.ShowRowHeaders);
                        }
                        bool hasFormulaSyncShape = false;
                        spreadControl.m_bi(false, (value is GrapeCity.Spreadsheet.RichText), ref hasFormulaSyncShape, out _);
                        spreadControl.m_bj();
                    }
                }
                else
                {
                    var iur = editorControl as global::ICellEditor;
                    if (iur != null)
                    {
                        // Escape with the editor focused cancels inside the editor; otherwise the
                        // editor restarts on the cell. In edit mode the method returns here,
                        // skipping validation and all later cleanup.
                        if (aFromEditEscape && iur.HasFocus)
                        {
                            iur.CancelEdit();
                        }
                        else
                        {
                            iur.BeginEdit(view.Worksheet, ActiveEditRow, ActiveEditColumn);
                        }

                        if (EditMode) return;
                    }
                    else
                    {
                        activeEditor.CancelEditing();
                    }

                    // Cancel validation compares the stored value with itself and skips begin-edit
                    // rules. A state change or pending messages set saveValidation, and messages
                    // appear at the middle of the cell's bottom edge.
                    if (view.ValidationsInternal != null)
                    {
                        int ri = view.GetModelRowFromViewRow(view.ActiveRowIndex);
                        int ci = view.GetModelColumnFromViewColumn(view.ActiveColumnIndex);
                        GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.Condition[] conditions =
                            ((GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>)view.ValidationsInternal).DumpConditions(ri, ci, ri, ci);

                        if (conditions.Length > 0 && (conditions[0].Container is GrapeCity.Spreadsheet.BuiltInDataValidation) == false)
                        {
                            ValidateActionContext actionContext;

                            object curv = view.GetValue(view.ActiveRowIndex, view.ActiveColumnIndex);
                            object oldState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[ri, ci] : null;
                            view.ValidationsInternal.m_a(ri,
                                ci,
                                    true,
                                    ValidateReasons.CancelEdit,
                                    curv,
                                    curv,
                                    out actionContext,
                                    DataValidationEnum.ExceptBeginEdit);

                            object newState = (view.ValidationsInternal._a != null) ? view.ValidationsInternal._a[ri, ci] : null;
                            if (oldState != newState)
                            {
                                saveValidation = true;
                            }

                            if (actionContext.pending != null && actionContext.pending.Count > 0)
                            {
                                saveValidation = true;

                                Rectangle cellRect = GetCellRectangle(GetActiveRowViewportIndex(), GetActiveColumnViewportIndex(), ActiveRow, ActiveColumn);
                                Point loc = new Point(cellRect.Right - cellRect.Width / 2, cellRect.Bottom);
                                view.ValidationsInternal.m_d(actionContext.pending, this.Owner, loc);
                            }
                        }
                    }
                }

                // Only when the editor control is gone are formula-reference highlights cleared,
                // the saved range repainted and the formula bar reloaded from the active cell.
                if (editorControl == null)
                {
                    ClearAndRefreshRanges();
                    if (!indirectRef.IsEmpty())
                    {
                        this.RefreshRangeReference(indirectRef);
                    }

                    if (formulaTextBox != null)
                    {
                        formulaTextBox.p_t = GrapeCity.CalcEngine.RangeReference.Empty;
                        UpdateFormulaEditor(view.GetModelRowFromViewRow(ActiveRow), view.GetModelColumnFromViewColumn(ActiveColumn), true);
                    }
                }
            }
            // saveValidation plays the part syncUndo plays in CommitEdit, with one UndoManager.m_b
            // call for all validation changes.
            if (saveValidation)
            {
                UndoManager.m_b();
            }

            DisposeCachedFonts();

            // Remove new row immediately
            if (!isAddingUnboundRow && view != null)
            {
                // When lastDesignIndex names a view row whose model row is unused, the row at
                // UnBoundNewRowIndex is removed if the model supports IRangeSupport. Even if
                // removal throws, UnBoundNewRowIndex takes that index and lastDesignIndex returns
                // to -1.
                int rv = view.lastDesignIndex;
                if (rv != -1 && !view.DataModel.IsRowUsed(view.GetModelRowFromViewRow(rv)))
                {
                    int modelIndex = view.GetModelRowFromViewRow(view.UnBoundNewRowIndex);

                    try
                    {
                        if (view.DataModel is IRangeSupport)
                        {
                            ((IRangeSupport)view.DataModel).RemoveRows(modelIndex, 1);
                        }
                    }
                    finally
                    {
                        view.UnBoundNewRowIndex = rv;
                        view.lastDesignIndex = -1;
                    }
                }
            }

            IsUICopySelecting = 0;
            // Sparkline handling and the selection preview are refreshed for the active cell once
            // the edit is gone.
            if (view != null)
            {
                ProcessSparklineClick(view.ActiveRowIndex, view.ActiveColumnIndex, false);
                RefreshSelectionPreview(view, false, false);
            }
        }

        /// <summary>
        /// Gets the editing control.
        /// </summary>
        public Control EditingControl
        {
            // Returns editorControl as is, so it is null whenever no editor control is set.
            get { return editorControl; }
        }


        internal bool CanEditShapeText(GrapeCity.Spreadsheet.Drawing.Shape sh)
        {
            // Shape text is editable when the shape allows it, or leaves the setting unset (null)
            // while the TextEditing enhanced behaviour is on. Example: CanEditText null with
            // TextEditing off gives false.
            bool enableEditText = sh.CanEditText == true || (sh.CanEditText == null && (spreadControl.EnhancedShapeBehaviors & global::FarPoint.Win.Spread.EnhancedShapeBehaviors.TextEditing) != 0);
            if (enableEditText == false) return false;
            // On a sheet that does not allow editing object text, locked text still blocks
            // editing.
            if (IsEditAllowed(sh.WorksheetDrawing.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.ObjectsText) == false
                && sh.LockedText == true) return false;

            return true;
        }

        /// <summary>
        /// Gets the model row index of the active cell.
        /// </summary>
        internal int ActiveEditRow
        {
            // Reads through ActiveSheetView, so it follows whichever sheet is active at call time;
            // the BeginEdit calls in CommitEdit and CancelEditing pass it as the model row.
            get { return this.ActiveSheetView.GetModelRowFromViewRow(ActiveRow);}
        }

        /// <summary>
        /// Gets the model column index of the active cell.
        /// </summary>
        internal int ActiveEditColumn
        {
            get
            {
                return ActiveSheetView.GetModelColumnFromViewColumn(ActiveColumn);
            }
        }

        /// <summary>
        /// To show active cell at the specific position.
        /// </summary>
        /// <param name="verticalPosition">Vertical position</param>
        /// <param name="horizontalPosition">Horizontal position</param>
        public void ShowActiveCell(VerticalPosition verticalPosition, HorizontalPosition horizontalPosition)
        {
            // Does nothing without a sheet view; otherwise the active cell is shown within the
            // active row and column panes at the requested positions.
            SheetView view = GetSheetView();
            if (view != null)
                this.ShowCell(this.GetActiveRowPane(), this.GetActiveColumnPane(), view.ActiveRowIndex, view.ActiveColumnIndex, verticalPosition, horizontalPosition);
        }
    }
}
