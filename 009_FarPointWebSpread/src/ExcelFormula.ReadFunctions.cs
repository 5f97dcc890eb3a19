/*
 * Turns function-call tokens read from formulaReader into formula text on a shared ArrayList
 * stack. ReadFuncV reads only a function id, and the argument count comes from its switch.
 * ReadFuncVar reads an explicit argument count before the id. It also resolves calls to external
 * or custom functions through the externNames and customNames lists and the externSheetIndex,
 * externNameIndex and customNameIndex fields. Both hand a name and a count of stack entries to
 * BuildInfixFn, so the argument entries must already be on the stack when either method runs. Ids
 * with no case go to BuildUnsupportedFunction and are reported through error as InvalidData
 * warnings, tied to name when it is set and to sheet, row and column otherwise.
 */
using System;
using System.Collections;
using System.Globalization;

using FarPoint.Excel;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
	internal partial class ExcelFormula
	{
		#region Functions
	    /// <summary>
	    /// Reads one 16-bit function id and appends its call to the stack. Returns true in every
	    /// case, including unsupported ids, so callers learn of those only through error. error is
	    /// set only on the default branch and is otherwise left as passed in.
	    /// </summary>
	    internal bool ReadFuncV(ArrayList stack, ref CalcError error)
	    {
	        // No count byte precedes the id here. The signed short is cast straight to Xlf, so any
	        // value without a matching case falls to default.
	        short ixfe = formulaReader.ReadInt16();
	        
		switch ((Xlf)ixfe)
		{
		    case Xlf.Abs:
				// Each fixed-count entry passes that function's own argument count. For example,
				// ATAN2 passes 2, so two stack entries become its arguments, and BINOMDIST passes
				// 4.
				BuildInfixFn(stack, "ABS", 1);
				break;
			case Xlf.Acos:
				BuildInfixFn(stack, "ACOS", 1);
				break;
			case Xlf.Acosh:
				BuildInfixFn(stack, "ACOSH", 1);
				break;
			case Xlf.Asin:
				BuildInfixFn(stack, "ASIN", 1);
				break;
			case Xlf.Asinh:
				BuildInfixFn(stack, "ASINH", 1);
				break;
			case Xlf.Atan:
				BuildInfixFn(stack, "ATAN", 1);
				break;
			case Xlf.Atan2:
				BuildInfixFn(stack, "ATAN2", 2);
				break;
			case Xlf.Atanh:
				BuildInfixFn(stack, "ATANH", 1);
				break;
			case Xlf.Binomdist:
				BuildInfixFn(stack, "BINOMDIST", 4);
				break;
			case Xlf.Ceiling:
				BuildInfixFn(stack, "CEILING", 2);
				break;
			case Xlf.Char:
				BuildInfixFn(stack, "CHAR", 1);
				break;
			case Xlf.Chidist:
				BuildInfixFn(stack, "CHIDIST", 2);
				break;
			case Xlf.Chiinv:
				BuildInfixFn(stack, "CHIINV", 2);
				break;
			case Xlf.Chitest:
				BuildInfixFn(stack, "CHITEST", 2);
				break;
			case Xlf.Clean:
				BuildInfixFn(stack, "CLEAN", 1);
				break;
			case Xlf.Code:
				BuildInfixFn(stack, "CODE", 1);
				break;
			case Xlf.Columns:
				BuildInfixFn(stack, "COLUMNS", 1);
				break;
			case Xlf.Combin:
				BuildInfixFn(stack, "COMBIN", 2);
				break;
			case Xlf.Confidence:
				BuildInfixFn(stack, "CONFIDENCE", 3);
				break;
			case Xlf.Correl:
				BuildInfixFn(stack, "CORREL", 2);
				break;
			case Xlf.Cos:
				BuildInfixFn(stack, "COS", 1);
				break;
			case Xlf.Cosh:
				BuildInfixFn(stack, "COSH", 1);
				break;
			case Xlf.Countblank:
				BuildInfixFn(stack, "COUNTBLANK", 1);
				break;
			case Xlf.Covar:
				BuildInfixFn(stack, "COVAR", 2);
				break;
			case Xlf.Critbinom:
				BuildInfixFn(stack, "CRITBINOM", 3);
				break;
			case Xlf.Date:
				BuildInfixFn(stack, "DATE", 3);
				break;
			case Xlf.Datevalue:
				BuildInfixFn(stack, "DATEVALUE", 1);
				break;
			case Xlf.Day:
				BuildInfixFn(stack, "DAY", 1);
				break;
			case Xlf.Degrees:
				BuildInfixFn(stack, "DEGREES", 1);
				break;
			case Xlf.ErrorType:
				BuildInfixFn(stack, "ERRORTYPE", 1);
				break;
			case Xlf.Even:
				BuildInfixFn(stack, "EVEN", 1);
				break;
			case Xlf.Exact:
				BuildInfixFn(stack, "EXACT", 2);
				break;
			case Xlf.Exp:
				BuildInfixFn(stack, "EXP", 1);
				break;
			case Xlf.Expondist:
				BuildInfixFn(stack, "EXPONDIST", 3);
				break;
			case Xlf.Fact:
				BuildInfixFn(stack, "FACT", 1);
				break;
			case Xlf.False:
				// Functions taking no arguments are pushed as finished text such as "FALSE()"
				// instead of going through BuildInfixFn, since there are no operands to combine.
				stack.Add("FALSE()");
				break;
			case Xlf.Fdist:
				BuildInfixFn(stack, "FDIST", 3);
				break;
			case Xlf.Find:
				// FIND is fixed at three arguments here, while ReadFuncVar builds it with whatever
				// count its token carries.
				BuildInfixFn(stack, "FIND", 3);
				break;
			case Xlf.Finv:
				BuildInfixFn(stack, "FINV", 3);
				break;
			case Xlf.Fisher:
				BuildInfixFn(stack, "FISHER", 1);
				break;
			case Xlf.Fisherinv:
				BuildInfixFn(stack, "FISHERINV", 1);
				break;
			case Xlf.Floor:
				BuildInfixFn(stack, "FLOOR", 2);
				break;
			case Xlf.Forecast:
				BuildInfixFn(stack, "FORECAST", 3);
				break;
			case Xlf.Ftest:
				BuildInfixFn(stack, "FTEST", 2);
				break;
			case Xlf.Gammadist:
				BuildInfixFn(stack, "GAMMADIST", 4);
				break;
			case Xlf.Gammainv:
				BuildInfixFn(stack, "GAMMAINV", 3);
				break;
			case Xlf.Gammaln:
				BuildInfixFn(stack, "GAMMALN", 1);
				break;
			case Xlf.Hour:
				BuildInfixFn(stack, "HOUR", 1);
				break;
			case Xlf.Hypgeomdist:
				BuildInfixFn(stack, "HYPGEOMDIST", 4);
				break;
			case Xlf.Int:
				BuildInfixFn(stack, "INT", 1);
				break;
			case Xlf.Intercept:
				BuildInfixFn(stack, "INTERCEPT", 2);
				break;
			case Xlf.Isblank:
				BuildInfixFn(stack, "ISBLANK", 1);
				break;
			case Xlf.Iserr:
				BuildInfixFn(stack, "ISERR", 1);
				break;
			case Xlf.Iserror:
				BuildInfixFn(stack, "ISERROR", 1);
				break;
			case Xlf.Islogical:
				BuildInfixFn(stack, "ISLOGICAL", 1);
				break;
			case Xlf.Isna:
				BuildInfixFn(stack, "ISNA", 1);
				break;
			case Xlf.Isnontext:
				BuildInfixFn(stack, "ISNONTEXT", 1);
				break;
			case Xlf.Isnumber:
				BuildInfixFn(stack, "ISNUMBER", 1);
				break;
			case Xlf.Isref:
				BuildInfixFn(stack, "ISREF", 1);
				break;
			case Xlf.Istext:
				BuildInfixFn(stack, "ISTEXT", 1);
				break;
			case Xlf.Large:
				BuildInfixFn(stack, "LARGE", 2);
				break;
			case Xlf.Len:
				BuildInfixFn(stack, "LEN", 1);
				break;
			case Xlf.Ln:
				BuildInfixFn(stack, "LN", 1);
				break;
			case Xlf.Log10:
				BuildInfixFn(stack, "LOG10", 1);
				break;
			case Xlf.Loginv:
				BuildInfixFn(stack, "LOGINV", 3);
				break;
			case Xlf.Lognormdist:
				BuildInfixFn(stack, "LOGNORMDIST", 3);
				break;
			case Xlf.Lower:
				BuildInfixFn(stack, "LOWER", 1);
				break;
			case Xlf.Mid:
				BuildInfixFn(stack, "MID", 3);
				break;
			case Xlf.Minute:
				BuildInfixFn(stack, "MINUTE", 1);
				break;
			case Xlf.Mirr:
				BuildInfixFn(stack, "MIRR", 3);
				break;
			case Xlf.Mod:
				BuildInfixFn(stack, "MOD", 2);
				break;
			case Xlf.Month:
				BuildInfixFn(stack, "MONTH", 1);
				break;
			case Xlf.N:
				BuildInfixFn(stack, "N", 1);
				break;
			case Xlf.Negbinomdist:
				BuildInfixFn(stack, "NEGBINOMDIST", 3);
				break;
			case Xlf.Normdist:
				BuildInfixFn(stack, "NORMDIST", 4);
				break;
			case Xlf.Norminv:
				BuildInfixFn(stack, "NORMINV", 3);
				break;
			case Xlf.Normsdist:
				BuildInfixFn(stack, "NORMSDIST", 1);
				break;
			case Xlf.Normsinv:
				BuildInfixFn(stack, "NORMSINV", 1);
				break;
			case Xlf.Na:
				// NA is pushed as literal text here, while the same id is reported as unsupported
				// in ReadFuncVar.
				stack.Add("NA()");
				break;
			case Xlf.Not:
				BuildInfixFn(stack, "NOT", 1);
				break;
			case Xlf.Now:
				stack.Add("NOW()");
				break;
			case Xlf.Odd:
				BuildInfixFn(stack, "ODD", 1);
				break;
			case Xlf.Pearson:
				BuildInfixFn(stack, "PEARSON", 2);
				break;
			case Xlf.Percentile:
				BuildInfixFn(stack, "PERCENTILE", 2);
				break;
			case Xlf.Permut:
				BuildInfixFn(stack, "PERMUT", 2);
				break;
			case Xlf.Pi:
				stack.Add("PI()");
				break;
			case Xlf.Poisson:
				BuildInfixFn(stack, "POISSON", 3);
				break;
			case Xlf.Power:
				BuildInfixFn(stack, "POWER", 2);
				break;
			case Xlf.Proper:
				BuildInfixFn(stack, "PROPER", 1);
				break;
			case Xlf.Quartile:
				BuildInfixFn(stack, "QUARTILE", 2);
				break;
			case Xlf.Radians:
				BuildInfixFn(stack, "RADIANS", 1);
				break;
			case Xlf.Rand:
				stack.Add("RAND()");
				break;
			case Xlf.Replace:
				BuildInfixFn(stack, "REPLACE", 4);
				break;
			case Xlf.Rept:
				BuildInfixFn(stack, "REPT", 2);
				break;
			case Xlf.Round:
				BuildInfixFn(stack, "ROUND", 2);
				break;
			case Xlf.Rounddown:
				BuildInfixFn(stack, "ROUNDDOWN", 2);
				break;
			case Xlf.Roundup:
				BuildInfixFn(stack, "ROUNDUP", 2);
				break;
			case Xlf.Rows:
				BuildInfixFn(stack, "ROWS", 1);
				break;
			case Xlf.Rsq:
				BuildInfixFn(stack, "RSQ", 2);
				break;
			case Xlf.Second:
				BuildInfixFn(stack, "SECOND", 1);
				break;
			case Xlf.Sign:
				BuildInfixFn(stack, "SIGN", 1);
				break;
			case Xlf.Sin:
				BuildInfixFn(stack, "SIN", 1);
				break;
			case Xlf.Sinh:
				BuildInfixFn(stack, "SINH", 1);
				break;
			case Xlf.Slope:
				BuildInfixFn(stack, "SLOPE", 2);
				break;
			case Xlf.Sln:
				BuildInfixFn(stack, "SLN", 3);
				break;
			case Xlf.Small:
				BuildInfixFn(stack, "SMALL", 2);
				break;
			case Xlf.Sqrt:
				BuildInfixFn(stack, "SQRT", 1);
				break;
			case Xlf.Standardize:
				BuildInfixFn(stack, "STANDARDIZE", 3);
				break;
			case Xlf.Steyx:
				BuildInfixFn(stack, "STEYX", 2);
				break;
			case Xlf.Sumx2my2:
				BuildInfixFn(stack, "SUMX2MY2", 2);
				break;
			case Xlf.Sumx2py2:
				BuildInfixFn(stack, "SUMX2PY2", 2);
				break;
			case Xlf.Sumxmy2:
				BuildInfixFn(stack, "SUMXMY2", 2);
				break;
			case Xlf.Syd:
				BuildInfixFn(stack, "SYD", 4);
				break;
			case Xlf.Tan:
				BuildInfixFn(stack, "TAN", 1);
				break;
			case Xlf.Tanh:
				BuildInfixFn(stack, "TANH", 1);
				break;
			case Xlf.Tdist:
				BuildInfixFn(stack, "TDIST", 3);
				break;
			case Xlf.Time:
				BuildInfixFn(stack, "TIME", 3);
				break;
			case Xlf.Timevalue:
				BuildInfixFn(stack, "TIMEVALUE", 1);
				break;
			case Xlf.Tinv:
				BuildInfixFn(stack, "TINV", 2);
				break;
			case Xlf.Today:
				stack.Add("TODAY()");
				break;
			case Xlf.Trim:
				BuildInfixFn(stack, "TRIM", 1);
				break;
			case Xlf.Trimmean:
				BuildInfixFn(stack, "TRIMMEAN", 2);
				break;
			case Xlf.True:
				stack.Add("TRUE()");
				break;
			case Xlf.Ttest:
				BuildInfixFn(stack, "TTEST", 4);
				break;
			case Xlf.Type:
				BuildInfixFn(stack, "TYPE", 1);
				break;
			case Xlf.Upper:
				BuildInfixFn(stack, "UPPER", 1);
				break;
			case Xlf.Value:
				BuildInfixFn(stack, "VALUE", 1);
				break;
			case Xlf.Weibull:
				BuildInfixFn(stack, "WEIBULL", 4);
				break;
			case Xlf.Year:
				BuildInfixFn(stack, "YEAR", 1);
				break;
			case Xlf.Countif:
				BuildInfixFn(stack, "COUNTIF", 2);
				break;
			case Xlf.T:
				BuildInfixFn(stack, "T", 1);
				break;
			// Echo adds nothing to the stack and raises no warning.
			case Xlf.Echo:
				break;
			default:
				// The stack's current size is passed as the count here, whereas ReadFuncVar passes
				// the count decoded from its token.
				BuildUnsupportedFunction(stack, (Xlf)ixfe, stack.Count);
				// The message carries the id as invariant-culture digits. A formula belonging to a
				// defined name is reported against name, and a cell formula against sheet, row and
				// column.
				if (name != null)
				{
					error = ExcelFormulaWarning(ExcelWarningCode.InvalidData,
						"FuncV:Unsupported function found: " + ixfe.ToString(CultureInfo.InvariantCulture), name);
				}
				else 
				{
					error = ExcelFormulaWarning(ExcelWarningCode.InvalidData,
						"FuncV:Unsupported function found: " + ixfe.ToString(CultureInfo.InvariantCulture), sheet, row, column);
				}
				break;
		}

		return true;
	}

	    /// <summary>
	    /// Reads a count byte and a 16-bit function id, then appends either a built-in call with
	    /// that count or a call to an external or custom function. Returns false only when the
	    /// named function cannot be resolved, and no stack change is made on those paths.
	    /// Unsupported built-ins still return true, with a warning in error.
	    /// </summary>
	    internal bool ReadFuncVar(ArrayList stack, ArrayList externNames, ArrayList customNames, ref CalcError error)
	    {
	        // The count byte precedes the id in the token, so these two reads must stay in this
	        // order.
	        byte cparams = formulaReader.ReadByte();
	        
		short iftab = formulaReader.ReadInt16();

		// Only the low 7 bits of the count byte and the low 15 bits of the id are used. A byte of
		// 0x83 gives cp = 3, and an id of 0x8004 gives it = 4.
		int cp = cparams & 0x7F;
		int it = iftab & 0x7FFF;
		// An id of 0x00FF names no built-in. For that id, the function name is taken from the
		// external or custom name lists below.
		if (it != 0x00FF)
		{
			// Every built-in here uses cp as its argument count, so the number of arguments is
			// whatever the token carried rather than a fixed value.
			switch ((Xlf)it)
			{
				case Xlf.Count:
					BuildInfixFn(stack, "COUNT", cp);
					break;
				// The If entry leaves the stack as it is and sets no warning.
				case Xlf.If:
					break;
				case Xlf.Sum:
					BuildInfixFn(stack, "SUM", cp);
					break;
				case Xlf.Average:
					BuildInfixFn(stack, "AVERAGE", cp);
					break;
				case Xlf.Min:
					BuildInfixFn(stack, "MIN", cp);
					break;
				case Xlf.Max:
					BuildInfixFn(stack, "MAX", cp);
					break;
				case Xlf.Npv:
					BuildInfixFn(stack, "NPV", cp);
					break;
				case Xlf.Stdev:
					BuildInfixFn(stack, "STDEV", cp);
					break;
				case Xlf.Dollar:
					BuildInfixFn(stack, "DOLLAR", cp);
					break;
				case Xlf.Fixed:
					BuildInfixFn(stack, "FIXED", cp);
					break;
				case Xlf.Lookup:
					BuildInfixFn(stack, "LOOKUP", cp);
					break;
				case Xlf.Index:
					BuildInfixFn(stack, "INDEX", cp);
					break;
				case Xlf.And:
					BuildInfixFn(stack, "AND", cp);
					break;
				case Xlf.Or:
					BuildInfixFn(stack, "OR", cp);
					break;
				case Xlf.Var:
					BuildInfixFn(stack, "VAR", cp);
					break;
				case Xlf.Pv:
					BuildInfixFn(stack, "PV", cp);
					break;
				case Xlf.Fv:
					BuildInfixFn(stack, "FV", cp);
					break;
				case Xlf.Nper:
					BuildInfixFn(stack, "NPER", cp);
					break;
				case Xlf.Pmt:
					BuildInfixFn(stack, "PMT", cp);
					break;
				case Xlf.Rate:
					BuildInfixFn(stack, "RATE", cp);
					break;
				case Xlf.Irr:
					BuildInfixFn(stack, "IRR", cp);
					break;
				case Xlf.Weekday:
					BuildInfixFn(stack, "WEEKDAY", cp);
					break;
				case Xlf.Choose:
					BuildInfixFn(stack, "CHOOSE", cp);
					break;
				case Xlf.Hlookup:
					BuildInfixFn(stack, "HLOOKUP", cp);
					break;
				case Xlf.Vlookup:
					BuildInfixFn(stack, "VLOOKUP", cp);
					break;
				case Xlf.Log:
					BuildInfixFn(stack, "LOG", cp);
					break;
				case Xlf.Left:
					BuildInfixFn(stack, "LEFT", cp);
					break;
				case Xlf.Right:
					BuildInfixFn(stack, "RIGHT", cp);
					break;
				case Xlf.Substitute:
					BuildInfixFn(stack, "SUBSTITUTE", cp);
					break;
				case Xlf.Find:
					BuildInfixFn(stack, "FIND", cp);
					break;
				case Xlf.Days360:
					BuildInfixFn(stack, "DAYS360", cp);
					break;
				case Xlf.Vdb:
					BuildInfixFn(stack, "VDB", cp);
					break;
				case Xlf.Address:
					BuildInfixFn(stack, "ADDRESS", cp);
					break;
				case Xlf.Ddb:
					BuildInfixFn(stack, "DDB", cp);
					break;
				case Xlf.Counta:
					BuildInfixFn(stack, "COUNTA", cp);
					break;
				case Xlf.Product:
					BuildInfixFn(stack, "PRODUCT", cp);
					break;
				case Xlf.Stdevp:
					BuildInfixFn(stack, "STDEVP", cp);
					break;
				case Xlf.Varp:
					BuildInfixFn(stack, "VARP", cp);
					break;
				case Xlf.Trunc:
					BuildInfixFn(stack, "TRUNC", cp);
					break;
				case Xlf.Ipmt:
					BuildInfixFn(stack, "IPMT", cp);
					break;
				case Xlf.Ppmt:
					BuildInfixFn(stack, "PPMT", cp);
					break;
				case Xlf.Rank:
					BuildInfixFn(stack, "RANK", cp);
					break;
				case Xlf.Db:
					BuildInfixFn(stack, "DB", cp);
					break;
				case Xlf.Median:
					BuildInfixFn(stack, "MEDIAN", cp);
					break;
				case Xlf.Sumproduct:
					BuildInfixFn(stack, "SUMPRODUCT", cp);
					break;
				case Xlf.Avedev:
					BuildInfixFn(stack, "AVEDEV", cp);
					break;
				case Xlf.Betadist:
					BuildInfixFn(stack, "BETADIST", cp);
					break;
				case Xlf.Betainv:
					BuildInfixFn(stack, "BETAINV", cp);
					break;
				case Xlf.Concatenate:
					BuildInfixFn(stack, "CONCATENATE", cp);
					break;
				case Xlf.Devsq:
					BuildInfixFn(stack, "DEVSQ", cp);
					break;
				case Xlf.Geomean:
					BuildInfixFn(stack, "GEOMEAN", cp);
					break;
				case Xlf.Harmean:
					BuildInfixFn(stack, "HARMEAN", cp);
					break;
				case Xlf.Kurt:
					BuildInfixFn(stack, "KURT", cp);
					break;
				case Xlf.Mode:
					BuildInfixFn(stack, "MODE", cp);
					break;
				case Xlf.Percentrank:
					BuildInfixFn(stack, "PERCENTRANK", cp);
					break;
				case Xlf.Prob:
					BuildInfixFn(stack, "PROB", cp);
					break;
				case Xlf.Skew:
					BuildInfixFn(stack, "SKEW", cp);
					break;
				case Xlf.Sumsq:
					BuildInfixFn(stack, "SUMSQ", cp);
					break;
				case Xlf.Ztest:
					BuildInfixFn(stack, "ZTEST", cp);
					break;
				case Xlf.AverageA:
					BuildInfixFn(stack, "AVERAGEA", cp);
					break;
				case Xlf.MaxA:
					BuildInfixFn(stack, "MAXA", cp);
					break;
				case Xlf.MinA:
					BuildInfixFn(stack, "MINA", cp);
					break;
				case Xlf.StDevA:
					BuildInfixFn(stack, "STDEVA", cp);
					break;
				case Xlf.StDevPA:
					BuildInfixFn(stack, "STDEVPA", cp);
					break;
				case Xlf.Subtotal:
					BuildInfixFn(stack, "SUBTOTAL", cp);
					break;
				case Xlf.Sumif:
					BuildInfixFn(stack, "SUMIF", cp);
					break;
				case Xlf.VarA:
					BuildInfixFn(stack, "VARA", cp);
					break;
				case Xlf.VarPA:
					BuildInfixFn(stack, "VARPA", cp);
					break;
				// These ids are listed explicitly but share the default branch. Through this path
				// they are reported as unsupported, even though several, such as Isna, Mirr and
				// Large, have fixed-count entries in ReadFuncV.
				case Xlf.Isna:
				case Xlf.Iserror:
				case Xlf.Row:
				case Xlf.Column:
				case Xlf.Na:
				case Xlf.Mirr:
				case Xlf.Gammaln:
				case Xlf.Large:
				case Xlf.Small:
				case Xlf.Quartile:
				case Xlf.Percentile:
				case Xlf.Trimmean:
				case Xlf.Tinv:
				case Xlf.MovieCommand:
				case Xlf.GetMovie:
				default:
					// Unlike ReadFuncV, the decoded cp is passed as the count here.
					BuildUnsupportedFunction(stack, (Xlf)it, cp);
					// The message prefix "FuncVarV:" separates these warnings from those raised by
					// ReadFuncV.
					if (name != null)
					{
						error = ExcelFormulaWarning(ExcelWarningCode.InvalidData, 
							"FuncVarV:Unsupported function found: " + it.ToString(CultureInfo.InvariantCulture), name);
					}
					else 
					{
						error = ExcelFormulaWarning(ExcelWarningCode.InvalidData, 
							"FuncVarV:Unsupported function found: " + it.ToString(CultureInfo.InvariantCulture), sheet, row, column);
					}
					break;
			}
		}
		else if (externSheetIndex != -1 && externNameIndex != -1)
		{
			// Three checks guard the lookup. The outer list must have an entry at
			// externSheetIndex, that entry must be non-null, and its inner list must reach
			// externNameIndex. Failing any one reports NotFormula and returns false.
			if (externNames.Count > externSheetIndex && externNames[externSheetIndex] != null && ((ArrayList)externNames[externSheetIndex]).Count > externNameIndex)
			{
				// The inner list's item is cast to string and used as the function name. cp - 1 is
				// passed as the count, so one of the cp entries is not treated as an argument.
				BuildInfixFn(stack, (string)((ArrayList)externNames[externSheetIndex])[externNameIndex], cp - 1);

				if (stack.Count >= 2)
				{
					// Drops the entry just below the newest one, which is the entry the cp - 1
					// count left out. With fewer than two entries, nothing is removed.
					stack.RemoveAt(stack.Count - 2);
				}
			}
			else
			{
				// A failed external lookup is a NotFormula warning rather than InvalidData, and
				// unlike unsupported built-ins it makes the method return false.
				if (name != null)
				{
					error = ExcelFormulaWarning(ExcelWarningCode.NotFormula,
						"Custom or External function not found", name);
				}
				else 
				{
					error = ExcelFormulaWarning(ExcelWarningCode.NotFormula,
						"Custom or External function not found", sheet, row, column);
				}
				return false;
			}
		}
		else if (customNameIndex != -1)
		{
			// customNameIndex counts from 1: a value of 3 needs at least three entries and reads
			// customNames[2]. A null customNames list takes the failure branch.
			if (customNames != null && customNames.Count >= customNameIndex)
			{
				// Each entry is an object array whose first element is cast to string and used as
				// the function name.
				object[] namedFuncInfo = (object[])customNames[customNameIndex - 1];
				// As on the external path, cp - 1 entries are passed as arguments.
				BuildInfixFn(stack, (string)namedFuncInfo[0], cp - 1);

				// Drops the entry below the built call that the cp - 1 count left out, as the
				// external path does.
				if (stack.Count >= 2)
				{
					stack.RemoveAt(stack.Count - 2);
				}
			}
			else
			{
				if (name != null)
				{
					error = ExcelFormulaWarning(ExcelWarningCode.NotFormula,
						"Custom or External function not found", name);
				}
				else 
				{
					error = ExcelFormulaWarning(ExcelWarningCode.NotFormula,
						"Custom or External function not found", sheet, row, column);
				}
				// Returning false here tells the caller the formula could not be rebuilt, after
				// error has been set.
				return false;
			}
		}
		else 
		{
			// Reached when the id is 0x00FF but neither an external name index pair nor a custom
			// name index has been set.
			if (name != null)
			{
				error = ExcelFormulaWarning(ExcelWarningCode.NotFormula,
					"Custom or External function not found", name);
			}
			else 
			{
				error = ExcelFormulaWarning(ExcelWarningCode.NotFormula,
					"Custom or External function not found", sheet, row, column);
			}
			// No stack change has been made on this path, so the stack is as the caller left it.
			return false;
		}
		// Built-in ids, supported or not, and resolved external or custom functions all end here
		// with true.
		return true;
        }
		#endregion
	}
}
