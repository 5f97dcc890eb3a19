/*
 * Turns one function-call token from a binary formula stream into an entry on the expression
 * stack, as part of the partial FormulaParser2 class. The token kind picks one of two layouts: a
 * fixed-arity form that reads only a 16-bit function id, and a variable-arity form that reads a
 * count byte and then a 16-bit id. Known ids become a typed FunctionInfo via AddFunction or a
 * name-only call via AddNamedFunction. Unknown ids leave a placeholder and record a warning. One
 * last path resolves custom or external functions by name, and it returns false when that name
 * cannot be found.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Globalization;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Excel;
using FarPoint.CalcEngine;

internal partial class FormulaParser2
{
	/// <summary>
	/// Reads the rest of a function token from formulaReader and appends the resulting call to
	/// expressionStack, using the stream's position, so it must be called right after the token
	/// kind has been read and before anything else advances the reader. It returns false only when
	/// a custom or external function cannot be resolved, after setting ce from a warning helper.
	/// Unsupported built-in ids still return true, with ce set by the warning, so callers that only
	/// check the return value keep parsing. A tt outside both token groups reads nothing and
	/// returns true. operatorStack is passed in but not read here.
	/// </summary>
	internal bool TryParseFunction(ArrayList expressionStack, Palette tt, ArrayList operatorStack, ArrayList operandFormatStack, ref CalcError ce)
	{
		// The three Palette values in this group share one layout: a 16-bit function id with no
		// argument count in the stream. That is why every call below supplies its own literal
		// count instead of reading one.
		if (tt == Palette.Color33 || tt == Palette.Color65 || tt == Palette.Color97)
		{
			// Only two bytes are read in this branch. Each case below adds nothing more to the
			// reader position, so the next token starts right after this id.
			short num = formulaReader.ReadInt16();
			// The cast does not check whether the id is a defined Xlf member. An id with no
			// matching case goes to the default branch, where it is kept as a raw function
			// expression and reported as unsupported.
			Xlf xlf = (Xlf)num;
			switch (xlf)
			{
				// Each typed case builds a new FunctionInfo and passes the arity the fixed layout
				// implies. ABS gets 1, so a formula like ABS(A1) has the single operand A1 already
				// on the stack when this call runs.
				case Xlf.Abs:
					AddFunction(expressionStack, new AbsFunctionInfo(), 1);
					break;
				case Xlf.Acos:
					AddFunction(expressionStack, new AcosFunctionInfo(), 1);
					break;
				case Xlf.Acosh:
					AddFunction(expressionStack, new AcoshFunctionInfo(), 1);
					break;
				case Xlf.Asin:
					AddFunction(expressionStack, new AsinFunctionInfo(), 1);
					break;
				case Xlf.Asinh:
					AddFunction(expressionStack, new AsinhFunctionInfo(), 1);
					break;
				case Xlf.Atan:
					AddFunction(expressionStack, new AtanFunctionInfo(), 1);
					break;
				case Xlf.Atan2:
					// The two-argument form: for ATAN2(x, y) both operands were pushed before this
					// token, and the literal 2 tells AddFunction how many of them belong to the
					// call.
					AddFunction(expressionStack, new Atan2FunctionInfo(), 2);
					break;
				case Xlf.Atanh:
					AddFunction(expressionStack, new AtanhFunctionInfo(), 1);
					break;
				case Xlf.Binomdist:
					// Four-argument functions such as BINOMDIST use the same fixed layout. The
					// count must match what the stream produced, because nothing else in this
					// token records how many operands precede it.
					AddFunction(expressionStack, new BinomDistFunctionInfo(), 4);
					break;
				case Xlf.Ceiling:
					AddFunction(expressionStack, new CeilingFunctionInfo(), 2);
					break;
				case Xlf.Char:
					AddFunction(expressionStack, new CharFunctionInfo(), 1);
					break;
				case Xlf.Chidist:
					AddFunction(expressionStack, new ChiDistFunctionInfo(), 2);
					break;
				case Xlf.Chiinv:
					AddFunction(expressionStack, new ChiInvFunctionInfo(), 2);
					break;
				case Xlf.Chitest:
					AddFunction(expressionStack, new ChiTestFunctionInfo(), 2);
					break;
				case Xlf.Clean:
					AddFunction(expressionStack, new CleanFunctionInfo(), 1);
					break;
				case Xlf.Code:
					AddFunction(expressionStack, new CodeFunctionInfo(), 1);
					break;
				case Xlf.Columns:
					AddFunction(expressionStack, new ColumnsFunctionInfo(), 1);
					break;
				case Xlf.Combin:
					AddFunction(expressionStack, new CombinFunctionInfo(), 2);
					break;
				case Xlf.Confidence:
					AddFunction(expressionStack, new ConfidenceFunctionInfo(), 3);
					break;
				case Xlf.Correl:
					AddFunction(expressionStack, new CorrelFunctionInfo(), 2);
					break;
				case Xlf.Cos:
					AddFunction(expressionStack, new CosFunctionInfo(), 1);
					break;
				case Xlf.Cosh:
					AddFunction(expressionStack, new CoshFunctionInfo(), 1);
					break;
				case Xlf.Countblank:
					AddFunction(expressionStack, new CountBlankFunctionInfo(), 1);
					break;
				case Xlf.Countif:
					AddFunction(expressionStack, new CountIfFunctionInfo(), 2);
					break;
				case Xlf.Covar:
					AddFunction(expressionStack, new CovarFunctionInfo(), 2);
					break;
				case Xlf.Critbinom:
					AddFunction(expressionStack, new CritBinomFunctionInfo(), 3);
					break;
				case Xlf.Date:
					// DATE takes three operands, for example DATE(2020, 1, 31) with three numbers
					// already pushed. A wrong literal here would make the call take a different
					// set of stack entries than the formula actually built.
					AddFunction(expressionStack, new DateFunctionInfo(), 3);
					break;
				case Xlf.Datedif:
					AddFunction(expressionStack, new DateDifFunctionInfo(), 3);
					break;
				case Xlf.Datevalue:
					AddFunction(expressionStack, new DateValueFunctionInfo(), 1);
					break;
				case Xlf.Day:
					AddFunction(expressionStack, new DayFunctionInfo(), 1);
					break;
				case Xlf.Degrees:
					AddFunction(expressionStack, new DegreesFunctionInfo(), 1);
					break;
				case Xlf.ErrorType:
					AddFunction(expressionStack, new ErrorTypeFunctionInfo(), 1);
					break;
				case Xlf.Even:
					AddFunction(expressionStack, new EvenFunctionInfo(), 1);
					break;
				case Xlf.Exact:
					AddFunction(expressionStack, new ExactFunctionInfo(), 2);
					break;
				case Xlf.Exp:
					AddFunction(expressionStack, new ExpFunctionInfo(), 1);
					break;
				case Xlf.Expondist:
					AddFunction(expressionStack, new ExponDistFunctionInfo(), 3);
					break;
				case Xlf.Fact:
					AddFunction(expressionStack, new FactFunctionInfo(), 1);
					break;
				case Xlf.False:
					// FALSE is one of seven zero-argument entries in this switch, along with NA,
					// NOW, PI, RAND, TODAY and TRUE. For these the count is 0, so the call owns no
					// operands.
					AddFunction(expressionStack, new FalseFunctionInfo(), 0);
					break;
				case Xlf.Fdist:
					AddFunction(expressionStack, new FDistFunctionInfo(), 3);
					break;
				// FIND also appears in the variable-arity switch further down, where its count
				// comes from the stream. This fixed form always passes 3.
				case Xlf.Find:
					AddFunction(expressionStack, new FindFunctionInfo(), 3);
					break;
				case Xlf.Finv:
					AddFunction(expressionStack, new FInvFunctionInfo(), 3);
					break;
				case Xlf.Fisher:
					AddFunction(expressionStack, new FisherFunctionInfo(), 1);
					break;
				case Xlf.Fisherinv:
					AddFunction(expressionStack, new FisherInvFunctionInfo(), 1);
					break;
				case Xlf.Floor:
					AddFunction(expressionStack, new FloorFunctionInfo(), 2);
					break;
				case Xlf.Forecast:
					AddFunction(expressionStack, new ForecastFunctionInfo(), 3);
					break;
				case Xlf.Frequency:
					AddFunction(expressionStack, new FrequencyFunctionInfo(), 2);
					break;
				case Xlf.Ftest:
					AddFunction(expressionStack, new FTestFunctionInfo(), 2);
					break;
				case Xlf.Gammadist:
					AddFunction(expressionStack, new GammaDistFunctionInfo(), 4);
					break;
				case Xlf.Gammainv:
					AddFunction(expressionStack, new GammaInvFunctionInfo(), 3);
					break;
				case Xlf.Gammaln:
					AddFunction(expressionStack, new GammaLnFunctionInfo(), 1);
					break;
				case Xlf.Hour:
					AddFunction(expressionStack, new HourFunctionInfo(), 1);
					break;
				case Xlf.Hypgeomdist:
					AddFunction(expressionStack, new HypGeomDistFunctionInfo(), 4);
					break;
				case Xlf.Int:
					AddFunction(expressionStack, new IntFunctionInfo(), 1);
					break;
				case Xlf.Intercept:
					AddFunction(expressionStack, new InterceptFunctionInfo(), 2);
					break;
				case Xlf.Isblank:
					AddFunction(expressionStack, new IsBlankFunctionInfo(), 1);
					break;
				case Xlf.Iserr:
					AddFunction(expressionStack, new IsErrFunctionInfo(), 1);
					break;
				case Xlf.Iserror:
					AddFunction(expressionStack, new IsErrorFunctionInfo(), 1);
					break;
				case Xlf.Islogical:
					AddFunction(expressionStack, new IsLogicalFunctionInfo(), 1);
					break;
				case Xlf.Isna:
					AddFunction(expressionStack, new IsNAFunctionInfo(), 1);
					break;
				case Xlf.Isnontext:
					AddFunction(expressionStack, new IsNonTextFunctionInfo(), 1);
					break;
				case Xlf.Isnumber:
					AddFunction(expressionStack, new IsNumberFunctionInfo(), 1);
					break;
				case Xlf.Ispmt:
					AddFunction(expressionStack, new IspmtFunctionInfo(), 4);
					break;
				case Xlf.Isref:
					AddFunction(expressionStack, new IsRefFunctionInfo(), 1);
					break;
				case Xlf.Istext:
					AddFunction(expressionStack, new IsTextFunctionInfo(), 1);
					break;
				case Xlf.Large:
					AddFunction(expressionStack, new LargeFunctionInfo(), 2);
					break;
				case Xlf.Len:
					AddFunction(expressionStack, new LenFunctionInfo(), 1);
					break;
				case Xlf.Ln:
					AddFunction(expressionStack, new LnFunctionInfo(), 1);
					break;
				case Xlf.Log10:
					AddFunction(expressionStack, new Log10FunctionInfo(), 1);
					break;
				case Xlf.Loginv:
					AddFunction(expressionStack, new LogInvFunctionInfo(), 3);
					break;
				case Xlf.Lognormdist:
					AddFunction(expressionStack, new LogNormDistFunctionInfo(), 3);
					break;
				case Xlf.Lower:
					AddFunction(expressionStack, new LowerFunctionInfo(), 1);
					break;
				case Xlf.Mdeterm:
					AddFunction(expressionStack, new MDetermFunctionInfo(), 1);
					break;
				case Xlf.Mid:
					AddFunction(expressionStack, new MidFunctionInfo(), 3);
					break;
				case Xlf.Minute:
					AddFunction(expressionStack, new MinuteFunctionInfo(), 1);
					break;
				case Xlf.Minverse:
					AddFunction(expressionStack, new MInverseFunctionInfo(), 1);
					break;
				case Xlf.Mirr:
					AddFunction(expressionStack, new MIrrFunctionInfo(), 3);
					break;
				case Xlf.Mmult:
					AddFunction(expressionStack, new MMultFunctionInfo(), 2);
					break;
				case Xlf.Mod:
					AddFunction(expressionStack, new ModFunctionInfo(), 2);
					break;
				case Xlf.Month:
					AddFunction(expressionStack, new MonthFunctionInfo(), 1);
					break;
				case Xlf.N:
					AddFunction(expressionStack, new NFunctionInfo(), 1);
					break;
				case Xlf.Negbinomdist:
					AddFunction(expressionStack, new NegBinomDistFunctionInfo(), 3);
					break;
				case Xlf.Normdist:
					AddFunction(expressionStack, new NormDistFunctionInfo(), 4);
					break;
				case Xlf.Norminv:
					AddFunction(expressionStack, new NormInvFunctionInfo(), 3);
					break;
				case Xlf.Normsdist:
					AddFunction(expressionStack, new NormSDistFunctionInfo(), 1);
					break;
				case Xlf.Normsinv:
					AddFunction(expressionStack, new NormSInvFunctionInfo(), 1);
					break;
				case Xlf.Na:
					// NA, like the other zero-count entries, can stand alone in a formula; passing
					// 0 means whatever is already on the stack stays with earlier parts of the
					// expression.
					AddFunction(expressionStack, new NAFunctionInfo(), 0);
					break;
				case Xlf.Not:
					AddFunction(expressionStack, new NotFunctionInfo(), 1);
					break;
				case Xlf.Now:
					// NOW, RAND and TODAY are zero-argument calls whose results depend on
					// evaluation time. Here they are only given a FunctionInfo and a count of 0;
					// evaluation happens elsewhere.
					AddFunction(expressionStack, new NowFunctionInfo(), 0);
					break;
				case Xlf.Odd:
					AddFunction(expressionStack, new OddFunctionInfo(), 1);
					break;
				case Xlf.Pearson:
					AddFunction(expressionStack, new PearsonFunctionInfo(), 2);
					break;
				case Xlf.Percentile:
					AddFunction(expressionStack, new PercentileFunctionInfo(), 2);
					break;
				case Xlf.Permut:
					AddFunction(expressionStack, new PermutFunctionInfo(), 2);
					break;
				case Xlf.Pi:
					AddFunction(expressionStack, new PiFunctionInfo(), 0);
					break;
				case Xlf.Poisson:
					AddFunction(expressionStack, new PoissonFunctionInfo(), 3);
					break;
				case Xlf.Power:
					AddFunction(expressionStack, new PowerFunctionInfo(), 2);
					break;
				case Xlf.Proper:
					AddFunction(expressionStack, new ProperFunctionInfo(), 1);
					break;
				case Xlf.Quartile:
					AddFunction(expressionStack, new QuartileFunctionInfo(), 2);
					break;
				case Xlf.Radians:
					AddFunction(expressionStack, new RadiansFunctionInfo(), 1);
					break;
				case Xlf.Rand:
					AddFunction(expressionStack, new RandFunctionInfo(), 0);
					break;
				case Xlf.Replace:
					// REPLACE is one of the four-argument text functions. Like every typed case in
					// this switch, it gets a freshly constructed FunctionInfo, so no instance is
					// shared between two parsed calls.
					AddFunction(expressionStack, new ReplaceFunctionInfo(), 4);
					break;
				case Xlf.Rept:
					AddFunction(expressionStack, new ReptFunctionInfo(), 2);
					break;
				case Xlf.Round:
					AddFunction(expressionStack, new RoundFunctionInfo(), 2);
					break;
				case Xlf.Rounddown:
					AddFunction(expressionStack, new RoundDownFunctionInfo(), 2);
					break;
				case Xlf.Roundup:
					AddFunction(expressionStack, new RoundUpFunctionInfo(), 2);
					break;
				case Xlf.Rows:
					AddFunction(expressionStack, new RowsFunctionInfo(), 1);
					break;
				case Xlf.Rsq:
					AddFunction(expressionStack, new RSqFunctionInfo(), 2);
					break;
				case Xlf.Second:
					AddFunction(expressionStack, new SecondFunctionInfo(), 1);
					break;
				case Xlf.Sign:
					AddFunction(expressionStack, new SignFunctionInfo(), 1);
					break;
				case Xlf.Sin:
					AddFunction(expressionStack, new SinFunctionInfo(), 1);
					break;
				case Xlf.Sinh:
					AddFunction(expressionStack, new SinhFunctionInfo(), 1);
					break;
				case Xlf.Slope:
					AddFunction(expressionStack, new SlopeFunctionInfo(), 2);
					break;
				case Xlf.Sln:
					AddFunction(expressionStack, new SlnFunctionInfo(), 3);
					break;
				case Xlf.Small:
					AddFunction(expressionStack, new SmallFunctionInfo(), 2);
					break;
				case Xlf.Sqrt:
					AddFunction(expressionStack, new SqrtFunctionInfo(), 1);
					break;
				case Xlf.Standardize:
					AddFunction(expressionStack, new StandardizeFunctionInfo(), 3);
					break;
				case Xlf.Steyx:
					AddFunction(expressionStack, new StEyxFunctionInfo(), 2);
					break;
				case Xlf.Sumx2my2:
					AddFunction(expressionStack, new SumX2MY2FunctionInfo(), 2);
					break;
				case Xlf.Sumx2py2:
					AddFunction(expressionStack, new SumX2PY2FunctionInfo(), 2);
					break;
				case Xlf.Sumxmy2:
					AddFunction(expressionStack, new SumXMY2FunctionInfo(), 2);
					break;
				case Xlf.Syd:
					AddFunction(expressionStack, new SydFunctionInfo(), 4);
					break;
				case Xlf.T:
					AddFunction(expressionStack, new TFunctionInfo(), 1);
					break;
				case Xlf.Tan:
					AddFunction(expressionStack, new TanFunctionInfo(), 1);
					break;
				case Xlf.Tanh:
					AddFunction(expressionStack, new TanhFunctionInfo(), 1);
					break;
				case Xlf.Tdist:
					AddFunction(expressionStack, new TDistFunctionInfo(), 3);
					break;
				case Xlf.Time:
					AddFunction(expressionStack, new TimeFunctionInfo(), 3);
					break;
				case Xlf.Timevalue:
					AddFunction(expressionStack, new TimeValueFunctionInfo(), 1);
					break;
				case Xlf.Tinv:
					AddFunction(expressionStack, new TInvFunctionInfo(), 2);
					break;
				case Xlf.Today:
					AddFunction(expressionStack, new TodayFunctionInfo(), 0);
					break;
				case Xlf.Transpose:
					AddFunction(expressionStack, new TransposeFunctionInfo(), 1);
					break;
				case Xlf.Trim:
					AddFunction(expressionStack, new TrimFunctionInfo(), 1);
					break;
				case Xlf.Trimmean:
					AddFunction(expressionStack, new TrimMeanFunctionInfo(), 2);
					break;
				case Xlf.True:
					AddFunction(expressionStack, new TrueFunctionInfo(), 0);
					break;
				case Xlf.Ttest:
					AddFunction(expressionStack, new TTestFunctionInfo(), 4);
					break;
				case Xlf.Type:
					AddFunction(expressionStack, new TypeFunctionInfo(), 1);
					break;
				case Xlf.Upper:
					AddFunction(expressionStack, new UpperFunctionInfo(), 1);
					break;
				case Xlf.Weibull:
					AddFunction(expressionStack, new WeibullFunctionInfo(), 4);
					break;
				case Xlf.Year:
					AddFunction(expressionStack, new YearFunctionInfo(), 1);
					break;
				case Xlf.Value:
					AddFunction(expressionStack, new ValueFunctionInfo(), 1);
					break;
				// The database functions from DCOUNT through DVARP all pass 3 here. They differ
				// only in which FunctionInfo type is built.
				case Xlf.Dcount:
					AddFunction(expressionStack, new DCountFunctionInfo(), 3);
					break;
				case Xlf.Dcounta:
					AddFunction(expressionStack, new DCountAFunctionInfo(), 3);
					break;
				case Xlf.Dget:
					AddFunction(expressionStack, new DGetFunctionInfo(), 3);
					break;
				case Xlf.Dmax:
					AddFunction(expressionStack, new DMaxFunctionInfo(), 3);
					break;
				case Xlf.Dmin:
					AddFunction(expressionStack, new DMinFunctionInfo(), 3);
					break;
				case Xlf.Daverage:
					AddFunction(expressionStack, new DAverageFunctionInfo(), 3);
					break;
				case Xlf.Dproduct:
					AddFunction(expressionStack, new DProductFunctionInfo(), 3);
					break;
				case Xlf.Dstdev:
					AddFunction(expressionStack, new DStDevFunctionInfo(), 3);
					break;
				case Xlf.Dstdevp:
					AddFunction(expressionStack, new DStDevPFunctionInfo(), 3);
					break;
				case Xlf.Dsum:
					AddFunction(expressionStack, new DSumFunctionInfo(), 3);
					break;
				case Xlf.Dvar:
					AddFunction(expressionStack, new DVarFunctionInfo(), 3);
					break;
				case Xlf.Dvarp:
					AddFunction(expressionStack, new DVarPFunctionInfo(), 3);
					break;
				// From here on, ids with no typed FunctionInfo become name-only calls. TEXT is the
				// only named entry in this switch with a count of 2; in the variable-arity switch
				// the same id maps to a typed TextFunctionInfo.
				case Xlf.Text:
					AddNamedFunction(expressionStack, "TEXT", 2);
					break;
				// Every named entry from ABSREF through WINDOWTITLE in this switch passes a count
				// of 1. That includes the name strings that AddNamedFunction receives, which are
				// spelled exactly as written here.
				case Xlf.Absref:
					AddNamedFunction(expressionStack, "ABSREF", 1);
					break;
				case Xlf.ActiveCell:
					AddNamedFunction(expressionStack, "ACTIVECELL", 1);
					break;
				case Xlf.AddBar:
					AddNamedFunction(expressionStack, "ADDBAR", 1);
					break;
				case Xlf.AddCommand:
					AddNamedFunction(expressionStack, "ADDCOMMAND", 1);
					break;
				case Xlf.AddMenu:
					AddNamedFunction(expressionStack, "ADDMENU", 1);
					break;
				case Xlf.AddToolbar:
					AddNamedFunction(expressionStack, "ADDTOOLBAR", 1);
					break;
				case Xlf.AppTitle:
					AddNamedFunction(expressionStack, "APPTITLE", 1);
					break;
				case Xlf.Argument:
					AddNamedFunction(expressionStack, "ARGUMENT", 1);
					break;
				case Xlf.Asc:
					AddNamedFunction(expressionStack, "ASC", 1);
					break;
				case Xlf.Call:
					AddNamedFunction(expressionStack, "CALL", 1);
					break;
				case Xlf.Caller:
					AddNamedFunction(expressionStack, "CALLER", 1);
					break;
				case Xlf.CancelKey:
					AddNamedFunction(expressionStack, "CANCELKEY", 1);
					break;
				// CELL also appears in the variable-arity switch, where the count comes from the
				// token byte. In this fixed form it always passes 1.
				case Xlf.Cell:
					AddNamedFunction(expressionStack, "CELL", 1);
					break;
				case Xlf.CheckCommand:
					AddNamedFunction(expressionStack, "CHECKCOMMAND", 1);
					break;
				case Xlf.CreateObject:
					AddNamedFunction(expressionStack, "CREATEOBJECT", 1);
					break;
				case Xlf.CustomRepeat:
					AddNamedFunction(expressionStack, "CUSTOMREPEAT", 1);
					break;
				case Xlf.CustomUndo:
					AddNamedFunction(expressionStack, "CUSTOMUNDO", 1);
					break;
				case Xlf.Datestring:
					AddNamedFunction(expressionStack, "DATESTRING", 1);
					break;
				case Xlf.Dbcs:
					AddNamedFunction(expressionStack, "DBCS", 1);
					break;
				case Xlf.DeleteBar:
					AddNamedFunction(expressionStack, "DELETEBAR", 1);
					break;
				case Xlf.DeleteCommand:
					AddNamedFunction(expressionStack, "DELETECOMMAND", 1);
					break;
				case Xlf.DeleteMenu:
					AddNamedFunction(expressionStack, "DELETEMENU", 1);
					break;
				case Xlf.DeleteToolbar:
					AddNamedFunction(expressionStack, "DELETETOOLBAR", 1);
					break;
				case Xlf.Deref:
					AddNamedFunction(expressionStack, "DEREF", 1);
					break;
				case Xlf.DialogBox:
					AddNamedFunction(expressionStack, "DIALOGBOX", 1);
					break;
				case Xlf.Directory:
					AddNamedFunction(expressionStack, "DIRECTORY", 1);
					break;
				case Xlf.Documents:
					AddNamedFunction(expressionStack, "DOCUMENTS", 1);
					break;
				case Xlf.EnableCommand:
					AddNamedFunction(expressionStack, "ENABLECOMMAND", 1);
					break;
				case Xlf.EnableTool:
					AddNamedFunction(expressionStack, "ENABLETOOL", 1);
					break;
				case Xlf.Error:
					AddNamedFunction(expressionStack, "ERROR", 1);
					break;
				case Xlf.Evaluate:
					AddNamedFunction(expressionStack, "EVALUATE", 1);
					break;
				case Xlf.Exec:
					AddNamedFunction(expressionStack, "EXEC", 1);
					break;
				case Xlf.Execute:
					AddNamedFunction(expressionStack, "EXECUTE", 1);
					break;
				case Xlf.Fclose:
					AddNamedFunction(expressionStack, "FCLOSE", 1);
					break;
				case Xlf.Files:
					AddNamedFunction(expressionStack, "FILES", 1);
					break;
				case Xlf.Findb:
					AddNamedFunction(expressionStack, "FINDB", 1);
					break;
				case Xlf.Fopen:
					AddNamedFunction(expressionStack, "FOPEN", 1);
					break;
				case Xlf.FormulaConvert:
					AddNamedFunction(expressionStack, "FORMULACONVERT", 1);
					break;
				case Xlf.Fpos:
					AddNamedFunction(expressionStack, "FPOS", 1);
					break;
				case Xlf.Fread:
					AddNamedFunction(expressionStack, "FREAD", 1);
					break;
				case Xlf.Freadln:
					// The string passed to AddNamedFunction is used exactly as written, and it is
					// the text the named call carries. Changing a literal here changes the
					// function name in the parsed result.
					AddNamedFunction(expressionStack, "FREADIN", 1);
					break;
				case Xlf.Fsize:
					AddNamedFunction(expressionStack, "FSIZE", 1);
					break;
				case Xlf.Fwrite:
					AddNamedFunction(expressionStack, "FWRITE", 1);
					break;
				case Xlf.Fwriteln:
					AddNamedFunction(expressionStack, "FWRITELN", 1);
					break;
				case Xlf.GetBar:
					AddNamedFunction(expressionStack, "GETBAR", 1);
					break;
				case Xlf.GetCell:
					AddNamedFunction(expressionStack, "GETCELL", 1);
					break;
				case Xlf.GetChartItem:
					AddNamedFunction(expressionStack, "GETCHARTITEM", 1);
					break;
				case Xlf.GetDef:
					AddNamedFunction(expressionStack, "GETDEF", 1);
					break;
				case Xlf.GetDocument:
					AddNamedFunction(expressionStack, "GETDOCUMENT", 1);
					break;
				case Xlf.GetFormula:
					AddNamedFunction(expressionStack, "GETFORMULA", 1);
					break;
				case Xlf.GetLinkInfo:
					AddNamedFunction(expressionStack, "GETLINKINFO", 1);
					break;
				case Xlf.GetMovie:
					AddNamedFunction(expressionStack, "GETMOVIE", 1);
					break;
				case Xlf.GetName:
					AddNamedFunction(expressionStack, "GETNAME", 1);
					break;
				case Xlf.GetNote:
					AddNamedFunction(expressionStack, "GETNOTE", 1);
					break;
				case Xlf.GetObject:
					AddNamedFunction(expressionStack, "GETOBJECT", 1);
					break;
				case Xlf.GetPivotData:
					AddNamedFunction(expressionStack, "GETPIVOTDATA", 1);
					break;
				case Xlf.GetPivotField:
					AddNamedFunction(expressionStack, "GETPIVOTFIELD", 1);
					break;
				case Xlf.GetPivotItem:
					AddNamedFunction(expressionStack, "GETPIVOTITEM", 1);
					break;
				case Xlf.GetPivotTable:
					AddNamedFunction(expressionStack, "GETPIVOTTABLE", 1);
					break;
				case Xlf.GetTool:
					AddNamedFunction(expressionStack, "GETTOOL", 1);
					break;
				case Xlf.GetToolbar:
					AddNamedFunction(expressionStack, "GETTOOLBAR", 1);
					break;
				case Xlf.GetWindow:
					AddNamedFunction(expressionStack, "GETWINDOW", 1);
					break;
				case Xlf.GetWorkbook:
					AddNamedFunction(expressionStack, "GETWORKBOOK", 1);
					break;
				case Xlf.GetWorkspace:
					AddNamedFunction(expressionStack, "GETWORKSPACE", 1);
					break;
				case Xlf.Goto:
					AddNamedFunction(expressionStack, "GOTO", 1);
					break;
				case Xlf.Group:
					AddNamedFunction(expressionStack, "GROUP", 1);
					break;
				case Xlf.Halt:
					AddNamedFunction(expressionStack, "HALT", 1);
					break;
				case Xlf.Help:
					AddNamedFunction(expressionStack, "HELP", 1);
					break;
				case Xlf.Hyperlink:
					AddNamedFunction(expressionStack, "HYPERLINK", 1);
					break;
				// INDIRECT has a second mapping in the variable-arity switch, with the count read
				// from the stream. This one always passes 1.
				case Xlf.Indirect:
					AddNamedFunction(expressionStack, "INDIRECT", 1);
					break;
				case Xlf.Info:
					AddNamedFunction(expressionStack, "INFO", 1);
					break;
				case Xlf.Initiate:
					AddNamedFunction(expressionStack, "INITIATE", 1);
					break;
				case Xlf.Input:
					AddNamedFunction(expressionStack, "INPUT", 1);
					break;
				case Xlf.LastError:
					AddNamedFunction(expressionStack, "LASTERROR", 1);
					break;
				case Xlf.Leftb:
					AddNamedFunction(expressionStack, "LEFTB", 1);
					break;
				case Xlf.Lenb:
					AddNamedFunction(expressionStack, "LENB", 1);
					break;
				case Xlf.Links:
					AddNamedFunction(expressionStack, "LINKS", 1);
					break;
				case Xlf.Midb:
					AddNamedFunction(expressionStack, "MIDB", 1);
					break;
				case Xlf.MovieCommand:
					AddNamedFunction(expressionStack, "MOVIECOMMAND", 1);
					break;
				case Xlf.Names:
					AddNamedFunction(expressionStack, "NAMES", 1);
					break;
				case Xlf.Note:
					AddNamedFunction(expressionStack, "NOTE", 1);
					break;
				case Xlf.Numberstring:
					AddNamedFunction(expressionStack, "NUMBERSTRING", 1);
					break;
				case Xlf.OpenDialog:
					AddNamedFunction(expressionStack, "OPENDIALOG", 1);
					break;
				case Xlf.OptionsListsGet:
					AddNamedFunction(expressionStack, "OPTIONSLISTSGET", 1);
					break;
				case Xlf.Pause:
					AddNamedFunction(expressionStack, "PAUSE", 1);
					break;
				case Xlf.Phonetic:
					AddNamedFunction(expressionStack, "PHONETIC", 1);
					break;
				case Xlf.PivotAddData:
					AddNamedFunction(expressionStack, "PIVOTADDDATA", 1);
					break;
				case Xlf.Poke:
					AddNamedFunction(expressionStack, "POKE", 1);
					break;
				case Xlf.PressTool:
					AddNamedFunction(expressionStack, "PRESSTOOL", 1);
					break;
				case Xlf.Reftext:
					AddNamedFunction(expressionStack, "REFTEXT", 1);
					break;
				case Xlf.Register:
					AddNamedFunction(expressionStack, "REGISTER", 1);
					break;
				case Xlf.RegisterId:
					AddNamedFunction(expressionStack, "REGISTERID", 1);
					break;
				case Xlf.Relref:
					AddNamedFunction(expressionStack, "RELREF", 1);
					break;
				case Xlf.RenameCommand:
					AddNamedFunction(expressionStack, "RENAMECOMMAND", 1);
					break;
				case Xlf.Replaceb:
					AddNamedFunction(expressionStack, "REPLACEB", 1);
					break;
				case Xlf.Request:
					AddNamedFunction(expressionStack, "REQUEST", 1);
					break;
				case Xlf.ResetToolbar:
					AddNamedFunction(expressionStack, "RESETTOOLBAR", 1);
					break;
				case Xlf.Restart:
					AddNamedFunction(expressionStack, "RESTART", 1);
					break;
				case Xlf.Result:
					AddNamedFunction(expressionStack, "RESULT", 1);
					break;
				case Xlf.Resume:
					AddNamedFunction(expressionStack, "RESUME", 1);
					break;
				case Xlf.Rightb:
					AddNamedFunction(expressionStack, "RIGHTB", 1);
					break;
				// ROW likewise appears again below with a stream-supplied count. Which mapping
				// applies depends only on which token group tt belongs to.
				case Xlf.Row:
					AddNamedFunction(expressionStack, "ROW", 1);
					break;
				case Xlf.SaveDialog:
					AddNamedFunction(expressionStack, "SAVEDIALOG", 1);
					break;
				case Xlf.SaveToolbar:
					AddNamedFunction(expressionStack, "SAVETOOLBAR", 1);
					break;
				case Xlf.ScenarioGet:
					AddNamedFunction(expressionStack, "SCENARIOGET", 1);
					break;
				case Xlf.Searchb:
					AddNamedFunction(expressionStack, "SEARCHB", 1);
					break;
				case Xlf.Selection:
					AddNamedFunction(expressionStack, "SELECTION", 1);
					break;
				case Xlf.Series:
					AddNamedFunction(expressionStack, "SERIES", 1);
					break;
				case Xlf.SetName:
					AddNamedFunction(expressionStack, "SETNAME", 1);
					break;
				case Xlf.SetValue:
					AddNamedFunction(expressionStack, "SETVALUE", 1);
					break;
				case Xlf.ShowBar:
					AddNamedFunction(expressionStack, "SHOWBAR", 1);
					break;
				case Xlf.SpellingCheck:
					AddNamedFunction(expressionStack, "SPELLINGCHECK", 1);
					break;
				case Xlf.Step:
					AddNamedFunction(expressionStack, "STEP", 1);
					break;
				case Xlf.Terminate:
					AddNamedFunction(expressionStack, "TERMINATE", 1);
					break;
				case Xlf.TextBox:
					AddNamedFunction(expressionStack, "TEXTBOX", 1);
					break;
				case Xlf.Textref:
					AddNamedFunction(expressionStack, "TEXTREF", 1);
					break;
				case Xlf.Unregister:
					AddNamedFunction(expressionStack, "UNREGISTER", 1);
					break;
				case Xlf.Usdollar:
					AddNamedFunction(expressionStack, "USDOLLAR", 1);
					break;
				case Xlf.ViewGet:
					AddNamedFunction(expressionStack, "VIEWGET", 1);
					break;
				case Xlf.Volatile:
					AddNamedFunction(expressionStack, "VOLATILE", 1);
					break;
				case Xlf.WindowTitle:
					AddNamedFunction(expressionStack, "WINDOWTITLE", 1);
					break;
				// Any id without a case lands here. Echo is listed after this block but is still a
				// separate case, so it does not reach this code.
				default:
					{
						// The raw id is kept as a function expression together with the current
						// stack depth. That lets the call still appear in the parsed output even
						// though no FunctionInfo exists for it.
						AppendFunctionExpression(expressionStack, (Xlf)num, expressionStack.Count);
						// Warnings go through the sheet-name helper when a sheet name is set, and
						// otherwise through the position helper using the base row and the two
						// base-column fields. The same choice is made at every warning site in
						// this method.
						if (this.sheetName != null)
						{
							// The id is formatted with the invariant culture, so an id of 300
							// always appears as "FuncV:Unsupported function found: 300" whatever
							// the thread's culture. The returned CalcError replaces any value ce
							// held before.
							ce = AddNamedWarning(ExcelWarningCode.UnsupportedFunction, "FuncV:Unsupported function found: " + num.ToString(CultureInfo.InvariantCulture), sheetName);
						}
						else
						{
							// The position form of the same warning. ce is set, but the method
							// still goes on to return true.
							ce = AddPositionWarning(ExcelWarningCode.UnsupportedFunction, "FuncV:Unsupported function found: " + num.ToString(CultureInfo.InvariantCulture), baseRow, baseColumn, this._baseColumn);
						}
						break;
					}
				// Echo reads its id and then adds nothing to the stack and records no warning. The
				// formula continues as if this token carried no function.
				case Xlf.Echo:
					break;
			}
		}
		else if (tt == Palette.Color34 || tt == Palette.Color66 || tt == Palette.Color98)
		{
			// In the variable-arity layout, a count byte comes first and a 16-bit id follows. The
			// order of these two reads matches the order in the stream.
			byte b = formulaReader.ReadByte();
			// num2 is an int holding the 16-bit value just read. The masks below split it into an
			// id and a flag, and work whatever sign the widened value has.
			int num2 = formulaReader.ReadInt16();
			// The low seven bits give the argument count, 0 to 127. For b = 0x83 the count is 3.
			int num_parameters = b & 0x7F;
			// The top bit of the count byte is split off here so it does not inflate
			// num_parameters. For b = 0x83 this is true; for b = 0x03 it is false.
			bool b_cmdEquiv = (b & 0x80) == 0x80;
			// num3 keeps the low 15 bits of the id. This is the value used for the Xlf lookup and
			// for the value compared against 255 below.
			int num3 = num2 & 0x7FFF;
			// num4 isolates the top bit of the id. When it is set, the id is looked up in the
			// ValueCode table instead of Xlf.
			int num4 = num2 & 0x8000;
			// Example: a two-byte value 0x8003 gives num3 = 3 and num4 = 0x8000, so this branch is
			// taken. A value of 0x0004 gives num3 = 4 and num4 = 0, so the Xlf switch handles it.
			if (num4 == 0x8000)
			{
				// Masking with 0xFFFF keeps the full 16-bit id in the range 0 to 65535. With the
				// top bit set this is 32768 plus num3, which is why every ValueCode case below is
				// 32768 or higher; for 0x8003 it is 32771.
				int num5 = num2 & 0xFFFF;
				// Every id in this branch records the command-equivalent warning before the
				// lookup, including ids that then match a name. The message uses num3, the id
				// without its top bit.
				if (this.sheetName != null)
				{
					// The message shows num3 rather than num5. For 0x8003 it reads
					// "FuncVarV:Command-equivalent functions not supported: 3".
					ce = AddNamedWarning(ExcelWarningCode.UnsupportedFunction, "FuncVarV:Command-equivalent functions not supported: " + num3.ToString(CultureInfo.InvariantCulture), sheetName);
				}
				else
				{
					// The position-based form of the same warning. ce is set in both forms, and
					// the method still returns true from this branch.
					ce = AddPositionWarning(ExcelWarningCode.UnsupportedFunction, "FuncVarV:Command-equivalent functions not supported: " + num3.ToString(CultureInfo.InvariantCulture), baseRow, baseColumn, this._baseColumn);
				}

				// Continuing the 0x8003 example, num5 = 32771 matches Code32771, so a named call
				// "CLOSEALL" with the byte's count is added. Unlike the fixed-arity switch, every
				// case here passes num_parameters from the stream.
				switch ((ValueCode)num5)
				{
					// Each case here adds a name-only call and never a typed FunctionInfo. So
					// these commands are kept as named calls, each carrying its stream-supplied
					// argument count.
					case ValueCode.Code32798:
						AddNamedFunction(expressionStack, "A1R1C1", num_parameters);
						break;
					case ValueCode.Code32871:
						AddNamedFunction(expressionStack, "ACTIVATE", num_parameters);
						break;
					case ValueCode.Code32872:
						AddNamedFunction(expressionStack, "ACTIVATENEXT", num_parameters);
						break;
					case ValueCode.Code32873:
						AddNamedFunction(expressionStack, "ACTIVATEPREV", num_parameters);
						break;
					case ValueCode.Code33244:
						AddNamedFunction(expressionStack, "ACTIVECELLFONT", num_parameters);
						break;
					case ValueCode.Code32849:
						AddNamedFunction(expressionStack, "ADDARROW", num_parameters);
						break;
					case ValueCode.Code33158:
						AddNamedFunction(expressionStack, "ADDCHARTAUTOFORMAT", num_parameters);
						break;
					case ValueCode.Code33089:
						AddNamedFunction(expressionStack, "ADDINMANAGER", num_parameters);
						break;
					case ValueCode.Code33219:
						AddNamedFunction(expressionStack, "ADDLISTITEM", num_parameters);
						break;
					case ValueCode.Code32843:
						AddNamedFunction(expressionStack, "ADDOVERLAY", num_parameters);
						break;
					case ValueCode.Code33045:
						AddNamedFunction(expressionStack, "ADDTOOL", num_parameters);
						break;
					case ValueCode.Code32886:
						AddNamedFunction(expressionStack, "ALERT", num_parameters);
						break;
					case ValueCode.Code32811:
						AddNamedFunction(expressionStack, "ALIGNMENT", num_parameters);
						break;
					case ValueCode.Code32893:
						AddNamedFunction(expressionStack, "APPACTIVATE", num_parameters);
						break;
					case ValueCode.Code33237:
						AddNamedFunction(expressionStack, "APPACTIVATEMICROSOFT", num_parameters);
						break;
					case ValueCode.Code32901:
						AddNamedFunction(expressionStack, "APPLYNAMES", num_parameters);
						break;
					case ValueCode.Code32980:
						AddNamedFunction(expressionStack, "APPLYSTYLE", num_parameters);
						break;
					case ValueCode.Code32941:
						AddNamedFunction(expressionStack, "APPMAXIMIZE", num_parameters);
						break;
					case ValueCode.Code32940:
						AddNamedFunction(expressionStack, "APPMINIMIZE", num_parameters);
						break;
					case ValueCode.Code32938:
						AddNamedFunction(expressionStack, "APPMOVE", num_parameters);
						break;
					case ValueCode.Code32937:
						AddNamedFunction(expressionStack, "APPRESTORE", num_parameters);
						break;
					case ValueCode.Code32939:
						AddNamedFunction(expressionStack, "APPSIZE", num_parameters);
						break;
					case ValueCode.Code32780:
						AddNamedFunction(expressionStack, "ARRANGEALL", num_parameters);
						break;
					case ValueCode.Code32981:
						AddNamedFunction(expressionStack, "ASSIGNTOOBJECT", num_parameters);
						break;
					case ValueCode.Code33061:
						AddNamedFunction(expressionStack, "ASSIGNTOTOOL", num_parameters);
						break;
					case ValueCode.Code32848:
						AddNamedFunction(expressionStack, "ATTACHTEXT", num_parameters);
						break;
					case ValueCode.Code33091:
						AddNamedFunction(expressionStack, "ATTACHTOOLBARS", num_parameters);
						break;
					case ValueCode.Code32987:
						AddNamedFunction(expressionStack, "ATTRIBUTES", num_parameters);
						break;
					case ValueCode.Code33161:
						AddNamedFunction(expressionStack, "AUTOOUTLINE", num_parameters);
						break;
					case ValueCode.Code32846:
						AddNamedFunction(expressionStack, "AXES", num_parameters);
						break;
					case ValueCode.Code32768:
						AddNamedFunction(expressionStack, "BEEP", num_parameters);
						break;
					case ValueCode.Code32813:
						AddNamedFunction(expressionStack, "BORDER", num_parameters);
						break;
					case ValueCode.Code32942:
						AddNamedFunction(expressionStack, "BRINGTOFRONT", num_parameters);
						break;
					case ValueCode.Code32935:
						AddNamedFunction(expressionStack, "CALCULATEDOCUMENT", num_parameters);
						break;
					case ValueCode.Code32799:
						AddNamedFunction(expressionStack, "CALCULATENOW", num_parameters);
						break;
					case ValueCode.Code32800:
						AddNamedFunction(expressionStack, "CALCULATION", num_parameters);
						break;
					case ValueCode.Code32888:
						AddNamedFunction(expressionStack, "CANCELCOPY", num_parameters);
						break;
					case ValueCode.Code32814:
						AddNamedFunction(expressionStack, "CELLPROTECTION", num_parameters);
						break;
					case ValueCode.Code32934:
						AddNamedFunction(expressionStack, "CHANGELINK", num_parameters);
						break;
					case ValueCode.Code33160:
						AddNamedFunction(expressionStack, "CHARTADDDATA", num_parameters);
						break;
					case ValueCode.Code33118:
						AddNamedFunction(expressionStack, "CHARTTREND", num_parameters);
						break;
					case ValueCode.Code33056:
						AddNamedFunction(expressionStack, "CHARTWIZARD", num_parameters);
						break;
					case ValueCode.Code33203:
						AddNamedFunction(expressionStack, "CHECKBOXPROPERTIES", num_parameters);
						break;
					case ValueCode.Code32820:
						AddNamedFunction(expressionStack, "CLEAR", num_parameters);
						break;
					case ValueCode.Code33217:
						AddNamedFunction(expressionStack, "CLEAROUTLINE", num_parameters);
						break;
					case ValueCode.Code33236:
						AddNamedFunction(expressionStack, "CLEARROUTINGSLIP", num_parameters);
						break;
					case ValueCode.Code32784:
						AddNamedFunction(expressionStack, "CLOSE", num_parameters);
						break;
					case ValueCode.Code32771:
						AddNamedFunction(expressionStack, "CLOSEALL", num_parameters);
						break;
					case ValueCode.Code32929:
						AddNamedFunction(expressionStack, "COLORPALETTE", num_parameters);
						break;
					case ValueCode.Code32815:
						AddNamedFunction(expressionStack, "COLUMNWIDTH", num_parameters);
						break;
					case ValueCode.Code32841:
						AddNamedFunction(expressionStack, "COMBINATION", num_parameters);
						break;
					case ValueCode.Code32959:
						AddNamedFunction(expressionStack, "CONSOLIDATE", num_parameters);
						break;
					case ValueCode.Code33065:
						AddNamedFunction(expressionStack, "CONSTRAINNUMERIC", num_parameters);
						break;
					case ValueCode.Code32818:
						AddNamedFunction(expressionStack, "COPY", num_parameters);
						break;
					case ValueCode.Code32915:
						AddNamedFunction(expressionStack, "COPYCHART", num_parameters);
						break;
					case ValueCode.Code32876:
						AddNamedFunction(expressionStack, "COYPPICTURE", num_parameters);
						break;
					case ValueCode.Code33063:
						AddNamedFunction(expressionStack, "COPYTOOL", num_parameters);
						break;
					case ValueCode.Code32830:
						AddNamedFunction(expressionStack, "CREATENAMES", num_parameters);
						break;
					case ValueCode.Code32985:
						AddNamedFunction(expressionStack, "CREATEPUBLISHER", num_parameters);
						break;
					case ValueCode.Code33044:
						AddNamedFunction(expressionStack, "CUSTOMIZETOOLBAR", num_parameters);
						break;
					case ValueCode.Code32817:
						AddNamedFunction(expressionStack, "CUT", num_parameters);
						break;
					case ValueCode.Code32804:
						AddNamedFunction(expressionStack, "DATADELETE", num_parameters);
						break;
					case ValueCode.Code32802:
						AddNamedFunction(expressionStack, "DATAFIND", num_parameters);
						break;
					case ValueCode.Code32867:
						AddNamedFunction(expressionStack, "DATAFINDNEXT", num_parameters);
						break;
					case ValueCode.Code32868:
						AddNamedFunction(expressionStack, "DATAFINDPREV", num_parameters);
						break;
					case ValueCode.Code32914:
						AddNamedFunction(expressionStack, "DATAFORM", num_parameters);
						break;
					case ValueCode.Code33147:
						AddNamedFunction(expressionStack, "DATALABEL", num_parameters);
						break;
					case ValueCode.Code32808:
						AddNamedFunction(expressionStack, "DATASERIES", num_parameters);
						break;
					case ValueCode.Code32829:
						AddNamedFunction(expressionStack, "DEFINENAME", num_parameters);
						break;
					case ValueCode.Code32997:
						AddNamedFunction(expressionStack, "DEFINESTYLE", num_parameters);
						break;
					case ValueCode.Code32894:
						AddNamedFunction(expressionStack, "DELETEARROW", num_parameters);
						break;
					case ValueCode.Code33159:
						AddNamedFunction(expressionStack, "DELETECHARTAUTOFORMAT", num_parameters);
						break;
					case ValueCode.Code32879:
						AddNamedFunction(expressionStack, "DELETEFORMAT", num_parameters);
						break;
					case ValueCode.Code32878:
						AddNamedFunction(expressionStack, "DELETENAME", num_parameters);
						break;
					case ValueCode.Code32921:
						AddNamedFunction(expressionStack, "DELETEOVERLAY", num_parameters);
						break;
					case ValueCode.Code32930:
						AddNamedFunction(expressionStack, "DELETESTYLE", num_parameters);
						break;
					case ValueCode.Code33057:
						AddNamedFunction(expressionStack, "DELETETOOL", num_parameters);
						break;
					case ValueCode.Code32971:
						AddNamedFunction(expressionStack, "DEMOTE", num_parameters);
						break;
					case ValueCode.Code32908:
						AddNamedFunction(expressionStack, "DISABLEINPUT", num_parameters);
						break;
					case ValueCode.Code32795:
						AddNamedFunction(expressionStack, "DISPLAY", num_parameters);
						break;
					case ValueCode.Code32979:
						AddNamedFunction(expressionStack, "DUPLICATE", num_parameters);
						break;
					// ECHO is mapped to a named call here, while the Xlf.Echo case in the
					// fixed-arity switch adds nothing. The two token groups do not treat an echo
					// id the same way.
					case ValueCode.Code32909:
						AddNamedFunction(expressionStack, "ECHO", num_parameters);
						break;
					case ValueCode.Code33206:
						AddNamedFunction(expressionStack, "EDITBOXPROPERTIES", num_parameters);
						break;
					case ValueCode.Code32991:
						AddNamedFunction(expressionStack, "EDITCOLOR", num_parameters);
						break;
					case ValueCode.Code32822:
						AddNamedFunction(expressionStack, "EDITDELETE", num_parameters);
						break;
					case ValueCode.Code33019:
						AddNamedFunction(expressionStack, "EDTIONOPTIONS", num_parameters);
						break;
					case ValueCode.Code33046:
						AddNamedFunction(expressionStack, "EDITOBJECT", num_parameters);
						break;
					case ValueCode.Code32858:
						AddNamedFunction(expressionStack, "EDITREPEAT", num_parameters);
						break;
					case ValueCode.Code32996:
						AddNamedFunction(expressionStack, "EDITSERIES", num_parameters);
						break;
					case ValueCode.Code33111:
						AddNamedFunction(expressionStack, "EDITTOOL", num_parameters);
						break;
					case ValueCode.Code33212:
						AddNamedFunction(expressionStack, "ENABLEOBJECT", num_parameters);
						break;
					case ValueCode.Code33245:
						AddNamedFunction(expressionStack, "ENABLETIPWIZARD", num_parameters);
						break;
					case ValueCode.Code33011:
						AddNamedFunction(expressionStack, "ENTERDATA", num_parameters);
						break;
					// The name ERROR is also produced by Xlf.Error in the fixed-arity switch. Here
					// the count comes from the token byte, not the literal 1 used there.
					case ValueCode.Code32933:
						AddNamedFunction(expressionStack, "ERROR", num_parameters);
						break;
					case ValueCode.Code33231:
						AddNamedFunction(expressionStack, "ERRORBORX", num_parameters);
						break;
					case ValueCode.Code33232:
						AddNamedFunction(expressionStack, "ERRORBARY", num_parameters);
						break;
					case ValueCode.Code33036:
						AddNamedFunction(expressionStack, "EXTENDPOLYGON", num_parameters);
						break;
					case ValueCode.Code32803:
						AddNamedFunction(expressionStack, "EXTRACT", num_parameters);
						break;
					case ValueCode.Code32912:
						AddNamedFunction(expressionStack, "FILECLOSE", num_parameters);
						break;
					case ValueCode.Code32774:
						AddNamedFunction(expressionStack, "FILEDELETE", num_parameters);
						break;
					case ValueCode.Code33042:
						AddNamedFunction(expressionStack, "FILLAUTO", num_parameters);
						break;
					case ValueCode.Code32825:
						AddNamedFunction(expressionStack, "FILLDOWN", num_parameters);
						break;
					case ValueCode.Code32968:
						AddNamedFunction(expressionStack, "FILLGROUP", num_parameters);
						break;
					case ValueCode.Code32920:
						AddNamedFunction(expressionStack, "FILLLEFT", num_parameters);
						break;
					case ValueCode.Code32824:
						AddNamedFunction(expressionStack, "FILLRIGHT", num_parameters);
						break;
					case ValueCode.Code32919:
						AddNamedFunction(expressionStack, "FILLUP", num_parameters);
						break;
					case ValueCode.Code33069:
						AddNamedFunction(expressionStack, "FILLWORKGROUP", num_parameters);
						break;
					case ValueCode.Code33215:
						AddNamedFunction(expressionStack, "FILTER", num_parameters);
						break;
					case ValueCode.Code33138:
						AddNamedFunction(expressionStack, "FILTERADVANCED", num_parameters);
						break;
					case ValueCode.Code33216:
						AddNamedFunction(expressionStack, "FILTERSHOWALL", num_parameters);
						break;
					case ValueCode.Code33243:
						AddNamedFunction(expressionStack, "FINDFILE", num_parameters);
						break;
					case ValueCode.Code32794:
						AddNamedFunction(expressionStack, "FONT", num_parameters);
						break;
					case ValueCode.Code33149:
						AddNamedFunction(expressionStack, "FONTPROPERTIES", num_parameters);
						break;
					case ValueCode.Code33037:
						AddNamedFunction(expressionStack, "FORMATAUTO", num_parameters);
						break;
					case ValueCode.Code33233:
						AddNamedFunction(expressionStack, "FORMATCHART", num_parameters);
						break;
					case ValueCode.Code33191:
						AddNamedFunction(expressionStack, "FORMATCHARTTYPE", num_parameters);
						break;
					case ValueCode.Code32918:
						AddNamedFunction(expressionStack, "FORMATFONT", num_parameters);
						break;
					case ValueCode.Code32856:
						AddNamedFunction(expressionStack, "FORMATLEGEND", num_parameters);
						break;
					case ValueCode.Code32993:
						AddNamedFunction(expressionStack, "FORMATMAIN", num_parameters);
						break;
					case ValueCode.Code32896:
						AddNamedFunction(expressionStack, "FORMATMOVE", num_parameters);
						break;
					case ValueCode.Code32810:
						AddNamedFunction(expressionStack, "FORMATNUMBER", num_parameters);
						break;
					case ValueCode.Code32994:
						AddNamedFunction(expressionStack, "FORMATOVERLAY", num_parameters);
						break;
					case ValueCode.Code33035:
						AddNamedFunction(expressionStack, "FORMATSHAPE", num_parameters);
						break;
					case ValueCode.Code32897:
						AddNamedFunction(expressionStack, "FORMATSIZE", num_parameters);
						break;
					case ValueCode.Code32857:
						AddNamedFunction(expressionStack, "FORMATTEXT", num_parameters);
						break;
					case ValueCode.Code32864:
						AddNamedFunction(expressionStack, "FORMULA", num_parameters);
						break;
					case ValueCode.Code32866:
						AddNamedFunction(expressionStack, "FORMULAARRAY", num_parameters);
						break;
					case ValueCode.Code32865:
						AddNamedFunction(expressionStack, "FORMULAFILL", num_parameters);
						break;
					case ValueCode.Code32832:
						AddNamedFunction(expressionStack, "FORMULAFIND", num_parameters);
						break;
					case ValueCode.Code32869:
						AddNamedFunction(expressionStack, "FORMULAFINDNEXT", num_parameters);
						break;
					case ValueCode.Code32870:
						AddNamedFunction(expressionStack, "FORMULAFINDPREV", num_parameters);
						break;
					case ValueCode.Code32831:
						AddNamedFunction(expressionStack, "FORMULAGOTO", num_parameters);
						break;
					case ValueCode.Code32898:
						AddNamedFunction(expressionStack, "FORMULAREPLACE", num_parameters);
						break;
					case ValueCode.Code32903:
						AddNamedFunction(expressionStack, "FREEZEPANES", num_parameters);
						break;
					case ValueCode.Code32783:
						AddNamedFunction(expressionStack, "FULL", num_parameters);
						break;
					case ValueCode.Code33184:
						AddNamedFunction(expressionStack, "FULLSCREEN", num_parameters);
						break;
					case ValueCode.Code33218:
						AddNamedFunction(expressionStack, "FUNCTIONWIZARD", num_parameters);
						break;
					case ValueCode.Code32961:
						AddNamedFunction(expressionStack, "GALLERY3DAREA", num_parameters);
						break;
					case ValueCode.Code33040:
						AddNamedFunction(expressionStack, "GALLERY3DBAR", num_parameters);
						break;
					case ValueCode.Code32962:
						AddNamedFunction(expressionStack, "GALLERY3DCOLUMN", num_parameters);
						break;
					case ValueCode.Code32963:
						AddNamedFunction(expressionStack, "GALLERY3DLINE", num_parameters);
						break;
					case ValueCode.Code32964:
						AddNamedFunction(expressionStack, "GALLERY3DPIE", num_parameters);
						break;
					case ValueCode.Code33041:
						AddNamedFunction(expressionStack, "GALLGALLERY3DSURFACE", num_parameters);
						break;
					case ValueCode.Code32835:
						AddNamedFunction(expressionStack, "GALLERYAREA", num_parameters);
						break;
					case ValueCode.Code32836:
						AddNamedFunction(expressionStack, "GALLERYBAR", num_parameters);
						break;
					case ValueCode.Code32837:
						AddNamedFunction(expressionStack, "GALLERYCOLUMN", num_parameters);
						break;
					case ValueCode.Code33156:
						AddNamedFunction(expressionStack, "GALLERYCUSTOM", num_parameters);
						break;
					case ValueCode.Code33112:
						AddNamedFunction(expressionStack, "GALLERYDOUGHNUT ", num_parameters);
						break;
					case ValueCode.Code32838:
						AddNamedFunction(expressionStack, "GALLERYLINE", num_parameters);
						break;
					case ValueCode.Code32839:
						AddNamedFunction(expressionStack, "GALLERYPIE", num_parameters);
						break;
					case ValueCode.Code33017:
						AddNamedFunction(expressionStack, "GALLERYRADAR", num_parameters);
						break;
					case ValueCode.Code32840:
						AddNamedFunction(expressionStack, "GALLERYSCATTE", num_parameters);
						break;
					case ValueCode.Code32966:
						AddNamedFunction(expressionStack, "GOALSEEK", num_parameters);
						break;
					case ValueCode.Code32844:
						AddNamedFunction(expressionStack, "GRIDLINES", num_parameters);
						break;
					case ValueCode.Code32861:
						AddNamedFunction(expressionStack, "HIDE", num_parameters);
						break;
					case ValueCode.Code33210:
						AddNamedFunction(expressionStack, "HIDEDIALOG", num_parameters);
						break;
					case ValueCode.Code32983:
						AddNamedFunction(expressionStack, "HIDEOBJECT", num_parameters);
						break;
					case ValueCode.Code32881:
						AddNamedFunction(expressionStack, "HLINE", num_parameters);
						break;
					case ValueCode.Code32883:
						AddNamedFunction(expressionStack, "HPAGE", num_parameters);
						break;
					case ValueCode.Code32885:
						AddNamedFunction(expressionStack, "HSCROLL", num_parameters);
						break;
					case ValueCode.Code32823:
						AddNamedFunction(expressionStack, "INSERT", num_parameters);
						break;
					case ValueCode.Code33027:
						AddNamedFunction(expressionStack, "INSERTOBJECT", num_parameters);
						break;
					case ValueCode.Code33110:
						AddNamedFunction(expressionStack, "INSERTPICTURE", num_parameters);
						break;
					case ValueCode.Code33148:
						AddNamedFunction(expressionStack, "INSERTTITLE", num_parameters);
						break;
					case ValueCode.Code32860:
						AddNamedFunction(expressionStack, "JUSTIFY", num_parameters);
						break;
					case ValueCode.Code33204:
						AddNamedFunction(expressionStack, "LABELPROPERTIE", num_parameters);
						break;
					case ValueCode.Code32847:
						AddNamedFunction(expressionStack, "LEGEND", num_parameters);
						break;
					case ValueCode.Code33008:
						AddNamedFunction(expressionStack, "LINEPRINT", num_parameters);
						break;
					case ValueCode.Code33208:
						AddNamedFunction(expressionStack, "LINKCOMBO", num_parameters);
						break;
					case ValueCode.Code33192:
						AddNamedFunction(expressionStack, "LINKFORMAT", num_parameters);
						break;
					case ValueCode.Code33205:
						AddNamedFunction(expressionStack, "LISTBOXPROPERTIES", num_parameters);
						break;
					case ValueCode.Code32911:
						AddNamedFunction(expressionStack, "LISTNAMES", num_parameters);
						break;
					case ValueCode.Code33150:
						AddNamedFunction(expressionStack, "MACROOPTIONS", num_parameters);
						break;
					case ValueCode.Code33141:
						AddNamedFunction(expressionStack, "MAILADDMAILER", num_parameters);
						break;
					case ValueCode.Code33142:
						AddNamedFunction(expressionStack, "MAILDELETEMAILER", num_parameters);
						break;
					case ValueCode.Code33238:
						AddNamedFunction(expressionStack, "MAILEDITMAILER", num_parameters);
						break;
					case ValueCode.Code33145:
						AddNamedFunction(expressionStack, "MAILFORWARD", num_parameters);
						break;
					case ValueCode.Code33235:
						AddNamedFunction(expressionStack, "MAILLOGOFF", num_parameters);
						break;
					case ValueCode.Code33107:
						AddNamedFunction(expressionStack, "MAILLOGO", num_parameters);
						break;
					case ValueCode.Code33146:
						AddNamedFunction(expressionStack, "MAILNEXTLETTER", num_parameters);
						break;
					case ValueCode.Code33143:
						AddNamedFunction(expressionStack, "MAILREPLY", num_parameters);
						break;
					case ValueCode.Code33144:
						AddNamedFunction(expressionStack, "MAILREPLYALL", num_parameters);
						break;
					case ValueCode.Code33250:
						AddNamedFunction(expressionStack, "MAILSENDMAILER", num_parameters);
						break;
					case ValueCode.Code32853:
						AddNamedFunction(expressionStack, "MAINCHART", num_parameters);
						break;
					case ValueCode.Code32953:
						AddNamedFunction(expressionStack, "MAINCHARTTYPE", num_parameters);
						break;
					case ValueCode.Code33090:
						AddNamedFunction(expressionStack, "MENUEDITOR", num_parameters);
						break;
					case ValueCode.Code33018:
						AddNamedFunction(expressionStack, "MERGESTYLES", num_parameters);
						break;
					case ValueCode.Code32890:
						AddNamedFunction(expressionStack, "MESSAGE", num_parameters);
						break;
					case ValueCode.Code33030:
						AddNamedFunction(expressionStack, "MOVE", num_parameters);
						break;
					case ValueCode.Code33058:
						AddNamedFunction(expressionStack, "MOVETOOL", num_parameters);
						break;
					case ValueCode.Code32887:
						AddNamedFunction(expressionStack, "NEW", num_parameters);
						break;
					case ValueCode.Code32779:
						AddNamedFunction(expressionStack, "NEWWINDOW", num_parameters);
						break;
					// NOTE also appears among the fixed-arity named entries. Identical name
					// strings from different id tables yield the same kind of named call.
					case ValueCode.Code32922:
						AddNamedFunction(expressionStack, "NOTE", num_parameters);
						break;
					case ValueCode.Code32975:
						AddNamedFunction(expressionStack, "OBJECTPROPERTIES", num_parameters);
						break;
					case ValueCode.Code32982:
						AddNamedFunction(expressionStack, "OBJECTPROTECTION", num_parameters);
						break;
					case ValueCode.Code32907:
						AddNamedFunction(expressionStack, "ONDATA", num_parameters);
						break;
					case ValueCode.Code33047:
						AddNamedFunction(expressionStack, "ONDOUBLECLICK", num_parameters);
						break;
					case ValueCode.Code33048:
						AddNamedFunction(expressionStack, "ONENTRY", num_parameters);
						break;
					case ValueCode.Code32936:
						AddNamedFunction(expressionStack, "ONKEY", num_parameters);
						break;
					case ValueCode.Code32995:
						AddNamedFunction(expressionStack, "ONRECALC", num_parameters);
						break;
					case ValueCode.Code33239:
						AddNamedFunction(expressionStack, "ONSHEET", num_parameters);
						break;
					case ValueCode.Code32916:
						AddNamedFunction(expressionStack, "ONTIME", num_parameters);
						break;
					case ValueCode.Code32906:
						AddNamedFunction(expressionStack, "ONWINDOW ", num_parameters);
						break;
					case ValueCode.Code32769:
						AddNamedFunction(expressionStack, "OPEN", num_parameters);
						break;
					case ValueCode.Code32770:
						AddNamedFunction(expressionStack, "OPENLINKS", num_parameters);
						break;
					case ValueCode.Code32956:
						AddNamedFunction(expressionStack, "OPENMAIL", num_parameters);
						break;
					case ValueCode.Code33209:
						AddNamedFunction(expressionStack, "OPENTEXT", num_parameters);
						break;
					case ValueCode.Code33086:
						AddNamedFunction(expressionStack, "OPTIONSCALCULATION", num_parameters);
						break;
					case ValueCode.Code33093:
						AddNamedFunction(expressionStack, "OPTIONSCHART", num_parameters);
						break;
					case ValueCode.Code33087:
						AddNamedFunction(expressionStack, "OPTIONSEDIT", num_parameters);
						break;
					case ValueCode.Code33124:
						AddNamedFunction(expressionStack, "OPTIONSGENERAL", num_parameters);
						break;
					case ValueCode.Code33226:
						AddNamedFunction(expressionStack, "OPTIONSLISTSADD", num_parameters);
						break;
					case ValueCode.Code33227:
						AddNamedFunction(expressionStack, "OPTIONSLISTSDELETE", num_parameters);
						break;
					case ValueCode.Code33123:
						AddNamedFunction(expressionStack, "OPTIONSTRANSITION", num_parameters);
						break;
					case ValueCode.Code33088:
						AddNamedFunction(expressionStack, "OPTIONSVIEW", num_parameters);
						break;
					case ValueCode.Code32910:
						AddNamedFunction(expressionStack, "OUTLINE", num_parameters);
						break;
					case ValueCode.Code32854:
						AddNamedFunction(expressionStack, "OVERLAY", num_parameters);
						break;
					case ValueCode.Code32954:
						AddNamedFunction(expressionStack, "OVERLAYCHARTTYPE", num_parameters);
						break;
					case ValueCode.Code32775:
						AddNamedFunction(expressionStack, "PAGESETUP", num_parameters);
						break;
					case ValueCode.Code32859:
						AddNamedFunction(expressionStack, "PARSE", num_parameters);
						break;
					case ValueCode.Code32819:
						AddNamedFunction(expressionStack, "PASTE", num_parameters);
						break;
					case ValueCode.Code32892:
						AddNamedFunction(expressionStack, "PASTELINK", num_parameters);
						break;
					case ValueCode.Code33020:
						AddNamedFunction(expressionStack, "PASTEPICTURE", num_parameters);
						break;
					case ValueCode.Code33021:
						AddNamedFunction(expressionStack, "PASTEPICTURELINK", num_parameters);
						break;
					case ValueCode.Code32821:
						AddNamedFunction(expressionStack, "PASTESPECIAL", num_parameters);
						break;
					case ValueCode.Code33066:
						AddNamedFunction(expressionStack, "PASTETOOL", num_parameters);
						break;
					case ValueCode.Code32852:
						AddNamedFunction(expressionStack, "PATTERNS", num_parameters);
						break;
					case ValueCode.Code33084:
						AddNamedFunction(expressionStack, "PIVOTADDFIELDS", num_parameters);
						break;
					case ValueCode.Code33082:
						AddNamedFunction(expressionStack, "PIVOTFIELD", num_parameters);
						break;
					case ValueCode.Code33201:
						AddNamedFunction(expressionStack, "PIVOTFIELDGROUP", num_parameters);
						break;
					case ValueCode.Code33081:
						AddNamedFunction(expressionStack, "PIVOTFIELDPROPERTIES", num_parameters);
						break;
					case ValueCode.Code33202:
						AddNamedFunction(expressionStack, "PIVOTFIELDUNGROUP", num_parameters);
						break;
					case ValueCode.Code33083:
						AddNamedFunction(expressionStack, "PIVOTITEM", num_parameters);
						break;
					case ValueCode.Code33120:
						AddNamedFunction(expressionStack, "PIVOTITEMPROPERTIES", num_parameters);
						break;
					case ValueCode.Code33207:
						AddNamedFunction(expressionStack, "PIVOTREFRESH", num_parameters);
						break;
					case ValueCode.Code33189:
						AddNamedFunction(expressionStack, "PIVOTSHOWPAGES", num_parameters);
						break;
					case ValueCode.Code33080:
						AddNamedFunction(expressionStack, "PIVOTTABLEWIZARD", num_parameters);
						break;
					case ValueCode.Code33068:
						AddNamedFunction(expressionStack, "PLACEMENT", num_parameters);
						break;
					case ValueCode.Code32797:
						AddNamedFunction(expressionStack, "PRECISION", num_parameters);
						break;
					case ValueCode.Code32842:
						AddNamedFunction(expressionStack, "PREFERRED", num_parameters);
						break;
					case ValueCode.Code32776:
						AddNamedFunction(expressionStack, "PRINT", num_parameters);
						break;
					case ValueCode.Code32777:
						AddNamedFunction(expressionStack, "PRINTERSETUP", num_parameters);
						break;
					case ValueCode.Code32990:
						AddNamedFunction(expressionStack, "PRINTPREVIEW", num_parameters);
						break;
					case ValueCode.Code32970:
						AddNamedFunction(expressionStack, "PROMOTE", num_parameters);
						break;
					case ValueCode.Code32796:
						AddNamedFunction(expressionStack, "PROTECTDOCUMENT", num_parameters);
						break;
					case ValueCode.Code33213:
						AddNamedFunction(expressionStack, "PUSHBUTTONPROPERTIES", num_parameters);
						break;
					case ValueCode.Code32778:
						AddNamedFunction(expressionStack, "QUIT", num_parameters);
						break;
					case ValueCode.Code33221:
						AddNamedFunction(expressionStack, "REMOVELISTITEM", num_parameters);
						break;
					case ValueCode.Code32793:
						AddNamedFunction(expressionStack, "REMOVEPAGEBREAK", num_parameters);
						break;
					case ValueCode.Code33168:
						AddNamedFunction(expressionStack, "RENAMEOBJECT", num_parameters);
						break;
					case ValueCode.Code32902:
						AddNamedFunction(expressionStack, "REPLACEFONT", num_parameters);
						break;
					case ValueCode.Code33064:
						AddNamedFunction(expressionStack, "RESETTOOL", num_parameters);
						break;
					// RESUME is another name shared with the fixed-arity switch. The only
					// difference is where the argument count comes from.
					case ValueCode.Code33026:
						AddNamedFunction(expressionStack, "RESUME", num_parameters);
						break;
					case ValueCode.Code33106:
						AddNamedFunction(expressionStack, "ROUTEDOCUMENT", num_parameters);
						break;
					case ValueCode.Code33104:
						AddNamedFunction(expressionStack, "ROUTINGSLIP", num_parameters);
						break;
					case ValueCode.Code32895:
						AddNamedFunction(expressionStack, "ROWHEIGHT", num_parameters);
						break;
					case ValueCode.Code32785:
						AddNamedFunction(expressionStack, "RUN", num_parameters);
						break;
					case ValueCode.Code32772:
						AddNamedFunction(expressionStack, "SAVE", num_parameters);
						break;
					case ValueCode.Code32773:
						AddNamedFunction(expressionStack, "SAVEAS", num_parameters);
						break;
					case ValueCode.Code33224:
						AddNamedFunction(expressionStack, "SAVECOPYAS", num_parameters);
						break;
					case ValueCode.Code32976:
						AddNamedFunction(expressionStack, "SAVENEWOBJECT", num_parameters);
						break;
					case ValueCode.Code32913:
						AddNamedFunction(expressionStack, "SAVEWORKBOOK", num_parameters);
						break;
					case ValueCode.Code33053:
						AddNamedFunction(expressionStack, "SAVEWORKSPACE", num_parameters);
						break;
					case ValueCode.Code32855:
						AddNamedFunction(expressionStack, "SCALE", num_parameters);
						break;
					case ValueCode.Code33075:
						AddNamedFunction(expressionStack, "SCENARIOADD", num_parameters);
						break;
					case ValueCode.Code33073:
						AddNamedFunction(expressionStack, "SCENARIOCELLS", num_parameters);
						break;
					case ValueCode.Code33074:
						AddNamedFunction(expressionStack, "SCENARIODELETE", num_parameters);
						break;
					case ValueCode.Code33076:
						AddNamedFunction(expressionStack, "SCENARIOEDIT", num_parameters);
						break;
					case ValueCode.Code33241:
						AddNamedFunction(expressionStack, "SCENARIOMERGE", num_parameters);
						break;
					case ValueCode.Code33077:
						AddNamedFunction(expressionStack, "SCENARIOSHOW", num_parameters);
						break;
					case ValueCode.Code33078:
						AddNamedFunction(expressionStack, "SCENARIOSHOWNEXT", num_parameters);
						break;
					case ValueCode.Code33079:
						AddNamedFunction(expressionStack, "SCENARIOSUMMARY", num_parameters);
						break;
					case ValueCode.Code33188:
						AddNamedFunction(expressionStack, "SCROLLBARPROPERTIES", num_parameters);
						break;
					case ValueCode.Code32877:
						AddNamedFunction(expressionStack, "SELECT", num_parameters);
						break;
					case ValueCode.Code33164:
						AddNamedFunction(expressionStack, "SELECTALL", num_parameters);
						break;
					case ValueCode.Code32850:
						AddNamedFunction(expressionStack, "SELECTCHART", num_parameters);
						break;
					case ValueCode.Code32955:
						AddNamedFunction(expressionStack, "SELECTEND", num_parameters);
						break;
					case ValueCode.Code32833:
						AddNamedFunction(expressionStack, "SELECTLASTCELL", num_parameters);
						break;
					case ValueCode.Code33222:
						AddNamedFunction(expressionStack, "SELECTLISTITEM", num_parameters);
						break;
					case ValueCode.Code32851:
						AddNamedFunction(expressionStack, "SELECTPLOTAREA", num_parameters);
						break;
					case ValueCode.Code32900:
						AddNamedFunction(expressionStack, "SELECTSPECIAL", num_parameters);
						break;
					case ValueCode.Code32899:
						AddNamedFunction(expressionStack, "SENDKEYS", num_parameters);
						break;
					case ValueCode.Code32957:
						AddNamedFunction(expressionStack, "SENDMAIL", num_parameters);
						break;
					case ValueCode.Code32943:
						AddNamedFunction(expressionStack, "SENDTOBACK", num_parameters);
						break;
					case ValueCode.Code33228:
						AddNamedFunction(expressionStack, "SERIESAXES", num_parameters);
						break;
					case ValueCode.Code33234:
						AddNamedFunction(expressionStack, "SERIESORDER", num_parameters);
						break;
					case ValueCode.Code33229:
						AddNamedFunction(expressionStack, "SERIESX", num_parameters);
						break;
					case ValueCode.Code33230:
						AddNamedFunction(expressionStack, "SERIESY", num_parameters);
						break;
					case ValueCode.Code33223:
						AddNamedFunction(expressionStack, "SETCONTROLVALUE", num_parameters);
						break;
					case ValueCode.Code32806:
						AddNamedFunction(expressionStack, "SETCRITERIA", num_parameters);
						break;
					case ValueCode.Code32805:
						AddNamedFunction(expressionStack, "SETDATABASE", num_parameters);
						break;
					case ValueCode.Code33214:
						AddNamedFunction(expressionStack, "SETDIALOGDEFAULT", num_parameters);
						break;
					case ValueCode.Code33211:
						AddNamedFunction(expressionStack, "SETDIALOGFOCUS", num_parameters);
						break;
					case ValueCode.Code32984:
						AddNamedFunction(expressionStack, "SETEXTRACT", num_parameters);
						break;
					case ValueCode.Code33220:
						AddNamedFunction(expressionStack, "SETLISTITEM", num_parameters);
						break;
					case ValueCode.Code32792:
						AddNamedFunction(expressionStack, "SETPAGEBREAK", num_parameters);
						break;
					case ValueCode.Code32845:
						AddNamedFunction(expressionStack, "SETPREFERRED", num_parameters);
						break;
					case ValueCode.Code32790:
						AddNamedFunction(expressionStack, "SETPRINTAREA", num_parameters);
						break;
					case ValueCode.Code32791:
						AddNamedFunction(expressionStack, "SETPRINTTITLES", num_parameters);
						break;
					case ValueCode.Code32927:
						AddNamedFunction(expressionStack, "SETUPDATESTATUS", num_parameters);
						break;
					case ValueCode.Code32977:
						AddNamedFunction(expressionStack, "SHARE", num_parameters);
						break;
					case ValueCode.Code32978:
						AddNamedFunction(expressionStack, "SHARENAME", num_parameters);
						break;
					case ValueCode.Code32923:
						AddNamedFunction(expressionStack, "SHORTMENUS", num_parameters);
						break;
					case ValueCode.Code32834:
						AddNamedFunction(expressionStack, "SHOWACTIVECELL", num_parameters);
						break;
					case ValueCode.Code32889:
						AddNamedFunction(expressionStack, "SHOWCLIPBOARD", num_parameters);
						break;
					case ValueCode.Code32972:
						AddNamedFunction(expressionStack, "SHOWDETAIL", num_parameters);
						break;
					case ValueCode.Code33163:
						AddNamedFunction(expressionStack, "SHOWDIALOG", num_parameters);
						break;
					case ValueCode.Code32904:
						AddNamedFunction(expressionStack, "SHOWINFO", num_parameters);
						break;
					case ValueCode.Code32992:
						AddNamedFunction(expressionStack, "SHOWLEVELS", num_parameters);
						break;
					case ValueCode.Code32988:
						AddNamedFunction(expressionStack, "SHOWTOOLBAR", num_parameters);
						break;
					case ValueCode.Code33029:
						AddNamedFunction(expressionStack, "SIZE", num_parameters);
						break;
					case ValueCode.Code32807:
						AddNamedFunction(expressionStack, "SORT", num_parameters);
						break;
					case ValueCode.Code32960:
						AddNamedFunction(expressionStack, "SORTSPECIAL", num_parameters);
						break;
					case ValueCode.Code33033:
						AddNamedFunction(expressionStack, "SOUNDNOTE", num_parameters);
						break;
					case ValueCode.Code33034:
						AddNamedFunction(expressionStack, "SOUNDPLAY", num_parameters);
						break;
					case ValueCode.Code33022:
						AddNamedFunction(expressionStack, "SPELLING", num_parameters);
						break;
					case ValueCode.Code32905:
						AddNamedFunction(expressionStack, "SPLIT", num_parameters);
						break;
					case ValueCode.Code32958:
						AddNamedFunction(expressionStack, "STANDARDFONT", num_parameters);
						break;
					case ValueCode.Code33240:
						AddNamedFunction(expressionStack, "STANDARDWIDTH", num_parameters);
						break;
					case ValueCode.Code33094:
						AddNamedFunction(expressionStack, "START", num_parameters);
						break;
					case ValueCode.Code32812:
						AddNamedFunction(expressionStack, "STYLE", num_parameters);
						break;
					case ValueCode.Code32986:
						AddNamedFunction(expressionStack, "SUBSCRIBETO", num_parameters);
						break;
					case ValueCode.Code33166:
						AddNamedFunction(expressionStack, "SUBTOTALCREATE", num_parameters);
						break;
					case ValueCode.Code33167:
						AddNamedFunction(expressionStack, "SUBTOTALREMOVE", num_parameters);
						break;
					case ValueCode.Code33242:
						AddNamedFunction(expressionStack, "SUMMARYINFO", num_parameters);
						break;
					case ValueCode.Code32809:
						AddNamedFunction(expressionStack, "TABLE", num_parameters);
						break;
					case ValueCode.Code33162:
						AddNamedFunction(expressionStack, "TABORDER", num_parameters);
						break;
					case ValueCode.Code33190:
						AddNamedFunction(expressionStack, "TEXTTOCOLUMNS", num_parameters);
						break;
					case ValueCode.Code33199:
						AddNamedFunction(expressionStack, "TRACERCLEAR", num_parameters);
						break;
					case ValueCode.Code33193:
						AddNamedFunction(expressionStack, "TRACERDISPLAY", num_parameters);
						break;
					case ValueCode.Code33200:
						AddNamedFunction(expressionStack, "TRACERERROR", num_parameters);
						break;
					case ValueCode.Code33198:
						AddNamedFunction(expressionStack, "TRACERNAVIGATE", num_parameters);
						break;
					case ValueCode.Code32816:
						AddNamedFunction(expressionStack, "UNDO", num_parameters);
						break;
					case ValueCode.Code32974:
						AddNamedFunction(expressionStack, "UNGROUP", num_parameters);
						break;
					case ValueCode.Code33165:
						AddNamedFunction(expressionStack, "UNGROUPSHEETS", num_parameters);
						break;
					case ValueCode.Code32862:
						AddNamedFunction(expressionStack, "UNHIDE", num_parameters);
						break;
					case ValueCode.Code32874:
						AddNamedFunction(expressionStack, "UNLOCKEDNEXT", num_parameters);
						break;
					case ValueCode.Code32875:
						AddNamedFunction(expressionStack, "UNLOCKEDPREV", num_parameters);
						break;
					case ValueCode.Code32969:
						AddNamedFunction(expressionStack, "UPDATELINK", num_parameters);
						break;
					case ValueCode.Code33115:
						AddNamedFunction(expressionStack, "VBAADDWATCH", num_parameters);
						break;
					case ValueCode.Code33103:
						AddNamedFunction(expressionStack, "VBACLEARBREAKPOINTS", num_parameters);
						break;
					case ValueCode.Code33114:
						AddNamedFunction(expressionStack, "VBADEBUGWINDOW", num_parameters);
						break;
					case ValueCode.Code33116:
						AddNamedFunction(expressionStack, "VBAEDITWATCH", num_parameters);
						break;
					case ValueCode.Code33095:
						AddNamedFunction(expressionStack, "VBAEND", num_parameters);
						break;
					case ValueCode.Code33096:
						AddNamedFunction(expressionStack, "VBAINSERTFILE", num_parameters);
						break;
					case ValueCode.Code33117:
						AddNamedFunction(expressionStack, "VBAINSTANTWATCH", num_parameters);
						break;
					case ValueCode.Code33246:
						AddNamedFunction(expressionStack, "VBAMAKEADDIN", num_parameters);
						break;
					case ValueCode.Code33113:
						AddNamedFunction(expressionStack, "VBAOBJECTBROWSER", num_parameters);
						break;
					case ValueCode.Code33098:
						AddNamedFunction(expressionStack, "VBAPROCEDUREDEFINITION", num_parameters);
						break;
					case ValueCode.Code33099:
						AddNamedFunction(expressionStack, "VBAREFERENCES", num_parameters);
						break;
					case ValueCode.Code33092:
						AddNamedFunction(expressionStack, "VBARESET", num_parameters);
						break;
					case ValueCode.Code33100:
						AddNamedFunction(expressionStack, "VBASTEPINTO", num_parameters);
						break;
					case ValueCode.Code33101:
						AddNamedFunction(expressionStack, "VBASTEPOVER", num_parameters);
						break;
					case ValueCode.Code33102:
						AddNamedFunction(expressionStack, "VBATOGGLEBREAKPOINT", num_parameters);
						break;
					case ValueCode.Code32965:
						AddNamedFunction(expressionStack, "VIEW3D", num_parameters);
						break;
					case ValueCode.Code32880:
						AddNamedFunction(expressionStack, "VLINE", num_parameters);
						break;
					case ValueCode.Code32882:
						AddNamedFunction(expressionStack, "VPAGE", num_parameters);
						break;
					case ValueCode.Code32884:
						AddNamedFunction(expressionStack, "VSCROLL", num_parameters);
						break;
					case ValueCode.Code32917:
						AddNamedFunction(expressionStack, "WAIT", num_parameters);
						break;
					case ValueCode.Code32932:
						AddNamedFunction(expressionStack, "WINDOWMAXIMIZE", num_parameters);
						break;
					case ValueCode.Code33028:
						AddNamedFunction(expressionStack, "WINDOWMINIMIZE", num_parameters);
						break;
					case ValueCode.Code32782:
						AddNamedFunction(expressionStack, "WINDOWMOVE", num_parameters);
						break;
					case ValueCode.Code32931:
						AddNamedFunction(expressionStack, "WINDOWRESTORE", num_parameters);
						break;
					case ValueCode.Code32781:
						AddNamedFunction(expressionStack, "WINDOWSIZE", num_parameters);
						break;
					case ValueCode.Code33060:
						AddNamedFunction(expressionStack, "WORKBOOKACTIVATE", num_parameters);
						break;
					case ValueCode.Code33049:
						AddNamedFunction(expressionStack, "WORKBOOKADD", num_parameters);
						break;
					case ValueCode.Code33051:
						AddNamedFunction(expressionStack, "WORKBOOKCOPY", num_parameters);
						break;
					case ValueCode.Code33153:
						AddNamedFunction(expressionStack, "WORKBOOKDELETE", num_parameters);
						break;
					case ValueCode.Code33151:
						AddNamedFunction(expressionStack, "WORKBOOKHIDE", num_parameters);
						break;
					case ValueCode.Code33122:
						AddNamedFunction(expressionStack, "WORKBOOKINSERT", num_parameters);
						break;
					case ValueCode.Code33050:
						AddNamedFunction(expressionStack, "WORKBOOKMOVE", num_parameters);
						break;
					case ValueCode.Code33154:
						AddNamedFunction(expressionStack, "WORKBOOKNAME", num_parameters);
						break;
					case ValueCode.Code33070:
						AddNamedFunction(expressionStack, "WORKBOOKNEW", num_parameters);
						break;
					case ValueCode.Code33181:
						AddNamedFunction(expressionStack, "WORKBOOKNEXT", num_parameters);
						break;
					case ValueCode.Code33052:
						AddNamedFunction(expressionStack, "WORKBOOKOPTIONS", num_parameters);
						break;
					case ValueCode.Code33182:
						AddNamedFunction(expressionStack, "WORKBOOKPREV", num_parameters);
						break;
					case ValueCode.Code33185:
						AddNamedFunction(expressionStack, "WORKBOOKPROTECT", num_parameters);
						break;
					case ValueCode.Code33180:
						AddNamedFunction(expressionStack, "WORKBOOKSCROLL", num_parameters);
						break;
					case ValueCode.Code33059:
						AddNamedFunction(expressionStack, "WORKBOOKSELECT", num_parameters);
						break;
					case ValueCode.Code33183:
						AddNamedFunction(expressionStack, "WORKBOOKTABSPLIT", num_parameters);
						break;
					case ValueCode.Code33152:
						AddNamedFunction(expressionStack, "WORKBOOKUNHIDE", num_parameters);
						break;
					case ValueCode.Code32967:
						AddNamedFunction(expressionStack, "WORKGROUP", num_parameters);
						break;
					case ValueCode.Code32863:
						AddNamedFunction(expressionStack, "WORKSPACE", num_parameters);
						break;
					// This is the last ValueCode case. A num5 that matches none of them pushes
					// nothing onto the stack, so the warning above is the only trace the token
					// leaves.
					case ValueCode.Code33024:
						AddNamedFunction(expressionStack, "ZOOM", num_parameters);
						break;
				}
			}
			else if (num3 != 255)
			{
				// Reached only when the top bit is clear and num3 is not 255. The case labels here
				// are Xlf members, the same enum as the fixed-arity switch, but they are read with
				// a stream-supplied count.
				switch ((Xlf)num3)
				{
					// Every typed case in this switch passes num_parameters unchanged. So ADDRESS
					// with three supplied arguments gets 3, and with five it gets 5.
					case Xlf.Address:
						AddFunction(expressionStack, new AddressFunctionInfo(), num_parameters);
						break;
					// AND is a variadic function: for AND(A1, B1, C1) the byte holds 3, and that 3
					// reaches AddFunction. A count of 0 from the byte is also passed through
					// unchanged.
					case Xlf.And:
						AddFunction(expressionStack, new AndFunctionInfo(), num_parameters);
						break;
					case Xlf.Avedev:
						AddFunction(expressionStack, new AveDevFunctionInfo(), num_parameters);
						break;
					case Xlf.Average:
						AddFunction(expressionStack, new AverageFunctionInfo(), num_parameters);
						break;
					case Xlf.AverageA:
						AddFunction(expressionStack, new AverageAFunctionInfo(), num_parameters);
						break;
					case Xlf.Betadist:
						AddFunction(expressionStack, new BetaDistFunctionInfo(), num_parameters);
						break;
					case Xlf.Betainv:
						AddFunction(expressionStack, new BetaInvFunctionInfo(), num_parameters);
						break;
					// CHOOSE takes an index plus any number of choices. For CHOOSE(2, "a", "b")
					// the byte gives 3, which covers the index as well as the options.
					case Xlf.Choose:
						AddFunction(expressionStack, new ChooseFunctionInfo(), num_parameters);
						break;
					case Xlf.Concatenate:
						AddFunction(expressionStack, new ConcatenateFunctionInfo(), num_parameters);
						break;
					case Xlf.Count:
						AddFunction(expressionStack, new CountFunctionInfo(), num_parameters);
						break;
					case Xlf.Counta:
						AddFunction(expressionStack, new CountAFunctionInfo(), num_parameters);
						break;
					case Xlf.Days360:
						AddFunction(expressionStack, new Days360FunctionInfo(), num_parameters);
						break;
					case Xlf.Db:
						AddFunction(expressionStack, new DbFunctionInfo(), num_parameters);
						break;
					case Xlf.Ddb:
						AddFunction(expressionStack, new DdbFunctionInfo(), num_parameters);
						break;
					case Xlf.Devsq:
						AddFunction(expressionStack, new DevSqFunctionInfo(), num_parameters);
						break;
					case Xlf.Dollar:
						AddFunction(expressionStack, new DollarFunctionInfo(), num_parameters);
						break;
					// FIND appears here as well as in the fixed-arity switch. In this form the
					// optional third argument may be omitted, and the passed count reflects that.
					case Xlf.Find:
						AddFunction(expressionStack, new FindFunctionInfo(), num_parameters);
						break;
					case Xlf.Fixed:
						AddFunction(expressionStack, new FixedFunctionInfo(), num_parameters);
						break;
					case Xlf.Fv:
						AddFunction(expressionStack, new FvFunctionInfo(), num_parameters);
						break;
					case Xlf.Geomean:
						AddFunction(expressionStack, new GeoMeanFunctionInfo(), num_parameters);
						break;
					case Xlf.Growth:
						AddFunction(expressionStack, new GrowthFunctionInfo(), num_parameters);
						break;
					case Xlf.Harmean:
						AddFunction(expressionStack, new HarMeanFunctionInfo(), num_parameters);
						break;
					case Xlf.Hlookup:
						AddFunction(expressionStack, new HLookupFunctionInfo(), num_parameters);
						break;
					// For IF(A1>0, 1), num_parameters is 2; with an else-branch it is 3. The count
					// lets AddFunction tell the two forms apart.
					case Xlf.If:
						AddFunction(expressionStack, new IfFunctionInfo(), num_parameters);
						break;
					case Xlf.Index:
						AddFunction(expressionStack, new IndexFunctionInfo(), num_parameters);
						break;
					case Xlf.Ipmt:
						AddFunction(expressionStack, new IpmtFunctionInfo(), num_parameters);
						break;
					case Xlf.Irr:
						AddFunction(expressionStack, new IrrFunctionInfo(), num_parameters);
						break;
					case Xlf.Kurt:
						AddFunction(expressionStack, new KurtFunctionInfo(), num_parameters);
						break;
					case Xlf.Left:
						AddFunction(expressionStack, new LeftFunctionInfo(), num_parameters);
						break;
					case Xlf.Linest:
						AddFunction(expressionStack, new LinEstFunctionInfo(), num_parameters);
						break;
					case Xlf.Log:
						AddFunction(expressionStack, new LogFunctionInfo(), num_parameters);
						break;
					case Xlf.Logest:
						AddFunction(expressionStack, new LogEstFunctionInfo(), num_parameters);
						break;
					case Xlf.Lookup:
						AddFunction(expressionStack, new LookupFunctionInfo(), num_parameters);
						break;
					case Xlf.Max:
						AddFunction(expressionStack, new MaxFunctionInfo(), num_parameters);
						break;
					case Xlf.MaxA:
						AddFunction(expressionStack, new MaxAFunctionInfo(), num_parameters);
						break;
					case Xlf.Median:
						AddFunction(expressionStack, new MedianFunctionInfo(), num_parameters);
						break;
					case Xlf.Min:
						AddFunction(expressionStack, new MinFunctionInfo(), num_parameters);
						break;
					case Xlf.MinA:
						AddFunction(expressionStack, new MinAFunctionInfo(), num_parameters);
						break;
					case Xlf.Mode:
						AddFunction(expressionStack, new ModeFunctionInfo(), num_parameters);
						break;
					case Xlf.Nper:
						AddFunction(expressionStack, new NPerFunctionInfo(), num_parameters);
						break;
					case Xlf.Npv:
						AddFunction(expressionStack, new NpvFunctionInfo(), num_parameters);
						break;
					case Xlf.Or:
						AddFunction(expressionStack, new OrFunctionInfo(), num_parameters);
						break;
					case Xlf.Percentrank:
						AddFunction(expressionStack, new PercentRankFunctionInfo(), num_parameters);
						break;
					case Xlf.Prob:
						AddFunction(expressionStack, new ProbFunctionInfo(), num_parameters);
						break;
					case Xlf.Product:
						AddFunction(expressionStack, new ProductFunctionInfo(), num_parameters);
						break;
					case Xlf.Pmt:
						AddFunction(expressionStack, new PmtFunctionInfo(), num_parameters);
						break;
					case Xlf.Ppmt:
						AddFunction(expressionStack, new PpmtFunctionInfo(), num_parameters);
						break;
					case Xlf.Pv:
						AddFunction(expressionStack, new PvFunctionInfo(), num_parameters);
						break;
					case Xlf.Rank:
						AddFunction(expressionStack, new RankFunctionInfo(), num_parameters);
						break;
					case Xlf.Rate:
						AddFunction(expressionStack, new RateFunctionInfo(), num_parameters);
						break;
					case Xlf.Right:
						AddFunction(expressionStack, new RightFunctionInfo(), num_parameters);
						break;
					case Xlf.Roman:
						AddFunction(expressionStack, new RomanFunctionInfo(), num_parameters);
						break;
					case Xlf.Skew:
						AddFunction(expressionStack, new SkewFunctionInfo(), num_parameters);
						break;
					case Xlf.Stdev:
						AddFunction(expressionStack, new StDevFunctionInfo(), num_parameters);
						break;
					case Xlf.StDevA:
						AddFunction(expressionStack, new StDevAFunctionInfo(), num_parameters);
						break;
					case Xlf.Stdevp:
						AddFunction(expressionStack, new StDevPFunctionInfo(), num_parameters);
						break;
					case Xlf.StDevPA:
						AddFunction(expressionStack, new StDevPAFunctionInfo(), num_parameters);
						break;
					case Xlf.Substitute:
						AddFunction(expressionStack, new SubstituteFunctionInfo(), num_parameters);
						break;
					case Xlf.Subtotal:
						AddFunction(expressionStack, new SubtotalFunctionInfo(), num_parameters);
						break;
					// SUM is the usual variadic case: SUM(A1:A3, B1) gives a count of 2, one per
					// top-level argument whatever the size of each range.
					case Xlf.Sum:
						AddFunction(expressionStack, new SumFunctionInfo(), num_parameters);
						break;
					case Xlf.Sumproduct:
						AddFunction(expressionStack, new SumProductFunctionInfo(), num_parameters);
						break;
					case Xlf.Sumif:
						AddFunction(expressionStack, new SumIfFunctionInfo(), num_parameters);
						break;
					case Xlf.Sumsq:
						AddFunction(expressionStack, new SumSqFunctionInfo(), num_parameters);
						break;
					case Xlf.Trend:
						AddFunction(expressionStack, new TrendFunctionInfo(), num_parameters);
						break;
					case Xlf.Trunc:
						AddFunction(expressionStack, new TruncFunctionInfo(), num_parameters);
						break;
					case Xlf.Var:
						AddFunction(expressionStack, new VarFunctionInfo(), num_parameters);
						break;
					case Xlf.VarA:
						AddFunction(expressionStack, new VarAFunctionInfo(), num_parameters);
						break;
					case Xlf.Varp:
						AddFunction(expressionStack, new VarPFunctionInfo(), num_parameters);
						break;
					case Xlf.VarPA:
						AddFunction(expressionStack, new VarPAFunctionInfo(), num_parameters);
						break;
					case Xlf.Vdb:
						AddFunction(expressionStack, new VdbFunctionInfo(), num_parameters);
						break;
					case Xlf.Vlookup:
						AddFunction(expressionStack, new VLookupFunctionInfo(), num_parameters);
						break;
					case Xlf.Weekday:
						AddFunction(expressionStack, new WeekdayFunctionInfo(), num_parameters);
						break;
					case Xlf.Ztest:
						AddFunction(expressionStack, new ZTestFunctionInfo(), num_parameters);
						break;
					case Xlf.Offset:
						AddFunction(expressionStack, new OffsetFunctionInfo(), num_parameters);
						break;
					// Here TEXT becomes a typed TextFunctionInfo with the stream's count. In the
					// fixed-arity group the same id becomes a named call with a count of 2.
					case Xlf.Text:
						AddFunction(expressionStack, new TextFunctionInfo(), num_parameters);
						break;
					// The last six cases (CELL, COLUMN, INDIRECT, MATCH, ROW, SEARCH) have no
					// typed FunctionInfo in this switch. They become named calls that still carry
					// the count from the token byte.
					case Xlf.Cell:
						AddNamedFunction(expressionStack, "CELL", num_parameters);
						break;
					case Xlf.Column:
						AddNamedFunction(expressionStack, "COLUMN", num_parameters);
						break;
					case Xlf.Indirect:
						AddNamedFunction(expressionStack, "INDIRECT", num_parameters);
						break;
					case Xlf.Match:
						AddNamedFunction(expressionStack, "MATCH", num_parameters);
						break;
					case Xlf.Row:
						AddNamedFunction(expressionStack, "ROW", num_parameters);
						break;
					case Xlf.Search:
						AddNamedFunction(expressionStack, "SEARCH", num_parameters);
						break;
					// An id with no case here gets an error placeholder instead of a raw function
					// expression. This differs from the fixed-arity default, which keeps the id
					// through AppendFunctionExpression.
					default:
						// The ErrorExpression carries CalcError.Name and is added on top of the
						// stack. This branch does not remove the argument entries already on the
						// stack.
						expressionStack.Add(new ErrorExpression(CalcError.Name));
						// As in the other branches, the sheet-name or position helper is chosen,
						// and the method still returns true after setting ce.
						if (this.sheetName != null)
						{
							// The message uses the 15-bit id num3, so an id of 400 reads
							// "FuncVarV:Unsupported function found: 400".
							ce = AddNamedWarning(ExcelWarningCode.UnsupportedFunction, "FuncVarV:Unsupported function found: " + num3.ToString(CultureInfo.InvariantCulture), sheetName);
						}
						else
						{
							ce = AddPositionWarning(ExcelWarningCode.UnsupportedFunction, "FuncVarV:Unsupported function found: " + num3.ToString(CultureInfo.InvariantCulture), baseRow, baseColumn, this._baseColumn);
						}
						break;
				}
			}
			else
			{
				// Ids equal to 255 in the low 15 bits resolve the function by name. The custom
				// path needs both customFunctionIndex and customFunctionSlot to be set, that is,
				// different from -1; otherwise the external index is tried next.
				if (this.customFunctionIndex != -1 && customFunctionSlot != -1)
				{
					// Here the function's name is expected as an entry below its arguments,
					// num_parameters positions from the top, with the byte's count including that
					// name entry. For a stack [..., Name(F), a, b] and a count of 3, index Count -
					// 3 is Name(F).
					if (expressionStack[expressionStack.Count - num_parameters] is NameExpression)
					{
						// The name entry is read before it is removed. Its Name property becomes
						// the name of the resulting call.
						NameExpression nameExpression = (NameExpression)expressionStack[expressionStack.Count - num_parameters];
						// Removing the name entry leaves only the real arguments above the earlier
						// part of the stack. In the example, the stack becomes [..., a, b].
						expressionStack.RemoveAt(expressionStack.Count - num_parameters);
						// The count is reduced by one because the name was counted in
						// num_parameters but is not an argument. In the example, F is added with a
						// count of 2.
						AddNamedFunction(expressionStack, nameExpression.Name, num_parameters - 1);
					}
					else
					{
						// Reached when the entry at that depth is not a NameExpression. The stack
						// is left unchanged and the failure is reported.
						if (this.sheetName != null)
						{
							ce = AddNamedWarning(ExcelWarningCode.FunctionNotFound, "Custom or External function not found", sheetName);
						}
						else
						{
							ce = AddPositionWarning(ExcelWarningCode.FunctionNotFound, "Custom or External function not found", baseRow, baseColumn, this._baseColumn);
						}
						// A false return tells the caller this token could not be resolved; ce
						// holds the FunctionNotFound warning that was just recorded.
						return false;
					}
				}
				else if (this.externalFunctionIndex != -1)
				{
					// The external path looks up the name in operandFormatStack, using the 1-based
					// externalFunctionIndex. The Count check ensures index externalFunctionIndex -
					// 1 exists; a null stack counts as not found.
					if (operandFormatStack != null && operandFormatStack.Count >= this.externalFunctionIndex)
					{
						// That entry must be an object array whose first element is the function
						// name as a string. The casts rely on that shape.
						object[] array = (object[])operandFormatStack[this.externalFunctionIndex - 1];
						// As in the custom path, one is subtracted from the count because the byte
						// counts the name slot as an argument.
						AddNamedFunction(expressionStack, (string)array[0], num_parameters - 1);
						// After the named call is added, the entry second from the top is removed.
						// The Count check skips the removal when fewer than two entries remain.
						if (expressionStack.Count >= 2)
						{
							// Index Count - 2 is the entry directly below the top of the stack as
							// it stands after AddNamedFunction. This order of steps is what
							// decides which entry is dropped.
							expressionStack.RemoveAt(expressionStack.Count - 2);
						}
					}
					else
					{
						// Reached when operandFormatStack is null or too short for the index. No
						// entry is added and no entry is removed before returning.
						if (this.sheetName != null)
						{
							ce = AddNamedWarning(ExcelWarningCode.FunctionNotFound, "Custom or External function not found", sheetName);
						}
						else
						{
							ce = AddPositionWarning(ExcelWarningCode.FunctionNotFound, "Custom or External function not found", baseRow, baseColumn, this._baseColumn);
						}
						// This is the second of three false returns, all for unresolved names. The
						// stack is unchanged by this token.
						return false;
					}
				}
				else
				{
					// Neither a custom slot nor an external index is available, so the name cannot
					// be resolved. The same FunctionNotFound warning is recorded.
					if (this.sheetName != null)
					{
						ce = AddNamedWarning(ExcelWarningCode.FunctionNotFound, "Custom or External function not found", sheetName);
					}
					else
					{
						ce = AddPositionWarning(ExcelWarningCode.FunctionNotFound, "Custom or External function not found", baseRow, baseColumn, this._baseColumn);
					}
					// This is the third false return. As in the other two, the token's count byte
					// and id have already been consumed from formulaReader.
					return false;
				}
			}
		}
		// Every path that does not return false ends here, including unsupported ids,
		// command-equivalent warnings and a tt outside both token groups. In each of those cases
		// ce reflects only the warnings set in this call.
		return true;
	}
}
