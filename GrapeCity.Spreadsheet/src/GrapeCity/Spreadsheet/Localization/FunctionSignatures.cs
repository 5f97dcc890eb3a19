/*
 * Parses a fixed table of function descriptions once, in the static constructor, into Signature
 * objects keyed by function name. Find looks a signature up, and At gives the argument at any
 * position, naming the repeating ones past the listed arguments. Each description is the function
 * name followed by space-separated tokens. A token is either an argument written as name:kind,
 * optional when bracketed, or a repeat marker.
 */
using System;
using System.Collections.Generic;
using CalcValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.Localization
{
    /// <summary>
    /// The argument names and kinds of the built-in functions, as Excel shows them ("SUM(number1, [number2], ...)").
    /// Kinds: n number, t text, l logical, r reference, y array, a any value. A trailing "..." repeats the arguments
    /// before it (one or two of them, by the number after the dots: "...2").
    /// </summary>
    internal static class FunctionSignatures
    {
        internal sealed class Argument
        {
            public string Name;
            public CalcValueType Type;
            public bool Optional;
        }

        internal sealed class Signature
        {
            public readonly List<Argument> Arguments = new List<Argument>();
            /// <summary>
            /// How many of the last listed arguments repeat; 0 when the description has no "..."
            /// marker.
            /// </summary>
            public int Repeating;
        }

        /// <summary>
        /// Keyed ignoring case, so Find("sum") and Find("SUM") give the same signature.
        /// </summary>
        private static readonly Dictionary<string, Signature> table = new Dictionary<string, Signature>(StringComparer.OrdinalIgnoreCase);

        static FunctionSignatures()
        {
            string[] lines =
            {
                "SUM number1:n [number2]:n ...", "PRODUCT number1:n [number2]:n ...", "ABS number:n", "INT number:n", "SQRT number:n",
                "POWER number:n power:n", "MOD number:n divisor:n", "ROUND number:n num_digits:n", "ROUNDUP number:n num_digits:n",
                "ROUNDDOWN number:n num_digits:n", "PI", "SIGN number:n", "EXP number:n", "LN number:n", "LOG10 number:n",
                "SUMIF range:r criteria:a [sum_range]:r", "SUMPRODUCT array1:y [array2]:y ...", "RAND", "AVERAGE number1:n [number2]:n ...",
                "COUNT value1:a [value2]:a ...", "COUNTA value1:a [value2]:a ...", "COUNTBLANK range:r", "COUNTIF range:r criteria:a",
                "MIN number1:n [number2]:n ...", "MAX number1:n [number2]:n ...", "MEDIAN number1:n [number2]:n ...",
                "IF logical_test:l [value_if_true]:a [value_if_false]:a", "AND logical1:l [logical2]:l ...", "OR logical1:l [logical2]:l ...",
                "NOT logical:l", "TRUE", "FALSE", "IFERROR value:a value_if_error:a", "IFNA value:a value_if_na:a", "ISERROR value:a",
                "ISNA value:a", "ISBLANK value:a", "ISNUMBER value:a", "ISTEXT value:a", "NA", "CONCATENATE text1:t [text2]:t ...",
                "CONCAT text1:t [text2]:t ...", "LEN text:t", "LEFT text:t [num_chars]:n", "RIGHT text:t [num_chars]:n",
                "MID text:t start_num:n num_chars:n", "UPPER text:t", "LOWER text:t", "PROPER text:t", "TRIM text:t",
                "REPT text:t number_times:n", "EXACT text1:t text2:t", "FIND find_text:t within_text:t [start_num]:n",
                "SEARCH find_text:t within_text:t [start_num]:n", "SUBSTITUTE text:t old_text:t new_text:t [instance_num]:n",
                "VALUE text:t", "TEXT value:a format_text:t",
                "VLOOKUP lookup_value:a table_array:r col_index_num:n [range_lookup]:l",
                "HLOOKUP lookup_value:a table_array:r row_index_num:n [range_lookup]:l",
                "INDEX array:r row_num:n [column_num]:n", "MATCH lookup_value:a lookup_array:r [match_type]:n", "ROW [reference]:r",
                "COLUMN [reference]:r", "ROWS array:r", "COLUMNS array:r", "TODAY", "NOW", "DATE year:n month:n day:n",
                "YEAR serial_number:n", "MONTH serial_number:n", "DAY serial_number:n", "SUMSQ number1:n [number2]:n ...",
                "DEGREES angle:n", "RANDBETWEEN bottom:n top:n", "SUBTOTAL function_num:n ref1:r [ref2]:r ...",
                "FV rate:n nper:n pmt:n [pv]:n [type]:n", "ENCODEURL text:t", "VALUETOTEXT value:a [format]:n",
            };
            foreach (var line in lines)
            {
                var parts = line.Split(' ');
                var s = new Signature();
                // parts[0] is the function name, so argument tokens start at index 1.
                for (int i = 1; i < parts.Length; i++)
                {
                    string p = parts[i];
                    // A bare "..." repeats one argument; "...2" parses the count after the dots,
                    // so the last two listed arguments repeat as a pair.
                    if (p.StartsWith("...", StringComparison.Ordinal))
                    {
                        s.Repeating = p.Length > 3 ? int.Parse(p.Substring(3), System.Globalization.CultureInfo.InvariantCulture) : 1;
                        continue;
                    }
                    // Splits at the last colon. A token with no colon, or with the colon first,
                    // keeps its whole text as the name and counts as any value ('a').
                    int colon = p.LastIndexOf(':');
                    string name = colon > 0 ? p.Substring(0, colon) : p;
                    char kind = colon > 0 ? p[colon + 1] : 'a';
                    // The brackets only mark the argument optional and are trimmed off the stored
                    // name, so "[number2]" is stored as number2.
                    bool optional = name.StartsWith("[", StringComparison.Ordinal);
                    s.Arguments.Add(new Argument { Name = name.Trim('[', ']'), Optional = optional, Type = Kind(kind) });
                }
                // Functions with no arguments, such as PI or TODAY, get an empty signature.
                table[parts[0]] = s;
            }
        }

        private static CalcValueType Kind(char c)
        {
            switch (c)
            {
                case 'n': return CalcValueType.Number;
                case 't': return CalcValueType.Text;
                case 'l': return CalcValueType.Logical;
                case 'r': return CalcValueType.Reference;
                case 'y': return CalcValueType.Array;
                // 'a' and any letter not listed above map to Object.
                default: return CalcValueType.Object;
            }
        }

        /// <summary>
        /// Gives null for a null or unknown name.
        /// </summary>
        public static Signature Find(string name) => name != null && table.TryGetValue(name, out var s) ? s : null;

        /// <summary>The argument at <paramref name="index"/>, the repeating ones numbered on ("number3", "number4"...).</summary>
        public static Argument At(Signature s, int index)
        {
            if (s == null || index < 0) return null;
            if (index < s.Arguments.Count) return s.Arguments[index];
            // Past the listed arguments, a signature that doesn't repeat, or lists no arguments,
            // has nothing at that index.
            if (s.Repeating == 0 || s.Arguments.Count == 0) return null;
            // first is the index of the first repeating argument. For SUM (two arguments,
            // Repeating 1), index 4 gives first 1, template number2, number 4, stem "number" and
            // base 2, so the name is number5.
            int first = s.Arguments.Count - s.Repeating;
            var template = s.Arguments[first + (index - first) % s.Repeating];
            int number = (index - first) / s.Repeating + 1;
            // Strips the trailing digits so the new number can replace them; a name with no digits
            // keeps base 1.
            string stem = template.Name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            int baseNumber = 1;
            if (stem.Length < template.Name.Length) int.TryParse(template.Name.Substring(stem.Length), out baseNumber);
            // Every generated argument is optional, whatever the template says.
            return new Argument { Name = stem + (baseNumber + number - 1).ToString(System.Globalization.CultureInfo.InvariantCulture), Type = template.Type, Optional = true };
        }
    }
}
