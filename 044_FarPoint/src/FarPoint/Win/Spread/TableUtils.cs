/*
 * Helpers for spreadsheet tables. The central task is rewriting structured table references inside
 * formula expression trees into concrete cell or range references. ConvertTableReferences walks
 * the tree recursively and builds new nodes only where a child changed, while
 * ResolveExternalReference maps one keyword and column span onto sheet rows and columns and is the
 * shared core of the three CreateExternalReference wrappers. The rest finds tables inside or
 * overlapping a region, translates between table change and totals-function enums, paints style
 * preview cells with GDI+, and opens the table style, creator and resize dialogs. The style
 * helpers act only on a Form built by TableStyleEditorForm and read its DialogResult after each
 * editor call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Has no fields and every member is static, so no state carries between calls and they may be
    /// made in any order.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TableUtils
    {
        /// <summary>
        /// Returns a new tree only along paths that contain a replaced table reference; untouched
        /// subtrees come back as the same instance, and callers inside this method compare by
        /// reference to detect a change. A table reference is replaced only when it points at
        /// tableRange, or at its own table when checkTableLocation is true. With e non-null it
        /// becomes an ExternalCell or ExternalRange expression on model; with e null it becomes a
        /// #REF! error.
        /// </summary>
        internal static CalcEngine.Expression ConvertTableReferences(ISheetDataModel model, int row, int column, CalcEngine.Expression exp, bool checkTableLocation, ITableRange tableRange, ConvertTableToRangeEventArgs e, bool isTotalRowFormula, bool showDataRow)
        {
            // A null child, such as a missing function argument, stays null, so the argument slot
            // keeps its shape.
            if (exp == null)
            {
                return null;
            }
            // Starts as the input itself, so node types not handled below, such as constants and
            // plain cell references, pass through unchanged.
            CalcEngine.Expression expression = exp;
            // Parentheses, unary and binary nodes are rebuilt around the converted children only
            // when a child's identity changed, keeping the original operator.
            if (exp is CalcEngine.ParenthesesExpression)
            {
                var pe = (CalcEngine.ParenthesesExpression)exp;
                CalcEngine.Expression newExpression = ConvertTableReferences(model, row, column, pe.Arg, checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                if (newExpression != pe.Arg)
                {
                    expression = new CalcEngine.ParenthesesExpression(newExpression);
                }
            }
            else if (exp is CalcEngine.UnaryOperatorExpression)
            {
                var ue = (CalcEngine.UnaryOperatorExpression)exp;
                CalcEngine.Expression newExpression = ConvertTableReferences(model, row, column, ue.Arg, checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                if (newExpression != ue.Arg)
                {
                    expression = new CalcEngine.UnaryOperatorExpression(ue.Operator, newExpression);
                }
            }
            else if (exp is CalcEngine.BinaryOperatorExpression)
            {
                var be = (CalcEngine.BinaryOperatorExpression)exp;
                CalcEngine.Expression newExpression0 = ConvertTableReferences(model, row, column, be.Arg0, checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                CalcEngine.Expression newExpression1 = ConvertTableReferences(model, row, column, be.Arg1, checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                if (newExpression0 != be.Arg0 || newExpression1 != be.Arg1)
                {
                    expression = new CalcEngine.BinaryOperatorExpression(be.Operator, newExpression0, newExpression1);
                }
            }
            else if (exp is CalcEngine.MultiRangeExpression)
            {
                // Both ends of a multi-range are converted independently; if either changes, a new
                // multi-range joins the two results.
                var be = (CalcEngine.MultiRangeExpression)exp;
                CalcEngine.Expression newExpression0 = ConvertTableReferences(model, row, column, be.FirstReference, checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                CalcEngine.Expression newExpression1 = ConvertTableReferences(model, row, column, be.LastReference, checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                if (newExpression0 != be.FirstReference || newExpression1 != be.LastReference)
                {
                    expression = new CalcEngine.MultiRangeExpression(newExpression0, newExpression1);
                }
            }
            else if (exp is CalcEngine.FunctionExpression)
            {
                var fe = (CalcEngine.FunctionExpression)exp;
                // newArgs stays null until the first argument whose conversion changes it; that
                // result is stored and the scan stops, so unchanged calls allocate nothing.
                CalcEngine.Expression[] newArgs = null;
                for (int i = 0; i < fe.ArgCount; i++)
                {
                    CalcEngine.Expression newExpression = ConvertTableReferences(model, row, column, fe.GetArg(i), checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                    if (newExpression != fe.GetArg(i))
                    {
                        newArgs = new CalcEngine.Expression[fe.ArgCount];
                        newArgs[i] = newExpression;
                        break;
                    }
                }
                if (newArgs != null)
                {
                    // The second pass fills every other slot, including those before the changed
                    // one; those earlier arguments convert unchanged again, so they keep their
                    // original instances.
                    for (int i = 0; i < fe.ArgCount; i++)
                    {
                        if (newArgs[i] == null)
                        {
                            newArgs[i] = ConvertTableReferences(model, row, column, fe.GetArg(i), checkTableLocation, tableRange, e, isTotalRowFormula, showDataRow);
                        }
                    }
                    // With no resolved Function object the call is rebuilt by name; otherwise the
                    // same function object is reused.
                    if (fe.Function == null)
                    {
                        expression = new CalcEngine.FunctionExpression(fe.FunctionName, newArgs);
                    }
                    else
                    {
                        expression = new CalcEngine.FunctionExpression(fe.Function, newArgs);
                    }
                }
            }
            else if (exp is CalcEngine.TableReferenceExpression)
            {
                CalcEngine.TableReferenceExpression tre = (CalcEngine.TableReferenceExpression)exp;
                // In this mode the table comes from the reference itself, and so does the model to
                // emit into. A table without a DataSource yields #REF!, while TableData that is
                // not an ITableRange leaves tableRange null, so the next check returns the
                // reference unchanged.
                if (checkTableLocation)
                {
                    tableRange = tre.TableData as ITableRange;
                    if (tableRange != null)
                    {
                        model = tableRange.DataSource;
                        if (model == null)
                        {
                            return new CalcEngine.ErrorExpression(CalcEngine.CalcError.Reference);
                        }
                    }
                }
                // References to other tables, or to no table, are left for their own table to
                // handle.
                if (tableRange == null || tre.TableData == null || tableRange != tre.TableData)
                {
                    return exp;
                }
                if (e != null)
                {
                    // range begins as the Clone2 result of the table's DataRange, which spans
                    // header, data and total rows, and each keyword narrows it in place.
                    CellRange range = tableRange.DataRange.Clone2();
                    bool keywordError = false;
                    bool actived = false;
                    switch (tre.Keyword)
                    {
                        // Data strips the header row and total row when shown. Example: DataRange
                        // Row 5 RowCount 10 with both rows shown becomes Row 6 RowCount 8,
                        // covering sheet rows 6 to 13.
                        case CalcEngine.StructuredTableReferenceKeywordType.None:
                        case CalcEngine.StructuredTableReferenceKeywordType.Data:
                            if (tableRange.HeaderRowVisible)
                            {
                                range.Row++;
                                range.RowCount--;
                            }
                            if (tableRange.TotalRowVisible)
                            {
                                range.RowCount--;
                            }
                            break;
                        // Data plus totals drops only the header row, so the total row stays at
                        // the bottom.
                        case CalcEngine.StructuredTableReferenceKeywordType.DataAndTotals:
                            if (tableRange.HeaderRowVisible)
                            {
                                range.Row++;
                                range.RowCount--;
                            }
                            break;
                        // Headers keeps only the first row; when no header row is shown, the
                        // keyword cannot be satisfied.
                        case CalcEngine.StructuredTableReferenceKeywordType.Headers:
                            if (tableRange.HeaderRowVisible)
                            {
                                range.RowCount = 1;
                            }
                            else
                            {
                                keywordError = true;
                            }
                            break;
                        // Data plus headers drops only the total row.
                        case CalcEngine.StructuredTableReferenceKeywordType.DataAndHeaders:
                            if (tableRange.TotalRowVisible)
                            {
                                range.RowCount--;
                            }
                            break;
                        // Unless showDataRow is set, the range is first cut to the data rows, and
                        // the row then has to fall inside them.
                        case CalcEngine.StructuredTableReferenceKeywordType.ThisRow:
                            if (!showDataRow)
                            {
                                if (tableRange.HeaderRowVisible)
                                {
                                    range.Row++;
                                    range.RowCount--;
                                }
                                if (tableRange.TotalRowVisible)
                                {
                                    range.RowCount--;
                                }
                            }
                            // For a total row formula, the active cell in e picks the row.
                            // range.Row becomes e.ActiveRowIndex - row, an offset from the formula
                            // row, and not a sheet row; for example, active row 9 with row 12
                            // gives -3. actived is then passed to the expression constructor.
                            if (isTotalRowFormula)
                            {
                                if (e.ActiveRowIndex >= 0 && e.ActiveColumnIndex >= 0 && range.Contains(e.ActiveRowIndex, e.ActiveColumnIndex))
                                {
                                    range.Row = e.ActiveRowIndex - row;
                                    range.RowCount = 1;
                                    actived = true;
                                }
                                else
                                {
                                    keywordError = true;
                                }
                            }
                            else if (row >= range.Row && row < range.Row + range.RowCount)
                            {
                                // The formula's own row lies in the data, so the row offset is 0.
                                // The flag marks the range as relative to the evaluating row.
                                range.Row = 0;
                                range.RowCount = 1;
                                actived = true;
                            }
                            else
                            {
                                keywordError = true;
                            }
                            break;
                        // Totals moves to the last row. Example: Row 5 RowCount 10 becomes Row 14
                        // RowCount 1.
                        case CalcEngine.StructuredTableReferenceKeywordType.Totals:
                            if (tableRange.TotalRowVisible)
                            {
                                range.Row += range.RowCount - 1;
                                range.RowCount = 1;
                            }
                            else
                            {
                                keywordError = true;
                            }
                            break;
                    }
                    // When the keyword cannot be satisfied, the column selection is skipped, and
                    // the range as it stands is emitted with the constructors that take no flags.
                    // For Headers without a header row, that is the whole DataRange.
                    if (keywordError)
                    {
                        if (range.RowCount == 1 && range.ColumnCount == 1)
                        {
                            expression = new CalcEngine.ExternalCellExpression(model, range.Row, range.Column);
                        }
                        else
                        {
                            expression = new CalcEngine.ExternalRangeExpression(model, range.Row, range.Column, range.RowCount, range.ColumnCount);
                        }
                    }
                    else
                    {
                        // Column indices are relative to the table and are swapped when reversed.
                        // Example: DataRange.Column 3 with first 2 and last 1 becomes Column 4
                        // ColumnCount 2.
                        int firstColIndex = tre.FirstColumnIndex;
                        int lastColIndex = tre.LastColumnIndex;
                        if (firstColIndex > lastColIndex)
                        {
                            int temp = firstColIndex;
                            firstColIndex = lastColIndex;
                            lastColIndex = temp;
                        }
                        // A firstColIndex of -1 keeps all of the table's columns.
                        if (firstColIndex != -1)
                        {
                            range.Column += firstColIndex;
                            range.ColumnCount = lastColIndex - firstColIndex + 1;
                        }
                        // A 1x1 result becomes a single-cell expression; anything larger becomes a
                        // range. Both carry actived, which is set only by ThisRow.
                        if (range.RowCount == 1 && range.ColumnCount == 1)
                        {
                            expression = new CalcEngine.ExternalCellExpression(model, range.Row, range.Column, actived, false);
                        }
                        else
                        {
                            expression = new CalcEngine.ExternalRangeExpression(model, range.Row, range.Column, range.RowCount, range.ColumnCount, actived, false);
                        }
                    }
                }
                else
                {
                    // Without event args there is no context to resolve against, so any reference
                    // to this table becomes #REF!.
                    expression = new CalcEngine.ErrorExpression(CalcEngine.CalcError.Reference);
                }
            }
            return expression;
        }

        /// <summary>
        /// A 1x1 range at the range's first row and column.
        /// </summary>
        internal static CellRange TopLeftCell(CellRange range)
        {
            return new CellRange(range.Row, range.Column, 1, 1);
        }

        /// <summary>
        /// The single cell just below the range in its first column. Example: Row 4 RowCount 3
        /// Column 2 gives row 7, column 2.
        /// </summary>
        internal static CellRange CellBelowRange(CellRange range)
        {
            return new CellRange(range.Row + range.RowCount, range.Column, 1, 1);
        }

        /// <summary>
        /// Sorts the tables that manger.Find reports for the region into two lists. inRangeTables
        /// gets those whose whole DataRange lies inside the region; the tables that only overlap it
        /// stay in intersectTables. inRangeTables is always a new list, while intersectTables is
        /// whatever Find returned, including null, and contained tables are removed from it.
        /// </summary>
        public static void FindRange(int row, int column, int rowCount, int columnCount, ITableRangeManager manger, int maxRowcount, int maxColumnCount, out List<ITableRange> inRangeTables, out List<ITableRange> intersectTables)
        {
            inRangeTables = new List<ITableRange>();
            intersectTables = manger.Find(row, column, rowCount, columnCount);
            if (intersectTables != null && intersectTables.Count > 0)
            {
                // A count of -1 means whole columns or rows. It becomes the maximum count starting
                // at index 0, so rowCount -1 with maxRowcount 1000 covers rows 0 to 999.
                if (rowCount == -1)
                {
                    rowCount = maxRowcount;
                    row = 0;
                }
                if (columnCount == -1)
                {
                    columnCount = maxColumnCount;
                    column = 0;
                }
                CellRange range = new CellRange(row, column, rowCount, columnCount);
                // Contains(table.DataRange) needs the table to be fully inside, so a table
                // sticking out by one cell counts as intersecting.
                if (intersectTables != null)
                {
                    foreach (ITableRange table in intersectTables)
                    {
                        if (range.Contains(table.DataRange))
                        {
                            inRangeTables.Add(table);
                        }
                    }
                }
                if (inRangeTables != null && inRangeTables.Count > 0)
                {
                    foreach (ITableRange table in inRangeTables)
                    {
                        intersectTables.Remove(table);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each listed table change to the item change of the same name; any other value falls
        /// back to AddItem.
        /// </summary>
        internal static TableItemChangeEventType ToTableItemChangeType(TableChangeEventType event1)
        {
            switch (event1)
            {
                case TableChangeEventType.AddColumn:
                    return TableItemChangeEventType.AddColumn;

                case TableChangeEventType.AddRow:
                    return TableItemChangeEventType.AddRow;

                case TableChangeEventType.Move:
                    return TableItemChangeEventType.Move;

                case TableChangeEventType.MoveColumn:
                    return TableItemChangeEventType.MoveColumn;

                case TableChangeEventType.MoveRow:
                    return TableItemChangeEventType.MoveRow;

                case TableChangeEventType.RemoveColumn:
                    return TableItemChangeEventType.RemoveColumn;

                case TableChangeEventType.RemoveRow:
                    return TableItemChangeEventType.RemoveRow;

                case TableChangeEventType.ShowHideHeader:
                    return TableItemChangeEventType.ShowHideHeader;

                case TableChangeEventType.ShowHideTotal:
                    return TableItemChangeEventType.ShowHideTotal;
            }
            return TableItemChangeEventType.AddItem;
        }

        /// <summary>
        /// Builds the style editor for ralraNo, optionally bound to a pivot table, and centers it
        /// on its parent without showing it. The returned Form is what CreateNewTableStyle,
        /// ModifyTableStyle and DuplicateTableStyle expect.
        /// </summary>
        public static Form TableStyleEditorForm(RalraNo ralraNo, IPivotTable pivotTable)
        {
            global::TableStyleEditorForm editor = new global::TableStyleEditorForm(ralraNo);
            editor.PivotTable = pivotTable;
            editor.StartPosition = FormStartPosition.CenterParent;
            return editor;
        }

        /// <summary>
        /// Returns null unless the form is a TableStyleEditorForm whose DialogResult is OK after
        /// CreateNewStyle. Only on OK is isDefaultStyle overwritten, so on cancel the caller's
        /// value survives. The second argument tells the editor whether a pivot table is attached.
        /// </summary>
        public static TableStyle CreateNewTableStyle(Form tableStyleEditorForm, ref bool isDefaultStyle, bool executeCommand = false)
        {
            global::TableStyleEditorForm editor = tableStyleEditorForm as global::TableStyleEditorForm;
            if (editor != null)
            {
                editor.CreateNewStyle(executeCommand, editor.PivotTable != null);
                if (editor.DialogResult == DialogResult.OK)
                {
                    isDefaultStyle = editor.IsDefaultStyle;
                    return editor.EditedStyle;
                }
            }
            return null;
        }

        /// <summary>
        /// Like creation, except that on cancel, or on a form of the wrong type, the incoming
        /// tbStyle is returned, so callers can assign the result without a null check.
        /// </summary>
        public static TableStyle ModifyTableStyle(Form tableStyleEditorForm, TableStyle tbStyle, ref bool isDefaultStyle, bool executeCommand = false)
        {
            global::TableStyleEditorForm editor = tableStyleEditorForm as global::TableStyleEditorForm;
            if (editor != null)
            {
                editor.EditExistingStyle(tbStyle);
                if (editor.DialogResult == DialogResult.OK)
                {
                    isDefaultStyle = editor.IsDefaultStyle;
                    return editor.EditedStyle;
                }
            }
            return tbStyle;
        }

        /// <summary>
        /// Paints the inclusive block row..row2 by column..column2 as a grid of columnWidth by
        /// rowHeight cells starting at the Graphics origin. Example: rows 2 to 3, columns 1 to 2,
        /// width 10 and height 8 place cell (3,2) at x 10, y 8. Each cell gets its fill, a marker
        /// in the font color and its borders, all read from sheetView's style for that cell.
        /// </summary>
        public static void DrawTableStylePreview(Graphics g, IWorkbook styleWorkBook, SheetView sheetView, int row, int column, int row2, int column2, int columnWidth, int rowHeight, bool isPreviewForm)
        {
            int x;
            int y;
            int width = columnWidth;
            int height = rowHeight;
            // A 4-point font keeps the ">>>" marker inside the small preview cells; it is disposed
            // after the loop.
            Font previewFont = new Font(SystemFonts.DefaultFont.FontFamily, 4);

            // styleWorkBook has to be a Workbook; any other IWorkbook throws InvalidCastException
            // here.
            Workbook book = (Workbook)styleWorkBook;
            for (int i = row; i <= row2; i++)
            {
                for (int j = column; j <= column2; j++)
                {
                    var style = sheetView.GetStyleFormat(i, j);
                    x = (j - column) * width;
                    y = (i - row) * height;
                    Rectangle layoutRectangle = new Rectangle(x, y, width, height);
                    Brush brush;
                    bool disposeBrush;

                    // ToGdiBrush reports through disposeBrush whether this code owns the brush.
                    // The stock white fallback is shared and must not be disposed, hence the
                    // false.
                    brush = style.Fill.ToGdiBrush(book, ref layoutRectangle, out disposeBrush);
                    if (brush == null)
                    {
                        brush = Brushes.White;
                        disposeBrush = false;
                    }
                    g.FillRectangle(brush, x, y, width, height);
                    // Black is used unless the style's font explicitly sets a color.
                    Color foreColor = Color.Black;
                    if (style.Font.IsSet(FontAttributes.Color))
                    {
                        foreColor = CellPainter.GetForeColor(ref style, book);
                    }
                    if (isPreviewForm)
                    {
                        using (var brush2 = new SolidBrush(foreColor))
                        {
                            var previewText = ">>>";
                            var previewSize = g.MeasureString(previewText, previewFont);
                            g.DrawString(previewText, previewFont, brush2, x + width / 2 - previewSize.Width / 2, y + height / 2 - previewSize.Height / 2);
                        }
                    }
                    else
                    {
                        using (var pen = new Pen(foreColor))
                        {
                            // The marker line is at most 6 pixels and centered. Width 20 gives
                            // iMargin 6 and offsetMargin 7, so the line runs from x+7 to x+13;
                            // width 8 gives iMargin 4 and offsetMargin 2, from x+2 to x+6.
                            int iMargin = Math.Min(width - 4, 6);
                            int offsetMargin = (width - iMargin) / 2;
                            g.DrawLine(pen, x + offsetMargin, y + height / 2, x + width - offsetMargin, y + height / 2);
                        }
                    }

                    // Borders are drawn on the cell's outer pixels, using width-1 and height-1.
                    // For ComplexBorder, a side is drawn when its inset is non-zero, in that
                    // side's own color. For LineBorder, the side flags select the sides and one
                    // color serves all of them. Each pen is disposed right after its line.
                    if (GrapeCity.Spreadsheet.Win.StyleUtils.IsBorderSet(ref style))
                    {
                        var border = CellPainter.GetBorder(ref style, book, false);
                        if (border != null)
                        {
                            if (border is ComplexBorder)
                            {
                                var complexBorder = (ComplexBorder)border;
                                if (complexBorder.Inset.Top != 0)
                                {
                                    Pen pen = new Pen(complexBorder.Top.Color);
                                    g.DrawLine(pen, x, y, x + width - 1, y);
                                    pen.Dispose();
                                }
                                if (complexBorder.Inset.Bottom != 0)
                                {
                                    Pen pen = new Pen(complexBorder.Bottom.Color);
                                    g.DrawLine(pen, x, y + height - 1, x + width - 1, y + height - 1);
                                    pen.Dispose();
                                }
                                if (complexBorder.Inset.Left != 0)
                                {
                                    Pen pen = new Pen(complexBorder.Left.Color);
                                    g.DrawLine(pen, x, y, x, y + height - 1);
                                    pen.Dispose();
                                }
                                if (complexBorder.Inset.Right != 0)
                                {
                                    Pen pen = new Pen(complexBorder.Right.Color);
                                    g.DrawLine(pen, x + width - 1, y, x + width - 1, y + height - 1);
                                    pen.Dispose();
                                }
                            }
                            else if (border is LineBorder)
                            {
                                var lineBorder = (LineBorder)border;
                                if (lineBorder.Top)
                                {
                                    Pen pen = new Pen(lineBorder.Color);
                                    g.DrawLine(pen, x, y, x + width - 1, y);
                                    pen.Dispose();
                                }
                                if (lineBorder.Bottom)
                                {
                                    Pen pen = new Pen(lineBorder.Color);
                                    g.DrawLine(pen, x, y + height - 1, x + width - 1, y + height - 1);
                                    pen.Dispose();
                                }
                                if (lineBorder.Left)
                                {
                                    Pen pen = new Pen(lineBorder.Color);
                                    g.DrawLine(pen, x, y, x, y + height - 1);
                                    pen.Dispose();
                                }
                                if (lineBorder.Right)
                                {
                                    Pen pen = new Pen(lineBorder.Color);
                                    g.DrawLine(pen, x + width - 1, y, x + width - 1, y + height - 1);
                                    pen.Dispose();
                                }
                            }
                        }
                    }
                    // Only brushes that ToGdiBrush handed over are released; the shared fallback
                    // never is.
                    if (disposeBrush)
                    {
                        brush.Dispose();
                    }
                }
            }
            previewFont.Dispose();
        }

        /// <summary>
        /// Like creation, but the editor starts from a copy of the style named styleName. The
        /// result is null on cancel or on a form of the wrong type, and isDefaultStyle changes only
        /// on OK.
        /// </summary>
        public static TableStyle DuplicateTableStyle(Form tableStyleEditorForm, string styleName, ref bool isDefaultStyle, bool executeCommand = false)
        {
            global::TableStyleEditorForm editor = tableStyleEditorForm as global::TableStyleEditorForm;
            if (editor != null)
            {
                editor.DuplicateStyle(styleName);
                if (editor.DialogResult == DialogResult.OK)
                {
                    isDefaultStyle = editor.IsDefaultStyle;
                    return editor.EditedStyle;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the creator modelessly, owned by parentForm, and returns the open form, so this
        /// call returns without waiting for the user.
        /// </summary>
        public static Form ShowTableCreatorForm(Form parentForm, RalraNo spread)
        {
            TableCreatorForm creatorForm = new TableCreatorForm(spread, null, false);
            creatorForm.Show(parentForm);
            return creatorForm;
        }

        /// <summary>
        /// Shows the resize dialog modelessly, owned by parentForm, and returns it to the caller.
        /// </summary>
        public static Form ShowTableResizeForm(Form parentForm, RalraNo spread)
        {
            TableResizeForm resizeForm = new TableResizeForm(spread);
            resizeForm.Show(parentForm);
            return resizeForm;
        }

        /// <summary>
        /// Adds each enumerated item's ToString as both key and value, keeping the first spelling
        /// seen. A new dictionary uses a current-culture, case-insensitive comparer, so "Sales"
        /// then "SALES" leaves one entry, "Sales". A dictionary passed in keeps its own comparer. A
        /// null enumerator returns the dictionary unchanged.
        /// </summary>
        internal static Dictionary<string, string> CollectUniqueNames(Dictionary<string, string> dictHeader, IEnumerator enu)
        {
            if (dictHeader == null)
            {
                dictHeader = new Dictionary<string, string>(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));
            }
            if (enu != null)
            {
                while (enu.MoveNext())
                {
                    string text = enu.Current.ToString();
                    if (!dictHeader.ContainsKey(text))
                    {
                        dictHeader.Add(text, text);
                    }
                }
            }
            return dictHeader;
        }

        /// <summary>
        /// Discards needRefError and the error code, so a null result cannot be told apart from a
        /// missing model or keyword.
        /// </summary>
        internal static CalcEngine.ExternalReferenceExpression CreateExternalReference(int row, int col, int startColIndex, int endColIndex, CalcEngine.StructuredTableReferenceKeywordType keywordType, object sheetModel, CellRange dataRange, bool hasHeader, bool hasTotal)
        {
            bool result;
            return CreateExternalReferenceOut(row, col, startColIndex, endColIndex, keywordType, sheetModel, dataRange, hasHeader, hasTotal, out result);
        }

        /// <summary>
        /// Reports needRefError but discards which error applies.
        /// </summary>
        internal static CalcEngine.ExternalReferenceExpression CreateExternalReferenceOut(int row, int col, int startColIndex, int endColIndex, CalcEngine.StructuredTableReferenceKeywordType keywordType, object sheetModel, CellRange dataRange, bool hasHeader, bool hasTotal, out bool needRefError)
        {
            CalcEngine.CalcError result;
            return ResolveExternalReference(row, col, startColIndex, endColIndex, keywordType, sheetModel, dataRange, hasHeader, hasTotal, out needRefError, out result, false);
        }

        /// <summary>
        /// Exposes both the need for an error and whether it is #REF! or #VALUE!. Like the other
        /// wrappers, it never allows a row outside the table.
        /// </summary>
        internal static CalcEngine.ExternalReferenceExpression CreateExternalReferenceDetailed(int row, int col, int startColIndex, int endColIndex, CalcEngine.StructuredTableReferenceKeywordType keywordType, object sheetModel, CellRange dataRange, bool hasHeader, bool hasTotal, out bool needRefError, out CalcEngine.CalcError error)
        {
            return ResolveExternalReference(row, col, startColIndex, endColIndex, keywordType, sheetModel, dataRange, hasHeader, hasTotal, out needRefError, out error, false);
        }

        /// <summary>
        /// Maps a keyword and table-relative columns onto sheet coordinates within dataRange, the
        /// whole table including any header and total rows. Returns null with needRefError false
        /// when sheetModel is null, or when Headers or Totals are absent and showRow is false.
        /// Returns null with needRefError true for columns outside the table, where error stays
        /// Reference, or for bad rows, where error becomes Value.
        /// </summary>
        internal static CalcEngine.ExternalReferenceExpression ResolveExternalReference(int inputRow, int inputCol, int startColIndex, int endColIndex, CalcEngine.StructuredTableReferenceKeywordType keywordType, object sheetModel, CellRange dataRange, bool hasHeader, bool hasTotal, out bool needRefError, out CalcEngine.CalcError error, bool showRow)
        {
            error = CalcEngine.CalcError.Reference;
            needRefError = false;
            if (sheetModel == null)
            {
                return null;
            }
            int layoutRow = dataRange.Row;
            int dataRow;
            int layoutCol = dataRange.Column;
            dataRow = dataRange.RowCount;
            int layoutColCount = dataRange.ColumnCount;
            // Shifts non-negative indices by the table's first column and leaves negative ones,
            // meaning not given, untouched. Example: layoutCol 3 with start 0 and end 2 gives
            // sheet columns 3 to 5.
            startColIndex = startColIndex > -1 ? startColIndex + layoutCol : startColIndex;
            endColIndex = endColIndex > -1 ? endColIndex + layoutCol : endColIndex;

            int row1;
            int col1;

            int row2;
            int col2;
            int rowCount;
            int colCount;

            // allRow1..allRow2 is the full table height. The other names alias its two ends, and
            // startDataRow and endDataRow skip the header and total rows. Example: Row 10 RowCount
            // 6 with both shown gives table rows 10 to 15 and data rows 11 to 14.
            int allRow1 = layoutRow;
            int allRow2 = layoutRow + dataRow - 1;

            int titleRow1 = allRow1;
            int dataRow1 = titleRow1;

            int totalRow2 = allRow2;
            int dataRow2 = totalRow2;

            int thisRow = inputRow;

            bool showData = hasHeader;
            bool showTotal = hasTotal;
            bool showDataRow = false;

            int startDataRow = showData ? dataRow1 + 1 : dataRow1;
            int endDataRow = showTotal ? dataRow2 - 1 : dataRow2;

            switch (keywordType)
            {
                case CalcEngine.StructuredTableReferenceKeywordType.None:
                case CalcEngine.StructuredTableReferenceKeywordType.Data:
                    {
                        row1 = startDataRow;
                        row2 = endDataRow;
                    }
                    break;
                case CalcEngine.StructuredTableReferenceKeywordType.Headers:
                    {
                        if (showData)
                        {
                            row1 = dataRow1;
                            row2 = row1;
                        }
                        else
                        {
                            // With showRow, a missing header resolves to the row just above the
                            // table (9 in the example), and showDataRow lets it through the bounds
                            // check below.
                            if (showRow)
                            {
                                row1 = dataRow1 - 1;
                                row2 = row1;
                                showDataRow = true;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    break;
                case CalcEngine.StructuredTableReferenceKeywordType.Totals:
                    {
                        if (showTotal)
                        {
                            row1 = dataRow2;
                            row2 = row1;
                        }
                        else
                        {
                            // With showRow, a missing total row resolves to the row just below the
                            // table (16 in the example).
                            if (showRow)
                            {
                                row1 = dataRow2 + 1;
                                row2 = row1;
                                showDataRow = true;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    break;
                case CalcEngine.StructuredTableReferenceKeywordType.ThisRow:
                    {
                        // The row is taken from the caller and checked against the data rows
                        // further down.
                        row1 = thisRow;
                        row2 = thisRow;
                    }
                    break;
                case CalcEngine.StructuredTableReferenceKeywordType.DataAndTotals:
                    {
                        row1 = startDataRow;
                        row2 = dataRow2;
                    }
                    break;
                case CalcEngine.StructuredTableReferenceKeywordType.DataAndHeaders:
                    {
                        row1 = dataRow1;
                        row2 = endDataRow;
                    }
                    break;
                // Any other keyword covers the whole table, header and total rows included.
                default:
                    {
                        row1 = dataRow1;
                        row2 = dataRow2;
                    }
                    break;
            }
            // If neither column is given, every table column is used. If both are given, they are
            // put in order. If only one is given, Math.Max picks it, since the other is negative,
            // and it becomes a single column.
            if (startColIndex < 0 && endColIndex < 0)
            {
                col1 = layoutCol;
                col2 = layoutCol + layoutColCount - 1;
            }
            else if (startColIndex >= 0 && endColIndex >= 0)
            {
                col1 = Math.Min(startColIndex, endColIndex);
                col2 = Math.Max(startColIndex, endColIndex);
            }
            else
            {
                col1 = Math.Max(startColIndex, endColIndex);
                col2 = col1;
            }

            // Example: a 4-column table at column 3 with endColIndex 5 gives col2 8, which is past
            // 6, so the result is a reference error.
            if (col1 < dataRange.Column || col2 > dataRange.Column + dataRange.ColumnCount - 1)
            {
                needRefError = true;
                return null;
            }

            if (keywordType == CalcEngine.StructuredTableReferenceKeywordType.ThisRow)
            {
                // The row has to be a data row. In the example, inputRow 15, the total row, gives
                // #VALUE!. An inputRow of -1 means no current row, so the whole data span is used.
                if (inputRow != -1)
                {
                    if (row1 > endDataRow || row2 < startDataRow)
                    {
                        needRefError = true;
                        error = CalcEngine.CalcError.Value;
                        return null;
                    }
                }
                else
                {
                    row1 = startDataRow;
                    row2 = endDataRow;
                }
            }

            // Catches empty spans as well as rows outside the table. Example: Row 10 RowCount 2
            // with header and total gives data rows 11 to 10, so row2 < row1 and the result is
            // #VALUE!.
            if (!showDataRow)
            {
                if (row2 < row1 || row1 < allRow1 || row2 > allRow2)
                {
                    needRefError = true;
                    error = CalcEngine.CalcError.Value;
                    return null;
                }
            }
            rowCount = row2 - row1 + 1;
            colCount = col2 - col1 + 1;
            // A 1x1 result becomes a cell expression; anything larger becomes a range. Neither is
            // flagged as relative.
            if (rowCount == 1 && colCount == 1)
            {
                return new CalcEngine.ExternalCellExpression(sheetModel, row1, col1);
            }
            else
            {
                return new CalcEngine.ExternalRangeExpression(sheetModel, row1, col1, rowCount, colCount);
            }
        }

        /// <summary>
        /// Maps the file-format totals function to the table's enum. custom maps to None and none
        /// maps to Automatic; unlisted values give Automatic.
        /// </summary>
        internal static TotalsCalculation ToTotalsCalculation(ST_TotalsRowFunction rowFunction)
        {
            switch (rowFunction)
            {
                case ST_TotalsRowFunction.custom:
                    return TotalsCalculation.None;

                case ST_TotalsRowFunction.none:
                    return TotalsCalculation.Automatic;

                case ST_TotalsRowFunction.average:
                    return TotalsCalculation.Average;

                case ST_TotalsRowFunction.count:
                    return TotalsCalculation.Count;

                case ST_TotalsRowFunction.countNums:
                    return TotalsCalculation.CountNums;

                case ST_TotalsRowFunction.max:
                    return TotalsCalculation.Maximum;

                case ST_TotalsRowFunction.min:
                    return TotalsCalculation.Minimum;

                case ST_TotalsRowFunction.stdDev:
                    return TotalsCalculation.StandardDeviation;

                case ST_TotalsRowFunction._var:
                    return TotalsCalculation.Variance;

                case ST_TotalsRowFunction.sum:
                    return TotalsCalculation.Sum;
            }
            return TotalsCalculation.Automatic;
        }

        /// <summary>
        /// The inverse of ToTotalsCalculation. Each of the ten listed values round-trips, and
        /// unlisted values give none.
        /// </summary>
        internal static ST_TotalsRowFunction ToTotalsRowFunction(TotalsCalculation calculationType)
        {
            switch (calculationType)
            {

                case TotalsCalculation.None:
                    return ST_TotalsRowFunction.custom;

                case TotalsCalculation.Automatic:
                    return ST_TotalsRowFunction.none;

                case TotalsCalculation.Average:
                    return ST_TotalsRowFunction.average;

                case TotalsCalculation.Count:
                    return ST_TotalsRowFunction.count;

                case TotalsCalculation.CountNums:
                    return ST_TotalsRowFunction.countNums;

                case TotalsCalculation.Maximum:
                    return ST_TotalsRowFunction.max;

                case TotalsCalculation.Minimum:
                    return ST_TotalsRowFunction.min;

                case TotalsCalculation.StandardDeviation:
                    return ST_TotalsRowFunction.stdDev;

                case TotalsCalculation.Variance:
                    return ST_TotalsRowFunction._var;

                case TotalsCalculation.Sum:
                    return ST_TotalsRowFunction.sum;
            }
            return ST_TotalsRowFunction.none;
        }

        /// <summary>
        /// Builds a plain TextCellType when textOnly is set and a FormulaTextCellType otherwise.
        /// Display settings are copied from type through whichever optional support interfaces it
        /// implements. A null type gets none of these settings, including the Multiline and
        /// AcceptsReturn defaults below.
        /// </summary>
        internal static TextCellType ConvertToTextCellType(ICellType type, bool textOnly)
        {
            TextCellType textCellType = textOnly ? (TextCellType)new TextCellType() : (TextCellType)new FormulaTextCellType();
            if (type != null)
            {
                IWordWrapSupport wordWrapSupport = type as IWordWrapSupport;
                if (wordWrapSupport != null)
                {
                    textCellType.WordWrap = wordWrapSupport.WordWrap;
                }
                // Multiline defaults to true with Enter not accepted; a type implementing
                // IMultilineSupport overrides Multiline at the end.
                textCellType.Multiline = true;
                textCellType.AcceptsReturn = false;
                ITextOrientationSupport textOrientationSupport = type as ITextOrientationSupport;
                if (textOrientationSupport != null)
                {
                    textCellType.TextOrientation = textOrientationSupport.TextOrientation;
                    textCellType.TextRotationAngle = textOrientationSupport.TextRotationAngle;
                }
                IShrinkToFitSupport shrinkToFitSupport = type as IShrinkToFitSupport;
                if (shrinkToFitSupport != null)
                {
                    textCellType.ShrinkToFit = shrinkToFitSupport.ShrinkToFit;
                }
                IStringTrimmingSupport stringTrimmingSupport = type as IStringTrimmingSupport;
                if (stringTrimmingSupport != null)
                {
                    textCellType.StringTrim = stringTrimmingSupport.StringTrim;
                }
                IMultilineSupport multilineSupport = type as IMultilineSupport;
                if (multilineSupport != null)
                {
                    textCellType.Multiline = multilineSupport.Multiline;
                }
            }
            return textCellType;
        }
    }
}
