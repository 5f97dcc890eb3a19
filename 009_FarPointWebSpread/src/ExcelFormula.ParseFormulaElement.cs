/*
 * Encodes a single calc-engine formula node as Excel binary formula tokens and returns them as one
 * byte array. Each branch tests the node's runtime type and appends one or more byte arrays to a
 * local list through helpers such as SetValue, SetReference, SetFn and SetOp. A closing loop then
 * joins the list into a single array. CHOOSE, IF and custom or add-in functions read
 * already-encoded argument bytes from fnParams, and the custom path also records function names in
 * externNames and the class field namedExpressionList, so whatever the caller keeps in those
 * collections carries over between calls. A null return means the node could not be encoded; a
 * zero-length array means the node was recognized but produced no bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using FarPoint.CalcEngine;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
    internal partial class ExcelFormula
    {
        /// <summary>
        /// Returns the node's token bytes, null for unsupported input, or an empty array when a
        /// recognized operator produced nothing. isRef is only ever set to true, and only for
        /// ISREF, so the caller must give it its starting value. tokenClass is forwarded only to
        /// the reference and name encoders; function tokens ignore it, except MMULT, which always
        /// passes the array class. fnParams may be emptied here: the custom-function path always
        /// clears it after use.
        /// </summary>
        internal byte[] ParseFormulaElement(object exprItem, ArrayList fnParams, ArrayList externNames, ArrayList externSheetSources, TokenClass tokenClass, ref bool isRef)
        {
            // Holds the byte arrays in the order they must appear in the output. Helpers append to
            // it, and the loop at the end joins the pieces without reordering them, so the order
            // of the append calls is the order of the tokens.
            ArrayList listBytes = new ArrayList();
            byte[] exprBytes = null;
            // length is the total size of all pieces and copyIndex is the write offset. Both are
            // used only by the joining loop at the end.
            int length = 0;
            int copyIndex = 0;

            // ArrayExpression and MissingArgumentExpression are tested inside this branch, so they
            // can only be reached as kinds of ConstantExpression. They are tested before the
            // generic case because the plain ConstantExpression cast would also accept them, and
            // they would lose their own encoding.
            if (exprItem is ConstantExpression)
            {
                if (exprItem is ArrayExpression)
                {
                    ArrayExpression expr = (ArrayExpression)exprItem;
                    // Only the row and column counts are passed to SetArray. The element values of
                    // the array are not written by this call.
                    SetArray(listBytes, expr.ArrayValue.RowCount, expr.ArrayValue.ColumnCount);
                }
                else if (exprItem is MissingArgumentExpression)
                {
                    // The variable's static type is MissingArgumentExpression, so C# overload
                    // resolution picks the most specific SetValue overload available for that
                    // type.
                    MissingArgumentExpression expr = (MissingArgumentExpression)exprItem;
                    SetValue(listBytes, expr);
                }
                else
                {
                    ConstantExpression expr = (ConstantExpression)exprItem;
                    // Every constant that is neither an array nor a missing argument goes through
                    // the general SetValue for ConstantExpression.
                    SetValue(listBytes, expr);
                }
            }
            else if (exprItem is ReferenceExpression)
            {
                ReferenceExpression expr = (ReferenceExpression)exprItem;
                // The caller's tokenClass is forwarded unchanged, so the reference token uses the
                // class the caller asked for. externSheetSources is passed so SetReference can
                // consult or update the list of sheet sources shared with the external-reference
                // branch.
                SetReference(listBytes, expr, externSheetSources, tokenClass);
            }
            else if (exprItem is ExternalReferenceExpression)
            {
                ExternalReferenceExpression expr = (ExternalReferenceExpression)exprItem;
                // Takes the same shared externSheetSources and tokenClass as the local reference
                // branch. Only the helper differs.
                SetExternalReference(listBytes, expr, externSheetSources, tokenClass);
            }
            else if (exprItem is FunctionExpression)
            {
                Object exprItemObject = exprItem;
                FunctionExpression expr = (FunctionExpression)exprItemObject;
                // From here each known FunctionInfo type maps to one Xlf constant, and the
                // expression's ArgCount is passed on unchanged. The chain is a series of else-if
                // tests, so the first type that matches wins. If one listed type derives from
                // another, whichever is tested first decides the encoding. fnParams is left as it
                // is on these SetFn paths.
                if (expr.Function is AbsFunctionInfo)
                {
                    // SetFn receives the function id and the argument count. It writes only what
                    // the helper writes for the call itself, and no argument bytes are taken from
                    // fnParams here.
                    SetFn(listBytes, Xlf.Abs, expr.ArgCount);
                }
                else if (expr.Function is AcosFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Acos, expr.ArgCount);
                }
                else if (expr.Function is AcoshFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Acosh, expr.ArgCount);
                }
                else if (expr.Function is AndFunctionInfo)
                {
                    SetFn(listBytes, Xlf.And, expr.ArgCount);
                }
                else if (expr.Function is AsinFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Asin, expr.ArgCount);
                }
                else if (expr.Function is AsinhFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Asinh, expr.ArgCount);
                }
                else if (expr.Function is AtanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Atan, expr.ArgCount);
                }
                else if (expr.Function is Atan2FunctionInfo)
                {
                    SetFn(listBytes, Xlf.Atan2, expr.ArgCount);
                }
                else if (expr.Function is AtanhFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Atanh, expr.ArgCount);
                }
                else if (expr.Function is AveDevFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Avedev, expr.ArgCount);
                }
                else if (expr.Function is AverageFunctionInfo)
                {
                    // AVERAGE passes its variable argument count through ArgCount like every
                    // fixed-arity function. Any difference in encoding between fixed and variable
                    // arity is left to SetFn.
                    SetFn(listBytes, Xlf.Average, expr.ArgCount);
                }
                else if (expr.Function is BetaDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Betadist, expr.ArgCount);
                }
                else if (expr.Function is BetaInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Betainv, expr.ArgCount);
                }
                else if (expr.Function is BinomDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Binomdist, expr.ArgCount);
                }
                else if (expr.Function is CeilingFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ceiling, expr.ArgCount);
                }
                else if (expr.Function is CharFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Char, expr.ArgCount);
                }
                else if (expr.Function is ChiDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Chidist, expr.ArgCount);
                }
                else if (expr.Function is ChiInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Chiinv, expr.ArgCount);
                }
                else if (expr.Function is ChiTestFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Chitest, expr.ArgCount);
                }
                else if (expr.Function is ChooseFunctionInfo)
                {
                    // CHOOSE does not use ArgCount. SetChooseFn builds its bytes from the argument
                    // byte arrays already collected in fnParams, so those must be in place before
                    // this node is encoded.
                    SetChooseFn(fnParams, listBytes);
                }
                else if (expr.Function is CleanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Clean, expr.ArgCount);
                }
                else if (expr.Function is CodeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Code, expr.ArgCount);
                }
                else if (expr.Function is CombinFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Combin, expr.ArgCount);
                }
                else if (expr.Function is ColumnsFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Columns, expr.ArgCount);
                }
                else if (expr.Function is ConcatenateFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Concatenate, expr.ArgCount);
                }
                else if (expr.Function is ConfidenceFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Confidence, expr.ArgCount);
                }
                else if (expr.Function is CorrelFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Correl, expr.ArgCount);
                }
                else if (expr.Function is CosFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Cos, expr.ArgCount);
                }
                else if (expr.Function is CoshFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Cosh, expr.ArgCount);
                }
                else if (expr.Function is CountBlankFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Countblank, expr.ArgCount);
                }
                else if (expr.Function is CovarFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Covar, expr.ArgCount);
                }
                else if (expr.Function is CritBinomFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Critbinom, expr.ArgCount);
                }
                else if (expr.Function is DateFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Date, expr.ArgCount);
                }
                else if (expr.Function is DateValueFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Datevalue, expr.ArgCount);
                }
                else if (expr.Function is DayFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Day, expr.ArgCount);
                }
                else if (expr.Function is Days360FunctionInfo)
                {
                    SetFn(listBytes, Xlf.Days360, expr.ArgCount);
                }
                else if (expr.Function is DbFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Db, expr.ArgCount);
                }
                else if (expr.Function is DdbFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ddb, expr.ArgCount);
                }
                else if (expr.Function is DegreesFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Degrees, expr.ArgCount);
                }
                else if (expr.Function is DevSqFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Devsq, expr.ArgCount);
                }
                else if (expr.Function is DollarFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dollar, expr.ArgCount);
                }
                else if (expr.Function is ErrorTypeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.ErrorType, expr.ArgCount);
                }
                else if (expr.Function is EvenFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Even, expr.ArgCount);
                }
                else if (expr.Function is ExactFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Exact, expr.ArgCount);
                }
                else if (expr.Function is ExpFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Exp, expr.ArgCount);
                }
                else if (expr.Function is ExponDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Expondist, expr.ArgCount);
                }
                else if (expr.Function is FactFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Fact, expr.ArgCount);
                }
                else if (expr.Function is FalseFunctionInfo)
                {
                    // FALSE is handled here as a function call node, so it is encoded as a
                    // function token through SetFn and not through the constant branch above.
                    SetFn(listBytes, Xlf.False, expr.ArgCount);
                }
                else if (expr.Function is FDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Fdist, expr.ArgCount);
                }
                else if (expr.Function is FindFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Find, expr.ArgCount);
                }
                else if (expr.Function is FInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Finv, expr.ArgCount);
                }
                else if (expr.Function is FisherFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Fisher, expr.ArgCount);
                }
                else if (expr.Function is FisherInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Fisherinv, expr.ArgCount);
                }
                else if (expr.Function is FixedFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Fixed, expr.ArgCount);
                }
                else if (expr.Function is FloorFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Floor, expr.ArgCount);
                }
                else if (expr.Function is ForecastFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Forecast, expr.ArgCount);
                }
                else if (expr.Function is FTestFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ftest, expr.ArgCount);
                }
                else if (expr.Function is FvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Fv, expr.ArgCount);
                }
                else if (expr.Function is GammaDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Gammadist, expr.ArgCount);
                }
                else if (expr.Function is GammaInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Gammainv, expr.ArgCount);
                }
                else if (expr.Function is GammaLnFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Gammaln, expr.ArgCount);
                }
                else if (expr.Function is GeoMeanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Geomean, expr.ArgCount);
                }
                else if (expr.Function is HarMeanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Harmean, expr.ArgCount);
                }
                else if (expr.Function is HourFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Hour, expr.ArgCount);
                }
                else if (expr.Function is HypGeomDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Hypgeomdist, expr.ArgCount);
                }
                else if (expr.Function is IfFunctionInfo)
                {
                    // IF, like CHOOSE, is encoded from the collected argument bytes in fnParams
                    // instead of from ArgCount, so the argument encodings must already be in
                    // fnParams in order.
                    SetIfFn(fnParams, listBytes);
                }
                else if (expr.Function is IndexFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Index, expr.ArgCount);
                }
                else if (expr.Function is IntFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Int, expr.ArgCount);
                }
                else if (expr.Function is InterceptFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Intercept, expr.ArgCount);
                }
                else if (expr.Function is IpmtFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ipmt, expr.ArgCount);
                }
                else if (expr.Function is IrrFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Irr, expr.ArgCount);
                }
                else if (expr.Function is IsBlankFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Isblank, expr.ArgCount);
                }
                else if (expr.Function is IsErrFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Iserr, expr.ArgCount);
                }
                else if (expr.Function is IsErrorFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Iserror, expr.ArgCount);
                }
                else if (expr.Function is IsLogicalFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Islogical, expr.ArgCount);
                }
                else if (expr.Function is IsNAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Isna, expr.ArgCount);
                }
                else if (expr.Function is IsNonTextFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Isnontext, expr.ArgCount);
                }
                else if (expr.Function is IsNumberFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Isnumber, expr.ArgCount);
                }
                else if (expr.Function is IsRefFunctionInfo)
                {
                    // ISREF is the only case that reports back through isRef. Its token is written
                    // exactly like the others.
                    SetFn(listBytes, Xlf.Isref, expr.ArgCount);
                    // Only set to true, never cleared, so a caller that reuses one flag across
                    // several nodes keeps true once any ISREF has been seen.
                    isRef = true;
                }
                else if (expr.Function is IsTextFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Istext, expr.ArgCount);
                }
                else if (expr.Function is KurtFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Kurt, expr.ArgCount);
                }
                else if (expr.Function is LargeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Large, expr.ArgCount);
                }
                else if (expr.Function is LeftFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Left, expr.ArgCount);
                }
                else if (expr.Function is LenFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Len, expr.ArgCount);
                }
                else if (expr.Function is LnFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ln, expr.ArgCount);
                }
                else if (expr.Function is LogFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Log, expr.ArgCount);
                }
                else if (expr.Function is Log10FunctionInfo)
                {
                    SetFn(listBytes, Xlf.Log10, expr.ArgCount);
                }
                else if (expr.Function is LogInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Loginv, expr.ArgCount);
                }
                else if (expr.Function is LogNormDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Lognormdist, expr.ArgCount);
                }
                else if (expr.Function is LowerFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Lower, expr.ArgCount);
                }
                else if (expr.Function is MaxFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Max, expr.ArgCount);
                }
                else if (expr.Function is MedianFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Median, expr.ArgCount);
                }
                else if (expr.Function is MidFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Mid, expr.ArgCount);
                }
                else if (expr.Function is MinFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Min, expr.ArgCount);
                }
                else if (expr.Function is MinuteFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Minute, expr.ArgCount);
                }
                else if (expr.Function is MIrrFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Mirr, expr.ArgCount);
                }
                else if (expr.Function is ModFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Mod, expr.ArgCount);
                }
                else if (expr.Function is ModeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Mode, expr.ArgCount);
                }
                else if (expr.Function is MonthFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Month, expr.ArgCount);
                }
                else if (expr.Function is NFunctionInfo)
                {
                    SetFn(listBytes, Xlf.N, expr.ArgCount);
                }
                else if (expr.Function is NAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Na, expr.ArgCount);
                }
                else if (expr.Function is NegBinomDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Negbinomdist, expr.ArgCount);
                }
                else if (expr.Function is NormDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Normdist, expr.ArgCount);
                }
                else if (expr.Function is NormInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Norminv, expr.ArgCount);
                }
                else if (expr.Function is NormSDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Normsdist, expr.ArgCount);
                }
                else if (expr.Function is NormSInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Normsinv, expr.ArgCount);
                }
                else if (expr.Function is NotFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Not, expr.ArgCount);
                }
                else if (expr.Function is NowFunctionInfo)
                {
                    // NOW takes no arguments, but it still goes through SetFn with whatever
                    // ArgCount the expression reports, normally zero.
                    SetFn(listBytes, Xlf.Now, expr.ArgCount);
                }
                else if (expr.Function is NPerFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Nper, expr.ArgCount);
                }
                else if (expr.Function is NpvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Npv, expr.ArgCount);
                }
                else if (expr.Function is OddFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Odd, expr.ArgCount);
                }
                else if (expr.Function is OrFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Or, expr.ArgCount);
                }
                else if (expr.Function is PearsonFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Pearson, expr.ArgCount);
                }
                else if (expr.Function is PercentileFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Percentile, expr.ArgCount);
                }
                else if (expr.Function is PercentRankFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Percentrank, expr.ArgCount);
                }
                else if (expr.Function is PermutFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Permut, expr.ArgCount);
                }
                else if (expr.Function is PiFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Pi, expr.ArgCount);
                }
                else if (expr.Function is PmtFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Pmt, expr.ArgCount);
                }
                else if (expr.Function is PoissonFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Poisson, expr.ArgCount);
                }
                else if (expr.Function is PowerFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Power, expr.ArgCount);
                }
                else if (expr.Function is PpmtFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ppmt, expr.ArgCount);
                }
                else if (expr.Function is ProbFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Prob, expr.ArgCount);
                }
                else if (expr.Function is ProductFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Product, expr.ArgCount);
                }
                else if (expr.Function is ProperFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Proper, expr.ArgCount);
                }
                else if (expr.Function is PvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Pv, expr.ArgCount);
                }
                else if (expr.Function is QuartileFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Quartile, expr.ArgCount);
                }
                else if (expr.Function is RadiansFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Radians, expr.ArgCount);
                }
                else if (expr.Function is RandFunctionInfo)
                {
                    // RAND is encoded through SetFn like the other zero-argument functions.
                    SetFn(listBytes, Xlf.Rand, expr.ArgCount);
                }
                else if (expr.Function is RankFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Rank, expr.ArgCount);
                }
                else if (expr.Function is RateFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Rate, expr.ArgCount);
                }
                else if (expr.Function is ReplaceFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Replace, expr.ArgCount);
                }
                else if (expr.Function is ReptFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Rept, expr.ArgCount);
                }
                else if (expr.Function is RightFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Right, expr.ArgCount);
                }
                else if (expr.Function is RoundFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Round, expr.ArgCount);
                }
                else if (expr.Function is RoundDownFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Rounddown, expr.ArgCount);
                }
                else if (expr.Function is RoundUpFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Roundup, expr.ArgCount);
                }
                else if (expr.Function is RowsFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Rows, expr.ArgCount);
                }
                else if (expr.Function is RSqFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Rsq, expr.ArgCount);
                }
                else if (expr.Function is SecondFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Second, expr.ArgCount);
                }
                else if (expr.Function is SignFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sign, expr.ArgCount);
                }
                else if (expr.Function is SinFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sin, expr.ArgCount);
                }
                else if (expr.Function is SinhFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sinh, expr.ArgCount);
                }
                else if (expr.Function is SkewFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Skew, expr.ArgCount);
                }
                else if (expr.Function is SlnFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sln, expr.ArgCount);
                }
                else if (expr.Function is SlopeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Slope, expr.ArgCount);
                }
                else if (expr.Function is SmallFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Small, expr.ArgCount);
                }
                else if (expr.Function is SqrtFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sqrt, expr.ArgCount);
                }
                else if (expr.Function is StandardizeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Standardize, expr.ArgCount);
                }
                else if (expr.Function is StDevFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Stdev, expr.ArgCount);
                }
                else if (expr.Function is StDevPFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Stdevp, expr.ArgCount);
                }
                else if (expr.Function is StEyxFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Steyx, expr.ArgCount);
                }
                else if (expr.Function is SubstituteFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Substitute, expr.ArgCount);
                }
                else if (expr.Function is SumFunctionInfo)
                {
                    // SUM is the only built-in that hands the whole FunctionExpression to its
                    // helper, so SetSumFn can inspect more than the argument count.
                    SetSumFn(expr, listBytes);
                }
                else if (expr.Function is SumProductFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sumproduct, expr.ArgCount);
                }
                else if (expr.Function is SumSqFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sumsq, expr.ArgCount);
                }
                else if (expr.Function is SumX2MY2FunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sumx2my2, expr.ArgCount);
                }
                else if (expr.Function is SumX2PY2FunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sumx2py2, expr.ArgCount);
                }
                else if (expr.Function is SumXMY2FunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sumxmy2, expr.ArgCount);
                }
                else if (expr.Function is SydFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Syd, expr.ArgCount);
                }
                else if (expr.Function is TanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Tan, expr.ArgCount);
                }
                else if (expr.Function is TanhFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Tanh, expr.ArgCount);
                }
                else if (expr.Function is TDistFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Tdist, expr.ArgCount);
                }
                else if (expr.Function is TimeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Time, expr.ArgCount);
                }
                else if (expr.Function is TimeValueFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Timevalue, expr.ArgCount);
                }
                else if (expr.Function is TInvFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Tinv, expr.ArgCount);
                }
                else if (expr.Function is TodayFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Today, expr.ArgCount);
                }
                else if (expr.Function is TrimFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Trim, expr.ArgCount);
                }
                else if (expr.Function is TrimMeanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Trimmean, expr.ArgCount);
                }
                else if (expr.Function is TrueFunctionInfo)
                {
                    // TRUE, like FALSE, is a function node here and goes through SetFn instead of
                    // the constant branch.
                    SetFn(listBytes, Xlf.True, expr.ArgCount);
                }
                else if (expr.Function is TypeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Type, expr.ArgCount);
                }
                else if (expr.Function is TruncFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Trunc, expr.ArgCount);
                }
                else if (expr.Function is TTestFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ttest, expr.ArgCount);
                }
                else if (expr.Function is UpperFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Upper, expr.ArgCount);
                }
                else if (expr.Function is VarFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Var, expr.ArgCount);
                }
                else if (expr.Function is VarPFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Varp, expr.ArgCount);
                }
                else if (expr.Function is VdbFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Vdb, expr.ArgCount);
                }
                else if (expr.Function is WeekdayFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Weekday, expr.ArgCount);
                }
                else if (expr.Function is WeibullFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Weibull, expr.ArgCount);
                }
                else if (expr.Function is YearFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Year, expr.ArgCount);
                }
                else if (expr.Function is ZTestFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ztest, expr.ArgCount);
                }
                else if (expr.Function is AddressFunctionInfo)
                {
                    // Tests from ADDRESS onward are not in alphabetical order. Placement affects
                    // the result only through the first-match rule.
                    SetFn(listBytes, Xlf.Address, expr.ArgCount);
                }
                else if (expr.Function is AverageAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.AverageA, expr.ArgCount);
                }
                else if (expr.Function is CountFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Count, expr.ArgCount);
                }
                else if (expr.Function is CountAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Counta, expr.ArgCount);
                }
                else if (expr.Function is CountIfFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Countif, expr.ArgCount);
                }
                else if (expr.Function is DateDifFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Datedif, expr.ArgCount);
                }
                else if (expr.Function is FrequencyFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Frequency, expr.ArgCount);
                }
                else if (expr.Function is GrowthFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Growth, expr.ArgCount);
                }
                else if (expr.Function is HLookupFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Hlookup, expr.ArgCount);
                }
                else if (expr.Function is IspmtFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Ispmt, expr.ArgCount);
                }
                else if (expr.Function is LinEstFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Linest, expr.ArgCount);
                }
                else if (expr.Function is LogEstFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Logest, expr.ArgCount);
                }
                else if (expr.Function is LookupFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Lookup, expr.ArgCount);
                }
                else if (expr.Function is MaxAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.MaxA, expr.ArgCount);
                }
                else if (expr.Function is MDetermFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Mdeterm, expr.ArgCount);
                }
                else if (expr.Function is MinAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.MinA, expr.ArgCount);
                }
                else if (expr.Function is MInverseFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Minverse, expr.ArgCount);
                }
                else if (expr.Function is MMultFunctionInfo)
                {
                    // MMULT is the only SetFn call that names a token class, always
                    // TokenClass.Array. The caller's tokenClass is ignored for it.
                    SetFn(listBytes, Xlf.Mmult, expr.ArgCount, TokenClass.Array);
                }
                else if (expr.Function is RomanFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Roman, expr.ArgCount);
                }
                else if (expr.Function is StDevAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.StDevA, expr.ArgCount);
                }
                else if (expr.Function is StDevPAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.StDevPA, expr.ArgCount);
                }
                else if (expr.Function is SubtotalFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Subtotal, expr.ArgCount);
                }
                else if (expr.Function is SumIfFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Sumif, expr.ArgCount);
                }
                else if (expr.Function is TFunctionInfo)
                {
                    SetFn(listBytes, Xlf.T, expr.ArgCount);
                }
                else if (expr.Function is TransposeFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Transpose, expr.ArgCount);
                }
                else if (expr.Function is TrendFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Trend, expr.ArgCount);
                }
                else if (expr.Function is VarAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.VarA, expr.ArgCount);
                }
                else if (expr.Function is VarPAFunctionInfo)
                {
                    SetFn(listBytes, Xlf.VarPA, expr.ArgCount);
                }
                else if (expr.Function is VLookupFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Vlookup, expr.ArgCount);
                }
                else if (expr.Function is DAverageFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Daverage, expr.ArgCount);
                }
                else if (expr.Function is DCountAFunctionInfo)
                {
                    // DCOUNTA is tested before DCOUNT. With else-if order this matters only if one
                    // of the two types derives from the other.
                    SetFn(listBytes, Xlf.Dcounta, expr.ArgCount);
                }
                else if (expr.Function is DCountFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dcount, expr.ArgCount);
                }
                else if (expr.Function is DGetFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dget, expr.ArgCount);
                }
                else if (expr.Function is DMaxFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dmax, expr.ArgCount);
                }
                else if (expr.Function is DMinFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dmin, expr.ArgCount);
                }
                else if (expr.Function is DProductFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dproduct, expr.ArgCount);
                }
                else if (expr.Function is DStDevFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dstdev, expr.ArgCount);
                }
                else if (expr.Function is DStDevPFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dstdevp, expr.ArgCount);
                }
                else if (expr.Function is DSumFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dsum, expr.ArgCount);
                }
                else if (expr.Function is DVarFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dvar, expr.ArgCount);
                }
                else if (expr.Function is DVarPFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Dvarp, expr.ArgCount);
                }
                else if (expr.Function is OffsetFunctionInfo)
                {
                    // OFFSET, VALUE, ROW and COLUMN are the last built-ins mapped through SetFn.
                    // Any other function reaches either the name test for Text or the custom path.
                    SetFn(listBytes, Xlf.Offset, expr.ArgCount);
                }
                else if (expr.Function is ValueFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Value, expr.ArgCount);
                }
                else if (expr.Function is RowFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Row, expr.ArgCount);
                }
                else if (expr.Function is ColumnFunctionInfo)
                {
                    SetFn(listBytes, Xlf.Column, expr.ArgCount);
                }
                else if (expr.FunctionName.Equals("Text"))
                {
                    // Two fixed bytes are emitted regardless of ArgCount, and SetFn is not called,
                    // so the argument count never reaches the output for this function.
                    byte[] bytesArray = new byte[2];
                    bytesArray[0] = (0x1C);
                    bytesArray[1] = (0x1D);
                    listBytes.Add(bytesArray);
                }
                else
                {
                    // Custom and add-in functions. maxIndex is the externNames list number written
                    // into the token, funcIndex is the zero-based position of the name in that
                    // list, and index and excludeIndex stay -1 until a list has been chosen.
                    short maxIndex = 0;
                    int funcIndex = -1;
                    int index = -1;
                    int excludeIndex = -1;
                    byte[] buffer = null;
                    // writer stays null only if neither encoding below runs. The close at the end
                    // checks for that.
                    BinaryWriter writer = null;
                    // The number of argument arrays waiting in fnParams selects the encoding: zero
                    // gives a name-style token, more than zero gives a call through an external
                    // name.
                    int numFnParams = fnParams.Count;
                    if (numFnParams == 0)
                    {
                        // The function name is appended even if it is already in the list, so each
                        // use adds another entry. Count after the append is the new entry's
                        // 1-based position. For example, with four names already stored the list
                        // grows to five and 5 is written.
                        namedExpressionList.Add(expr.FunctionName);
                        // Nine bytes exactly match the writes below: one byte, two shorts, two
                        // bytes and one more short, 1+2+2+1+1+2. A MemoryStream over a fixed array
                        // cannot grow, so a tenth byte would throw NotSupportedException.
                        short cceName = 9;
                        buffer = new byte[cceName];
                        MemoryStream stream = new MemoryStream(buffer);
                        writer = new BinaryWriter(stream);
                        // The fixed leading byte of the nine-byte token. The bytes after it carry
                        // the name position and fixed values.
                        writer.Write((byte)0x23);
                        // Written as a short, so the 1-based position of the name just added must
                        // stay within the short range.
                        writer.Write((short)namedExpressionList.Count);
                        writer.Write((short)0);
                        writer.Write((byte)0x42);
                        writer.Write((byte)1);
                        writer.Write((short)255);

                    }
                    else
                    {
                        // externNames is used as exactly two lists. They are created on first use,
                        // and index then stays -1, so the code below picks list 0 for ordinary
                        // names.
                        if(externNames.Count == 0)
                        {
                            externNames.Add(new ArrayList());
                            externNames.Add(new ArrayList());
                        }
                        else if (((ArrayList)externNames[maxIndex]).IndexOf("EUROCONVERT") != (-1))
                        {
                            // maxIndex is still 0 at this point, so the test above read list 0.
                            // That list already holds EUROCONVERT, so ordinary names go to list 1
                            // and EUROCONVERT stays in list 0.
                            excludeIndex = 0;
                            index = 1;
                        }
                        else
                        {
                            // List 0 does not hold EUROCONVERT, so ordinary names go to list 0. If
                            // EUROCONVERT appears later, excludeIndex sends it to list 1. In both
                            // cases EUROCONVERT is kept apart from every other name.
                            excludeIndex = 1;
                            index = 0;
                        }

                        // FuncNames is the list that ordinary custom and add-in names are looked
                        // up in and appended to. The EUROCONVERT case below bypasses it.
                        ArrayList FuncNames = null;
                        // index is -1 only when the two lists were just created on this call.
                        if (index == (-1))
                        {
                            maxIndex = 0;
                            FuncNames = (ArrayList)externNames[0];
                        }
                        else
                        {
                            // The chosen list number becomes the value written into the token
                            // header, unless the EUROCONVERT case overrides it.
                            maxIndex = (short)index;
                            FuncNames = (ArrayList)externNames[index];
                        }

                        // A null Function means the calc engine did not recognize the name, so the
                        // function is looked up by its own text. ArrayList.IndexOf uses Equals,
                        // which is case-sensitive for strings, so different casings get separate
                        // entries.
                        if (expr.Function == null)
                        {
                            funcIndex = FuncNames.IndexOf(expr.FunctionName);
                            if (funcIndex == (-1))
                            {
                                // ArrayList.Add returns the index of the new element, so funcIndex
                                // is the zero-based position whether the name was found or just
                                // appended.
                                funcIndex = FuncNames.Add(expr.FunctionName);
                            }
                        }
                        else if (expr.Function is AccrIntFunctionInfo)
                        {
                            // Each add-in function below follows the same find-or-append step with
                            // a fixed uppercase name. Repeated uses therefore share one entry: the
                            // first ACCRINT in an empty list gets 0, and every later ACCRINT finds
                            // 0 again.
                            funcIndex = FuncNames.IndexOf("ACCRINT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ACCRINT");
                            }
                        }
                        else if (expr.Function is AccrIntMFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ACCRINTM");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ACCRINTM");
                            }
                        }
                        else if (expr.Function is BesselIFunctionInfo)
                        {
                            // The four Bessel variants each get their own entry under their own
                            // fixed name. Nothing is shared between them.
                            funcIndex = FuncNames.IndexOf("BESSELI");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BESSELI");
                            }
                        }
                        else if (expr.Function is BesselJFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("BESSELJ");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BESSELJ");
                            }
                        }
                        else if (expr.Function is BesselYFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("BESSELY");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BESSELY");
                            }
                        }
                        else if (expr.Function is BesselKFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("BESSELK");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BESSELK");
                            }
                        }
                        else if (expr.Function is DeltaFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DELTA");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DELTA");
                            }
                        }
                        else if (expr.Function is DiscFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DISC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DISC");
                            }
                        }
                        else if (expr.Function is EDateFunctionInfo)
                        {
                            // Date add-ins such as EDATE and EOMONTH are registered by name just
                            // like the math ones. Nothing about argument types is recorded here.
                            funcIndex = FuncNames.IndexOf("EDATE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("EDATE");
                            }
                        }
                        else if (expr.Function is EffectFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("EFFECT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("EFFECT");
                            }
                        }
                        else if (expr.Function is EoMonthFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("EOMONTH");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("EOMONTH");
                            }
                        }
                        else if (expr.Function is ErfFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ERF");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ERF");
                            }
                        }
                        else if (expr.Function is ErfcFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ERFC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ERFC");
                            }
                        }
                        else if (expr.Function is FactDoubleFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("FACTDOUBLE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("FACTDOUBLE");
                            }
                        }
                        else if (expr.Function is FvScheduleFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("FVSCHEDULE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("FVSCHEDULE");
                            }
                        }
                        else if (expr.Function is GcdFunctionInfo)
                        {
                            // GCD and LCM take variable argument lists, but only the name is
                            // stored here. The arguments travel in fnParams and their number
                            // reaches the call token later.
                            funcIndex = FuncNames.IndexOf("GCD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("GCD");
                            }
                        }
                        else if (expr.Function is GeStepFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("GESTEP");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("GESTEP");
                            }
                        }
                        else if (expr.Function is IntRateFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("INTRATE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("INTRATE");
                            }
                        }
                        else if (expr.Function is IsEvenFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ISEVEN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ISEVEN");
                            }
                        }
                        else if (expr.Function is IsOddFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ISODD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ISODD");
                            }
                        }
                        else if (expr.Function is LcmFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("LCM");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("LCM");
                            }
                        }
                        else if (expr.Function is MRoundFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("MROUND");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("MROUND");
                            }
                        }
                        else if (expr.Function is MultinomialFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("MULTINOMIAL");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("MULTINOMIAL");
                            }
                        }
                        else if (expr.Function is NominalFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("NOMINAL");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("NOMINAL");
                            }
                        }
                        else if (expr.Function is PriceDiscFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("PRICEDISC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("PRICEDISC");
                            }
                        }
                        else if (expr.Function is PriceMatFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("PRICEMAT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("PRICEMAT");
                            }
                        }
                        else if (expr.Function is QuotientFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("QUOTIENT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("QUOTIENT");
                            }
                        }
                        else if (expr.Function is RandBetweenFunctionInfo)
                        {
                            // RANDBETWEEN is stored by name like every other add-in. No
                            // distinction is made for functions without a fixed result.
                            funcIndex = FuncNames.IndexOf("RANDBETWEEN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("RANDBETWEEN");
                            }
                        }
                        else if (expr.Function is ReceivedFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("RECEIVED");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("RECEIVED");
                            }
                        }
                        else if (expr.Function is SeriesSumFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("SERIESSUM");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("SERIESSUM");
                            }
                        }
                        else if (expr.Function is SqrtPiFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("SQRTPI");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("SQRTPI");
                            }
                        }
                        else if (expr.Function is TBillEqFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("TBILLEQ");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("TBILLEQ");
                            }
                        }
                        else if (expr.Function is TBillPriceFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("TBILLPRICE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("TBILLPRICE");
                            }
                        }
                        else if (expr.Function is TBillYieldFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("TBILLYIELD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("TBILLYIELD");
                            }
                        }
                        else if (expr.Function is WeekNumFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("WEEKNUM");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("WEEKNUM");
                            }
                        }
                        else if (expr.Function is AmordegrcFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("AMORDEGRC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("AMORDEGRC");
                            }
                        }
                        else if (expr.Function is AmorlincFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("AMORLINC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("AMORLINC");
                            }
                        }
                        else if (expr.Function is Bin2DecFunctionInfo)
                        {
                            // The base-conversion family, BIN2DEC through OCT2HEX, each uses its
                            // own fixed name. They can be spread across this chain because
                            // position in the list comes from append order, not from the order of
                            // these tests.
                            funcIndex = FuncNames.IndexOf("BIN2DEC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BIN2DEC");
                            }
                        }
                        else if (expr.Function is Bin2HexFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("BIN2HEX");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BIN2HEX");
                            }
                        }
                        else if (expr.Function is Bin2OctFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("BIN2OCT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("BIN2OCT");
                            }
                        }
                        else if (expr.Function is ComplexFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COMPLEX");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COMPLEX");
                            }
                        }
                        else if (expr.Function is ConvertFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("CONVERT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("CONVERT");
                            }
                        }
                        else if (expr.Function is CoupDayBSFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COUPDAYBS");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COUPDAYBS");
                            }
                        }
                        else if (expr.Function is CoupDaysFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COUPDAYS");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COUPDAYS");
                            }
                        }
                        else if (expr.Function is CoupDaysNCFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COUPDAYSNC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COUPDAYSNC");
                            }
                        }
                        else if (expr.Function is CoupNCDFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COUPNCD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COUPNCD");
                            }
                        }
                        else if (expr.Function is CoupNumFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COUPNUM");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COUPNUM");
                            }
                        }
                        else if (expr.Function is CoupPcdFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("COUPPCD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("COUPPCD");
                            }
                        }
                        else if (expr.Function is CumIpmtFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("CUMIPMT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("CUMIPMT");
                            }
                        }
                        else if (expr.Function is CumPrincFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("CUMPRINC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("CUMPRINC");
                            }
                        }
                        else if (expr.Function is Dec2BinFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DEC2BIN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DEC2BIN");
                            }
                        }
                        else if (expr.Function is Dec2HexFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DEC2HEX");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DEC2HEX");
                            }
                        }
                        else if (expr.Function is Dec2OctFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DEC2OCT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DEC2OCT");
                            }
                        }
                        else if (expr.Function is DollarDeFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DOLLARDE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DOLLARDE");
                            }
                        }
                        else if (expr.Function is DollarFrFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DOLLARFR");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DOLLARFR");
                            }
                        }
                        else if (expr.Function is DurationFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("DURATION");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("DURATION");
                            }
                        }
                        else if (expr.Function is EuroFunctionInfo)
                        {
                            // EURO is an ordinary name and goes into FuncNames. Only EUROCONVERT
                            // gets the separate list below.
                            funcIndex = FuncNames.IndexOf("EURO");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("EURO");
                            }
                        }
                        else if (expr.Function is EuroConvertFunctionInfo)
                        {
                            // With freshly created lists excludeIndex is still -1, so EUROCONVERT
                            // takes list 0. Later calls then see EUROCONVERT in list 0 and send
                            // every other name to list 1.
                            if (excludeIndex == (-1))
                            {
                                excludeIndex = 0;
                            }
                            // The token must point at EUROCONVERT's own list, so maxIndex is
                            // overridden here and FuncNames is not used.
                            maxIndex = (short)excludeIndex;
                            funcIndex = ((ArrayList)externNames[excludeIndex]).IndexOf("EUROCONVERT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = ((ArrayList)externNames[excludeIndex]).Add("EUROCONVERT");
                            }
                        }
                        else if (expr.Function is Hex2BinFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("HEX2BIN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("HEX2BIN");
                            }
                        }
                        else if (expr.Function is Hex2DecFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("HEX2DEC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("HEX2DEC");
                            }
                        }
                        else if (expr.Function is Hex2OctFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("HEX2OCT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("HEX2OCT");
                            }
                        }
                        else if (expr.Function is ImAbsFunctionInfo)
                        {
                            // The IM complex-number functions each store their own uppercase name.
                            // IMLOG10 and IMLOG2 are separate entries.
                            funcIndex = FuncNames.IndexOf("IMABS");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMABS");
                            }
                        }
                        else if (expr.Function is ImaginaryFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMAGINARY");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMAGINARY");
                            }
                        }
                        else if (expr.Function is ImArgumentFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMARGUMENT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMARGUMENT");
                            }
                        }
                        else if (expr.Function is ImConjugateFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMCONJUGATE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMCONJUGATE");
                            }
                        }
                        else if (expr.Function is ImCosFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMCOS");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMCOS");
                            }
                        }
                        else if (expr.Function is ImDivFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMDIV");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMDIV");
                            }
                        }
                        else if (expr.Function is ImExpFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMEXP");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMEXP");
                            }
                        }
                        else if (expr.Function is ImLnFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMLN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMLN");
                            }
                        }
                        else if (expr.Function is ImLog10FunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMLOG10");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMLOG10");
                            }
                        }
                        else if (expr.Function is ImLog2FunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMLOG2");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMLOG2");
                            }
                        }
                        else if (expr.Function is ImPowerFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMPOWER");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMPOWER");
                            }
                        }
                        else if (expr.Function is ImProductFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMPRODUCT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMPRODUCT");
                            }
                        }
                        else if (expr.Function is ImRealFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMREAL");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMREAL");
                            }
                        }
                        else if (expr.Function is ImSinFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMSIN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMSIN");
                            }
                        }
                        else if (expr.Function is ImSqrtFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMSQRT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMSQRT");
                            }
                        }
                        else if (expr.Function is ImSubFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMSUB");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMSUB");
                            }
                        }
                        else if (expr.Function is ImSumFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("IMSUM");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("IMSUM");
                            }
                        }
                        else if (expr.Function is MDurationFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("MDURATION");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("MDURATION");
                            }
                        }
                        else if (expr.Function is NetWorkdaysFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("NETWORKDAYS");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("NETWORKDAYS");
                            }
                        }
                        else if (expr.Function is Oct2BinFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("OCT2BIN");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("OCT2BIN");
                            }
                        }
                        else if (expr.Function is Oct2DecFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("OCT2DEC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("OCT2DEC");
                            }
                        }
                        else if (expr.Function is Oct2HexFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("OCT2HEX");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("OCT2HEX");
                            }
                        }
                        else if (expr.Function is OddLPriceFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ODDLPRICE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ODDLPRICE");
                            }
                        }
                        else if (expr.Function is OddFPriceFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ODDFPRICE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ODDFPRICE");
                            }
                        }
                        else if (expr.Function is OddLYieldFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ODDLYIELD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ODDLYIELD");
                            }
                        }
                        else if (expr.Function is OddFYieldFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("ODDFYIELD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("ODDFYIELD");
                            }
                        }
                        else if (expr.Function is PriceFunctionInfo)
                        {
                            // PRICE is tested after the PRICEDISC and PRICEMAT types, and YIELD
                            // after YIELDDISC and YIELDMAT. Under first-match order this only
                            // matters if those types derive from one another.
                            funcIndex = FuncNames.IndexOf("PRICE");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("PRICE");
                            }
                        }
                        else if (expr.Function is WorkdayFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("WORKDAY");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("WORKDAY");
                            }
                        }
                        else if (expr.Function is XirrFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("XIRR");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("XIRR");
                            }
                        }
                        else if (expr.Function is XnpvFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("XNPV");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("XNPV");
                            }
                        }
                        else if (expr.Function is YearFracFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("YEARFRAC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("YEARFRAC");
                            }
                        }
                        else if (expr.Function is YieldDiscFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("YIELDDISC");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("YIELDDISC");
                            }
                        }
                        else if (expr.Function is YieldMatFunctionInfo)
                        {
                            funcIndex = FuncNames.IndexOf("YIELDMAT");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("YIELDMAT");
                            }
                        }
                        else if (expr.Function is YieldFunctionInfo)
                        {
                            // YIELD is the last recognized add-in. Any other non-null function
                            // type falls through to the warning below.
                            funcIndex = FuncNames.IndexOf("YIELD");
                            if (funcIndex == (-1))
                            {
                                funcIndex = FuncNames.Add("YIELD");
                            }
                        }
                        else
                        {
                            // name, sheet, row and column are class fields describing where the
                            // formula comes from. The warning reports the name when one is set,
                            // and the cell location otherwise.
                            if(name != null)
                            {
                                ExcelFormulaWarning(ExcelWarningCode.System, "Custom or External function is notsupported:", name);
                            }                               
                            else
                            {
                                ExcelFormulaWarning(ExcelWarningCode.System, "Custom or External function is not supported:", sheet, row, column);
                            }
                            // Null tells the caller that this node cannot be encoded. Nothing was
                            // added to listBytes, and fnParams keeps its contents on this path.
                            return null;
                        }

                        // Seven header bytes match the writes below: one byte and three shorts,
                        // 1+2+2+2. Each argument array's length is added on top, so arguments of 3
                        // and 9 bytes give 19. The total is kept as a short.
                        short cce = 7;
                        for (int i = 0; i < numFnParams; i++)
                        {
                            // Every fnParams element must be a byte array. The cast throws for
                            // anything else.
                            cce += (short)((byte[])fnParams[i]).Length;
                        }
                        buffer = new byte[cce];
                        MemoryStream stream = new MemoryStream(buffer);
                        writer = new BinaryWriter(stream);
                        // Fixed leading byte of the external-name token. The three shorts that
                        // follow select the list and the name.
                        writer.Write((byte)0x39);
                        // maxIndex selects which of the two externNames lists the name lives in.
                        writer.Write(maxIndex);
                        // The stored position is zero-based, but it is written 1-based: funcIndex
                        // 0 is written as 1.
                        writer.Write((short)(funcIndex+1));
                        writer.Write((short)0);
                        // The argument bytes follow the header in the order they sit in fnParams,
                        // filling the buffer to exactly cce bytes.
                        for (int i = 0; i < numFnParams; i++)
                        {
                            writer.Write((byte[])fnParams[i]);
                        }
                        // The arguments have now been copied into buffer, so fnParams is emptied
                        // to keep later calls from encoding them again.
                        fnParams.Clear();
                    }
                    // buffer holds the nine-byte name token when there are no arguments, or the
                    // header followed by the arguments otherwise.
                    listBytes.Add(buffer);
                    if (numFnParams != 0)
                    {
                        // The call token counts one argument more than fnParams held, covering the
                        // leading external-name token written just before. Two arguments give a
                        // count of 3.
                        SetFn(listBytes, Xlf.ExternCustom, numFnParams + 1);
                    }

                    if (writer != null)
                    {
                        // MemoryStream writes straight into buffer, so its bytes are already
                        // complete before the close. Closing the writer only releases the writer
                        // and its stream.
                        writer.Close();
                    }
                }
            }
            else if (exprItem is UnaryOperatorExpression)
            {
                UnaryOperatorExpression expr = (UnaryOperatorExpression)exprItem;
                // Only negation, unary plus and percent are mapped. Any other unary operator
                // leaves listBytes empty, so the method returns a zero-length array, not null.
                if (expr.Operator is NegateOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Uminus);
                }
                else if (expr.Operator is PlusOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Uplus);
                }
                else if (expr.Operator is PercentOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Percent);
                }
            }
            else if (exprItem is BinaryOperatorExpression)
            {
                BinaryOperatorExpression expr = (BinaryOperatorExpression)exprItem;
                // Twelve binary operators are mapped to Ptg tokens. An unmapped operator produces
                // an empty array in the same way as an unmapped unary one.
                if (expr.Operator is AddOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Add);
                }
                else if (expr.Operator is ConcatenateOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Concat);
                }
                else if (expr.Operator is DivideOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Div);
                }
                else if (expr.Operator is EqualOperatorInfo)
                {
                    SetOp(listBytes, Ptg.EQ);
                }
                else if (expr.Operator is ExponentOperatorInfo)
                {
                    // The exponent operator uses the Ptg.Power token.
                    SetOp(listBytes, Ptg.Power);
                }
                else if (expr.Operator is GreaterThanOrEqualOperatorInfo)
                {
                    // Greater-than-or-equal is tested before greater-than, and the same holds for
                    // the less-than pair. Under else-if order this matters only if one type
                    // derives from the other.
                    SetOp(listBytes, Ptg.GE);
                }
                else if (expr.Operator is GreaterThanOperatorInfo)
                {
                    SetOp(listBytes, Ptg.GT);
                }
                else if (expr.Operator is LessThanOrEqualOperatorInfo)
                {
                    SetOp(listBytes, Ptg.LE);
                }
                else if (expr.Operator is LessThanOperatorInfo)
                {
                    SetOp(listBytes, Ptg.LT);
                }
                else if (expr.Operator is SubtractOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Sub);
                }
                else if (expr.Operator is MultiplyOperatorInfo)
                {
                    SetOp(listBytes, Ptg.Mul);
                }
                else if (expr.Operator is NotEqualOperatorInfo)
                {
                    SetOp(listBytes, Ptg.NE);
                }
            }
            else if (exprItem is NameExpression)
            {
                NameExpression expr = (NameExpression)exprItem;
                // Names cannot be resolved without namedExpressionList, so a null list makes the
                // node unsupported and null is returned.
                if (namedExpressionList != null)
                {
                    // IndexOf returns -1 when the name is absent, and the short cast keeps -1 as
                    // -1.
                    short nameIndex = (short)namedExpressionList.IndexOf(expr.Name);

                    if (nameIndex == -1)
                    {
                        // Falls back to substituteNames. An entry found there stands for a
                        // sheet-level name that is stored in namedExpressionList under a suffixed
                        // form.
                        nameIndex = (short)substituteNames.IndexOf(expr.Name);
                        if (nameIndex != -1)
                        {
                            // The suffixed key is the matched entry, then
                            // Excel.sheetLevelCustomNameSuffix, then the sheet number plus one.
                            // For example, entry "Tax" on sheet 0 becomes "Tax" followed by the
                            // suffix and "1".
                            StringBuilder sb = new StringBuilder(((string)substituteNames[nameIndex]));
                            sb.Append(Excel.sheetLevelCustomNameSuffix);
                            sb.Append(sheet + 1);
                            string name = sb.ToString();

                            // If the suffixed form is not stored either, nameIndex becomes -1
                            // again and the name is encoded as an error below.
                            nameIndex = (short)namedExpressionList.IndexOf(name);

                        }
                    }

                    if (nameIndex != -1)
                    {
                        // The zero-based position found in namedExpressionList is passed to
                        // SetName as it is, together with the caller's token class.
                        SetName(listBytes, nameIndex, tokenClass);
                    }
                    else
                    {
                        // An unresolved name is encoded as the Name error value, so the formula
                        // still converts and keeps its place in the token stream.
                        SetError(listBytes, CalcError.Name);
                    }
                }
                else
                {
                    return null;
                }
            }
            else if (exprItem is ParenthesesExpression)
            {
                // Parentheses get their own token from SetParen. This node kind carries nothing
                // else.
                SetParen(listBytes);
            }
            else
            {
                // Any node kind not handled above makes the whole element unsupported, and the
                // caller receives null.
                return null;
            }

            // Joining is done in two passes: first the total length is summed, then each piece is
            // copied at a running offset. Pieces of 1 and 3 bytes give a 4-byte result, with the
            // second piece starting at offset 1.
            int n = listBytes.Count;
            for (int i = 0; i < n; i++)
            {
                length += ((byte[])listBytes[i]).Length;
            }

            // An empty listBytes gives a zero-length array here. That is the only way the method
            // returns an empty result.
            exprBytes = new byte[length];
            for (int i = 0; i < n; i++)
            {
                ((byte[])listBytes[i]).CopyTo(exprBytes, copyIndex);
                // copyIndex advances by each piece's length, so the pieces sit back to back with
                // no gaps.
                copyIndex += ((byte[])listBytes[i]).Length;
            }

            return exprBytes;
        }
    }
}
