/*
 * Turns parsed formula pieces into calculation-engine expressions and back into byte form. BuildFn
 * pops the top argument expressions off an ArrayList used as a stack and pushes one
 * FunctionExpression in their place. It resolves a fixed set of function names to dedicated
 * FunctionInfo objects and carries any other name as a plain string. ToExcelParsedFormula goes the
 * other way: it records the sheet index, resets the extraParsedData field and sets
 * isNamedReference, then calls ToParsedFormula and packs its token bytes and any extra data
 * gathered during that call into a list. AddParsedElement is a helper that appends a non-empty
 * buffer and clears the caller's variable.
 */
using System;
using System.Collections;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
	internal partial class ExcelFormula
	{
		/// <summary>
		/// Construct function expression on Expression tree
		/// </summary>
		/// <param name="stack">Expression stack</param>
		/// <param name="fnString">function string</param>
		/// <param name="args">function parameters</param>
		internal void BuildFn(ArrayList stack, string fnString, int args)
		{
			// The last args entries of the stack are the arguments in left-to-right order, because
			// operands were pushed before their function; with args of 3 and a stack of 5 entries,
			// index is 2 and entries 2, 3 and 4 become parameters 0, 1 and 2.
			Expression[] parameters=new Expression[args];
			int index=stack.Count-args;		//get expressions to construct function

			// fn stays null unless fnString matches one of the names below; the matches are exact,
			// case-sensitive ordinal comparisons, so "accrint" or " ACCRINT" fall through, and a
			// null fnString throws at the first comparison.
			FunctionInfo fn=null;

			// Each entry is cast to Expression, so any other object on the stack throws
			// InvalidCastException here, and an args larger than the stack count makes index
			// negative so the indexing fails.
			for (int i=0; i<args; i++)
			{
				parameters[i]=(Expression)stack[index+i];
			}
			// The arguments are removed only after being copied, and the new function expression
			// is pushed in their place, so the stack shrinks by args minus one; with args of zero
			// nothing is removed and the function gets an empty parameter array.
			stack.RemoveRange(index, args);

			//build function based on functionstring
			
			if (fnString.Equals("ACCRINT")) 
			{
				// Each branch creates a fresh FunctionInfo instance, so no instance is shared
				// between the expressions this method builds.
				fn = new AccrIntFunctionInfo();
			}
			else if (fnString.Equals("ACCRINTM")) 
			{
				fn = new AccrIntMFunctionInfo();
			}
			else if (fnString.Equals("AMORDEGRC")) 
			{
				fn = new AmordegrcFunctionInfo();
			}
			else if (fnString.Equals("AMORLINC")) 
			{
				fn = new AmorlincFunctionInfo();
			}
			else if (fnString.Equals("BESSELI")) 
			{
				fn = new BesselIFunctionInfo();
			}
			else if (fnString.Equals("BESSELJ")) 
			{
				fn = new BesselJFunctionInfo();
			}
			else if (fnString.Equals("BESSELY")) 
			{
				fn = new BesselYFunctionInfo();
			}
			else if (fnString.Equals("BESSELK")) 
			{
				fn = new BesselKFunctionInfo();
			}
			else if (fnString.Equals("BIN2DEC")) 
			{
				fn = new Bin2DecFunctionInfo();
			}
			else if (fnString.Equals("BIN2HEX")) 
			{
				fn = new Bin2HexFunctionInfo();
			}
			else if (fnString.Equals("BIN2OCT")) 
			{
				fn = new Bin2OctFunctionInfo();
			}
			else if (fnString.Equals("COMPLEX")) 
			{
				fn = new ComplexFunctionInfo();
			}
			else if (fnString.Equals("CONVERT")) 
			{
				fn = new ConvertFunctionInfo();
			}
			else if (fnString.Equals("COUPDAYBS")) 
			{
				fn = new CoupDayBSFunctionInfo();
			}
			else if (fnString.Equals("COUPDAYS")) 
			{
				fn = new CoupDaysFunctionInfo();
			}
			else if (fnString.Equals("COUPDAYSNC")) 
			{
				fn = new CoupDaysNCFunctionInfo();
			}
			else if (fnString.Equals("COUPNCD")) 
			{
				fn = new CoupNCDFunctionInfo();
			}
			else if (fnString.Equals("COUPNUM")) 
			{
				fn = new CoupNumFunctionInfo();
			}
			else if (fnString.Equals("COUPPCD")) 
			{
				fn = new CoupPcdFunctionInfo();
			}
			else if (fnString.Equals("CUMIPMT")) 
			{
				fn = new CumIpmtFunctionInfo();
			}
			else if (fnString.Equals("CUMPRINC"))
			{
				fn = new CumPrincFunctionInfo();
			}
			else if (fnString.Equals("DEC2BIN")) 
			{
				fn = new Dec2BinFunctionInfo();
			}
			else if (fnString.Equals("DEC2HEX")) 
			{
				fn = new Dec2HexFunctionInfo();
			}
			else if (fnString.Equals("DEC2OCT")) 
			{
				fn = new Dec2OctFunctionInfo();
			}
			else if (fnString.Equals("DELTA")) 
			{
				fn = new DeltaFunctionInfo();
			}
			else if (fnString.Equals("DISC")) 
			{
				fn = new DiscFunctionInfo();
			}
			else if (fnString.Equals("DOLLARDE")) 
			{
				fn = new DollarDeFunctionInfo();
			}
			else if (fnString.Equals("DOLLARFR")) 
			{
				fn = new DollarFrFunctionInfo();
			}
			else if (fnString.Equals("DURATION")) 
			{
				fn = new DurationFunctionInfo();
			}
			else if (fnString.Equals("EDATE")) 
			{
				fn = new EDateFunctionInfo();
			}
			else if (fnString.Equals("EFFECT")) 
			{
				fn = new EffectFunctionInfo();
			}
			else if (fnString.Equals("EOMONTH")) 
			{
				fn = new EoMonthFunctionInfo();
			}
			else if (fnString.Equals("ERF")) 
			{
				fn = new ErfFunctionInfo();
			}
			else if (fnString.Equals("ERFC")) 
			{
				fn = new ErfcFunctionInfo();
			}
			else if (fnString.Equals("EURO")) 
			{
				fn = new EuroFunctionInfo();
			}
			else if (fnString.Equals("EUROCONVERT")) 
			{
				fn = new EuroConvertFunctionInfo();
			}
			else if (fnString.Equals("FACTDOUBLE")) 
			{
				fn = new FactDoubleFunctionInfo();
			}
			else if (fnString.Equals("FVSCHEDULE")) 
			{
				fn = new FvScheduleFunctionInfo();
			}
			else if (fnString.Equals("GCD")) 
			{
				fn = new GcdFunctionInfo();
			}
			else if (fnString.Equals("GESTEP")) 
			{
				fn = new GeStepFunctionInfo();
			}
			else if (fnString.Equals("HEX2BIN")) 
			{
				fn = new Hex2BinFunctionInfo();
			}
			else if (fnString.Equals("HEX2DEC")) 
			{
				fn = new Hex2DecFunctionInfo();
			}
			else if (fnString.Equals("HEX2OCT")) 
			{
				fn = new Hex2OctFunctionInfo();
			}
			else if (fnString.Equals("IMABS")) 
			{
				fn = new ImAbsFunctionInfo();
			}
			else if (fnString.Equals("IMAGINARY")) 
			{
				fn = new ImaginaryFunctionInfo();
			}
			else if (fnString.Equals("IMARGUMENT")) 
			{
				fn = new ImArgumentFunctionInfo();
			}
			else if (fnString.Equals("IMCONJUGATE")) 
			{
				fn = new ImConjugateFunctionInfo();
			}
			else if (fnString.Equals("IMCOS")) 
			{
				fn = new ImCosFunctionInfo();
			}
			else if (fnString.Equals("IMDIV")) 
			{
				fn = new ImDivFunctionInfo();
			}
			else if (fnString.Equals("IMEXP")) 
			{
				fn = new ImExpFunctionInfo();
			}
			else if (fnString.Equals("IMLN")) 
			{
				fn = new ImLnFunctionInfo();
			}
			else if (fnString.Equals("IMLOG10")) 
			{
				fn = new ImLog10FunctionInfo();
			}
			else if (fnString.Equals("IMLOG2")) 
			{
				fn = new ImLog2FunctionInfo();
			}
			else if (fnString.Equals("IMPOWER")) 
			{
				fn = new ImPowerFunctionInfo();
			}
			else if (fnString.Equals("IMPRODUCT")) 
			{
				fn = new ImProductFunctionInfo();
			}
			else if (fnString.Equals("IMREAL")) 
			{
				fn = new ImRealFunctionInfo();
			}
			else if (fnString.Equals("IMSIN")) 
			{
				fn = new ImSinFunctionInfo();
			}
			else if (fnString.Equals("IMSQRT")) 
			{
				fn = new ImSqrtFunctionInfo();
			}
			else if (fnString.Equals("IMSUB")) 
			{
				fn = new ImSubFunctionInfo();
			}
			else if (fnString.Equals("IMSUM")) 
			{
				fn = new ImSumFunctionInfo();
			}
			else if (fnString.Equals("INTRATE")) 
			{
				fn = new IntRateFunctionInfo();
			}
			else if (fnString.Equals("ISEVEN")) 
			{
				fn = new IsEvenFunctionInfo();
			}
			else if (fnString.Equals("ISODD")) 
			{
				fn = new IsOddFunctionInfo();
			}
			else if (fnString.Equals("LCM")) 
			{
				fn = new LcmFunctionInfo();
			}
			else if (fnString.Equals("MDURATION")) 
			{
				fn = new MDurationFunctionInfo();
			}
			else if (fnString.Equals("MROUND")) 
			{
				fn = new MRoundFunctionInfo();
			}
			else if (fnString.Equals("MULTINOMIAL")) 
			{
				fn = new MultinomialFunctionInfo();
			}
			else if (fnString.Equals("NETWORKDAYS")) 
			{
				fn = new NetWorkdaysFunctionInfo();
			}
			else if (fnString.Equals("NOMINAL")) 
			{
				fn = new NominalFunctionInfo();
			}
			else if (fnString.Equals("OCT2BIN")) 
			{
				fn = new Oct2BinFunctionInfo();
			}
			else if (fnString.Equals("OCT2DEC")) 
			{
				fn = new Oct2DecFunctionInfo();
			}
			else if (fnString.Equals("OCT2HEX")) 
			{
				fn = new Oct2HexFunctionInfo();
			}
			else if (fnString.Equals("ODDLPRICE")) 
			{
				fn = new OddLPriceFunctionInfo();
			}
			else if (fnString.Equals("ODDFPRICE"))
			{
				fn = new OddFPriceFunctionInfo();
			}
			else if (fnString.Equals("ODDLYIELD"))
			{
				fn = new OddLYieldFunctionInfo();
			}
			else if (fnString.Equals("ODDFYIELD"))
			{
				fn = new OddFYieldFunctionInfo();
			}
			else if (fnString.Equals("PRICE"))
			{
				fn = new PriceFunctionInfo();
			}
			else if (fnString.Equals("PRICEDISC"))
			{
				fn = new PriceDiscFunctionInfo();
			}
			else if (fnString.Equals("PRICEMAT"))
			{
				fn = new PriceMatFunctionInfo();
			}
			else if (fnString.Equals("QUOTIENT"))
			{
				fn = new QuotientFunctionInfo();
			}
			else if (fnString.Equals("RANDBETWEEN"))
			{
				fn = new RandBetweenFunctionInfo();
			}
			else if (fnString.Equals("RECEIVED"))
			{
				fn = new ReceivedFunctionInfo();
			}
			else if (fnString.Equals("SERIESSUM"))
			{
				fn = new SeriesSumFunctionInfo();
			}
			else if (fnString.Equals("SQRTPI"))
			{
				fn = new SqrtPiFunctionInfo();
			}
			else if (fnString.Equals("TBILLEQ"))
			{
				fn = new TBillEqFunctionInfo();
			}
			else if (fnString.Equals("TBILLPRICE"))
			{
				fn = new TBillPriceFunctionInfo();
			}
			else if (fnString.Equals("TBILLYIELD"))
			{
				fn = new TBillYieldFunctionInfo();
			}
			else if (fnString.Equals("WEEKNUM"))
			{
				fn = new WeekNumFunctionInfo();
			}
			else if (fnString.Equals("WORKDAY"))
			{
				fn = new WorkdayFunctionInfo();
			}
			else if (fnString.Equals("XNPV"))
			{
				fn = new XnpvFunctionInfo();
			}
			else if (fnString.Equals("XIRR"))
			{
				fn = new XirrFunctionInfo();
			}
			else if (fnString.Equals("YEARFRAC"))
			{
				fn = new YearFracFunctionInfo();
			}
			else if (fnString.Equals("YIELDDISC"))
			{
				fn = new YieldDiscFunctionInfo();
			}
			else if (fnString.Equals("YIELDMAT"))
			{
				fn = new YieldMatFunctionInfo();
			}
			else if (fnString.Equals("YIELD"))
			{
				// YIELD is tested after YIELDDISC and YIELDMAT, but since every test is an exact
				// match the order of the branches does not change which one is taken.
				fn = new YieldFunctionInfo();
			}
			else if (fnString.Equals("COLUMN"))
			{
				fn = new ColumnFunctionInfo();
			}
			else if (fnString.Equals("ROW"))
			{
				fn = new RowFunctionInfo();
			}
			else if (fnString.Equals("VALUE"))
			{
				fn = new ValueFunctionInfo();
			}

			// Names with no dedicated FunctionInfo are kept as the raw name string in the
			// FunctionExpression, leaving their resolution to the name-based constructor.
			if (fn == null)
			{
				FunctionExpression fe=new FunctionExpression(fnString, parameters);
				stack.Add(fe);
			}
			else
			{
				FunctionExpression fe=new FunctionExpression(fn, parameters);
				stack.Add(fe);
			}
		}

		/// <summary>
		/// Construct function expression on Expression tree
		/// </summary>
		/// <param name="stack">Expression stack</param>
		/// <param name="fn">FunctionInfo</param>
		/// <param name="args">function parameters</param>
		internal void BuildFn(ArrayList stack, FunctionInfo fn, int args)
		{
			// Same pop-and-push as the string overload, but the caller already holds the
			// FunctionInfo, so no name matching is done and fn is passed on unchanged.
			Expression[] parameters=new Expression[args];
			int index=stack.Count-args;		//get expressions to construct function

			for (int i=0; i<args; i++)
			{
				parameters[i]=(Expression)stack[index+i];
			}
			stack.RemoveRange(index, args);

			FunctionExpression fe=new FunctionExpression(fn, parameters);
			stack.Add(fe);
		}

		/// <summary>
		/// Appends b only when it holds at least one byte, then sets the caller's variable to null
		/// through ref, so the same buffer cannot be added twice and the caller starts a fresh one;
		/// a null or empty b is left as it is and nothing is added.
		/// </summary>
		internal void AddParsedElement(ArrayList list, ref byte[] b)
		{
			if (b != null && b.Length > 0)
			{
				list.Add(b);
				b = null;
			}
		}

		/// <summary>
		/// Returns null when ToParsedFormula produces no bytes; otherwise a list whose first
		/// element is the formula token bytes and, if extra data was gathered, a second element
		/// holding all extra buffers joined in the order they were added.
		/// </summary>
		public ArrayList ToExcelParsedFormula(short sheetIndex, Expression expr, ArrayList externNames, ArrayList externSheetSources)
		{
			byte[] b = null;
			ArrayList formulaList = new ArrayList();

			// sheet and extraParsedData are instance fields used during ToParsedFormula, so they
			// must be set before that call; extraParsedData is replaced with a new empty list so
			// data from an earlier conversion is not carried over.
			sheet = sheetIndex;
			extraParsedData = new ArrayList();

			// isNamedReference is raised when the whole expression is a single reference or range,
			// local or external; the second test runs only if the first did not already raise the
			// flag, and neither test lowers it.
			if (expr is ReferenceExpression || expr is RangeExpression)
			{
				isNamedReference = true;
			}
			if (!isNamedReference)
			{
				if (expr is ExternalCellExpression || expr is ExternalRangeExpression)
				{
					isNamedReference = true;
				}
			}

			b = ToParsedFormula(expr, externNames, externSheetSources, TokenClass.Value);

			// An empty token array is treated like a failed conversion, and any extra data
			// collected during that call is dropped with it.
			if (b != null && b.Length > 0)
			{
				formulaList.Add(b);
			}
			else
			{
				formulaList.Clear();
				return null;
			}

			if(extraParsedData.Count > 0)
			{
				int i, count;
				byte[] p = null;
				count = extraParsedData.Count;
				int totalSize = 0, current = 0;
				// The first pass sums the buffer lengths so the combined array can be allocated
				// once; each entry is cast to byte[], so any other object in extraParsedData
				// throws here.
				for (i = 0; i < count; i++)
				{
					totalSize += ((byte[])extraParsedData[i]).Length;
				}
				// The buffer is sized for the extra data alone. For example, extras of 4 and 6
				// bytes give a 10-byte buffer, with extras at offsets 0 and 4.
				p = new byte[totalSize];
				current = 0;

				// The second pass copies each buffer at the running offset current, which ends
				// equal to totalSize.
				for (i = 0; i < count; i++)
				{
					((byte[])extraParsedData[i]).CopyTo(p, current);
					current += ((byte[])extraParsedData[i]).Length;
				}
				// The joined extra data always follows the token bytes, so callers can take
				// element 0 as the formula and element 1, when present, as its trailing data.
				formulaList.Add(p);
			}

			// The list holds one element when no extra data was gathered and two otherwise.
			return formulaList;
		}
	}
}
