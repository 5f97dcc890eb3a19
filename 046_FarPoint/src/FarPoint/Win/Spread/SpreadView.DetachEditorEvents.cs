/*
 * Unhooks the handlers the SpreadView attached to the current cell editor control, and pads
 * formula text with any missing closing parentheses. DetachEditorEvents reads the shared
 * editorControl and activeEditor fields and does nothing unless both are set. It picks which
 * events to remove by testing the control's type and the cell type against a chain of editor
 * types. Each removal builds a delegate for the same method on this instance, so it matches the
 * handler that was added. BalanceParentheses stands apart: it only counts characters and appends.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Text;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, System.IDisposable, IPageLayoutMetrics
	{
		/// <summary>
		/// Must run while editorControl and activeEditor still refer to the editor being closed,
		/// because if either is null it returns at once and no handler is removed.
		/// </summary>
		private void DetachEditorEvents()
		{
			if (editorControl == null || activeEditor == null)
				return;

			// Detach the leavecell event handlers associated with the control
			editorControl.LostFocus -= new EventHandler(HandleEditorFocusLeave);
			editorControl.GotFocus -= new EventHandler(HandleEditorEnter);

			editorControl.TextChanged -= new EventHandler(HandleEditorChanged);
			editorControl.Click -= new EventHandler(OnEditorClick);

			// Only formula-capable controls raise FormulaChanged into SyncFormulaText; for any
			// other control the as-cast gives null and the step is skipped.
			IFormulaEditor2 formulaEditor = editorControl as IFormulaEditor2;
			if (formulaEditor != null)
				formulaEditor.FormulaChanged -= new System.EventHandler(SyncFormulaText);

			// The value-change notifier is looked up on the cell type held in activeEditor, not on
			// the editor control.
			INotifyEditorValueChanged valueNotifier = activeEditor as INotifyEditorValueChanged;
			if (valueNotifier != null)
				valueNotifier.EditorValueChanged -= new System.EventHandler(OnEditorValueChanged);

			// GcCellEditor cell types get their overflow bounds applied here, except
			// UniversalCellType. Only a GeneralEditor control then has its extra events removed.
			if (activeEditor is GcCellEditor)
			{
				if (!(activeEditor is UniversalCellType))
					ApplyOverflowBounds(editorControl);

				if (editorControl is GeneralEditor)
				{
					((GeneralEditor)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
					((GeneralEditor)editorControl).UserError -= new UserErrorEventHandler(OnUserError);
					((GeneralEditor)editorControl).SubEditorClosed -= new EventHandler(HandleSubEditorEnter);
					((GeneralEditor)editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(HandleSubEditorValidating);
					// KeyPress is removed here for GeneralEditor controls; the FpCheckBox branch
					// below removes the same handler for check boxes.
					editorControl.KeyPress -= new KeyPressEventHandler(HandleEditorKeyPress);
				}
			}

			if (editorControl is IEditorSupport)
			{
				// When a BaseCellType is paired with a GeneralEditor, these four IEditorSupport
				// events are left alone here. Any other IEditorSupport control has them removed
				// through the interface.
				if (!(activeEditor is BaseCellType && editorControl is GeneralEditor))
				{
					((IEditorSupport)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
					((IEditorSupport)editorControl).UserError -= new UserErrorEventHandler(OnUserError);
					((IEditorSupport)editorControl).SubEditorClosed -= new EventHandler(HandleSubEditorEnter);
					((IEditorSupport)editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(HandleSubEditorValidating);
				}
			}

			// From here only the first matching branch runs, so order decides the outcome. An
			// IEditorHost never reaches the RichTextCellType or Fp branches, and the name-based Gc
			// fallback applies only when nothing earlier matched.
			IEditorHost host = editorControl as IEditorHost;
			if (host != null)
			{
				host.SelectionChanged -= new System.EventHandler(CloseEditor);
				host.FormatChanged -= new EventHandler(CommitEdit);
				host.ValidationChanged -= new System.EventHandler(OnEditorValueChanged);
			}
			else if (activeEditor is RichTextCellType)
			{
				// Rich text cells get overflow bounds applied even when the control is not a
				// RichTextEditor.
				ApplyOverflowBounds(editorControl);
				if (editorControl is RichTextEditor)
				{
					((RichTextEditor)editorControl).UserError -= new UserErrorEventHandler(OnUserError);
					((RichTextEditor)editorControl).SubEditorClosed -= new EventHandler(HandleRichTextEditorEnter);
					((RichTextEditor)editorControl).SubEditorOpening -= new RichTextEditor.SubEditorCancelEventHandler(HandleRichTextEditorValidating);
					((RichTextEditor)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
				}
			}
			else if (editorControl is FpButton)
			{
				((FpButton)editorControl).ButtonClicked -= new EventHandler(HandleEditorLeave);
				((FpButton)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (editorControl is FpColorPicker)
			{
				((FpColorPicker)editorControl).ValueChanged -= new EventHandler(OnColorPickerValueChanged);
			}
			else if (editorControl is FpCheckBox)
			{
				((FpCheckBox)editorControl).CheckChanged -= new EventHandler(HandleEditorLeave);
				editorControl.KeyPress -= new KeyPressEventHandler(HandleEditorKeyPress);
				((FpCheckBox)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (editorControl is FpHyperlink)
			{
				((FpHyperlink)editorControl).InvalidLink -= new EventHandler(OnInvalidHyperlink);
				((FpHyperlink)editorControl).LinkClicked -= new EventHandler(OnHyperlinkClicked);
				((FpHyperlink)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (editorControl is FpMultiOption)
			{
				((FpMultiOption)editorControl).ValueChanged -= new EventHandler(HandleEditorLeave);
				((FpMultiOption)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (editorControl is FpCombo)
			{
				((SuperEditBase)editorControl).DropDown -= new DropDownEventHandler(HandleDropDownClosed);
				((FpCombo)editorControl).CloseUp -= new EventHandler(HandleEditorCloseUp);
				((FpCombo)editorControl).SelectedIndexChanged -= new EventHandler(HandleEditorMouseUp);
				((FpCombo)editorControl).ItemSubmited -= new EventHandler(HandleComboDropDownItemSelected);
				((FpCombo)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (editorControl is FpList)
			{
				((FpList)editorControl).SelectedIndexChanged -= new EventHandler(HandleListEditorLeave);
				((FpList)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (editorControl is BarCodeSettings.BarCodeValueEditor)
			{
				((Control)((BarCodeSettings.BarCodeValueEditor)editorControl).EditBox).LostFocus -= new EventHandler(HandleEditorFocusLeave);
				((BarCodeSettings.BarCodeValueEditor)editorControl).UserError -= new UserErrorEventHandler(OnUserError);
			}
			else if (activeEditor is MultiColumnComboBoxCellType && editorControl is GeneralEditor)
			{
				// A multi-column combo is unhooked only when its sub-editor is an
				// AutoSearchSpread. In that case the sub-editor is also hidden with
				// ShowSubEditor(false) after its handlers are removed.
				if (((GeneralEditor)editorControl).SubEditor is AutoSearchSpread)
				{
					((MultiColumnEditor)editorControl).SubEditorOpening -= new GeneralEditor.SubEditorCancelEventHandler(HandleSubEditorClosing);
					((MultiColumnEditor)editorControl).SubEditorClosed -= new EventHandler(HandleEditorCloseUp);
					((AutoSearchSpread)((MultiColumnEditor)editorControl).SubEditor).SearchMatched -= new EventHandler(HandleEditorMouseUp);
					((MultiColumnEditor)editorControl).ShowSubEditor(false);
				}
			}
			else if (editorControl is ComboBox)
			{
				((ComboBox)editorControl).DropDown -= new EventHandler(HandleSubEditorLeave);
				((ComboBox)editorControl).SelectedIndexChanged -= new EventHandler(HandleEditorMouseUp);
			}
			else if (editorControl is FpSlider)
			{
				((FpSlider)editorControl).ValueChanged -= new EventHandler(HandleEditorChanged);
				((FpSlider)editorControl).Error -= new EventHandler(OnInvalidCellData);
				((FpSlider)editorControl).AfterFocus -= new EventHandler(HandleEditorEvent);
			}
			else if (activeEditor.GetType().Name.StartsWith("Gc"))
			{
				// This fallback catches cell types whose runtime class name starts with "Gc" and
				// only applies overflow bounds, without removing any events.
				ApplyOverflowBounds(editorControl);
			}

			// This check sits outside the chain above, so a control can lose these dropdown
			// handlers in addition to those removed by its branch.
			if (editorControl is IDropDownEventSupport)
			{
				((IDropDownEventSupport)editorControl).DropDownOpened -= new DropDownEventHandler(HandleDropDownClosed);
				((IDropDownEventSupport)editorControl).DropDownClosed -= new EventHandler(HandleEditorCloseUp);
				((IDropDownEventSupport)editorControl).SelectedIndexChanged -= new EventHandler(HandleEditorMouseUp);
			}

			// Every control that passes the initial null check has Validating and Validated
			// removed, whatever branch it took.
			editorControl.Validating -= new CancelEventHandler(HandleEditorValidating);
			editorControl.Validated -= new EventHandler(HandleEditorClosed);

		}

		/// <summary>
		/// Returns null or empty input unchanged. Otherwise it counts every '(' and ')' in the
		/// string, wherever they appear. When there are more opening than closing parentheses, it
		/// appends the shortfall as ')' at the end; an excess of ')' is returned as is.
		/// </summary>
		private string BalanceParentheses(string formula)
		{
			if (formula == null || formula == string.Empty) return formula;

			int openCount = 0;
			int closeCount = 0;
			for (int i = 0; i < formula.Length; i++)
			{
				if (formula[i] == '(')
					openCount += 1;
			}

			for (int i = 0; i < formula.Length; i++)
			{
				if (formula[i] == ')')
					closeCount += 1;
			}

			if (openCount > closeCount)
			{
				StringBuilder sb = new StringBuilder();
				// Appends one ')' per unmatched '('. For example, "SUM((A1" has 2 opening and 0
				// closing parentheses, so two are appended, giving "SUM((A1))".
				for (int i = 0; i < (openCount - closeCount); i++)
				{
					sb.Append(")");
				}

				return formula + sb.ToString();
			}
			return formula;
		}
	}
}
