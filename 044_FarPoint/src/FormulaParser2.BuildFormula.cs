/*
 * Turns parsed formula pieces into expression trees and then into byte arrays. AddNamedFunction
 * and AddFunction both treat an ArrayList as an operand stack: they take the last argCount
 * expressions off the top, keep them in their original order, and push a single FunctionExpression
 * back in their place. BuildFormulaBytes sets the per-call fields baseRow, pendingBytes and
 * hasExternalRange, then compiles through CompileExpression, which calls SerializeExpression. It
 * returns a list whose first entry is the compiled formula. If pendingBytes holds any arrays after
 * compilation, they are joined into a second entry.
 */
using System;
using System.Collections;
using GrapeCity.RegularExpressions;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Excel;

internal partial class FormulaParser2
{
	/// <summary>
	/// Maps a function name to a matching FunctionInfo subclass and folds the top argCount stack
	/// entries into that function's argument array.
	/// </summary>
	internal void AddNamedFunction(ArrayList stack, string name, int argCount)
	{
		Expression[] exparray = new Expression[argCount];
		// The arguments are the topmost argCount entries. For example, with 5 entries and argCount
		// 2, index is 3, so entries 3 and 4 become arguments 0 and 1. When argCount is 0, the
		// array is empty and nothing is removed.
		int index = stack.Count - argCount;
		FunctionInfo least = null;

		for (int i = 0; i < argCount; i++)
			exparray[i] = (Expression)stack[index + i];
		// The arguments are removed only after they have been copied, so the new function node
		// takes their place at the top of the stack.
		stack.RemoveRange(index, argCount);
		// Matching uses string.Equals, which is exact and case-sensitive, so the name must already
		// be in this upper-case form. The first match wins.
		if (name.Equals("ACCRINT"))
		{
			least = new AccrIntFunctionInfo();
		}
		else if (name.Equals("ACCRINTM"))
		{
			least = new AccrIntMFunctionInfo();
		}
		else if (name.Equals("AMORDEGRC"))
		{
			least = new AmordegrcFunctionInfo();
		}
		else if (name.Equals("AMORLINC"))
		{
			least = new AmorlincFunctionInfo();
		}
		else if (name.Equals("BESSELI"))
		{
			least = new BesselIFunctionInfo();
		}
		else if (name.Equals("BESSELJ"))
		{
			least = new BesselJFunctionInfo();
		}
		else if (name.Equals("BESSELY"))
		{
			least = new BesselYFunctionInfo();
		}
		else if (name.Equals("BESSELK"))
		{
			least = new BesselKFunctionInfo();
		}
		else if (name.Equals("BIN2DEC"))
		{
			least = new Bin2DecFunctionInfo();
		}
		else if (name.Equals("BIN2HEX"))
		{
			least = new Bin2HexFunctionInfo();
		}
		else if (name.Equals("BIN2OCT"))
		{
			least = new Bin2OctFunctionInfo();
		}
		else if (name.Equals("COMPLEX"))
		{
			least = new ComplexFunctionInfo();
		}
		else if (name.Equals("CONVERT"))
		{
			least = new ConvertFunctionInfo();
		}
		else if (name.Equals("COUPDAYBS"))
		{
			least = new CoupDayBSFunctionInfo();
		}
		else if (name.Equals("COUPDAYS"))
		{
			least = new CoupDaysFunctionInfo();
		}
		else if (name.Equals("COUPDAYSNC"))
		{
			least = new CoupDaysNCFunctionInfo();
		}
		else if (name.Equals("COUPNCD"))
		{
			least = new CoupNCDFunctionInfo();
		}
		else if (name.Equals("COUPNUM"))
		{
			least = new CoupNumFunctionInfo();
		}
		else if (name.Equals("COUPPCD"))
		{
			least = new CoupPcdFunctionInfo();
		}
		else if (name.Equals("CUMIPMT"))
		{
			least = new CumIpmtFunctionInfo();
		}
		else if (name.Equals("CUMPRINC"))
		{
			least = new CumPrincFunctionInfo();
		}
		else if (name.Equals("DEC2BIN"))
		{
			least = new Dec2BinFunctionInfo();
		}
		else if (name.Equals("DEC2HEX"))
		{
			least = new Dec2HexFunctionInfo();
		}
		else if (name.Equals("DEC2OCT"))
		{
			least = new Dec2OctFunctionInfo();
		}
		else if (name.Equals("DELTA"))
		{
			least = new DeltaFunctionInfo();
		}
		else if (name.Equals("DISC"))
		{
			least = new DiscFunctionInfo();
		}
		else if (name.Equals("DOLLARDE"))
		{
			least = new DollarDeFunctionInfo();
		}
		else if (name.Equals("DOLLARFR"))
		{
			least = new DollarFrFunctionInfo();
		}
		else if (name.Equals("DURATION"))
		{
			least = new DurationFunctionInfo();
		}
		else if (name.Equals("EDATE"))
		{
			least = new EDateFunctionInfo();
		}
		else if (name.Equals("EFFECT"))
		{
			least = new EffectFunctionInfo();
		}
		else if (name.Equals("EOMONTH"))
		{
			least = new EoMonthFunctionInfo();
		}
		else if (name.Equals("ERF"))
		{
			least = new ErfFunctionInfo();
		}
		else if (name.Equals("ERFC"))
		{
			least = new ErfcFunctionInfo();
		}
		else if (name.Equals("EURO"))
		{
			least = new EuroFunctionInfo();
		}
		else if (name.Equals("EUROCONVERT"))
		{
			least = new EuroConvertFunctionInfo();
		}
		else if (name.Equals("FACTDOUBLE"))
		{
			least = new FactDoubleFunctionInfo();
		}
		else if (name.Equals("FVSCHEDULE"))
		{
			least = new FvScheduleFunctionInfo();
		}
		else if (name.Equals("GCD"))
		{
			least = new GcdFunctionInfo();
		}
		else if (name.Equals("GESTEP"))
		{
			least = new GeStepFunctionInfo();
		}
		else if (name.Equals("HEX2BIN"))
		{
			least = new Hex2BinFunctionInfo();
		}
		else if (name.Equals("HEX2DEC"))
		{
			least = new Hex2DecFunctionInfo();
		}
		else if (name.Equals("HEX2OCT"))
		{
			least = new Hex2OctFunctionInfo();
		}
		else if (name.Equals("IMABS"))
		{
			least = new ImAbsFunctionInfo();
		}
		else if (name.Equals("IMAGINARY"))
		{
			least = new ImaginaryFunctionInfo();
		}
		else if (name.Equals("IMARGUMENT"))
		{
			least = new ImArgumentFunctionInfo();
		}
		else if (name.Equals("IMCONJUGATE"))
		{
			least = new ImConjugateFunctionInfo();
		}
		else if (name.Equals("IMCOS"))
		{
			least = new ImCosFunctionInfo();
		}
		else if (name.Equals("IMDIV"))
		{
			least = new ImDivFunctionInfo();
		}
		else if (name.Equals("IMEXP"))
		{
			least = new ImExpFunctionInfo();
		}
		else if (name.Equals("IMLN"))
		{
			least = new ImLnFunctionInfo();
		}
		else if (name.Equals("IMLOG10"))
		{
			least = new ImLog10FunctionInfo();
		}
		else if (name.Equals("IMLOG2"))
		{
			least = new ImLog2FunctionInfo();
		}
		else if (name.Equals("IMPOWER"))
		{
			least = new ImPowerFunctionInfo();
		}
		else if (name.Equals("IMPRODUCT"))
		{
			least = new ImProductFunctionInfo();
		}
		else if (name.Equals("IMREAL"))
		{
			least = new ImRealFunctionInfo();
		}
		else if (name.Equals("IMSIN"))
		{
			least = new ImSinFunctionInfo();
		}
		else if (name.Equals("IMSQRT"))
		{
			least = new ImSqrtFunctionInfo();
		}
		else if (name.Equals("IMSUB"))
		{
			least = new ImSubFunctionInfo();
		}
		else if (name.Equals("IMSUM"))
		{
			least = new ImSumFunctionInfo();
		}
		else if (name.Equals("INTRATE"))
		{
			least = new IntRateFunctionInfo();
		}
		else if (name.Equals("ISEVEN"))
		{
			least = new IsEvenFunctionInfo();
		}
		else if (name.Equals("ISODD"))
		{
			least = new IsOddFunctionInfo();
		}
		else if (name.Equals("LCM"))
		{
			least = new LcmFunctionInfo();
		}
		else if (name.Equals("MDURATION"))
		{
			least = new MDurationFunctionInfo();
		}
		else if (name.Equals("MROUND"))
		{
			least = new MRoundFunctionInfo();
		}
		else if (name.Equals("MULTINOMIAL"))
		{
			least = new MultinomialFunctionInfo();
		}
		else if (name.Equals("NETWORKDAYS"))
		{
			least = new NetWorkdaysFunctionInfo();
		}
		else if (name.Equals("NOMINAL"))
		{
			least = new NominalFunctionInfo();
		}
		else if (name.Equals("OCT2BIN"))
		{
			least = new Oct2BinFunctionInfo();
		}
		else if (name.Equals("OCT2DEC"))
		{
			least = new Oct2DecFunctionInfo();
		}
		else if (name.Equals("OCT2HEX"))
		{
			least = new Oct2HexFunctionInfo();
		}
		else if (name.Equals("ODDLPRICE"))
		{
			least = new OddLPriceFunctionInfo();
		}
		else if (name.Equals("ODDFPRICE"))
		{
			least = new OddFPriceFunctionInfo();
		}
		else if (name.Equals("ODDLYIELD"))
		{
			least = new OddLYieldFunctionInfo();
		}
		else if (name.Equals("ODDFYIELD"))
		{
			least = new OddFYieldFunctionInfo();
		}
		else if (name.Equals("PRICE"))
		{
			least = new PriceFunctionInfo();
		}
		else if (name.Equals("PRICEDISC"))
		{
			least = new PriceDiscFunctionInfo();
		}
		else if (name.Equals("PRICEMAT"))
		{
			least = new PriceMatFunctionInfo();
		}
		else if (name.Equals("QUOTIENT"))
		{
			least = new QuotientFunctionInfo();
		}
		else if (name.Equals("RANDBETWEEN"))
		{
			least = new RandBetweenFunctionInfo();
		}
		else if (name.Equals("RECEIVED"))
		{
			least = new ReceivedFunctionInfo();
		}
		else if (name.Equals("SERIESSUM"))
		{
			least = new SeriesSumFunctionInfo();
		}
		else if (name.Equals("SQRTPI"))
		{
			least = new SqrtPiFunctionInfo();
		}
		else if (name.Equals("TBILLEQ"))
		{
			least = new TBillEqFunctionInfo();
		}
		else if (name.Equals("TBILLPRICE"))
		{
			least = new TBillPriceFunctionInfo();
		}
		else if (name.Equals("TBILLYIELD"))
		{
			least = new TBillYieldFunctionInfo();
		}
		else if (name.Equals("WEEKNUM"))
		{
			least = new WeekNumFunctionInfo();
		}
		else if (name.Equals("WORKDAY"))
		{
			least = new WorkdayFunctionInfo();
		}
		else if (name.Equals("XNPV"))
		{
			least = new XnpvFunctionInfo();
		}
		else if (name.Equals("XIRR"))
		{
			least = new XirrFunctionInfo();
		}
		else if (name.Equals("YEARFRAC"))
		{
			least = new YearFracFunctionInfo();
		}
		else if (name.Equals("YIELDDISC"))
		{
			least = new YieldDiscFunctionInfo();
		}
		else if (name.Equals("YIELDMAT"))
		{
			least = new YieldMatFunctionInfo();
		}
		else if (name.Equals("YIELD"))
		{
			least = new YieldFunctionInfo();
		}
		else if (name.Equals("COLUMN"))
		{
			least = new ColumnFunctionInfo();
		}
		else if (name.Equals("ROW"))
		{
			least = new RowFunctionInfo();
		}
		else if (name.Equals("VALUE"))
		{
			least = new ValueFunctionInfo();
		}
		else if (name.Equals("MATCH"))
		{
			least = new MatchFunctionInfo();
		}
		else if (name.Equals("SEARCH"))
		{
			least = new SearchFunctionInfo();
		}
		else if (name.Equals("TEXT"))
		{
			least = new TextFunctionInfo();
		}
		else if (name.Equals("_xlfn.AVERAGEIF"))
		{
			least = new AverageIfFunctionInfo();
		}
		else if (name.Equals("_xlfn.AVERAGEIFS"))
		{
			least = new AverageIfsFunctionInfo();
		}
		else if (name.Equals("_xlfn.COUNTIFS"))
		{
			least = new CountIfsFunctionInfo();
		}
		else if (name.Equals("_xlfn.IFERROR"))
		{
			least = new IfErrorFunctionInfo();
		}
		else if (name.Equals("_xlfn.SUMIFS"))
		{
			least = new SumIfsFunctionInfo();
		}
		// A name with no match still produces a FunctionExpression, but one that carries only the
		// name and no FunctionInfo.
		if (least == null)
			stack.Add(new FunctionExpression(name, exparray));
		else
			stack.Add(new FunctionExpression(least, exparray));
	}
	
	/// <summary>
	/// Folds the top argCount stack entries into a FunctionExpression that uses the FunctionInfo
	/// the caller supplies, without looking at any name.
	/// </summary>
	internal void AddFunction(ArrayList stack, FunctionInfo info, int argCount)
	{
		// Any failure, including a bad cast or a too-short stack, is rethrown as an ExcelException
		// keyed "ExcelFormula.BuildFn", with the original exception kept as the inner one.
		try
		{
			Expression[] exparray = new Expression[argCount];
			int index = stack.Count - argCount;
			FunctionExpression expr;

			for (int i = 0; i < argCount; i++)
				exparray[i] = (Expression)stack[index + i];
			// If the FunctionExpression constructor throws after this line, the arguments have
			// already been removed from the stack.
			stack.RemoveRange(index, argCount);
			expr = new FunctionExpression(info, exparray);
			stack.Add(expr);
		}
		catch (Exception e)
		{
			ExcelException fpe = new ExcelException("ExcelFormula.BuildFn", e);
			throw fpe;
		}
	}
	
	/// <summary>
	/// Appends a filled buffer to the list and clears the caller's variable through ref, so the
	/// next bytes start in a new array. A null or zero-length buffer leaves both the list and the
	/// variable unchanged.
	/// </summary>
	internal void FlushBytes(ArrayList list, ref byte[] bytes)
	{
		if (bytes == null || bytes.Length == 0)
			return;
		// ArrayList.Add stores the array reference itself, so bytes must not be written to after
		// this call.
		list.Add(bytes);
		bytes = null;
	}

    #region メソッド

    /// <summary>
    /// Uses the value argument kind and cell reference mode as defaults.
    /// </summary>
    public ArrayList BuildFormula(short row, Expression expression, ArrayList names, ArrayList sheets)
    {
        return BuildFormulaBytes(row, expression, names, sheets, FormulaParser2.ArgKind.Value, FormulaParser2.ReferenceMode.Cell);
    }

    /// <summary>
    /// Compiles one expression for the given row. It returns null when nothing is produced;
    /// otherwise it returns a list of one or two byte arrays.
    /// </summary>
    public ArrayList BuildFormulaBytes(short row, Expression expression, ArrayList names, ArrayList sheets, FormulaParser2.ArgKind argKind, FormulaParser2.ReferenceMode mode)
	{
        byte[] formula = null;
        ArrayList result = new ArrayList();
        // These fields are overwritten on every call, so leftover state from an earlier formula
        // does not carry over into this compile.
        this.baseRow = row;
        pendingBytes = new ArrayList();
		// A local reference or range sets _isFirstSheet to true. Nothing here sets it back to
		// false, so for other expression kinds it keeps its earlier value.
		if (expression is ReferenceExpression || expression is RangeExpression)
			this._isFirstSheet = true;
		if (this._isFirstSheet == false)
		{
			// External cells and ranges set the flag too, but only when it is still false.
			if (expression is ExternalCellExpression || expression is ExternalRangeExpression)
				this._isFirstSheet = true;
		}
		hasExternalRange = false;
		// Any range, local or external, is compiled as a reference and overrides the caller's
		// argKind. A single-cell ReferenceExpression keeps the argKind it was passed.
		if (expression is ExternalRangeExpression || expression is RangeExpression)
			argKind = FormulaParser2.ArgKind.Reference;
		// The top-level compile always starts outside any function (inFunction false) with
		// topLevel true.
		formula = CompileExpression(expression, names, sheets, argKind, false, mode, true);
		// A null or empty result makes the whole call return null instead of an empty list, so
		// callers must check for null.
		if (formula != null && formula.Length != 0)
			result.Add(formula);
		else
		{
			result.Clear();
			return null;
		}
		// The pending arrays are joined in list order. For example, arrays of lengths 3 and 5 give
		// len 8, with the first copied at offset 0 and the second at offset 3.
		if (pendingBytes.Count > 0)
		{
			int cnt = pendingBytes.Count;
			int len = 0;
			for (int i = 0; i < cnt; i++)
				len += ((byte[])pendingBytes[i]).Length;
			byte[] byte1 = new byte[len];
			int target = 0;
			for (int i = 0; i < cnt; i++)
			{
				((byte[])pendingBytes[i]).CopyTo(byte1, target);
				target += ((byte[])pendingBytes[i]).Length;
			}
			// The joined array always goes after the formula bytes, so the list then has exactly
			// two entries.
			result.Add(byte1);
		}
		return result;
	}

    /// <summary>
    /// Stores the sheet data model in the sheetModel field with no checks; a null value is kept as
    /// it is.
    /// </summary>
    public ISheetDataModel SheetModel
	{
		set
		{
			sheetModel = value;
		}
		get
		{
			return sheetModel;
		}
	}
			
	/// <summary>
	/// Passes its arguments straight to SerializeExpression, with that method's last two flags
	/// always set to false.
	/// </summary>
	internal byte[] CompileExpression(Expression expression, ArrayList names, ArrayList sheets, FormulaParser2.ArgKind argKind, bool inFunction, FormulaParser2.ReferenceMode mode, bool topLevel)
	{
		return SerializeExpression(expression, names, sheets, argKind, inFunction, mode, topLevel, false, false);
	}

	#endregion
}
