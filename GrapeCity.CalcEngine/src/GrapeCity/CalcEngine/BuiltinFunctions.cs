/*
 * Builds the name-to-function table once, ignoring case. It holds the common worksheet functions
 * defined here plus the forecasting, lookup, array, lambda and web groups added by their own
 * registration methods. After every function is in, two flag lists record which arguments take
 * arrays or ranges as they are. The helpers below do the work of the larger functions. They read
 * values through Arguments, return a value or a CalcError, and throw CalcException when an error
 * must leave a nested expression. The random functions share one Random per thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The table of built-in worksheet functions.
    /// </summary>
    internal static partial class BuiltinFunctions
    {
        /// <summary>
        /// Initialised once with the class. Lookups ignore case, so "sum" finds SUM.
        /// </summary>
        internal static readonly Dictionary<string, Function> Table = Build();

        private static Dictionary<string, Function> Build()
        {
            var t = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);
            // Inside Build this local Add is the one called. It has no takesFormulas parameter.
            void Add(string name, int min, int max, FunctionCategory cat, Func<Arguments, object> body, bool isVolatile = false)
                => t[name] = new DelegateFunction(name, min, max, cat, body, isVolatile);
            const FunctionCategory M = FunctionCategory.MathTrig, S = FunctionCategory.Statistical, L = FunctionCategory.Logical,
                T = FunctionCategory.Text, R = FunctionCategory.LookupReference, I = FunctionCategory.Information, D = FunctionCategory.DateTime;

            // Math
            Add("SUM", 1, 255, M, a => a.Numbers().Sum());
            // The product of no numbers is 1.
            Add("PRODUCT", 1, 255, M, a => a.Numbers().Aggregate(1.0, (x, y) => x * y));
            Add("ABS", 1, 1, M, a => Math.Abs(a.Number(0)));
            Add("INT", 1, 1, M, a => Math.Floor(a.Number(0)));
            Add("SQRT", 1, 1, M, a => { double x = a.Number(0); return x < 0 ? (object)CalcError.Number : Math.Sqrt(x); });
            // Num maps NaN and infinity to #NUM!, so POWER(-8,1/3) gives #NUM!.
            Add("POWER", 2, 2, M, a => Num(Math.Pow(a.Number(0), a.Number(1))));
            Add("MOD", 2, 2, M, a =>
            {
                double n = a.Number(0), d = a.Number(1);
                if (d == 0) return CalcError.DivideByZero;
                // The result takes the divisor's sign: MOD(-7,3) is -7 - 3*floor(-2.33) = -7 + 9 =
                // 2.
                return n - d * Math.Floor(n / d);
            });
            // Digits are truncated, and halves go away from zero: ROUND(2.5,0) is 3 and
            // ROUND(-2.5,0) is -3.
            Add("ROUND", 2, 2, M, a => RoundTo(a.Number(0), (int)a.Number(1), MidpointRounding.AwayFromZero));
            Add("ROUNDUP", 2, 2, M, a => RoundDir(a.Number(0), (int)a.Number(1), true));
            Add("ROUNDDOWN", 2, 2, M, a => RoundDir(a.Number(0), (int)a.Number(1), false));
            Add("PI", 0, 0, M, a => Math.PI);
            Add("SIGN", 1, 1, M, a => (double)Math.Sign(a.Number(0)));
            Add("EXP", 1, 1, M, a => Num(Math.Exp(a.Number(0))));
            Add("LN", 1, 1, M, a => { double x = a.Number(0); return x <= 0 ? (object)CalcError.Number : Math.Log(x); });
            Add("LOG10", 1, 1, M, a => { double x = a.Number(0); return x <= 0 ? (object)CalcError.Number : Math.Log10(x); });
            Add("SUMIF", 2, 3, M, a => SumIf(a));
            Add("SUMPRODUCT", 1, 255, M, a => SumProduct(a));
            // true marks RAND as volatile.
            Add("RAND", 0, 0, M, a => random.NextDouble(), true);

            // Statistics
            Add("AVERAGE", 1, 255, S, a =>
            {
                var n = a.Numbers().ToList();
                // AVERAGE of no numbers is #DIV/0!.
                return n.Count == 0 ? (object)CalcError.DivideByZero : n.Average();
            });
            Add("COUNT", 1, 255, S, a => (double)CountNumbers(a));
            // References give every value they hold, and each other argument counts as one item.
            // An item is counted unless it is null or an IValue whose type is Empty.
            Add("COUNTA", 1, 255, S, a => (double)Enumerable.Range(0, a.Count).SelectMany(i => a.IsReference(i) ? a.Values(i) : new[] { (object)a[i] }).Count(v => v != null && !(v is IValue iv && iv.ValueType == ValueType.Empty)));
            // Empty text counts as blank, as does no value.
            Add("COUNTBLANK", 1, 1, S, a => (double)a.Values(0).Count(v => v == null || (v is string s && s.Length == 0)));
            Add("COUNTIF", 2, 2, S, a => { var m = Criteria(a.Scalar(1)); return (double)a.Values(0).Count(m); });
            // MIN and MAX of no numbers give 0.
            Add("MIN", 1, 255, S, a => { var n = a.Numbers().ToList(); return n.Count == 0 ? 0.0 : n.Min(); });
            Add("MAX", 1, 255, S, a => { var n = a.Numbers().ToList(); return n.Count == 0 ? 0.0 : n.Max(); });
            Add("MEDIAN", 1, 255, S, a =>
            {
                var n = a.Numbers().OrderBy(x => x).ToList();
                if (n.Count == 0) return CalcError.Number;
                // The middle number, or the mean of the two middle ones: {1,2,3,4} gives 2.5.
                return n.Count % 2 == 1 ? n[n.Count / 2] : (n[n.Count / 2 - 1] + n[n.Count / 2]) / 2;
            });
            // The forecasting functions register themselves in the same table.
            Forecast.EtsFunctions.Register(t);

            // Logic
            Add("IF", 1, 3, L, a => a.Logical(0) ? (a.Count > 1 ? Pass(a, 1) : true) : (a.Count > 2 ? Pass(a, 2) : false));
            Add("AND", 1, 255, L, a => Logicals(a).All(x => x));
            Add("OR", 1, 255, L, a => Logicals(a).Any(x => x));
            Add("NOT", 1, 1, L, a => !a.Logical(0));
            Add("TRUE", 0, 0, L, a => true);
            Add("FALSE", 0, 0, L, a => false);
            // When the first argument is a CellValue with an error in this context, the fallback
            // is passed back; otherwise the first argument is passed back.
            Add("IFERROR", 2, 2, L, a => a[0] is CellValue v && v.GetError(a.EvaluationContext) != CalcError.None ? Pass(a, 1) : Pass(a, 0));
            Add("IFNA", 2, 2, L, a => a[0] is CellValue v && v.GetError(a.EvaluationContext) == CalcError.NotAvailable ? Pass(a, 1) : Pass(a, 0));

            // Information
            Add("ISERROR", 1, 1, I, a => ((CellValue)a[0]).GetError(a.EvaluationContext) != CalcError.None);
            Add("ISNA", 1, 1, I, a => ((CellValue)a[0]).GetError(a.EvaluationContext) == CalcError.NotAvailable);
            // ISBLANK is true only for no value at all, so empty text is not blank.
            Add("ISBLANK", 1, 1, I, a => ((CellValue)a[0]).GetObject(a.EvaluationContext, false) == null);
            Add("ISNUMBER", 1, 1, I, a => ((CellValue)a[0]).GetObject(a.EvaluationContext, false) is double);
            Add("ISTEXT", 1, 1, I, a => ((CellValue)a[0]).GetObject(a.EvaluationContext, false) is string);
            Add("NA", 0, 0, I, a => CalcError.NotAvailable);

            // Text
            Add("CONCATENATE", 1, 255, T, a => string.Concat(Enumerable.Range(0, a.Count).Select(a.Text)));
            // Ranges and arrays are flattened, and the first error value is thrown, ending CONCAT.
            Add("CONCAT", 1, 255, T, a => string.Concat(Enumerable.Range(0, a.Count).SelectMany(i => a.Values(i)).Select(v => v is CalcError e ? throw new CalcException(e) : Conversion.ToText(v))));
            Add("LEN", 1, 1, T, a => (double)a.Text(0).Length);
            // num_chars defaults to 1 and is capped at the text length. A negative count is
            // #VALUE! through Count.
            Add("LEFT", 1, 2, T, a => { string s = a.Text(0); int n = Count(a, 1); return s.Substring(0, Math.Min(n, s.Length)); });
            Add("RIGHT", 1, 2, T, a => { string s = a.Text(0); int n = Count(a, 1); return s.Substring(Math.Max(0, s.Length - n)); });
            Add("MID", 3, 3, T, a =>
            {
                string s = a.Text(0);
                int start = (int)a.Number(1), n = (int)a.Number(2);
                if (start < 1 || n < 0) return CalcError.Value;
                // A start past the end gives empty text. MID("abc",2,5) gives "bc".
                return start > s.Length ? string.Empty : s.Substring(start - 1, Math.Min(n, s.Length - start + 1));
            });
            Add("UPPER", 1, 1, T, a => a.Text(0).ToUpper(Conversion.Culture));
            Add("LOWER", 1, 1, T, a => a.Text(0).ToLower(Conversion.Culture));
            // Lowering first makes ToTitleCase recase words written in capitals, which it would
            // otherwise leave as they are: "HELLO world" becomes "Hello World".
            Add("PROPER", 1, 1, T, a => Conversion.Culture.TextInfo.ToTitleCase(a.Text(0).ToLower(Conversion.Culture)));
            // Only spaces are trimmed and collapsed; tabs and other whitespace stay.
            Add("TRIM", 1, 1, T, a => Regex.Replace(a.Text(0).Trim(' '), " {2,}", " "));
            // StringBuilder.Insert with a count repeats the text n times, so 0 gives empty text.
            Add("REPT", 2, 2, T, a => { int n = (int)a.Number(1); return n < 0 ? (object)CalcError.Value : new StringBuilder().Insert(0, a.Text(0), n).ToString(); });
            Add("EXACT", 2, 2, T, a => string.Equals(a.Text(0), a.Text(1), StringComparison.Ordinal));
            Add("FIND", 2, 3, T, a => Find(a, StringComparison.Ordinal));
            Add("SEARCH", 2, 3, T, a => Find(a, StringComparison.OrdinalIgnoreCase));
            Add("SUBSTITUTE", 3, 4, T, a => Substitute(a));
            Add("VALUE", 1, 1, T, a => Conversion.TryParseNumber(a.Text(0), out double d) ? (object)d : CalcError.Value);
            Add("TEXT", 2, 2, T, a => TextFormat(a));

            // Lookup
            Add("VLOOKUP", 3, 4, R, a => Lookup(a, true));
            Add("HLOOKUP", 3, 4, R, a => Lookup(a, false));
            Add("INDEX", 2, 3, R, a => Index(a));
            Add("MATCH", 2, 3, R, a => Match(a));
            // Positions are 0-based inside, so 1 is added. With no argument, ROW gives the calling
            // cell's row.
            Add("ROW", 0, 1, R, a => (double)((a.Count == 0 ? a.EvaluationContext.ContextRow : a.Reference(0).Row) + 1));
            Add("COLUMN", 0, 1, R, a => (double)((a.Count == 0 ? a.EvaluationContext.ContextColumn : a.Reference(0).Column) + 1));
            Add("ROWS", 1, 1, R, a => (double)a.Table(0).GetLength(0));
            Add("COLUMNS", 1, 1, R, a => (double)a.Table(0).GetLength(1));

            // Date
            Add("TODAY", 0, 0, D, a => DateTime.Today.ToOADate(), true);
            Add("NOW", 0, 0, D, a => DateTime.Now.ToOADate(), true);
            Add("DATE", 3, 3, D, a =>
            {
                // Month and day overflow through AddMonths and AddDays: month 13 rolls into the
                // next year, and day 0 gives the last day of the previous month.
                var d = new DateTime((int)a.Number(0), 1, 1).AddMonths((int)a.Number(1) - 1).AddDays((int)a.Number(2) - 1);
                return d.ToOADate();
            });
            Add("YEAR", 1, 1, D, a => (double)DateTime.FromOADate(a.Number(0)).Year);
            Add("MONTH", 1, 1, D, a => (double)DateTime.FromOADate(a.Number(0)).Month);
            Add("DAY", 1, 1, D, a => (double)DateTime.FromOADate(a.Number(0)).Day);
            // More math, and the ones the formula editor lists by name.
            Add("SUMSQ", 1, 255, M, a => a.Numbers().Sum(x => x * x));
            Add("DEGREES", 1, 1, M, a => a.Number(0) * 180 / Math.PI);
            Add("RANDBETWEEN", 2, 2, M, a =>
            {
                // The bounds are rounded inward, so RANDBETWEEN(1.2,3.8) draws from 2 and 3.
                double lo = Math.Ceiling(a.Number(0)), hi = Math.Floor(a.Number(1));
                if (lo > hi) return CalcError.Number;
                return Math.Floor(lo + random.NextDouble() * (hi - lo + 1));
            }, true);
            Add("SUBTOTAL", 2, 255, M, a => Subtotal(a));
            Add("FV", 3, 5, FunctionCategory.Financial, a =>
            {
                // type counts as 1 for any nonzero value, meaning payments at the start of each
                // period.
                double rate = a.Number(0), n = a.Number(1), pmt = a.Number(2), pv = a.Number(3, 0), type = a.Number(4, 0) != 0 ? 1 : 0;
                // At a zero rate, FV is simply -(pv + pmt*n).
                if (rate == 0) return -(pv + pmt * n);
                double f = Math.Pow(1 + rate, n);
                // With rate 0.1, n 2, pmt -100, pv 0 and type 0: f is 1.21, and FV is
                // -(-100*0.21/0.1) = 210.
                return Num(-(pv * f + pmt * (1 + rate * type) * (f - 1) / rate));
            });
            Add("ENCODEURL", 1, 1, FunctionCategory.Web, a => Uri.EscapeDataString(a.Text(0)));
            // With format 1, text is quoted. Other values, and format 0, go through Text.
            Add("VALUETOTEXT", 1, 2, T, a => a.Number(1, 0) == 1 && a.Scalar(0) is string s ? "\"" + s + "\"" : a.Text(0));
            // These groups run after the core functions, so an Add in them under an existing name
            // replaces that function.
            AddLookupFunctions(t);
            AddArrayFunctions(t);
            AddLambdaFunctions(t);
            AddWebAndEngineeringFunctions(t);
            // The arguments that take arrays (their indexes, -1 for every one): operators in them work element by element.
            Flag(t, (f, indexes) => f.ArrayArguments = indexes,
                "SUMPRODUCT -1", "SORTBY -1", "MAP -1", "FILTER 0 1", "SORT 0", "UNIQUE 0", "ARRAYTOTEXT 0", "REDUCE 0 1", "SCAN 0 1",
                "BYROW 0", "BYCOL 0", "XLOOKUP 1 2", "XMATCH 1", "INDEX 0", "MATCH 1", "VLOOKUP 1", "HLOOKUP 1", "ROWS 0", "COLUMNS 0");
            // The other arguments that take ranges or arrays as they are. Every argument besides these takes a single value: in an
            // array context a function given a block of cells or an array there is applied to each element.
            Flag(t, (f, indexes) => f.RangeArguments = indexes,
                "SUM -1", "PRODUCT -1", "SUMSQ -1", "AVERAGE -1", "COUNT -1", "COUNTA -1", "MIN -1", "MAX -1", "MEDIAN -1", "AND -1", "OR -1",
                "CONCAT -1", "SUBTOTAL -1", "COUNTBLANK 0", "COUNTIF 0", "SUMIF 0 2", "ROW 0", "COLUMN 0", "OFFSET 0", "GETPIVOTDATA 1", "SORT 1 2",
                "FORECAST.ETS 1 2", "FORECAST.ETS.CONFINT 1 2", "FORECAST.ETS.SEASONALITY 0 1", "FORECAST.ETS.STAT 0 1");
            return t;
        }

        /// <summary>Sets what <paramref name="set"/> sets of each function named first in a spec to the argument indexes after its name.</summary>
        private static void Flag(Dictionary<string, Function> t, Action<DelegateFunction, int[]> set, params string[] specs)
        {
            foreach (var spec in specs)
            {
                // Each spec is a name followed by space-separated argument indexes. A name missing
                // from the table throws KeyNotFoundException while the table is built.
                var parts = spec.Split(' ');
                set((DelegateFunction)t[parts[0]], parts.Skip(1).Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray());
            }
        }

        /// <summary>
        /// ThreadStatic gives each thread its own Random, created on first use by the random
        /// property, so threads never share one instance.
        /// </summary>
        [ThreadStatic] private static Random randomField;
        private static Random random => randomField ?? (randomField = new Random());

        /// <summary>
        /// Turns NaN or infinity into #NUM! and passes every other number through.
        /// </summary>
        private static object Num(double d) => double.IsNaN(d) || double.IsInfinity(d) ? (object)CalcError.Number : d;

        /// <summary>Argument i as it is (a reference stays a reference so IF can give back a range).</summary>
        private static object Pass(Arguments a, int i) => ((CellValue)a[i]).Scalar(a.EvaluationContext);

        private static int Count(Arguments a, int i)
        {
            // A missing argument gives 1, and a fraction is truncated.
            int n = a.Count > i ? (int)a.Number(i) : 1;
            if (n < 0) throw new CalcException(CalcError.Value);
            return n;
        }

        private static object RoundTo(double x, int digits, MidpointRounding mode)
        {
            // digits above 15 are capped at 15. Negative digits round to tens, hundreds and so on:
            // ROUND(1234,-2) divides by 100, rounds 12.34 to 12 and gives 1200.
            double f = Math.Pow(10, Math.Abs(Math.Min(digits, 15)));
            // Binary noise goes first (0.285 * 100 is 28.499999999999996), so a written half rounds as written.
            double y = Math.Round(Math.Round(digits >= 0 ? x * f : x / f, 9), mode);
            return digits >= 0 ? y / f : y * f;
        }

        private static object RoundDir(double x, int digits, bool up)
        {
            // The rounding works on the magnitude and puts the sign back, so ROUNDUP goes away
            // from zero and ROUNDDOWN toward it. ROUNDUP(-1.21,1) is -1.3. Rounding to 9 places
            // first drops binary noise, as in RoundTo.
            double f = Math.Pow(10, digits);
            double y = Math.Abs(x) * f;
            y = up ? Math.Ceiling(Math.Round(y, 9)) : Math.Floor(Math.Round(y, 9));
            return Math.Sign(x) * y / f;
        }

        private static int CountNumbers(Arguments a)
        {
            int n = 0;
            for (int i = 0; i < a.Count; i++)
            {
                // Ranges and arrays count only their numbers. A direct argument counts when
                // Conversion.TryToNumber accepts it and it is neither blank nor an error.
                if (a.IsReference(i) || a[i].ValueType == ValueType.Array)
                    n += a.Values(i).Count(v => v is double);
                else if (Conversion.TryToNumber(((CellValue)a[i]).BasicValue, out _) && a[i].ValueType != ValueType.Empty && a[i].ValueType != ValueType.Error)
                    n++;
            }
            return n;
        }

        private static IEnumerable<bool> Logicals(Arguments a)
        {
            var list = new List<bool>();
            for (int i = 0; i < a.Count; i++)
            {
                if (a.IsReference(i) || a[i].ValueType == ValueType.Array)
                {
                    foreach (object v in a.Values(i))
                    {
                        // In ranges and arrays an error is thrown, logicals and numbers count, and
                        // text and blanks are skipped.
                        if (v is CalcError e) throw new CalcException(e);
                        if (v is bool b) list.Add(b);
                        else if (v is double d) list.Add(d != 0);
                    }
                }
                else
                    list.Add(a.Logical(i));
            }
            // No logical at all is #VALUE!, e.g. AND over a range that holds only text.
            if (list.Count == 0) throw new CalcException(CalcError.Value);
            return list;
        }

        /// <summary>A test for COUNTIF/SUMIF criteria: a value, or text such as "&gt;5", "&lt;&gt;x", "a*".</summary>
        internal static Func<object, bool> Criteria(object criteria)
        {
            // A criterion that is not text matches by Conversion.Compare, and blanks never match
            // it.
            if (!(criteria is string s))
                return v => v != null && Conversion.Compare(v, criteria) == 0;
            string op = "=";
            // Two-character operators are tried before one-character ones, so ">=5" is not read as
            // ">" followed by "=5".
            foreach (var o in new[] { ">=", "<=", "<>", ">", "<", "=" })
                if (s.StartsWith(o, StringComparison.Ordinal)) { op = o; s = s.Substring(o.Length); break; }
            // The text after the operator becomes a number when it parses, so ">5" compares
            // numbers.
            object target = Conversion.TryParseNumber(s, out double d) ? (object)d : s;
            // Wildcards apply only with = or <>. They match the text form of any value, ignoring
            // case, and ~ is not treated as an escape here.
            if (target is string pattern && (pattern.Contains("*") || pattern.Contains("?")) && (op == "=" || op == "<>"))
            {
                var re = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                return v => re.IsMatch(Conversion.ToText(v)) == (op == "=");
            }
            return v =>
            {
                // A number target never equals a non-number, so only <> is true there; ">5" skips
                // text.
                if (target is double && !(v is double)) return op == "<>";
                // A blank matches "=" with empty text and "<>" with non-empty text. Against any
                // other operator it fails.
                if (v == null) return op == "<>" ? !(target is string ts && ts.Length == 0) : target is string ts2 && ts2.Length == 0 && op == "=";
                int c = Conversion.Compare(v, target);
                switch (op)
                {
                    case ">=": return c >= 0;
                    case "<=": return c <= 0;
                    case "<>": return c != 0;
                    case ">": return c > 0;
                    case "<": return c < 0;
                    default: return c == 0;
                }
            };
        }

        private static object SumIf(Arguments a)
        {
            var test = Criteria(a.Scalar(1));
            var keys = a.Table(0);
            // sum_range defaults to the range itself. It is read at the same offsets as the tested
            // cells, and only numbers add, so cells beyond a smaller sum_range are dropped.
            var sums = a.Count > 2 ? a.Table(2) : keys;
            double total = 0;
            for (int i = 0; i < keys.GetLength(0); i++)
                for (int j = 0; j < keys.GetLength(1); j++)
                    if (test(keys[i, j]) && i < sums.GetLength(0) && j < sums.GetLength(1) && sums[i, j] is double d)
                        total += d;
            return total;
        }

        private static object SumProduct(Arguments a)
        {
            var tables = Enumerable.Range(0, a.Count).Select(a.Table).ToList();
            int rows = tables[0].GetLength(0), cols = tables[0].GetLength(1);
            // Every array must share the first one's shape, or the result is #VALUE!.
            if (tables.Any(t => t.GetLength(0) != rows || t.GetLength(1) != cols)) return CalcError.Value;
            double total = 0;
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                {
                    double p = 1;
                    foreach (var t in tables)
                    {
                        // The first error met is returned, and non-numbers count as 0: {1,"a"}
                        // with {2,3} sums 1*2 + 0*3 = 2.
                        if (t[i, j] is CalcError e) return e;
                        p *= t[i, j] is double d ? d : 0;
                    }
                    total += p;
                }
            return total;
        }

        /// <summary>SUBTOTAL: function 1-11 (101-111 skip nothing more here: hidden rows are the host's) over the references.</summary>
        private static object Subtotal(Arguments a)
        {
            // Codes 101-111 reduce to 1-11 through % 100.
            int code = (int)a.Number(0) % 100;
            var values = new List<double>();
            int count = 0;
            for (int i = 1; i < a.Count; i++)
                foreach (var v in a.Values(i))
                {
                    // count, which serves code 3, skips blanks and empty text; values keeps the
                    // numbers for the other codes. The first error ends the call.
                    if (v != null && !(v is string s && s.Length == 0)) count++;
                    if (v is double d) values.Add(d);
                    else if (v is CalcError e) return e;
                }
            switch (code)
            {
                case 1: return values.Count == 0 ? (object)CalcError.DivideByZero : values.Average();
                case 2: return (double)values.Count;
                case 3: return (double)count;
                case 4: return values.Count == 0 ? 0.0 : values.Max();
                case 5: return values.Count == 0 ? 0.0 : values.Min();
                case 6: return values.Aggregate(1.0, (x, y) => x * y);
                case 7:
                case 8:
                case 10:
                case 11:
                    // Codes 7 and 10 divide by n-1, codes 8 and 11 by n, and 7 and 8 take the
                    // square root. For {2,4} the mean is 3 and the squared deviations sum to 2, so
                    // code 10 gives 2 and code 11 gives 1.
                    int lost = code == 7 || code == 10 ? 1 : 0;
                    if (values.Count - lost <= 0) return CalcError.DivideByZero;
                    double mean = values.Average();
                    double variance = values.Sum(x => (x - mean) * (x - mean)) / (values.Count - lost);
                    return code <= 8 ? Math.Sqrt(variance) : variance;
                case 9: return values.Sum();
                default: return CalcError.Value;
            }
        }

        private static object Find(Arguments a, StringComparison comparison)
        {
            string find = a.Text(0), within = a.Text(1);
            int start = a.Count > 2 ? (int)a.Number(2) : 1;
            // start counts from 1 and may sit one past the end, where only empty find_text is
            // found.
            if (start < 1 || start > within.Length + 1) return CalcError.Value;
            int i = within.IndexOf(find, start - 1, comparison);
            return i < 0 ? (object)CalcError.Value : (double)(i + 1);
        }

        private static object Substitute(Arguments a)
        {
            string text = a.Text(0), oldText = a.Text(1), newText = a.Text(2);
            // Empty old_text leaves the text as it is.
            if (oldText.Length == 0) return text;
            // Without instance_num, every occurrence is replaced.
            if (a.Count < 4) return text.Replace(oldText, newText);
            int nth = (int)a.Number(3);
            if (nth < 1) return CalcError.Value;
            int idx = -1;
            for (int k = 0; k < nth; k++)
            {
                // Each search starts one past the previous hit, so overlapping occurrences count:
                // in "aaa" the second "aa" starts at index 1. An instance past the last occurrence
                // returns the text unchanged.
                idx = text.IndexOf(oldText, idx + 1, StringComparison.Ordinal);
                if (idx < 0) return text;
            }
            return text.Substring(0, idx) + newText + text.Substring(idx + oldText.Length);
        }

        private static object TextFormat(Arguments a)
        {
            object v = a.Scalar(0);
            string format = a.Text(1);
            // A value that is neither a number nor numeric text comes back as text, unformatted.
            if (!(v is double d) && !(v is string s && Conversion.TryParseNumber(s, out d)))
                return Conversion.ToText(v);
            // General shows the number as a cell's General format does: whole numbers below 1e11 in full, others to 10 digits.
            if (string.Equals(format, "General", StringComparison.OrdinalIgnoreCase))
                return d == Math.Floor(d) && Math.Abs(d) < 1e11 ? d.ToString("0", Conversion.Culture) : d.ToString("G10", Conversion.Culture);
            // A format with no date or time code, once quoted text and backslash escapes are
            // ignored, goes straight to number formatting.
            if (!Regex.IsMatch(Regex.Replace(format, "\"[^\"]*\"|\\\\.", ""), "[ymdhs]", RegexOptions.IgnoreCase))
                return d.ToString(format, Conversion.Culture);
            // The date codes as .NET writes them: m after h or before s is minutes, else months; h counts 24 hours
            // unless AM/PM is there; quoted text stays, other letters are text.
            bool twelve = Regex.IsMatch(format, "AM/PM|A/P", RegexOptions.IgnoreCase), afterHour = false;
            // Each match is one token: quoted text, an escape, AM/PM, a run of one date letter
            // (group 1), or another letter, % or apostrophe that must come out as text.
            string net = Regex.Replace(format, "\"[^\"]*\"|\\\\.|AM/PM|([ymdhs])\\1*|[a-z%']", m =>
            {
                string t = m.Value;
                char c = char.ToLowerInvariant(t[0]);
                if (!m.Groups[1].Success)
                    return c == '"' ? "'" + t.Trim('"') + "'" : c == '\\' ? t : t.Length == 5 ? "tt" : "\\" + t;
                // m or mm is minutes right after an h or when the next date code is s. It is
                // minutes in "h:mm" and "mm:ss" and months in "d-mm"; mmm and longer are always
                // months.
                bool minutes = c == 'm' && t.Length <= 2 && (afterHour || Regex.Match(format.Substring(m.Index + t.Length), "[ymdhs]", RegexOptions.IgnoreCase).Value.ToLowerInvariant() == "s");
                afterHour = c == 'h';
                // Three y's count as four.
                if (c == 'y') return t.Length <= 2 ? "yy" : "yyyy";
                // Runs are capped at 4 for d and m and at 2 otherwise, so hhh becomes HH in the
                // 24-hour form.
                return new string(c == 'h' ? (twelve ? 'h' : 'H') : c == 'm' && !minutes ? 'M' : c, Math.Min(t.Length, c == 'd' || c == 'm' ? 4 : 2));
            }, RegexOptions.IgnoreCase);
            // The number is read as an OLE Automation date.
            return DateTime.FromOADate(d).ToString(net, Conversion.Culture);
        }

        private static object Lookup(Arguments a, bool vertical)
        {
            object key = a.Scalar(0);
            var table = a.Table(1);
            int index = (int)a.Number(2);
            // range_lookup is approximate when it is left out or missing.
            bool approximate = a.Count < 4 || a.IsMissing(3) || a.Logical(3);
            int n = vertical ? table.GetLength(0) : table.GetLength(1);
            int width = vertical ? table.GetLength(1) : table.GetLength(0);
            if (index < 1) return CalcError.Value;
            // col_index below 1 is #VALUE!, and one beyond the table is #REF!.
            if (index > width) return CalcError.Reference;
            object Key(int i) => vertical ? table[i, 0] : table[0, i];
            object Result(int i) => vertical ? table[i, index - 1] : table[index - 1, i];
            int found = -1;
            if (approximate)
            {
                for (int i = 0; i < n; i++)
                {
                    object k = Key(i);
                    // The approximate scan skips blanks and keys of another type, keeps the last
                    // key not above the lookup value and stops at the first larger one. With keys
                    // 1,3,5 and lookup 4 it stops at 5 and returns the second line's result.
                    if (k == null || k.GetType() != (key ?? 0.0).GetType()) continue;
                    if (Conversion.Compare(k, key) <= 0) found = i;
                    else break;
                }
            }
            else
            {
                // Exact text keys go through Criteria, so wildcards and comparison prefixes in the
                // lookup text apply.
                var test = key is string ? Criteria(key) : (v => v != null && Conversion.Compare(v, key) == 0);
                for (int i = 0; i < n && found < 0; i++)
                    if (test(Key(i))) found = i;
            }
            return found < 0 ? (object)CalcError.NotAvailable : Result(found);
        }

        private static object Index(Arguments a)
        {
            int row = (int)a.Number(1);
            int col = a.Count > 2 ? (int)a.Number(2) : 0;
            // A row or column of 0 means the whole column or row; negative values are #VALUE!.
            if (row < 0 || col < 0) return CalcError.Value;
            if (a.IsReference(0))
            {
                var r = a.Reference(0);
                FormulaEngine.Bounds(a.EvaluationContext, r, out var source, out int r1, out int c1, out int r2, out int c2);
                int rows = r2 - r1 + 1, cols = c2 - c1 + 1;
                // With two arguments on a one-row range, the single index picks a column.
                if (a.Count == 2 && rows == 1) { col = row; row = 1; }
                if (row > rows || col > cols) return CalcError.Reference;
                // A zero index gives back the whole row or column as a reference.
                if (row == 0 || col == 0)
                    return new RangeReference(source, row == 0 ? r1 : r1 + row - 1, col == 0 ? c1 : c1 + col - 1, CellRelation.Absolute,
                                              row == 0 ? r2 : r1 + row - 1, col == 0 ? c2 : c1 + col - 1, CellRelation.Absolute);
                return new RangeReference(source, r1 + row - 1, c1 + col - 1, CellRelation.Absolute, r1 + row - 1, c1 + col - 1, CellRelation.Absolute);
            }
            var t = a.Table(0);
            if (a.Count == 2 && t.GetLength(0) == 1) { col = row; row = 1; }
            if (row > t.GetLength(0) || col > t.GetLength(1)) return CalcError.Reference;
            // For arrays a 0 index takes the first item rather than a whole line.
            return t[Math.Max(row, 1) - 1, Math.Max(col, 1) - 1];
        }

        private static object Match(Arguments a)
        {
            object key = a.Scalar(0);
            var t = a.Table(1);
            int type = a.Count > 2 ? (int)a.Number(2) : 1;
            var items = new List<object>();
            // A block that is neither one row nor one column gives #N/A.
            if (t.GetLength(0) == 1) for (int j = 0; j < t.GetLength(1); j++) items.Add(t[0, j]);
            else if (t.GetLength(1) == 1) for (int i = 0; i < t.GetLength(0); i++) items.Add(t[i, 0]);
            else return CalcError.NotAvailable;
            int found = -1;
            if (type == 0)
            {
                // match_type 0 is exact, and text keys go through Criteria, so wildcards apply.
                var test = key is string ? Criteria(key) : (v => v != null && Conversion.Compare(v, key) == 0);
                found = items.FindIndex(v => test(v));
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i] == null) continue;
                    int c = Conversion.Compare(items[i], key);
                    // Types 1 and -1 scan in order, skipping blanks. They keep the last position
                    // not past the key and stop at the first item beyond it, so 1 expects
                    // ascending items and -1 descending. {10,20,30} with 25 and type 1 gives 2.
                    if (type > 0 ? c <= 0 : c >= 0) found = i;
                    else break;
                }
            }
            return found < 0 ? (object)CalcError.NotAvailable : (double)(found + 1);
        }
    }
}
