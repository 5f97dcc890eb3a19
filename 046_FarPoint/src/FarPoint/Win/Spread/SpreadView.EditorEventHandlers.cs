/*
 * Event handlers for the in-cell editor controls, plus a few edit helpers. When an editor closes
 * or loses focus, its value is copied into the formula editor and the matching spread event is
 * raised for the cell at editRow and editColumn. Validating an edited cell runs the sheet's data
 * validations and may show a notification. Depending on the user's answer, it keeps focus in the
 * editor, restyles the editor with the invalid-cell style and adds overlays. The same validation
 * grid is read by PaintConditionalFormats, which draws the overlays for every visible cell.
 * GetEditorCellValue and CommitEditing tie these paths to the active editor state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using TextBox = System.Windows.Forms.TextBox;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a visual view of a sheet.
	/// </summary>
	public partial class SpreadView
    {
        #region Event handling.
        /// <summary>
        /// Copies the editor's final value into the formula editor, then raises ButtonClicked. This
        /// only happens when a formula editor exists and is not disabled. PendingFormulaRanges is
        /// saved before the text changes so RefreshRanges can repaint both the old and the new
        /// referenced ranges.
        /// </summary>
        private void HandleEditorLeave(object sender, EventArgs e) {
			if (formulaEditor != null && !formulaEditorDisabled) {
				FormulaReference[] oldRanges = PendingFormulaRanges;
				// Check boxes and multi-option editors give their value as text only when the edit
				// is not a formula; buttons give nothing, and every other control gives its Text.
				if (editorControl is FpCheckBox) {
					if (!editIsFormula) {
						formulaEditor.SetFormulaText(((FpCheckBox) editorControl).Value.ToString() ?? "", false, true);
					}
				} else if (editorControl is FpMultiOption) {
					if (!editIsFormula) {
						FpMultiOption mo = editorControl as FpMultiOption;
						int mover = mo.Value;
						// The selected index must fall inside the list: with three items, a Value
						// of -1 or 3 writes nothing, and a Value of 2 writes the third item's
						// text.
						if (mo != null && mo.List != null && mover > -1 && mover < mo.List.Count) {
							formulaEditor.SetFormulaText(mo.List[mover]?.ToString() ?? "", false, true);
						}
					}
				} else if (!(editorControl is FpButton)) {
					formulaEditor.SetFormulaText(editorControl.Text, false, true);
				}
				// The ranges are read back after SetFormulaText, so they match the text just
				// written.
				PendingFormulaRanges = formulaEditor.FormulaRanges;
				RefreshRanges(oldRanges);
			}
			// Raised whether or not the formula editor was updated.
			spreadControl.RaiseButtonClicked(this, (Control) sender, editRow, editColumn);
        }

        /// <summary>
        /// Reports a closed drop-down by raising ComboDropDown for the edited cell.
        /// </summary>
        private void HandleDropDownClosed(object sender, DropDownEventArgs e)
        {
            spreadControl.RaiseComboDropDown(this, (Control)sender, editRow, editColumn);
        }

		/// <summary>
		/// Raises ComboDropDown when a sub-editor is closing, and always returns false.
		/// </summary>
		private bool HandleSubEditorClosing(object sender, GeneralEditor.SubEditorCancelEventArgs e) {
			spreadControl.RaiseComboDropDown(this, (Control) sender, editRow, editColumn);
			return false;
		}

		/// <summary>
		/// Raises ComboDropDown when focus leaves a sub-editor.
		/// </summary>
		private void HandleSubEditorLeave(object sender, System.EventArgs e) {
			spreadControl.RaiseComboDropDown(this, (Control) sender, editRow, editColumn);
		}

		/// <summary>
		/// Finds the sub-editor's own control, then reports it through RaiseSubEditorClosed. A
		/// GeneralEditor supplies it directly. Any other IEditorSupport is asked only when it has a
		/// SubEditor; otherwise null is passed.
		/// </summary>
		private void HandleSubEditorEnter(object sender, System.EventArgs e) {
			Control subEditorControl = null;
			if (sender is GeneralEditor) {
				subEditorControl = ((GeneralEditor) sender).SubEditor.GetSubEditorControl();
			} else if (sender is IEditorSupport) {
				ISubEditor subEditor = ((IEditorSupport) sender).SubEditor;
				subEditorControl = subEditor == null ? null : subEditor.GetSubEditorControl();
			}
			spreadControl.RaiseSubEditorClosed(this, (Control) sender, subEditorControl, editRow, editColumn);
		}

		/// <summary>
		/// Uses the same sub-editor lookup as HandleSubEditorEnter, and returns what
		/// RaiseSubEditorOpening returns for the edited cell.
		/// </summary>
		private bool HandleSubEditorValidating(object sender, GeneralEditor.SubEditorCancelEventArgs e){
			Control subEditorControl = null;
			if (sender is GeneralEditor) {
				subEditorControl = ((GeneralEditor) sender).SubEditor.GetSubEditorControl();
			} else if (sender is IEditorSupport) {
				ISubEditor subEditor = ((IEditorSupport) sender).SubEditor;
				subEditorControl = subEditor == null ? null : subEditor.GetSubEditorControl();
			}
			return spreadControl.RaiseSubEditorOpening(this, (Control) sender, subEditorControl, editRow, editColumn);
        }

		/// <summary>
		/// Works on editorControl rather than sender, so it expects the current editor control to
		/// be a RichTextEditor.
		/// </summary>
		private void HandleRichTextEditorEnter(object sender, System.EventArgs e) {
			spreadControl.RaiseSubEditorClosed(this, editorControl, ((RichTextEditor) editorControl).SubEditor.GetSubEditorControl(), editRow, editColumn);
		}

		/// <summary>
		/// Returns the result of RaiseSubEditorOpening for the rich text editor's sub-editor
		/// control. Like the Enter handler, it casts editorControl to RichTextEditor.
		/// </summary>
		private bool HandleRichTextEditorValidating(object sender, RichTextEditor.SubEditorCancelEventArgs e) {
			return spreadControl.RaiseSubEditorOpening(this, editorControl, ((RichTextEditor) editorControl).SubEditor.GetSubEditorControl(), editRow, editColumn);
		}

		/// <summary>
		/// Raises ComboCloseUp for the edited cell when the editor's list closes.
		/// </summary>
		private void HandleEditorCloseUp(object sender, EventArgs e) {
			spreadControl.RaiseComboCloseUp(this, (Control)sender, editRow, editColumn);
		}

		/// <summary>
		/// Because of short-circuit order, StopCellEditing runs only for a ComboBoxCellType whose
		/// StopEditingAfterDropDownItemSelected is set. Editing restarts only if the stop succeeded
		/// and permanent edit mode is on. The restart passes whether a formula may be edited at the
		/// active cell.
		/// </summary>
		private void HandleComboDropDownItemSelected(object sender, EventArgs e) {
			if (activeEditor is ComboBoxCellType && ((ComboBoxCellType) activeEditor).StopEditingAfterDropDownItemSelected && StopCellEditing() && EditModePermanentInternal) {
				StartCellEditing(null, CanEditFormulaAtActiveCell());
			}
		}

		private void HandleEditorMouseUp(object sender, EventArgs e) {
			// When an AutoSearchSpread inside a MultiColumnEditor fires, the editor control, not
			// the inner sender, is reported as the source of the selection change.
			if (sender is AutoSearchSpread && editorControl is MultiColumnEditor) {
				spreadControl.RaiseComboSelChange(this, editorControl, editRow, editColumn);
				return;
			}
			spreadControl.RaiseComboSelChange(this, (Control) sender, editRow, editColumn);
		}

		/// <summary>
		/// Like HandleEditorLeave, but for list editors, and it raises ComboSelChange afterwards.
		/// An FpList gives its Text only when the edit is not a formula; any other control always
		/// gives its Text.
		/// </summary>
		private void HandleListEditorLeave(object sender, EventArgs e) {
            if (formulaEditor != null && !formulaEditorDisabled)
            {
                FormulaReference[] oldRanges = PendingFormulaRanges;
                if (editorControl is FpList)
                {
                    if (!editIsFormula)
                    {
                        formulaEditor.SetFormulaText(editorControl.Text, false, true);
                    }
                }
                else
                {
                    formulaEditor.SetFormulaText(editorControl.Text, false, true);
                }
                PendingFormulaRanges = formulaEditor.FormulaRanges;
                RefreshRanges(oldRanges);
			}
			spreadControl.RaiseComboSelChange(this, (Control) sender, editRow, editColumn);
		}

		/// <summary>
		/// Flushes pending formula-editor edits before the key is handled. It then works out
		/// whether auto-complete may append text for a GeneralEditor, and reports typing in a check
		/// box.
		/// </summary>
		private void HandleEditorKeyPress(object sender, KeyPressEventArgs e) {
            if (formulaEditor != null) {
                formulaEditor.FlushPendingEditsCore();
            }
            if (sender is GeneralEditor)
            {
                TextBox tbox = ((GeneralEditor) editorControl).EditBox;
                // Starts as matched and is cleared only when some longer custom-source entry
                // begins with the text that would exist after this key.
                autoCompleteMatched = true;
                if (tbox.AutoCompleteSource == AutoCompleteSource.CustomSource &&
                    (tbox.AutoCompleteMode == AutoCompleteMode.Append || tbox.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
                    && tbox.AutoCompleteCustomSource.Count > 0) {
                    for (int i = tbox.AutoCompleteCustomSource.Count - 1; i >= 0; i--) {
                        // Only entries at least two characters longer than the current text count.
                        // Example: with text "ap" and key 'p', s is "app". The entry "apple"
                        // (length 5 > 3) matches "app" ignoring case, so autoCompleteMatched
                        // becomes false. The entry "app" itself (length 3) is skipped.
                        if (tbox.AutoCompleteCustomSource[i].Length > tbox.Text.Length + 1) {
                            var s = tbox.Text + e.KeyChar;
                            if (s.Equals(tbox.AutoCompleteCustomSource[i].Substring(0, s.Length), StringComparison.CurrentCultureIgnoreCase)) {
                                autoCompleteMatched = false;
                                break;
                            }
                        }
                    }
                }
			}

            // Any key other than space typed into a check box is an error. EditError is raised
            // only when RaiseErrorWithDefaults returns false.
            if (sender is FpCheckBox && e.KeyChar != ' ' && !spreadControl.RaiseErrorWithDefaults(this, true, EditError.TypedInCheckbox, editRow, editColumn, SpreadResources.ResourceStrings2.GetString("EditError.TypedInCheckBox"), null, false)) {
				spreadControl.RaiseEditError(this, EditError.TypedInCheckbox, editRow, editColumn);
			}
		}

		/// <summary>
		/// Runs data validation for the edited cell when the editor validates. The outcome is
		/// stored in cancelRequested.
		/// </summary>
		private void HandleEditorValidating(object sender, CancelEventArgs e)
        {
            // While the formula editor holds focus, nothing is validated and cancelRequested is
            // left unchanged.
            if (formulaEditor != null && formulaEditor.ContainsFocus) {
				return;
			}

            // Reset to true here; only a Cancel answer in ValidateEditorCell turns it off.
            isFocusable = true;
            SheetView sheet = GetSheetView();
            bool flag = false;
            // Validation runs only if nothing has cancelled already, an editor is active, and the
            // sheet has at least one validation.
            if (!e.Cancel && editorControl != null && activeEditor != null && sheet.ValidationsInternal != null && sheet.ValidationsInternal.Count != 0) {
                ValidateActionContext context;
                ValidateEditorCell(sheet, GrapeCity.Spreadsheet.Win.DataValidationEnum.Worksheet, e, ref flag, out context);
                // A change to the cell's validation state, or an edit accepted without an error
                // notification, clears the undo history.
                if (flag) {
                    UndoManager.ClearHistory();
                }
            }

			cancelRequested = e.Cancel;
		}

        /// <summary>
        /// Validates the editor's value against the cell's rules, shows any notification, and
        /// decides whether focus stays in the editor. The choice is passed back through
        /// context.KeepFocus and e.Cancel. changed reports a new validation-grid entry, an edit
        /// accepted without an error notification, or, for target All, a cell marked as changed.
        /// </summary>
        private void ValidateEditorCell(SheetView sheet, GrapeCity.Spreadsheet.Win.DataValidationEnum target, CancelEventArgs e, ref bool changed, out ValidateActionContext context)
        {
            context = null;
            try
            {
                ErrorStyledValidateAction errorAction;
                DialogResult result;
                // Despite their names, viewRow and viewColumn hold model indices; the validation
                // grid is keyed by model position.
                var viewRow = sheet.GetModelRowFromViewRow(editRow);
                var viewColumn = sheet.GetModelColumnFromViewColumn(editColumn);
                // The grid entry is taken before and after ValidateCell and compared by reference.
                // A different object means the cell's validation state changed.
                var old = sheet.ValidationsInternal.validationGrid != null ? sheet.ValidationsInternal.validationGrid[viewRow, viewColumn] : null;
                // The stored sheet value is the old value; the converted editor value is the
                // candidate.
                bool b = sheet.ValidationsInternal.ValidateCell(viewRow, viewColumn, true, ValidateReasons.CellValidating, sheet.GetValue(editRow, editColumn), ConvertEditValue(GetEditorCellValue(activeEditor, editorControl, editRow, editColumn)), out context, target);
                var current = sheet.ValidationsInternal.validationGrid != null ? sheet.ValidationsInternal.validationGrid[viewRow, viewColumn] : null;
                if (old != current)
                {
                    changed = true;
                }
                // Notifications are anchored at the bottom centre of the cell. Example: a
                // rectangle at x 100, width 80, y 40, height 20 gives the point (140, 60).
                var rect = GetCellRectangle(GetActiveRowViewportIndex(), GetActiveColumnViewportIndex(), editRow, editColumn);
                if (context.pendingActions != null && context.pendingActions.Count > 0)
                {
                    // keepEditing is true only while notifications are shown, so editor code
                    // running during the dialog can see that editing must go on.
                    keepEditing = true;
                    sheet.ValidationsInternal.ShowNotificationsCore(context.pendingActions, Owner, new Point(rect.Right - rect.Width / 2, rect.Bottom), out errorAction, out result);
                    // Overrides any earlier value: changed is true only when no notification
                    // returned an error action.
                    changed = errorAction == null;
                    keepEditing = false;
                    // The dialog may have ended editing. In that case the method returns early and
                    // e.Cancel is not set.
                    if (activeEditor == null)
                    {
                        return;
                    }
                    if (errorAction != null)
                    {
                        GrapeCity.Spreadsheet.DataValidationErrorStyle errorStyle = errorAction.errorStyle;
                        if (errorStyle == GrapeCity.Spreadsheet.DataValidationErrorStyle.Stop)
                        {
                            // Stop style: Retry keeps focus in the editor; Cancel gives up focus,
                            // sets useConditions, and marks the view as not focusable.
                            if (result == DialogResult.Retry)
                            {
                                context.focusRetained = true;
                                if (editorControl != null)
                                {
                                    editorControl.Focus();
                                }
                            }
                            else if (result == DialogResult.Cancel)
                            {
                                context.focusRetained = false;
                                context.useConditions = true;
                                isFocusable = false;
                            }
                        }
                        else if (errorStyle == GrapeCity.Spreadsheet.DataValidationErrorStyle.Warning || errorStyle == GrapeCity.Spreadsheet.DataValidationErrorStyle.Information)
                        {
                            // Warning and Information styles: Yes accepts the value and releases
                            // focus, No keeps focus, and Cancel acts like Cancel under Stop.
                            if (result == DialogResult.Yes)
                            {
                                context.focusRetained = false;
                            }
                            else if (result == DialogResult.No)
                            {
                                context.focusRetained = true;
                                if (editorControl != null)
                                {
                                    editorControl.Focus();
                                }
                            }
                            else if (result == DialogResult.Cancel)
                            {
                                context.focusRetained = false;
                                context.useConditions = true;
                                isFocusable = false;
                            }
                        }
                    }
                }

                // When focus stays in the editor and the target is not All, the editor is restyled
                // to show the invalid state, and icon or data-bar overlays are attached.
                if (context.KeepFocus && target != GrapeCity.Spreadsheet.Win.DataValidationEnum.All)
                {
                    Appearance appearance = new Appearance();
                    StyleInfo styleInfo = sheet.GetStyleInfo(editRow, editColumn);
                    object editValue = GetEditorCellValue(activeEditor, editorControl, editRow, editColumn);
                    AppearanceStyleInfo invalidStyle = null;
                    SparseMatrix matrix = sheet.ValidationsInternal?.validationGrid;
                    bool hasStyle = false;
                    bool hasIcon = false;
                    bool hasDataBar = false;
                    List<IValidateActionHost> overlays = null;
                    if (matrix != null && matrix.ElementCount > 0)
                    {
                        overlays = new List<IValidateActionHost>();
                        List<ValidateActionState> actions = matrix[viewRow, viewColumn] as List<ValidateActionState>;
                        if (actions != null && actions.Count > 0)
                        {
                            int count = actions.Count;
                            // The actions are scanned from last to first, so the last entry of
                            // each kind wins. Format22 supplies the invalid-cell style, while
                            // Format0 and Format1 go into overlays. The scan stops once all three
                            // kinds are found.
                            for (int k = count - 1; k >= 0; k--)
                            {
                                ValidateActionState state = actions[k];
                                if (!hasStyle && state.Kind == Format2.Format22)
                                {
                                    invalidStyle = ((IInvalidCellStyleProvider)state.Action).InvalidCellStyle;
                                    hasStyle = true;
                                }
                                else if (!hasIcon && state.Kind == Format2.Format0)
                                {
                                    overlays.Add(state);
                                    hasIcon = true;
                                }
                                else if (!hasDataBar && state.Kind == Format2.Format1)
                                {
                                    overlays.Add(state);
                                    hasDataBar = true;
                                }
                                if (hasStyle && hasIcon && hasDataBar)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (invalidStyle != null)
                    {
                        // The invalid style is resolved against the current editor value and
                        // merged into the cell's style before the appearance is built, so the
                        // appearance already reflects it.
                        styleInfo.CopySetProperties(invalidStyle.GetActualStyle(new DynamicStyleInfoContext(Owner, editValue)));
                    }
                    styleInfo.GetAppearance(appearance);
                    if (invalidStyle != null)
                    {
                        // The new appearance reaches the editor in one of three ways. A
                        // UniversalCellType pushes a style format to its host. An
                        // IEditorControlFormat editor restyles its existing control. Any other
                        // editor gets a fresh control, and the edit value is reloaded into it.
                        UniversalCellType universal = activeEditor as UniversalCellType;
                        if (universal != null)
                        {
                            IEditorHost host = editorControl as IEditorHost;
                            if (host != null)
                            {
                                GrapeCity.Spreadsheet.StyleFormat format = sheet.Worksheet.WorkbookImpl.ToStyleFormat(styleInfo);
                                host.ApplyStyleFormat(ref format);
                            }
                        }
                        else if (activeEditor is IEditorControlFormat)
                        {
                            ((IEditorControlFormat)activeEditor).SetStyleFormat(editorControl, appearance, ScaleDimensionX);
                        }
                        else
                        {
                            if (activeEditor is IReuseEditorControl)
                            {
                                editorControl = ((IReuseEditorControl)activeEditor).GetEditorControl(spreadControl, appearance, ScaleDimensionX);
                            }
                            else
                            {
                                editorControl = activeEditor.GetEditorControl(appearance, ScaleDimensionX);
                            }
                            // A new control does not carry the typed value, so it is set again:
                            // through the host if the control is one, otherwise through the cell
                            // type.
                            IEditorHost host = editorControl as IEditorHost;
                            if (host != null)
                            {
                                host.SetValue(editValue);
                            }
                            else
                            {
                                activeEditor.SetEditorValue(editValue);
                            }
                        }
                    }
                    // Overlays are added only for kinds actually found, and only when the grid had
                    // entries.
                    if (hasIcon || hasDataBar)
                    {
                        AddOverlayControls(sheet, editRow, editColumn, appearance, overlays);
                    }
                }

                // For target All, an accepted value still counts as a change when the sheet marks
                // the cell as changed.
                if (b && target == GrapeCity.Spreadsheet.Win.DataValidationEnum.All && sheet.ValidationsInternal.IsCellChanged(editRow, editColumn))
                {
                    changed = true;
                }

                // Runs last, so it reflects every focus decision made above. Any exception on the
                // way is caught and dropped, leaving e.Cancel as it was.
                if (e != null)
                {
                    e.Cancel = context.KeepFocus;
                }
            }
            catch
            {
            }
        }

        private void HandleEditorClosed(object sender, EventArgs e) {
		}

		/// <summary>
		/// Follows ActiveControl through nested container controls down to the innermost one. If a
		/// container has no active control, null is returned.
		/// </summary>
		private Control GetDeepActiveControl(Control cntrl) {
			if (cntrl is IContainerControl) {
				return GetDeepActiveControl(((IContainerControl)cntrl).ActiveControl);
			}
			return cntrl;
		}

		/// <summary>
		/// Returns the active cell's rectangle in view coordinates. If sheetView is not the sheet
		/// this view shows, or the cell has no segment in the active panes, it returns
		/// Rectangle.Empty.
		/// </summary>
		internal Rectangle GetActiveCellBounds(SheetView sheetView) {
			if (sheetView != GetSheetView()) {
				return Rectangle.Empty;
			}

			int curRowIndex = GetActiveRowPaneIndex();
			int curColumnIndex = GetActiveColumnPaneIndex();

			RowSegmentList rows = GetRowPane(curRowIndex, true);
			BandRange curRow = rows.GetSegment(sheetView.ActiveRowIndex);

			ColumnSegmentList columns = GetColumnPane(curColumnIndex, true);
			ColumnSegment curCol = columns.GetSegment(sheetView.ActiveColumnIndex);

			GridLayout2 panel = GetViewportLayout(true);
			// When the active pane index equals the column count and frozen trailing columns do
			// not stick to the edge, the cell is looked up in the previous pane. The pane index
			// moves back only if it is found there.
			if (curCol == null && curColumnIndex == panel.ColumnCount && sheetView.FrozenTrailingColumnCount > 0 && !sheetView.IsTrailingColumnStickToEdge()) {
				curCol = GetColumnPaneSegment(curColumnIndex - 1, sheetView.ActiveColumnIndex);
				if (curCol != null) {
					curColumnIndex--;
				}
			}
			// The same fallback as for columns, applied to frozen trailing rows.
			if (curRow == null && curRowIndex == panel.RowCount && sheetView.FrozenTrailingRowCount > 0 && !sheetView.IsTrailingRowStickToEdge()) {
				curRow = GetRowPaneSegment(curRowIndex - 1, sheetView.ActiveRowIndex);
				if (curRow != null) {
					curRowIndex--;
				}
			}

			// A merged span takes priority, so the rectangle covers the whole span rather than one
			// cell.
			CellSpanInfo cell = GetSpanCache(curRowIndex, curColumnIndex, true).GetSpan(sheetView.ActiveRowIndex, sheetView.ActiveColumnIndex);
			Rectangle activeCellRect;
            if (cell != null) {
				activeCellRect =
					new Rectangle(cell.ViewColumn, cell.ViewRow, cell.ViewColumnCount, cell.ViewRowCount);
			} else if (curRow != null && curCol != null) {
				// The column width and the row segment's Count give the size of a single cell.
				activeCellRect = new Rectangle(curCol.Start, curRow.Start, curCol.Width, curRow.Count);
			} else
			{
				return Rectangle.Empty;
			}

			return activeCellRect;
		}

		/// <summary>
		/// Draws the Format1 and Format0 validation overlays for every visible cell in the given
		/// row and column segments. It skips hidden rows and columns that have zero height or
		/// width.
		/// </summary>
		private void PaintConditionalFormats(SheetView sheet, System.Drawing.Graphics gr, RowSegmentList rows, ColumnSegmentList cols, CellLayout segment, float zoomFactor) {
			if (rows == null || rows.Count == 0 || cols == null || cols.Count == 0) {
				return;
			}	
		
			int rowCount = rows.Count;
			int colCount = cols.Count;
            for(int i=0; i < rowCount; i++)
            {
                BandRange rowModel = rows[i];
                if (rowModel.Count == 0)
                {
                    continue;
                }

                int row = rowModel.Origin;
                for(int j=0; j < colCount; j++)
                {
                    ColumnSegment colModel = cols[j];
                    int width = colModel.Width;
                    if (width == 0)
                    {
                        continue;
                    }

                    // Reset for each column, because a span found for the previous column
                    // overwrites row.
                    row = rowModel.Origin;
                    int height = rowModel.Count;
                    int top = rowModel.Start;
                    int column = colModel.Index;
                    int left = colModel.Start;

                    // check overlapping region
                    CellSpanInfo segcell = segment.GetSpan(rowModel.Origin, colModel.Index);
                    // For a merged region, the span's position and size replace the single cell's
                    // bounds.
                    if (segcell != null) {
                        row = segcell.Column;
                        column = segcell.Row;
                        left = segcell.ViewColumn;
                        top = segcell.ViewRow;
                        width = segcell.ViewColumnCount;
                        height = segcell.ViewRowCount;
                    }
                
                    // If the sheet has no validation entries, no style is resolved and nothing is
                    // drawn.
                    SparseMatrix list = sheet.ValidationsInternal?.validationGrid;
                    if (list != null && list.ElementCount > 0) {
                        Appearance cll = new Appearance();
                        GrapeCity.Spreadsheet.CfExecutedResult par;
                        // Only a WorksheetStyleModel can give the full render style; other style
                        // models use the plain style format of the cell.
                        if (!(sheet.StyleModel is WorksheetStyleModel))
                        {
                            par = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                            par.Format = sheet.GetStyleFormat(row, column, false);
                        }
                        else
                        {
                            sheet.GetRenderStyleForCell(row, column, out par);
                        }
                        CellPainter.ApplyAppearance(ref par.Format, Owner.Workbook, ref cll, true);

                        // Padding is scaled and rounded to the nearest pixel. Example: a left
                        // padding of 3 at scale 1.25 gives 3.75 + 0.5, cast to 4, so left moves 4
                        // pixels and width shrinks by the rounded sum of left and right padding.
                        left += (int)(cll.CellPadding.Left * sheet.ScaleDimensionX + 0.5);
                        top += (int)(cll.CellPadding.Top * sheet.ScaleDimensionX + 0.5);
                        width -= (int)((cll.CellPadding.Left + cll.CellPadding.Right) * sheet.ScaleDimensionX + 0.5);
                        height -= (int)((cll.CellPadding.Top + cll.CellPadding.Bottom) * sheet.ScaleDimensionX + 0.5);
                        List<ValidateActionState> col = list[sheet.GetModelRowFromViewRow(row), sheet.GetModelColumnFromViewColumn(column)] as List<ValidateActionState>;
                        if (col != null && col.Count > 0)
                        {
                            bool hasIcon = false;
                            bool hasDV = false;
                            int count1 = col.Count;
                            // Entries are drawn from last to first. Each Format1 or Format0 entry
                            // met is rendered, and the loop ends once at least one of each kind
                            // has been drawn.
                            for (int k = count1 - 1; k >= 0; k--)
                            {
                                ValidateActionState cf = col[k];
                                if (cf.Kind == Format2.Format1)
                                {
                                    IValidateActionHost bar = cf;
                                    bar.Renderer.Render(gr, bar.Renderer.GetRenderBounds(new Rectangle(left, top, width, height), zoomFactor, bar.ActionContext), zoomFactor, bar.ActionContext);
                                    hasDV = true;
                                }
                                else if (cf.Kind == Format2.Format0)
                                {
                                    IValidateActionHost icons = cf;
                                    icons.Renderer.Render(gr, icons.Renderer.GetRenderBounds(new Rectangle(left, top, width, height), zoomFactor, icons.ActionContext), zoomFactor, icons.ActionContext);
                                    hasIcon = true;
                                }
                                if (hasIcon && hasDV)
                                {
                                    break;
                                }
                            }
                        }
                    }
				}
			}
		}

        /// <summary>
        /// Reads the editor's current value. An IEditorHost control gives a calc-engine value,
        /// which is unwrapped to its plain .NET value by type; an unknown type gives null. Any
        /// other control falls back to the cell type's GetEditorValue.
        /// </summary>
        private object GetEditorCellValue(IEditor editor, Control editorControl, int row, int column)
        {
            IEditorHost editing = editorControl as IEditorHost;
            if (editing != null)
            {
                GrapeCity.CalcEngine.CellValue value = editing.CurrentValue;
                switch (value.Type2)
                {
                    case GrapeCity.CalcEngine.ValueType.Number:
                        return value.Number;
                    case GrapeCity.CalcEngine.ValueType.Logical:
                        return value.Logical;
                    case GrapeCity.CalcEngine.ValueType.Error:
                        return value.Error;
                    case GrapeCity.CalcEngine.ValueType.Text:
                        return value.Text;
                    case GrapeCity.CalcEngine.ValueType.DateTime:
                        return value.DateTime;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        return value.TimeSpan;
                    case GrapeCity.CalcEngine.ValueType.Object:
                        return value.Object;
                    default:
                        return null;
                }
            }
            return editor.GetEditorValue();
        }
        #endregion

        /// <summary>
        /// Commits the edit with no direction. If that left edit mode, it scrolls so the active
        /// cell is visible at the nearest position.
        /// </summary>
        internal void ApplyEditResult(global::Layout action)
        {
            CommitEditing(action, GrapeCity.Spreadsheet.Direction.None);
            if (!EditMode)
            {
                ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
        }

        /// <summary>
        /// Ends text editing inside a shape on the active sheet, passing true to EndTextEdit. It
        /// does this only when the current shape editing is of the ShapeText type.
        /// </summary>
        private void CancelShapeEditing()
        {
            var drawing = ((GrapeCity.Spreadsheet.Worksheet)spreadControl.ActiveSheet.Worksheet).Drawing;
            if (drawing.ShapeEditingData?.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.ShapeText)
            {
                spreadControl.AnnotationHandler.EndTextEdit(spreadControl.ActiveView, true);
            }
        }

        /// <summary>
        /// Stop editing in cell mode.
        /// </summary>
        /// <returns><c>true</c>cell mode is closed. <c>false</c>cell mode is still opend.</returns>
        public bool StopCellEditing() {
			// Commits with Layout0 and no direction; the return value comes straight from
			// CommitEditing.
			return CommitEditing(global::Layout.Layout0, GrapeCity.Spreadsheet.Direction.None);
		}
    }
}
