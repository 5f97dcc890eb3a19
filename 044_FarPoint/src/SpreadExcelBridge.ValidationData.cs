/*
 * Decides whether spreadsheet content can be written as-is or needs the export to switch into
 * compatibility mode, and moves combo-box lists between the sheets and validation data. The format
 * helpers compare two general cell types field by field. The extern-reference walkers recurse
 * through formula expression trees. ExcelHasExternNames scans every sheet's formulas and sets
 * compatibilityMode at the first qualifying formula. The validation pair either applies incoming
 * combo-box lists to a sheet or collects existing combo-box cell types into parallel lists. Those
 * lists hold row and column ranges, items and editable flags, and GetGapRanges turns sorted used
 * indexes into the free ranges between them.
 */
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

internal partial class SpreadExcelBridge : JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormattedValueWriter, JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3, JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3, ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3, JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7, JalneFenXml6, JalneFenSheetBackgroundSupport, IOptimizedExcel, ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2, IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8, FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility, IOptimizedExcel4
{
    /// <summary>
    /// Returns true when two number formats agree on the fields that matter for the given format
    /// string. A "C" format compares only the currency fields and a "P" format only the percent
    /// fields. Any other non-null format compares the number fields. Every branch that gets past
    /// its field checks finally compares NegativeSign.
    /// </summary>
    internal bool NumberFormatsMatch(NumberFormatInfo numberFormat, NumberFormatInfo other, string excelFormat)
    {
        // Exactly one side null is a mismatch; both null falls through to the next check and
        // matches.
        if (((numberFormat == null) && (other != null)) || ((numberFormat != null) && (other == null)))
        {
            return false;
        }
        // A null format string also counts as a match without comparing any fields, because there
        // is no way to tell which field group applies.
        if ((numberFormat == null) || (excelFormat == null))
        {
            return true;
        }
        // The format string is upper-cased with the invariant culture, so "c" and "C" both select
        // the currency comparison. Each string field is compared null-aware: null against non-null
        // fails, and otherwise Equals is used.
        if (excelFormat.ToUpper(CultureInfo.InvariantCulture).Equals("C"))
        {
            if ((numberFormat.CurrencyDecimalDigits != other.CurrencyDecimalDigits)
                || ((numberFormat.CurrencyDecimalSeparator == null) && (other.CurrencyDecimalSeparator != null))
                || ((numberFormat.CurrencyDecimalSeparator != null) && (other.CurrencyDecimalSeparator == null))
                || ((numberFormat.CurrencyDecimalSeparator != null) && !numberFormat.CurrencyDecimalSeparator.Equals(other.CurrencyDecimalSeparator))
                || ((numberFormat.CurrencyGroupSeparator == null) && (other.CurrencyGroupSeparator != null))
                || ((numberFormat.CurrencyGroupSeparator != null) && (other.CurrencyGroupSeparator == null))
                || ((numberFormat.CurrencyGroupSeparator != null) && !numberFormat.CurrencyGroupSeparator.Equals(other.CurrencyGroupSeparator))
                || (numberFormat.CurrencyNegativePattern != other.CurrencyNegativePattern)
                || (numberFormat.CurrencyPositivePattern != other.CurrencyPositivePattern)
                || ((numberFormat.CurrencySymbol == null) && (other.CurrencySymbol != null))
                || ((numberFormat.CurrencySymbol != null) && (other.CurrencySymbol == null))
                || ((numberFormat.CurrencySymbol != null) && !numberFormat.CurrencySymbol.Equals(other.CurrencySymbol)))
            {
                return false;
            }
        }
        else if (excelFormat.ToUpper(CultureInfo.InvariantCulture).Equals("P"))
        {
            // Percent formats are checked the same way over the Percent* fields. Any other format
            // string falls to the Number* branch, which has no positive pattern or symbol to
            // compare.
            if ((numberFormat.PercentDecimalDigits != other.PercentDecimalDigits)
                || ((numberFormat.PercentDecimalSeparator == null) && (other.PercentDecimalSeparator != null))
                || ((numberFormat.PercentDecimalSeparator != null) && (other.PercentDecimalSeparator == null))
                || ((numberFormat.PercentDecimalSeparator != null) && !numberFormat.PercentDecimalSeparator.Equals(other.PercentDecimalSeparator))
                || ((numberFormat.PercentGroupSeparator == null) && (other.PercentGroupSeparator != null))
                || ((numberFormat.PercentGroupSeparator != null) && (other.PercentGroupSeparator == null))
                || ((numberFormat.PercentGroupSeparator != null) && !numberFormat.PercentGroupSeparator.Equals(other.PercentGroupSeparator))
                || (numberFormat.PercentNegativePattern != other.PercentNegativePattern)
                || (numberFormat.PercentPositivePattern != other.PercentPositivePattern)
                || ((numberFormat.PercentSymbol == null) && (other.PercentSymbol != null))
                || ((numberFormat.PercentSymbol != null) && (other.PercentSymbol == null))
                || ((numberFormat.PercentSymbol != null) && !numberFormat.PercentSymbol.Equals(other.PercentSymbol)))
            {
                return false;
            }
        }
        else if ((numberFormat.NumberDecimalDigits != other.NumberDecimalDigits)
            || ((numberFormat.NumberDecimalSeparator == null) && (other.NumberDecimalSeparator != null))
            || ((numberFormat.NumberDecimalSeparator != null) && (other.NumberDecimalSeparator == null))
            || ((numberFormat.NumberDecimalSeparator != null) && !numberFormat.NumberDecimalSeparator.Equals(other.NumberDecimalSeparator))
            || ((numberFormat.NumberGroupSeparator == null) && (other.NumberGroupSeparator != null))
            || ((numberFormat.NumberGroupSeparator != null) && (other.NumberGroupSeparator == null))
            || ((numberFormat.NumberGroupSeparator != null) && !numberFormat.NumberGroupSeparator.Equals(other.NumberGroupSeparator))
            || (numberFormat.NumberNegativePattern != other.NumberNegativePattern))
        {
            return false;
        }
        // Reached only when the chosen field group matched. C# == on strings compares their
        // values, so equal negative signs from different instances still match.
        return numberFormat.NegativeSign == other.NegativeSign;
    }

    /// <summary>
    /// Two general cell types match when their date output is identical or, for non-date types,
    /// when their negative-red flag and number formats agree. Only cellType's IsDateFormat and
    /// FormatString choose the comparison; otherType is read through the same path, and cellType
    /// must not be null.
    /// </summary>
    internal bool CellFormatsMatch(GeneralCellType cellType, GeneralCellType otherType)
    {
        if (cellType.IsDateFormat)
        {
            // Date formats are compared by rendering one sample value with both types and
            // comparing the strings. Two patterns that print the same text for this value count as
            // equal.
            string resultOne = cellType.Format(1234.5678D);
            string resultTwo = otherType.Format(1234.5678D);
            if (!resultOne.Equals(resultTwo))
            {
                return false;
            }
        }
        else
        {
            if (cellType.NegativeRed != otherType.NegativeRed)
            {
                return false;
            }
            // The format string comes from cellType, so it alone decides whether the currency,
            // percent or number fields are compared.
            if (!NumberFormatsMatch(cellType.NumberFormat, otherType.NumberFormat, cellType.FormatString))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A formula that is itself a sheet reference answers through HasExternName; every other shape
    /// is walked by ContainsExternReference.
    /// </summary>
    private bool ExpressionHasExternName(Expression exp)
    {
        if (exp is SheetReferenceExpression)
        {
            return ((SheetReferenceExpression)exp).HasExternName();
        }
        return ContainsExternReference(exp);
    }

    /// <summary>
    /// Recursively looks for a call that counts as an external reference. Parentheses and unary
    /// operators pass through to their single argument. Binary operators and multi-ranges check
    /// both sides, and the left or first side can return early. Only function calls can yield true;
    /// references, constants and all other leaves end as false.
    /// </summary>
    private bool ContainsExternReference(Expression exp)
    {
        if (exp is ParenthesesExpression)
        {
            ParenthesesExpression p = (ParenthesesExpression)exp;
            return ContainsExternReference(p.Arg);
        }
        if (exp is UnaryOperatorExpression)
        {
            UnaryOperatorExpression p = (UnaryOperatorExpression)exp;
            return ContainsExternReference(p.Arg);
        }
        if (exp is BinaryOperatorExpression)
        {
            BinaryOperatorExpression p = (BinaryOperatorExpression)exp;
            if (ContainsExternReference(p.Arg0))
            {
                return true;
            }
            if (ContainsExternReference(p.Arg1))
            {
                return true;
            }
            return false;
        }
        if (exp is MultiRangeExpression)
        {
            MultiRangeExpression p = (MultiRangeExpression)exp;
            if (ContainsExternReference(p.FirstReference))
            {
                return true;
            }
            return ContainsExternReference(p.LastReference);
        }
        if (exp is FunctionExpression)
        {
            FunctionExpression fe = (FunctionExpression)exp;
            // A call to any function in this list, or to one with no resolved function info,
            // counts only when it has at least one argument. A zero-argument call of the same
            // function returns false.
            if ((fe.Function is AccrIntFunctionInfo) || (fe.Function is AccrIntMFunctionInfo) || (fe.Function is BesselIFunctionInfo) || (fe.Function is BesselJFunctionInfo) || (fe.Function is BesselKFunctionInfo) || (fe.Function is BesselYFunctionInfo) || (fe.Function is DeltaFunctionInfo) || (fe.Function is DiscFunctionInfo) || (fe.Function is EDateFunctionInfo) || (fe.Function is EffectFunctionInfo) || (fe.Function is EoMonthFunctionInfo) || (fe.Function is ErfcFunctionInfo) || (fe.Function is FactDoubleFunctionInfo) || (fe.Function is FvFunctionInfo) || (fe.Function is GcdFunctionInfo) || (fe.Function is GeStepFunctionInfo) || (fe.Function is IntRateFunctionInfo) || (fe.Function is IsEvenFunctionInfo) || (fe.Function is IsOddFunctionInfo) || (fe.Function is LcmFunctionInfo) || (fe.Function is MRoundFunctionInfo) || (fe.Function is MultinomialFunctionInfo) || (fe.Function is NominalFunctionInfo) || (fe.Function is PriceDiscFunctionInfo) || (fe.Function is PriceMatFunctionInfo) || (fe.Function is QuotientFunctionInfo) || (fe.Function is RandBetweenFunctionInfo) || (fe.Function is ReceivedFunctionInfo) || (fe.Function is SeriesSumFunctionInfo) || (fe.Function is SqrtPiFunctionInfo) || (fe.Function is TBillEqFunctionInfo) || (fe.Function is TBillPriceFunctionInfo) || (fe.Function is TBillYieldFunctionInfo) || (fe.Function is WeekNumFunctionInfo) || (fe.Function is AmordegrcFunctionInfo) || (fe.Function is AmorlincFunctionInfo) || (fe.Function is Bin2DecFunctionInfo) || (fe.Function is Bin2HexFunctionInfo) || (fe.Function is Bin2OctFunctionInfo) || (fe.Function is ComplexFunctionInfo) || (fe.Function is ConvertFunctionInfo) || (fe.Function is CoupDayBSFunctionInfo) || (fe.Function is CoupDaysFunctionInfo) || (fe.Function is CoupDaysNCFunctionInfo) || (fe.Function is CoupNCDFunctionInfo) || (fe.Function is CoupNumFunctionInfo) || (fe.Function is CoupPcdFunctionInfo) || (fe.Function is CumIpmtFunctionInfo) || (fe.Function is CumPrincFunctionInfo) || (fe.Function is Dec2BinFunctionInfo) || (fe.Function is Dec2HexFunctionInfo) || (fe.Function is Dec2OctFunctionInfo) || (fe.Function is DollarDeFunctionInfo) || (fe.Function is DollarFrFunctionInfo) || (fe.Function is DurationFunctionInfo) || (fe.Function is EuroFunctionInfo) || (fe.Function is EuroConvertFunctionInfo) || (fe.Function is Hex2BinFunctionInfo) || (fe.Function is Hex2DecFunctionInfo) || (fe.Function is Hex2OctFunctionInfo) || (fe.Function is ImAbsFunctionInfo) || (fe.Function is ImaginaryFunctionInfo) || (fe.Function is ImArgumentFunctionInfo) || (fe.Function is ImConjugateFunctionInfo) || (fe.Function is ImCosFunctionInfo) || (fe.Function is ImExpFunctionInfo) || (fe.Function is ImLnFunctionInfo) || (fe.Function is ImLog10FunctionInfo) || (fe.Function is ImLog2FunctionInfo) || (fe.Function is ImPowerFunctionInfo) || (fe.Function is ImRealFunctionInfo) || (fe.Function is ImSinFunctionInfo) || (fe.Function is ImSqrtFunctionInfo) || (fe.Function is ImSubFunctionInfo) || (fe.Function is ImSumFunctionInfo) || (fe.Function is MDurationFunctionInfo) || (fe.Function is NetWorkdaysFunctionInfo) || (fe.Function is Oct2BinFunctionInfo) || (fe.Function is Oct2DecFunctionInfo) || (fe.Function is Oct2HexFunctionInfo) || (fe.Function is OddLPriceFunctionInfo) || (fe.Function is OddFPriceFunctionInfo) || (fe.Function is OddLYieldFunctionInfo) || (fe.Function is OddFYieldFunctionInfo) || (fe.Function is PriceFunctionInfo) || (fe.Function is WorkdayFunctionInfo) || (fe.Function is XirrFunctionInfo) || (fe.Function is XnpvFunctionInfo) || (fe.Function is YearFracFunctionInfo) || (fe.Function is YieldDiscFunctionInfo) || (fe.Function is YieldMatFunctionInfo) || (fe.Function is YieldFunctionInfo) || (fe.Function == null))
            {
                if (fe.ArgCount > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Other functions are not themselves counted, but their arguments are searched, so a
            // listed function nested inside an ordinary one is still found.
            for (int i = 0; i < fe.ArgCount; i++)
            {
                if (ContainsExternReference(fe.GetArg(i)))
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Sets compatibilityMode and returns as soon as any sheet has a qualifying formula; otherwise
    /// it leaves the flag untouched. Models that can answer formula-placement queries are scanned
    /// by row and column. Other sheets are scanned through the per-cell export info.
    /// </summary>
    public void ExcelHasExternNames()
    {
        int sheetsCnt = spreadControl.Sheets.Count;
        for (short sheetIdx = 0; sheetIdx < sheetsCnt; sheetIdx++)
        {
            SheetView sheetView = spreadControl.Sheets[sheetIdx];
            ISheetDataModel sheetDataModel = sheetView.DataModel;
            // Grouped models wrap the real data, so queries go to the target model.
            if (sheetDataModel is IGroupSupport)
            {
                sheetDataModel = ((IGroupSupport)sheetDataModel).TargetModel;
            }
            ICellValueQuery aodDataModel = sheetDataModel as ICellValueQuery;
            IExpressionSupport expressionSupport = sheetDataModel as IExpressionSupport;
            // The indexed scan needs both expression access and the value-query support; otherwise
            // the export-info path below is used.
            if (expressionSupport != null && aodDataModel != null && aodDataModel.IsSupportedFindingValueDataUsed())
            {
                // Custom export mode uses its own limits, and any other mode uses the fixed
                // workbook limits.
                int maxRow = ExportMode == ExcelFormatVersion.Custom ? MaxRows : ExcelMaxRows;
                int maxCol = ExportMode == ExcelFormatVersion.Custom ? MaxColumns : ExcelMaxColumns;
                int rowHeaderOffset = this.HasColumnHeader ? Math.Min(maxRow, sheetView.ColumnHeader.RowCount) : 0; // Even in case when nothing is exported we don't have to go over all rows
                int colHeaderOffset = this.HasRowHeader ? Math.Min(maxCol, sheetView.RowHeader.ColumnCount) : 0; // Even in case when nothing is exported we don't have to go over all cols
                // Header rows and columns take space from the limit. For example, with maxRow 100
                // and three column-header rows, at most 97 data rows are scanned, or fewer if the
                // model has fewer.
                int rowCount = Math.Min(maxRow - rowHeaderOffset, sheetDataModel.RowCount);
                int colCount = Math.Min(maxCol - colHeaderOffset, sheetDataModel.ColumnCount);
                List<int> indexes = new List<int>();
                List<int> columnFormulaIndexes = new List<int>();
                bool hasColumnFormula = false;
                // A single pass over columns records two sorted sets. The first holds columns
                // whose column-level formula has an extern reference. The second holds columns
                // where at least one cell has its own formula. The row loop then checks only those
                // columns.
                for (int colIdx = 0; colIdx < colCount; colIdx++)
                {
                    int modelColumn = sheetView.GetModelColumnFromViewColumn(colIdx);
                    if (aodDataModel.HasColumnGotColumnFormula(modelColumn))
                    {
                        // Row index -1 asks for the column-level formula rather than a cell's.
                        Expression colFormula = expressionSupport.GetExpression(-1, modelColumn);
                        bool hasPart = ExpressionHasExternName(colFormula);
                        if (hasPart)
                        {
                            hasColumnFormula = true;
                            columnFormulaIndexes.Add(modelColumn);
                        }
                    }
                    if (aodDataModel.HasAnyCellInColumnGotDirectFormula(modelColumn))
                    {
                        indexes.Add(modelColumn);
                    }
                }
                // Both lists must be ascending: the cursor call below walks indexes in order, and
                // the column-formula walk assumes formulas arrive left to right.
                indexes.Sort();
                columnFormulaIndexes.Sort();
                for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
                {
                    int modelRow = sheetView.GetModelRowFromViewRow(rowIdx);
                    bool hasRowFormula = aodDataModel.HasRowGotRowFormula(modelRow);
                    bool hasDirectCellFormula = false;
                    if (indexes.Count > 0)
                    {
                        foreach (int modelColumn in indexes)
                        {
                            if (aodDataModel.HasCellGotDirectFormula(modelRow, modelColumn))
                            {
                                hasDirectCellFormula = true;
                                break;
                            }
                        }
                    }
                    // Column index -1 asks for the row-level formula. It is only evaluated when
                    // the row has one.
                    bool hasPart = hasRowFormula ? ExpressionHasExternName(expressionSupport.GetExpression(modelRow, -1)) : false;
                    // An extern row formula is tolerated only if direct cell formulas could
                    // override it in every scanned column; a row without direct formulas, or with
                    // fewer formula columns than scanned columns, switches mode at once.
                    if (hasRowFormula && hasPart)
                    {
                        // Has some part
                        if (!hasDirectCellFormula || indexes.Count < colCount)
                        {
                            // Not all cells are covered
                            compatibilityMode = true;
                            return;
                        }
                    }
                    if (hasDirectCellFormula)
                    {
                        int columnFormulaIndex = 0;
                        int lastModelColumn = -1;
                        int modelColumn;
                        int formulaCount = 0;
                        do
                        {
                            // lastModelColumn is a cursor passed by ref, so each call resumes
                            // after the previous hit and -1 ends the loop.
                            modelColumn = aodDataModel.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(modelRow, indexes, ref lastModelColumn);
                            if (modelColumn > -1)
                            {
                                if (ExpressionHasExternName(expressionSupport.GetExpression(modelRow, modelColumn)))
                                {
                                    compatibilityMode = true;
                                    return;
                                }
                                formulaCount++;
                                // Without a row formula, column formulas apply wherever a cell has
                                // no direct formula. Each direct formula at a column equal to the
                                // next column-formula index consumes it.
                                if (!hasRowFormula)
                                {
                                    while (columnFormulaIndex < columnFormulaIndexes.Count && columnFormulaIndexes[columnFormulaIndex] <= modelColumn)
                                    {
                                        // A column-formula index smaller than the current
                                        // direct-formula column was skipped, so that column's
                                        // extern column formula is in effect for this row. For
                                        // example, with column formulas at [2,5] and direct
                                        // formulas at 2 and 7, index 2 is consumed, then 5 < 7
                                        // triggers.
                                        if (columnFormulaIndexes[columnFormulaIndex] < modelColumn)
                                        {
                                            compatibilityMode = true;
                                            return;
                                        }
                                        columnFormulaIndex++;
                                    }
                                }
                            }
                        }
                        while (modelColumn > -1);
                        // The row formula is covered only if direct formulas filled every scanned
                        // column; a count of 9 against 10 columns means one cell still uses the
                        // extern row formula.
                        if (hasRowFormula && hasPart && formulaCount < colCount)
                        {
                            compatibilityMode = true;
                            return;
                        }
                    }
                    else if (hasColumnFormula)
                    {
                        // A row with no direct cell formulas inherits the column formulas, so an
                        // extern column formula applies here.
                        compatibilityMode = true;
                        return;
                    }
                }
            }
            else
            {
                // The export info is disposed after each sheet by the using block.
                using (IExportExcelSheetInfo sheetExportInfo = ((IOptimizedMemoryExcelExport)this).GetExportSheetInfo(sheetIdx))
                {
                    IExportExcelRowInfo[] exportRows = sheetExportInfo.GetExportRows();
                    // A null row array gives -1, so the loop does not run; otherwise rows are
                    // capped at the workbook row limit.
                    int rowsCount = exportRows == null ? -1 : Math.Min(exportRows.Length, ExcelMaxRows);
                    for (int rowIdx = 0; rowIdx < rowsCount; rowIdx++)
                    {
                        IExportExcelRowInfo exportRow = exportRows[rowIdx];
                        System.Collections.Generic.IEnumerator<IExportExcelCellInfo>[] enumerators = ((IExportExcelRowInfo1)exportRow).GetExportCellsEnumerators();
                        if (enumerators != null && enumerators.Length > 0)
                        {
                            foreach (var cellEnumerator in enumerators)
                            {
                                while (cellEnumerator.MoveNext())
                                {
                                    IExportExcelCellInfo exportCell = cellEnumerator.Current;
                                    if (exportCell.CellFormula != null)
                                    {
                                        // Only formulas that are Expression objects are inspected;
                                        // others are skipped.
                                        Expression exp = exportCell.CellFormula as Expression;
                                        if (exp != null)
                                        {
                                            // ContainsExternReference is called directly here, so
                                            // a formula that is a bare sheet reference returns
                                            // false on this path.
                                            if (ContainsExternReference(exp))
                                            {
                                                compatibilityMode = true;
                                                return;
                                            }
                                        }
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
    /// Applies combo-box validation lists to a sheet, or defers them when the validation spans two
    /// different sheets.
    /// </summary>
    public void ExcelSetValidationData(int sheetIdx, int lastSheetIndex, ArrayList values, string[] ranges, ArrayList valueIsList, bool append)
    {
        // A lastSheetIndex of -1 or equal to sheetIdx means a single sheet. Anything else is
        // queued with its arguments in the order sheet, last sheet, values, list flags and append.
        if (sheetIdx != lastSheetIndex && lastSheetIndex != -1)
        {
            PendingValidations.Add(new object[] { sheetIdx, lastSheetIndex, values, valueIsList, append });
            return;
        }
        SheetWriter.ApplyComboBoxItems(sheetIdx, lastSheetIndex, values, ranges, valueIsList, append, spreadControl, sheetView, this);
    }

    /// <summary>
    /// Collects every combo-box cell type with at least one item into four parallel lists. Entry k
    /// of items, editable, rows and cols describes one validation; rows and cols hold ArrayLists of
    /// two-element [first, last] arrays offset by any exported headers. Three passes add
    /// cell-level, row-level and column-level combo boxes in that order.
    /// </summary>
    public void ExcelGetValidationData(int sheetIdx, ArrayList items, ArrayList rows, ArrayList cols, ArrayList editable)
    {
        GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator iter = null;
        SheetView sheetView = this.GetSheet((short)sheetIdx);
        // Both flag tests require every bit of their mask to be set in saveFlags.
        bool needTranspose = ((int)saveFlags & 136) == 136;
        bool useCompositeRowStyle = ((int)saveFlags & 64) == 64;
        bool isColumnHeaderExport = this.HasSaveFlag4();
        bool isRowHeaderExport = this.HasSaveFlag2();
        // Exported column-header rows shift every data row down, and exported row-header columns
        // shift every data column right.
        int rowHeaderIndex = isColumnHeaderExport ? sheetView.ColumnHeader.RowCount : 0;
        int colHeaderIndex = isRowHeaderExport ? sheetView.RowHeader.ColumnCount : 0;
        IOptimizedEnumerationSupport IOES = sheetView.StyleModel as IOptimizedEnumerationSupport;
        bool isIOESUsed = IOES != null;
        DefaultSheetStyleModel defaultSheetStyleModel = sheetView.StyleModel as DefaultSheetStyleModel;
        bool isDSSUsed = defaultSheetStyleModel != null;
        int columnCount = sheetView.ColumnCount;
        int sheetViewRowsCount = sheetView.RowCount;
        // map holds each model row's view row, but it is filled only by the row-by-row scan below;
        // the later passes read it only when that scan ran.
        int[] map = new int[sheetViewRowsCount];
        // Without row layout entries the worksheet's style enumerator can list styled cells
        // directly; otherwise every row is scanned.
        bool lowLevelUsed = sheetView.rowLayout.Count > 0;
        if (!lowLevelUsed)
        {
            iter = sheetView.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Cells);
            while (iter.MoveNext())
            {
                GrapeCity.Spreadsheet.StyleFormat styleFormat = iter.CurrentStyleFormat;
                ComboBoxCellType ct = StyleBridge.GetCellType(ref styleFormat) as ComboBoxCellType;
                if (ct != null)
                {
                    // The enumerator's indexes are used unmapped, plus the header offsets, and
                    // each cell becomes a one-by-one range.
                    int modelRow = iter.RowIndex + rowHeaderIndex;
                    if (ct.Items != null && ct.Items.Length > 0)
                    {
                        editable.Add(ct.Editable);
                        ArrayList arrayList = new ArrayList();
                        arrayList.Add(new object[2] { modelRow, modelRow });
                        rows.Add(arrayList);
                        ArrayList arrayList2 = new ArrayList();
                        if (needTranspose)
                        {
                            arrayList2.Add(new object[2] { iter.ColumnIndex + colHeaderIndex, iter.ColumnIndex + colHeaderIndex });
                        }
                        else
                        {
                            arrayList2.Add(new object[2] { iter.ColumnIndex + colHeaderIndex, iter.ColumnIndex + colHeaderIndex });
                        }
                        cols.Add(arrayList2);
                        items.Add(ct.Items);
                    }
                }
            }
        }
        else
        {
            for (int rowIdx = 0; rowIdx < sheetViewRowsCount; rowIdx++)
            {
                int viewRow = sheetView.GetViewRowFromModelRow(rowIdx);
                map[rowIdx] = viewRow;
                // With optimized enumeration, rows the style model reports as unused are skipped
                // entirely.
                if (!isIOESUsed || sheetView.StyleModel.IsRowUsed(rowIdx))
                {
                    // Transposed output uses the view row, and normal output uses the model row.
                    int modelRow = needTranspose ? viewRow + rowHeaderIndex : rowIdx + rowHeaderIndex;
                    int nextNonEmpty = -1;
                    bool hasNextNonEmpty = true;
                    do
                    {
                        // The optimized model jumps straight to the next non-empty column and
                        // returns -1 when none is left. Otherwise the cursor steps through all
                        // columns, starting at 0 because it begins at -1.
                        if (isIOESUsed)
                        {
                            nextNonEmpty = IOES.NextNonEmptyColumnInRow(rowIdx, nextNonEmpty);
                            if (nextNonEmpty == -1)
                            {
                                hasNextNonEmpty = false;
                            }
                        }
                        else
                        {
                            nextNonEmpty++;
                            if (nextNonEmpty >= columnCount)
                            {
                                hasNextNonEmpty = false;
                            }
                        }
                        if (hasNextNonEmpty)
                        {
                            ComboBoxCellType ct = null;
                            int viewColumn;
                            // The default style model gives the composite cell type by model
                            // coordinates. Other models are read through the view cell, which
                            // needs the view column first.
                            if (isDSSUsed)
                            {
                                ct = defaultSheetStyleModel.GetCompositeCellType(rowIdx, nextNonEmpty, false) as ComboBoxCellType;
                                viewColumn = -1;
                            }
                            else
                            {
                                viewColumn = sheetView.GetViewColumnFromModelColumn(nextNonEmpty);
                                ct = sheetView.Cells[viewRow, viewColumn].CellType as ComboBoxCellType;
                            }
                            if (ct != null)
                            {
                                if (isDSSUsed)
                                {
                                    // The view column is computed late on the default-model path,
                                    // only for cells that turned out to be combo boxes.
                                    viewColumn = sheetView.GetViewColumnFromModelColumn(nextNonEmpty);
                                }
                                if (ct.Items != null && ct.Items.Length > 0)
                                {
                                    editable.Add(ct.Editable);
                                    ArrayList arrayList3 = new ArrayList();
                                    arrayList3.Add(new object[2] { modelRow, modelRow });
                                    rows.Add(arrayList3);
                                    ArrayList arrayList4 = new ArrayList();
                                    if (needTranspose)
                                    {
                                        // Transposed output reports the view column; normal output
                                        // reports the model column.
                                        arrayList4.Add(new object[2] { viewColumn + colHeaderIndex, viewColumn + colHeaderIndex });
                                    }
                                    else
                                    {
                                        arrayList4.Add(new object[2] { nextNonEmpty + colHeaderIndex, nextNonEmpty + colHeaderIndex });
                                    }
                                    cols.Add(arrayList4);
                                    items.Add(ct.Items);
                                }
                            }
                        }
                    }
                    while (hasNextNonEmpty);
                }
            }
        }
        // The row pass uses a row-filtered enumerator positioned on its first entry, unless row
        // layout is in use.
        if (!lowLevelUsed)
        {
            iter = sheetView.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Rows);
            iter.MoveNext();
        }
        // Enumerator mode starts at the first styled row. Composite-style mode, or the layout
        // scan, starts at row 0 and visits every row.
        int i = (!lowLevelUsed && !useCompositeRowStyle) ? iter.RowIndex : 0;
        while (i >= 0 && i < sheetViewRowsCount)
        {
            int modelRow;
            ComboBoxCellType comboBoxCellType;
            if (!lowLevelUsed)
            {
                if (useCompositeRowStyle)
                {
                    modelRow = i;
                    // The composite row style is looked up with the alternating-row slot modelRow
                    // % AltRowCount; for example, row 7 with AltRowCount 2 uses slot 1.
                    comboBoxCellType = sheetView.StyleModel.GetCompositeInfo(modelRow, -1, modelRow % sheetView.StyleModel.AltRowCount, null).CellType as ComboBoxCellType;
                }
                else
                {
                    i = iter.RowIndex;
                    GrapeCity.Spreadsheet.StyleFormat styleFormat2 = iter.CurrentStyleFormat;
                    comboBoxCellType = StyleBridge.GetCellType(ref styleFormat2) as ComboBoxCellType;
                    modelRow = i;
                }
            }
            else if (useCompositeRowStyle)
            {
                modelRow = map[i];
                comboBoxCellType = sheetView.StyleModel.GetCompositeInfo(modelRow, -1, modelRow % sheetView.StyleModel.AltRowCount, null).CellType as ComboBoxCellType;
            }
            else
            {
                modelRow = map[i];
                comboBoxCellType = sheetView.Rows[modelRow].CellType as ComboBoxCellType;
            }
            // If the composite style has no combo box, the alternating-row style for that slot is
            // tried directly.
            if (comboBoxCellType == null && useCompositeRowStyle)
            {
                StyleInfo altStyle = sheetView.StyleModel.GetDirectAltRowInfo(modelRow % sheetView.StyleModel.AltRowCount, null);
                if (altStyle != null)
                {
                    comboBoxCellType = altStyle.CellType as ComboBoxCellType;
                }
            }
            // Rows whose combo box has no items are skipped, like cells in the first pass.
            bool doAdd = comboBoxCellType != null && comboBoxCellType.Items != null && comboBoxCellType.Items.Length > 0;
            if (doAdd)
            {
                ArrayList arrayList6 = new ArrayList();
                // Columns where a cell carries its own cell type override the row's combo box, so
                // they are collected and excluded from the row's ranges.
                for (int colIdx2 = 0; colIdx2 < columnCount; colIdx2++)
                {
                    int viewColumn = sheetView.GetViewColumnFromModelColumn(colIdx2);
                    if (sheetView.Cells[modelRow, viewColumn].CellType != null)
                    {
                        if (needTranspose)
                        {
                            arrayList6.Add(viewColumn);
                        }
                        else
                        {
                            arrayList6.Add(colIdx2);
                        }
                    }
                }
                arrayList6.Sort();
                // The row's ranges are the runs of columns between the overriding cells. If every
                // column is overridden, the entry is still added with empty range lists.
                ArrayList arrayList7 = GetGapRanges(0, sheetView.ColumnCount - 1, arrayList6);
                ArrayList arrayList8 = new ArrayList();
                ArrayList arrayList9 = new ArrayList();
                // Every range of the row shares the same one-row pair, so the rows and cols lists
                // stay the same length.
                int num11 = needTranspose ? modelRow + rowHeaderIndex : i + rowHeaderIndex;
                int index = 0;
                for (int count = arrayList7.Count; index < count; index++)
                {
                    arrayList8.Add(new object[2] { num11, num11 });
                    object[] array = (object[])arrayList7[index];
                    arrayList9.Add(new object[2] { (int)array[0] + colHeaderIndex, (int)array[1] + colHeaderIndex });
                }
                rows.Add(arrayList8);
                cols.Add(arrayList9);
                items.Add(comboBoxCellType.Items);
                editable.Add(comboBoxCellType.Editable);
            }
            // Index-driven modes step by one. Enumerator mode advances the enumerator and stops
            // when it is exhausted, and the loop then reads the next row index from it.
            if (lowLevelUsed || useCompositeRowStyle)
            {
                i++;
            }
            else if (!iter.MoveNext())
            {
                break;
            }
        }
        // The column pass repeats the row logic for column-level combo boxes; without column
        // layout entries it walks a column-filtered enumerator.
        bool reducedScanUsed = sheetView.columnLayout.Count > 0;
        if (!reducedScanUsed)
        {
            iter = sheetView.Worksheet.CreateStyleEnumerator(GrapeCity.Spreadsheet.Win.WorksheetStyleEnumerator.Filter.Columns);
            iter.MoveNext();
        }
        int columnIndex = !reducedScanUsed ? iter.ColumnIndex : 0;
        while (columnIndex >= 0 && columnIndex < columnCount)
        {
            int viewColumn;
            ComboBoxCellType comboBoxCellType;
            if (!reducedScanUsed)
            {
                viewColumn = iter.ColumnIndex;
                GrapeCity.Spreadsheet.StyleFormat styleFormat3 = iter.CurrentStyleFormat;
                comboBoxCellType = (StyleBridge.GetCellType(ref styleFormat3) as ComboBoxCellType);
            }
            else
            {
                viewColumn = sheetView.GetViewColumnFromModelColumn(columnIndex);
                comboBoxCellType = (sheetView.Columns[viewColumn].CellType as ComboBoxCellType);
            }
            if (comboBoxCellType != null)
            {
                bool doAdd2 = comboBoxCellType.Items != null && comboBoxCellType.Items.Length > 0;
                if (doAdd2)
                {
                    ArrayList arrayList11 = new ArrayList();
                    for (int i2 = 0; i2 < sheetViewRowsCount; i2++)
                    {
                        // When the layout scan ran, map converts each row index before the cell
                        // and row are read.
                        int num22 = lowLevelUsed ? map[i2] : i2;
                        // Cells or rows with their own cell type override the column's combo box
                        // and are excluded from its row ranges.
                        if (sheetView.Cells[num22, viewColumn].CellType != null || sheetView.Rows[num22].CellType != null)
                        {
                            if (needTranspose)
                            {
                                arrayList11.Add(num22);
                            }
                            else
                            {
                                arrayList11.Add(i2);
                            }
                        }
                    }
                    arrayList11.Sort();
                    ArrayList arrayList12 = GetGapRanges(0, sheetView.RowCount - 1, arrayList11);
                    ArrayList arrayList13 = new ArrayList();
                    ArrayList arrayList14 = new ArrayList();
                    // The column is reported once per row range, as a one-column pair with the
                    // header offset added.
                    int num23 = needTranspose ? viewColumn + colHeaderIndex : columnIndex + colHeaderIndex;
                    int index5 = 0;
                    for (int count = arrayList12.Count; index5 < count; index5++)
                    {
                        object[] array2 = (object[])arrayList12[index5];
                        arrayList13.Add(new object[2] { (int)array2[0] + rowHeaderIndex, (int)array2[1] + rowHeaderIndex });
                        arrayList14.Add(new object[2] { num23, num23 });
                    }
                    rows.Add(arrayList13);
                    cols.Add(arrayList14);
                    items.Add(comboBoxCellType.Items);
                    editable.Add(comboBoxCellType.Editable);
                }
            }
            if (reducedScanUsed)
            {
                columnIndex++;
            }
            else
            {
                // The enumerator supplies the next styled column. The loop ends when it runs out
                // or its index leaves the column range.
                if (!iter.MoveNext())
                {
                    break;
                }
                columnIndex = iter.ColumnIndex;
            }
        }
    }

    /// <summary>
    /// Returns the [start, end] runs within firstIndex..lastIndex that are not in UsedIndexes,
    /// which must be ascending and free of duplicates. For 0..5 with used [1,3] the result is
    /// [0,0], [2,2], [4,5]. With used [0,1] it is [2,5], and with an empty list it is the whole
    /// span.
    /// </summary>
    private ArrayList GetGapRanges(int firstIndex, int lastIndex, ArrayList UsedIndexes)
    {
        ArrayList arrayList = new ArrayList();
        int index = 0;
        int num = firstIndex;
        while (index < UsedIndexes.Count)
        {
            int num2 = (int)UsedIndexes[index];
            // A used index equal to the cursor starts no gap; the cursor moves past it.
            if (num2 == num)
            {
                num++;
                index++;
            }
            else
            {
                // The gap runs from the cursor up to just before the used index, and the cursor
                // resumes right after it.
                int num3 = num2 - 1;
                arrayList.Add(new object[2] { num, num3 });
                num = num2 + 1;
                index++;
            }
        }
        // Whatever remains after the last used index forms the final run; nothing is added when
        // the last index was used.
        if (num <= lastIndex)
        {
            arrayList.Add(new object[2] { num, lastIndex });
        }
        return arrayList;
    }
}
