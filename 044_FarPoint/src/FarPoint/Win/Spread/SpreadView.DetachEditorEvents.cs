/*
 * Unsubscribes the view's handlers from the active cell editor control, and supplies a helper that
 * appends closing parentheses to a formula. DetachEditorEvents first removes the handlers every
 * editor control gets, then the interface-based ones, then walks one if/else-if chain in which
 * only the first matching control or cell type has its specific handlers removed, and finally
 * removes the drop-down and validation handlers. BalanceParentheses is self-contained and uses no
 * shared state.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using FarPoint.Win.SuperEdit;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Text;
    using System.Windows.Forms;

    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// Does nothing unless both the control and the cell type are set, so it is safe to call
        /// when no edit is in progress. Each removal builds a new delegate; C# delegate equality
        /// compares target and method, so it matches the instance that was added.
        /// </summary>
        private void DetachEditorEvents()
        {
            // Both fields are read throughout; the checks below branch on the control's runtime
            // type and the cell type independently.
            if ((this.editorControl != null) && (this.activeEditor != null))
            {
                // Focus, text and click handlers are removed for every editor control before any
                // type-specific handling.
                this.editorControl.LostFocus -= new EventHandler(this.HandleEditorLeave);
                this.editorControl.GotFocus -= new EventHandler(this.HandleEditorEnter);
                this.editorControl.TextChanged -= new EventHandler(this.HandleEditorChanged);
                this.editorControl.Click -= new EventHandler(this.OnEditorClick);
                // Formula-change notifications come from the control, so the cast is on
                // editorControl.
                IFormulaEditor2 formulaEditor = this.editorControl as IFormulaEditor2;
                if (formulaEditor != null)
                {
                    formulaEditor.FormulaChanged -= new EventHandler(this.SyncFormulaEditor);
                }
                // Unlike the surrounding casts, this one is on activeEditor (the cell type),
                // because that is where EditorValueChanged is raised.
                INotifyEditorValueChanged changed = this.activeEditor as INotifyEditorValueChanged;
                if (changed != null)
                {
                    changed.EditorValueChanged -= new EventHandler(this.OnEditorValueChanged);
                }
                // ICellEditVeto cell types take an extra path; UniversalCellType is excluded from
                // the overflow call but still reaches the GeneralEditor unhooking.
                if (this.activeEditor is ICellEditVeto)
                {
                    if (!(this.activeEditor is UniversalCellType))
                    {
                        this.ApplyEditorOverflow(this.editorControl);
                    }
                    if (this.editorControl is GeneralEditor)
                    {
                        ((GeneralEditor) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                        ((GeneralEditor) this.editorControl).UserError -= new UserErrorEventHandler(this.OnEditorUserError);
                        ((GeneralEditor) this.editorControl).SubEditorClosed -= new EventHandler(this.OnEditorEnter);
                        ((GeneralEditor) this.editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(this.OnSubEditorValidating);
                        // KeyPress is removed here only for a GeneralEditor under an ICellEditVeto
                        // cell type; the FpCheckBox branch below removes it separately.
                        this.editorControl.KeyPress -= new KeyPressEventHandler(this.OnEditorKeyPress);
                    }
                }
                // Handled outside the else-if chain, so it runs alongside any branch chosen below.
                if (this.editorControl is IEditorSupport)
                {
                    // Skipped only when the cell type is a BaseCellType and the control is a
                    // GeneralEditor; in every other case these four handlers are removed through
                    // the IEditorSupport view.
                    if (!(this.activeEditor is BaseCellType) || !(this.editorControl is GeneralEditor))
                    {
                        ((IEditorSupport) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                        ((IEditorSupport) this.editorControl).UserError -= new UserErrorEventHandler(this.OnEditorUserError);
                        ((IEditorSupport) this.editorControl).SubEditorClosed -= new EventHandler(this.OnEditorEnter);
                        ((IEditorSupport) this.editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(this.OnSubEditorValidating);
                    }
                }
                // Start of an exclusive chain: a control implementing ICellEditor is handled here
                // and none of the later branches run for it, even if it also matches one of their
                // types.
                ICellEditor cellEditor = this.editorControl as ICellEditor;
                if (cellEditor != null)
                {
                    cellEditor.Cancelled -= new EventHandler(this.OnCellEditorCancelled);
                    cellEditor.ValueChanged -= new EventHandler(this.OnCellEditorValueChanged);
                    cellEditor.EditStarted -= new EventHandler(this.OnEditorValueChanged);
                }
                else if (this.activeEditor is RichTextCellType)
                {
                    // RichTextCellType is chosen by cell type, not by control; the RichTextEditor
                    // handlers are removed only if the control also has that type.
                    this.ApplyEditorOverflow(this.editorControl);
                    if (this.editorControl is RichTextEditor)
                    {
                        ((RichTextEditor) this.editorControl).UserError -= new UserErrorEventHandler(this.OnEditorUserError);
                        ((RichTextEditor) this.editorControl).SubEditorClosed -= new EventHandler(this.OnRichTextEnter);
                        ((RichTextEditor) this.editorControl).SubEditorOpening -= new RichTextEditor.SubEditorCancelEventHandler(this.OnRichTextValidating);
                        ((RichTextEditor) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                    }
                }
                else if (this.editorControl is FpButton)
                {
                    ((FpButton) this.editorControl).ButtonClicked -= new EventHandler(this.OnEditorButtonStateChanged);
                    ((FpButton) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if (this.editorControl is FpColorPicker)
                {
                    ((FpColorPicker) this.editorControl).ValueChanged -= new EventHandler(this.OnEditorValueCommitted);
                }
                else if (this.editorControl is FpCheckBox)
                {
                    ((FpCheckBox) this.editorControl).CheckChanged -= new EventHandler(this.OnEditorButtonStateChanged);
                    // The check box is the only branch in this chain that also removes KeyPress.
                    this.editorControl.KeyPress -= new KeyPressEventHandler(this.OnEditorKeyPress);
                    ((FpCheckBox) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if (this.editorControl is FpHyperlink)
                {
                    ((FpHyperlink) this.editorControl).InvalidLink -= new EventHandler(this.OnHyperlinkInvalid);
                    ((FpHyperlink) this.editorControl).LinkClicked -= new EventHandler(this.OnHyperlinkClicked);
                    ((FpHyperlink) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if (this.editorControl is FpMultiOption)
                {
                    ((FpMultiOption) this.editorControl).ValueChanged -= new EventHandler(this.OnEditorButtonStateChanged);
                    ((FpMultiOption) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if (this.editorControl is FpCombo)
                {
                    ((SuperEditBase) this.editorControl).DropDown -= new DropDownEventHandler(this.OnEditorDropDown);
                    ((FpCombo) this.editorControl).CloseUp -= new EventHandler(this.OnEditorDeactivate);
                    ((FpCombo) this.editorControl).SelectedIndexChanged -= new EventHandler(this.OnEditorFocusChanged);
                    ((FpCombo) this.editorControl).ItemSubmited -= new EventHandler(this.OnDropDownItemSelected);
                    ((FpCombo) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if (this.editorControl is FpList)
                {
                    ((FpList) this.editorControl).SelectedIndexChanged -= new EventHandler(this.OnEditorClosing);
                    ((FpList) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if ((this.activeEditor is MultiColumnComboBoxCellType) && (this.editorControl is GeneralEditor))
                {
                    // Handlers are removed only when the sub-editor is a ListSubEditor;
                    // ShowSubEditor(false) is then called after the sub-editor's ActiveRowChanged
                    // handler is gone.
                    if (((GeneralEditor) this.editorControl).SubEditor is ListSubEditor)
                    {
                        ((MultiColumnEditor) this.editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(this.OnEditorValidating);
                        ((MultiColumnEditor) this.editorControl).SubEditorClosed -= new EventHandler(this.OnEditorDeactivate);
                        ((ListSubEditor) ((MultiColumnEditor) this.editorControl).SubEditor).ActiveRowChanged -= new EventHandler(this.OnEditorFocusChanged);
                        ((MultiColumnEditor) this.editorControl).ShowSubEditor(false);
                    }
                }
                else if (this.editorControl is ComboBox)
                {
                    ((ComboBox) this.editorControl).DropDown -= new EventHandler(this.OnEditorLeave);
                    ((ComboBox) this.editorControl).SelectedIndexChanged -= new EventHandler(this.OnEditorFocusChanged);
                }
                else if (this.editorControl is FpSlider)
                {
                    ((FpSlider) this.editorControl).ValueChanged -= new EventHandler(this.HandleEditorChanged);
                    ((FpSlider) this.editorControl).Error -= new EventHandler(this.OnSliderError);
                    ((FpSlider) this.editorControl).AfterFocus -= new EventHandler(this.OnEditorAfterFocus);
                }
                else if (this.activeEditor.GetType().Name.StartsWith("Gc"))
                {
                    // Matched by the simple runtime type name of the cell type (namespace
                    // excluded), and reached only when no earlier branch matched.
                    this.ApplyEditorOverflow(this.editorControl);
                }
                // Outside the chain, so a control that implements IDropDownEventSupport has these
                // handlers removed in addition to whatever branch above applied.
                if (this.editorControl is IDropDownEventSupport)
                {
                    ((IDropDownEventSupport) this.editorControl).DropDownOpened -= new DropDownEventHandler(this.OnEditorDropDown);
                    ((IDropDownEventSupport) this.editorControl).DropDownClosed -= new EventHandler(this.OnEditorDeactivate);
                    ((IDropDownEventSupport) this.editorControl).SelectedIndexChanged -= new EventHandler(this.OnEditorFocusChanged);
                }
                // Validation handlers are removed last, for every control that passed the initial
                // null check.
                this.editorControl.Validating -= new CancelEventHandler(this.OnEditorControlValidating);
                this.editorControl.Validated -= new EventHandler(this.OnEditorIdle);
            }
        }

        /// <summary>
        /// Returns the formula with enough ")" appended so that the count of ")" is at least the
        /// count of "(". Only totals are compared, not nesting order, so ")(" is returned
        /// unchanged.
        /// </summary>
        private string BalanceParentheses(string formula)
        {
            // Null and empty input are returned as they are, with no counting done.
            if ((formula == null) || (formula == string.Empty))
            {
                return formula;
            }
            // num counts opening and num2 closing parentheses, each in its own full pass over the
            // string.
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < formula.Length; i++)
            {
                if (formula[i] == '(')
                {
                    num++;
                }
            }
            for (int j = 0; j < formula.Length; j++)
            {
                if (formula[j] == ')')
                {
                    num2++;
                }
            }
            // If closers already equal or outnumber openers, nothing is appended or removed.
            if (num > num2)
            {
                StringBuilder builder = new StringBuilder();
                for (int k = 0; k < (num - num2); k++)
                {
                    builder.Append(")");
                }
                // Example: "SUM((A1+B1" has 2 "(" and 0 ")", so the loop appends "))" and the
                // result is "SUM((A1+B1))".
                return (formula + builder.ToString());
            }
            return formula;
        }
    }
}
