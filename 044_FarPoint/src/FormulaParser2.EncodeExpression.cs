/*
 * Converts one parsed calculation-engine expression node into a byte array of formula tokens. The
 * node's runtime type picks the branch: constants and arrays, references, external references,
 * function calls, unary and binary operators, names, external names and parentheses. Each branch
 * appends one or more byte[] pieces to a local list, and these are joined in order into the
 * result. Operator branches emit only the operator's own token, and most function branches emit
 * only the function token, so operands are never visited here. IF, CHOOSE and the name-based
 * function paths read the already encoded argument pieces in argumentTokens, and the name-based
 * paths splice them in and then clear the list. The method shares state with the rest of the class
 * through externalSheets, shortValues (kept one entry per sheet entry) and addInNames, and returns
 * null for any node it cannot encode.
 */
using System.Collections;
using System.IO;

internal partial class FormulaParser2
{
	/// <summary>
	/// Returns the encoded bytes for a single node, or null when the node type is unhandled, a name
	/// cannot be resolved because its lists are missing, or a function has no known encoding.
	/// argumentTokens must hold byte[] items only, because the name-based paths cast each item.
	/// addInNames is filled lazily with two ArrayLists the first time an add-in function is seen.
	/// argKind and referenceMode are passed through to the helpers that write references, arrays
	/// and some function tokens. usesIsRef is only ever set to true here, never cleared, so the
	/// caller must reset it if it wants a fresh answer.
	/// </summary>
	internal byte[] EncodeExpression(object expression, ArrayList argumentTokens, ArrayList addInNames, ArrayList externalSources, ArgKind argKind, ref bool usesIsRef, ReferenceMode referenceMode, bool isArrayFormula)
	{
		// Collects the byte[] pieces in the order they are emitted. Their order is the order of
		// the final bytes, because the loop at the end copies them back to back.
		ArrayList arrayList = new ArrayList();
		// Stays null until the concatenation at the end. Every early return goes out before that
		// point, so a failed encoding returns null rather than a partial array.
		byte[] result = null;
		// num accumulates the total byte length of all pieces, and num2 is the running write
		// offset used while copying them into result.
		int num = 0;
		int num2 = 0;
		// Array and missing-argument nodes are tested inside this branch, so they are handled here
		// only when they are also ConstantExpression instances. Any other node type never reaches
		// these checks.
		if (expression is FarPoint.CalcEngine.ConstantExpression)
		{
			if (expression is FarPoint.CalcEngine.ArrayExpression)
			{
				FarPoint.CalcEngine.ArrayExpression arrayExpression = (FarPoint.CalcEngine.ArrayExpression)expression;
				// Only the row and column counts are passed, not the element values. A 2 by 3
				// array constant therefore calls WriteArray with 2 and 3. isArrayFormula is
				// forwarded so WriteArray can vary its output for array formulas.
				WriteArray(arrayList, arrayExpression.ArrayValue.RowCount, arrayExpression.ArrayValue.ColumnCount, argKind, isArrayFormula);
			}
			else if (expression is FarPoint.CalcEngine.MissingArgumentExpression)
			{
				FarPoint.CalcEngine.MissingArgumentExpression missingArgumentExpression = (FarPoint.CalcEngine.MissingArgumentExpression)expression;
				// A missing argument, for example the empty slot in a call like f(1,,3), goes
				// through the same constant writer as any other constant.
				AppendConstantBytes(arrayList, missingArgumentExpression);
			}
			else
			{
				FarPoint.CalcEngine.ConstantExpression constantExpression = (FarPoint.CalcEngine.ConstantExpression)expression;
				// Only one combination gets special treatment: Range reference mode together with
				// an error constant whose value is the Reference error. In any other reference
				// mode, or for any other error value, the constant goes through
				// AppendConstantBytes like every other constant.
				if (referenceMode == ReferenceMode.Range && constantExpression is FarPoint.CalcEngine.ErrorExpression && ((FarPoint.CalcEngine.ErrorExpression)constantExpression).ErrorValue == FarPoint.CalcEngine.CalcError.Reference)
				{
					// A fixed five-byte piece whose first byte is 74 and whose other four bytes
					// are zero. It is added as-is, with no helper involved.
					byte[] array = new byte[5]
					{
						74,
						0,
						0,
						0,
						0
					};
					arrayList.Add(array);
				}
				else
				{
					// Numbers, strings, booleans and every error other than the case above are
					// encoded by AppendConstantBytes.
					AppendConstantBytes(arrayList, constantExpression);
				}
			}
		}
		else if (expression is FarPoint.CalcEngine.ReferenceExpression)
		{
			FarPoint.CalcEngine.ReferenceExpression referenceExpression = (FarPoint.CalcEngine.ReferenceExpression)expression;
			// externalSources is passed along so WriteReference can place a reference that points
			// into another source. argKind and referenceMode reach it unchanged.
			WriteReference(arrayList, referenceExpression, externalSources, argKind, referenceMode);
		}
		else if (expression is FarPoint.CalcEngine.ExternalReferenceExpression)
		{
			FarPoint.CalcEngine.ExternalReferenceExpression externalReferenceExpression = (FarPoint.CalcEngine.ExternalReferenceExpression)expression;
			// Uses the same external source list as ordinary references, so both kinds of
			// reference index the same shared list of sources.
			AddExternalReferenceToken(arrayList, externalReferenceExpression, externalSources, argKind, referenceMode);
		}
		else if (expression is FarPoint.CalcEngine.FunctionExpression)
		{
			object obj = expression;
			// Each built-in function info type below maps to one Xlf id. The tests run from top to
			// bottom and `is` also matches subclasses, so a type that derives from one tested
			// earlier is caught by the earlier branch. A new entry must therefore go above any
			// base type it derives from.
			FarPoint.CalcEngine.FunctionExpression functionExpression2 = (FarPoint.CalcEngine.FunctionExpression)obj;
			if (functionExpression2.Function is FarPoint.CalcEngine.AbsFunctionInfo)
			{
				// Most built-ins use AppendFunctionWithDefault with the expression's own ArgCount,
				// not with the number of items in argumentTokens, and they leave argumentTokens
				// untouched.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Abs, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AcosFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Acos, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AcoshFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Acosh, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AndFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.And, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AsinFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Asin, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AsinhFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Asinh, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AtanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Atan, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.Atan2FunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Atan2, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AtanhFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Atanh, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AveDevFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Avedev, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AverageFunctionInfo)
			{
				// AVERAGE and AVERAGEA have separate info types, and AverageA is matched much
				// further down, so the two map to different ids.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Average, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.BetaDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Betadist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.BetaInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Betainv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.BinomDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Binomdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CeilingFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ceiling, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CharFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Char, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ChiDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Chidist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ChiInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Chiinv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ChiTestFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Chitest, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ChooseFunctionInfo)
			{
				// CHOOSE does not take ArgCount. AddChooseTokens builds its output from the pieces
				// in argumentTokens, and unlike IF it does not receive argKind.
				AddChooseTokens(argumentTokens, arrayList);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CleanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Clean, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CodeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Code, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CombinFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Combin, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ColumnsFunctionInfo)
			{
				// COLUMNS here and COLUMN further down are separate info types with separate ids.
				// This branch does not handle the single-column form.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Columns, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ConcatenateFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Concatenate, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ConfidenceFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Confidence, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CorrelFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Correl, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CosFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Cos, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CoshFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Cosh, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CountBlankFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Countblank, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CovarFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Covar, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CritBinomFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Critbinom, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DateFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Date, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DateValueFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Datevalue, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DayFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Day, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.Days360FunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Days360, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DbFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Db, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DdbFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ddb, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DegreesFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Degrees, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DevSqFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Devsq, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DollarFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dollar, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ErrorTypeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.ErrorType, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.EvenFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Even, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ExactFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Exact, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ExpFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Exp, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ExponDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Expondist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FactFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Fact, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FalseFunctionInfo)
			{
				// FALSE and TRUE are encoded as function calls here, with whatever ArgCount the
				// expression carries, and not as boolean constants.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.False, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Fdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FindFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Find, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Finv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FisherFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Fisher, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FisherInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Fisherinv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FixedFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Fixed, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FloorFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Floor, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ForecastFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Forecast, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FTestFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ftest, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Fv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.GammaDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Gammadist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.GammaInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Gammainv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.GammaLnFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Gammaln, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.GeoMeanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Geomean, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.HarMeanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Harmean, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.HourFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Hour, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.HypGeomDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Hypgeomdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IfFunctionInfo)
			{
				// IF is the only branch in this chain that passes both argumentTokens and argKind
				// to its helper.
				AddIfTokens(argumentTokens, arrayList, argKind);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IndexFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Index, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IntFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Int, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.InterceptFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Intercept, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IpmtFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ipmt, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IrrFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Irr, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsBlankFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Isblank, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsErrFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Iserr, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsErrorFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Iserror, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsLogicalFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Islogical, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsNAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Isna, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsNonTextFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Isnontext, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsNumberFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Isnumber, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsRefFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Isref, functionExpression2.ArgCount);
				// The flag is set after the token is appended and only on this path. It reaches
				// the caller through the ref parameter, so a formula containing ISREF anywhere
				// marks the whole encoding.
				usesIsRef = true;
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IsTextFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Istext, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.KurtFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Kurt, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LargeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Large, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LeftFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Left, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LenFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Len, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LnFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ln, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LogFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Log, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.Log10FunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Log10, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LogInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Loginv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LogNormDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Lognormdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LowerFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Lower, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MaxFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Max, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MedianFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Median, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MidFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Mid, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MinFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Min, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MinuteFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Minute, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MIrrFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Mirr, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ModFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Mod, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ModeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Mode, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MonthFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Month, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.N, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NAFunctionInfo)
			{
				// Functions that take no arguments, such as NA, NOW, PI and RAND, still pass
				// ArgCount. The helper receives whatever count the expression holds.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Na, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NegBinomDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Negbinomdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NormDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Normdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NormInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Norminv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NormSDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Normsdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NormSInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Normsinv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NotFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Not, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NowFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Now, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NPerFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Nper, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.NpvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Npv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.OddFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Odd, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.OrFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Or, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PearsonFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Pearson, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PercentileFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Percentile, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PercentRankFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Percentrank, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PermutFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Permut, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PiFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Pi, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PmtFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Pmt, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PoissonFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Poisson, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PowerFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Power, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PpmtFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ppmt, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ProbFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Prob, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ProductFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Product, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ProperFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Proper, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.PvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Pv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.QuartileFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Quartile, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RadiansFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Radians, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RandFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rand, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RankFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rank, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RateFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rate, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ReplaceFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Replace, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ReptFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rept, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RightFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Right, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RoundFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Round, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RoundDownFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rounddown, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RoundUpFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Roundup, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RowsFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rows, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RSqFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Rsq, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SecondFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Second, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SignFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sign, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SinFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sin, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SinhFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sinh, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SkewFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Skew, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SlnFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sln, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SlopeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Slope, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SmallFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Small, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SqrtFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sqrt, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.StandardizeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Standardize, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.StDevFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Stdev, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.StDevPFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Stdevp, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.StEyxFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Steyx, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SubstituteFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Substitute, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumFunctionInfo)
			{
				// SUM is the only built-in here that hands the whole expression to a helper,
				// AddArgCountToken, instead of passing an Xlf id and a count.
				AddArgCountToken(functionExpression2, arrayList);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumProductFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sumproduct, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumSqFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sumsq, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumX2MY2FunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sumx2my2, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumX2PY2FunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sumx2py2, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumXMY2FunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sumxmy2, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SydFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Syd, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Tan, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TanhFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Tanh, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TDistFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Tdist, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TimeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Time, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TimeValueFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Timevalue, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TInvFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Tinv, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TodayFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Today, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TrimFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Trim, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TrimMeanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Trimmean, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TrueFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.True, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TypeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Type, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TruncFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Trunc, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TTestFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ttest, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.UpperFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Upper, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.VarFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Var, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.VarPFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Varp, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.VdbFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Vdb, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.WeekdayFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Weekday, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.WeibullFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Weibull, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.YearFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Year, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ZTestFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ztest, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AddressFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Address, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.AverageAFunctionInfo)
			{
				// AVERAGEA, COUNT, COUNTA and the rest of this later group follow the same pattern
				// as the earlier group, each mapped to its own Xlf id.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.AverageA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CountFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Count, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CountAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Counta, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.CountIfFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Countif, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DateDifFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Datedif, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.FrequencyFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Frequency, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.GrowthFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Growth, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.HLookupFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Hlookup, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.IspmtFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Ispmt, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LinEstFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Linest, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LogEstFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Logest, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.LookupFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Lookup, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MaxAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.MaxA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MDetermFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Mdeterm, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MinAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.MinA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MInverseFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Minverse, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MMultFunctionInfo)
			{
				// MMULT always passes ArgKind.Array to AddFunctionToken, whatever argKind the
				// caller supplied.
				AddFunctionToken(arrayList, FarPoint.Win.Spread.Xlf.Mmult, functionExpression2.ArgCount, ArgKind.Array);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RomanFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Roman, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.StDevAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.StDevA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.StDevPAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.StDevPA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SubtotalFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Subtotal, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SumIfFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Sumif, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.T, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TransposeFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Transpose, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TrendFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Trend, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.VarAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.VarA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.VarPAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.VarPA, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.VLookupFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Vlookup, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DAverageFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Daverage, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DCountAFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dcounta, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DCountFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dcount, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DGetFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dget, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DMaxFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dmax, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DMinFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dmin, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DProductFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dproduct, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DStDevFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dstdev, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DStDevPFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dstdevp, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DSumFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dsum, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DVarFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dvar, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.DVarPFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Dvarp, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.OffsetFunctionInfo)
			{
				// OFFSET passes the caller's argKind to AddFunctionToken, so its token can differ
				// with the context it appears in.
				AddFunctionToken(arrayList, FarPoint.Win.Spread.Xlf.Offset, functionExpression2.ArgCount, argKind);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ValueFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Value, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.RowFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Row, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.ColumnFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Column, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.MatchFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Match, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.SearchFunctionInfo)
			{
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Search, functionExpression2.ArgCount);
			}
			else if (functionExpression2.Function is FarPoint.CalcEngine.TextFunctionInfo)
			{
				// This is the last type-based built-in. Anything below is matched by name or falls
				// into the generic function path.
				AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.Text, functionExpression2.ArgCount);
			}
			else if (functionExpression2.FunctionName.Equals("Text"))
			{
				// Reached only when the function object is not a TextFunctionInfo but the name is
				// exactly "Text". String.Equals is case-sensitive, so "TEXT" or "text" skips this
				// branch. A fixed two-byte piece of 28 and 29 is written, argumentTokens is left
				// as it is, and no count is recorded.
				byte[] item = new byte[2] { 28, 29 };
				arrayList.Add(item);
			}
			else
			{
				// Handles calls with no built-in id. num3 picks which of the two addInNames lists
				// the token refers to, and num4 is the zero-based index of the name within the
				// chosen list. num5 is the list slot for ordinary add-in names and num6 is the
				// slot for EUROCONVERT, both -1 until decided.
				short num3 = 0;
				int num4 = -1;
				int num5 = -1;
				int num6 = -1;
				byte[] array2 = null;
				BinaryWriter binaryWriter = null;
				// The argument count here comes from argumentTokens, not from ArgCount. This count
				// decides the path and the count declared for the trailing custom-function entry.
				int count = argumentTokens.Count;
				// With no encoded arguments, the bare function name becomes an entry in
				// externalSheets. Each such call appends a new entry without looking for an
				// existing one.
				if (count == 0)
				{
					externalSheets.Add(functionExpression2.FunctionName);
					// shortValues must grow together with externalSheets. The -1 stored here is
					// the value the name lookup further down accepts for every base row.
					shortValues.Add(-1);
					// Nine bytes: one lead byte, two shorts, two single bytes and a final short,
					// that is 1 + 2 + 2 + 1 + 1 + 2.
					short num7 = 9;
					array2 = new byte[num7];
					// The MemoryStream wraps array2 directly, so every Write fills array2 itself
					// and no copy is needed afterwards.
					MemoryStream output = new MemoryStream(array2);
					binaryWriter = new BinaryWriter(output);
					binaryWriter.Write((byte)35);
					// Count is read after the Add, so it equals the new entry's zero-based index
					// plus one. With three existing entries, the name goes to index 3 and 4 is
					// written.
					binaryWriter.Write((short)externalSheets.Count);
					binaryWriter.Write((short)0);
					binaryWriter.Write((byte)66);
					binaryWriter.Write((byte)1);
					binaryWriter.Write((short)255);
				}
				else if (functionExpression2.Function is FarPoint.CalcEngine.AverageIfFunctionInfo || functionExpression2.Function is FarPoint.CalcEngine.AverageIfsFunctionInfo || functionExpression2.Function is FarPoint.CalcEngine.CountIfsFunctionInfo || functionExpression2.Function is FarPoint.CalcEngine.IfErrorFunctionInfo || functionExpression2.Function is FarPoint.CalcEngine.SumIfsFunctionInfo)
				{
					// These five functions are registered in externalSheets under a fixed prefixed
					// name. An existing entry is reused, so many calls to the same function share
					// one index, and a new entry is added with -1 in shortValues to keep the two
					// lists aligned.
					if (functionExpression2.Function is FarPoint.CalcEngine.AverageIfFunctionInfo)
					{
						num4 = externalSheets.IndexOf("$Excel_2007_Function_Name_xlfn.AVERAGEIF");
						if (num4 == -1)
						{
							// ArrayList.Add returns the index of the new item, so num4 is the
							// entry's zero-based position whether it was found or added.
							num4 = externalSheets.Add("$Excel_2007_Function_Name_xlfn.AVERAGEIF");
							shortValues.Add(-1);
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.AverageIfsFunctionInfo)
					{
						num4 = externalSheets.IndexOf("$Excel_2007_Function_Name_xlfn.AVERAGEIFS");
						if (num4 == -1)
						{
							num4 = externalSheets.Add("$Excel_2007_Function_Name_xlfn.AVERAGEIFS");
							shortValues.Add(-1);
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CountIfsFunctionInfo)
					{
						num4 = externalSheets.IndexOf("$Excel_2007_Function_Name_xlfn.COUNTIFS");
						if (num4 == -1)
						{
							num4 = externalSheets.Add("$Excel_2007_Function_Name_xlfn.COUNTIFS");
							shortValues.Add(-1);
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.IfErrorFunctionInfo)
					{
						num4 = externalSheets.IndexOf("$Excel_2007_Function_Name_xlfn.IFERROR");
						if (num4 == -1)
						{
							num4 = externalSheets.Add("$Excel_2007_Function_Name_xlfn.IFERROR");
							shortValues.Add(-1);
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.SumIfsFunctionInfo)
					{
						num4 = externalSheets.IndexOf("$Excel_2007_Function_Name_xlfn.SUMIFS");
						if (num4 == -1)
						{
							num4 = externalSheets.Add("$Excel_2007_Function_Name_xlfn.SUMIFS");
							shortValues.Add(-1);
						}
					}
					// Five header bytes, one lead byte and two shorts, plus the byte length of
					// every argument piece. Arguments of 3 and 9 bytes give 5 + 12 = 17.
					short num8 = 5;
					for (int i = 0; i < count; i++)
					{
						num8 += (short)((byte[])argumentTokens[i]).Length;
					}
					array2 = new byte[num8];
					MemoryStream output2 = new MemoryStream(array2);
					binaryWriter = new BinaryWriter(output2);
					binaryWriter.Write((byte)35);
					// The index is written one-based. An entry at position 0 is written as 1.
					binaryWriter.Write((short)(num4 + 1));
					binaryWriter.Write((short)0);
					// The arguments are copied into this same piece right after the header, in
					// list order. They therefore come before the custom-function entry appended
					// after this block.
					for (int j = 0; j < count; j++)
					{
						binaryWriter.Write((byte[])argumentTokens[j]);
					}
					// The argument pieces are consumed here. Clearing the caller's list keeps them
					// from being reused by the next node encoded with the same list.
					argumentTokens.Clear();
				}
				else
				{
					// addInNames always holds two lists once created. EUROCONVERT is kept in a
					// list of its own, and every other add-in name shares the other list. The
					// first time through, both lists are created and both slots stay -1.
					if (addInNames.Count == 0)
					{
						addInNames.Add(new ArrayList());
						addInNames.Add(new ArrayList());
					}
					else if (((ArrayList)addInNames[num3]).IndexOf("EUROCONVERT") != -1)
					{
						// List 0 already holds EUROCONVERT, so other add-in names go to list 1.
						// This happens when EUROCONVERT was the first add-in function encoded.
						num6 = 0;
						num5 = 1;
					}
					else
					{
						// List 0 holds other add-in names, or is still empty, so EUROCONVERT is
						// routed to list 1. For example, if ACCRINT is encoded first it lands in
						// list 0, and a later EUROCONVERT goes to list 1.
						num6 = 1;
						num5 = 0;
					}
					ArrayList arrayList2 = null;
					// Slot -1 means the lists were just created, so ordinary add-in names start in
					// list 0.
					if (num5 == -1)
					{
						num3 = 0;
						arrayList2 = (ArrayList)addInNames[0];
					}
					else
					{
						num3 = (short)num5;
						arrayList2 = (ArrayList)addInNames[num5];
					}
					// A call whose Function is null fails every `is` test above and lands here
					// when it has arguments. Its user-written name is stored as written, and
					// IndexOf compares case-sensitively, so "foo" and "FOO" become separate
					// entries.
					if (functionExpression2.Function == null)
					{
						num4 = arrayList2.IndexOf(functionExpression2.FunctionName);
						if (num4 == -1)
						{
							num4 = arrayList2.Add(functionExpression2.FunctionName);
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.AccrIntFunctionInfo)
					{
						// Recognised add-in functions store a fixed uppercase name rather than the
						// user's spelling, so every spelling of the call maps to one entry. The
						// lookup-then-add pattern is the same in each branch below.
						num4 = arrayList2.IndexOf("ACCRINT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ACCRINT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.AccrIntMFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ACCRINTM");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ACCRINTM");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.BesselIFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BESSELI");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BESSELI");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.BesselJFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BESSELJ");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BESSELJ");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.BesselYFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BESSELY");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BESSELY");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.BesselKFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BESSELK");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BESSELK");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.DeltaFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DELTA");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DELTA");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.DiscFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DISC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DISC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.EDateFunctionInfo)
					{
						num4 = arrayList2.IndexOf("EDATE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("EDATE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.EffectFunctionInfo)
					{
						num4 = arrayList2.IndexOf("EFFECT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("EFFECT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.EoMonthFunctionInfo)
					{
						num4 = arrayList2.IndexOf("EOMONTH");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("EOMONTH");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ErfFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ERF");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ERF");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ErfcFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ERFC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ERFC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.FactDoubleFunctionInfo)
					{
						num4 = arrayList2.IndexOf("FACTDOUBLE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("FACTDOUBLE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.FvScheduleFunctionInfo)
					{
						num4 = arrayList2.IndexOf("FVSCHEDULE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("FVSCHEDULE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.GcdFunctionInfo)
					{
						num4 = arrayList2.IndexOf("GCD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("GCD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.GeStepFunctionInfo)
					{
						// Like every recognised add-in except EUROCONVERT, GESTEP uses arrayList2,
						// the list chosen through num5.
						num4 = arrayList2.IndexOf("GESTEP");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("GESTEP");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.IntRateFunctionInfo)
					{
						num4 = arrayList2.IndexOf("INTRATE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("INTRATE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.IsEvenFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ISEVEN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ISEVEN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.IsOddFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ISODD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ISODD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.LcmFunctionInfo)
					{
						num4 = arrayList2.IndexOf("LCM");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("LCM");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.MRoundFunctionInfo)
					{
						num4 = arrayList2.IndexOf("MROUND");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("MROUND");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.MultinomialFunctionInfo)
					{
						num4 = arrayList2.IndexOf("MULTINOMIAL");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("MULTINOMIAL");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.NominalFunctionInfo)
					{
						num4 = arrayList2.IndexOf("NOMINAL");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("NOMINAL");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.PriceDiscFunctionInfo)
					{
						num4 = arrayList2.IndexOf("PRICEDISC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("PRICEDISC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.PriceMatFunctionInfo)
					{
						num4 = arrayList2.IndexOf("PRICEMAT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("PRICEMAT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.QuotientFunctionInfo)
					{
						num4 = arrayList2.IndexOf("QUOTIENT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("QUOTIENT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.RandBetweenFunctionInfo)
					{
						num4 = arrayList2.IndexOf("RANDBETWEEN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("RANDBETWEEN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ReceivedFunctionInfo)
					{
						num4 = arrayList2.IndexOf("RECEIVED");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("RECEIVED");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.SeriesSumFunctionInfo)
					{
						num4 = arrayList2.IndexOf("SERIESSUM");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("SERIESSUM");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.SqrtPiFunctionInfo)
					{
						num4 = arrayList2.IndexOf("SQRTPI");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("SQRTPI");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.TBillEqFunctionInfo)
					{
						num4 = arrayList2.IndexOf("TBILLEQ");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("TBILLEQ");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.TBillPriceFunctionInfo)
					{
						num4 = arrayList2.IndexOf("TBILLPRICE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("TBILLPRICE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.TBillYieldFunctionInfo)
					{
						num4 = arrayList2.IndexOf("TBILLYIELD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("TBILLYIELD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.WeekNumFunctionInfo)
					{
						num4 = arrayList2.IndexOf("WEEKNUM");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("WEEKNUM");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.AmordegrcFunctionInfo)
					{
						num4 = arrayList2.IndexOf("AMORDEGRC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("AMORDEGRC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.AmorlincFunctionInfo)
					{
						num4 = arrayList2.IndexOf("AMORLINC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("AMORLINC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Bin2DecFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BIN2DEC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BIN2DEC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Bin2HexFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BIN2HEX");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BIN2HEX");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Bin2OctFunctionInfo)
					{
						num4 = arrayList2.IndexOf("BIN2OCT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("BIN2OCT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ComplexFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COMPLEX");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COMPLEX");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ConvertFunctionInfo)
					{
						num4 = arrayList2.IndexOf("CONVERT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("CONVERT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CoupDayBSFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COUPDAYBS");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COUPDAYBS");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CoupDaysFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COUPDAYS");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COUPDAYS");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CoupDaysNCFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COUPDAYSNC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COUPDAYSNC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CoupNCDFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COUPNCD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COUPNCD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CoupNumFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COUPNUM");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COUPNUM");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CoupPcdFunctionInfo)
					{
						num4 = arrayList2.IndexOf("COUPPCD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("COUPPCD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CumIpmtFunctionInfo)
					{
						num4 = arrayList2.IndexOf("CUMIPMT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("CUMIPMT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.CumPrincFunctionInfo)
					{
						num4 = arrayList2.IndexOf("CUMPRINC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("CUMPRINC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Dec2BinFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DEC2BIN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DEC2BIN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Dec2HexFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DEC2HEX");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DEC2HEX");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Dec2OctFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DEC2OCT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DEC2OCT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.DollarDeFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DOLLARDE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DOLLARDE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.DollarFrFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DOLLARFR");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DOLLARFR");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.DurationFunctionInfo)
					{
						num4 = arrayList2.IndexOf("DURATION");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("DURATION");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.EuroFunctionInfo)
					{
						// EURO is an ordinary add-in name and shares arrayList2 with the others.
						// Only EUROCONVERT gets the separate list.
						num4 = arrayList2.IndexOf("EURO");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("EURO");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.EuroConvertFunctionInfo)
					{
						// When the lists were just created, num6 is still -1 and EUROCONVERT takes
						// list 0. Later ordinary names will then go to list 1 because of the check
						// above.
						if (num6 == -1)
						{
							num6 = 0;
						}
						// num3 is switched to the EUROCONVERT slot so the token written below
						// names the list that actually holds the entry, not the list chosen for
						// ordinary names.
						num3 = (short)num6;
						num4 = ((ArrayList)addInNames[num6]).IndexOf("EUROCONVERT");
						if (num4 == -1)
						{
							num4 = ((ArrayList)addInNames[num6]).Add("EUROCONVERT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Hex2BinFunctionInfo)
					{
						num4 = arrayList2.IndexOf("HEX2BIN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("HEX2BIN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Hex2DecFunctionInfo)
					{
						num4 = arrayList2.IndexOf("HEX2DEC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("HEX2DEC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Hex2OctFunctionInfo)
					{
						num4 = arrayList2.IndexOf("HEX2OCT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("HEX2OCT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImAbsFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMABS");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMABS");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImaginaryFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMAGINARY");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMAGINARY");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImArgumentFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMARGUMENT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMARGUMENT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImConjugateFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMCONJUGATE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMCONJUGATE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImCosFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMCOS");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMCOS");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImDivFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMDIV");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMDIV");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImExpFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMEXP");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMEXP");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImLnFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMLN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMLN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImLog10FunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMLOG10");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMLOG10");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImLog2FunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMLOG2");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMLOG2");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImPowerFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMPOWER");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMPOWER");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImProductFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMPRODUCT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMPRODUCT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImRealFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMREAL");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMREAL");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImSinFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMSIN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMSIN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImSqrtFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMSQRT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMSQRT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImSubFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMSUB");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMSUB");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.ImSumFunctionInfo)
					{
						num4 = arrayList2.IndexOf("IMSUM");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("IMSUM");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.MDurationFunctionInfo)
					{
						num4 = arrayList2.IndexOf("MDURATION");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("MDURATION");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.NetWorkdaysFunctionInfo)
					{
						num4 = arrayList2.IndexOf("NETWORKDAYS");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("NETWORKDAYS");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Oct2BinFunctionInfo)
					{
						num4 = arrayList2.IndexOf("OCT2BIN");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("OCT2BIN");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Oct2DecFunctionInfo)
					{
						num4 = arrayList2.IndexOf("OCT2DEC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("OCT2DEC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.Oct2HexFunctionInfo)
					{
						num4 = arrayList2.IndexOf("OCT2HEX");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("OCT2HEX");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.OddLPriceFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ODDLPRICE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ODDLPRICE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.OddFPriceFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ODDFPRICE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ODDFPRICE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.OddLYieldFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ODDLYIELD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ODDLYIELD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.OddFYieldFunctionInfo)
					{
						num4 = arrayList2.IndexOf("ODDFYIELD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("ODDFYIELD");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.PriceFunctionInfo)
					{
						num4 = arrayList2.IndexOf("PRICE");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("PRICE");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.WorkdayFunctionInfo)
					{
						num4 = arrayList2.IndexOf("WORKDAY");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("WORKDAY");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.XirrFunctionInfo)
					{
						num4 = arrayList2.IndexOf("XIRR");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("XIRR");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.XnpvFunctionInfo)
					{
						num4 = arrayList2.IndexOf("XNPV");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("XNPV");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.YearFracFunctionInfo)
					{
						num4 = arrayList2.IndexOf("YEARFRAC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("YEARFRAC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.YieldDiscFunctionInfo)
					{
						num4 = arrayList2.IndexOf("YIELDDISC");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("YIELDDISC");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.YieldMatFunctionInfo)
					{
						num4 = arrayList2.IndexOf("YIELDMAT");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("YIELDMAT");
						}
					}
					else if (functionExpression2.Function is FarPoint.CalcEngine.YieldFunctionInfo)
					{
						// YIELD is tested after YIELDDISC and YIELDMAT, so a subclass relation
						// between those types would send the call to the earlier branch.
						num4 = arrayList2.IndexOf("YIELD");
						if (num4 == -1)
						{
							num4 = arrayList2.Add("YIELD");
						}
					}
					else
					{
						// A function that has arguments and a non-null Function but none of the
						// types above cannot be encoded. A sheet-level warning is used when
						// sheetName is set, and a cell-position warning built from baseRow,
						// baseColumn and _baseColumn otherwise.
						if (sheetName != null)
						{
							AddNamedWarning((FarPoint.Excel.ExcelWarningCode)5, "Custom or External function is notsupported:", sheetName);
						}
						else
						{
							AddPositionWarning((FarPoint.Excel.ExcelWarningCode)5, "Custom or External function is not supported:", baseRow, baseColumn, _baseColumn);
						}
						// Returning here abandons the whole node. Pieces gathered so far are
						// dropped, and argumentTokens is not cleared on this path. addInNames may
						// already have gained its two empty lists.
						return null;
					}
					// Seven header bytes: one lead byte and three shorts. A single 3-byte argument
					// gives a 10-byte piece.
					short num9 = 7;
					for (int k = 0; k < count; k++)
					{
						num9 += (short)((byte[])argumentTokens[k]).Length;
					}
					array2 = new byte[num9];
					MemoryStream output3 = new MemoryStream(array2);
					binaryWriter = new BinaryWriter(output3);
					// The lead byte 57 is followed by the list slot num3, the one-based name index
					// and a zero short, and then come the argument bytes.
					binaryWriter.Write((byte)57);
					binaryWriter.Write(num3);
					binaryWriter.Write((short)(num4 + 1));
					binaryWriter.Write((short)0);
					for (int l = 0; l < count; l++)
					{
						binaryWriter.Write((byte[])argumentTokens[l]);
					}
					// As in the other path, the arguments now live inside array2, so the caller's
					// list is emptied.
					argumentTokens.Clear();
				}
				// The name token goes first, and then, unless the 9-byte piece already holds it, a
				// custom-function entry declaring count + 1 arguments, because the name token
				// counts as the first argument. Three real arguments therefore declare 4.
				arrayList.Add(array2);
				// The zero-argument path already wrote everything it needs into its nine bytes, so
				// it gets no trailing custom-function entry.
				if (count != 0)
				{
					AppendFunctionWithDefault(arrayList, FarPoint.Win.Spread.Xlf.ExternCustom, count + 1);
				}
				// The writer is closed only after array2 has been added to the list. array2 is the
				// stream's own buffer, so its bytes stay available after Close.
				if (binaryWriter != null)
				{
					binaryWriter.Close();
				}
			}
		}
		else if (expression is FarPoint.CalcEngine.UnaryOperatorExpression)
		{
			// Only negate, unary plus and percent are recognised. Any other unary operator adds no
			// piece, so the result for this node is an empty array rather than null.
			FarPoint.CalcEngine.UnaryOperatorExpression unaryOperatorExpression = (FarPoint.CalcEngine.UnaryOperatorExpression)expression;
			if (unaryOperatorExpression.Operator is FarPoint.CalcEngine.NegateOperatorInfo)
			{
				// Each operator's token id comes from a Palette member and is passed to
				// AddOperatorToken as it stands. The operand was encoded separately and is not
				// visited here.
				AddOperatorToken(arrayList, Palette.Color19);
			}
			else if (unaryOperatorExpression.Operator is FarPoint.CalcEngine.PlusOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color18);
			}
			else if (unaryOperatorExpression.Operator is FarPoint.CalcEngine.PercentOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color20);
			}
		}
		else if (expression is FarPoint.CalcEngine.BinaryOperatorExpression)
		{
			// Like the unary case, this emits only the operator token, with no operand bytes. An
			// operator not listed here yields an empty array.
			FarPoint.CalcEngine.BinaryOperatorExpression binaryOperatorExpression = (FarPoint.CalcEngine.BinaryOperatorExpression)expression;
			if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.AddOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color3);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.ConcatenateOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color8);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.DivideOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color6);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.EqualOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color11);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.ExponentOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color7);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.GreaterThanOrEqualOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color12);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.GreaterThanOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color13);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.LessThanOrEqualOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color10);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.LessThanOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color9);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.SubtractOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color4);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.MultiplyOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color5);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.NotEqualOperatorInfo)
			{
				AddOperatorToken(arrayList, Palette.Color14);
			}
			else if (binaryOperatorExpression.Operator is FarPoint.CalcEngine.UnionOperatorInfo)
			{
				// The union operator is handled, and any other binary operator not listed above
				// falls through and adds nothing.
				AddOperatorToken(arrayList, Palette.Color16);
			}
		}
		else if (expression is FarPoint.CalcEngine.NameExpression)
		{
			// A plain name resolves to an index in externalSheets. A match needs the same text and
			// a shortValues entry that is either -1, meaning it applies to every base row, or
			// equal to baseRow when _isExternalWorkbook is false.
			FarPoint.CalcEngine.NameExpression nameExpression = (FarPoint.CalcEngine.NameExpression)expression;
			if (externalSheets != null)
			{
				int num10 = -1;
				// Outside an external workbook, a -1 match is remembered but the scan continues,
				// and a baseRow match ends it. With "Tax" at index 2 marked -1 and at index 5
				// marked with baseRow 3, and baseRow equal to 3, the result is 5. In an external
				// workbook only -1 entries qualify and the first one stops the scan.
				for (int m = 0; m < externalSheets.Count; m++)
				{
					// shortValues is indexed by the same position as externalSheets, so it must be
					// at least as long. The paths above keep them aligned by adding one value per
					// sheet entry.
					short n = shortValues[m];
					bool flag = n == baseRow;
					// String == is an ordinal, case-sensitive comparison, so "Tax" does not match
					// "TAX".
					if (externalSheets[m].ToString() == nameExpression.Name && (n == -1 || (flag && !_isExternalWorkbook)))
					{
						num10 = m;
						if (flag && !_isExternalWorkbook || _isExternalWorkbook)
						{
							break;
						}
					}
				}
				if (num10 != -1)
				{
					// Passes -1 as the source, so the token refers to an entry local to this
					// workbook and not to any external source.
					AddCellReferenceToken(arrayList, (short)num10, argKind, -1);
				}
				else
				{
					// If no entry qualifies, the node becomes a Name error token, not null, so
					// encoding of the surrounding formula can go on.
					AddErrorToken(arrayList, FarPoint.CalcEngine.CalcError.Name);
				}
			}
			else
			{
				// Without an externalSheets list, names cannot be resolved at all and the node
				// fails as a whole.
				return null;
			}
		}
		else if (expression is FarPoint.CalcEngine.ExternalNameExpression)
		{
			FarPoint.CalcEngine.ExternalNameExpression externalNameExpression = (FarPoint.CalcEngine.ExternalNameExpression)expression;
			// All three lists must exist and the two parallel lists must be the same length before
			// the loop below indexes shortValues by sheet position.
			if (externalSources != null && externalSheets != null && shortValues != null && shortValues.Count == externalSheets.Count)
			{
				// The source's position in externalSources becomes the value to match in
				// shortValues. If the source is not listed, IndexOf gives -1, and the search then
				// matches entries stored with -1.
				short source = (short)externalSources.IndexOf(externalNameExpression.Source);
				int num11 = -1;
				for (int num12 = 0; num12 < externalSheets.Count; num12++)
				{
					// Unlike the plain-name search, the first entry with matching name and source
					// wins at once, and no scoping by base row applies.
					if (externalSheets[num12].ToString() == externalNameExpression.Name && shortValues[num12] == source)
					{
						num11 = num12;
						break;
					}
				}
				if (num11 != -1)
				{
					// The matched source index is passed along, so the token carries both the
					// entry position and the source it came from.
					AddCellReferenceToken(arrayList, (short)num11, argKind, source);
				}
				else
				{
					AddErrorToken(arrayList, FarPoint.CalcEngine.CalcError.Name);
				}
			}
			else
			{
				return null;
			}
		}
		else if (expression is FarPoint.CalcEngine.ParenthesesExpression)
		{
			// A parentheses node is written through AddMissingArgumentToken, and its inner
			// expression is not visited by this method.
			AddMissingArgumentToken(arrayList);
		}
		else
		{
			// Unrecognised node types yield null, so callers must be ready for a null result from
			// any node.
			return null;
		}
		int num13 = arrayList.Count;
		// First pass: sum the piece lengths. Pieces of 5 and 12 bytes give num = 17.
		for (int num14 = 0; num14 < num13; num14++)
		{
			num += ((byte[])arrayList[num14]).Length;
		}
		// The result is sized exactly to the total, so with no pieces, as for an unlisted
		// operator, it is a zero-length array.
		result = new byte[num];
		for (int num15 = 0; num15 < num13; num15++)
		{
			((byte[])arrayList[num15]).CopyTo(result, num2);
			// The offset advances by each piece's length. In the 5 and 12 example, the second
			// piece starts at offset 5 and ends at 17.
			num2 += ((byte[])arrayList[num15]).Length;
		}
		// The pieces keep their emission order, so the name token of a generic function precedes
		// its custom-function entry in the returned bytes.
		return result;
	}
}
