/*
 * Converts between spreadsheet list validation and the grid's combo box cell types, and checks the
 * parsed cell formulas for function calls that set the workbook's extern-name flag. On import,
 * ExcelSetValidationData either applies a validation at once through SetValidationData or, when
 * the list comes from another sheet, queues it in g_ValData. SetValidationData builds the item
 * list, either from literal items or from cell text in a source range, and puts a combo box over
 * each target region. On export, ExcelGetValidationData scans cells, then rows, then columns for
 * combo box types. For each match it appends one entry to three parallel lists, using
 * SplitSegmentByIndexes to turn excluded indexes into the ranges between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    internal partial class Excel : JalneFenRead, JalneFenBiffRead, JalneFenWrite, JalneFenXml, JalneFenBiffWrite, JalneFenBiffWrite2, IParseFormatHandler
    {
        /// <summary>
        /// Walks the expression tree depth first and returns true as soon as some function call in
        /// it counts as an extern name. Parentheses and unary nodes pass straight through to their
        /// single argument. Binary nodes test the left operand before the right. Any other
        /// expression kind, such as a constant or a reference, counts as false.
        /// </summary>
        private bool ExprHasExternName(FarPoint.CalcEngine.Expression expr)
        {
            if (expr is FarPoint.CalcEngine.ParenthesesExpression)
            {
                FarPoint.CalcEngine.ParenthesesExpression pExpr = (FarPoint.CalcEngine.ParenthesesExpression) expr;
                return ExprHasExternName(pExpr.Arg);
            }
            else if (expr is FarPoint.CalcEngine.UnaryOperatorExpression)
            {
                FarPoint.CalcEngine.UnaryOperatorExpression uExpr = (FarPoint.CalcEngine.UnaryOperatorExpression) expr;
                return ExprHasExternName(uExpr.Arg);
            }
            else if (expr is FarPoint.CalcEngine.BinaryOperatorExpression)
            {
                FarPoint.CalcEngine.BinaryOperatorExpression bExpr = (FarPoint.CalcEngine.BinaryOperatorExpression) expr;
                if (ExprHasExternName(bExpr.Arg0))
                    return true;
                if (ExprHasExternName(bExpr.Arg1))
                    return true;
                return false;
            }
            else if (expr is FarPoint.CalcEngine.FunctionExpression)
            {
                FarPoint.CalcEngine.FunctionExpression fExpr = (FarPoint.CalcEngine.FunctionExpression) expr;
                // A call counts only if its function info is one of the listed types, or is null,
                // and it has at least one argument. Once a call is matched here, its arguments are
                // not searched any further. For example, a listed function called with no
                // arguments gives false, even when nested calls would have matched.
                if (    fExpr.Function is FarPoint.CalcEngine.AccrIntFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.AccrIntMFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.BesselIFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.BesselJFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.BesselKFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.BesselYFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.DeltaFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.DiscFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.EDateFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.EffectFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.EoMonthFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ErfcFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.FactDoubleFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.FvFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.GcdFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.GeStepFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.IntRateFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.IsEvenFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.IsOddFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.LcmFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.MRoundFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.MultinomialFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.NominalFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.PriceDiscFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.PriceMatFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.QuotientFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.RandBetweenFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ReceivedFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.SeriesSumFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.SqrtPiFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.TBillEqFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.TBillPriceFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.TBillYieldFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.WeekNumFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.AmordegrcFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.AmorlincFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Bin2DecFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Bin2HexFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Bin2OctFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ComplexFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ConvertFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CoupDayBSFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CoupDaysFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CoupDaysNCFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CoupNCDFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CoupNumFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CoupPcdFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CumIpmtFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.CumPrincFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Dec2BinFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Dec2HexFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Dec2OctFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.DollarDeFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.DollarFrFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.DurationFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.EuroFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.EuroConvertFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Hex2BinFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Hex2DecFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Hex2OctFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.HLookupFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImAbsFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImaginaryFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImArgumentFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImConjugateFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImCosFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImExpFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImLnFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImLog10FunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImLog2FunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImPowerFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImRealFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImSinFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImSqrtFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImSubFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.ImSumFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.MDurationFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.NetWorkdaysFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Oct2BinFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Oct2DecFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.Oct2HexFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.OddLPriceFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.OddFPriceFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.OddLYieldFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.OddFYieldFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.PriceFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.WorkdayFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.XirrFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.XnpvFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.YearFracFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.YieldDiscFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.YieldMatFunctionInfo ||
                        fExpr.Function is FarPoint.CalcEngine.YieldFunctionInfo ||
                        fExpr.Function == null)
                {
                    if (fExpr.ArgCount > 0)
                        return true;
                    return false;
                }
                // Calls whose function is not in the list are searched argument by argument, so a
                // matching call nested inside an ordinary function, at any depth, still sets the
                // result.
                for (int i = 0; i < fExpr.ArgCount; i++)
                {
                    if (ExprHasExternName(fExpr.GetArg(i)))
                        return true;
                }
                return false;
            }
            // Operands that are not operator, parentheses or function expressions cannot hold a
            // call, so they end the search here.
            return false;
        }

        /// <summary>
        /// Checks every formula collected in cellFormulaList and stops at the first match. The flag
        /// is only ever raised here and never cleared, so a value set earlier survives a scan that
        /// finds nothing. This is why cellFormulaList has to be filled before the call.
        /// </summary>
        public void ExcelHasExternNames()
        {
            foreach (FarPoint.CalcEngine.Expression expr in cellFormulaList)
            {
                if (ExprHasExternName(expr))
                {
                    this.workbookHasExternNames = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Applies one list validation to the grid. It resolves the two sheets, builds the item
        /// array, and then turns every target region in valRgnList into combo box cells. Each
        /// region is an object[] of rowFirst, rowLast, columnFirst and columnLast. Existing cell
        /// values that match an item are replaced by that item's index.
        /// </summary>
        private void SetValidationData(int valSheet, int inputSheet, ArrayList inputRgn, string[] valItems, ArrayList valRgnList)
        {
            SheetView vSheet = null;
            SheetView iSheet = null;
            // With a workbook, both sheet numbers are mapped through IndexMap. Without one, the
            // single sheet serves as both source and target, so the two indexes are ignored.
            if (spread != null)
            {
                vSheet = spread.Sheets[IndexMap(valSheet)];
                iSheet = spread.Sheets[IndexMap(inputSheet)];
            }
            else
            {
                vSheet = sheet;
                iSheet = sheet;
            }
            // items starts as the same array as valItems, so the trimming below writes back into
            // the caller's array before the filtered copy replaces it.
            string[] items = valItems;
            if (valItems != null)
            {
                ArrayList arr = new ArrayList();
                for (int i = 0; i < items.Length; i ++)
                {
                    // Only leading whitespace is removed, and entries left empty are dropped. For
                    // example, {" A", "", "  ", "B "} becomes {"A", "B "}.
                    items[i] = items[i].TrimStart();
                    if (items[i].Length != 0)
                        arr.Add(items[i]);
                }
                items = (string[])arr.ToArray(typeof(string));                
            }
            else
            {
                // inputRgn holds four boxed ints in this order: first row, last row, first column,
                // last column.
                int RowFirst = (int)inputRgn[0];
                int RowLast = (int)inputRgn[1];
                int ColumnFirst = (int)inputRgn[2];
                int ColumnLast = (int)inputRgn[3];
                ArrayList arr = new ArrayList();
                // A single-column source is read downward. Any other shape is read across the
                // first row only, so further rows of a block source are ignored.
                if (ColumnFirst == ColumnLast)
                {
                    for (int i = RowFirst; i <= RowLast; i++)
                    {
                        // Indexes past the sheet's data model are skipped rather than read, so a
                        // source range that runs off the sheet yields fewer items.
                        if (i < iSheet.DataModel.RowCount)
                            arr.Add(iSheet.Cells[i, ColumnFirst].Text);
                    }
                }
                else
                {
                    for (int i = ColumnFirst; i <= ColumnLast; i++)
                    {
                        if (i < iSheet.DataModel.ColumnCount)
                            arr.Add(iSheet.Cells[RowFirst, i].Text);
                    }
                }
                if (arr.Count > 0)
                {
                    // Only trailing empty texts are removed, and interior blanks stay as items.
                    // For example, {"a", "", "b", "", ""} becomes {"a", "", "b"}.
                    for (int i = arr.Count - 1; i >= 0; i--)
                    {
                        if ((string)arr[i] == string.Empty)
                            arr.RemoveAt(i);
                        else
                            break;
                    }
                    // If the source gave no cells at all, items stays null and the combo boxes
                    // below are created without a list.
                    items = new string[arr.Count];
                    arr.CopyTo(items);
                }
            }
            // Each target region gets its own ComboBoxCellType instance, but all of them share the
            // same items array.
            for (int k = 0; k < valRgnList.Count; k ++)
            {
                int RowFirst1 = (int)((object[])valRgnList[k])[0];
                int RowLast1 = (int)((object[])valRgnList[k])[1];
                int ColumnFirst1 = (int)((object[])valRgnList[k])[2];
                int ColumnLast1 = (int)((object[])valRgnList[k])[3];
                ComboBoxCellType comboType = new ComboBoxCellType();
                if (items != null)
                    comboType.Items = items;
                // The target sheet is grown to fit the region. For example, a region ending at row
                // 120 on a 100-row sheet raises RowCount to 121.
                if (RowLast1 >= vSheet.RowCount)
                {
                    // deserializing is cleared only while the count changes and is then set to
                    // true whatever its earlier value was, so this code expects to run while a
                    // sheet is being loaded.
                    vSheet.deserializing = false;
                    vSheet.RowCount = RowLast1 + 1;
                    vSheet.deserializing = true;
                }
                if (ColumnLast1 >= vSheet.ColumnCount)
                {
                    vSheet.deserializing = false;
                    vSheet.ColumnCount = ColumnLast1 + 1;
                    vSheet.deserializing = true;
                }
                // The cell type is assigned to the whole rectangle in one call, and ShowButton is
                // set on the same instance afterward.
                vSheet.Cells[RowFirst1, ColumnFirst1, RowLast1, ColumnLast1].CellType = comboType;
                comboType.ShowButton = true;
                // Converts stored text into the item's position. With items {"Low", "High"}, a
                // cell holding "High" gets the value 1. Values that match no item, and all values
                // when items is null, are left unchanged.
                for (int i = RowFirst1; i <= RowLast1; i ++)
                {
                    for (int j = ColumnFirst1; j <= ColumnLast1; j ++)
                    {
                        object cellValueObj = vSheet.Cells[i, j].Value;
                        string cellValueString = string.Empty;
                        if (cellValueObj != null && items != null)
                        {
                            cellValueString = cellValueObj.ToString();
                            // Array.IndexOf uses string equality, so the match is exact and case
                            // sensitive, and a duplicate item resolves to its first position.
                            int itemIndex = Array.IndexOf(items, cellValueString);
                            if (itemIndex != -1)
                            {
                                vSheet.Cells[i, j].Value = itemIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point used while reading validation records.
        /// </summary>
        public void ExcelSetValidationData(int valSheet, int inputSheet, ArrayList inputRgn, string[] valItems, ArrayList valRgnList)
        {
            if (valSheet != inputSheet)
            {
                // A list that draws its items from a different sheet is only queued here, as its
                // sheet indexes plus both region lists. valItems is not part of the stored entry.
                g_ValData.Add(new object[] {valSheet, inputSheet, inputRgn, valRgnList});
                return;
            }

            // When source and target are the same sheet, the validation is applied at once.
            SetValidationData(valSheet, inputSheet, inputRgn, valItems, valRgnList);
        }

        /// <summary>The lists of the combo box cells as the writers ask for them: a web combo box takes no other value.</summary>
        void JalneFenBiffWrite2.ExcelGetValidationData(int sheetIndex, ArrayList items, ArrayList rows, ArrayList columns, ArrayList editable)
        {
            // Fills the three shared lists first, then pads editable with false until it has one
            // flag per item list. Entries already in editable keep their values.
            ExcelGetValidationData(sheetIndex, items, rows, columns);
            while (editable.Count < items.Count)
                editable.Add(false);
        }

        /// <summary>The names as the writers ask for them: the web grid's names all belong to the workbook.</summary>
        bool JalneFenBiffWrite2.ExcelGetNames(ArrayList names, ArrayList definitions, ArrayList uniqueSheets, bool haveExternNames, List<short> sheetIndexes)
        {
            bool result = ExcelGetNames(names, definitions, uniqueSheets, haveExternNames);
            // Pads sheetIndexes with -1 until there is one entry per name returned, keeping the
            // two lists index-aligned for the writer.
            while (sheetIndexes.Count < names.Count)
                sheetIndexes.Add(-1);
            return result;
        }

        /// <summary>
        /// Collects combo box validations for one sheet into three parallel lists. Each entry
        /// appends a list of row ranges, a matching list of column ranges, and the Items array, all
        /// at the same index. Each range is an object[] of first and last index. Cells are scanned
        /// first, then whole rows, then whole columns. Combo boxes with null or empty Items are
        /// skipped everywhere.
        /// </summary>
        public void ExcelGetValidationData(int sheet, ArrayList m_dvStringArr, ArrayList m_dvRowArr, ArrayList m_dvColumnArr)
        {
            SheetView s = null;
            if (spread != null)
            {
                s = spread.Sheets[IndexMap(sheet)];
            }
            else
                s = this.sheet;
            // With SaveAsViewed set, exported positions use view indexes (i1, j1), so a sorted or
            // moved layout is written as displayed. Otherwise model indexes (i, j) are written.
            bool horizontal = ((int)saveFlags & (int)ExcelSaveFlags.SaveAsViewed) == (int)ExcelSaveFlags.SaveAsViewed;
            // Saved column header rows push every data row down. For example, with two header
            // rows, model row 3 is written as row 5.
            int horizontalOffset = IsSaveColumnHeaders() ? s.ColumnHeader.RowCount : 0;
            // Saved row header columns likewise shift every data column to the right by the
            // header's column count.
            int verticalOffset = IsSaveRowHeaders() ? s.RowHeader.ColumnCount : 0;
            for (int i = 0; i < s.RowCount; i++)
            {
                // optimized enumeration support: just enumerate the rows with data
                if (!(s.StyleModel is IOptimizedEnumerationSupport) || s.StyleModel.IsRowUsed(i))
                {
                    // Cell lookups always use the view position, whatever index mode is used for
                    // output.
                    int i1 = s.GetViewRowFromModelRow(i);
                    int j = -1;
                    bool checkJ = true;
                    // j starts at -1, so both the sparse helper and the plain counter begin at
                    // column 0. The loop ends when the helper returns -1 or the counter reaches
                    // ColumnCount.
                    while (checkJ)
                    {
                        if (s.StyleModel is IOptimizedEnumerationSupport)
                        {
                            IOptimizedEnumerationSupport enumeratingHelper = (IOptimizedEnumerationSupport)s.StyleModel;
                            j = enumeratingHelper.NextNonEmptyColumnInRow(i, j);
                            if (-1 == j)
                            {
                                checkJ = false;
                            }
                        }
                        else
                        {
                            j = j + 1;
                            if (j >= s.ColumnCount)
                            {
                                checkJ = false;
                            }
                        }
                        if (checkJ)
                        {
                            ComboBoxCellType cbType = null;
                            int j1 = s.GetViewColumnFromModelColumn(j);
                            if (s.Cells[i1, j1].CellType is ComboBoxCellType)               
                                cbType = (ComboBoxCellType)s.Cells[i1, j1].CellType;
                            if (cbType != null)
                            {
                                // Each matching cell becomes its own entry with a one-cell row
                                // range and a one-cell column range.
                                bool valid = (cbType.Items != null && cbType.Items.Length > 0)?true:false;
                                if (valid)
                                {
                                    ArrayList rowRange = new ArrayList();
                                    if (horizontal)
                                        rowRange.Add(new object[] {i1 + horizontalOffset, i1 + horizontalOffset});
                                    else
                                        rowRange.Add(new object[] {i + horizontalOffset, i + horizontalOffset});
                                    m_dvRowArr.Add(rowRange);

                                    ArrayList colRange = new ArrayList();
                                    if (horizontal)
                                        colRange.Add(new object[] {j1 + verticalOffset, j1 + verticalOffset});
                                    else
                                        colRange.Add(new object[] {j + verticalOffset, j + verticalOffset});
                                    m_dvColumnArr.Add(colRange);

                                    m_dvStringArr.Add(cbType.Items);

                                }
                            }
                        }
                    }
                }
            }
            //row
            for (int i = 0; i < s.RowCount ; i++)
            {
                // Row pass: only rows whose direct style info exists and whose row-level cell type
                // is a combo box are exported here.
                int i1 = s.GetViewRowFromModelRow(i);
                if (s.StyleModel.GetDirectInfo(i1, -1, null) != null && s.Rows[i1].CellType is ComboBoxCellType)
                {
                    ComboBoxCellType cbType = (ComboBoxCellType)s.Rows[i1].CellType;
                    bool valid = (cbType.Items != null && cbType.Items.Length > 0)?true:false;
                    if (valid)
                    {
                        ArrayList colList = new ArrayList();
                        // The row's range list covers the columns whose cell does not report a
                        // combo box type. The columns that do report one are gathered here as
                        // exclusions.
                        for (int j = 0; j < s.ColumnCount; j++)
                        {
                            int j1 = s.GetViewColumnFromModelColumn(j);
                            if (s.Cells[i1, j1].CellType is ComboBoxCellType)
                            {
                                if (horizontal)
                                    colList.Add(j1);
                                else
                                    colList.Add(j);
                            }
                        }
                        // SplitSegmentByIndexes returns the gaps between the excluded columns. If
                        // every column is excluded, the entry is still added, with empty range
                        // lists.
                        ArrayList indexList = SplitSegmentByIndexes(0, s.ColumnCount - 1, colList);
                        ArrayList rowRanges = new ArrayList();
                        ArrayList colRanges = new ArrayList();
                        // Every gap gets the same single-row range, so both range lists for the
                        // entry have one element per gap.
                        for (int j = 0; j < indexList.Count; j ++)
                        {
                            if (horizontal)
                                rowRanges.Add(new object[] {i1 + horizontalOffset, i1 + horizontalOffset});
                            else
                                rowRanges.Add(new object[] {i + horizontalOffset, i + horizontalOffset});
                            colRanges.Add(new object[] {(int)((object[])indexList[j])[0] + verticalOffset, (int)((object[])indexList[j])[1] + verticalOffset});
                        }
                        m_dvRowArr.Add(rowRanges);
                        m_dvColumnArr.Add(colRanges);
                        m_dvStringArr.Add(cbType.Items);
                    }
                }
            }
            //column
            for (int j = 0; j < s.ColumnCount; j++)
            {
                // Column pass: mirrors the row pass for columns whose direct style info exists and
                // whose column-level cell type is a combo box.
                int j1 = s.GetViewColumnFromModelColumn(j);
                if (s.StyleModel.GetDirectInfo(-1, j1, null) != null && s.Columns[j1].CellType is ComboBoxCellType)
                {
                    ComboBoxCellType cbType = (ComboBoxCellType)s.Columns[j1].CellType;
                    bool valid = (cbType.Items != null && cbType.Items.Length > 0)?true:false;
                    if (valid)
                    {
                        ArrayList rowList = new ArrayList();
                        for (int i = 0; i < s.RowCount; i++)
                        {
                            int i1 = s.GetViewRowFromModelRow(i);
                            // A row is excluded if either the cell or the whole row reports a
                            // combo box type.
                            if (s.Cells[i1, j1].CellType is ComboBoxCellType || s.Rows[i1].CellType is ComboBoxCellType)
                            {
                                if (horizontal)
                                    rowList.Add(i1);
                                else
                                    rowList.Add(i);
                            }
                        }
                        // The list is sorted before splitting, because SplitSegmentByIndexes walks
                        // its indexes in ascending order and view indexes need not arrive sorted.
                        rowList.Sort();
                        ArrayList indexList = SplitSegmentByIndexes(0, s.RowCount - 1, rowList);
                        ArrayList rowRanges = new ArrayList();
                        ArrayList colRanges = new ArrayList();
                        for (int i = 0; i < indexList.Count; i ++)
                        {
                            rowRanges.Add(new object[] {(int)((object[])indexList[i])[0] + horizontalOffset, (int)((object[])indexList[i])[1] + horizontalOffset});
                            if (horizontal)
                                colRanges.Add(new object[] {j1 + verticalOffset, j1 + verticalOffset});
                            else
                                colRanges.Add(new object[] {j + verticalOffset, j + verticalOffset});
                        }
                        m_dvRowArr.Add(rowRanges);
                        m_dvColumnArr.Add(colRanges);
                        m_dvStringArr.Add(cbType.Items);
                    }
                }
            }
        }
        /// <summary>
        /// Holds one column-range record: the first and last column, a format index, width, hidden
        /// state, outline level and collapsed state, set once through the constructor.
        /// </summary>
        private class ColInfo
        {
            public short colFirst;
            public short colLast;
            public short ixf;
            public int width;
            public bool hidden;
            public byte outlineLevel;
            public bool collapsed;
            public ColInfo(short colFirst, short colLast, short ixf, int width, bool hidden, byte outlineLevel, bool collapsed)
            {
                this.colFirst = colFirst;
                this.colLast = colLast;
                this.ixf = ixf;
                this.width = width;
                this.hidden = hidden;
                this.outlineLevel = outlineLevel;
                this.collapsed = collapsed;
            }
        }

        /// <summary>
        /// Returns the sub-ranges of [start, end] that contain none of the given indexes. The
        /// indexes are expected in ascending order, without duplicates, inside the range. With
        /// start 0, end 9 and indexes {0, 3, 4, 7}, the result is {1, 2}, {5, 6} and {8, 9}. An
        /// empty index list yields the single range {start, end}, and end &lt; start yields no
        /// ranges.
        /// </summary>
        private ArrayList SplitSegmentByIndexes(int start, int end, ArrayList indexes)
        {
            ArrayList retArr = new ArrayList();
            int indexesCursor = 0;
            int segStart = start;
            while (indexesCursor < indexes.Count)
            {
                int pos = (int)indexes[indexesCursor];
                // An index that sits right at the current gap start just moves the start past it,
                // so adjacent indexes such as 3 and 4 leave no empty gap between them.
                if (pos == segStart)
                {
                    segStart ++;
                    indexesCursor ++;
                }
                else
                {
                    // Otherwise the gap runs from segStart up to just before this index, and the
                    // next gap starts just after it.
                    int seg = pos - 1;
                    retArr.Add(new object[] {segStart, seg});
                    segStart = pos + 1;
                    indexesCursor ++;
                }
            }
            // Closes the trailing gap after the last index, unless the last index was end itself.
            if (segStart <= end)
            {
                retArr.Add(new object[] {segStart, end});
            }
            return retArr;
        }

        /// <summary>
        /// Drops the references held in externSources, columnHeaderRows and rowHeaderColumns once a
        /// save finishes.
        /// </summary>
        public void ExcelSaveCompleted()
        {
            externSources = null;
            columnHeaderRows = null;
            rowHeaderColumns = null;
        }

        /// <summary>
        /// Groups a formula's text with the CalcError and warning list that came with it, as three
        /// fields set by the constructor.
        /// </summary>
        internal class SharedFormula
        {
            public string formula;
            public CalcError error;
            public ExcelWarningList warningList;
            public SharedFormula(string formula, CalcError error, ExcelWarningList warningList)
            {
                this.formula = formula;
                this.error = error;
                this.warningList = warningList;
            }
        }

        /// <summary>
        /// Declared static but not readonly, so any code in the assembly can change it for every
        /// instance.
        /// </summary>
        internal static string sheetLevelCustomNameSuffix = "_xxxSheet";
        /// <summary>
        /// Two format generations, numbered 0 and 1, with Excel2003 as the default value of the
        /// enum.
        /// </summary>
        internal enum ExcelVersion
        {
            Excel2003 = 0x0000,
            Excel2007 = 0x0001,       
        }
    }
}
