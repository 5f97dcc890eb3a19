/*
 * Turns the function-call records of a binary formula stream into function tokens in an ArrayList,
 * from which the parser builds formula text. ReadFunction handles functions with a fixed operand
 * count: it reads a two-byte function number and maps it to a name and count. ReadVarArgFunction
 * handles records that carry their own operand count. For function number 255 it looks the name up
 * in caller-supplied custom or external function lists, using the index fields set on this
 * instance. Unknown numbers still produce a token plus a warning, filed by sheet name when one is
 * set and otherwise by the base cell position.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using FarPoint.CalcEngine;
using FarPoint.Excel;

namespace FarPoint.Win.Spread
{
    internal partial class FormulaParser2
    {
        /// <summary>
        /// Source of the formula bytes. Both readers take their data from its current position and
        /// advance it, ReadFunction by two bytes and ReadVarArgFunction by three, so it must
        /// already sit at the function record's payload when either is called.
        /// </summary>
        private BinaryReader formulaReader;
        /// <summary>
        /// When not null, warnings raised here are filed under this sheet name with
        /// AddNamedWarning. When null, they fall back to the cell position held in baseRow,
        /// baseColumn and _baseColumn.
        /// </summary>
        private string sheetName;
        /// <summary>
        /// Row given to AddPositionWarning; it is used only when sheetName is null.
        /// </summary>
        private int baseRow;
        private int baseColumn;
        /// <summary>
        /// Third position value given to AddPositionWarning, after baseRow and baseColumn.
        /// </summary>
        private int _baseColumn;
        /// <summary>
        /// Selectors for function number 255 in ReadVarArgFunction. customFunctionIndex picks an
        /// inner list of customFunctions, customFunctionSlot picks a name within it, and
        /// externalFunctionIndex is a one-based position in externalFunctions. A value of -1 marks
        /// a selector as not set, and the custom pair is tried first whenever both of its values
        /// are set.
        /// </summary>
        private int customFunctionIndex; private int customFunctionSlot; private int externalFunctionIndex;

        /// <summary>
        /// Reads the two-byte number of a fixed-operand function and appends its call to tokens,
        /// giving ApplyFunction the operand count that belongs to that function. It returns true in
        /// every case, including unknown numbers. error is assigned only on the default branch and
        /// otherwise keeps whatever the caller passed in.
        /// </summary>
        internal bool ReadFunction(ArrayList tokens, ref CalcError error)
        {
            // BinaryReader reads the two bytes little-endian. The signed value is cast straight to
            // Xlf, so any number without a case below, including a negative one, reaches the
            // default branch.
            short functionIndex = this.formulaReader.ReadInt16();
            switch (((Xlf)functionIndex))
            {
                // Each case pairs one function with the fixed operand count that ApplyFunction is
                // told to use, for example ABS with 1 and ATAN2 with 2, because these records
                // carry no count of their own.
                case (Xlf.Abs):
                    ApplyFunction(tokens, "ABS", 1);
                    break;

                case (Xlf.Acos):
                    ApplyFunction(tokens, "ACOS", 1);
                    break;

                case (Xlf.Acosh):
                    ApplyFunction(tokens, "ACOSH", 1);
                    break;

                case (Xlf.Asin):
                    ApplyFunction(tokens, "ASIN", 1);
                    break;

                case (Xlf.Asinh):
                    ApplyFunction(tokens, "ASINH", 1);
                    break;

                case (Xlf.Atan):
                    ApplyFunction(tokens, "ATAN", 1);
                    break;

                case (Xlf.Atan2):
                    ApplyFunction(tokens, "ATAN2", 2);
                    break;

                case (Xlf.Atanh):
                    ApplyFunction(tokens, "ATANH", 1);
                    break;

                // Four operands is the largest fixed count in this switch; it is shared by
                // BINOMDIST, GAMMADIST, HYPGEOMDIST, NORMDIST, REPLACE, SYD, TTEST and WEIBULL.
                case (Xlf.Binomdist):
                    ApplyFunction(tokens, "BINOMDIST", 4);
                    break;

                case (Xlf.Ceiling):
                    ApplyFunction(tokens, "CEILING", 2);
                    break;

                case (Xlf.Char):
                    ApplyFunction(tokens, "CHAR", 1);
                    break;

                case (Xlf.Chidist):
                    ApplyFunction(tokens, "CHIDIST", 2);
                    break;

                case (Xlf.Chiinv):
                    ApplyFunction(tokens, "CHIINV", 2);
                    break;

                case (Xlf.Chitest):
                    ApplyFunction(tokens, "CHITEST", 2);
                    break;

                case (Xlf.Clean):
                    ApplyFunction(tokens, "CLEAN", 1);
                    break;

                case (Xlf.Code):
                    ApplyFunction(tokens, "CODE", 1);
                    break;

                case (Xlf.Columns):
                    ApplyFunction(tokens, "COLUMNS", 1);
                    break;

                case (Xlf.Combin):
                    ApplyFunction(tokens, "COMBIN", 2);
                    break;

                case (Xlf.Confidence):
                    ApplyFunction(tokens, "CONFIDENCE", 3);
                    break;

                case (Xlf.Correl):
                    ApplyFunction(tokens, "CORREL", 2);
                    break;

                case (Xlf.Cos):
                    ApplyFunction(tokens, "COS", 1);
                    break;

                case (Xlf.Cosh):
                    ApplyFunction(tokens, "COSH", 1);
                    break;

                case (Xlf.Countblank):
                    ApplyFunction(tokens, "COUNTBLANK", 1);
                    break;

                case (Xlf.Covar):
                    ApplyFunction(tokens, "COVAR", 2);
                    break;

                case (Xlf.Critbinom):
                    ApplyFunction(tokens, "CRITBINOM", 3);
                    break;

                // DATE and TIME both take three operands: year, month and day, or hour, minute and
                // second.
                case (Xlf.Date):
                    ApplyFunction(tokens, "DATE", 3);
                    break;

                case (Xlf.Datevalue):
                    ApplyFunction(tokens, "DATEVALUE", 1);
                    break;

                case (Xlf.Day):
                    ApplyFunction(tokens, "DAY", 1);
                    break;

                case (Xlf.Degrees):
                    ApplyFunction(tokens, "DEGREES", 1);
                    break;

                case (Xlf.ErrorType):
                    ApplyFunction(tokens, "ERRORTYPE", 1);
                    break;

                case (Xlf.Even):
                    ApplyFunction(tokens, "EVEN", 1);
                    break;

                case (Xlf.Exact):
                    ApplyFunction(tokens, "EXACT", 2);
                    break;

                case (Xlf.Exp):
                    ApplyFunction(tokens, "EXP", 1);
                    break;

                case (Xlf.Expondist):
                    ApplyFunction(tokens, "EXPONDIST", 3);
                    break;

                case (Xlf.Fact):
                    ApplyFunction(tokens, "FACT", 1);
                    break;
                // Functions without operands skip ApplyFunction and append their finished call
                // text directly, so no operand tokens are touched. The same holds for NA, NOW, PI,
                // RAND, TODAY and TRUE below.
                case (Xlf.False):
                    tokens.Add("FALSE()");
                    break;

                case (Xlf.Fdist):
                    ApplyFunction(tokens, "FDIST", 3);
                    break;

                // FIND also appears in ReadVarArgFunction. Here it is always given three operands,
                // while the variable form uses the count stored in the record.
                case (Xlf.Find):
                    ApplyFunction(tokens, "FIND", 3);
                    break;

                case (Xlf.Finv):
                    ApplyFunction(tokens, "FINV", 3);
                    break;

                case (Xlf.Fisher):
                    ApplyFunction(tokens, "FISHER", 1);
                    break;

                case (Xlf.Fisherinv):
                    ApplyFunction(tokens, "FISHERINV", 1);
                    break;

                case (Xlf.Floor):
                    ApplyFunction(tokens, "FLOOR", 2);
                    break;

                case (Xlf.Forecast):
                    ApplyFunction(tokens, "FORECAST", 3);
                    break;

                case (Xlf.Ftest):
                    ApplyFunction(tokens, "FTEST", 2);
                    break;

                case (Xlf.Gammadist):
                    ApplyFunction(tokens, "GAMMADIST", 4);
                    break;

                case (Xlf.Gammainv):
                    ApplyFunction(tokens, "GAMMAINV", 3);
                    break;

                case (Xlf.Gammaln):
                    ApplyFunction(tokens, "GAMMALN", 1);
                    break;

                case (Xlf.Hour):
                    ApplyFunction(tokens, "HOUR", 1);
                    break;

                case (Xlf.Hypgeomdist):
                    ApplyFunction(tokens, "HYPGEOMDIST", 4);
                    break;

                case (Xlf.Int):
                    ApplyFunction(tokens, "INT", 1);
                    break;

                case (Xlf.Intercept):
                    ApplyFunction(tokens, "INTERCEPT", 2);
                    break;

                case (Xlf.Isblank):
                    ApplyFunction(tokens, "ISBLANK", 1);
                    break;

                case (Xlf.Iserr):
                    ApplyFunction(tokens, "ISERR", 1);
                    break;

                case (Xlf.Iserror):
                    ApplyFunction(tokens, "ISERROR", 1);
                    break;

                case (Xlf.Islogical):
                    ApplyFunction(tokens, "ISLOGICAL", 1);
                    break;

                case (Xlf.Isna):
                    ApplyFunction(tokens, "ISNA", 1);
                    break;

                case (Xlf.Isnontext):
                    ApplyFunction(tokens, "ISNONTEXT", 1);
                    break;

                case (Xlf.Isnumber):
                    ApplyFunction(tokens, "ISNUMBER", 1);
                    break;

                case (Xlf.Isref):
                    ApplyFunction(tokens, "ISREF", 1);
                    break;

                case (Xlf.Istext):
                    ApplyFunction(tokens, "ISTEXT", 1);
                    break;

                case (Xlf.Large):
                    ApplyFunction(tokens, "LARGE", 2);
                    break;

                case (Xlf.Len):
                    ApplyFunction(tokens, "LEN", 1);
                    break;

                case (Xlf.Ln):
                    ApplyFunction(tokens, "LN", 1);
                    break;

                case (Xlf.Log10):
                    ApplyFunction(tokens, "LOG10", 1);
                    break;

                case (Xlf.Loginv):
                    ApplyFunction(tokens, "LOGINV", 3);
                    break;

                case (Xlf.Lognormdist):
                    ApplyFunction(tokens, "LOGNORMDIST", 3);
                    break;

                case (Xlf.Lower):
                    ApplyFunction(tokens, "LOWER", 1);
                    break;

                case (Xlf.Mid):
                    ApplyFunction(tokens, "MID", 3);
                    break;

                case (Xlf.Minute):
                    ApplyFunction(tokens, "MINUTE", 1);
                    break;

                case (Xlf.Mirr):
                    ApplyFunction(tokens, "MIRR", 3);
                    break;

                case (Xlf.Mod):
                    ApplyFunction(tokens, "MOD", 2);
                    break;

                case (Xlf.Month):
                    ApplyFunction(tokens, "MONTH", 1);
                    break;

                case (Xlf.N):
                    ApplyFunction(tokens, "N", 1);
                    break;

                case (Xlf.Negbinomdist):
                    ApplyFunction(tokens, "NEGBINOMDIST", 3);
                    break;

                case (Xlf.Normdist):
                    ApplyFunction(tokens, "NORMDIST", 4);
                    break;

                case (Xlf.Norminv):
                    ApplyFunction(tokens, "NORMINV", 3);
                    break;

                case (Xlf.Normsdist):
                    ApplyFunction(tokens, "NORMSDIST", 1);
                    break;

                case (Xlf.Normsinv):
                    ApplyFunction(tokens, "NORMSINV", 1);
                    break;
                case (Xlf.Na):
                    tokens.Add("NA()");
                    break;

                case (Xlf.Not):
                    ApplyFunction(tokens, "NOT", 1);
                    break;
                case (Xlf.Now):
                    tokens.Add("NOW()");
                    break;

                case (Xlf.Odd):
                    ApplyFunction(tokens, "ODD", 1);
                    break;

                case (Xlf.Pearson):
                    ApplyFunction(tokens, "PEARSON", 2);
                    break;

                case (Xlf.Percentile):
                    ApplyFunction(tokens, "PERCENTILE", 2);
                    break;

                case (Xlf.Permut):
                    ApplyFunction(tokens, "PERMUT", 2);
                    break;
                case (Xlf.Pi):
                    tokens.Add("PI()");
                    break;

                case (Xlf.Poisson):
                    ApplyFunction(tokens, "POISSON", 3);
                    break;

                case (Xlf.Power):
                    ApplyFunction(tokens, "POWER", 2);
                    break;

                case (Xlf.Proper):
                    ApplyFunction(tokens, "PROPER", 1);
                    break;

                case (Xlf.Quartile):
                    ApplyFunction(tokens, "QUARTILE", 2);
                    break;

                case (Xlf.Radians):
                    ApplyFunction(tokens, "RADIANS", 1);
                    break;
                case (Xlf.Rand):
                    tokens.Add("RAND()");
                    break;

                case (Xlf.Replace):
                    // REPLACE takes four operands: the text, the start position, the length and
                    // the new text.
                    ApplyFunction(tokens, "REPLACE", 4);
                    break;

                case (Xlf.Rept):
                    ApplyFunction(tokens, "REPT", 2);
                    break;

                case (Xlf.Round):
                    ApplyFunction(tokens, "ROUND", 2);
                    break;

                case (Xlf.Rounddown):
                    ApplyFunction(tokens, "ROUNDDOWN", 2);
                    break;

                case (Xlf.Roundup):
                    ApplyFunction(tokens, "ROUNDUP", 2);
                    break;

                case (Xlf.Rows):
                    ApplyFunction(tokens, "ROWS", 1);
                    break;

                case (Xlf.Rsq):
                    ApplyFunction(tokens, "RSQ", 2);
                    break;

                case (Xlf.Second):
                    ApplyFunction(tokens, "SECOND", 1);
                    break;

                case (Xlf.Sign):
                    ApplyFunction(tokens, "SIGN", 1);
                    break;

                case (Xlf.Sin):
                    ApplyFunction(tokens, "SIN", 1);
                    break;

                case (Xlf.Sinh):
                    ApplyFunction(tokens, "SINH", 1);
                    break;

                case (Xlf.Slope):
                    ApplyFunction(tokens, "SLOPE", 2);
                    break;

                case (Xlf.Sln):
                    ApplyFunction(tokens, "SLN", 3);
                    break;

                case (Xlf.Small):
                    ApplyFunction(tokens, "SMALL", 2);
                    break;

                case (Xlf.Sqrt):
                    ApplyFunction(tokens, "SQRT", 1);
                    break;

                case (Xlf.Standardize):
                    ApplyFunction(tokens, "STANDARDIZE", 3);
                    break;

                case (Xlf.Steyx):
                    ApplyFunction(tokens, "STEYX", 2);
                    break;

                case (Xlf.Sumx2my2):
                    ApplyFunction(tokens, "SUMX2MY2", 2);
                    break;

                case (Xlf.Sumx2py2):
                    ApplyFunction(tokens, "SUMX2PY2", 2);
                    break;

                case (Xlf.Sumxmy2):
                    ApplyFunction(tokens, "SUMXMY2", 2);
                    break;

                case (Xlf.Syd):
                    ApplyFunction(tokens, "SYD", 4);
                    break;

                case (Xlf.Tan):
                    ApplyFunction(tokens, "TAN", 1);
                    break;

                case (Xlf.Tanh):
                    ApplyFunction(tokens, "TANH", 1);
                    break;

                case (Xlf.Tdist):
                    ApplyFunction(tokens, "TDIST", 3);
                    break;

                case (Xlf.Time):
                    ApplyFunction(tokens, "TIME", 3);
                    break;

                case (Xlf.Timevalue):
                    ApplyFunction(tokens, "TIMEVALUE", 1);
                    break;

                case (Xlf.Tinv):
                    ApplyFunction(tokens, "TINV", 2);
                    break;
                case (Xlf.Today):
                    tokens.Add("TODAY()");
                    break;

                case (Xlf.Trim):
                    ApplyFunction(tokens, "TRIM", 1);
                    break;

                case (Xlf.Trimmean):
                    ApplyFunction(tokens, "TRIMMEAN", 2);
                    break;
                case (Xlf.True):
                    tokens.Add("TRUE()");
                    break;

                case (Xlf.Ttest):
                    ApplyFunction(tokens, "TTEST", 4);
                    break;

                case (Xlf.Type):
                    ApplyFunction(tokens, "TYPE", 1);
                    break;

                case (Xlf.Upper):
                    ApplyFunction(tokens, "UPPER", 1);
                    break;

                case (Xlf.Value):
                    ApplyFunction(tokens, "VALUE", 1);
                    break;

                case (Xlf.Weibull):
                    ApplyFunction(tokens, "WEIBULL", 4);
                    break;

                case (Xlf.Year):
                    ApplyFunction(tokens, "YEAR", 1);
                    break;

                case (Xlf.Countif):
                    ApplyFunction(tokens, "COUNTIF", 2);
                    break;

                case (Xlf.T):
                    ApplyFunction(tokens, "T", 1);
                    break;

                // ECHO leaves tokens untouched and raises no warning, so the method returns true
                // as if the call had been handled.
                case (Xlf.Echo):
                    break;

                default:
                    // Unknown numbers still get a token built from the raw Xlf value, so the
                    // formula keeps a placeholder for the call. Here the third argument is the
                    // current token count, whereas the variable-operand reader passes its decoded
                    // operand count.
                    AppendFunctionExpression(tokens, ((Xlf)functionIndex), tokens.Count);
                    // The warning is filed by sheet name when one is known and by cell position
                    // otherwise; either way the result is stored in error.
                    if (this.sheetName != null)
                    {
                        // The number is formatted with the invariant culture, so the message text
                        // is the same under any locale. The FuncV prefix marks the fixed-operand
                        // reader as the source.
                        error = AddNamedWarning(ExcelWarningCode.ExcelFunctionUnsupported, "FuncV:Unsupported function found: " + functionIndex.ToString(CultureInfo.InvariantCulture), this.sheetName);
                    }
                    else
                    {
                        // Position form: the three stored coordinates locate the cell for the
                        // warning when no sheet name is set.
                        error = AddPositionWarning(ExcelWarningCode.ExcelFunctionUnsupported, "FuncV:Unsupported function found: " + functionIndex.ToString(CultureInfo.InvariantCulture), this.baseRow, this.baseColumn, this._baseColumn);
                    }
                    break;
            }
            // The method reaches this line even after the default branch, so callers must check
            // error rather than the return value to detect unsupported functions.
            return true;
        }
        /// <summary>
        /// Reads a variable-operand function record: a flag byte whose low seven bits give the
        /// operand count, then a two-byte word whose low fifteen bits give the function number.
        /// Named functions are mapped through ApplyFunction with that count, and number 255 is
        /// resolved by name from customFunctions or externalFunctions. It returns false only when
        /// that name lookup fails, after setting error; every other path, including unsupported
        /// numbers, returns true.
        /// </summary>
        internal bool ReadVarArgFunction(ArrayList tokens, ArrayList customFunctions, ArrayList externalFunctions, ref CalcError error)
        {
            // The byte must be read before the word, because the record stores them in that order;
            // swapping the reads would mix the count bits with the function bits.
            byte flags = this.formulaReader.ReadByte();
            // ReadInt16 sign-extends into the int, so a word with its top bit set becomes
            // negative. The masks below still pick out the right bits.
            int functionData = this.formulaReader.ReadInt16();
            // For flags 0x83 the count is 0x83 & 0x7f = 3, and the top bit is set, so isPrompt is
            // true. Operand counts therefore range from 0 to 127.
            int argCount = (flags & 0x7f);
            bool isPrompt = (flags & 0x80) == 0x80;
            // Example: the bytes 0x04 0x80 read as 0x8004, which sign-extends to 0xFFFF8004.
            // Masking with 0x7fff leaves 4, and the 0x8000 test is true. Function numbers
            // therefore range from 0 to 32767.
            int functionIndex = (functionData & 0x7fff);
            bool isCommand = (functionData & 0x8000) == 0x8000;
            // Function number 255 does not name a built-in function here; it sends the call to the
            // custom and external lookup in the else branch.
            if (functionIndex != 255)
            {
                switch (((Xlf)functionIndex))
                {
                    // IF appends nothing and raises no warning, leaving tokens exactly as they
                    // were before this record.
                    case Xlf.If:
                        break;
                    // From here on each case passes the count decoded from the flag byte, so one
                    // case covers every operand count the record may carry.
                    case (Xlf.And):
                        ApplyFunction(tokens, "AND", argCount);
                        break;

                    case (Xlf.Average):
                        ApplyFunction(tokens, "AVERAGE", argCount);
                        break;

                    case (Xlf.Avedev):
                        ApplyFunction(tokens, "AVEDEV", argCount);
                        break;

                    case (Xlf.Betadist):
                        ApplyFunction(tokens, "BETADIST", argCount);
                        break;

                    case (Xlf.Betainv):
                        ApplyFunction(tokens, "BETAINV", argCount);
                        break;

                    case (Xlf.Choose):
                        ApplyFunction(tokens, "CHOOSE", argCount);
                        break;

                    case (Xlf.Concatenate):
                        ApplyFunction(tokens, "CONCATENATE", argCount);
                        break;

                    case (Xlf.Days360):
                        ApplyFunction(tokens, "DAYS360", argCount);
                        break;

                    case (Xlf.Db):
                        ApplyFunction(tokens, "DB", argCount);
                        break;

                    case (Xlf.Ddb):
                        ApplyFunction(tokens, "DDB", argCount);
                        break;

                    case (Xlf.Devsq):
                        ApplyFunction(tokens, "DEVSQ", argCount);
                        break;

                    case (Xlf.Dollar):
                        ApplyFunction(tokens, "DOLLAR", argCount);
                        break;

                    // This is the same function as the FIND case in ReadFunction, but the operand
                    // count comes from the record instead of a fixed three.
                    case (Xlf.Find):
                        ApplyFunction(tokens, "FIND", argCount);
                        break;

                    case (Xlf.Fixed):
                        ApplyFunction(tokens, "FIXED", argCount);
                        break;

                    case (Xlf.Fv):
                        ApplyFunction(tokens, "FV", argCount);
                        break;

                    case (Xlf.Geomean):
                        ApplyFunction(tokens, "GEOMEAN", argCount);
                        break;

                    case (Xlf.Harmean):
                        ApplyFunction(tokens, "HARMEAN", argCount);
                        break;

                    case (Xlf.Index):
                        ApplyFunction(tokens, "INDEX", argCount);
                        break;

                    case (Xlf.Ipmt):
                        ApplyFunction(tokens, "IPMT", argCount);
                        break;

                    case (Xlf.Irr):
                        ApplyFunction(tokens, "IRR", argCount);
                        break;

                    case (Xlf.Kurt):
                        ApplyFunction(tokens, "KURT", argCount);
                        break;

                    case (Xlf.Left):
                        ApplyFunction(tokens, "LEFT", argCount);
                        break;

                    case (Xlf.Log):
                        ApplyFunction(tokens, "LOG", argCount);
                        break;


                    case (Xlf.Max):
                        ApplyFunction(tokens, "MAX", argCount);
                        break;

                    case (Xlf.Median):
                        ApplyFunction(tokens, "MEDIAN", argCount);
                        break;

                    case (Xlf.Min):
                        ApplyFunction(tokens, "MIN", argCount);
                        break;

                    case (Xlf.Mode):
                        ApplyFunction(tokens, "MODE", argCount);
                        break;

                    case (Xlf.Nper):
                        ApplyFunction(tokens, "NPER", argCount);
                        break;

                    case (Xlf.Npv):
                        ApplyFunction(tokens, "NPV", argCount);
                        break;

                    case (Xlf.Or):
                        ApplyFunction(tokens, "OR", argCount);
                        break;

                    case (Xlf.Percentrank):
                        ApplyFunction(tokens, "PERCENTRANK", argCount);
                        break;

                    case (Xlf.Prob):
                        ApplyFunction(tokens, "PROB", argCount);
                        break;

                    case (Xlf.Product):
                        ApplyFunction(tokens, "PRODUCT", argCount);
                        break;

                    case (Xlf.Pmt):
                        ApplyFunction(tokens, "PMT", argCount);
                        break;

                    case (Xlf.Ppmt):
                        ApplyFunction(tokens, "PPMT", argCount);
                        break;

                    case (Xlf.Pv):
                        ApplyFunction(tokens, "PV", argCount);
                        break;

                    case (Xlf.Rank):
                        ApplyFunction(tokens, "RANK", argCount);
                        break;

                    case (Xlf.Rate):
                        ApplyFunction(tokens, "RATE", argCount);
                        break;

                    case (Xlf.Right):
                        ApplyFunction(tokens, "RIGHT", argCount);
                        break;

                    case (Xlf.Skew):
                        ApplyFunction(tokens, "SKEW", argCount);
                        break;

                    case (Xlf.Stdev):
                        ApplyFunction(tokens, "STDEV", argCount);
                        break;

                    case (Xlf.Stdevp):
                        ApplyFunction(tokens, "STDEVP", argCount);
                        break;

                    case (Xlf.Substitute):
                        ApplyFunction(tokens, "SUBSTITUTE", argCount);
                        break;

                    // SUM and the other aggregates in this switch take whatever count the record
                    // holds, up to the 127 that seven flag bits allow.
                    case (Xlf.Sum):
                        ApplyFunction(tokens, "SUM", argCount);
                        break;

                    case (Xlf.Sumproduct):
                        ApplyFunction(tokens, "SUMPRODUCT", argCount);
                        break;


                    case (Xlf.Sumsq):
                        ApplyFunction(tokens, "SUMSQ", argCount);
                        break;

                    case (Xlf.Trunc):
                        ApplyFunction(tokens, "TRUNC", argCount);
                        break;

                    case (Xlf.Var):
                        ApplyFunction(tokens, "VAR", argCount);
                        break;

                    case (Xlf.Varp):
                        ApplyFunction(tokens, "VARP", argCount);
                        break;

                    case (Xlf.Vdb):
                        ApplyFunction(tokens, "VDB", argCount);
                        break;

                    case (Xlf.Weekday):
                        ApplyFunction(tokens, "WEEKDAY", argCount);
                        break;

                    case (Xlf.Ztest):
                        ApplyFunction(tokens, "ZTEST", argCount);
                        break;

                    case (Xlf.Address):
                        ApplyFunction(tokens, "ADDRESS", argCount);
                        break;

                    case (Xlf.AverageA):
                        ApplyFunction(tokens, "AVERAGEA", argCount);
                        break;

                    case (Xlf.Count):
                        ApplyFunction(tokens, "COUNT", argCount);
                        break;

                    case (Xlf.Counta):
                        ApplyFunction(tokens, "COUNTA", argCount);
                        break;


                    case (Xlf.Hlookup):
                        ApplyFunction(tokens, "HLOOKUP", argCount);
                        break;

                    case (Xlf.Lookup):
                        ApplyFunction(tokens, "LOOKUP", argCount);
                        break;

                    case (Xlf.MaxA):
                        ApplyFunction(tokens, "MAXA", argCount);
                        break;

                    case (Xlf.MinA):
                        ApplyFunction(tokens, "MINA", argCount);
                        break;

                    case (Xlf.StDevA):
                        ApplyFunction(tokens, "STDEVA", argCount);
                        break;

                    case (Xlf.StDevPA):
                        ApplyFunction(tokens, "STDEVPA", argCount);
                        break;

                    case (Xlf.Subtotal):
                        ApplyFunction(tokens, "SUBTOTAL", argCount);
                        break;

                    case (Xlf.Sumif):
                        ApplyFunction(tokens, "SUMIF", argCount);
                        break;

                    case (Xlf.VarA):
                        ApplyFunction(tokens, "VARA", argCount);
                        break;

                    case (Xlf.VarPA):
                        ApplyFunction(tokens, "VARPA", argCount);
                        break;

                    case (Xlf.Vlookup):
                        ApplyFunction(tokens, "VLOOKUP", argCount);
                        break;

                    default:
                        // Unknown numbers still append a call built from the raw Xlf value and the
                        // decoded count, then raise a warning. The method still returns true for
                        // them.
                        AppendFunctionExpression(tokens, ((Xlf)functionIndex), argCount);
                        if (this.sheetName != null)
                        {
                            // The FuncVarV prefix tells this reader's warnings apart from the
                            // FuncV ones raised by ReadFunction.
                            error = AddNamedWarning(ExcelWarningCode.ExcelFunctionUnsupported, "FuncVarV:Unsupported function found: " + functionIndex.ToString(CultureInfo.InvariantCulture), this.sheetName);
                        }
                        else
                        {
                            error = AddPositionWarning(ExcelWarningCode.ExcelFunctionUnsupported, "FuncVarV:Unsupported function found: " + functionIndex.ToString(CultureInfo.InvariantCulture), this.baseRow, this.baseColumn, this._baseColumn);
                        }
                        break;
                }
            }
            else
            {
                // Both custom selectors must be set before the custom list is consulted. If either
                // one is -1, the external selector is tried next.
                if (this.customFunctionIndex != -1 && customFunctionSlot != -1)
                {
                    // The three tests run left to right and stop at the first failure. So the
                    // outer index is range-checked before it is used, and the inner list is
                    // checked for null and length before the slot is read. Example: with
                    // customFunctionIndex 1 and customFunctionSlot 2, customFunctions needs at
                    // least two entries, and entry 1 needs at least three names.
                    if ((customFunctions.Count > this.customFunctionIndex) && (customFunctions[this.customFunctionIndex] != null) && (((ArrayList)customFunctions[this.customFunctionIndex]).Count > this.customFunctionSlot))
                    {
                        // The record's count includes one operand more than the call receives, so
                        // argCount 3 yields a call with 2 arguments. The function name comes from
                        // the nested list, not from the stream.
                        ApplyFunction(tokens, (string)((ArrayList)customFunctions[this.customFunctionIndex])[customFunctionSlot], (argCount - 1));
                        // After the call is appended, the entry just before it is removed, which
                        // drops the extra operand that the record's count included, provided it
                        // sits directly below the call. The guard keeps RemoveAt from receiving -1
                        // when fewer than two tokens exist.
                        if (tokens.Count >= 2)
                        {
                            tokens.RemoveAt(tokens.Count - 2);
                        }
                    }
                    else
                    {
                        // Lookup failed. The warning is filed in the same way as elsewhere, and
                        // false is returned, which is the only way this method reports failure.
                        if (this.sheetName != null)
                        {
                            // The same warning code and text serve custom and external failures
                            // alike, so the message alone does not say which list was missing the
                            // name.
                            error = AddNamedWarning(ExcelWarningCode.ExcelSupBookNotFound, "Custom or External function not found", this.sheetName);
                        }
                        else
                        {
                            error = AddPositionWarning(ExcelWarningCode.ExcelSupBookNotFound, "Custom or External function not found", this.baseRow, this.baseColumn, this._baseColumn);
                        }
                        return false;
                    }
                }
                else if (this.externalFunctionIndex != -1)
                {
                    // externalFunctionIndex is one-based: index 3 needs at least three entries and
                    // reads element 2. That is why the test uses >= and the read subtracts 1.
                    if (externalFunctions != null && externalFunctions.Count >= this.externalFunctionIndex)
                    {
                        // Each entry is an object array whose first element is the function name.
                        object[] entry = (object[])externalFunctions[this.externalFunctionIndex - 1];
                        // As in the custom branch, the call is given one operand fewer than the
                        // record's count.
                        ApplyFunction(tokens, (string)entry[0], argCount - 1);
                        // Drops the extra operand left below the call, with the same guard against
                        // a list of fewer than two tokens.
                        if (tokens.Count >= 2)
                        {
                            tokens.RemoveAt(tokens.Count - 2);
                        }
                    }
                    else
                    {
                        // The list is null or too short for the index, so the call cannot be
                        // named. The warning is filed and the method returns false.
                        if (this.sheetName != null)
                        {
                            error = AddNamedWarning(ExcelWarningCode.ExcelSupBookNotFound, "Custom or External function not found", this.sheetName);
                        }
                        else
                        {
                            error = AddPositionWarning(ExcelWarningCode.ExcelSupBookNotFound, "Custom or External function not found", this.baseRow, this.baseColumn, this._baseColumn);
                        }

                        return false;
                    }
                }
                else
                {
                    // Neither a complete custom pair nor an external index is set, so number 255
                    // cannot be resolved at all.
                    if (this.sheetName != null)
                    {
                        error = AddNamedWarning(ExcelWarningCode.ExcelSupBookNotFound, "Custom or External function not found", this.sheetName);
                    }
                    else
                    {
                        error = AddPositionWarning(ExcelWarningCode.ExcelSupBookNotFound, "Custom or External function not found", this.baseRow, this.baseColumn, this._baseColumn);
                    }
                    return false;
                }
            }
            // Named, unsupported and resolved calls all end here with true. Only the three lookup
            // failures above return false.
            return true;
        }
    }

}
