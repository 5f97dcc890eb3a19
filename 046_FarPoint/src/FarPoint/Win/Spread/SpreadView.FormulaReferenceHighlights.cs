/*
 * Keeps the formula text box in step with the cell at a given model row and column, paints formula
 * reference borders and lines between linked cells, builds an autocomplete list from a column's
 * neighbouring text, and tracks whether modeless forms are open. SyncFormulaTextBox reads the
 * sheet's formula, style and cell type and writes display text and a read-only state into
 * FormulaTextBox. It records the synced cell in editRowIndex/editColumnIndex so later calls for
 * the same cell can be skipped. The paint methods share the hitTestState and border renderer
 * objects, setting their fields before each Paint call and resetting them after. The autocomplete
 * cache and the modeless-form depth counter persist between calls and are rebuilt or unwound only
 * when their conditions change.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

using GrapeCity.CalcEngine;
using System.Runtime.Versioning;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using OperationMode = FarPoint.Win.Spread.OperationMode;
using GrapeCity.Spreadsheet.UI;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Content of Sheet in Spread.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, global::IPageLayoutMetrics
    {
        /// <summary>
        /// Refreshes FormulaTextBox from the cell at model (row, col), choosing between a masked
        /// value, formatted plain text, an array formula in braces, or a formula prefixed with "=".
        /// When force is true, every early-exit check below is bypassed and the text box is
        /// rewritten even for the same cell.
        /// </summary>
        internal void SyncFormulaTextBox(int row, int col, bool force)
        {
            // Without force, the sync is skipped while the control reports IsInitialized or
            // LayoutDeferred, and when the requested cell is the one last synced.
            if (force == false)
            {
                if (spreadControl.IsInitialized)
                    return;
                if (spreadControl.LayoutDeferred)
                    return;
                if (row == editRowIndex && col == editColumnIndex)
                    return;
            }
            // formulaSource is cleared on every call that gets past the gating, even if
            // FormulaTextBox is null or no cell is found.
            this.formulaSource = null;
            if (FormulaTextBox != null)
            {
                SheetView sheet = GetSheetView();
                if (sheet == null)
                    return;

                // On a chart sheet no cell text is shown. The box becomes editable only when
                // exactly one drawing object is selected and its unique shape supports formulas;
                // otherwise it is read-only.
                if (sheet.IsChartsheet)
                {
                    var worksheet = sheet.Worksheet;
                    bool available = worksheet.Drawing.SelectedDrawingObjectCount == 1;
                    if (available)
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape shape = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetUniqueSelectedShape(worksheet.Drawing.SelectedDrawingObjects[0]);
                        available = shape != null && shape.IsSupportedFormula();
                    }
                    FormulaTextBox.ReadOnly = !available;

                    return;
                }

                // A negative row or column means there is no target cell; that case is handled by
                // the final else branch.
                if (row > -1 && col > -1)
                {
                    global::SpreadWorkbookImpl workbook = sheet.Worksheet.WorkbookImpl;
                    if (workbook == null)
                    {
                        return;
                    }

                    // When the sheet cannot report row or column visibility, the box is emptied
                    // but the cell is still recorded as synced, so a non-forced call for the same
                    // cell returns early.
                    if (sheet != null && (!sheet.IsRowVisibleAvailable || !sheet.IsColumnVisibleAvailable))
                    {
                        FormulaTextBox.SetFormulaText(string.Empty, false, true);
                        editRowIndex = row;
                        editColumnIndex = col;
                        return;
                    }

                    Cell cell = null;
                    try
                    {
                        // Model indices are mapped to view indices before indexing Cells. A
                        // negative result or any exception leaves cell null.
                        int rowIndex = sheet.GetViewRowFromModelRow(row);
                        if (rowIndex >= 0)
                        {
                            int columnIndex = sheet.GetViewColumnFromModelColumn(col);
                            if (columnIndex >= 0)
                            {
                                cell = sheet.Cells[rowIndex, columnIndex];
                            }
                        }
                    }
                    catch { }

                    // Returning here does not update editRowIndex/editColumnIndex, so a later
                    // non-forced call for the same cell tries again.
                    if (cell == null)
                    {
                        return;
                    }

                    // Cells whose TextCellType has a non-zero PasswordChar show one mask character
                    // per character of cell.Text. For example, a five-character text with '*'
                    // shows "*****". The box is then locked and read-only.
                    TextCellType p = cell.CellType as TextCellType;
                    if (p != null && p.PasswordChar != 0)
                    {
                        FormulaTextBox.SetFormulaText(string.Empty.PadRight(cell.Text.Length, p.PasswordChar), false, true);
                        FormulaTextBox.IsTextLocked = true;
                        this.FormulaTextBox.ReadOnly = true;
                    }
                    else
                    {
                        // Read-only operation mode forces ReadOnly. IsTextLocked is only cleared
                        // in the editable branch.
                        if (sheet.OperationMode == OperationMode.ReadOnly)
                        {
                            this.FormulaTextBox.ReadOnly = true;
                        }
                        else
                        {
                            FormulaTextBox.IsTextLocked = false;
                            // When the sheet is protected and the cell's style is locked, ReadOnly
                            // is left at whatever value it already had. Otherwise,
                            // IsActiveCellEditable decides.
                            if (!sheet.Protect || !sheet.GetStyleFormat(row, col, false).Protection.Locked)
                            {
                                if (!IsActiveCellEditable(sheet))
                                {
                                    this.FormulaTextBox.ReadOnly = true;
                                }
                                else
                                {
                                    this.FormulaTextBox.ReadOnly = false;
                                }
                            }
                        }
                    }

                    if (!FormulaTextBox.IsTextLocked)
                    {
                        // A non-empty result means the cell belongs to a dynamic array range. Its
                        // Row/Column give the anchor cell that holds the formula.
                        Reference dataRange = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).GetDynamicArrayRange(row, col, false, false);

                        // The cell has no formula, no array formula and is not part of a dynamic
                        // array range, so plain value text is shown.
                        if (string.IsNullOrEmpty(cell.Formula) && string.IsNullOrEmpty(cell.FormulaArray) && dataRange.IsEmpty())
                        {
                            if (cell.Editor != null)
                            {
                                // An editor that throws while validating is treated as rejecting
                                // the value, which shows an empty box unless the cell is a barcode
                                // cell.
                                bool isValid = false;
                                try
                                {
                                    isValid = cell.Editor.IsValid(cell.Value);
                                }
                                catch { }

                                if (isValid || cell.CellType is FarPoint.Win.Spread.CellType.BarCodeCellType)
                                {
                                    this.FormulaTextBox.SetFormulaText(cell.Text, false, true);
                                }
                                else
                                {
                                    this.FormulaTextBox.SetFormulaText(string.Empty, false, true);
                                }
                            }
                            else if (((spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0 && cell.CellType == null)
                                || cell.CellType is FarPoint.Win.Spread.CellType.UniversalCellType)
                            {
                                // Applies when the Style legacy flag is off and the cell has no
                                // cell type, or when it is a UniversalCellType. The value is
                                // formatted with the style's formatter under the current culture
                                // rather than taken from cell.Text.
                                GrapeCity.Spreadsheet.StyleFormat style = sheet.GetStyleFormat(row, col);

                                GrapeCity.Spreadsheet.IFormatter formatter = style.GetFormatter((GrapeCity.Spreadsheet.IWorkbook)workbook, System.Globalization.CultureInfo.CurrentCulture);
                                object value = cell.Value;

                                // UnquotePrefix is added to the workbook's own format options; the
                                // quote prefix is re-added below from the style flag.
                                FormatResult r = formatter.Format(value, ((GrapeCity.Spreadsheet.Workbook)workbook).FormatOptions | FormatOptions.UnquotePrefix);
                                if (r.Success)
                                {
                                    // A style with QuotePrefix shows a leading apostrophe, e.g.
                                    // formatted text 123 becomes "'123". If formatting fails, the
                                    // raw value's ToString is used and null becomes an empty
                                    // string.
                                    FormulaTextBox.SetFormulaText(style.QuotePrefix ? "'" + r.Text : r.Text, false, true);
                                }
                                else
                                {
                                    FormulaTextBox.SetFormulaText(value != null ? value.ToString() : string.Empty, false, true);
                                }

                                // The colour is reset to black because a spill cell may have left
                                // the text gray.
                                SetFormulaTextColor(System.Drawing.Color.Black);
                            }
                            else
                            {
                                FormulaTextBox.SetFormulaText(cell.Text, false, true);
                            }
                        }
                        else
                        {
                            // Array formulas are only looked up when the active sheet's worksheet
                            // reports that it contains any. Otherwise isArrayFormula stays false
                            // and the ordinary path runs.
                            bool isArrayFormula = false;

                            if (Sheets[activeSheet].Worksheet.ContainArrayFormula())
                            {
                                string arrayFormula = Sheets[activeSheet].Worksheet.GetFormula(row, col, out isArrayFormula, out _, false, out _);
                                if (!spreadControl.Enabled)
                                    IsFormulaLocked = true;
                                if (isArrayFormula)
                                {
                                    // The same array formula SUM(A1:A3) shows as "=SUM(A1:A3)"
                                    // while editing and as "{=SUM(A1:A3)}" otherwise.
                                    if (EditMode)
                                    {
                                        this.FormulaTextBox.SetFormulaText("=" + arrayFormula, false, true);
                                    }
                                    else
                                    { 
                                        this.FormulaTextBox.SetFormulaText("{=" + arrayFormula + "}", false, true);
                                    }
                                }
                            }

                            if (!isArrayFormula)
                            {
                                // A disabled control marks the formula as locked. This assignment
                                // is never undone in this method.
                                if (!spreadControl.Enabled)
                                    IsFormulaLocked = true;

                                int r, c;
                                // For a dynamic array cell, the formula is read from the range's
                                // anchor, not from the selected cell.
                                if (dataRange.IsEmpty())
                                {
                                    r = row;
                                    c = col;
                                }
                                else
                                {
                                    r = dataRange.Row;
                                    c = dataRange.Column;
                                    // A negative column is bitwise-complemented back to an index,
                                    // e.g. -4 becomes 3.
                                    if (c < 0) c = ~c; // acticve column index in left and merged cell
                                }

                                string f_text;
                                // A worksheet-backed model reads the formula in the sheet's
                                // reference style, A1 or R1C1. Other models fall back to
                                // sheet.GetFormula.
                                if (sheet.DataModel is WorksheetDataModel)
                                {
                                    f_text = sheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1 ?
                                       ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Cells[r, c].Formula :
                                       ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Cells[r, c].FormulaR1C1;
                                }
                                else
                                {
                                    f_text = sheet.GetFormula(r, c);
                                }

                                string text = "=" + f_text;

                                // The text is written only when it changes, so repeated syncs of
                                // the same formula do not reset the box. The third argument
                                // follows EditMode here, unlike the other calls.
                                if (FormulaTextBox.Text != text)
                                {
                                    this.FormulaTextBox.SetFormulaText(text, false, EditMode);
                                }

                                // Gray marks a cell that shows its anchor's formula. For example,
                                // with an anchor at (1,1) and the selection at (3,1), the text is
                                // gray; the anchor itself is black.
                                System.Drawing.Color color = (row == r && col == c) ? System.Drawing.Color.Black : System.Drawing.Color.Gray;
                                SetFormulaTextColor(color);
                            }
                        }
                    }
                    else if (editingStopped)
                    {
                        // For a locked (masked) box, text is rewritten only after editing has
                        // stopped. IsTextLocked is lifted just for this write and restored in
                        // finally even if SetFormulaText throws.
                        FormulaTextBox.IsTextLocked = false;
                        try
                        {
                            FormulaTextBox.SetFormulaText(cell.Text, false, true);
                        }
                        finally
                        {
                            FormulaTextBox.IsTextLocked = true;
                        }
                    }
                    // Records the synced cell for the same-cell early exit at the top.
                    this.editRowIndex = row;
                    this.editColumnIndex = col;
                }
                else
                {
                    // A negative row or column only changes the box when the sheet has no rows or
                    // no columns, in which case it becomes read-only.
                    if (sheet.RowCount == 0 || sheet.ColumnCount == 0)
                    {
                        this.FormulaTextBox.ReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// Recolours the entire text while keeping the user's caret and selection. isFormatting is
        /// held true during the change and then restored to its previous value rather than forced
        /// to false.
        /// </summary>
        private void SetFormulaTextColor(System.Drawing.Color color)
        {
            // The comparison uses SelectionColor, so it reflects only the current selection's
            // colour, not every character.
            if (FormulaTextBox.SelectionColor != color)
            {
                bool flag = FormulaTextBox.isFormatting;

                FormulaTextBox.isFormatting = true;
                int selStart = FormulaTextBox.SelectionStart;
                int selLength = FormulaTextBox.SelectionLength;
                // SelectionColor applies only to selected text, so everything is selected first,
                // then the saved start and length are put back.
                FormulaTextBox.SelectAll();
                FormulaTextBox.SelectionColor = color;
                FormulaTextBox.SelectionStart = selStart;
                FormulaTextBox.SelectionLength = selLength;
                FormulaTextBox.isFormatting = flag;
            }
        }

        /// <summary>
        /// For each entry in hiddenRows that matches the current sheet name, draws a line from each
        /// precedent cell to that entry's cell, using hitTestState as the painter. c1 and c2 are
        /// passed through to CalculateRangeRectangle.
        /// </summary>
        private void PaintSheetReferenceHighlights(Graphics g, int c1, int c2)
        {
            SheetView view = GetSheetView();
            if (view == null)
            {
                return;
            }
            // Nothing is drawn without a view, without entries, or when the owner's model is not a
            // DefaultSheetDataModel.
            if (this.hiddenRows == null)
            {
                return;
            }
            if (this.hiddenRows.Count == 0)
            {
                return;
            }
            Model.DefaultSheetDataModel dataModel = this.Owner.SheetDataModel as Model.DefaultSheetDataModel;
            if (dataModel == null)
            {
                return;
            }
            foreach (SpreadView.CellLocationKey selectionPointers in this.hiddenRows)
            {
                string sheetName = view.SheetName;
                if (selectionPointers.Text.Equals(sheetName))
                {
                    // The entry's Location is passed to Reference as (Y, X), while each returned
                    // precedent point is passed as (X, Y).
                    int model1 = selectionPointers.Location.Y;
                    int model2 = selectionPointers.Location.X;
                    System.Collections.Generic.List<Point> pointList = view.Worksheet.GetPrecedentPoints(model1, model2);
                    if (pointList.Count != 0)
                    {
                        int hOffset;
                        int vOffset;
                        bool hsplit;
                        bool hasSplit;
                        // An empty rectangle means the target cell is not in view, so none of its
                        // precedents are drawn.
                        Rectangle measRect = CalculateRangeRectangle(c1, c2, new Reference(model1, model2), true, out hOffset, out vOffset, out hsplit, out hasSplit, false);
                        if (measRect != System.Drawing.Rectangle.Empty)
                        {
                            // End sits 10 pixels into the cell on each axis, or width/height minus
                            // 1 for smaller cells. For example, X=50, hOffset=0 and width 64 give
                            // 60; width 6 gives 55.
                            hitTestState.End = new System.Drawing.Point(measRect.X + hOffset + (measRect.Width > 10 ? 10 : measRect.Width - 1), measRect.Y + vOffset + (measRect.Height > 10 ? 10 : measRect.Height - 1));
                            foreach (Point point in pointList)
                            {
                                // Start is recomputed for every precedent the same way, and
                                // hitTestState.Paint draws from Start to the shared End.
                                // Precedents with an empty or zero-sized rectangle are skipped.
                                Rectangle vpRect = CalculateRangeRectangle(c1, c2, new Reference(point.X, point.Y), true, out hOffset, out vOffset, out hasSplit, out hsplit, false);
                                if (vpRect != System.Drawing.Rectangle.Empty)
                                {
                                    this.hitTestState.Start = new System.Drawing.Point(vpRect.X + hOffset + (vpRect.Width > 10 ? 10 : vpRect.Width - 1), vpRect.Y + vOffset + (vpRect.Height > 10 ? 10 : vpRect.Height - 1));
                                    if (vpRect.Height > 0 && vpRect.Width > 0)
                                        this.hitTestState.Paint(g, 0, 0, 0, 0, true, true, true, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Paint focus indicator for measured selections.
        /// </summary>        
        /// <param name="g">The Graphics on which paint.</param>
        /// <param name="rowPaneIndex">Index for rowpane which paints.</param>
        /// <param name="colPaneIndex">Index for columnpane which paints.</param>
        private void PaintSheetReferenceOutlines(Graphics g, int rowPaneIndex, int colPaneIndex)
        {
            SheetView sheet = this.GetSheetView();
            if (sheet == null)
            {
                return;
            }
            if (this.columnFilterList == null)
            {
                return;
            }
            if (this.columnFilterList.Count == 0)
            {
                return;
            }
            if (!(this.Owner.SheetDataModel is Model.DefaultSheetDataModel) || this.Owner.SheetDataModel == null)
            {
                return;
            }
            // Painting is clipped to this pane's rectangle taken from the viewport layout. The
            // graphics state is saved first and restored after the loop, so the clip does not leak
            // to later painting.
            global::GridLayout2 calculator = this.GetViewportLayout(true);
            Rectangle clip = new System.Drawing.Rectangle(calculator.GetColumnStart(colPaneIndex), calculator.GetRowStart(rowPaneIndex), calculator.GetColumnSize(colPaneIndex), calculator.GetRowSize(rowPaneIndex));
            GraphicsState graphicsState = g.Save();
            g.IntersectClip(clip);

            string sheetName = sheet.SheetName;
            foreach (SpreadView.CellLocationKey selectionPointers in this.columnFilterList)
            {
                if (selectionPointers.Text.Equals(sheetName))
                {
                    // This mirrors PaintSheetReferenceHighlights with the direction reversed.
                    // Dependents of each columnFilterList entry are looked up, Start is fixed at
                    // the entry's cell, and End moves to each dependent.
                    List<Point> pointList = sheet.Worksheet.GetDependentPoints(selectionPointers.Location.Y, selectionPointers.Location.X);
                    if (pointList.Count != 0)
                    {
                        int hOffset;
                        int vOffset;
                        bool hSplit;
                        bool hasSplit;
                        Rectangle measRect = CalculateRangeRectangle(rowPaneIndex, colPaneIndex, new Reference(selectionPointers.Location.Y, selectionPointers.Location.X), true, out hOffset, out vOffset, out hSplit, out hasSplit, false);
                        if (measRect != Rectangle.Empty)
                        {
                            // The same 10-pixel inset rule as End in PaintSheetReferenceHighlights
                            // applies: min(10, size-1) on each axis.
                            hitTestState.Start = new System.Drawing.Point(measRect.X + hOffset + (measRect.Width > 10 ? 10 : measRect.Width - 1), measRect.Y + vOffset + (measRect.Height > 10 ? 10 : measRect.Height - 1));
                            if (measRect != Rectangle.Empty)
                            {
                                foreach (Point point in (System.Collections.Generic.IEnumerable<Point>)pointList)
                                {
                                    // Dependent points are again passed as (X, Y), opposite to the
                                    // entry's (Y, X) Location.
                                    System.Drawing.Rectangle viewportRectangle = CalculateRangeRectangle(rowPaneIndex, colPaneIndex, new Reference(point.X, point.Y), true, out hOffset, out vOffset, out hasSplit, out hSplit, false);
                                    if (viewportRectangle != System.Drawing.Rectangle.Empty)
                                    {
                                        this.hitTestState.End = new System.Drawing.Point(viewportRectangle.X + hOffset + (viewportRectangle.Width > 10 ? 10 : viewportRectangle.Width - 1), viewportRectangle.Y + vOffset + (viewportRectangle.Height > 10 ? 10 : viewportRectangle.Height - 1));
                                        if (viewportRectangle.Height > 0 && viewportRectangle.Width > 0)
                                            this.hitTestState.Paint(g, 0, 0, 0, 0, true, true, true, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            g.Restore(graphicsState);
        }

        /// <summary>
        /// Paints the focus indicator around the ranges referenced by the formula editor.
        /// </summary>
        /// <param name="g">The Graphics to paint on.</param>
        /// <param name="rowPaneIndex">The row pane index to paint.</param>
        /// <param name="colPaneIndex">The col pane index to paint.</param> 
        private void PaintFormulaRangeFocus(System.Drawing.Graphics g, int rowPaneIndex, int colPaneIndex)
        {
            global::IFormulaEditor2 editor = FormulaEditor;
            // Nothing is painted without an editor, when HasSheetView() is true, or while a
            // modeless form is open.
            if (editor == null || HasSheetView() || IsModelessFormShowing) return;

            Rectangle rect = Rectangle.Empty;
            // The editor must have references, and its sheet must belong to this view's Sheets
            // collection.
            if (editor.References == null || editor.References.Count == 0 ||
                !this.Sheets.Contains(editor.SheetView))
                return;

            List<RangeReference> ranges = editor.References;
            for (int i = 0; i < ranges.Count; i++)
            {
                CellRange range = new CellRange(ranges[i]);

                // A reference that overlaps a merged block is widened to the merged cell's full
                // extent, so the indicator wraps the whole merged cell.
                Reference reference = editor.SheetView.Worksheet.LayoutManager.FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
                if (!reference.IsEmpty())
                    range = new CellRange(reference);

                // When formula input is not active and the editor cannot copy, the method returns,
                // so none of the remaining references are painted either.
                if (IsFormulaInputActive || (editor != null && editor.CanCopy))
                {
                    rect = this.GetCellRangeRectangle(range, rowPaneIndex, colPaneIndex, true, false);
                }
                else
                {
                    return;
                }

                if (!rect.IsEmpty)
                {
                    Rectangle viewRect = GetViewportRectangle(rowPaneIndex, colPaneIndex, false);
                    // The current clip is captured and put back with SetClip after each reference,
                    // so intersecting with one viewport does not narrow the clip for the next.
                    Region clip = g.Clip;
                    g.IntersectClip(viewRect);

                    // The skin's range renderer is used when present; otherwise dashedFocusPen is
                    // used.
                    IFocusIndicatorRenderer renderer = spreadControl.ActiveSkin.RangeFocusIndicatorRenderer ?? dashedFocusPen;

                    bool northView;
                    bool southView;
                    bool eastView;
                    bool westView;
                    // Edge visibility flags tell the renderer which sides of the range are inside
                    // this pane, so ranges cut by a pane edge are drawn open on that side.
                    this.GetVisibleCellBounds(range, rowPaneIndex, colPaneIndex, out northView, out southView, out eastView, out westView, true);

                    renderer.Paint(g, rect.Left, rect.Top, rect.Width, rect.Height, westView, northView, southView, eastView);
                    g.SetClip(clip, CombineMode.Replace);
                }
            }
        }
        /// <summary>
        ///  Paints the colored borders of the ranges referenced by the formula being edited.
        /// </summary>
        /// <param name="g">The Graphics to paint on.</param>
        /// <param name="rowPaneIndex">The row pane index to paint.</param>
        /// <param name="colPaneIndex">The col pane index to paint.</param>
        private void PaintFormulaRangeHighlights(System.Drawing.Graphics g, int rowPaneIndex, int colPaneIndex)
        {
            // Draws the coloured borders for every pending formula reference on this sheet in the
            // given pane. The secondary highlight and the active reference are postponed so they
            // are painted last and drawn inset.
            global::IFormulaEditor2 editor = FormulaEditor;

            // Painting stops for a missing or disabled editor, a disabled owner, an active
            // windowless object, or a missing sheet.
            if (editor == null || HasSheetView()) return;
            Control control = editor as Control;
            if (control != null && !control.Enabled) return;
            if (!Owner.Enabled) return;

            if (this.spreadControl.ActiveWindowlessObject != null)
                return;

            SheetView sheet = GetSheetView();
            if (sheet == null) return;

            if (IsFormulaEditingActive())
            {
                global::GridLayout2 lc = GetViewportLayout(true);
                Rectangle fRect = GetViewportRectangle(rowPaneIndex, colPaneIndex, false);
                // A zero-sized pane has nothing to show. The saved graphics state is restored at
                // the end of the editing branch.
                if (fRect.Width == 0 || fRect.Height == 0) return;
                GraphicsState s = g.Save();
                g.IntersectClip(fRect);

                bool northView;
                bool southView;
                bool eastView;
                bool westView;
                var layout = sheet.Worksheet.Layout;
                global::FormulaReference overlapRenderer = null;
                IFocusIndicatorRenderer renderer = spreadControl.ActiveSkin.RangeFocusIndicatorRenderer ?? dashedFocusPen;

                // overlapRenderer holds one postponed reference. For example, with A, B (active)
                // and C, the order is A, then C with B stored, then B inset after the last item.
                // The for loop then ends because i has passed j-1.
                for (int i = 0, j = PendingFormulaRanges.Length; i < j; i++)
                {
                    global::FormulaReference rangeRenderer = PendingFormulaRanges[i];

                    // This loop lets one array slot be processed twice: once for the reference
                    // found after a postponement, and once more at the end for the postponed
                    // reference.
                    while (true)
                    {
                        bool restart = false;
                        if (rangeRenderer.BelongsTo(sheet))
                        {
                            Color bgcolor = rangeRenderer.Color;
                            FarPoint.Win.Spread.Model.CellRange[] cellRanges = rangeRenderer.ToCellRanges(Owner);
                            if (cellRanges != null && cellRanges.Length >= 1)
                            {
                                foreach (FarPoint.Win.Spread.Model.CellRange cellRange in cellRanges)
                                {
                                    // Ranges spanning more than one row or column are skipped when
                                    // RangeIntersectsPinned reports an overlap with the layout's
                                    // bands.
                                    if (cellRange.RowCount > 1 && RangeIntersectsPinned(cellRange.Row, cellRange.Row2, lc.ColumnBands))
                                        continue;
                                    if (cellRange.ColumnCount > 1 && RangeIntersectsPinned(cellRange.Column, cellRange.Column2, lc.RowBands))
                                        continue;
                                    // The model range is converted to view coordinates, then
                                    // widened to any merged block it overlaps.
                                    CellRange range = global::FormulaReference.ToViewRange(Owner, cellRange);
                                    // expand by merged cell
                                    Reference reference = layout.FindOverlapMergedCell(range.Row, range.Column, range.Row2, range.Column2);
                                    if (!reference.IsEmpty())
                                        range = new CellRange(reference);

                                    Rectangle measRect = GetCellRangeRectangle(range, rowPaneIndex, colPaneIndex, true, true);
                                    Rectangle drawRect = measRect;
                                    drawRect.Inflate(2, 2);     // expand for prevent nil repaint
                                    // The rectangle inflated by 2 pixels on each side is tested
                                    // against the pane. For example, (100,40,64,20) is tested as
                                    // (98,38,68,24), so a border just outside the pane still
                                    // counts.
                                    if (!measRect.IsEmpty && fRect.IntersectsWith(drawRect))
                                    {
                                        global::HighlightFocusIndicatorRenderer border = this.spreadControl.ActiveSkin.FormulaRangeRenderer ?? this.defaultRangeBorderStyle;
                                        // Postponement is only decided while no reference has been
                                        // postponed yet, so at most one reference is postponed per
                                        // paint.
                                        if (overlapRenderer == null)
                                        {
                                            if (this.secondaryHighlight == rangeRenderer && !global::FormulaReference.IsRangeOffset(Owner, cellRange))
                                            {
                                                // When the secondary or active reference is not the
                                                // last item, it is stored and the loop restarts on
                                                // the next item. The break leaves the cellRanges
                                                // loop, and restart skips the end-of-loop check.
                                                if (i < j - 1)
                                                {
                                                    overlapRenderer = this.secondaryHighlight;
                                                    i++;
                                                    rangeRenderer = this.PendingFormulaRanges[i];
                                                    restart = true;
                                                    break;
                                                }

                                                // When the reference is already last, it cannot be
                                                // postponed and is drawn inset immediately.
                                                border.IsInset = true;
                                            }

                                            if (this.ActiveRangeReference == rangeRenderer)
                                            {
                                                if (i < j - 1)
                                                {
                                                    overlapRenderer = this.ActiveRangeReference;
                                                    i++;
                                                    rangeRenderer = this.PendingFormulaRanges[i];
                                                    restart = true;
                                                    break;
                                                }

                                                border.IsInset = true;
                                            }
                                        }
                                        else if (rangeRenderer == overlapRenderer)
                                        {
                                            // This is the second pass over the postponed
                                            // reference, drawn inset.
                                            border.IsInset = true;
                                        }

                                        // Full corners are the default. Invalid references and
                                        // offset ranges get no corner marks.
                                        border.Corners = global::Style2.All;
                                        if (rangeRenderer.IsInvalid)
                                        {
                                            border.Corners = global::Style2.None;
                                        }
                                        if (global::FormulaReference.IsRangeOffset(Owner, cellRange))
                                        {
                                            border.Corners = global::Style2.None;
                                        }

                                        border.Color = bgcolor;

                                        // A zero-sized viewport only skips this range; later
                                        // ranges are still tried.
                                        Rectangle viewRect = GetViewportRectangle(rowPaneIndex, colPaneIndex, true);
                                        if (viewRect.Width == 0 || viewRect.Height == 0)
                                            continue;
                                        Region oldClip = g.Clip;
                                        // When the pane index equals the row pane count, the clip
                                        // is extended upward to pane 0's bottom. This lets the
                                        // border cover the gap between panes.
                                        if (rowPaneIndex == GetActiveSheetRowPaneCount())
                                        {
                                            Rectangle viewRect2 = GetViewportRectangle(0, colPaneIndex, false);
                                            if (viewRect2.Bottom != viewRect.Y)
                                            {
                                                viewRect = System.Drawing.Rectangle.Union(new Rectangle(viewRect.X, viewRect2.Bottom, viewRect.Width, viewRect.Y - viewRect2.Bottom), viewRect);
                                            }
                                        }
                                        // The same extension is applied horizontally. In
                                        // right-to-left layout, the gap lies to the right of the
                                        // viewport, not to the left.
                                        if (colPaneIndex == GetActiveSheetColumnPaneCount())
                                        {
                                            Rectangle viewRect2 = this.GetViewportRectangle(rowPaneIndex, 0, false);
                                            if (this.IsRightToLeftLayout())
                                            {
                                                if (viewRect2.Left != viewRect.Right)
                                                    viewRect = System.Drawing.Rectangle.Union(new Rectangle(viewRect.Right, viewRect.Y, viewRect2.Left - viewRect.Right, viewRect.Height), viewRect);
                                            }
                                            else
                                            {
                                                if (viewRect2.Right != viewRect.Left)
                                                    viewRect = System.Drawing.Rectangle.Union(new Rectangle(viewRect2.Right, viewRect.Y, viewRect.Left - viewRect2.Right, viewRect.Height), viewRect);
                                            }
                                        }
                                        // SetClip with Replace sets the clip to the extended
                                        // viewport only, and the previous clip is put back right
                                        // after the border is drawn.
                                        g.SetClip(viewRect, CombineMode.Replace);
                                        Rectangle edgeRect = this.PaintFocusIndicatorCell(g, rowPaneIndex, colPaneIndex, range, border, out westView, out northView, out southView, out eastView, false, true);
                                        g.Clip = oldClip;
                                        oldClip.Dispose();

                                        // reset the border correctly
                                        border.Color = Color.Empty;
                                        // The border object is either the skin's renderer or
                                        // defaultRangeBorderStyle and is reused for every range.
                                        // Without clearing both fields, the colour and inset state
                                        // would carry over to the next range.
                                        border.IsInset = false;

                                        // For references in the editor's current selection, the
                                        // standard focus indicator is drawn over the coloured
                                        // border.
                                        if (editor.IsInSelection(rangeRenderer))
                                            // default paint border of active cell/range
                                            renderer.Paint(g, measRect.Left, measRect.Top, measRect.Width, measRect.Height, northView, westView, eastView, southView);
                                    }
                                }
                            }
                        }

                        // A restart repeats the while loop with the new item without advancing the
                        // for loop.
                        if (restart)
                            continue;

                        // After the last item, the postponed reference, if any, gets one more
                        // pass. i is pushed past j-1 so the next check exits.
                        if (i != j - 1 || overlapRenderer == null)
                            break;

                        i++;
                        rangeRenderer = overlapRenderer;
                    }
                }

                g.Restore(s);
            }

        }

        /// <summary>
        /// Sets the four edge-visibility flags and the renderer's corner marks for a range in the
        /// pane at (row, col). Negative pane indices select the frozen-area rules. The *View flags
        /// report visible edges, while the *Selected flags only feed the corner marks.
        /// </summary>
        private void ComputeRangeBorderFlags(global::HighlightFocusIndicatorRenderer renderer, int row, int col, CellRange range, out bool leftView, out bool rightView, out bool topView, out bool bottomView)
        {
            SheetView sheet = GetSheetView();
            // Corners are rebuilt from None on every call, so earlier marks never carry over.
            renderer.Corners = global::Style2.None;

            int vpFrozenColumn = sheet.FrozenColumnCount;
            int vpFrozenRow = sheet.FrozenRowCount;
            int vpLeftColumn = this.GetViewportLeftColumn(col);
            int vpTopRow = GetViewportTopRow(row);
            // A range with Column or Row -1 covers the whole axis. For example, Column=-1 gives
            // columns 0 to ColumnCount, while Column=2 and ColumnCount=3 give 2 to 5 (end
            // exclusive).
            int vpEndColumn = range.Column != -1 ? (range.Column + range.ColumnCount) : sheet.ColumnCount;
            int vpColumn = range.Column != -1 ? range.Column : 0;
            int vpEndRow = range.Row != -1 ? (range.Row + range.RowCount) : sheet.RowCount;
            int vpRow = range.Row != -1 ? range.Row : 0;
            int vpBottomRow = GetViewportBottomRow(row);
            int vpRightColumn = GetViewportRightColumn(col);

            bool leftSelected = false;
            bool topSelected = false;
            bool rightSelected = false;
            bool bottomSelected = false;

            // In right-to-left layout, the rules for the left and right edges are swapped compared
            // with the else branch.
            if (IsRightToLeftLayout())
            {
                if (col < 0)
                {
                    // In a frozen column pane, the far edge shows when the range ends within the
                    // frozen columns, or when it ends exactly at the boundary and is drawn inset.
                    // A visible boundary column marks it for corners only.
                    leftView = leftSelected = ((range.Column >= 0 && vpEndColumn <= vpFrozenColumn) || renderer.IsInset && vpEndColumn == vpFrozenColumn);
                    if (!leftSelected && vpEndColumn == vpFrozenColumn && sheet.GetColumnVisible(vpEndColumn)) 
                        leftSelected = true;
                }
                else
                {
                    // In a scrolling pane, the far edge shows when the range ends past the frozen
                    // columns but not past the viewport's right column.
                    leftView = leftSelected = ((vpEndColumn > vpFrozenColumn) && !(vpEndColumn > vpRightColumn));
                }
                if (col >= 0)
                {
                    rightView = rightSelected = ((vpColumn >= vpLeftColumn) && (vpColumn >= vpFrozenColumn || (renderer.IsInset && range.Column == vpFrozenColumn)));
                    if (!rightSelected && vpColumn == vpFrozenColumn && sheet.GetColumnVisible(vpColumn))
                        rightSelected = true;
                }
                else
                {
                    // In a frozen pane, the near edge shows for ranges starting inside the frozen
                    // columns. Whole-row ranges show it only when the viewport starts at column 0.
                    rightView = rightSelected = range.Column != -1 ? (range.Column < vpFrozenColumn) : (vpLeftColumn == 0);
                }
            }
            else
            {
                if (col < 0)
                {
                    rightView = rightSelected = ((range.Column >= 0 && vpEndColumn <= vpFrozenColumn) || renderer.IsInset && vpEndColumn == vpFrozenColumn);
                    if (!rightSelected && vpEndColumn == vpFrozenColumn && sheet.GetColumnVisible(vpEndColumn))
                        rightSelected = true;
                }
                else
                {
                    rightView = rightSelected = ((vpEndColumn > vpFrozenColumn) && !(vpEndColumn > vpRightColumn));
                }
                if (col >= 0)
                {
                    leftView = leftSelected =
                        ((vpColumn >= vpLeftColumn) && (vpColumn >= vpFrozenColumn || (renderer.IsInset && range.Column == vpFrozenColumn)));
                    if (!leftSelected && vpColumn == vpFrozenColumn && sheet.GetColumnVisible(vpColumn) && col < sheet.ViewportInfo.ColumnPaneCount)
                        leftSelected = true;
                }
                else
                {
                    leftView = leftSelected = range.Column != -1 ? (range.Column < vpFrozenColumn) : (vpLeftColumn == 0);
                }
            }

            // The scan starts one column before the range start. If no column in that span is
            // visible, all four edges are reported hidden and no corners are set.
            bool allColumnsHidden = true;
            for (int i = vpColumn - 1; i < vpEndColumn; i++)
            {
                if (sheet.GetColumnVisible(i))
                {
                    allColumnsHidden = false;
                    break;
                }
            }
            if (allColumnsHidden)
            {
                topView = leftView = rightView = bottomView = false;
                return;
            }

            if (row < 0)
            {
                topSelected = topView = range.Row < vpFrozenRow;
            }
            else
            {
                // The top edge needs the start row to be in the viewport, visible or collapsed in
                // a range group, and at or past the frozen rows. The frozen-boundary row is
                // allowed only when drawn inset.
                topSelected = topView = (((vpRow >= vpTopRow) && ((sheet.RangeGroupModel.IsCollapsed(vpRow, true) || sheet.GetRowVisible(vpRow)) && (vpRow >= vpFrozenRow || (renderer.IsInset && range.Row == vpFrozenRow)))));

                if (!topSelected && vpRow == vpFrozenRow && sheet.GetRowVisible(vpRow) && row < sheet.ViewportInfo.RowPaneCount)
                {
                    topSelected = true;
                }
            }

            if (row < 0)
            {
                // In the frozen row pane, the bottom edge shows when the range ends within the
                // frozen rows and that end row is visible or collapsed. It also shows when the
                // range ends at the boundary and is inset.
                bottomView = bottomSelected = ((range.Row >= 0 && vpEndRow <= vpFrozenRow && (sheet.RangeGroupModel.IsCollapsed(vpEndRow, true) || sheet.GetRowVisible(vpEndRow))) || (renderer.IsInset && vpEndRow == vpFrozenRow));
                if (!bottomSelected && vpEndRow == vpFrozenRow && sheet.GetRowVisible(vpEndRow))
                    bottomSelected = true;
            }
            else
                bottomView = bottomSelected = ((vpEndRow > vpFrozenRow) && !(vpEndRow > vpBottomRow));

            // Set corners based on the edges of the selection that are visible

            if ((leftView && topView) || (leftSelected && topSelected))
            {
                renderer.Corners |= global::Style2.Bold;
            }
            if ((leftView && bottomView) || (leftSelected && bottomSelected))
            {
                renderer.Corners |= global::Style2.Italic;
            }
            if ((rightView && topView) || (rightSelected && topSelected))
            {
                renderer.Corners |= global::Style2.Underline;
            }
            if ((rightView && bottomView) || (rightSelected && bottomSelected))
            {
                renderer.Corners |= global::Style2.Strikethrough;
            }
        }

        /// <summary>
        /// Returns the cached autocomplete list for the active cell, rebuilding it when it is
        /// marked stale or missing. When the active cell is out of range, the cache is left as it
        /// is and no build runs.
        /// </summary>
        internal System.Windows.Forms.AutoCompleteStringCollection quickCompleteList
        {
            get
            {
                // The stale flag is cleared before rebuilding. If there is no sheet, an empty
                // collection is stored instead.
                if (isQuickCompleteCacheStale || this.quickCompleteCache == null)
                {
                    isQuickCompleteCacheStale = false;
                    SheetView sheet = this.GetSheetView();
                    if (sheet == null)
                    {
                        this.quickCompleteCache = new System.Windows.Forms.AutoCompleteStringCollection();
                    }
                    else
                    {
                        int activeRowIndex = sheet.ActiveRowIndex;
                        if (activeRowIndex >= 0 && activeRowIndex < sheet.RowCount)
                        {
                            int activeColumnIndex = sheet.ActiveColumnIndex;
                            if (activeColumnIndex >= 0 && activeColumnIndex < sheet.ColumnCount)
                                this.BuildQuickCompleteList(activeRowIndex, activeColumnIndex, sheet.Cells[activeRowIndex, activeColumnIndex].CellType);
                        }
                    }
                }
                return this.quickCompleteCache;
            }
            private set
            {
                this.quickCompleteCache = value;
            }
        }

        /// <summary>
        /// Invalidates the cache unless (row, col) lies in the cached column between pendingIndex
        /// and cachedLastRow. For example, with a cache for column 2 rows 3 to 8, (5, 2) keeps it
        /// and (9, 2) clears it.
        /// </summary>
        internal void ResetQuickCompleteCache(int row, int col)
        {
            if (cachedColumn != col || this.pendingIndex > row || row > this.cachedLastRow)
            {
                isQuickCompleteCacheStale = true;
                // cachedColumn is set to -1 so BuildQuickCompleteList cannot treat the cleared
                // cache as still valid.
                cachedColumn = -1;
                quickCompleteCache?.Clear();
            }
        }

        /// <summary>
        /// Collects the texts of the contiguous non-empty block above and below (row, col),
        /// excluding the row itself. Texts are kept only if the cell type accepts them, or all are
        /// kept when there is no cell type. The block bounds are stored for reuse checks.
        /// </summary>
        private System.Windows.Forms.AutoCompleteStringCollection BuildQuickCompleteList(int row, int col, FarPoint.Win.Spread.CellType.ICellType currentEditCellType)
        {
            if (this.quickCompleteCache == null)
            {
                this.quickCompleteCache = new System.Windows.Forms.AutoCompleteStringCollection();
            }
            else
            {
                // A row inside the already scanned block of the same column reuses the existing
                // list without reading any cells.
                if (this.cachedColumn == col && this.pendingIndex <= row && row <= this.cachedLastRow)
                    return this.quickCompleteCache;
                this.quickCompleteCache.Clear();
            }
            this.cachedColumn = col;
            this.pendingIndex = row;
            SheetView sheet = this.GetSheetView();
            // Upward scan. For example, with row 5, rows 2 to 4 non-empty and row 1 empty,
            // pendingIndex goes 4, 3, 2, 1 and is bumped back to 2. If it reaches row 0 with text,
            // it ends at 0. A GetText exception counts as an empty cell.
            while (this.pendingIndex > 0)
            {
                --this.pendingIndex;
                string text1;
                try
                {
                    text1 = sheet.GetText(this.pendingIndex, col);
                }
                catch
                {
                  text1 = null;
                }
                if (string.IsNullOrEmpty(text1))
                {
                    ++this.pendingIndex;
                    break;
                }
                else
                {
                    if (currentEditCellType != null && currentEditCellType.IsValid(text1))
                        this.quickCompleteCache.Add(text1);
                    else if (currentEditCellType == null)
                        this.quickCompleteCache.Add(text1);
                }
            }
            // Downward scan. cachedLastRow ends on the last non-empty row below, or on row itself
            // when the next row is empty.
            this.cachedLastRow = row;
            int num = sheet.RowCount - 1;
            while (this.cachedLastRow < num)
            {
                ++this.cachedLastRow;
                string text1;
                try
                {
                    text1 = sheet.GetText(this.cachedLastRow, col);
                }
                catch
                {
                    text1 = null;
                }
                if (string.IsNullOrEmpty(text1))
                {
                    --this.cachedLastRow;
                    break;
                }
                else
                {
                    if (currentEditCellType != null && currentEditCellType.IsValid(text1))
                        this.quickCompleteCache.Add(text1);
                    else if (currentEditCellType == null)
                        this.quickCompleteCache.Add(text1);
                }
            }
            // The list is sorted with the default string comparison by copying it out, sorting,
            // and refilling it. Duplicate texts are kept.
            if (this.quickCompleteCache.Count > 0)
            {
                string[] strArray = new string[this.quickCompleteCache.Count];
                this.quickCompleteCache.CopyTo(strArray, 0);
                System.Array.Sort<string>(strArray);
                this.quickCompleteCache.Clear();
                this.quickCompleteCache.AddRange(strArray);
            }
            return this.quickCompleteCache;
        }

        internal System.Windows.Forms.Cursor GetSharedCursor()
        {
            return spreadCursorDefault.Cursor;
        }

        internal bool IsInsertingFunction
        {
            get
            {
                return this.isInsertingFunction;
            }
            set
            {
                this.isInsertingFunction = value;
            }
        }
        /// <summary>
        ///  Gets or sets a value indicating whether the Spread container is in modeless selecting state
        /// </summary>
        /// <returns>
        ///   <c>true</c> if spread' state is modeless selecting, otherwise, <c>false</c>.
        /// </returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsModelessSelecting
        {
            // The UI manager is notified only on a real change. ModelessSelecting is set to true
            // in the event args for both true and false transitions.
            get
            {
                return this.isFormFocusAllowed;
            }
            set
            {
                if (isFormFocusAllowed != value)
                {
                    isFormFocusAllowed = value;

                    if (this.spreadControl.HasUIManager())
                    {
                        var e = new UserStateEventArgs();
                        e.ModelessSelecting = true;
                        this.spreadControl.NotifyUIState(e);
                    }
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsModelessFormShowing
        {
            // Nested views delegate to parentView2, so the state lives in the top view only.
            get
            {
                if (parentView2 != null)
                    return parentView2.IsModelessFormShowing;

                return this.modelessFormDepth != 0;
            }
            set
            {
                if (parentView2 != null)
                {
                    parentView2.IsModelessFormShowing = value;
                    return;
                }

                // modelessFormDepth counts nested shows. For example, true, true, false, false
                // gives depths 1, 2, 1, 0, and cleanup runs only on the last false.
                var oldValue = this.modelessFormDepth != 0;

                // A repeated show only increments the depth and returns before the UI manager is
                // notified.
                if (oldValue && value) // true -> true
                {
                    this.modelessFormDepth++;
                    return;
                }

                if (oldValue != value)
                {
                    if (value)
                    {
                        this.modelessFormDepth++;

                        // The chart selection is cleared and the split boxes updated before
                        // editing is stopped, so these still happen if the show is undone below.
                        if (this.spreadControl.ActiveWindowlessObject != null)
                            ClearChartSelection(this.spreadControl.ActiveWindowlessObject);

                        this.UpdateSplitBoxes(true);
                    }
                    else
                    {
                        this.modelessFormDepth--;
                        // Inner hides only decrement the depth. Cleanup waits until the depth
                        // reaches zero.
                        if (this.modelessFormDepth > 0) return;
                    }

                    var newState = value;

                    // If cell or filter bar editing cannot be stopped, a show is undone by
                    // decrementing the depth, and the cleanup below does not run.
                    if (!StopCellEditing() || !this.StopFilterBarEditing())
                    {
                        if (newState)
                            this.modelessFormDepth--;
                        return;
                    }

                    // Opening a modeless form clears any copy selection in progress, then
                    // content-changed and chart-range invalidation follow for both open and close.
                    if (this.IsUICopySelecting != 0 && newState)
                    {
                        this.ClearCopyingSelection();
                    }

                    if (this.spreadControl != null)
                        this.spreadControl.RaiseContentChanged(this, EventArgs.Empty);

                    if (this.chartContext != null)
                    {
                        this.InvalidateChartRanges(true, true, true);
                    }

                    if (newState)
                    {
                        if (this.clipboardOverlay == null)
                        {
                            // The skin's copy renderer is preferred. Otherwise a marquee renderer
                            // with thickness 2 is created and owned by this view.
                            this.clipboardOverlay = this.spreadControl.ActiveSkin.UICopyRenderer ?? new global::MarqueeFocusRenderer() { Thickness = 2 };
                        }

                        StartPaintTimer();

                        // The active sheet is cached while the form is open and released on close.
                        this.cachedSheetView = this.spreadControl.ActiveSheet;
                        this.spreadControl.modelessFormShowing = true;
                    }
                    else
                    {
                        StopPaintTimer();
                        this.cachedSheetView = null;

                        if (this.clipboardOverlay != null)
                        {
                            // Only a renderer created here is disposed; the skin's renderer stays
                            // with the skin.
                            if (this.spreadControl.ActiveSkin.UICopyRenderer != this.clipboardOverlay)
                            {
                                this.clipboardOverlay.Dispose();
                            }
                            this.clipboardOverlay = null;
                        }

                        this.spreadControl.modelessFormShowing = false;
                        // The formula text box is refreshed after the last modeless form closes.
                        this.UpdateFormulaTextBox(true);
                    }
                }

                // Every call that gets this far notifies the UI manager, including setting false
                // when the state is already false.
                if (this.spreadControl.HasUIManager())
                {
                    var e = new UserStateEventArgs();
                    e.ModelessFormShowing = true;
                    this.spreadControl.NotifyUIState(e);
                }

            }
        }

        /// <summary>
        /// Returns a visible modeless form owned by the control's form, or by the given form, while
        /// any modeless form is showing. Otherwise it returns null.
        /// </summary>
        internal Form FindModelessForm(Form position = null)
        {
            if (this.IsModelessFormShowing)
            {
                if (position == null)
                    position = spreadControl.FindForm();
                if (position != null)
                {
                    Form result = FindOwnedModelessForm(position);
                    if (result != null)
                        return result;

                    // The form's MDI parent is searched only when the form itself owns no matching
                    // modeless form.
                    if (position.MdiParent != null)
                        return FindOwnedModelessForm(position.MdiParent);
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search through owned forms. The first qualifying ModelessForm or
        /// ModelessFormBase is returned before its own owned forms are searched.
        /// </summary>
        private Form FindOwnedModelessForm(Form position)
        {
            if (position != null)
            {
                foreach (Form form in position.OwnedForms)
                {
                    if (form is ModelessForm || form is ModelessFormBase)
                    {
                        // A hidden form still qualifies when it implements ICheckable and reports
                        // IsChecked.
                        bool visbile = form.Visible;
                        if (!visbile)
                        {
                            global::ICheckable init = form as global::ICheckable;
                            if (init != null)
                                visbile = init.IsChecked;
                        }

                        // Forms placed at a Top of -16000 or above the threshold are not returned,
                        // even when visible.
                        if (visbile && form.Top > -16000)
                        {
                            return form;
                        }
                    }

                    // Recursion goes through FindModelessForm, so each child also has its MDI
                    // parent searched.
                    Form childForm = FindModelessForm(form);
                    if (childForm != null)
                        return childForm;
                }
            }

            return null;
        }
    }
}
