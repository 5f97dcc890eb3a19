/*
 * Decides whether an export has to fall back to compatibility mode, gathers combo-box validation
 * lists for a sheet, and compares number and cell formats. `IsExternalFormula` and
 * `ContainsExternalReference` walk formula expression trees. `ExcelHasExternNames` runs them over
 * column, row and cell formulas, or over exported cell infos, and sets `compatibilityMode` at the
 * first conflict it finds. `ExcelGetValidationData` makes three passes over the sheet: cell-level,
 * row-level and column-level combo boxes. Each combo box found adds one entry to each of four
 * parallel lists, so a single index ties them together. Row-level and column-level ranges come
 * from `GetUnassignedRanges`, which turns a sorted list of taken indexes into the gaps between
 * them.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win.Chart;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using drawing = System.Drawing;
using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

partial class SpreadExcelExporter :
        JalneFenRead, JalneFenXml, JalneFenBiffRead, JalneFenWrite, JalneFenBiffWrite, IFormatApplier,
        JalneFenBiffRead3, JalneFenBiffRead2, JalneFenXml2, JalneFenWrite2, JalneFenRead3,
        JalneFenReadOptimized, JalneFenXMlOptimized, JalneFenLossless2, JalneFenLossless, JalneFenXml3,
        ISupportedProduct, IProtectionSupport2, IProtectionSupport, JalneFenBiffWrite3,
        JalneFenBiffWrite2, JalneFenBiffWrite4, JalneFenBiffWrite5, JalneFenBiffWrite6, JalneFenXml7,
        JalneFenXml6, JalneFenBiffRead4, JalneFenSheetBackgroundSupport, IOptimizedExcel,
        ISupportMultiThreading, JalneFenXml5, IOptimizedExcel3, IOptimizedExcel2,
        IOptimizedMemoryExcelExport, JalneFenRangeGroupSupport, JalneFenBiffRead8,
        FarPoint.Excel.EntityClassLibrary.DrawingML.IUnsupportedData, IBackwardCompatibility,
        IOptimizedExcel4
    {
		/// <summary>
		/// Returns whether two NumberFormatInfo objects format alike for the given format string.
		/// It compares only the fields that matter to that format: the currency fields for "C", the
		/// percent fields for "P", and the general number fields otherwise. NegativeSign is checked
		/// in every case.
		/// </summary>
		internal bool AreNumberFormatsEqual(System.Globalization.NumberFormatInfo first, System.Globalization.NumberFormatInfo second,	string formatString)
		{
			// Exactly one of the two is null, so they differ.
			if ((first == null && second != null) || (first != null && second == null))
				return (false);

			// After the check above, a null first means both are null. A null format string counts as
			// equal without any field being compared.
			if (first == null || formatString == null)
				return (true);

			// The test ignores case because the string is uppercased with the invariant culture;
			// "c" and "C" both take the currency branch. Only the exact one-letter strings match,
			// so "C2" falls through to the general number branch.
			if (formatString.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(
                "C"))
			{
				// Every string field uses the same null-aware three-part test: both null counts as
				// equal, one null counts as unequal, and otherwise Equals decides. Decimal digits,
				// both patterns, the separators and the symbol must all match.
				if ((first.CurrencyDecimalDigits != second.CurrencyDecimalDigits) ||
					((first.CurrencyDecimalSeparator == null && 
					second.CurrencyDecimalSeparator != null) ||
					(first.CurrencyDecimalSeparator != null &&
					second.CurrencyDecimalSeparator == null) ||
					(first.CurrencyDecimalSeparator != null &&
					!first.CurrencyDecimalSeparator.Equals(
					second.CurrencyDecimalSeparator))) ||
					((first.CurrencyGroupSeparator == null && 
					second.CurrencyGroupSeparator != null) ||
					(first.CurrencyGroupSeparator != null &&
					second.CurrencyGroupSeparator == null) ||
					(first.CurrencyGroupSeparator != null &&
					!first.CurrencyGroupSeparator.Equals(
					second.CurrencyGroupSeparator))) ||
					(first.CurrencyNegativePattern !=
					second.CurrencyNegativePattern) ||
					(first.CurrencyPositivePattern !=
					second.CurrencyPositivePattern) ||
					((first.CurrencySymbol == null &&
					second.CurrencySymbol != null)
					|| (first.CurrencySymbol != null &&
					second.CurrencySymbol == null) || first.CurrencySymbol != null &&
					!first.CurrencySymbol.Equals(second.CurrencySymbol))
					)
					return (false);
			}
			else if (formatString.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(
                "P"))
			{
				// The same field-by-field test as the currency branch, applied to the percent
				// fields, including PercentSymbol and the positive pattern.
				if ((first.PercentDecimalDigits != second.PercentDecimalDigits) ||
					((first.PercentDecimalSeparator == null && second.PercentDecimalSeparator !=
					null) || (first.PercentDecimalSeparator != null && second.PercentDecimalSeparator
					== null) || (first.PercentDecimalSeparator != null &&
					!first.PercentDecimalSeparator.Equals(
					second.PercentDecimalSeparator))) ||
					((first.PercentGroupSeparator == null && second.PercentGroupSeparator !=
					null) || (first.PercentGroupSeparator != null && second.PercentGroupSeparator
					== null) || (first.PercentGroupSeparator != null &&
					!first.PercentGroupSeparator.Equals(
					second.PercentGroupSeparator))) ||
					(first.PercentNegativePattern != second.PercentNegativePattern)
					|| (first.PercentPositivePattern != second.PercentPositivePattern) ||
					((first.PercentSymbol == null && second.PercentSymbol != null) ||
					(first.PercentSymbol != null && second.PercentSymbol == null) ||
					first.PercentSymbol != null && !first.PercentSymbol.Equals(
					second.PercentSymbol))
					)
					return (false);
			}
			else
			{
				// Any other format string lands here. Only decimal digits, the two separators and
				// the negative pattern are compared; the positive pattern and any symbol are
				// ignored.
				if ((first.NumberDecimalDigits != second.NumberDecimalDigits) ||
					((first.NumberDecimalSeparator == null && second.NumberDecimalSeparator !=
					null) || (first.NumberDecimalSeparator != null && second.NumberDecimalSeparator
					== null) || (first.NumberDecimalSeparator != null &&
					!first.NumberDecimalSeparator.Equals(
					second.NumberDecimalSeparator)))
					|| ((first.NumberGroupSeparator == null && second.NumberGroupSeparator
					!= null) || (first.NumberGroupSeparator != null &&
					second.NumberGroupSeparator == null) || (first.NumberGroupSeparator != null &&
					!first.NumberGroupSeparator.Equals(
					second.NumberGroupSeparator))) ||
					(first.NumberNegativePattern != second.NumberNegativePattern))
					return (false);
			}

			// This is reached only when the branch found no difference. The string == operator
			// compares by value, so two separate "-" instances count as equal.
			return (first.NegativeSign == second.NegativeSign);
		}

		/// <summary>
		/// Both arguments must be non-null. Only first's IsDateFormat picks the branch.
		/// </summary>
		internal bool AreCellFormatsEqual(GeneralCellType first, GeneralCellType second)
		{
			// For date formats, only the rendered text is compared, and NegativeRed and
			// NumberFormat play no part.
			if (first.IsDateFormat)
			{
				// Both types format the same sample value, and any difference in the output marks
				// the formats as different.
				string a1 = first.Format(1234.5678);
				string b1 = second.Format(1234.5678);
				if (!a1.Equals(b1))
					return (false);
			}
			else if (first.NegativeRed != second.NegativeRed)
				return (false);
			else if (!AreNumberFormatsEqual(first.NumberFormat, second.NumberFormat, first.FormatString))
				return (false);

			// This is reached when the date outputs match, or when NegativeRed and the number
			// formats both match.
			return (true);
		}

		/// <summary>
		/// A top-level SheetExpression decides by its own extern name. Any other expression is
		/// searched recursively by ContainsExternalReference.
		/// </summary>
		bool IsExternalFormula(Expression a)
		{
            if (a is SheetExpression)
            {
                SheetExpression c = (SheetExpression)a;
                // Only the outermost node is tested this way; ContainsExternalReference does not
                // look for SheetExpression nodes.
                return c.HasExternName();
            }

            // For example, a binary operator returns true only if some nested function call meets
            // the rule applied at the FunctionExpression branch.
            return ContainsExternalReference(a);
		}

		/// <summary>
		/// Recursively walks an expression tree and returns true at the first matching node.
		/// Parentheses and unary operators are unwrapped, both operands of binary operators and
		/// both ends of multi-ranges are searched, and function calls follow their own rule. Every
		/// other node kind gives false.
		/// </summary>
		bool ContainsExternalReference(Expression a)
		{
			if (a is ParenthesesExpression)
			{
				ParenthesesExpression b = (ParenthesesExpression)a;
				// Parentheses add nothing of their own, so the inner argument decides.
				return ContainsExternalReference(b.Arg);
			}
			else if (a is UnaryOperatorExpression)
			{
				UnaryOperatorExpression c = (UnaryOperatorExpression)a;
				return ContainsExternalReference(c.Arg);
			}
			else if (a is BinaryOperatorExpression)
			{
				BinaryOperatorExpression d = (BinaryOperatorExpression)a;

				// The left operand is searched first, and a hit there skips the right operand.
				if (ContainsExternalReference(d.Arg0))
					return (true);

				if (ContainsExternalReference(d.Arg1))
					return (true);

				return (false);
			}
			else if (a is MultiRangeExpression)
			{
				MultiRangeExpression e = (MultiRangeExpression)a;

				// The first reference is searched before the last one, and a hit stops the search.
				if (ContainsExternalReference(e.FirstReference))
					return (true);	

				return (ContainsExternalReference(e.LastReference));
			}
			else if (a is FunctionExpression)
			{
				// Function calls are where a true result can actually come from; every other
				// branch only passes the question down to its children.
				FunctionExpression f = (FunctionExpression)a;
				
				// A call to any function in this fixed list, or one with a null Function, is
				// judged by its argument count alone, and its arguments are never searched.
				if ((f.Function is FarPoint.CalcEngine.AccrIntFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.AccrIntMFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.BesselIFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.BesselJFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.BesselKFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.BesselYFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.DeltaFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.DiscFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.EDateFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.EffectFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.EoMonthFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ErfcFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.FactDoubleFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.FvFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.GcdFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.GeStepFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.IntRateFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.IsEvenFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.IsOddFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.LcmFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.MRoundFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.MultinomialFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.NominalFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.PriceDiscFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.PriceMatFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.QuotientFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.RandBetweenFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ReceivedFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.SeriesSumFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.SqrtPiFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.TBillEqFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.TBillPriceFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.TBillYieldFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.WeekNumFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.AmordegrcFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.AmorlincFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Bin2DecFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Bin2HexFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Bin2OctFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ComplexFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ConvertFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.CoupDayBSFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.CoupDaysFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.CoupDaysNCFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.CoupNCDFunctionInfo) || 
					(f.Function is FarPoint.CalcEngine.CoupNumFunctionInfo) || 
					(f.Function is FarPoint.CalcEngine.CoupPcdFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.CumIpmtFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.CumPrincFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Dec2BinFunctionInfo) || 
					(f.Function is FarPoint.CalcEngine.Dec2HexFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Dec2OctFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.DollarDeFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.DollarFrFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.DurationFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.EuroFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.EuroConvertFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Hex2BinFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Hex2DecFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Hex2OctFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImAbsFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImaginaryFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImArgumentFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImConjugateFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImCosFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImExpFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImLnFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImLog10FunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImLog2FunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImPowerFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImRealFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImSinFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImSqrtFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImSubFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.ImSumFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.MDurationFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.NetWorkdaysFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Oct2BinFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Oct2DecFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.Oct2HexFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.OddLPriceFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.OddFPriceFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.OddLYieldFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.OddFYieldFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.PriceFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.WorkdayFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.XirrFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.XnpvFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.YearFracFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.YieldDiscFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.YieldMatFunctionInfo) ||
					(f.Function is FarPoint.CalcEngine.YieldFunctionInfo) ||
					(f.Function == null))
				{
					// Example: a listed function with two arguments gives true, and the same
					// function with no arguments gives false.
					if (f.ArgCount > 0)
						return (true);

					return (false);
				}
				else
				{
					// Functions not in the list are transparent: the search goes into each
					// argument in order and stops at the first hit.
					for (int j = 0; j < f.ArgCount; j++)
					{
						if (ContainsExternalReference(f.GetArg(j)))
							return (true);
					}
					return (false);
				}
			}
			// Literals, references and any other node types not handled above end the search with
			// false.
			return (false);
		}

		/// <summary>
		/// Scans every sheet and sets compatibilityMode to true at the first formula layout it
		/// treats as a conflict, then returns at once. Sheets after that point are not scanned. The
		/// flag is never reset to false here.
		/// </summary>
		public void ExcelHasExternNames()
		{
			if (this != null)
			{
				// Sheets are visited by index, and the short loop counter is also used as the
				// sheet index in the else branch.
				int c = spreadControl.Sheets.Count;
                for (short idx = 0; idx < c; idx++)
                {
                    SheetView sheetView = spreadControl.Sheets[idx];
                    ISheetDataModel dataModel = sheetView.DataModel;

                    // A group-support model wraps the real data, so formulas are read from its
                    // TargetModel.
                    if (dataModel is IGroupSupport)
                        dataModel = ((IGroupSupport)dataModel).TargetModel;

                    ICellValueQuery sdMdl = dataModel as ICellValueQuery;
                    IExpressionSupport expSprt = dataModel as IExpressionSupport;
                    // The detailed row, column and cell analysis runs only when the model supplies
                    // expressions, supports value queries and reports that the value-finding data
                    // is in use. Otherwise the exported sheet info is scanned instead.
                    if (expSprt != null && sdMdl != null && sdMdl.IsSupportedFindingValueDataUsed())
                    {
                        // Optimized export uses the larger Excel 2007 limits; any other mode uses
                        // the Excel 2003 row limit and ColumnLimit.
                        int numRows = this.ExportMode == ExportMode2.Optimized ? Excel2007MaxRows : Excel2003MaxRows;
                        int numCols = this.ExportMode == ExportMode2.Optimized ? Excel2007ColumnCount : ColumnLimit;

                        // Header rows and columns count against the same limits, but only when
                        // headers are exported.
                        int numHdrRows = this.HasColumnHeader ? Math.Min(numRows, sheetView.ColumnHeader.RowCount) : 0;
                        int numHdrCols = this.HasRowHeader ? Math.Min(numCols, sheetView.RowHeader.ColumnCount) : 0;

                        // The data area is whatever room the headers leave, capped by the model
                        // size. For example, with 3 header rows and a model of 10 rows,
                        // numDataRows is min(numRows - 3, 10).
                        int numDataRows = Math.Min(numRows - numHdrRows, dataModel.RowCount);
                        int numDataCols = Math.Min(numCols - numHdrCols, dataModel.ColumnCount);

                        // Find columns containing formula/directFormualae
                        List<int> colsWDirExp = new List<int>();
                        // Holds the model columns whose column formula is external, and also the
                        // columns that contain at least one direct cell formula.
                        List<int> colsWFrm = new List<int>();
                        bool colWExp = false;
                        for (int j = 0; j < numDataCols; j++)
                        {
                            // Columns are walked in view order, but every later formula query uses
                            // model indexes.
                            int mdJ = sheetView.GetModelColumnFromViewColumn(j);
                            // column content
                            if (sdMdl.HasColumnGotColumnFormula(mdJ))
                            {
                                Expression columnExpression = expSprt.GetExpression(-1, mdJ);
                                // A column formula that is not external is simply ignored in the
                                // rest of the analysis.
                                bool isExcelSupportedArrayFunciton = this.IsExternalFormula(columnExpression);
                                if (isExcelSupportedArrayFunciton)
                                {
                                    colWExp = true;
                                    colsWFrm.Add(mdJ);
                                }
                            }

                            // Records a column that has a direct formula in any row, so each row
                            // later checks only these columns.
                            if (sdMdl.HasAnyCellInColumnGotDirectFormula(mdJ))
                            {
                                colsWDirExp.Add(mdJ);
                            }
                        }
                        // Both lists must be ascending: GetNext…FromSortedListIndex expects a
                        // sorted list, and the merge walk over colsWFrm below depends on ascending
                        // order. View-to-model mapping can leave the columns out of order.
                        colsWDirExp.Sort();
                        colsWFrm.Sort();

                        for (int i = 0; i < numDataRows; i++)
                        {
                            // Each view row is mapped to its model row before any formula query.
                            int mdI = sheetView.GetModelRowFromViewRow(i);
                            // Row formula
                            bool rowWExp = sdMdl.HasRowGotRowFormula(mdI);
                            // Becomes true as soon as one of the direct-formula columns has a
                            // direct formula in this row.
                            bool hasCellWDirExp = false;
                            if (colsWDirExp.Count > 0)
                            {
                                foreach (int mdJ in colsWDirExp)
                                {
                                    // direct formula
                                    if (sdMdl.HasCellGotDirectFormula(mdI, mdJ))
                                    {
                                        hasCellWDirExp = true;
                                        break;
                                    }
                                }
                            }
                            // The row formula is parsed only when one exists, so rows without a
                            // row formula never call IsExternalFormula here.
                            bool isExcelWotSupportedArrayFunciton = rowWExp ?
                                this.IsExternalFormula(expSprt.GetExpression(mdI, -1)) : false;

                            if (rowWExp && isExcelWotSupportedArrayFunciton)
                            {
                                // An external row formula is accepted here only if the row has
                                // direct cells and every data column has a direct formula
                                // somewhere. In every other case the export switches to
                                // compatibility mode.
                                if (!hasCellWDirExp || colsWDirExp.Count < numDataCols)
                                {
                                    this.compatibilityMode = true; // Row formula after all the direct formula of all the cells in the row
                                    return;
                                }
                            }

                            if (hasCellWDirExp)
                            {
                                // k is the position in the sorted colsWFrm list. It carries over
                                // from one found cell to the next within the row, so the
                                // column-formula list is walked only once per row.
                                int k = 0;
                                int fromIndex = -1; int foundIndex = -1;
                                // Counts the direct-formula cells in this row that are not
                                // external. The check after the loop compares this count with the
                                // number of data columns.
                                int cnt = 0; // Find the first cell direct formula in the row
                                do
                                {
                                    // The call advances fromIndex by reference and returns the
                                    // column of the next direct formula in the row, or -1 when no
                                    // more remain.
                                    foundIndex = sdMdl.GetNextNonEmptyCellFormulaIndexInRowFromSortedListIndex(mdI, colsWDirExp, ref fromIndex);
                                    if (foundIndex > -1)
                                    {
                                        // A single external direct formula anywhere in the row
                                        // forces compatibility mode.
                                        bool isCellExternal = this.IsExternalFormula(expSprt.GetExpression(mdI, foundIndex));
                                        if (isCellExternal)
                                        {
                                            this.compatibilityMode = true; // Direct formula with function expression
                                            return;
                                        }
                                        else
                                            cnt++;

                                        if (!rowWExp)
                                        {
                                            // Merges the found column against the sorted
                                            // external-column-formula list. For example, with
                                            // colsWFrm [2,5] and a direct cell at column 3, column
                                            // 2 is less than 3, so the method returns. With direct
                                            // cells at 2 and 5, each one equals the next entry in
                                            // the list and only advances k.
                                            while (k < colsWFrm.Count && colsWFrm[k] <= foundIndex)
                                            {
                                                if (colsWFrm[k] < foundIndex)
                                                {
                                                    this.compatibilityMode = true; // Row & column formula conflicted.
                                                    return;
                                                }
                                                k++;
                                            }
                                        }
                                    }
                                } while (foundIndex > -1);
                                // Once the loop ends, every direct cell in the row is known to be
                                // non-external. An external row formula therefore still forces
                                // compatibility mode unless every data column in the row held a
                                // direct formula.
                                if (rowWExp && isExcelWotSupportedArrayFunciton && cnt < numDataCols)
                                {
                                    this.compatibilityMode = true; // Row formula with function expression after direct formula
                                    return;
                                }
                            }
                            else if (colWExp)
                            {
                                // A row with no direct cells conflicts when any column has an
                                // external column formula.
                                this.compatibilityMode = true; // Row formula conflicted with the column formula
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Without expression support, the exported sheet info is scanned cell by
                        // cell instead.
                        IOptimizedMemoryExcelExport ioptimemorexe = (IOptimizedMemoryExcelExport)this;
                        short sheetIndex = (short)idx;

                        IExportExcelSheetInfo expSheetInfo = ioptimemorexe.GetExportSheetInfo(sheetIndex);
                        IExportExcelRowInfo[] expRowInfos = expSheetInfo.GetExportRows();

                        // A null row array gives -1, so the loop body never runs. Otherwise the
                        // scan is capped at the Excel 2003 row limit whatever the export mode.
                        int count = (expRowInfos == null ? -1 : Math.Min(expRowInfos.Length, Excel2003MaxRows));
                        for (int i = 0; i < count; i++)
                        {
                            IExportExcelRowInfo expRowInfo = expRowInfos[i];

                            // The cell enumerators come from the IExportExcelRowInfo1 view of the
                            // row info.
                            IEnumerator<IExportExcelCellInfo>[] cels = ((IExportExcelRowInfo1)expRowInfo).GetExportCellsEnumerators();
                            if (cels != null && cels.Length > 0)
                            {
                                foreach (IEnumerator<IExportExcelCellInfo> cel in cels)
                                {
                                    while (cel.MoveNext())
                                    {
                                        IExportExcelCellInfo expCelInfo = cel.Current;
                                        if (expCelInfo.CellFormula != null)
                                        {
                                            Expression formula = expCelInfo.CellFormula as Expression;
                                            // Here the cell formula goes straight to
                                            // ContainsExternalReference, so a top-level extern
                                            // name check by IsExternalFormula does not apply.
                                            if (formula != null && this.ContainsExternalReference(formula))
                                            {
                                                this.compatibilityMode = true;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        ((IDisposable)expSheetInfo).Dispose();
                    }
                }
			}
			else
			{
				// Checks each entry of cellData in order and stops at the first formula that
				// contains an external reference.
				for (int i = 0, c = cellData.Count; i < c; i++)
				{
					Expression formula = cellData[i].Formula as Expression;
					if (formula != null && this.ContainsExternalReference(formula))
					{
						this.compatibilityMode = true;
						return;
					}
				}
			}
		}

        /// <summary>
        /// The list validation of a binary file: its list is not editable in the cell.
        /// </summary>
        public void ExcelSetValidationData(int validationSheet, int inputSheet, System.Collections.ArrayList inputRanges,
            string[] items, System.Collections.ArrayList validationRanges)
        {
            // Forwards to the six-argument overload with filter set to false.
            this.ExcelSetValidationData(validationSheet, inputSheet, inputRanges, items, validationRanges, false);
        }

        public void ExcelSetValidationData(int row1, int row2, System.Collections.ArrayList items,
            string[] itemLabels, System.Collections.ArrayList editable, bool filter)
        {
            // When row1 and row2 differ and row2 is not -1, the call is not applied now. Its
            // arguments are queued in deferredCalls instead.
            if (row1 != row2 && row2 != -1)
            {
                // The queued array holds row1, row2, items, editable and filter, in that order;
                // itemLabels is not part of it.
                this.deferredCalls.Add(new object[] { row1, row2, items, editable, filter });
                return;
            }
           
            // All other calls apply the combo-box validation at once to the current control and
            // active sheet.
            this.ExcelLayoutHelper.ApplyComboBoxValidation(row1, row2, items, itemLabels, editable, filter, this.spreadControl, this.activeSheet, this);
        }

        /// <summary>
        /// Fills four parallel lists with one entry for each combo box that has at least one item.
        /// itemsList gets the items and editableList the Editable flag. rowList and columnList each
        /// get an ArrayList of {start, end} pairs, and those pairs are matched by position. Entries
        /// are added in this order: cell-level, then row-level, then column-level.
        /// </summary>
        public void ExcelGetValidationData(int sheetIndex, ArrayList itemsList, ArrayList rowList, ArrayList columnList, ArrayList editableList)
        {
            SheetView view = this.GetSheetView((short)sheetIndex);
            // Set only when both bits of 136 (0x80 and 0x08) are present. When set, view indexes
            // are written out; otherwise model indexes are.
            bool flag = (((int)this.saveFlags) & 136) == 136;
            // Bit 0x40 makes the row pass visit every row and use the alternating-row styles,
            // instead of enumerating row styles.
            bool flag2 = (((int)this.saveFlags) & 0x40) == 0x40;
            // Header sizes are added to every row and column index written out, and each is zero
            // when its flag is not set.
            int headerRowCount = this.IsSaveCompatibilityFlagSet() ? view.ColumnHeader.RowCount : 0;
            int headerColumnCount = this.IsSaveStylesFlagSet() ? view.RowHeader.ColumnCount : 0;
            IOptimizedEnumerationSupport styleModel = view.StyleModel as IOptimizedEnumerationSupport;
            bool flag4 = styleModel != null;
            DefaultSheetStyleModel model2 = view.StyleModel as DefaultSheetStyleModel;
            bool flag5 = model2 != null;
            int columnCount = view.ColumnCount;
            int rowCount = view.RowCount;
            // Maps each model row to its view row. It is filled only when row indexes exist
            // (flag6), and only read on that path.
            int[] numArray = new int[rowCount];
            // Decides how cells are found: by enumerating stored cell styles when false, or by
            // walking every model row when true.
            bool flag6 = view.RowIndexes.Count > 0;
            WorksheetStyleEnumerator enumerator = null;
            if (!flag6)
            {
                // Each enumerated cell style whose cell type is a combo box with items becomes a
                // one-cell range.
                enumerator = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
                while (enumerator.MoveNext())
                {
                    StyleFormat format = enumerator.CurrentStyleFormat;
                    ComboBoxCellType cellType = CellPainter.GetCellType(ref format) as ComboBoxCellType;
                    if (cellType != null)
                    {
                        // The enumerator's row index plus the header offset is the output row, and
                        // the column is handled the same way.
                        int row = enumerator.RowIndex + headerRowCount;
                        if ((cellType.Items != null) && (cellType.Items.Length != 0))
                        {
                            editableList.Add(cellType.Editable);
                            ArrayList item = new ArrayList();
                            item.Add(new object[] { row, row });
                            rowList.Add(item);
                            ArrayList list3 = new ArrayList();
                            // Both branches write the same column pair, so flag has no effect on
                            // this path.
                            if (flag)
                            {
                                list3.Add(new object[] { enumerator.ColumnIndex + headerColumnCount, enumerator.ColumnIndex + headerColumnCount });
                            }
                            else
                            {
                                list3.Add(new object[] { enumerator.ColumnIndex + headerColumnCount, enumerator.ColumnIndex + headerColumnCount });
                            }
                            columnList.Add(list3);
                            itemsList.Add(cellType.Items);
                        }
                    }
                }
            }
            else
            {
                // Walks every model row, and each row's columns come either from the optimized
                // enumeration or from a plain 0..columnCount-1 scan.
                for (int i = 0; i < rowCount; i++)
                {
                    int viewRowFromModelRow = view.GetViewRowFromModelRow(i);
                    // numArray is filled before the unused-row skip, because the row and column
                    // passes read it for every row.
                    numArray[i] = viewRowFromModelRow;
                    if (flag4 && !view.StyleModel.IsRowUsed(i))
                    {
                        continue;
                    }
                    // The row written out is the view row or the model row, depending on flag,
                    // plus the header offset.
                    int num6 = flag ? viewRowFromModelRow + headerRowCount : i + headerRowCount;
                    int column = -1;
                    bool continuous = true;
                    do
                    {
                        ComboBoxCellType cellType;
                        int num8;
                        if (flag4)
                        {
                            // NextNonEmptyColumnInRow returns -1 after the last used column, which
                            // ends the do-while loop.
                            column = styleModel.NextNonEmptyColumnInRow(i, column);
                            if (-1 == column)
                            {
                                continuous = false;
                            }
                        }
                        else
                        {
                            // Without optimized enumeration, every column is visited until
                            // columnCount is reached.
                            if (++column >= columnCount)
                            {
                                continuous = false;
                            }
                        }
                        if (!continuous)
                        {
                            // Inside a do-while, continue jumps to the while(continuous) test,
                            // which is false here, so the loop for this row ends.
                            continue;
                        }
                        if (flag5)
                        {
                            // The default style model gives the composite type directly from model
                            // coordinates. The view column is then looked up only if a combo box
                            // is found.
                            cellType = model2.GetCompositeCellType(i, column, false) as ComboBoxCellType;
                            num8 = -1;
                        }
                        else
                        {
                            // Otherwise the cell is read through the view, which needs view
                            // coordinates.
                            num8 = view.GetViewColumnFromModelColumn(column);
                            cellType = view.Cells[viewRowFromModelRow, num8].CellType as ComboBoxCellType;
                        }
                        if (cellType != null)
                        {
                            if (flag5)
                            {
                                num8 = view.GetViewColumnFromModelColumn(column);
                            }
                            if ((cellType.Items != null) && (cellType.Items.Length != 0))
                            {
                                editableList.Add(cellType.Editable);
                                ArrayList list4 = new ArrayList();
                                list4.Add(new object[] { num6, num6 });
                                rowList.Add(list4);
                                ArrayList list5 = new ArrayList();
                                if (flag)
                                {
                                    list5.Add(new object[] { num8 + headerColumnCount, num8 + headerColumnCount });
                                }
                                else
                                {
                                    // Without flag, the model column is written out instead of the
                                    // view column.
                                    list5.Add(new object[] { column + headerColumnCount, column + headerColumnCount });
                                }
                                columnList.Add(list5);
                                itemsList.Add(cellType.Items);
                            }
                        }
                    }
                    while (continuous);
                    continue;
                }
            }
            if (!flag6)
            {
                // Positions a row-style enumerator on its first entry, and that entry gives the
                // starting row unless flag6 or flag2 starts the pass at 0.
                enumerator = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
                enumerator.MoveNext();
            }
            int num10 = (flag6 || flag2) ? 0 : enumerator.RowIndex;
            while ((num10 >= 0) && (num10 < rowCount))
            {
                FarPoint.Win.Spread.CellType.ComboBoxCellType cellType;
                int row;
                FarPoint.Win.Spread.StyleInfo dragonflyOptRowStyle2 = null;
                if (!flag6)
                {
                    if (flag2)
                    {
                        row = num10;
                        // On the flag2 path, the composite style is read with the row's
                        // alternating index, row % AltRowCount.
                        cellType = view.StyleModel.GetCompositeInfo(row, -1, row % view.StyleModel.AltRowCount, null).CellType as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                    }
                    else
                    {
                        // On the enumerator path, the current row comes from the enumerator on
                        // each pass, not from an increment.
                        num10 = enumerator.RowIndex;
                        StyleFormat format2 = enumerator.CurrentStyleFormat;
                        cellType = CellPainter.GetCellType(ref format2) as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                        row = num10;
                    }
                }
                else if (flag2)
                {
                    // With row indexes present, num10 is a model row and row is its view row.
                    row = numArray[num10];
                    cellType = view.StyleModel.GetCompositeInfo(row, -1, row % view.StyleModel.AltRowCount, null).CellType as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                }
                else
                {
                    row = numArray[num10];
                    cellType = view.Rows[row].CellType as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                }
                // A row qualifies if its own type is a combo box, or, on the flag2 path, if the
                // direct alternating-row style for its slot has a combo-box type.
                if (cellType != null || flag2 && (dragonflyOptRowStyle2 = view.StyleModel.GetDirectAltRowInfo(row % view.StyleModel.AltRowCount, null)) != null && dragonflyOptRowStyle2.CellType is FarPoint.Win.Spread.CellType.ComboBoxCellType)
                {
                    // Falls back to the alternating-row combo box when the row itself has none.
                    if (cellType == null)
                    {
                        cellType = dragonflyOptRowStyle2.CellType as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                    }
                    if ((cellType != null) && (cellType.Items != null) && (cellType.Items.Length != 0))
                    {
                        ArrayList list7 = new ArrayList();
                        for (int j = 0; j < columnCount; j++)
                        {
                            int viewColumn = view.GetViewColumnFromModelColumn(j);
                            // Collects the columns in this row whose cells carry their own cell
                            // type, since those columns are left out of the row-level validation.
                            if ((view.Cells[row, viewColumn].CellType != null))
                            {
                                if (flag)
                                {
                                    list7.Add(viewColumn);
                                }
                                else
                                {
                                    list7.Add(j);
                                }
                            }
                        }
                        // Sorting is required because view indexes can be out of order and
                        // GetUnassignedRanges needs ascending input.
                        list7.Sort();
                        // The gaps between the cell-typed columns become this row's column ranges.
                        // For example, with 10 columns and [2,3,7] taken, the ranges are [0,1],
                        // [4,6] and [8,9].
                        ArrayList list8 = GetUnassignedRanges(0, view.ColumnCount - 1, list7);
                        ArrayList list9 = new ArrayList();
                        ArrayList list10 = new ArrayList();
                        // Each gap pairs with the same single row, offset by the header rows.
                        int num14 = flag ? (row + headerRowCount) : (num10 + headerRowCount);
                        for (int k = 0, l = list8.Count; k < l; k++)
                        {
                            list9.Add(new object[] { num14, num14 });
                            object[] objArray2 = (object[])list8[k];
                            list10.Add(new object[] { ((int)objArray2[0]) + headerColumnCount, ((int)objArray2[1]) + headerColumnCount });
                        }
                        rowList.Add(list9);
                        columnList.Add(list10);
                        itemsList.Add(cellType.Items);
                        editableList.Add(cellType.Editable);
                    }
                }
                // Index-driven modes step forward by one row; the enumerator mode moves to the
                // next styled row and stops when there is none.
                if (flag6 || flag2)
                {
                    num10++;
                    continue;
                }
                if (!enumerator.MoveNext())
                {
                    break;
                }
            }
            // Column indexes decide between walking every model column and enumerating column
            // styles, in the same way as the row pass.
            bool flag7 = view.ColumnIndexes.Count > 0;
            if (!flag7)
            {
                enumerator = ((GrapeCity.Spreadsheet.Worksheet)view.Worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
                enumerator.MoveNext();
            }
            // Starts at column 0, or at the first enumerated column style.
            int num15 = flag7 ? 0 : enumerator.ColumnIndex;
            while ((num15 >= 0) && (num15 < columnCount))
            {
                int viewColumnFromModelColumn;
                FarPoint.Win.Spread.CellType.ComboBoxCellType cellType;
                if (flag7)
                {
                    // On the indexed path, the model column is mapped to a view column before its
                    // style is read.
                    viewColumnFromModelColumn = view.GetViewColumnFromModelColumn(num15);
                    cellType = view.Columns[viewColumnFromModelColumn].CellType as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                }
                else
                {
                    viewColumnFromModelColumn = enumerator.ColumnIndex;
                    StyleFormat styleFormat = enumerator.CurrentStyleFormat;
                    cellType = CellPainter.GetCellType(ref styleFormat) as FarPoint.Win.Spread.CellType.ComboBoxCellType;
                }
                if (cellType != null)
                {
                    bool flag9 = cellType.Items != null && cellType.Items.Length != 0;
                    if (flag9)
                    {
                        ArrayList list11 = new ArrayList();
                        for (int m = 0; m < rowCount; m++)
                        {
                            int viewRow = flag6 ? numArray[m] : m;
                            // A row is excluded from the column's ranges when that cell or that
                            // whole row has its own cell type. With flag6 the view row comes from
                            // numArray.
                            if ((view.Cells[viewRow, viewColumnFromModelColumn].CellType != null) ||
                                (view.Rows[viewRow].CellType != null))
                            {
                                if (flag)
                                {
                                    list11.Add(viewRow);
                                }
                                else
                                {
                                    list11.Add(m);
                                }
                            }
                        }
                        // Sorted for the same reason as the row pass: GetUnassignedRanges needs
                        // ascending input.
                        list11.Sort();
                        // The gaps between excluded rows, each offset by the header rows, become
                        // this column's row ranges, all paired with the single output column.
                        ArrayList list12 = GetUnassignedRanges(0, view.RowCount - 1, list11);
                        ArrayList list13 = new ArrayList();
                        ArrayList list14 = new ArrayList();
                        // The output column is the view or model column, depending on flag, plus
                        // the header columns.
                        int num18 = flag ? (viewColumnFromModelColumn + headerColumnCount) : (num15 + headerColumnCount);
                        for (int n = 0, num23 = list12.Count; n < num23; n++)
                        {
                            object[] objArray3 = (object[])list12[n];
                            list13.Add(new object[] { ((int)objArray3[0]) + headerRowCount, ((int)objArray3[1]) + headerRowCount });
                            list14.Add(new object[] { num18, num18 });
                        }
                        rowList.Add(list13);
                        columnList.Add(list14);
                        itemsList.Add(cellType.Items);
                        editableList.Add(cellType.Editable);
                    }
                }
                if (flag7)
                {
                    num15++;
                    continue;
                }
                if (!enumerator.MoveNext())
                {
                    break;
                }
                // After MoveNext succeeds, the next column comes from the enumerator, and the loop
                // stops when that column is out of range.
                num15 = enumerator.ColumnIndex;
            }
        }

        /// <summary>
        /// Returns {start, end} pairs covering every integer in [a, b] that is not in c. c must be
        /// strictly ascending with values in [a, b].
        /// </summary>
        ArrayList GetUnassignedRanges(int a, int b, ArrayList c)
        {
            ArrayList d = new ArrayList();

            int i = 0;
            // j is the first index not yet covered by a range or skipped as taken.
            int j = a;

            while (i < c.Count)
            {
                int k = (int)c[i];

                // A taken index directly at j just moves past it without adding a range.
                if (k == j)
                {
                    j++;
                    i++;
                }
                else
                {
                    // Otherwise the range runs from j up to just before the taken index. For
                    // example, a=0 and c=[2,3,7] add [0,1] and then [4,6].
                    int l = k - 1;
                    d.Add(new object[] { j, l });
                    j = k + 1;
                    i++;
                }
            }

            // Adds the tail after the last taken index, such as [8,9] when b=9. When c is empty,
            // this single range is [a,b]. When the last taken index equals b, no tail is added.
            if (j <= b)
            {
                d.Add(new object[] { j, b });
            }
            return (d);
        }
	}
