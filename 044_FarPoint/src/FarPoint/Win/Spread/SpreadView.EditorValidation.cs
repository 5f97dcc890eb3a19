/*
 * Turns events from the active cell's editor controls into notifications on the owning spread
 * control, each tagged with the active row and column, and runs data validation when the editor is
 * validated. ApplyValidationResult snapshots the cell's entry in the validation results matrix,
 * checks the editor's value, shows a message box for pending failures, and decides from the error
 * style and button pressed whether focus stays in the editor. It may then restyle or rebuild the
 * editor control and show indicators. PaintConditionalFormats draws icons from that same results
 * matrix, so both paths share sheet.ValidationsInternal.Results. Other helpers locate the active
 * cell's rectangle, read the editor's typed value and commit edits through CommitEdit.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.Model;
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using FarPoint.Win.Spread.CellType;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;

    public partial class SpreadView
    {
        /// <summary>
        /// Raises the combo drop-down notification with the sender as the control, ignores the
        /// event args and always returns false.
        /// </summary>
        private bool OnEditorValidating(object sender, GeneralEditor.SubEditorCancelEventArgs e)
        {
            spreadControl.RaiseComboDropDown(this, (Control)sender, ActiveRow, ActiveColumn);
            return false;
        }


        /// <summary>
        /// Raises the same combo drop-down notification as OnEditorValidating; a sender that is not
        /// a Control throws InvalidCastException at the cast.
        /// </summary>
        private void OnEditorLeave(object sender, EventArgs e)
        {
            spreadControl.RaiseComboDropDown(this, (Control)sender, ActiveRow, ActiveColumn);
        }

        /// <summary>
        /// Finds the inner sub-editor control and reports it together with the outer editor through
        /// RaiseSubEditorClosed.
        /// </summary>
        private void OnEditorEnter(object sender, EventArgs e)
        {
            Control control = null;

            // GeneralEditor is tested before IEditorSupport, and its SubEditor is dereferenced
            // directly; on the IEditorSupport path a null SubEditor yields a null control instead.
            if (sender is GeneralEditor)
            {
                control = ((GeneralEditor)sender).SubEditor.GetSubEditorControl();
            }
            else if (sender is IEditorSupport)
            {
                ISubEditor subEditor = ((IEditorSupport)sender).SubEditor;
                control = subEditor == null ? null : subEditor.GetSubEditorControl();
            }
            // If the sender is neither type, control stays null and only the outer control is
            // reported.
            spreadControl.RaiseSubEditorClosed(this, (Control)sender, control, ActiveRow, ActiveColumn);
        }

        /// <summary>
        /// Uses the same sub-editor lookup as OnEditorEnter, but hands back to the caller whatever
        /// RaiseSubEditorOpening returns.
        /// </summary>
        private bool OnSubEditorValidating(object sender, GeneralEditor.SubEditorCancelEventArgs e)
        {
            Control control = null;

            if (sender is GeneralEditor)
            {
                control = ((GeneralEditor)sender).SubEditor.GetSubEditorControl();
            }
            else if (sender is IEditorSupport)
            {
                ISubEditor subEditor = ((IEditorSupport)sender).SubEditor;
                control = subEditor == null ? null : subEditor.GetSubEditorControl();
            }
            return spreadControl.RaiseSubEditorOpening(this, (Control)sender, control, ActiveRow, ActiveColumn);
        }


        /// <summary>
        /// Reads the editorControl field rather than the sender, so the cast throws unless the
        /// current editor control is a RichTextEditor.
        /// </summary>
        private void OnRichTextEnter(object sender, EventArgs e)
        {
            spreadControl.RaiseSubEditorClosed(this, editorControl, ((RichTextEditor)editorControl).SubEditor.GetSubEditorControl(), ActiveRow, ActiveColumn);
        }


        /// <summary>
        /// Like OnRichTextEnter, this works on the editorControl field and returns the result of
        /// RaiseSubEditorOpening unchanged.
        /// </summary>
        private bool OnRichTextValidating(object sender, RichTextEditor.SubEditorCancelEventArgs e)
        {
            return spreadControl.RaiseSubEditorOpening(this, editorControl, ((RichTextEditor)editorControl).SubEditor.GetSubEditorControl(), ActiveRow, ActiveColumn);
        }

        private void OnEditorDeactivate(object sender, EventArgs e)
        {
            spreadControl.RaiseComboCloseUp(this, (Control)sender, ActiveRow, ActiveColumn);
        }

        /// <summary>
        /// Only a ComboBoxCellType with StopEditingAfterDropDownItemSelected set ends editing.
        /// Short-circuit evaluation means StopCellEditing runs only when both earlier tests hold.
        /// </summary>
        private void OnDropDownItemSelected(object sender, EventArgs e)
        {
            if (activeEditor is ComboBoxCellType && ((ComboBoxCellType)activeEditor).StopEditingAfterDropDownItemSelected && StopCellEditing())
            {
                // After a successful commit, editing restarts on the active cell when edit
                // overflow is allowed, carrying over the formula-editing state from
                // IsFormulaEditing3.
                if (EffectiveAllowEditOverflow)
                {
                    StartCellEditing(null, IsFormulaEditing3());
                }
            }
        }


        /// <summary>
        /// When a ListSubEditor fires while the editor control is a MultiColumnEditor, the
        /// selection change is reported against the MultiColumnEditor rather than the inner list;
        /// otherwise it is reported against the sender.
        /// </summary>
        private void OnEditorFocusChanged(object sender, EventArgs e)
        {
            if (sender is ListSubEditor && editorControl is MultiColumnEditor)
            {
                spreadControl.RaiseComboSelChange(this, editorControl, ActiveRow, ActiveColumn);
            }
            else
            {
                spreadControl.RaiseComboSelChange(this, (Control)sender, ActiveRow, ActiveColumn);
            }
        }

        /// <summary>
        /// Copies the editor's text into the formula text box unless formula editing is active,
        /// then refreshes the highlighted reference ranges. The selection-change notification is
        /// raised in every case.
        /// </summary>
        private void OnEditorClosing(object sender, EventArgs e)
        {
            if (formulaTextBox != null && !this.IsFormulaEditing2)
            {
                // Captured before the text is copied so RefreshRanges can compare the old
                // references with the new ones taken from the formula text box.
                FormulaReference[] previousReferences = this.FormulaReferences;

                // For an FpList the copy is skipped while SkipListSync is set, and other editors
                // always copy; the references are updated in both cases.
                if (editorControl is FpList)
                {
                    if (!SkipListSync)
                    {
                        formulaTextBox.SetTextInternal(editorControl.Text, false, true);
                    }
                }
                else
                {
                    formulaTextBox.SetTextInternal(editorControl.Text, false, true);
                }

                this.FormulaReferences = formulaTextBox.ReferenceTokenArray;
                RefreshRanges(previousReferences);
            }

            spreadControl.RaiseComboSelChange(this, (Control)sender, ActiveRow, ActiveColumn);
        }

        /// <summary>
        /// Leaves formula reference mode on any key press, then decides whether autocomplete is
        /// suppressed and reports typing into a checkbox.
        /// </summary>
        private void OnEditorKeyPress(object sender, KeyPressEventArgs e)
        {
            if (formulaTextBox != null)
            {
                formulaTextBox.ExitReferenceMode();
            }

            if (sender is GeneralEditor)
            {
                // The type test is on sender, but the text box is read from the editorControl
                // field, so this cast throws if editorControl is not a GeneralEditor.
                TextBox editControl = ((GeneralEditor)editorControl).EditorTextBox;
                // Suppression starts out on and is cleared only when a custom-source entry would
                // extend the text typed so far, in Append or SuggestAppend mode.
                AutoCompleteSuppressed = true;

                if (editControl.AutoCompleteSource == AutoCompleteSource.CustomSource)
                {
                    if (editControl.AutoCompleteMode == AutoCompleteMode.Append || editControl.AutoCompleteMode == AutoCompleteMode.SuggestAppend)
                    {
                        if (editControl.AutoCompleteCustomSource.Count > 0)
                        {
                            // Walks the entries from last to first and stops at the first match.
                            // Example: text "ap" plus key 'p' gives "app"; the entry "Apple" has
                            // length 5, which is greater than 3, and its prefix "App" matches
                            // ignoring case, so suppression is cleared. The entry "app" has length
                            // 3, which is not greater than 3, so it is skipped.
                            for (int i = editControl.AutoCompleteCustomSource.Count - 1; i >= 0; i--)
                            {
                                // The strict length test keeps Substring(0, acText.Length) in
                                // range and counts only entries that still have characters left to
                                // append.
                                if (editControl.AutoCompleteCustomSource[i].Length > editControl.Text.Length + 1)
                                {
                                    String acText = (editControl.Text + e.KeyChar.ToString());

                                    if
                                        (acText.Equals(editControl.AutoCompleteCustomSource[i].Substring(0, acText.Length), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        AutoCompleteSuppressed = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (sender is FpCheckBox)
            {
                // FireEditError runs only when the key is not a space and RaiseEditError returns
                // false.
                if (e.KeyChar != ' ' && !spreadControl.RaiseEditError(this, true, EditError.TypedInCheckbox, ActiveRow, ActiveColumn, ResourceHolder.Resources.GetString("EditError.TypedInCheckBox"), null, false))
                {
                    spreadControl.FireEditError(this, EditError.TypedInCheckbox, ActiveRow, ActiveColumn);
                }
            }
        }

        private void OnEditorCellValidating(object sender, CancelEventArgs e)
        {
            // While the formula text box holds focus, the method returns at once, leaving e.Cancel
            // and IsCancelled untouched.
            if (formulaTextBox != null && formulaTextBox.ContainsFocus)
            {
                return;
            }
            // Set before validation; ApplyValidationResult clears it again when the user cancels
            // the message box.
            this.IsCellSelectionStarted = true;

            SheetView sheet = GetSheetView();

            bool valueChanged = false;
            // Validation runs only when the event is not already cancelled, an editor and its
            // control exist, and the sheet has at least one validation rule.
            if (!e.Cancel && editorControl != null && activeEditor != null && sheet.ValidationsInternal != null && sheet.ValidationsInternal.Count > 0)
            {
                FarPoint.Win.Spread.ValidateActionContext context;
                ApplyValidationResult(sheet, DataValidationEnum.Unknown, e, ref valueChanged, out context);
                // A changed result entry, or a message box closed without a listener result,
                // clears the undo history.
                if (valueChanged)
                {
                    UndoManager.ClearHistory();
                }
            }
            // Read after validation, so IsCancelled reflects the e.Cancel value that
            // ApplyValidationResult derived from context.KeepFocus.
            this.IsCancelled = e.Cancel;
        }

        /// <summary>
        /// Checks the editor's value at the active cell, reports failures, sets whether focus is
        /// kept, and may restyle the editor and show indicators. valueChanged is first set by
        /// comparing result entries and can be overwritten by the message box outcome.
        /// </summary>
        private void ApplyValidationResult(SheetView sheet, DataValidationEnum flags, CancelEventArgs e, ref bool valueChanged, out FarPoint.Win.Spread.ValidateActionContext context)
        {
            context = null;
            try
            {
                // Model indexes are used only for Results lookups; GetValue, the cell rectangle
                // and the style lookups use the view indexes.
                int row = sheet.GetModelRowFromViewRow(ActiveRow);
                int col = sheet.GetModelColumnFromViewColumn(ActiveColumn);
                object oldValue = sheet.ValidationsInternal.Results != null ? sheet.ValidationsInternal.Results[row, col] : null;
                // Validation is given the stored cell value and the editor's current value,
                // resolved the same way a commit would resolve it, so rules see what would be
                // written. Row and column are mapped to model indexes for the check, and Results
                // is read with the same model indexes.
                bool passed = sheet.ValidationsInternal.ValidateValue(row, col, true, ValidateReasons.CellValidating, sheet.GetValue(ActiveRow, ActiveColumn), ResolveEditValue(GetEditorCellValue(activeEditor, editorControl, ActiveRow, ActiveColumn)), out context, flags);
                object newValue = sheet.ValidationsInternal.Results != null ? sheet.ValidationsInternal.Results[row, col] : null;
                // This is a reference comparison: a new results object for the cell, or one
                // appearing or disappearing, counts as a change even if its contents are equal.
                if (oldValue != newValue)
                {
                    valueChanged = true;
                }

                // The message box is anchored at the horizontal center of the cell's bottom edge.
                // Example: Right 180 and Width 80 give x = 180 - 40 = 140, with y at Bottom.
                Rectangle rect = GetCellRectangle(GetActiveRowViewportIndex(), GetActiveColumnViewportIndex(), ActiveRow, ActiveColumn);
                if (context.pending != null && context.pending.Count > 0)
                {
                    // The flag is true only for the duration of the ShowMessageBox call.
                    this.IsShowingValidationError = true;
                    sheet.ValidationsInternal.ShowMessageBox(context.pending, Owner, new Point(rect.Right - (rect.Width / 2), rect.Bottom), out var listenerResult, out var messageBoxResult);
                    // Overrides the earlier comparison: true when no listener result came back,
                    // and false otherwise.
                    valueChanged = listenerResult == null;
                    this.IsShowingValidationError = false;
                    // Showing the dialog can end editing; if activeEditor was cleared meanwhile,
                    // the method returns without setting e.Cancel.
                    if (activeEditor == null)
                    {
                        return;
                    }

                    if (listenerResult != null)
                    {
                        switch (listenerResult.ErrorStyle)
                        {
                            // With the Stop style, Retry keeps focus and refocuses the editor.
                            // Cancel releases focus, sets matchAll and clears
                            // IsCellSelectionStarted. Any other button leaves the context as
                            // ShowMessageBox returned it.
                            case DataValidationErrorStyle.Stop:
                                if (messageBoxResult == System.Windows.Forms.DialogResult.Retry)
                                {
                                    context.keepFocusFlag = true;
                                    if (editorControl != null)
                                    {
                                        editorControl.Focus();
                                    }
                                }
                                else if (messageBoxResult == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    context.keepFocusFlag = false;
                                    context.matchAll = true;
                                    this.IsCellSelectionStarted = false;
                                }
                                break;
                            // With the Information and Warning styles, Yes releases focus and No
                            // returns to the editor. Cancel behaves as it does with the Stop
                            // style.
                            case DataValidationErrorStyle.Information:
                            case DataValidationErrorStyle.Warning:
                                if (messageBoxResult == System.Windows.Forms.DialogResult.Yes)
                                {
                                    context.keepFocusFlag = false;
                                }
                                else if (messageBoxResult == System.Windows.Forms.DialogResult.No)
                                {
                                    context.keepFocusFlag = true;
                                    if (editorControl != null)
                                    {
                                        editorControl.Focus();
                                    }
                                }
                                else if (messageBoxResult == System.Windows.Forms.DialogResult.Cancel)
                                {
                                    context.keepFocusFlag = false;
                                    context.matchAll = true;
                                    this.IsCellSelectionStarted = false;
                                }
                                break;
                        }
                    }
                }

                // Restyling happens only when focus is kept and the caller passed non-default
                // flags.
                if (context.KeepFocus && flags != default(DataValidationEnum))
                {
                    Appearance appearance = new Appearance();
                    StyleInfo styleInfo = new StyleInfo();
                    styleInfo = sheet.GetStyleInfo(ActiveRow, ActiveColumn);

                    // The raw editor value, not the resolved one, feeds the dynamic style context
                    // and is reloaded into a rebuilt editor.
                    object value = GetEditorCellValue(activeEditor, editorControl, ActiveRow, ActiveColumn);
                    AppearanceStyleInfo appearanceStyleInfo = null;

                    SparseMatrix dataValidationInfoSet = sheet.ValidationsInternal?.Results;
                    bool hasInvalidDataValidation = false;
                    bool hasError = false;
                    bool hasWarning = false;
                    List<CellDecoration> oIcons = null;
                    // Scans the cell's result list from last to first, taking the first entry of
                    // each kind: Flexible supplies the invalid-cell style, Auto is an error icon
                    // and Fixed is a warning icon. Example: [Auto a, Fixed b, Auto c] yields error
                    // c, then warning b, and a is skipped, so oIcons is [c, b].
                    if ((dataValidationInfoSet != null) && (dataValidationInfoSet.ElementCount > 0))
                    {
                        // The list is allocated whenever the matrix holds any element, even if
                        // this cell has no entry.
                        oIcons = new List<CellDecoration>();
                        List<ConditionalAction> invalidValidations = dataValidationInfoSet[row, col] as List<ConditionalAction>;
                        if ((invalidValidations != null) && (invalidValidations.Count > 0))
                        {
                            int count = invalidValidations.Count;
                            for (int i = count - 1; i >= 0; i--)
                            {
                                ConditionalAction invalidValidation = invalidValidations[i];
                                if (!hasInvalidDataValidation && (invalidValidation.Kind == LayoutMode.Flexible))
                                {
                                    // The Source of a Flexible entry is cast to
                                    // IInvalidStyleSource; any other source type throws here.
                                    appearanceStyleInfo = ((IInvalidStyleSource)invalidValidation.Source).InvalidCellStyle;
                                    hasInvalidDataValidation = true;
                                }
                                else if (!hasError && invalidValidation.Kind == LayoutMode.Auto)
                                {
                                    oIcons.Add(invalidValidation);
                                    hasError = true;
                                }
                                else if (!hasWarning && invalidValidation.Kind == LayoutMode.Fixed)
                                {
                                    oIcons.Add(invalidValidation);
                                    hasWarning = true;
                                }
                                if (hasInvalidDataValidation && hasError && hasWarning)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (appearanceStyleInfo != null)
                    {
                        // The invalid style is evaluated with the editor's value and layered onto
                        // the cell style before the appearance is read from it.
                        styleInfo.SetSuspendCopy(appearanceStyleInfo.GetActualStyle(new DynamicStyleInfoContext(Owner, value)));
                    }
                    styleInfo.GetAppearance(appearance);

                    // Applies the style in one of three ways. A UniversalCellType whose control is
                    // an ICellEditor gets a StyleFormat converted from the StyleInfo. An
                    // IEditorControlFormat restyles the existing control. Otherwise a new control
                    // is obtained and the value is reloaded into it.
                    if (appearanceStyleInfo != null)
                    {
                        UniversalCellType universalCellType = activeEditor as UniversalCellType;
                        if (universalCellType != null)
                        {
                            ICellEditor editorEx = editorControl as ICellEditor;
                            if (editorEx != null)
                            {
                                GrapeCity.Spreadsheet.StyleFormat styleFormat = sheet.Worksheet.Workbook.ConvertToStyleFormatFromStyleInfo(styleInfo);
                                editorEx.ApplyStyle(ref styleFormat);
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
                                // Reassigns the editorControl field; the IReuseEditorControl path
                                // also receives the spread control.
                                editorControl = ((IReuseEditorControl)activeEditor).GetEditorControl(spreadControl, appearance, ScaleDimensionX);
                            }
                            else
                            {
                                editorControl = activeEditor.GetEditorControl(appearance, ScaleDimensionX);
                            }

                            // Restores the editor's value on the new control, through
                            // ICellEditor.SetValue when available and otherwise through
                            // activeEditor.SetEditorValue.
                            ICellEditor editor = editorControl as ICellEditor;
                            if (editor != null)
                            {
                                editor.SetValue(value);
                            }
                            else
                            {
                                activeEditor.SetEditorValue(value);
                            }
                        }
                    }

                    // Indicators are shown when at least one error or warning entry was found,
                    // using the appearance after the invalid style was applied.
                    if (hasError | hasWarning)
                    {
                        ShowValidationIndicators(sheet, ActiveRow, ActiveColumn, appearance, oIcons);
                    }
                }

                // CancelInvalidOIcon is called only when the value passed with default flags; if
                // it reports true, that counts as a change.
                if (passed && flags == default(DataValidationEnum) && sheet.ValidationsInternal.CancelInvalidOIcon(ActiveRow, ActiveColumn))
                {
                    valueChanged = true;
                }

                // e may be null; otherwise its Cancel mirrors whether focus stays in the editor.
                if (e != null)
                {
                    e.Cancel = context.KeepFocus;
                }
            }
            catch
            {
            }
        }

        private void OnEditorIdle(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Return the actually focused control even when a container control gets the focus.
        /// </summary>
        private Control GetDeepActiveControl(Control control)
        {
            // Descends through nested containers' ActiveControl until it reaches a non-container.
            // A container with no active control yields null, because null is not an
            // IContainerControl.
            if (control is IContainerControl)
            {
                return GetDeepActiveControl(((IContainerControl)control).ActiveControl);
            }
            return control;
        }

        /// <summary>
        /// Returns Rectangle.Empty when the sheet is not the view's current sheet, or when neither
        /// the span cache nor the row and column segments locate the active cell.
        /// </summary>
        internal Rectangle GetActiveCellRectangle(SheetView sheet)
        {
            if (sheet != GetSheetView())
            {
                return Rectangle.Empty;
            }
            int rowViewportIndex = GetActiveRowPane();
            int columnViewportIndex = GetActiveColumnPane();

            SegmentList rowInfo = GetRowPane(rowViewportIndex, true);
            SheetSegment rows = rowInfo.FindSegment(sheet.ActiveRowIndex);

            AxisBandList columninfo = GetColumnPane(columnViewportIndex, true);
            AxisBand column = columninfo.FindByIndex(sheet.ActiveColumnIndex);

            GridLayout layout = GetRowHeaderPane(true);

            // When the active column is missing from its pane, that pane index equals the
            // row-header layout's RowCount, and trailing frozen columns are not stuck to the edge,
            // the preceding pane is searched and becomes the pane used.
            if ((column == null) && (columnViewportIndex == layout.RowCount) && (sheet.FrozenTrailingColumnCount > 0) && !sheet.StickFrozenColumnsToEdge())
            {
                column = GetColumnSegmentInPane(columnViewportIndex - 1, sheet.ActiveColumnIndex);
                if (column != null)
                {
                    columnViewportIndex--;
                }
            }

            // Does the same for rows, comparing against the layout's ColumnCount and the trailing
            // frozen rows.
            if ((rows == null) && (rowViewportIndex == layout.ColumnCount) && (sheet.FrozenTrailingRowCount > 0) && !sheet.StickFrozenRowsToEdge())
            {
                rows = GetRowSegmentInPane(rowViewportIndex - 1, sheet.ActiveRowIndex);
                if (rows != null)
                {
                    rowViewportIndex--;
                }
            }
            // A span covering the active cell takes priority, so a merged cell returns its whole
            // merged area rather than one row and column.
            CellSpan cell = GetCellCache(rowViewportIndex, columnViewportIndex, true).FindFirstSpan(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
            if (cell != null)
            {
                int left = cell.X;
                int top = cell.Y;
                int width = cell.Width;
                int height = cell.Height;
                return new Rectangle(left, top, width, height);
            }

            if (rows == null || column == null)
            {
                return Rectangle.Empty;
            }

            // Otherwise the rectangle is built from the column's start and size and the row's
            // origin and size.
            int x = column.Start;
            int y = rows.Origin;
            int w = column.Size;
            int h = rows.Size;

            return new Rectangle(x, y, w, h);
        }

        /// <summary>
        /// Draws validation icons for every visible cell; a merged cell uses its span's anchor
        /// indexes and full bounds.
        /// </summary>
        private void PaintConditionalFormats(SheetView sheet, Graphics g, SegmentList rowinfo, AxisBandList columninfo, SpanList2 cellinfocollection, float scale)
        {
            if ((rowinfo == null) || (rowinfo.Count == 0) || (columninfo == null) || (columninfo.Count == 0))
            {
                return;
            }

            int rowCount = rowinfo.Count;
            int columnCount = columninfo.Count;
            for (int i = 0; i < rowCount; i++)
            {
                SheetSegment rows = rowinfo[i];
                // Zero-size rows and columns are skipped, so hidden cells draw nothing.
                if (rows.Size != 0)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        AxisBand column = columninfo[j];
                        if (column.Size != 0)
                        {
                            int rowIndex = rows.Index;
                            int height = rows.Size;
                            int y = rows.Origin;
                            int colIndex = column.Index;
                            int width = column.Size;
                            int x = column.Start;
                            CellSpan span = cellinfocollection.FindFirstSpan(rows.Index, column.Index);
                            if (span != null)
                            {
                                rowIndex = span.Row;
                                colIndex = span.Column;
                                x = span.X;
                                y = span.Y;
                                width = span.Width;
                                height = span.Height;
                            }

                            // The results matrix is re-read for each cell; while it is null or
                            // empty, nothing is drawn.
                            SparseMatrix validations = sheet.ValidationsInternal?.Results;
                            if (validations != null && validations.ElementCount > 0)
                            {
                                Appearance ap = new Appearance();
                                GrapeCity.Spreadsheet.CfExecutedResult result;
                                // Padding comes from the conditional-format result under a
                                // WorksheetStyleModel, and from the plain cell style format
                                // otherwise.
                                if (sheet.StyleModel is WorksheetStyleModel)
                                {
                                    sheet.GetCfExecutedResult(rowIndex, colIndex, out result);
                                }
                                else
                                {
                                    result = GrapeCity.Spreadsheet.CfExecutedResult.Empty;
                                    result.Format = sheet.GetCellStyleFormat(rowIndex, colIndex, false);
                                }
                                StyleBridge.ApplyToAppearance(ref result.Format, Owner.Workbook, ref ap, true);
                                // All four padding sides are scaled by ScaleDimensionX and rounded
                                // by adding 0.5. Example: a left padding of 3 at scale 1.5 gives
                                // 4.5 + 0.5 = 5, so x grows by 5.
                                x += (int)(ap.CellPadding.Left * sheet.ScaleDimensionX + 0.5);
                                y += (int)(ap.CellPadding.Top * sheet.ScaleDimensionX + 0.5);
                                width -= (int)((ap.CellPadding.Left + ap.CellPadding.Right) * sheet.ScaleDimensionX + 0.5);
                                height -= (int)((ap.CellPadding.Top + ap.CellPadding.Bottom) * sheet.ScaleDimensionX + 0.5);
                                // Results is indexed by model coordinates, converted here from the
                                // view indexes.
                                List<ConditionalAction> drawingOIconInfos = validations[sheet.GetModelRowFromViewRow(rowIndex), sheet.GetModelColumnFromViewColumn(colIndex)] as List<ConditionalAction>;
                                if ((drawingOIconInfos != null) && (drawingOIconInfos.Count > 0))
                                {
                                    bool hasError = false;
                                    bool hasWarning = false;
                                    int count = drawingOIconInfos.Count;
                                    // Walks from last to first and draws every Fixed or Auto entry
                                    // it meets until at least one of each has been drawn. Example:
                                    // reversed [Fixed, Fixed, Auto] draws both warnings, then the
                                    // error, then stops.
                                    for (int k = count - 1; k >= 0; k--)
                                    {
                                        ConditionalAction drawingOIconInfo = drawingOIconInfos[k];
                                        if (drawingOIconInfo.Kind == LayoutMode.Fixed)
                                        {
                                            CellDecoration warningIcon = drawingOIconInfo;
                                            // The indicator computes its own position inside the
                                            // padded rectangle from the scale and alignment.
                                            warningIcon.Indicator.Draw(g, warningIcon.Indicator.CalculatePosition(new Rectangle(x, y, width, height), scale, warningIcon.Alignment), scale, warningIcon.Alignment);
                                            hasWarning = true;
                                        }
                                        else if (drawingOIconInfo.Kind == LayoutMode.Auto)
                                        {
                                            CellDecoration errorIcon = drawingOIconInfo;
                                            errorIcon.Indicator.Draw(g, errorIcon.Indicator.CalculatePosition(new Rectangle(x, y, width, height), scale, errorIcon.Alignment), scale, errorIcon.Alignment);
                                            hasError = true;
                                        }
                                        if (hasWarning && hasError)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Prefers the ICellEditor's CalcEngine CurrentValue, unwrapped by Type2, with unlisted
        /// types returning null; other controls fall back to editor.GetEditorValue.
        /// </summary>
        private object GetEditorCellValue(IEditor editor, Control editControl, int row, int col)
        {
            ICellEditor cellEditor = editControl as ICellEditor;
            if (cellEditor != null)
            {
                GrapeCity.CalcEngine.CellValue value2 = cellEditor.CurrentValue;
                switch (value2.Type2)
                {
                    case GrapeCity.CalcEngine.ValueType.Number:
                        return value2.Number;
                    case GrapeCity.CalcEngine.ValueType.Logical:
                        return value2.Logical;
                    case GrapeCity.CalcEngine.ValueType.Error:
                        return value2.Error;
                    case GrapeCity.CalcEngine.ValueType.Text:
                        return value2.Text;
                    case GrapeCity.CalcEngine.ValueType.DateTime:
                        return value2.DateTime;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        return value2.TimeSpan;
                    case GrapeCity.CalcEngine.ValueType.Object:
                        return value2.Object;
                    default:
                        return null;
                }
            }
            return editor.GetEditorValue();
        }

        /// <summary>
        /// Commits with the given flags and no direction; the active cell is scrolled into view
        /// only if the commit actually left edit mode.
        /// </summary>
        internal void ApplyEditCommand(ResultKind flags)
        {
            CommitEdit(flags, GrapeCity.Spreadsheet.Direction.None);
            if (!EditMode)
            {
                ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
            }
        }

        /// <summary>
        /// Finishes text editing only when the sheet's current shape edit is of the RichText type.
        /// </summary>
        private void EndShapeEditing()
        {
            var drawing = ((GrapeCity.Spreadsheet.Worksheet)spreadControl.ActiveSheet.Worksheet).Drawing;
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.RichText)
            {
                spreadControl._shapeRenderer.FinishEditingText(false);
            }
        }

        /// <summary>
        /// Returns CommitEdit's result with no flags or direction; OnDropDownItemSelected relies on
        /// it to decide whether to restart editing.
        /// </summary>
        public bool StopCellEditing()
        {
            return CommitEdit(ResultKind.None, GrapeCity.Spreadsheet.Direction.None);
        }
    }
}
