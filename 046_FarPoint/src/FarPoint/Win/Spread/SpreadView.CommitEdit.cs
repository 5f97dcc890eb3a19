using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        //---------------------------------------------------------
        void CommitEdit(object sender, EventArgs e)
        {
            // Without a sheet or a control there is nothing to commit. The method returns before
            // any editing state changes, so editingStopped and the editor stay exactly as they
            // were.
            SheetView sheet = GetSheetView();
            if (sheet == null || spreadControl == null)
                return;

            // Records whether the formula editor reports that editing is happening in it. When
            // true, this flag makes the formula editor's text the source of the value and its
            // CanEditFormula the test for a formula.
            bool blFormulaEditor = formulaEditor != null && formulaEditor.IsEditingInSpread;
            FormulaEditor?.Copy();

            // renderer is null for classic cell-type editors. The code below keeps branching on
            // it: a host supplies a CellValue plus an IsEditing flag, while a classic editor
            // supplies a plain object through GetEditorValue.
            IEditorHost renderer = editorControl as IEditorHost;

            // ok records whether reading and writing the value succeeded. In the non-formula path,
            // a failure while reading the value sets it false, and then nothing is written,
            // although the editor is still torn down.
            bool ok = true;

            // editingStopped is set at once inside this block. Any CommitEdit or CloseEditor call
            // triggered while events are unhooked or focus moves therefore finds the flag set and
            // does nothing. The flag is cleared again as the last step.
            if (activeEditor != null && !editingStopped)
            {
                // Row auto-fit after the edit is on unless the AutoRowHeight bit is set in
                // LegacyBehaviors. The non-formula undo path turns it off again, so in practice
                // only the other paths fit the row at the end.
                bool performAutoFit = (spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0;
                editingStopped = true;
                UnhookEditingEvents();
                DetachEditorEvents();

                // Sets editIsFormula in priority order: the formula editor's CanEditFormula, then
                // the host's TryCommit, then the editor's IsFormulaValue. The last two are
                // consulted only when user formulas are allowed. If none of them applies,
                // editIsFormula keeps whatever value it already had.
                if (blFormulaEditor)
                    editIsFormula = formulaEditor.CanEditFormula(false);
                else if (AllowUserFormulasInternal)
                {
                    if (renderer != null)
                        editIsFormula = renderer.TryCommit(false);
                    else if (activeEditor is FarPoint.Win.Spread.CellType.IFormulaEditor formulaEditingEditor)
                        editIsFormula = formulaEditingEditor.IsFormulaValue;
                    else if (activeEditor is IFormulaValueCheck formulaValueCheck)
                        editIsFormula = formulaValueCheck.IsFormulaValue;
                }
                // hardCommit2 starts true and becomes false only when the editor's IsValid rejects
                // the value. In the non-formula path a false value means nothing is written at
                // all.
                bool hardCommit2 = true;

                string fmt = null;
                IFormatProvider fp = null;
                bool hasParseFormat = false;
                // The parse format is taken only when both the editor and the sheet's style model
                // support parse formats, and the editor is not currently holding a formula.
                // hasParseFormat tells the undo action that fmt and fp are meaningful even when
                // they come back null.
                if (activeEditor is IParseFormatSupport parseFormatEditor && sheet.StyleModel is IParseFormatSupport)
                {
                    if (!(activeEditor is FarPoint.Win.Spread.CellType.IFormulaEditor) || !((FarPoint.Win.Spread.CellType.IFormulaEditor)activeEditor).IsFormulaValue)
                    {
                        parseFormatEditor.GetParseFormat(editRow, editColumn, ref fmt, ref fp);
                        hasParseFormat = true;
                    }
                }

                // hardCommit becomes true when ApplyResolveAction hands back a different action
                // than the one it was given. The replacement action is then performed directly
                // instead of going through edit commands.
                bool hardCommit = false;

                // We use the direction of the Enter key in this edit to do a direction style change at the completion of the edit.
                bool isTextBoxEditor = renderer is CellEditorTextBox;
                // The direction keeps its default unless the editor is the text-box editor and the
                // commit arrived with ReturnEventArgs carrying a DirectionHolder.
                GrapeCity.Spreadsheet.Direction direction = default(GrapeCity.Spreadsheet.Direction);
                if (isTextBoxEditor && e is ReturnEventArgs<DirectionHolder> returnEvent)
                    direction = returnEvent.Result.Direction;

                // get value from editor and type to use
                if ((AllowUserFormulasInternal || blFormulaEditor) && editIsFormula)
                {
                    // Formula path. The value is collected as an object and later reduced to
                    // formula text s. When s ends up null, the value is written as ordinary data
                    // instead.
                    object value = null;
                    bool isEditing = false;

                    // Takes the formula editor's text. When the data model supports expressions, a
                    // leading apostrophe is removed, so "'=A1" becomes "=A1" and is then treated
                    // as formula text.
                    if (blFormulaEditor && formulaEditor != null)
                    {
                        string formulaBoxText = formulaEditor.Text;
                        if (sheet.DataModel is IExpressionSupport && formulaBoxText.StartsWith("'"))
                            formulaBoxText = formulaBoxText.Remove(0, 1);
                        value = formulaBoxText;
                    }
                    else if (formulaEditor != null && AllowUserFormulasInternal && !(activeEditor is IFormulaEditingSupport)
                        && (!(activeEditor is IFormulaEditingSupport2) || !((IFormulaEditingSupport2)activeEditor).CanSupportFormulaEditing))
                    {
                        // Also uses the formula editor's text when user formulas are allowed and
                        // the active editor cannot edit formulas itself. That means it implements
                        // neither IFormulaEditingSupport nor an IFormulaEditingSupport2 whose
                        // CanSupportFormulaEditing is true.
                        string formulaBoxText = formulaEditor.Text;
                        if (sheet.DataModel is IExpressionSupport && formulaBoxText.StartsWith("'"))
                            formulaBoxText = formulaBoxText.Remove(0, 1);
                        value = formulaBoxText;
                    }
                    else
                    {
                        // Otherwise the value comes from the editor itself. Only a host reports
                        // IsEditing; with a classic editor, isEditing stays false.
                        if (renderer != null)
                        {
                            value = renderer.CurrentValue;
                            isEditing = renderer.IsEditing;
                        }
                        else
                            value = activeEditor.GetEditorValue();
                        // Tables are looked up by model coordinates, so the view row and column
                        // are mapped first. This matters when the view is sorted or filtered.
                        int modelRowIndex = sheet.GetModelRowFromViewRow(editRow);
                        int modelColumnIndex = sheet.GetModelColumnFromViewColumn(editColumn);
                        GrapeCity.Spreadsheet.Table table = sheet.Worksheet.Tables.Get(modelRowIndex, modelColumnIndex);
                        //If we are editing a header or total cell in a table, we want to use the cell's ParseFormat
                        if (table != null && (table.ShowHeaders && modelRowIndex == table.Range.Row || table.ShowTotals && modelRowIndex == table.Range.Row2))
                        {
                            // The cell counts as a table header when ShowHeaders is on and the row
                            // equals Range.Row. It counts as a total cell when ShowTotals is on
                            // and the row equals Range.Row2. For those cells the style is computed
                            // including conditional formatting, so that the effective formatter is
                            // used.
                            StyleInfo st = sheet.ComputeStyleInfo(editRow, editColumn, new StyleInfo(), null, modelRowIndex, modelColumnIndex, out CfExecutedResult _, false);   // Force compute of StyleInfo from CF.
                            if (st != null && st.Formatter != null)
                            {
                                // The value goes through text and the cell's formatter. If Parse
                                // returns null, the original string is restored. In a total cell a
                                // parsed value is formatted back to text, so the cell keeps the
                                // text form.
                                string v = value == null ? null : value.ToString();
                                value = st.Formatter.Parse(v);
                                // The style model's parse format for this model cell is replaced
                                // with the formatter's own parse format. When the formatter does
                                // not expose one, it is cleared to an empty string and a null
                                // provider, so the stored format stays consistent with how the
                                // value was parsed.
                                if (st.Formatter is IParseFormatSupport && sheet.Models.Style is IParseFormatSupport)
                                {
                                    IParseFormatSupport sParFmt = (IParseFormatSupport)st.Formatter;
                                    IParseFormatSupport mParFmt = (IParseFormatSupport)sheet.Models.Style;
                                    string fmt1 = string.Empty;
                                    IFormatProvider fp1 = null;
                                    sParFmt.GetParseFormat(editRow, editColumn, ref fmt1, ref fp1);
                                    mParFmt.SetParseFormat(sheet.GetModelRowFromViewRow(editRow), sheet.GetModelColumnFromViewColumn(editColumn), fmt1, fp1);
                                }
                                else if (sheet.Models.Style is IParseFormatSupport)
                                {
                                    IParseFormatSupport mParFmt = (IParseFormatSupport)sheet.Models.Style;
                                    mParFmt.SetParseFormat(sheet.GetModelRowFromViewRow(editRow), sheet.GetModelColumnFromViewColumn(editColumn), string.Empty, null);
                                }

                                if (value == null)
                                {
                                    value = v;
                                }
                                else if (sheet.IsTableTotalCell(editRow, editColumn))
                                {
                                    value = st.Formatter.Format(value);
                                }
                            }
                        }
                    }

                    // process the edit
                    string s = null;

                    // A CellValue of text type contributes its Text directly. Any other type is
                    // rendered with GetText(null). Any other object uses ToString.
                    if (value != null)
                    {
                        if (value is CellValue cvn)
                            s = cvn.Type2 == GrapeCity.CalcEngine.ValueType.Text ? cvn.Text : cvn.GetText(null);
                        else
                            s = value.ToString();
                    }

                    // Formula text is kept only when the string is not exactly one character long
                    // and the data model supports expressions. A leading "=" is removed and the
                    // parentheses are balanced, so "=SUM(A1:A3" becomes "SUM(A1:A3" before
                    // BalanceParentheses. A string that is empty after the removal becomes null.
                    if (s != null && s.Length != 1 && sheet.DataModel is IExpressionSupport)
                    {
                        if (s.StartsWith("="))
                            s = s.Remove(0, 1);
                        if (s.Length == 0)
                            s = null;
                        else
                            s = BalanceParentheses(s);
                    }
                    else
                    {
                        // A one-character string, or a model without expression support, falls
                        // back to a data write. The editor's IsValid judges the value, and s is
                        // cleared so that the value branches below are taken.
                        hardCommit2 = activeEditor.IsValid(value);
                        s = null;
                    }

                    // The selection supplies the target area. Tab commits fill the whole
                    // selection, and Enter commits may write an array range.
                    CellRange range = sheet.GetSelectedRange();

                    // create the action for the edit
                    if (AllowUndoInternal)
                    {
                        // act is the action built here and temp is what ApplyResolveAction returns
                        // for it. Comparing the two decides hardCommit further down.
                        Action act;
                        Action temp;
                        // The AutoFormatting feature is passed to the formula actions only when an
                        // editor host is present. Classic editors always get false.
                        bool autoFormatting = ((Workbook)sheet.Worksheet.Workbook).Features.AutoFormatting;

                        if (!isCommittingByEnter)
                        {
                            // Plain commit with formula text. Tab writes the formula to every cell
                            // of the selection as an EditMultipleCells action; any other key
                            // writes only the edited cell.
                            if (s != null)
                            {
                                // this is a normal cell edit action based on a formula
                                if (isCommittingByTab)
                                {
                                    act = new RangeEditUndoAction(sheet, editRow, editColumn, range.Row, range.Column, range.Row2, range.Column2, (object)s, true, false, autoFormatting && renderer != null);
                                    temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                                }
                                else
                                {
                                    act = new CellEditUndoAction(sheet, editRow, editColumn, (object)s, true, editFormat, editFormatProvider, fmt, fp, hasParseFormat, autoFormatting && renderer != null, direction);
                                    temp = spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                                }
                            }
                            else if (renderer != null)
                            {
                                // Host with no formula text. The CellValue is reused when the
                                // value already is one; otherwise it is read from the host again
                                // together with IsEditing.
                                CellValue cellValue;
                                if (value is CellValue)
                                {
                                    cellValue = (CellValue)value;
                                }
                                else
                                {
                                    cellValue = renderer.CurrentValue;
                                    isEditing = renderer.IsEditing;
                                }
                                if (isCommittingByTab)
                                {
                                    // Tab writes the host's CellValue to the selection, with the
                                    // host's number format and read-only state.
                                    act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row2, range.Column2, ref cellValue, isEditing, renderer.NumberFormatInfo, renderer.IsReadOnly);
                                    temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                                }
                                else
                                {
                                    act = new CellEditUndoAction(sheet, editRow, editColumn, ref cellValue, isEditing, editNumberFormat, renderer.NumberFormatInfo, renderer.IsReadOnly, direction);
                                    temp = spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                                }
                            }
                            else if (isCommittingByTab)
                            {
                                // Classic editor with no formula text. The raw value is written
                                // with the formula flag off, either across the selection for Tab
                                // or into the edited cell.
                                act = new RangeEditUndoAction(sheet, editRow, editColumn, range.Row, range.Column, range.Row2, range.Column2, value, false, false, false);
                                temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                            }
                            else
                            {
                                act = new CellEditUndoAction(sheet, editRow, editColumn, value, false, editFormat, editFormatProvider, fmt, fp, hasParseFormat, false, direction);
                                temp = spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                            }
                        }
                        else
                        {
                            // Enter commit. When a single cell is selected and GetFormula sets its
                            // first out flag, range becomes the outer range it returns, so the
                            // whole array is written instead of one member.
                            bool multiEdit = false;
                            if (range.RowCount == 1 && range.ColumnCount == 1)
                            {
                                bool multiEdit2;
                                RangeReference outer;
                                sheet.Worksheet.GetFormula(range.Row, range.Column, out multiEdit, out outer, true, out multiEdit2);
                                if (multiEdit)
                                    range = new CellRange(outer);
                            }
                            if (s != null)
                            {
                                // The bottom-right corner is derived from the counts, for example
                                // Row 2 with RowCount 3 gives last row 2 + 3 - 1 = 4. range.Row
                                // and range.Column are passed twice because they act both as the
                                // anchor and as the top-left corner.
                                act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, (object)s, true, true, false);
                                temp = spreadControl.ApplyResolveAction(act, ActionType.EditFormulaArray);
                            }
                            else if (value is CellValue)
                            {
                                CellValue cv = (CellValue)value;
                                // autofmt is true only for a text value that contains a line feed,
                                // such as "a\nb". The value is written with the General number
                                // format.
                                bool autofmt = cv.Type2 == GrapeCity.CalcEngine.ValueType.Text && cv.Text.IndexOf('\n') >= 0;
                                act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1,
                                    ref cv, isEditing, GrapeCity.Spreadsheet.NumberFormat.General, autofmt);
                                temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                            }
                            else
                            {
                                act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, value, false, true, false);
                                temp = spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                            }
                        }

                        // Reference comparison: any replacement returned by the resolver counts as
                        // a hard commit, even when it is equal in content.
                        hardCommit = !object.ReferenceEquals(act, temp);
                        act = temp;

                        try
                        {
                            if (hardCommit)
                            {
                                // An UndoAction is performed through the undo manager, and its
                                // result goes into ok. Any other action runs directly against this
                                // view.
                                if (act is UndoAction undoAct)
                                {
                                    ok = UndoManager.PerformUndoAction(undoAct);
                                }
                                else
                                {
                                    act.PerformAction(this);
                                }
                            }
                            else
                            {
                                // Without a replacement, the value is wrapped as a CellValue and
                                // edit commands are requested for the model cell. Group mapping is
                                // included through GetEditCellModelIndexes.
                                CellValue act1Value;
                                if (value is CellValue)
                                {
                                    act1Value = (CellValue)value;
                                }
                                else
                                {
                                    act1Value = new CellValue(value);
                                }
                                int editModelRow, editModelColumn;
                                GetEditCellModelIndexes(sheet, out editModelRow, out editModelColumn);
                                // When there is no host, int.MinValue is passed as the built-in
                                // number format id. When GetEditCommands returns null, the
                                // original action is performed through the undo manager instead.
                                Command[] edits = UIHelper.GetEditCommands(sheet.Worksheet, editModelRow, editModelColumn, isCommittingByTab, spreadControl.Features.AutoCreateCalculatedTableColumns,
                                spreadControl.Features.AutoExpandTable, act1Value, isEditing, s, isCommittingByEnter, renderer == null ? int.MinValue : renderer.NumberFormatInfo.BuiltInID, false, direction);
                                if (edits == null)
                                    ok = UndoManager.Perform(act);
                                else
                                    ok = UndoManager.Execute(edits);
                            }
                        }
                        catch
                        {
                            // Any exception while performing the edit is recorded as a failed
                            // commit. Teardown still runs afterwards.
                            ok = false;
                        }
                    }
                    else
                    {
                        // Without undo, the formula is set only when it differs from the current
                        // one. Re-committing an unchanged formula therefore neither rewrites the
                        // cell nor raises UserFormulaEntered.
                        if (s != null)
                        {
                            try
                            {
                                if (sheet.GetFormula(editRow, editColumn) != s)
                                {
                                    sheet.SetFormula(editRow, editColumn, s);
                                    spreadControl.RaiseUserFormulaEntered(this, editRow, editColumn);
                                }
                            }
                            catch (ParseException)
                            {
                                // A formula that fails to parse is reported as InvalidCellFormula.
                                // RaiseEditError is raised only when RaiseErrorWithDefaults
                                // returns false.
                                if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellFormula, editRow, editColumn, SpreadResources.ResourceStrings2.GetString("EditError.InvalidFormula"), null, false))
                                {
                                    spreadControl.RaiseEditError(this, EditError.InvalidCellFormula, editRow, editColumn);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Value path. A host fills cellValue and isEditing; a classic editor fills
                    // edVal. The two stay separate until they are merged into cv1 below.
                    CellValue cellValue = default(CellValue);
                    bool isEditing = false;
                    object edVal = null;

                    // get value from editor and type to use
                    try
                    {
                        // In the formula bar with a host, the host's value is used. Without a
                        // host, only an editor implementing IFormatter parses the formula editor's
                        // text; any other editor leaves edVal null.
                        if (blFormulaEditor && formulaEditor != null)
                        {
                            if (renderer != null)
                            {
                                cellValue = renderer.CurrentValue;
                                isEditing = renderer.IsEditing;
                            }
                            else
                            {
                                if (activeEditor is IFormatter)
                                {
                                    string formulaBoxText = formulaEditor.Text;
                                    if (sheet.DataModel is IExpressionSupport && formulaBoxText.StartsWith("'"))
                                        formulaBoxText = formulaBoxText.Remove(0, 1);
                                    edVal = ((IFormatter)activeEditor).Parse(formulaBoxText);
                                }
                            }
                        }
                        else if (renderer != null)
                        {
                            cellValue = renderer.CurrentValue;
                            isEditing = renderer.IsEditing;
                        }
                        else
                            edVal = activeEditor.GetEditorValue();

                        // Same header and total row handling as in the formula path, but applied
                        // to edVal. A host's cellValue is not touched here.
                        int modelRowIndex = sheet.GetModelRowFromViewRow(editRow);
                        int modelColumnIndex = sheet.GetModelColumnFromViewColumn(editColumn);
                        GrapeCity.Spreadsheet.Table t = sheet.Worksheet.Tables.Get(modelRowIndex, modelColumnIndex);
                        //If we are editing a header or total cell in a table, we want to use the cell's ParseFormat
                        if (t != null && (t.ShowHeaders && modelRowIndex == t.Range.Row || t.ShowTotals && modelRowIndex == t.Range.Row2))
                        {
                            StyleInfo st = sheet.ComputeStyleInfo(editRow, editColumn, new StyleInfo(), null, modelRowIndex, modelColumnIndex, out CfExecutedResult _, false);    // Force compute of StyleInfo from CF.
                            if (st != null && st.Formatter != null)
                            {
                                string v = edVal == null ? null : edVal.ToString();
                                edVal = st.Formatter.Parse(v);
                                if (st.Formatter is IParseFormatSupport && sheet.Models.Style is IParseFormatSupport)
                                {
                                    IParseFormatSupport sParFmt = (IParseFormatSupport)st.Formatter;
                                    IParseFormatSupport mParFmt = (IParseFormatSupport)sheet.Models.Style;
                                    string fmt1 = string.Empty;
                                    IFormatProvider fp1 = null;
                                    sParFmt.GetParseFormat(editRow, editColumn, ref fmt1, ref fp1);
                                    mParFmt.SetParseFormat(sheet.GetModelRowFromViewRow(editRow), sheet.GetModelColumnFromViewColumn(editColumn), fmt1, fp1);
                                }
                                else if (sheet.Models.Style is IParseFormatSupport)
                                {
                                    IParseFormatSupport mParFmt = (IParseFormatSupport)sheet.Models.Style;
                                    mParFmt.SetParseFormat(sheet.GetModelRowFromViewRow(editRow), sheet.GetModelColumnFromViewColumn(editColumn), string.Empty, null);
                                }

                                if (edVal == null)
                                {
                                    edVal = v;
                                }
                                else if (sheet.IsTableTotalCell(editRow, editColumn))
                                {
                                    edVal = st.Formatter.Format(edVal);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // A failure while reading or parsing the value sets ok false. The whole
                        // write block is then skipped, but the editor is still released below.
                        ok = false;
                    }

                    if (ok)
                    {
                        // set hard commit flag and value
                        string modelValueToOvewrite = null;
                        // possibleHyperLink starts from the AutoCreateHyperlink feature and
                        // survives only for a valid, non-empty text value. That text is kept in
                        // modelValueToOvewrite.
                        bool possibleHyperLink = spreadControl.Features.AutoCreateHyperlink;

                        if (renderer != null)
                        {
                            // A host's value is judged by CellValue.IsValid rather than by the
                            // editor's IsValid.
                            hardCommit2 = cellValue.IsValid();

                            if (possibleHyperLink)
                            {
                                if (hardCommit2)
                                {
                                    // Only a non-empty Text value keeps the hyperlink candidate.
                                    // Empty text, an Empty value and every other type clear it.
                                    switch (cellValue.Type2)
                                    {
                                        case GrapeCity.CalcEngine.ValueType.Text:
                                            if (string.IsNullOrEmpty(cellValue.Text))
                                            {
                                                possibleHyperLink = false;
                                                break;
                                            }
                                            modelValueToOvewrite = cellValue.Text;
                                            break;
                                        case GrapeCity.CalcEngine.ValueType.Empty:
                                            possibleHyperLink = false;
                                            break;
                                        default:
                                            possibleHyperLink = false;
                                            break;
                                    }
                                }
                                else
                                {
                                    possibleHyperLink = false;
                                }
                            }
                        }
                        else
                        {
                            // A classic editor judges its own value. Only a non-empty string keeps
                            // the hyperlink candidate; null, "" and non-string values clear it.
                            hardCommit2 = activeEditor.IsValid(edVal);

                            if (possibleHyperLink)
                            {
                                if (hardCommit2)
                                {
                                    if (edVal == null)
                                    {
                                        possibleHyperLink = false;
                                    }
                                    else if (edVal is string)
                                    {
                                        if (((string)edVal).Length == 0)
                                        {
                                            possibleHyperLink = false;
                                        }
                                        else
                                        {
                                            modelValueToOvewrite = (string)edVal;
                                        }
                                    }
                                    else
                                    {
                                        possibleHyperLink = false;
                                    }
                                }
                                else
                                {
                                    possibleHyperLink = false;
                                }
                            }
                        }

                        if (possibleHyperLink)
                        {
                            // A cell that already has a hyperlink drops the candidate when
                            // CanCreateHyperlink rejects the new text.
                            if (sheet.Worksheet.GetHyperlink(editRow, editColumn) != null && !CreateHyperlinkCommand.CanCreateHyperlink(modelValueToOvewrite))
                                possibleHyperLink = false;
                        }

                        // positions
                        CellRange range = sheet.GetSelectedRange();
                        // r1 and c1 are the model coordinates of the edited cell, including group
                        // mapping. They feed the edit commands and the direct writes below.
                        int r1, c1;
                        GetEditCellModelIndexes(sheet, out r1, out c1);
                        // do the edit through undo
                        if (AllowUndoInternal)
                        {
                            Action act = null;

                            // When the value was judged invalid, nothing is written in the undo
                            // path. The editor is simply released.
                            if (hardCommit2)
                            {
                                // cv1 merges the two sources. With a classic editor, edVal is set
                                // into it; with a host, it carries the host's CellValue as read.
                                CellValue cv1 = cellValue;
                                if (renderer == null)
                                {
                                    cv1.SetValue(edVal);
                                }
                                Action temp;
                                bool customCommands;
                                Command[] comm;
                                // For an IUniversalCellType editor, the commands are fetched
                                // first. The last CellEditCommand in the array is wrapped as act,
                                // and the act == null checks below then keep it instead of
                                // building a default action.
                                if (customCommands = activeEditor is IUniversalCellType)
                                {
                                    // we will handle custom commands here. This will take priority over the default commands obtained from GetEditCommands.
                                    comm = UIHelper.GetEditCommands(sheet.Worksheet, r1, c1, isCommittingByTab, spreadControl.Features.AutoCreateCalculatedTableColumns,
                                        spreadControl.Features.AutoExpandTable, cv1, isEditing, null, isCommittingByEnter, renderer == null ? int.MinValue : renderer.NumberFormatInfo.BuiltInID, isTextBoxEditor, direction);
                                    if (comm != null)
                                    {
                                        for (int i = 0; i < comm.Length; i++)
                                        {
                                            CellEditCommand cec = comm[i] as CellEditCommand;
                                            if (cec != null)
                                            {
                                                act = new CellEditCommandUndoAction(cec);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    comm = null;
                                }
                                // Enter commit. The array-formula widening is the same as in the
                                // formula path, and both editor kinds write to the resulting range
                                // as EditMultipleCells.
                                if (isCommittingByEnter)
                                {
                                    bool multiEdit = false;
                                    if (range.RowCount == 1 && range.ColumnCount == 1)
                                    {
                                        bool multiEdit2;
                                        RangeReference outer;
                                        sheet.Worksheet.GetFormula(range.Row, range.Column, out multiEdit, out outer, true, out multiEdit2);
                                        if (multiEdit)
                                            range = new CellRange(outer);
                                    }
                                    if (renderer == null)
                                    {
                                        if (act == null)
                                        {
                                            act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, edVal, false, true, false);
                                        }

                                        temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                                    }
                                    else
                                    {
                                        if (act == null)
                                        {
                                            // Host on Enter. The host's CellValue, with its number
                                            // format and read-only state, fills rows range.Row to
                                            // range.Row + RowCount - 1.
                                            act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, ref cellValue, isEditing, renderer.NumberFormatInfo, renderer.IsReadOnly);
                                        }

                                        temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                                    }
                                }
                                else if (renderer != null)
                                {
                                    // Host without Enter. Tab fills the selection from Row to
                                    // Row2; any other key edits the single cell with the edit
                                    // number format and the direction.
                                    if (isCommittingByTab)
                                    {
                                        if (act == null)
                                        {
                                            act = new RangeEditUndoAction(sheet, range.Row, range.Column, range.Row2, range.Column2, ref cellValue, isEditing, renderer.NumberFormatInfo, renderer.IsReadOnly);
                                        }

                                        temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                                    }
                                    else
                                    {
                                        if (act == null)
                                        {
                                            act = new CellEditUndoAction(sheet, editRow, editColumn, ref cellValue, isEditing, editNumberFormat, renderer.NumberFormatInfo, renderer.IsReadOnly, direction);
                                        }

                                        temp = spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                                    }
                                }
                                else
                                {
                                    // Classic editor without Enter. Tab writes edVal across the
                                    // selection with the edited cell as anchor; otherwise the
                                    // single cell gets edVal together with the captured parse
                                    // format.
                                    if (isCommittingByTab)
                                    {
                                        if (act == null)
                                        {
                                            act = new RangeEditUndoAction(sheet, editRow, editColumn, range.Row, range.Column, range.Row2, range.Column2, edVal, false, false, false);
                                        }

                                        temp = spreadControl.ApplyResolveAction(act, ActionType.EditMultipleCells);
                                    }
                                    else
                                    {
                                        if (act == null)
                                        {
                                            act = new CellEditUndoAction(sheet, editRow, editColumn, edVal, false, editFormat, editFormatProvider, fmt, fp, hasParseFormat, false, direction);
                                        }

                                        temp = spreadControl.ApplyResolveAction(act, ActionType.EditCell);
                                    }
                                }
                                // Same replacement test as in the formula path. Auto-fit is
                                // switched off here, so the final AutoFitRow call does not run
                                // after this path.
                                hardCommit = !object.ReferenceEquals(act, temp);
                                act = temp;
                                performAutoFit = false;
                                try
                                {
                                    // When the edit came from the formula bar, allowUserFormulas is
                                    // forced on while the action runs and restored afterwards.
                                    // Code run during the action therefore sees user formulas
                                    // allowed, as for any formula-bar edit.
                                    bool savedAllowUserFormulas = allowUserFormulas;
                                    if (blFormulaEditor)
                                        allowUserFormulas = true;
                                    // Tables overlapping the range are compacted in place, keeping
                                    // only bound tables that do not allow new rows. For example,
                                    // [A bound without add-new, B unbound, C bound without
                                    // add-new] becomes [A, C]. When none qualify, tables becomes
                                    // null.
                                    GrapeCity.Spreadsheet.Table[] tables = sheet.Worksheet.Tables.Query(range.Row, range.Column, range.Row2, range.Column2, true);
                                    // keep only bound tables which do not allow new rows
                                    if (tables != null)
                                    {
                                        int count = 0;
                                        for (int i = 0; i < tables.Length; i++)
                                        {
                                            if (tables[i].IsBinding() && !tables[i].DataAllowAddNew)
                                            {
                                                if (count != i)
                                                    tables[count] = tables[i];
                                                count++;
                                            }
                                        }
                                        if (count > 0)
                                        {
                                            Array.Resize(ref tables, count);
                                        }
                                        else
                                        {
                                            tables = null;
                                        }
                                    }
                                    // The action is performed directly when it was replaced, or
                                    // when no such table is involved and the value is Empty.
                                    // Enabled is set true first so the action runs.
                                    if (hardCommit || (tables == null && cellValue.Type2 == GrapeCity.CalcEngine.ValueType.Empty))
                                    {
                                        act.Enabled = true;
                                        if (act is UndoAction undoAct)
                                        {
                                            ok = UndoManager.PerformUndoAction(undoAct);
                                        }
                                        else
                                        {
                                            act.PerformAction(this);
                                        }
                                    }
                                    else
                                    {
                                        //use custom edit commands.
                                        if (!customCommands)
                                            comm = UIHelper.GetEditCommands(sheet.Worksheet, r1, c1, isCommittingByTab, spreadControl.Features.AutoCreateCalculatedTableColumns,
                                                spreadControl.Features.AutoExpandTable, cv1, isEditing, null, isCommittingByEnter, renderer == null ? int.MinValue : renderer.NumberFormatInfo.BuiltInID, isTextBoxEditor, direction);

                                        // When a custom editor supplied no commands, or
                                        // GetEditCommands returns null, the action goes through
                                        // UndoManager.Perform. Otherwise the commands are
                                        // executed, which also covers table expansion and
                                        // calculated columns.
                                        if (comm == null)
                                            ok = UndoManager.Perform(act);
                                        else
                                            ok = UndoManager.Execute(comm);
                                    }
                                    if (blFormulaEditor)
                                        allowUserFormulas = savedAllowUserFormulas;
                                }
                                catch
                                {
                                    ok = false;
                                }
                            }
                        }
                        else
                        {
                            // just do a parse and set operation
                            try
                            {
                                // Without undo the value is written only when it is valid.
                                // Commands still take priority when GetEditCommands returns any,
                                // but here they always get the default direction and a false
                                // text-box flag.
                                if (hardCommit2)
                                {
                                    CellValue cv1 = cellValue;
                                    if (renderer == null)
                                    {
                                        cv1.SetValue(edVal);
                                    }
                                    Command[] comm = UIHelper.GetEditCommands(sheet.Worksheet, r1, c1, isCommittingByTab, spreadControl.Features.AutoCreateCalculatedTableColumns,
                                        spreadControl.Features.AutoExpandTable, cv1, isEditing, null, isCommittingByEnter, renderer == null ? int.MinValue : renderer.NumberFormatInfo.BuiltInID, false, default(GrapeCity.Spreadsheet.Direction));
                                    if (comm == null)
                                    {
                                        if (renderer != null)
                                        {
                                            if (cellValue.IsValid())
                                            {
                                                // A host's built-in number format is applied to the
                                                // cell only when its id is nonzero and the style
                                                // model is a WorksheetStyleModel. The CellValue is
                                                // then stored with SetCalcValue.
                                                NumberFormat numberFormat = renderer.NumberFormatInfo;
                                                if (numberFormat.BuiltInID != 0)
                                                {
                                                    WorksheetStyleModel worksheetStyleModel = sheet.StyleModel as WorksheetStyleModel;
                                                    if (worksheetStyleModel != null)
                                                        sheet.Worksheet.Cells[r1, c1].ApplyNumberFormat(numberFormat);
                                                }
                                                sheet.SetCalcValue(r1, c1, ref cellValue);
                                            }
                                        }
                                        else
                                        {
                                            // A classic editor's value is stored as an object at
                                            // the model coordinates.
                                            sheet.SetValue(r1, c1, edVal, false);
                                        }
                                    }
                                    else
                                    {
                                        UndoManager.Execute(comm);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception from the direct write is reported as
                                // InvalidCellValue. The exception is passed along with the default
                                // message.
                                if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellValue, editRow, editColumn, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellValue"), ex, false))
                                {
                                    spreadControl.RaiseEditError(this, EditError.InvalidCellValue, editRow, editColumn);
                                }
                            }
                        }
                    }

                }

                // set focus
                if (FocusTarget != null && FocusTarget.Visible)
                    FocusTarget.Focus();
                else if (!focusLocked && spreadControl.ContainsFocus)
                    spreadControl.Focus();

                // Teardown after the write: the IME mode is synced unless drag fill is suppressed,
                // the control leaves edit mode, and the editor control is released without being
                // re-entered.
                if (editorControl != null)
                {
                    if (!dragFillSuppressed)
                        SyncImeMode();
                    spreadControl.HandleEditModeOff();
                    ReleaseEditorControl(false);
                }
                // Cached fonts are disposed after the editor control is released. Clearing
                // activeEditor afterwards makes the guard at the top fail until a new editor
                // starts.
                DisposeCachedFonts();

                activeEditor = null;
                generalCellType = null;
                // Row height is fitted for the single cached active cell, and only when auto-fit
                // survived the earlier steps.
                if (performAutoFit)
                    sheet.Worksheet.AutoFitRow(this.cachedActiveRow, this.cachedActiveColumn, this.cachedActiveRow, this.cachedActiveColumn, false, true);
                RefreshSelection(false);

                // Clearing the flag last means any call that arrived during teardown was ignored
                // rather than queued.
                editingStopped = false;
            }
        }

        /// <summary>
        /// The model coordinates of the cell being edited. In a grouped data model the row is
        /// further mapped through the group index.
        /// </summary>
        private void GetEditCellModelIndexes(SheetView sheet, out int modelRow, out int modelColumn)
        {
            // View indexes are mapped to model indexes. In a GroupDataModel the row is mapped once
            // more through GetIndex, so a grouped row such as view row 5 resolves to its
            // underlying data row.
            modelRow = sheet.GetModelRowFromViewRow(editRow);
            modelColumn = sheet.GetModelColumnFromViewColumn(editColumn);
            GroupDataModel groupModel = sheet.DataModel as GroupDataModel;
            if (groupModel != null)
            {
                modelRow = groupModel.GetIndex(modelRow);
            }
        }

        /// <summary>
        /// Ends editing without reading or writing any value. It uses the same guard as CommitEdit,
        /// but moves focus before UnhookEditingEvents and restores drag fill afterwards when drag
        /// fill is not suppressed.
        /// </summary>
        void CloseEditor(object sender, EventArgs e)
        {
            // Runs only while an editor is active and no teardown is already in progress. Setting
            // editingStopped at once makes nested calls return.
            if (activeEditor != null && !editingStopped)
            {
                editingStopped = true;

                if (!dragFillSuppressed)
                    SyncImeMode();

                spreadControl.HandleEditModeOff();
                DetachEditorEvents();

                if (FocusTarget != null && FocusTarget.Visible)
                    FocusTarget.Focus();
                else if (!focusLocked && spreadControl.ContainsFocus)
                    spreadControl.Focus();

                UnhookEditingEvents();
                // The editor control is released with replaceEditor false, so a reusable editor is
                // hidden and any other editor is disposed.
                ReleaseEditorControl();

                activeEditor = null;
                generalCellType = null;
                DisposeCachedFonts();

                if (!dragFillSuppressed)
                    RestoreDragFill();
                RefreshSelection(false);
                editingStopped = false;
            }
        }

        /// <summary>
        /// Removes the overlay and the editors first, ignoring any failure. A reusable editor
        /// (IReuseEditorControl or a host) is then either re-entered on the same cell or hidden and
        /// dropped without disposal. Any other editor control is removed from the control
        /// collection and disposed.
        /// </summary>
        internal void ReleaseEditorControl(bool replaceEditor = false)
        {
            // remove the custom editor 
            try
            {
                // Overlay removal and ReleaseEditors are wrapped in a catch-all, so a failure
                // there does not stop the editor control from being released.
                if (spreadControl != null && spreadControl.Controls.Contains(editorOverlay))
                    spreadControl.Controls.Remove(editorOverlay);
                this.ReleaseEditors();
            }
            catch
            {
            }

            if (editorControl != null)
            {
                IEditorHost renderer = editorControl as IEditorHost;
                if (activeEditor is IReuseEditorControl || renderer != null)
                {
                    // flag records whether the editor is inside the control and currently focused.
                    // Focus is then moved to the control before the editor is hidden, so keyboard
                    // focus stays within the grid.
                    bool flag = spreadControl != null && spreadControl.Controls.Contains(editorControl) && editorControl.Focused;
                    if (replaceEditor && renderer != null)
                    {
                        // With replaceEditor and a host, the host re-enters the current cell using
                        // the cached sheet view's worksheet and the editing model indexes.
                        // EditingSheetViewIndex is left as it is, because the method returns.
                        SheetView sheetView = this.cachedSheetView;
                        if (sheetView != null)
                            renderer.EnterCell(sheetView.Worksheet, EditingRowModelIndex, EditingColumnModelIndex, null);
                        if (flag)
                            spreadControl.Focus();
                    }
                    else
                    {
                        this.DetachEditorEvents();
                        if (flag)
                            spreadControl.Focus();
                        // The reusable control is hidden, disabled and has its font cleared, then
                        // the reference is dropped without Dispose. EditingSheetViewIndex is reset
                        // to -1 at the same time.
                        editorControl.Visible = false;
                        editorControl.Enabled = false;
                        editorControl.Font = null;
                        editorControl = null;
                        EditingSheetViewIndex = -1;
                    }
                    // Returning here skips the removal and disposal below, which apply only to
                    // editors that are not reused.
                    return;
                }
            }
            if (editorControl != null)
            {
                // remove the old editor control
                try
                {
                    if (spreadControl != null && spreadControl.Controls.Contains(editorControl))
                    {
                        // move focus to the Spread if the editor control has it to prevent event loss for the RemoveHandlers.
                        if (editorControl.Focused)
                            spreadControl.Focus();

                        // The control is removed from the control collection after focus has
                        // moved, per the comment above.
                        spreadControl.Controls.Remove(editorControl);
                    }
                }
                catch
                {
                    // Set enabled here to false to make sure the control will not raise its data entry events so we can kill it
                    try
                    {
                        editorControl.Enabled = false;
                    }
                    catch
                    {
                    }
                }

                // Disposal happens only if the control is still referenced. Events are detached
                // and the font cleared before Dispose.
                if (editorControl != null)
                {
                    // dispose old control
                    this.DetachEditorEvents();
                    editorControl.Font = null;
                    editorControl.Dispose();
                    editorControl = null;
                }
            }

            // Reached only for editors that are not reused. The index is reset so no sheet view
            // counts as being edited.
            EditingSheetViewIndex = -1;
        }

        //---------------------------------------------------------
        void OnInvalidHyperlink(object sender, System.EventArgs e)
        {
            // b is true when RaiseErrorWithDefaults reports the error as handled. Only when it is
            // false is RaiseEditError raised as well.
            bool b = spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidHyperlink, editRow, editColumn, SpreadResources.ResourceStrings2.GetString("EditError.InvalidHyperlink"), null, false);
            if (!b)
                spreadControl.RaiseEditError(this, EditError.InvalidHyperlink, editRow, editColumn);
            // The hyperlink event's Cancel mirrors b, so the editor learns whether the error was
            // handled.
            if (e is InvalidHyperLinkEventArgs)
                ((InvalidHyperLinkEventArgs)e).Cancel = b;
        }

        //---------------------------------------------------------
        void HandleEditorEvent(object sender, System.EventArgs e)
        {
            // Forwards editor focus to the control's EditorFocused event, together with the editor
            // control and the edited cell.
            spreadControl.RaiseEditorFocused(this, editorControl, editRow, editColumn);
        }

        //---------------------------------------------------------
        void OnUserError(object sender, FarPoint.Win.SuperEdit.UserErrorEventArgs e)
        {
            // The user error is reported as InvalidCellData, with the editor's own ErrorInfo as
            // the message instead of a resource string.
            if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellData, editRow, editColumn, e.ErrorInfo, null, false))
            {
                spreadControl.RaiseEditError(this, EditError.InvalidCellData, editRow, editColumn);
            }
        }

        //---------------------------------------------------------
        void OnInvalidCellData(object sender, System.EventArgs e)
        {
            // Reported as InvalidCellData with the resource message. RaiseEditError follows only
            // when the first call returns false.
            if (!spreadControl.RaiseErrorWithDefaults(this, true, EditError.InvalidCellData, editRow, editColumn, SpreadResources.ResourceStrings2.GetString("EditError.InvalidCellData"), null, false))
            {
                spreadControl.RaiseEditError(this, EditError.InvalidCellData, editRow, editColumn);
            }
        }

        //---------------------------------------------------------
        void OnHyperlinkClicked(object sender, System.EventArgs e)
        {
            // The sender is cast to FpHyperlink. link is empty when Links is null or ActiveLink is
            // not below its length, for example index 3 with two links.
            FpHyperlink hl = (FpHyperlink)sender;
            int nIndex = hl.ActiveLink;
            string link = hl.Links != null && nIndex < hl.Links.Length ? hl.Links[nIndex] : string.Empty;

            // this handler only handles visits within the cell of the hyper link
            spreadControl.RaiseHyperLinkClicked(this, (System.Windows.Forms.Control)sender, editRow, editColumn, nIndex, link);
            // After the hyperlink event, a ButtonClicked event is raised for the same cell and
            // sender.
            spreadControl.RaiseButtonClicked(this, (System.Windows.Forms.Control)sender, editRow, editColumn);
        }
    }
}
