/*
 * Handles several editing interactions of the spread view: committing a chosen validation
 * suggestion to the active cell, laying decoration editors over cells, switching the reference
 * type of formula references at the caret or selection, sending actions through the undo manager,
 * and opening the rich-value detail, rich-value insert and pivot field drop-downs. The suggestion
 * and action paths go through UndoManager when UndoEnabled is set and write the sheet directly
 * otherwise. Reference switching reads the text and selection from either the focused cell editor
 * or the formula text box. It rebuilds the formula piece by piece with BuildRotatedReference and
 * writes it back with a leading '=' and a new selection. The rich-value drop-downs keep shared
 * state in richValueDropDown, insertDropDownOpen and SuppressNoteIndicator, which are set when a
 * drop-down is shown and reset by its Closed handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.UndoRedo;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;
using GrapeCity.Spreadsheet.PivotTables;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {
        /// <summary>
        /// The result is cast directly to DataValidationSuggestionItem, so any other non-null type
        /// throws InvalidCastException. The number format is handled first. Then an open editor
        /// just receives the value, or the value is stored in the cell as text, as a formula or as
        /// a plain value.
        /// </summary>
        internal void ApplySuggestionItem(object result, GrapeCity.Spreadsheet.Direction direction = default(GrapeCity.Spreadsheet.Direction))
        {
            var sheetView = GetSheetView();
            // Returns without effect when there is no sheet view, no control or no result.
            if (sheetView == null || spreadControl == null || result == null) return;

            var worksheet = sheetView.Worksheet;
            var item = (DataValidationSuggestionItem)result;

            var numberFormatId = item.NumberFormatID;
            var rowViewIndex = sheetView.ActiveRowIndex;
            var columnViewIndex = sheetView.ActiveColumnIndex;

            var cellFormat = NumberFormat.Empty;
            var isFormattedAsText = false;
            var modelValue = item.Value;

            // A positive format id is resolved through the workbook styles. cellFormat stays
            // non-empty from here on, which later selects the formatted undo path.
            if (numberFormatId > 0)
            {
                var styles = worksheet.Workbook.Styles;
                var rowModelIndex = sheetView.GetModelRowFromViewRow(rowViewIndex);
                var columnModelIndex = sheetView.GetModelColumnFromViewColumn(columnViewIndex);

                cellFormat = styles.GetNumberFormat(numberFormatId);
                if (styles.IsFlattenStyles)
                {
                    // With undo on, the format is not applied here: the CellEditUndoAction built
                    // below gets both the cell's current format and cellFormat, so the format
                    // change travels with the undo entry.
                    if (!UndoEnabled)
                    {
                        ((Worksheet)sheetView.Worksheet).Cells[rowModelIndex, columnModelIndex].ApplyNumberFormat(cellFormat);
                    }
                }
                else
                {
                    // With styles that are not flattened, the format reaches the cell through the
                    // cell type taken from the style info for that id.
                    sheetView.Cells[rowViewIndex, columnViewIndex].CellType = NumberFormatHelper.GetStyleInfo(numberFormatId).CellType;
                }
            }
            else if (item.NumberFormatID == int.MinValue && activeEditor == null && worksheet.Workbook.Styles.IsFlattenStyles)
            {
                // This branch runs only when the id equals int.MinValue, no editor is open and
                // styles are flattened. It asks the cell's existing format whether it would show
                // the value as text, and if so the item's Text is stored further down instead of
                // its Value.
                var rowModelIndex = sheetView.GetModelRowFromViewRow(rowViewIndex);
                var columnModelIndex = sheetView.GetModelColumnFromViewColumn(columnViewIndex);
                var numberFormat = ((Worksheet)sheetView.Worksheet).GetNumberFormat(rowModelIndex, columnModelIndex);
                isFormattedAsText = numberFormat.GetFormatter(worksheet.Workbook, worksheet.WorkbookSet.Culture).IsFormattedAsText(modelValue);
            }

            // With an editor open, only the editor receives the value and the method returns, so
            // nothing is written to the sheet here; any format applied above still stands.
            if (activeEditor != null)
            {
                activeEditor.SetEditorValue(modelValue);
                return;
            }

            var isFormula = false;
            if (isFormattedAsText)
            {
                // The suggestion's text replaces its typed value, so the cell gets the string form
                // and the formula check below is skipped.
                modelValue = item.Text;
            }
            else if (IsInteractive && item.ValueType == PrimitiveValueType.String)
            {
                string formula = (string)modelValue;
                // Only strings longer than one character that start with '=' count as formulas, so
                // "=" alone stays text. For example, "=SUM(A1:A3)" becomes "SUM(A1:A3)" with
                // isFormula set; TrimStart strips every leading '=', so "==A1" becomes "A1".
                if (formula.Length > 1 && formula[0] == '=')
                {
                    isFormula = true;
                    modelValue = formula.TrimStart('=');
                }
            }

            if (UndoEnabled)
            {
                CellEditUndoAction action;
                // An empty cellFormat means no positive format id. In that case the action is
                // built from the value and the formula flag. Otherwise the item is converted to a
                // cell value, and the action records the cell's old format next to the new one.
                if (cellFormat.IsEmpty())
                    action = new CellEditUndoAction(sheetView, rowViewIndex, columnViewIndex, modelValue, isFormula,
                        (string)null, (IFormatProvider)null, (string)null, (IFormatProvider)null, false, false, DefaultEnabled);
                else
                {
                    var rowModelIndex = sheetView.GetModelRowFromViewRow(rowViewIndex);
                    var columnModelIndex = sheetView.GetModelColumnFromViewColumn(columnViewIndex);
                    var cellValue = item.ToCellValue();
                    action = new CellEditUndoAction(sheetView, rowViewIndex, columnViewIndex, ref cellValue, false,
                        ((Worksheet)sheetView.Worksheet).GetNumberFormat(rowModelIndex, columnModelIndex), cellFormat, false, DefaultEnabled);
                }

                // If the undo manager refuses the action, the cell is cleared to null rather than
                // left half-edited.
                if (!UndoManager.PerformUndoAction(action))
                {
                    sheetView.SetValue(rowViewIndex, columnViewIndex, null);
                }
            }
            else if (isFormula)
            {
                // A formula that SetFormula rejects is caught and the cell is cleared, so the
                // exception does not reach the caller.
                try
                {
                    sheetView.SetFormula(rowViewIndex, columnViewIndex, modelValue as string);
                }
                catch
                {
                    sheetView.SetValue(rowViewIndex, columnViewIndex, null);
                }
            }
            else
            {
                sheetView.SetValue(rowViewIndex, columnViewIndex, modelValue);
            }
        }

        /// <summary>
        /// Builds one ValidatedCellEditor overlay per decoration, sized from editorControl.Bounds
        /// and the sheet zoom, adds it to the spread control and records it in activeEditors. A
        /// null or empty list leaves only the ReleaseEditors call.
        /// </summary>
        internal void ShowCellDecorations(SheetView sheetView, int row, int column, Appearance defaultAppearance, List<CellDecoration> relativeCells)
        {
            ReleaseEditors();

            if (relativeCells != null && relativeCells.Count > 0)
            {
                int count = relativeCells.Count;
                // Walks the list backwards; because each overlay calls BringToFront, the overlay
                // for index 0 is raised last and ends up on top.
                for (var index = count - 1; index >= 0; index--)
                {
                    var item = relativeCells[index];
                    var cellOverdraw = new ValidatedCellEditor();
                    var cellBound = item.nqu.ukg(editorControl.Bounds, sheetView.ZoomFactor, item.mxz);
                    cellOverdraw.SetBounds(cellBound.X, cellBound.Y, cellBound.Width, cellBound.Height);
                    cellOverdraw.Attach(item.nqu, item.mxz);
                    spreadControl.Controls.Add(cellOverdraw);
                    cellOverdraw.BringToFront();
                    activeEditors.Add(cellOverdraw);

                    // The default back color is copied only when it is fully opaque (alpha 255);
                    // otherwise the overlay keeps its own background.
                    if (defaultAppearance.BackColor.A == 255)
                    {
                        cellOverdraw.BackColor = defaultAppearance.BackColor;
                    }
                }
            }
        }

        /// <summary>
        /// Only GeneralEditor and TextBoxBase editors are flagged as changed; any other editor
        /// control is left as it is.
        /// </summary>
        internal void MarkEditorModified()
        {
            if (editorControl is GeneralEditor)
                ((GeneralEditor)editorControl).SetDirty(true);
            else if (editorControl is TextBoxBase)
                ((TextBoxBase)editorControl).Modified = true;
        }

        /// <summary>
        /// Looks only at the first ':' and detects the dotted forms ".:", ":." and ".:.". Examples:
        /// "A1:B2" returns 2 with a null operation; "A1.:B2" returns 2, the dot before the colon,
        /// with ".:"; "A1:.B2" returns 3, the dot after the colon, with ":."; "A1.:.B2" returns 4
        /// with ".:.". With no colon it returns -1 and the operation stays null.
        /// </summary>
        internal int FindRangeOperator(string formula, out string operation)
        {
            operation = null;

            var colonIndex = formula.IndexOf(":");
            if (colonIndex >= 0)
            {
                if (colonIndex > 0 && formula[colonIndex - 1] == '.')
                {
                    if (colonIndex < formula.Length - 1 && formula[colonIndex + 1] == '.')
                    {
                        operation = ".:.";
                        return colonIndex + 1;
                    }

                    operation = ".:";
                    return colonIndex - 1;
                }

                if (colonIndex < formula.Length - 1 && formula[colonIndex + 1] == '.')
                {
                    operation = ":.";
                    return colonIndex + 1;
                }
            }

            return colonIndex;
        }

        internal void UpdateFormulaReferences(bool visible)
        {
            var sv = GetSheetView();
            // Switching runs only while in edit mode, with a formula text box and an active sheet
            // view.
            if (null == formulaTextBox || null == sv || !this.EditMode)
                return;
            RotateSelectedReferences();
        }

        /// <summary>
        /// switch the reference type of the cell or range references around the selection in the formula
        /// </summary>
        private void RotateSelectedReferences()
        {
            var sv = GetSheetView();
            string origString, newFormula;
            int selstart, sellength;
            var model = ActiveCellEditor;
            // The active cell editor is required; its own References list is used when it has
            // focus.
            if (model == null) return;

            ICellEditor ownerEditor = null;
            // The text comes from the focused editor control, which must implement ICellEditor, or
            // else from the formula text box; if neither is available the method stops.
            if (editorControl.ContainsFocus)
            {
                ownerEditor = editorControl as ICellEditor;
                if (ownerEditor == null) return;
            }
            else if (formulaTextBox == null)
            {
                return;
            }

            if (ownerEditor != null)
            {
                origString = ownerEditor.Text;
                selstart = ownerEditor.SelectionStart;
                sellength = ownerEditor.SelectionLength;
            }
            else
            {
                origString = formulaTextBox.Text;
                selstart = formulaTextBox.SelectionStart;
                sellength = formulaTextBox.SelectionLength;
            }

            // References come from the model when it has focus. Otherwise they are tokenized from
            // the text, unless an owner editor exists and ShouldCommit(false) returns false, in
            // which case they are null and the method exits below.
            FormulaReference[] references = model.ContainsFocus
                ? model.References
                : ownerEditor == null || ownerEditor.ShouldCommit(false)
                    ? this.FormulaTextBox.TokenizeFormula(origString, spreadControl)
                    : null;

            // Also exits when the caret is at position 0 with fewer than two characters selected.
            if (Owner == null || string.IsNullOrEmpty(origString)
                || selstart == 0 && sellength < 2
                || references == null || references.Length == 0)
                return;

            // The first character, the leading '=', is dropped and selstart shifted left by one,
            // so caret positions compare directly with the reference start offsets p_i used below.
            // The '=' is added back before writing.
            origString = origString.Substring(1);
            selstart--;

            List<FormulaReference> refList = new List<FormulaReference>();
            FormulaReference curRef = null;
            RangeReference range = new RangeReference();
            bool isaddrRef = false;
            SyntaxHighlight highlight;

            #region insert new reference

            // With a bare caret and no selection, references that the model agrees to remove are
            // collected and rewritten by the selection path below. If none are removed, only the
            // reference under the caret is switched.
            if (sellength == 0)
            {
                foreach (FormulaReference r in references)
                {
                    if (model.RemoveReference(r))
                    {
                        isaddrRef = true;
                        refList.Add(r);
                    }
                }

                if (!isaddrRef)
                {
                    foreach (FormulaReference r in references)
                    {
                        // A reference matches when the caret lies within its text, both ends
                        // included, and its range is not empty. range keeps the matching
                        // reference's range after the break.
                        if (selstart >= r.p_i && selstart <= r.p_i + r.p_j.Length && !(range = r._j).IsEmpty())
                        {
                            curRef = r;
                            break;
                        }
                    }

                    if (curRef != null)
                    {
                        var startIndex = curRef.p_i;
                        var origRefString = curRef.p_j;
                        int splitIndex = this.FindRangeOperator(origRefString, out newFormula);

                        // split the reference string as 2 parts which seperated by operator.
                        var range2 = curRef._j;
                        // Whole-row and whole-column references are never split at the operator.
                        if (range2.IsWholeColumn || range2.IsWholeRow)
                            splitIndex = -1;

                        var sStack = origRefString;
                        string partOne = origString.Substring(0, curRef.p_i),
                            partTwo = origString.Substring(curRef.p_i + origRefString.Length),
                            newref = null;

                        int caretPos = -1;
                        if (splitIndex != -1)
                        {
                            // For a caret after the operator, only the second endpoint is
                            // rewritten, using the switched type of BottomRight. For example, in
                            // "SUM(A1:B2)" with the reference at 4 and split 2, a caret at 7 gives
                            // the part "B2", partOne "SUM(A1:" and partTwo ")".
                            if (selstart > splitIndex + startIndex)
                            {
                                // caret position is behind the second reference
                                caretPos = splitIndex + 1;
                                sStack = origRefString.Substring(splitIndex + 1, origRefString.Length - splitIndex - 1);
                                partOne = origString.Substring(0, splitIndex + startIndex + 1);

                                // The part alone is parsed again, so BuildRotatedReference sees
                                // offsets relative to that part; a parse that yields no reference
                                // aborts without changing the text.
                                var refs = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);
                                if (refs == null || refs.Length == 0) return;

                                FormulaReference rLast = refs[0];
                                newref = this.BuildRotatedReference(sStack, rLast, range.BottomRight.SwitchReferenceType());

                                selstart = startIndex + splitIndex + newref.Length + 1;
                                origString = partOne + newref + partTwo;
                            }
                            else
                            {
                                // For a caret before or on the operator, the left part up to the
                                // operator is rewritten with the type switched across the whole
                                // range, and the operator and the rest of the reference are kept
                                // in partTwo.
                                caretPos = 0;
                                sStack = origRefString.Substring(0, splitIndex);
                                partTwo = origString.Substring(splitIndex + startIndex);

                                var refs2 = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);
                                if (refs2 == null || refs2.Length == 0) return;
                                FormulaReference rLast = refs2[0];
                                newref = this.BuildRotatedReference(sStack, rLast, range.SwitchReferenceType());
                                selstart = startIndex + newref.Length;
                                origString = partOne + newref + partTwo;
                            }
                        }
                        else
                        {
                            var refs3 = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);
                            if (refs3 == null || refs3.Length == 0) return;
                            FormulaReference rLast = refs3[0];
                            newref = this.BuildRotatedReference(sStack, rLast, range.SwitchReferenceType());

                            selstart = startIndex + newref.Length;
                            origString = partOne + newref + partTwo;
                        }
                        // Keeps the caret from passing the end of the rewritten part, measured
                        // from the reference start plus caretPos.
                        if (caretPos != -1 && selstart > curRef.p_i + caretPos + newref.Length)
                        {
                            selstart = curRef.p_i + caretPos + newref.Length;
                        }

                        // Adds one for the '=' put back on the next line. The selection then
                        // covers exactly the rewritten text, newref.Length characters ending at
                        // selstart.
                        selstart++;
                        origString = "=" + origString;
                        if (ownerEditor != null)
                        {
                            ownerEditor.Text = origString;
                            ownerEditor.SelectionStart = selstart - newref.Length;
                            ownerEditor.SelectionLength = newref.Length;
                            ownerEditor.Modified = true;
                        }
                        else
                        {
                            formulaTextBox.Text = origString;
                            formulaTextBox.Select(selstart - newref.Length, newref.Length);
                            formulaTextBox.Modified = true;
                        }
                    }
                    // The caret path always returns here, whether or not a reference matched,
                    // unless references were removed from the model.
                    return;
                }
            }

            #endregion

            #region modify a reference
            // References removed from the model replace the tokenized list, and all of them are
            // rewritten without the selection-overlap test.
            if (isaddrRef)
            {
                references = refList.ToArray();
            }

            // texts collects unchanged gaps and rewritten references in order, and textMatchLentgh
            // tracks the length rebuilt so far. lastReference ends at the start of the first
            // rewritten piece and last at the end of the final one; these two become the new
            // selection.
            List<string> texts = new List<string>();
            bool bPartOne = false;
            // The first rewritten reference fixes baseReferenceType, and every later reference in
            // the selection is rewritten to that same type rather than switched on its own.
            CellRelation baseReferenceType = default(CellRelation);
            int partOnePos = 0;
            // firstReference is the index of the last selected character; it is compared with the
            // operator position to choose which endpoint to rewrite.
            int firstReference = selstart + sellength - 1;
            int lastReference = origString.Length - 1;
            int last = 0;
            string finalRef = null;
            int textMatchLentgh = 0;

            foreach (FormulaReference refe in references)
            {
                // References flagged p_a, or with p_i of -1, are skipped and copied with the
                // surrounding text.
                if (refe.p_a || refe.p_i == -1)
                    continue;
                if (!isaddrRef)
                {
                    // Keeps only references whose text touches the span from selstart to selstart
                    // plus sellength.
                    if (refe.p_i + refe.p_j.Length < selstart || refe.p_i > selstart + sellength)
                        continue;
                    range = refe._j;
                    if (range.IsEmpty())
                        continue;
                }

                curRef = refe;
                int startIndex = curRef.p_i;
                string origRefString = curRef.p_j;
                bool disableColonOperator = range.IsWholeColumn || range.IsWholeRow;
                // Whole-row and whole-column references, and removed references, are treated as
                // one piece with no split.
                int splitIndex = disableColonOperator | isaddrRef ? -1 : this.FindRangeOperator(origRefString, out newFormula);

                string sStack = origRefString;

                #region colon operation case
                if (splitIndex != -1)
                {
                    // The selection ends before the operator, so only the left endpoint is
                    // rewritten. partOnePos moves to the operator, so the rest of the reference is
                    // copied as it was. For example, "A1:B2" at 0 with selstart 0 and length 2
                    // gives firstReference 1 < 2, so "A1" is rewritten and ":B2" is appended later
                    // as tail text.
                    if (firstReference < splitIndex + startIndex)
                    {
                        sStack = origRefString.Substring(0, splitIndex);
                        texts.Add(origString.Substring(partOnePos, (curRef.p_i - partOnePos)));
                        textMatchLentgh += curRef.p_i - partOnePos;
                        var refs = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);

                        if (refs == null || refs.Length == 0) return;

                        FormulaReference refOne = refs[0];
                        if (!bPartOne)
                        {
                            bPartOne = true;
                            range = refOne._j;
                            baseReferenceType = range.SwitchReferenceType();
                        }
                        finalRef = BuildRotatedReference(sStack, refOne, baseReferenceType);
                        // lastReference only ever moves down, so it stays at the start of the
                        // earliest rewritten piece.
                        if (lastReference > textMatchLentgh)
                        {
                            lastReference = textMatchLentgh;
                        }
                        texts.Add(finalRef);
                        textMatchLentgh += finalRef.Length;
                        partOnePos = startIndex + splitIndex;

                        if (last < textMatchLentgh - 1)
                        {
                            last = textMatchLentgh - 1;
                        }
                    }
                    else if (selstart > splitIndex + startIndex)
                    {
                        // The selection starts after the operator, so the gap is copied through
                        // the operator (p_i + splitIndex + 1) and only the right endpoint,
                        // switched by BottomRight's type, is rewritten.
                        sStack = origRefString.Substring(splitIndex + 1, origRefString.Length - splitIndex - 1);
                        texts.Add(origString.Substring(partOnePos, ((curRef.p_i + splitIndex + 1) - partOnePos)));
                        textMatchLentgh += curRef.p_i + splitIndex + 1 - partOnePos;
                        var refs = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);

                        if (refs == null || refs.Length == 0) return;

                        FormulaReference refOne = refs[0];
                        if (!bPartOne)
                        {
                            bPartOne = true;
                            range = refOne._j;
                            baseReferenceType = range.BottomRight.SwitchReferenceType();
                        }
                        finalRef = BuildRotatedReference(sStack, refOne, baseReferenceType);
                        if (lastReference > textMatchLentgh)
                        {
                            lastReference = textMatchLentgh;
                        }
                        texts.Add(finalRef);
                        textMatchLentgh += finalRef.Length;
                        if (last < textMatchLentgh - 1)
                        {
                            last = textMatchLentgh - 1;
                        }
                        partOnePos = curRef.p_i + origRefString.Length;
                    }
                    else
                    {
                        // The selection covers the operator, so the whole reference text is parsed
                        // and rewritten.
                        texts.Add(origString.Substring(partOnePos, (curRef.p_i - partOnePos)));
                        textMatchLentgh += curRef.p_i - partOnePos;
                        var refs = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);

                        if (refs == null || refs.Length == 0) return;

                        FormulaReference refOne = refs[0];
                        if (!bPartOne)
                        {
                            bPartOne = true;
                            range = refOne._j;
                            baseReferenceType = range.SwitchReferenceType();
                        }
                        finalRef = BuildRotatedReference(sStack, refOne, baseReferenceType);
                        texts.Add(finalRef);
                        if (lastReference > textMatchLentgh)
                        {
                            lastReference = textMatchLentgh;
                        }
                        textMatchLentgh += finalRef.Length;
                        partOnePos = curRef.p_i + curRef.p_j.Length;
                        if (last < textMatchLentgh - 1)
                        {
                            last = textMatchLentgh - 1;
                        }
                    }
                }
                #endregion
                else
                {
                    // A reference without a split is rewritten as a whole, after the text between
                    // the previous piece and this reference is copied.
                    texts.Add(origString.Substring(partOnePos, (curRef.p_i - partOnePos)));
                    textMatchLentgh += curRef.p_i - partOnePos;

                    var refs = FormulaTextBox.HighlightFormulaStatic(sStack, Owner, out highlight);
                    if (refs == null || refs.Length == 0) return;

                    FormulaReference refeOne = refs[0];
                    if (!bPartOne)
                    {
                        bPartOne = true;
                        range = refeOne._j;
                        baseReferenceType = range.SwitchReferenceType();
                    }

                    finalRef = BuildRotatedReference(sStack, refeOne, baseReferenceType);
                    if (lastReference > textMatchLentgh)
                    {
                        lastReference = textMatchLentgh;
                    }
                    texts.Add(finalRef);
                    textMatchLentgh += finalRef.Length;
                    partOnePos = curRef.p_i + curRef.p_j.Length;
                    if (last < textMatchLentgh - 1)
                    {
                        last = textMatchLentgh - 1;
                    }
                }

            }
            // Copies whatever follows the last reference unchanged.
            if (partOnePos < origString.Length)
            {
                texts.Add(origString.Substring(partOnePos, origString.Length - partOnePos));
            }
            StringBuilder newString = new StringBuilder();
            newString.Append('=');
            for (int i = 0; i < texts.Count; i++)
            {
                newString.Append(texts[i]);
            }
            // The selection runs from lastReference to last, both moved right by one for the '='.
            // For example, a rebuilt "$A$1:B2" with its first piece at 0..3 gives selstart 1 and
            // SelectionLength 4, which selects "$A$1".
            selstart = lastReference;
            sellength = last;
            selstart++;
            sellength++;
            // The text is written back only when the computed start does not pass the computed
            // end. When nothing was rewritten, lastReference keeps its start value
            // origString.Length - 1 and last stays 0.
            if (selstart <= sellength)
            {
                if (ownerEditor != null)
                {
                    ownerEditor.Text = newString.ToString();
                    ownerEditor.SelectionStart = selstart;
                    ownerEditor.SelectionLength = (sellength - selstart) + 1;
                    ownerEditor.Modified = true;
                }
                else
                {
                    formulaTextBox.Text = newString.ToString();
                    formulaTextBox.SelectionStart = selstart;
                    formulaTextBox.SelectionLength = (sellength - selstart) + 1;
                    formulaTextBox.Modified = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// get new reference string
        /// </summary>
        /// <param name="origString"></param>
        /// <param name="rfrence"></param>
        /// <param name="baseReferenceType"></param>
        /// <returns></returns>
        internal string BuildRotatedReference(string origString, FormulaReference rfrence, CellRelation baseReferenceType)
        {
            // Returns null when the reference has no text. Otherwise it replaces the characters
            // from p_i through p_i + p_j.Length - 1 in origString with the reference rendered at
            // baseReferenceType.
            if (rfrence.p_j == null)
                return null;

            var origRef = origString;
            int splitIndex;
            string splitOperation;
            splitIndex = this.FindRangeOperator(rfrence.p_j, out splitOperation);
            // True whenever FindRangeOperator finds no colon in the reference text.
            var isWholeRowColumn = splitIndex == -1;
            int start = rfrence.p_i, end = start + rfrence.p_j.Length - 1;
            var partOne = origRef.Substring(0, start);
            var partTwo = origRef.Substring(end + 1);

            IReferenceSource first = null, second = null;

            if (rfrence._k != null)
            {
                first = rfrence._k;
            }
            if (rfrence._l != null)
            {
                second = rfrence._l;
            }

            var activeSheet = GetSheetView();
            var range = rfrence._j;
            // The range is moved by p_l and p_m before the type switch and moved back on the
            // manual path below, so relative parts are rendered against the same origin.
            range = range.ToContextWithoutReorder(rfrence.p_l, rfrence.p_m);

            range.SwitchReferenceType(baseReferenceType);
            // A reference from CreateFormulaReference is preferred; a sheet is passed only when
            // the first source is a Worksheet.
            var existingRef = CreateFormulaReference(ref range, baseReferenceType, (first is Worksheet) ? (Worksheet)first : null, rfrence._i);
            if (existingRef == null)
            {
                range = range.ToContextWithoutReorder(-rfrence.p_l, -rfrence.p_m);
                string refString;
                // When an operator was found, the two corners are rendered around that exact
                // operator text. Otherwise UnparseRangeReference renders the range with its
                // sources. p_n selects between the moved range and its relative form.
                if (splitOperation != null)
                {
                    var r = rfrence.p_n ? range : range.ToRelative(rfrence.p_l, rfrence.p_m);
                    refString = TextBoxNativeHelpers.UnparseCellRange(r.TopLeft, r.BottomRight, rfrence.p_n, splitOperation);
                }
                else
                {
                    refString = TextBoxNativeHelpers.UnparseRangeReference(
                        rfrence.p_n ? range : range.ToRelative(rfrence.p_l, rfrence.p_m),
                        first,
                        second,
                        rfrence.p_n,
                        isWholeRowColumn);
                }

                existingRef = new FormulaReference(Owner,
                    first, second,
                    range,
                    rfrence.p_l, rfrence.p_m,
                    rfrence.p_n,
                    refString);
            }

            // Only the text of the built reference is used; the surrounding parts of origString
            // are kept as they were.
            var newStringPart = existingRef.p_j;
            origRef = partOne + newStringPart + partTwo;
            return origRef;
        }

        /// <summary>
        /// With undo on and an UndoAction, the undo manager runs it and its result is returned.
        /// Otherwise the action runs directly and true is returned, and when isFirstAction is set
        /// the undo history is cleared before that.
        /// </summary>
        internal bool ExecuteUndoableAction(Action action, bool isFirstAction)
        {
            if (UndoEnabled)
            {
                var undoAction = action as UndoAction;
                if (undoAction != null)
                {
                    return spreadControl.ActiveView.UndoManager.PerformUndoAction(undoAction);
                }
            }

            if (isFirstAction)
            {
                spreadControl.ActiveView.UndoManager.ClearHistory();
            }

            action.PerformAction(this);

            return true;
        }

        /// <summary>
        /// Every command is wrapped in a CommandUndoAction, so with undo on it always reaches the
        /// undo manager.
        /// </summary>
        internal CommandResult ExecuteCommand(Command command)
        {
            return ExecuteAction(new CommandUndoAction(command));
        }

        /// <summary>
        /// Unlike ExecuteUndoableAction, the direct path does not clear history and always reports
        /// Succeed.
        /// </summary>
        internal CommandResult ExecuteAction(Action action)
        {
            if (UndoEnabled)
            {
                var undoAction = action as UndoAction;
                if (undoAction != null)
                {
                    return spreadControl.ActiveView.UndoManager.ExecuteAction(undoAction);
                }
            }

            action.PerformAction(this);
            return CommandResult.Succeed;
        }

        /// <summary>
        /// Any drop-down already open blocks a new one. If it shows a different cell on the same
        /// sheet it is closed, and in every case the call returns, so this call never replaces an
        /// open popup.
        /// </summary>
        private void ShowRichValueDetails(SheetView sheetView, int row, int column, IRichValue value, Point screenPoint)
        {
            var helper = new DetailsPopupBuilder();
            helper.owner = this;
            helper.sheet = sheetView;
            helper.richValue = value;
            var context = this.richValueDropDown;
            if (context != null)
            {
                var currentCellInfo = (Tuple<SheetView, int, int>)context.Tag;
                if (currentCellInfo != null && currentCellInfo.Item1 == helper.sheet)
                {
                    if (currentCellInfo.Item2 != row || currentCellInfo.Item3 != column)
                    {
                        this.richValueDropDown.Close();
                    }
                }

                return;
            }

            Control pane;
            // When spreadControl.m_nk() is true, the pane comes from spreadControl.m_nl with an
            // InsertFieldCommand describing the target range, and a null pane cancels the popup;
            // otherwise DetailsPopupBuilder builds it directly.
            if (spreadControl.m_nk())
            {
                int activeRow, activeColumn, firstRow, firstColumn, lastRow, lastColumn;
                this.GetRichValueRange(helper.sheet, true, out activeRow, out activeColumn, out firstRow, out firstColumn, out lastRow, out lastColumn);
                var clientInfo = new InsertFieldCommand(activeRow, activeColumn, firstRow, firstColumn, lastRow, lastColumn, helper.richValue, true);
                pane = this.spreadControl.m_nl(CustomControlType.RichValueDetails, clientInfo, new Func<object, Control>(helper.CreateDetailsPopup), helper.richValue);
                if (pane == null) return;
                clientInfo.OwnerControl = pane;
            }
            else
            {
                pane = helper.CreateDetailsPopup(helper.richValue);
            }

            // Zero margin and padding with AutoSize off keep the host at the pane's size inside
            // the drop-down.
            var host = new ToolStripControlHost(pane)
            {
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                AutoSize = false,
            };

            if (context == null)
            {
                context = new ToolStripDropDown
                {
                    Padding = Padding.Empty,
                    Margin = Padding.Empty,
                };

                context.Closing += OnRichValueDetailsClosing;
                context.Closed += OnRichValueDetailsClosed;
            }
            else
            {
                context.Items.Clear();
            }

            context.Items.Add(host);
            // The sheet, row and column are stored in Tag so a later call can tell whether the
            // open popup belongs to another cell.
            context.Tag = Tuple.Create(helper.sheet, row, column);
            // The note indicator stays suppressed while the popup is open;
            // OnRichValueDetailsClosed turns it back on and clears richValueDropDown.
            this.SuppressNoteIndicator = true;
            this.richValueDropDown = context;

            ClearActiveEditState();
            spreadControl.Cursor = Cursors.Default;
            context.Show(spreadControl, screenPoint, ToolStripDropDownDirection.Default);
            pane.Focus();
        }

        /// <summary>
        /// Cancels closing only for a left click inside the focused control, with no note showing,
        /// that hits a reserved location in the viewport whose hit data is an IRichValue. Any other
        /// close goes ahead.
        /// </summary>
        private void OnRichValueDetailsClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked
                && !this.spreadControl.isNoteVisible && this.spreadControl.Focused && ((Control.MouseButtons & MouseButtons.Left) != 0))
            {
                var mousePos = this.spreadControl.PointToClient(Control.MousePosition);
                if (this.spreadControl.ClientRectangle.Contains(mousePos))
                {
                    var hti = this.HitTest2(mousePos.X, mousePos.Y, true, HitTestType.Viewport);
                    if (hti.hitType == HitTestType.Viewport)
                    {
                        var vhti = hti.viewportInfo;
                        if (vhti.InReservedLocation && vhti.hitData is IRichValue)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
        }

        private void OnRichValueDetailsClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.SuppressNoteIndicator = false;
            this.richValueDropDown = null;
            // When the control holds mouse capture with the left button down, spreadControl.p_o is
            // set before the selection preview is refreshed.
            if (this.spreadControl.Capture)
            {
                var buttons = Control.MouseButtons;
                if ((buttons & MouseButtons.Left) != 0)
                {
                    this.spreadControl.p_o = true;
                }
            }

            this.RefreshSelectionPreview(this.spreadControl.ActiveSheet, true, false);
        }

        /// <summary>
        /// Acts as a toggle: editing is stopped first, and if that fails nothing happens. A pane
        /// opens only when the edit state has fields and no insert drop-down is open; otherwise any
        /// visible drop-down is hidden and the flag cleared.
        /// </summary>
        private void ShowRichValueInsertPane(SheetView sheetView, Rectangle screenBounds)
        {
            var helper = new RichValueInsertContext();
            helper.owner = this;
            helper.sheet = sheetView;
            // The margin is twice spreadControl.p_am, truncated to an int.
            helper.margin = (int)(2 * spreadControl.p_am);
            if (this.EditMode && !this.StopCellEditing())
            {
                return;
            }

            if (helper.sheet != null && this.ActiveEditStateValue.HasFields && !this.insertDropDownOpen)
            {
                var sheet = helper.sheet.Worksheet;
                var richValue = this.ActiveEditStateValue.richValue;
                // A rich value that is missing or has no fields shows nothing.
                if (richValue == null || richValue.FieldCount == 0) return;

                Control pane;
                if (this.spreadControl.m_nk())
                {
                    int activeRow, activeColumn, firstRow, firstColumn, lastRow, lastColumn;
                    this.GetRichValueRange(helper.sheet, false, out activeRow, out activeColumn, out firstRow, out firstColumn, out lastRow, out lastColumn);
                    var clientInfo = new InsertFieldCommand(activeRow, activeColumn, firstRow, firstColumn, lastRow, lastColumn, richValue, false);
                    pane = this.spreadControl.m_nl(CustomControlType.RichValueInsert, clientInfo, new Func<object, Control>(helper.CreateRichValuePanel), richValue);
                    if (pane == null) return;
                    clientInfo.OwnerControl = pane;
                }
                else
                {
                    pane = helper.CreateRichValuePanel(richValue);
                }

                var host = new ToolStripControlHost(pane)
                {
                    Margin = Padding.Empty,
                    Padding = Padding.Empty,
                    AutoSize = false,
                };

                var context = new ToolStripDropDown
                {
                    Padding = Padding.Empty,
                    Margin = Padding.Empty,
                };
                var reservedPoint = this.ActiveEditStateValue.bounds;
                ScrollHostPanel layoutPanel = null;
                // The size comes from the first ScrollHostPanel child when there is one, otherwise
                // from the pane itself.
                foreach (Control c in pane.Controls)
                {
                    layoutPanel = c as ScrollHostPanel;
                    if (layoutPanel != null)
                    {
                        break;
                    }
                }

                // Custom pane
                Size paneSize = layoutPanel != null ? layoutPanel.PreferredSize : pane.PreferredSize;

                int xPos;
                // Left-to-right aligns the pane's left edge with the reserved bounds;
                // right-to-left aligns its right edge.
                if (IsLeftToRight())
                {
                    xPos = reservedPoint.Left;
                }
                else
                {
                    xPos = reservedPoint.Right - paneSize.Width;
                }

                var sheetClientPoint = this.spreadControl.PointToScreen(this.spreadControl.ClientRectangle.Location);
                // The pane is clamped to the screen bounds using the screen position of the client
                // origin. For example, with the origin at X 100, xPos -150 and a screen left of 0,
                // the pane would start at -50, so xPos becomes -100 and the pane starts at 0.
                if (sheetClientPoint.X + xPos < screenBounds.X)
                {
                    xPos += screenBounds.X - (sheetClientPoint.X + xPos);
                }
                else if (sheetClientPoint.X + xPos + paneSize.Width > screenBounds.Right)
                {
                    xPos -=
                         ((sheetClientPoint.X + xPos + paneSize.Width) - screenBounds.Right);
                }

                int yPos;
                var yPos1 = reservedPoint.Bottom + helper.margin;
                // The pane goes below the reserved bounds plus the margin, unless that overflows
                // the screen bottom; then it moves above, lifted by the pane height, the reserved
                // height and two margins.
                if (sheetClientPoint.Y + yPos1 + paneSize.Height > screenBounds.Bottom)
                {
                    var yPos2 = reservedPoint.Top - paneSize.Height - reservedPoint.Height - (2 * helper.margin);
                    yPos = yPos2;
                }
                else
                {
                    yPos = yPos1;
                }

                context.Items.Add(host);
                context.Closed += OnRichValueInsertClosed;
                // The drop-down is kept on spreadControl.toolStripDropDown so the toggle branch
                // below and OnRichValueInsertClosed can find and reset it.
                this.spreadControl.toolStripDropDown = context;
                var locationPoint = new Point(xPos, yPos);
                this.insertDropDownOpen = true;
                context.Show(spreadControl, locationPoint, ToolStripDropDownDirection.Default);
                pane.Focus();
            }
            else
            {
                if (this.spreadControl.toolStripDropDown != null && this.spreadControl.toolStripDropDown.Visible)
                {
                    this.spreadControl.toolStripDropDown.Hide();
                }

                this.insertDropDownOpen = false;
            }
        }

        private void OnRichValueInsertClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // An app click on a split box inside clientBounds returns early, leaving
            // insertDropDownOpen set and the drop-down reference in place; every other close
            // resets both.
            if (this.insertDropDownOpen
                && e.CloseReason == ToolStripDropDownCloseReason.AppClicked
                && this.spreadControl != null)
            {
                var mousePoint = this.spreadControl.PointToClient(Cursor.Position);
                if (this.clientBounds.Contains(mousePoint))
                {
                    var rowIndex = this.GetRowViewportIndexAt(mousePoint.Y);
                    var columnIndex = this.GetColumnViewportIndexAt(mousePoint.X);
                    if (this.IsPointOverSplitBox(mousePoint, rowIndex, columnIndex))
                    {
                        return;
                    }
                }
            }

            this.insertDropDownOpen = false;
            this.spreadControl.toolStripDropDown = null;
        }

        /// <summary>
        /// Fills the active cell and target range for InsertFieldCommand. start selects the active
        /// cell's column rather than the column from the edit state or table.
        /// </summary>
        private void GetRichValueRange(SheetView sheetView,
            bool start,
            out int activeRow,
            out int activeColumn,
            out int firstRow,
            out int firstColumn,
            out int lastRow,
            out int lastColumn)
        {
            var worksheet = sheetView.Worksheet;

            GrapeCity.Spreadsheet.Table pivotTable;
            int cellTag;
            // A non-empty edit state supplies the row and table; when start is true, the row read
            // from the active cell is replaced by the edit state's row.
            if (this.ActiveEditStateValue != null && !this.ActiveEditStateValue.IsEmpty)
            {
                if (start)
                {
                    worksheet.View.GetActiveCell(out activeRow, out activeColumn);
                }
                else
                {
                    activeColumn = this.ActiveEditStateValue.columnIndex;
                }

                activeRow = this.ActiveEditStateValue.rowIndex;
                pivotTable = this.ActiveEditStateValue.table;
            }
            else
            {
                // Without an edit state, a table from GetRichValue supplies its first range row,
                // and its last column when start is false; with no table, the plain active cell is
                // used.
                worksheet.GetRichValue(out pivotTable, out cellTag);
                if (pivotTable != null)
                {
                    if (start)
                    {
                        worksheet.View.GetActiveCell(out activeRow, out activeColumn);
                    }
                    else
                    {
                        activeColumn = pivotTable.Range.Column2;
                    }

                    activeRow = pivotTable.Range.Row;
                }
                else
                {
                    worksheet.View.GetActiveCell(out activeRow, out activeColumn);
                }
            }

            if (pivotTable == null)
            {
                var selection = worksheet.View.ActiveSelection;
                // A negative selection Row or Column is widened to every row or column of the
                // sheet. A selection that does not contain the active cell falls back to that
                // single cell.
                if (selection.Contains(activeRow, activeColumn))
                {
                    firstRow = selection.Row;
                    if (firstRow < 0)
                    {
                        firstRow = 0;
                        lastRow = worksheet.RowCount - 1;
                    }
                    else
                    {
                        lastRow = selection.Row2;
                    }

                    firstColumn = selection.Column;
                    if (firstColumn < 0)
                    {
                        firstColumn = 0;
                        lastColumn = worksheet.ColumnCount - 1;
                    }
                    else
                    {
                        lastColumn = selection.Column2;
                    }

                    GrapeCity.Spreadsheet.Reference mergedRange;
                    // A selection lying wholly inside one merged cell collapses to its top-left
                    // cell. For example, selection B2:C3 inside merge B2:C3 gives row 1, column 1
                    // for both corners.
                    if (worksheet.LayoutManager.FindMergedCell(firstRow, firstColumn, out mergedRange)
                        && mergedRange.Row <= firstRow && mergedRange.Column <= firstColumn
                        && mergedRange.Row2 >= lastRow && mergedRange.Column2 >= lastColumn)
                    {
                        lastRow = firstRow;
                        lastColumn = firstColumn;
                    }
                }
                else
                {
                    lastRow = firstRow = activeRow;
                    lastColumn = firstColumn = activeColumn;
                }
            }
            else
            {
                // With a table, the range spans its data rows and only its last column.
                firstRow = pivotTable.DataRow;
                lastRow = pivotTable.DataRow2;
                var range = pivotTable.Range;
                firstColumn = lastColumn = range.Column2;
            }
        }

        private void ShowRichValueDetailsAt(
            SheetView sheetView,
            int viewportRow,
            int vIndex,
            int hIndex,
            int modelColumn,
            IRichValue richValue)
        {
            // Picks the last column index for the pane: vIndex -1 gives the last frozen column, 0
            // the last column before trailing frozen columns, and others the last column. For
            // example, 20 columns with 2 trailing frozen give 17 for vIndex 0.
            var max = vIndex == -1 ? sheetView.FrozenColumnCount - 1 : vIndex == 0 ? sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount - 1 : sheetView.ColumnCount - 1;

            var rect = this.ComputeCellRectangle(viewportRow, vIndex, hIndex, modelColumn, true, -1, max);
            // hIndex is passed as the row, and the popup is anchored at the top-right corner of
            // the computed cell rectangle.
            ShowRichValueDetails(sheetView, hIndex, modelColumn, richValue, new Point(rect.Right, rect.Top));
        }

        internal void ShowPivotFieldMenu(SheetView sheetView, int viewportRow, int vIndex, int hIndex, int modelColumn, Rectangle anchorBounds, IPivotTableCellType pivot)
        {
            // A visible menu is closed and the call returns. A hidden menu that still has its
            // tuple Tag only has Tag cleared, so the next call goes on to open a menu.
            var instance = ActiveMenuHolder.ajy;
            if (instance != null)
            {
                if (instance.Visible)
                {
                    instance.Close();
                    return;
                }

                var host = instance.Tag as Tuple<Rectangle, IEditor, SheetView, int, int>;
                if (host != null)
                {
                    instance.Tag = null;
                    return;
                }
            }

            // Nothing opens when the worksheet lock forbids pivot table edits.
            if (!IsEditAllowed(sheetView.Worksheet, WorksheetLocks.PivotTables))
            {
                return;
            }

            var pivotTable = pivot.PivotTable;
            // columnBounds supplies the vertical Origin and Size of the row segment; rowBounds
            // supplies the horizontal Start and Size.
            var columnBounds = this.GetRowSegmentInPane(viewportRow, hIndex);
            var rowBounds = this.GetColumnSegmentInPane(vIndex, modelColumn);
            var columnIndex = rowBounds.Index;

            var fields = PivotTableHelper.GetFilterPivotFields(sheetView.AsWorksheet(), hIndex, modelColumn);
            // With no filter fields, an earlier menu instance, if any, is shown again; with none
            // at all the method returns.
            if (fields != null)
            {
                instance = ActiveMenuHolder.ajy = new PivotFieldContextMenu(sheetView, fields);
            }

            if (instance == null)
            {
                return;
            }

            var screenBounds = Screen.GetWorkingArea(sheetView.RalraNo);
            var controlBounds = this.spreadControl.RectangleToScreen(this.spreadControl.ClientRectangle);
            var prefSize = instance.GetPreferredSize(Size.Empty);
            var heightInc = 0;

            instance.Tag = Tuple.Create(anchorBounds, (IEditor)pivot, sheetView, hIndex, modelColumn);

            // When the menu would pass the working area's height and that area is taller than the
            // menu, it is lifted by its own height plus the row height so it sits above the row.
            if ((controlBounds.Y + columnBounds.Origin + columnBounds.Size + prefSize.Height) > screenBounds.Height
                && screenBounds.Height > prefSize.Height)
            {
                heightInc = prefSize.Height + columnBounds.Size;
            }

            Point controlPoint;
            // Right-to-left puts the menu at the segment start; left-to-right right-aligns it to
            // the segment end.
            if (this.spreadControl.RightToLeft == RightToLeft.Yes)
            {
                controlPoint = new Point(
                    rowBounds.Start,
                    columnBounds.Origin + columnBounds.Size - heightInc);
            }
            else
            {
                controlPoint = new Point(
                    rowBounds.Start + rowBounds.Size - prefSize.Width,
                    columnBounds.Origin + columnBounds.Size - heightInc);
            }

            ContextMenuStrip context = instance;
            context.Show(this.spreadControl, controlPoint, ToolStripDropDownDirection.Default);
            context.Closed += OnEditorDropDownClosed;
            context.Focus();
        }
    }
}
