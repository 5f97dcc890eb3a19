/*
 * Turns the function tokens of a binary formula into formula text by reading their fields from
 * reader and leaving the result on the operand stack. Each known function index maps to an
 * upper-case name and an argument count, which WriteFunctionCall uses to combine the top operands
 * into one call. Functions with no arguments are pushed as finished literals such as "PI()". For
 * the variable-argument index 255, the name comes from externNames or customNames, selected by the
 * externalBookIndex, definedNameIndex and customNameIndex fields, so those fields must already
 * hold their values when the token is read. Problems are reported by assigning a warning to the
 * ref error: with the sheet name when sheetName is set, and with the cell position otherwise.
 */
using System;
using System.Collections;
using System.Globalization;
using FarPoint.CalcEngine;
using FarPoint.Excel;
using FarPoint.Win.Spread;

/// <summary>
/// The function tokens of a binary formula read as formula text: a fixed-argument call (the
/// function index alone) and a variable-argument call (argument count, then the index; index 255
/// calls an add-in or user-defined function named by the first operand).
/// </summary>
internal partial class FormulaParser
{
        /// <summary>
        /// Reads the 16-bit function index that follows a fixed-argument token. No argument count
        /// is stored in the stream, so each case supplies the count that function always takes. It
        /// returns true for every index, known or not, so a caller learns of an unsupported
        /// function only through error.
        /// </summary>
        private bool ReadFixedArgumentFunction(ArrayList stack, ref CalcError error)
        {
            // ReadInt16 consumes two bytes and advances the reader. Because the value is a signed
            // short, an index of 0x8000 or more is negative, reaches the default case and appears
            // with a minus sign in the warning text.
            short ixfe = reader.ReadInt16();
            
        // Each case gives a fixed operand count. For example, ATAN2 is written with two operands,
        // so the two entries pushed for its arguments are combined into one call.
        switch ((Xlf)ixfe)
        {
            // One-operand functions such as ABS combine only the top stack entry, so the depth of
            // the stack does not change.
            case Xlf.Abs:
                WriteFunctionCall(stack, "ABS", 1);
                break;
            case Xlf.Acos:
                WriteFunctionCall(stack, "ACOS", 1);
                break;
            case Xlf.Acosh:
                WriteFunctionCall(stack, "ACOSH", 1);
                break;
            case Xlf.Asin:
                WriteFunctionCall(stack, "ASIN", 1);
                break;
            case Xlf.Asinh:
                WriteFunctionCall(stack, "ASINH", 1);
                break;
            case Xlf.Atan:
                WriteFunctionCall(stack, "ATAN", 1);
                break;
            case Xlf.Atan2:
                WriteFunctionCall(stack, "ATAN2", 2);
                break;
            case Xlf.Atanh:
                WriteFunctionCall(stack, "ATANH", 1);
                break;
            // The count given here must match the number of operands that the token's arguments
            // pushed before it. BINOMDIST takes four, so four entries are combined; any other
            // number would take too many or too few entries from the stack.
            case Xlf.Binomdist:
                WriteFunctionCall(stack, "BINOMDIST", 4);
                break;
            case Xlf.Ceiling:
                WriteFunctionCall(stack, "CEILING", 2);
                break;
            case Xlf.Char:
                WriteFunctionCall(stack, "CHAR", 1);
                break;
            case Xlf.Chidist:
                WriteFunctionCall(stack, "CHIDIST", 2);
                break;
            case Xlf.Chiinv:
                WriteFunctionCall(stack, "CHIINV", 2);
                break;
            case Xlf.Chitest:
                WriteFunctionCall(stack, "CHITEST", 2);
                break;
            case Xlf.Clean:
                WriteFunctionCall(stack, "CLEAN", 1);
                break;
            case Xlf.Code:
                WriteFunctionCall(stack, "CODE", 1);
                break;
            case Xlf.Columns:
                WriteFunctionCall(stack, "COLUMNS", 1);
                break;
            case Xlf.Combin:
                WriteFunctionCall(stack, "COMBIN", 2);
                break;
            case Xlf.Confidence:
                WriteFunctionCall(stack, "CONFIDENCE", 3);
                break;
            case Xlf.Correl:
                WriteFunctionCall(stack, "CORREL", 2);
                break;
            case Xlf.Cos:
                WriteFunctionCall(stack, "COS", 1);
                break;
            case Xlf.Cosh:
                WriteFunctionCall(stack, "COSH", 1);
                break;
            case Xlf.Countblank:
                WriteFunctionCall(stack, "COUNTBLANK", 1);
                break;
            case Xlf.Covar:
                WriteFunctionCall(stack, "COVAR", 2);
                break;
            case Xlf.Critbinom:
                WriteFunctionCall(stack, "CRITBINOM", 3);
                break;
            // DATE and TIME are three-operand calls, for the year, month and day or the hour,
            // minute and second pushed before the token.
            case Xlf.Date:
                WriteFunctionCall(stack, "DATE", 3);
                break;
            case Xlf.Datevalue:
                WriteFunctionCall(stack, "DATEVALUE", 1);
                break;
            case Xlf.Day:
                WriteFunctionCall(stack, "DAY", 1);
                break;
            case Xlf.Degrees:
                WriteFunctionCall(stack, "DEGREES", 1);
                break;
            case Xlf.ErrorType:
                WriteFunctionCall(stack, "ERRORTYPE", 1);
                break;
            case Xlf.Even:
                WriteFunctionCall(stack, "EVEN", 1);
                break;
            case Xlf.Exact:
                WriteFunctionCall(stack, "EXACT", 2);
                break;
            case Xlf.Exp:
                WriteFunctionCall(stack, "EXP", 1);
                break;
            case Xlf.Expondist:
                WriteFunctionCall(stack, "EXPONDIST", 3);
                break;
            case Xlf.Fact:
                WriteFunctionCall(stack, "FACT", 1);
                break;
            // Argument-free functions are pushed as a complete literal instead of going through
            // WriteFunctionCall. No operand is taken from the stack, and its depth grows by one.
            case Xlf.False:
                stack.Add("FALSE()");
                break;
            case Xlf.Fdist:
                WriteFunctionCall(stack, "FDIST", 3);
                break;
            case Xlf.Find:
                // FIND also appears in the variable-argument switch, where it takes the count
                // carried by the token; on this path it always takes three operands.
                WriteFunctionCall(stack, "FIND", 3);
                break;
            case Xlf.Finv:
                WriteFunctionCall(stack, "FINV", 3);
                break;
            case Xlf.Fisher:
                WriteFunctionCall(stack, "FISHER", 1);
                break;
            case Xlf.Fisherinv:
                WriteFunctionCall(stack, "FISHERINV", 1);
                break;
            case Xlf.Floor:
                WriteFunctionCall(stack, "FLOOR", 2);
                break;
            case Xlf.Forecast:
                WriteFunctionCall(stack, "FORECAST", 3);
                break;
            case Xlf.Ftest:
                WriteFunctionCall(stack, "FTEST", 2);
                break;
            case Xlf.Gammadist:
                WriteFunctionCall(stack, "GAMMADIST", 4);
                break;
            case Xlf.Gammainv:
                WriteFunctionCall(stack, "GAMMAINV", 3);
                break;
            case Xlf.Gammaln:
                WriteFunctionCall(stack, "GAMMALN", 1);
                break;
            case Xlf.Hour:
                WriteFunctionCall(stack, "HOUR", 1);
                break;
            case Xlf.Hypgeomdist:
                WriteFunctionCall(stack, "HYPGEOMDIST", 4);
                break;
            case Xlf.Int:
                WriteFunctionCall(stack, "INT", 1);
                break;
            case Xlf.Intercept:
                WriteFunctionCall(stack, "INTERCEPT", 2);
                break;
            case Xlf.Isblank:
                WriteFunctionCall(stack, "ISBLANK", 1);
                break;
            case Xlf.Iserr:
                WriteFunctionCall(stack, "ISERR", 1);
                break;
            case Xlf.Iserror:
                WriteFunctionCall(stack, "ISERROR", 1);
                break;
            case Xlf.Islogical:
                WriteFunctionCall(stack, "ISLOGICAL", 1);
                break;
            case Xlf.Isna:
                WriteFunctionCall(stack, "ISNA", 1);
                break;
            case Xlf.Isnontext:
                WriteFunctionCall(stack, "ISNONTEXT", 1);
                break;
            case Xlf.Isnumber:
                WriteFunctionCall(stack, "ISNUMBER", 1);
                break;
            case Xlf.Isref:
                WriteFunctionCall(stack, "ISREF", 1);
                break;
            case Xlf.Istext:
                WriteFunctionCall(stack, "ISTEXT", 1);
                break;
            case Xlf.Large:
                WriteFunctionCall(stack, "LARGE", 2);
                break;
            case Xlf.Len:
                WriteFunctionCall(stack, "LEN", 1);
                break;
            case Xlf.Ln:
                WriteFunctionCall(stack, "LN", 1);
                break;
            case Xlf.Log10:
                WriteFunctionCall(stack, "LOG10", 1);
                break;
            case Xlf.Loginv:
                WriteFunctionCall(stack, "LOGINV", 3);
                break;
            case Xlf.Lognormdist:
                WriteFunctionCall(stack, "LOGNORMDIST", 3);
                break;
            case Xlf.Lower:
                WriteFunctionCall(stack, "LOWER", 1);
                break;
            case Xlf.Mid:
                WriteFunctionCall(stack, "MID", 3);
                break;
            case Xlf.Minute:
                WriteFunctionCall(stack, "MINUTE", 1);
                break;
            case Xlf.Mirr:
                WriteFunctionCall(stack, "MIRR", 3);
                break;
            case Xlf.Mod:
                WriteFunctionCall(stack, "MOD", 2);
                break;
            case Xlf.Month:
                WriteFunctionCall(stack, "MONTH", 1);
                break;
            // N and T are single-letter function names and follow the same one-operand path as the
            // other functions.
            case Xlf.N:
                WriteFunctionCall(stack, "N", 1);
                break;
            case Xlf.Negbinomdist:
                WriteFunctionCall(stack, "NEGBINOMDIST", 3);
                break;
            case Xlf.Normdist:
                WriteFunctionCall(stack, "NORMDIST", 4);
                break;
            case Xlf.Norminv:
                WriteFunctionCall(stack, "NORMINV", 3);
                break;
            case Xlf.Normsdist:
                WriteFunctionCall(stack, "NORMSDIST", 1);
                break;
            case Xlf.Normsinv:
                WriteFunctionCall(stack, "NORMSINV", 1);
                break;
            // NA, NOW, PI, RAND and TODAY follow the same pattern as FALSE: literal text is pushed
            // and nothing is popped.
            case Xlf.Na:
                stack.Add("NA()");
                break;
            case Xlf.Not:
                WriteFunctionCall(stack, "NOT", 1);
                break;
            case Xlf.Now:
                stack.Add("NOW()");
                break;
            case Xlf.Odd:
                WriteFunctionCall(stack, "ODD", 1);
                break;
            case Xlf.Pearson:
                WriteFunctionCall(stack, "PEARSON", 2);
                break;
            case Xlf.Percentile:
                WriteFunctionCall(stack, "PERCENTILE", 2);
                break;
            case Xlf.Permut:
                WriteFunctionCall(stack, "PERMUT", 2);
                break;
            case Xlf.Pi:
                stack.Add("PI()");
                break;
            case Xlf.Poisson:
                WriteFunctionCall(stack, "POISSON", 3);
                break;
            case Xlf.Power:
                WriteFunctionCall(stack, "POWER", 2);
                break;
            case Xlf.Proper:
                WriteFunctionCall(stack, "PROPER", 1);
                break;
            case Xlf.Quartile:
                WriteFunctionCall(stack, "QUARTILE", 2);
                break;
            case Xlf.Radians:
                WriteFunctionCall(stack, "RADIANS", 1);
                break;
            case Xlf.Rand:
                stack.Add("RAND()");
                break;
            case Xlf.Replace:
                // REPLACE takes four operands: the text, start, length and replacement pushed in
                // that order.
                WriteFunctionCall(stack, "REPLACE", 4);
                break;
            case Xlf.Rept:
                WriteFunctionCall(stack, "REPT", 2);
                break;
            case Xlf.Round:
                WriteFunctionCall(stack, "ROUND", 2);
                break;
            case Xlf.Rounddown:
                WriteFunctionCall(stack, "ROUNDDOWN", 2);
                break;
            case Xlf.Roundup:
                WriteFunctionCall(stack, "ROUNDUP", 2);
                break;
            case Xlf.Rows:
                WriteFunctionCall(stack, "ROWS", 1);
                break;
            case Xlf.Rsq:
                WriteFunctionCall(stack, "RSQ", 2);
                break;
            case Xlf.Second:
                WriteFunctionCall(stack, "SECOND", 1);
                break;
            case Xlf.Sign:
                WriteFunctionCall(stack, "SIGN", 1);
                break;
            case Xlf.Sin:
                WriteFunctionCall(stack, "SIN", 1);
                break;
            case Xlf.Sinh:
                WriteFunctionCall(stack, "SINH", 1);
                break;
            case Xlf.Slope:
                WriteFunctionCall(stack, "SLOPE", 2);
                break;
            case Xlf.Sln:
                WriteFunctionCall(stack, "SLN", 3);
                break;
            case Xlf.Small:
                WriteFunctionCall(stack, "SMALL", 2);
                break;
            case Xlf.Sqrt:
                WriteFunctionCall(stack, "SQRT", 1);
                break;
            case Xlf.Standardize:
                WriteFunctionCall(stack, "STANDARDIZE", 3);
                break;
            case Xlf.Steyx:
                WriteFunctionCall(stack, "STEYX", 2);
                break;
            case Xlf.Sumx2my2:
                WriteFunctionCall(stack, "SUMX2MY2", 2);
                break;
            case Xlf.Sumx2py2:
                WriteFunctionCall(stack, "SUMX2PY2", 2);
                break;
            case Xlf.Sumxmy2:
                WriteFunctionCall(stack, "SUMXMY2", 2);
                break;
            case Xlf.Syd:
                // SYD is one of the four-operand financial cases; SLN, just above, takes three.
                WriteFunctionCall(stack, "SYD", 4);
                break;
            case Xlf.Tan:
                WriteFunctionCall(stack, "TAN", 1);
                break;
            case Xlf.Tanh:
                WriteFunctionCall(stack, "TANH", 1);
                break;
            case Xlf.Tdist:
                WriteFunctionCall(stack, "TDIST", 3);
                break;
            case Xlf.Time:
                WriteFunctionCall(stack, "TIME", 3);
                break;
            case Xlf.Timevalue:
                WriteFunctionCall(stack, "TIMEVALUE", 1);
                break;
            case Xlf.Tinv:
                WriteFunctionCall(stack, "TINV", 2);
                break;
            case Xlf.Today:
                stack.Add("TODAY()");
                break;
            case Xlf.Trim:
                WriteFunctionCall(stack, "TRIM", 1);
                break;
            case Xlf.Trimmean:
                WriteFunctionCall(stack, "TRIMMEAN", 2);
                break;
            case Xlf.True:
                stack.Add("TRUE()");
                break;
            case Xlf.Ttest:
                WriteFunctionCall(stack, "TTEST", 4);
                break;
            case Xlf.Type:
                WriteFunctionCall(stack, "TYPE", 1);
                break;
            case Xlf.Upper:
                WriteFunctionCall(stack, "UPPER", 1);
                break;
            case Xlf.Value:
                WriteFunctionCall(stack, "VALUE", 1);
                break;
            case Xlf.Weibull:
                WriteFunctionCall(stack, "WEIBULL", 4);
                break;
            case Xlf.Year:
                WriteFunctionCall(stack, "YEAR", 1);
                break;
            // COUNTIF sits after the alphabetical run but is written the same way, with two
            // operands: the range and the criterion.
            case Xlf.Countif:
                WriteFunctionCall(stack, "COUNTIF", 2);
                break;
            case Xlf.T:
                WriteFunctionCall(stack, "T", 1);
                break;
            // Echo writes nothing and pushes nothing, so the stack stays exactly as the tokens
            // before it left it.
            case Xlf.Echo:
                break;
            // An index without a case here is still written by name, so the formula text keeps a
            // call at that point, and a warning is also recorded. TEXT has no case in this switch,
            // so it arrives at WriteUnsupportedFunction, which gives it two operands.
            default:
                WriteUnsupportedFunction(stack, (Xlf)ixfe, stack.Count);
                // With sheetName set, the warning names the sheet; otherwise it is placed by
                // currentIndex, originRow and columnOrigin. Both messages carry the index
                // formatted with the invariant culture, so index 302 always reads "302", whatever
                // the current culture.
                if (sheetName != null)
                {
                    // AddWarningWithDetail's return value replaces whatever error held before.
                    // Only the most recent warning from this token survives in the ref parameter.
                    error = AddWarningWithDetail(ExcelWarningCode.InvalidData,
                        "FuncV:Unsupported function found: " + ixfe.ToString(CultureInfo.InvariantCulture), sheetName);
                }
                else 
                {
                    // The "FuncV:" prefix separates these messages from the "FuncVarV:" ones
                    // written by the variable-argument path.
                    error = AddWarningAt(ExcelWarningCode.InvalidData,
                        "FuncV:Unsupported function found: " + ixfe.ToString(CultureInfo.InvariantCulture), currentIndex, originRow, columnOrigin);
                }
                // Only error is set here; the parse goes on and the method still returns true.
                break;
        }

        // Fixed-argument tokens never fail the parse, so true comes back whether or not the index
        // was known.
        return true;
    }

        /// <summary>
        /// Reads a variable-argument token: one count byte followed by a 16-bit function index.
        /// Known indexes are written like the fixed path, but with the count taken from the stream.
        /// Index 255 takes its name from externNames or customNames instead, and only that branch
        /// can return false.
        /// </summary>
        private bool ReadVariableArgumentFunction(ArrayList stack, ArrayList externNames, ArrayList customNames, ref CalcError error)
        {
            // The count byte is read first and the index second, matching the token layout.
            // Swapping the reads would mix up the two fields and shift the reader.
            byte cparams = reader.ReadByte();
            
        short iftab = reader.ReadInt16();

        // Only the low seven bits give the argument count, so a byte of 0x83 yields cp = 3; the
        // top bit is dropped.
        int cp = cparams & 0x7F;
        // The top bit of the index is masked off too: 0x8004 and 0x0004 both yield it = 4. Because
        // the result is never negative, no index on this path shows up with a minus sign the way
        // it can on the fixed path.
        int it = iftab & 0x7FFF;
        // Index 255 (0x00FF) names no built-in function. The function is resolved through the
        // external or custom name tables below, and its name operand was pushed ahead of the
        // arguments.
        if (it != 0x00FF)
        {
            // Each case passes cp, so the same function can take a different number of operands in
            // each formula. For example, SUM(A1,B1,C1) arrives with cp = 3 and combines three
            // entries.
            switch ((Xlf)it)
            {
                case Xlf.Count:
                    WriteFunctionCall(stack, "COUNT", cp);
                    break;
                // IF writes nothing here, and its operands stay on the stack as they are.
                case Xlf.If:
                    break;
                case Xlf.Sum:
                    WriteFunctionCall(stack, "SUM", cp);
                    break;
                case Xlf.Average:
                    WriteFunctionCall(stack, "AVERAGE", cp);
                    break;
                case Xlf.Min:
                    WriteFunctionCall(stack, "MIN", cp);
                    break;
                case Xlf.Max:
                    WriteFunctionCall(stack, "MAX", cp);
                    break;
                case Xlf.Npv:
                    WriteFunctionCall(stack, "NPV", cp);
                    break;
                case Xlf.Stdev:
                    WriteFunctionCall(stack, "STDEV", cp);
                    break;
                case Xlf.Dollar:
                    WriteFunctionCall(stack, "DOLLAR", cp);
                    break;
                case Xlf.Fixed:
                    WriteFunctionCall(stack, "FIXED", cp);
                    break;
                // LOOKUP, INDEX, HLOOKUP and VLOOKUP take their optional trailing arguments
                // through cp. VLOOKUP with or without its fourth argument differs only in that
                // count.
                case Xlf.Lookup:
                    WriteFunctionCall(stack, "LOOKUP", cp);
                    break;
                case Xlf.Index:
                    WriteFunctionCall(stack, "INDEX", cp);
                    break;
                case Xlf.And:
                    WriteFunctionCall(stack, "AND", cp);
                    break;
                case Xlf.Or:
                    WriteFunctionCall(stack, "OR", cp);
                    break;
                case Xlf.Var:
                    WriteFunctionCall(stack, "VAR", cp);
                    break;
                case Xlf.Pv:
                    WriteFunctionCall(stack, "PV", cp);
                    break;
                case Xlf.Fv:
                    WriteFunctionCall(stack, "FV", cp);
                    break;
                case Xlf.Nper:
                    WriteFunctionCall(stack, "NPER", cp);
                    break;
                case Xlf.Pmt:
                    WriteFunctionCall(stack, "PMT", cp);
                    break;
                case Xlf.Rate:
                    WriteFunctionCall(stack, "RATE", cp);
                    break;
                case Xlf.Irr:
                    WriteFunctionCall(stack, "IRR", cp);
                    break;
                case Xlf.Weekday:
                    WriteFunctionCall(stack, "WEEKDAY", cp);
                    break;
                case Xlf.Choose:
                    WriteFunctionCall(stack, "CHOOSE", cp);
                    break;
                case Xlf.Hlookup:
                    WriteFunctionCall(stack, "HLOOKUP", cp);
                    break;
                case Xlf.Vlookup:
                    WriteFunctionCall(stack, "VLOOKUP", cp);
                    break;
                case Xlf.Log:
                    WriteFunctionCall(stack, "LOG", cp);
                    break;
                case Xlf.Left:
                    WriteFunctionCall(stack, "LEFT", cp);
                    break;
                case Xlf.Right:
                    WriteFunctionCall(stack, "RIGHT", cp);
                    break;
                case Xlf.Substitute:
                    WriteFunctionCall(stack, "SUBSTITUTE", cp);
                    break;
                // FIND also has a case on the fixed path with three operands; here it takes
                // whatever count the token carries.
                case Xlf.Find:
                    WriteFunctionCall(stack, "FIND", cp);
                    break;
                case Xlf.Days360:
                    WriteFunctionCall(stack, "DAYS360", cp);
                    break;
                case Xlf.Vdb:
                    WriteFunctionCall(stack, "VDB", cp);
                    break;
                case Xlf.Address:
                    WriteFunctionCall(stack, "ADDRESS", cp);
                    break;
                case Xlf.Ddb:
                    WriteFunctionCall(stack, "DDB", cp);
                    break;
                case Xlf.Counta:
                    WriteFunctionCall(stack, "COUNTA", cp);
                    break;
                case Xlf.Product:
                    WriteFunctionCall(stack, "PRODUCT", cp);
                    break;
                case Xlf.Stdevp:
                    WriteFunctionCall(stack, "STDEVP", cp);
                    break;
                case Xlf.Varp:
                    WriteFunctionCall(stack, "VARP", cp);
                    break;
                case Xlf.Trunc:
                    WriteFunctionCall(stack, "TRUNC", cp);
                    break;
                case Xlf.Ipmt:
                    WriteFunctionCall(stack, "IPMT", cp);
                    break;
                case Xlf.Ppmt:
                    WriteFunctionCall(stack, "PPMT", cp);
                    break;
                case Xlf.Rank:
                    WriteFunctionCall(stack, "RANK", cp);
                    break;
                case Xlf.Db:
                    WriteFunctionCall(stack, "DB", cp);
                    break;
                case Xlf.Median:
                    WriteFunctionCall(stack, "MEDIAN", cp);
                    break;
                case Xlf.Sumproduct:
                    WriteFunctionCall(stack, "SUMPRODUCT", cp);
                    break;
                case Xlf.Avedev:
                    WriteFunctionCall(stack, "AVEDEV", cp);
                    break;
                case Xlf.Betadist:
                    WriteFunctionCall(stack, "BETADIST", cp);
                    break;
                case Xlf.Betainv:
                    WriteFunctionCall(stack, "BETAINV", cp);
                    break;
                case Xlf.Concatenate:
                    WriteFunctionCall(stack, "CONCATENATE", cp);
                    break;
                case Xlf.Devsq:
                    WriteFunctionCall(stack, "DEVSQ", cp);
                    break;
                case Xlf.Geomean:
                    WriteFunctionCall(stack, "GEOMEAN", cp);
                    break;
                case Xlf.Harmean:
                    WriteFunctionCall(stack, "HARMEAN", cp);
                    break;
                case Xlf.Kurt:
                    WriteFunctionCall(stack, "KURT", cp);
                    break;
                case Xlf.Mode:
                    WriteFunctionCall(stack, "MODE", cp);
                    break;
                case Xlf.Percentrank:
                    WriteFunctionCall(stack, "PERCENTRANK", cp);
                    break;
                case Xlf.Prob:
                    WriteFunctionCall(stack, "PROB", cp);
                    break;
                case Xlf.Skew:
                    WriteFunctionCall(stack, "SKEW", cp);
                    break;
                case Xlf.Sumsq:
                    WriteFunctionCall(stack, "SUMSQ", cp);
                    break;
                case Xlf.Ztest:
                    WriteFunctionCall(stack, "ZTEST", cp);
                    break;
                case Xlf.AverageA:
                    WriteFunctionCall(stack, "AVERAGEA", cp);
                    break;
                case Xlf.MaxA:
                    WriteFunctionCall(stack, "MAXA", cp);
                    break;
                case Xlf.MinA:
                    WriteFunctionCall(stack, "MINA", cp);
                    break;
                case Xlf.StDevA:
                    WriteFunctionCall(stack, "STDEVA", cp);
                    break;
                case Xlf.StDevPA:
                    WriteFunctionCall(stack, "STDEVPA", cp);
                    break;
                case Xlf.Subtotal:
                    WriteFunctionCall(stack, "SUBTOTAL", cp);
                    break;
                case Xlf.Sumif:
                    WriteFunctionCall(stack, "SUMIF", cp);
                    break;
                case Xlf.VarA:
                    WriteFunctionCall(stack, "VARA", cp);
                    break;
                case Xlf.VarPA:
                    WriteFunctionCall(stack, "VARPA", cp);
                    break;
                // These indexes are listed explicitly but share the default body, so each one is
                // written by WriteUnsupportedFunction with a warning. Several of them, such as
                // ISNA, LARGE and TINV, do have a case in the fixed-argument switch.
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
                    // Unlike the fixed path, the operand count from the token is passed on, so
                    // ROW(A1) with cp = 1 becomes a one-operand call. TEXT is still forced to two
                    // operands.
                    WriteUnsupportedFunction(stack, (Xlf)it, cp);
                    // The message carries the masked index it, so a raw 0x8004 is reported as 4,
                    // with the invariant culture as in the fixed path.
                    if (sheetName != null)
                    {
                        error = AddWarningWithDetail(ExcelWarningCode.InvalidData, 
                            "FuncVarV:Unsupported function found: " + it.ToString(CultureInfo.InvariantCulture), sheetName);
                    }
                    else 
                    {
                        error = AddWarningAt(ExcelWarningCode.InvalidData, 
                            "FuncVarV:Unsupported function found: " + it.ToString(CultureInfo.InvariantCulture), currentIndex, originRow, columnOrigin);
                    }
                    // Only error is set; the method still falls through to return true.
                    break;
            }
        }
        else if (externalBookIndex != -1 && definedNameIndex != -1)
        {
            // The outer list is indexed by extern sheet and each inner list by name;
            // externNames[externalBookIndex] is cast to an ArrayList.
            if (externNames.Count > externalBookIndex && externNames[externalBookIndex] != null && ((ArrayList)externNames[externalBookIndex]).Count >= definedNameIndex)
            {
                // The name at definedNameIndex in the book's inner list is called with cp - 1
                // operands, because one of the cp counted operands is the name entry itself. Trace
                // with cp = 3 and stack [.., nameEntry, "A1", "B1"]: the two arguments go into the
                // call, leaving [.., nameEntry, call].
                WriteFunctionCall(stack, (string)((ArrayList)externNames[externalBookIndex])[definedNameIndex], cp - 1);

                // The entry just below the new call is the name operand. Removing it puts the call
                // in its place, so the trace above ends as [.., call]. The count check keeps
                // RemoveAt from getting a negative index when the stack holds a single entry.
                if (stack.Count >= 2)
                {
                    stack.RemoveAt(stack.Count - 2);
                }
            }
            else
            {
                // If the book index is beyond externNames, its inner list is null, or the name
                // index is beyond that list, nothing is written. A NotFormula warning is set
                // instead.
                if (sheetName != null)
                {
                    error = AddWarningWithDetail(ExcelWarningCode.NotFormula,
                        "Custom or External function not found", sheetName);
                }
                else 
                {
                    error = AddWarningAt(ExcelWarningCode.NotFormula,
                        "Custom or External function not found", currentIndex, originRow, columnOrigin);
                }
                // Returning false tells the caller the token could not be turned into text; the
                // operands already pushed for it stay on the stack.
                return false;
            }
        }
        else if (customNameIndex != -1)
        {
            // customNameIndex counts from 1, so the check allows values up to Count, and the entry
            // read is customNames[customNameIndex - 1]; index 1 reads the first entry. External
            // names take priority, so this branch runs only when externalBookIndex or
            // definedNameIndex is -1.
            if (customNames != null && customNames.Count >= customNameIndex)
            {
                // Each custom entry is an object array whose first element is the function name
                // string. An entry of any other shape makes the cast throw InvalidCastException.
                object[] namedFuncInfo = (object[])customNames[customNameIndex - 1];
                // As with external names, cp - 1 operands go into the call, because the name
                // operand is one of the cp counted.
                WriteFunctionCall(stack, (string)namedFuncInfo[0], cp - 1);

                // Drops the name operand that sits just below the new call, the same way as the
                // external branch.
                if (stack.Count >= 2)
                {
                    stack.RemoveAt(stack.Count - 2);
                }
            }
            else
            {
                // A null list or an index beyond customNames writes nothing and fails the token
                // with a NotFormula warning.
                if (sheetName != null)
                {
                    error = AddWarningWithDetail(ExcelWarningCode.NotFormula,
                        "Custom or External function not found", sheetName);
                }
                else 
                {
                    error = AddWarningAt(ExcelWarningCode.NotFormula,
                        "Custom or External function not found", currentIndex, originRow, columnOrigin);
                }
                return false;
            }
        }
        else 
        {
            // Index 255 with no external name pair and no custom name index set cannot be named,
            // so the token fails with the same NotFormula warning.
            if (sheetName != null)
            {
                error = AddWarningWithDetail(ExcelWarningCode.NotFormula,
                    "Custom or External function not found", sheetName);
            }
            else 
            {
                error = AddWarningAt(ExcelWarningCode.NotFormula,
                    "Custom or External function not found", currentIndex, originRow, columnOrigin);
            }
            return false;
        }
        // Reached for every index handled by the switch, supported or not, and for both resolved
        // name paths.
        return true;
        }

    /// <summary>
    /// Writes a call of a function the reader has no text for under its index name (upper case),
    /// taking <paramref name="argumentCount"/> operands; TEXT always takes two.
    /// </summary>
    private void WriteUnsupportedFunction(ArrayList stack, Xlf function, int argumentCount)
    {
        // TEXT is written with two operands, whatever count the caller passes in.
        if (function == Xlf.Text)
        {
            argumentCount = 2;
        }
        // The function name is the Xlf member name upper-cased with the invariant culture, so Row
        // becomes ROW. The invariant rules keep the result the same under cultures with different
        // casing, such as Turkish, where a culture-aware ToUpper would map i to a dotted capital.
        WriteFunctionCall(stack, function.ToString().ToUpper(CultureInfo.InvariantCulture), argumentCount);
    }
}
