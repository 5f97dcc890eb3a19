/*
 * Registers the dynamic-array functions in the shared function table. FILTER keeps the lines whose
 * include value is true. SORT and SORTBY build key readers and get a line order from Sorted.
 * UNIQUE groups equal lines. SEQUENCE and RANDARRAY fill a new array from a per-cell formula, and
 * ARRAYTOTEXT writes an array as text. FILTER, SORT, SORTBY and UNIQUE all return their result
 * through Reorder, which copies the chosen rows or columns into a fresh array made by MakeArray.
 * An invalid sort order or size is thrown as a CalcException carrying the error, not returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>The functions that give arrays: filtered, sorted, unique, made from a sequence or random numbers; and an array as text.</summary>
    internal static partial class BuiltinFunctions
    {
        /// <summary>
        /// Called from Build while the table is filled. Each Add gives the name, the minimum and
        /// maximum argument counts, the category and the body.
        /// </summary>
        private static void AddArrayFunctions(Dictionary<string, Function> t)
        {
            const FunctionCategory R = FunctionCategory.LookupReference, M = FunctionCategory.MathTrig;
            Add(t, "FILTER", 2, 3, R, a => Filter(a));
            Add(t, "SORT", 1, 4, R, a =>
            {
                var table = a.Table(0);
                // by_col is argument 3. When it is left out, rows are sorted.
                bool byColumn = !a.IsMissing(3) && a.Logical(3);
                // When sort_index or sort_order is left out, there is one key: the first line,
                // ascending (1.0).
                var indexes = a.IsMissing(1) ? new List<object> { 1.0 } : a.Values(1).ToList();
                var orders = a.IsMissing(2) ? new List<object> { 1.0 } : a.Values(2).ToList();
                // A single order applies to every index; otherwise there must be one order per
                // index. For example, indexes {1,3} with orders {1,-1,1} give #VALUE!.
                if (orders.Count != 1 && orders.Count != indexes.Count) return CalcError.Value;
                var keys = new List<Tuple<Func<int, object>, bool>>();
                for (int k = 0; k < indexes.Count; k++)
                {
                    // When rows are sorted, an index counts columns, from 1; when columns are
                    // sorted, it counts rows. A 3-column table accepts 1 to 3 when sorting rows.
                    if (!Conversion.TryToNumber(indexes[k], out double n) || n < 1 || n > table.GetLength(byColumn ? 0 : 1)) return CalcError.Value;
                    // at is declared inside the loop, so each key lambda captures its own column
                    // or row.
                    int at = (int)n - 1;
                    // The key reads item at from a line. Its flag is true for descending and comes
                    // from the matching order, or from the only order.
                    keys.Add(Tuple.Create<Func<int, object>, bool>(line => byColumn ? table[at, line] : table[line, at], Descending(orders[orders.Count == 1 ? 0 : k])));
                }
                // The lines to order are the rows, or the columns when by_col is set.
                return Reorder(table, Sorted(table.GetLength(byColumn ? 1 : 0), keys), byColumn);
            });
            Add(t, "SORTBY", 2, 254, R, a =>
            {
                var table = a.Table(0);
                var keys = new List<Tuple<Func<int, object>, bool>>();
                // The first by_array sets the direction, and each later one must agree with it.
                bool? byColumn = null;
                for (int i = 1; i < a.Count; i += 2)
                {
                    var by = a.Table(i);
                    // A by_array one column wide and as tall as the table sorts rows. One row as
                    // wide as the table sorts columns. Any other shape throws #VALUE!. A 1x1
                    // by_array on a 1x1 table counts as rows, because that test comes first.
                    bool column = by.GetLength(1) == 1 && by.GetLength(0) == table.GetLength(0) ? false
                                : by.GetLength(0) == 1 && by.GetLength(1) == table.GetLength(1) ? true
                                : throw new CalcException(CalcError.Value);
                    if (byColumn != null && byColumn != column) return CalcError.Value;
                    byColumn = column;
                    // The sort order after each by_array is optional; when it is missing, that key
                    // is ascending.
                    keys.Add(Tuple.Create<Func<int, object>, bool>(line => column ? by[0, line] : by[line, 0], !a.IsMissing(i + 1) && Descending(a.Scalar(i + 1))));
                }
                return Reorder(table, Sorted(table.GetLength(byColumn == true ? 1 : 0), keys), byColumn == true);
            });
            Add(t, "UNIQUE", 1, 3, R, a =>
            {
                var table = a.Table(0);
                // by_col and exactly_once both default to false.
                bool byColumn = !a.IsMissing(1) && a.Logical(1), exactlyOnce = !a.IsMissing(2) && a.Logical(2);
                int lines = table.GetLength(byColumn ? 1 : 0), width = table.GetLength(byColumn ? 0 : 1);
                // At reads item k of a line, where a line is a row, or a column when by_col is
                // set.
                object At(int line, int k) => byColumn ? table[k, line] : table[line, k];
                // Two lines are the same when every item matches by SameValue.
                bool Same(int x, int y) => Enumerable.Range(0, width).All(k => SameValue(At(x, k), At(y, k)));
                var first = new List<int>();
                var counts = new List<int>();
                for (int line = 0; line < lines; line++)
                {
                    // Each line is compared with the first line of every group found so far.
                    // counts[k] tallies the lines that match first[k], so duplicates fold into the
                    // earliest one.
                    int seen = first.FindIndex(f => Same(f, line));
                    if (seen >= 0) counts[seen]++;
                    else { first.Add(line); counts.Add(1); }
                }
                // With exactly_once, only the groups of a single line are kept. For rows A,B,A the
                // result is A,B normally and just B with exactly_once.
                var kept = first.Where((line, k) => !exactlyOnce || counts[k] == 1).ToList();
                // Nothing left is #CALC!, for example with exactly_once when every line repeats.
                return kept.Count == 0 ? (object)CalcError.Calc : Reorder(table, kept, byColumn);
            });
            Add(t, "SEQUENCE", 1, 4, M, a =>
            {
                // Columns default to 1 through Size, so SEQUENCE(3) is a 3x1 column.
                int rows = Size(a, 0), columns = Size(a, 1);
                double start = a.Number(2, 1), step = a.Number(3, 1);
                // Items run row by row: item (r,c) is start + (r*columns + c)*step.
                // SEQUENCE(2,3,10,5) gives 10,15,20 in the first row and 25,30,35 in the second.
                return MakeArray(rows, columns, (r, c) => start + (r * columns + c) * step);
            });
            Add(t, "RANDARRAY", 0, 5, M, a =>
            {
                int rows = Size(a, 0), columns = Size(a, 1);
                // min defaults to 0 and max to 1.
                double min = a.Number(2, 0), max = a.Number(3, 1);
                bool whole = !a.IsMissing(4) && a.Logical(4);
                // #VALUE! when min exceeds max, or when whole numbers are asked for and either
                // bound has a fraction.
                if (min > max || (whole && (min != Math.Floor(min) || max != Math.Floor(max)))) return CalcError.Value;
                // For whole numbers, floor(min + u*(max-min+1)) with u in [0,1) reaches every
                // integer from min to max. With 1 and 3, u=0.9 gives floor(3.7)=3. The trailing
                // true marks RANDARRAY as volatile.
                return MakeArray(rows, columns, (r, c) => whole ? Math.Floor(min + random.NextDouble() * (max - min + 1)) : min + random.NextDouble() * (max - min));
            }, true);
            Add(t, "ARRAYTOTEXT", 1, 2, FunctionCategory.Text, a =>
            {
                var table = a.Table(0);
                // Format 0 (the default) is concise and 1 is strict; any other number is #VALUE!.
                double format = a.Number(1, 0);
                if (format != 0 && format != 1) return CalcError.Value;
                bool strict = format == 1;
                var sb = new StringBuilder(strict ? "{" : string.Empty);
                for (int r = 0; r < table.GetLength(0); r++)
                    for (int c = 0; c < table.GetLength(1); c++)
                    {
                        // Concise separates every item with ", ". Strict uses "," within a row and
                        // ";" between rows, e.g. {1,"a";2,"b"}.
                        if (r > 0 || c > 0) sb.Append(!strict ? ", " : c > 0 ? "," : ";");
                        object v = table[r, c];
                        // Only the strict form quotes text; every other value goes through
                        // Conversion.ToText.
                        sb.Append(strict && v is string s ? "\"" + s + "\"" : Conversion.ToText(v));
                    }
                return strict ? sb.Append('}').ToString() : sb.ToString();
            });
        }

        /// <summary>The rows (or the columns) of the array whose include value is true; if_empty or #CALC! when none is.</summary>
        private static object Filter(Arguments a)
        {
            var table = a.Table(0);
            var include = a.Table(1);
            int rows = table.GetLength(0), columns = table.GetLength(1);
            // include must be a column as tall as the table, which keeps rows, or a row as wide as
            // the table, which keeps columns. A 1x1 include on a one-row table is taken as rows.
            bool byRow = include.GetLength(1) == 1 && include.GetLength(0) == rows;
            if (!byRow && (include.GetLength(0) != 1 || include.GetLength(1) != columns)) return CalcError.Value;
            var kept = new List<int>();
            for (int k = 0; k < include.Length; k++)
            {
                object v = byRow ? include[k, 0] : include[0, k];
                // The first error in include is returned and text gives #VALUE!. True or a nonzero
                // number keeps the line; false and blanks drop it.
                if (v is CalcError e) return e;
                if (v is string) return CalcError.Value;
                if (v is bool b ? b : v is double d && d != 0) kept.Add(k);
            }
            // When no line is kept, if_empty (argument 2) is passed back as it is; without it the
            // result is #CALC!.
            if (kept.Count == 0) return a.IsMissing(2) ? (object)CalcError.Calc : Pass(a, 2);
            // A row-shaped include selects columns, hence !byRow.
            return Reorder(table, kept, !byRow);
        }

        /// <summary>The rows (or columns) of a table in the order given.</summary>
        private static object[,] Reorder(object[,] table, List<int> lines, bool byColumn)
            => byColumn ? MakeArray(table.GetLength(0), lines.Count, (r, c) => table[r, lines[c]])
                        : MakeArray(lines.Count, table.GetLength(1), (r, c) => table[lines[r], c]);

        /// <summary>The lines 0..count-1 in the order of their keys (each ascending or descending), equal keys kept in their order.</summary>
        private static List<int> Sorted(int count, List<Tuple<Func<int, object>, bool>> keys)
        {
            // OrderBy is a stable sort, so lines with equal keys keep their order. The comparer
            // tries each key in turn, and the first key that differs decides.
            return Enumerable.Range(0, count).OrderBy(i => i, Comparer<int>.Create((x, y) =>
            {
                foreach (var key in keys)
                {
                    object p = key.Item1(x), q = key.Item1(y);
                    // Blanks go last either way; else numbers, text, logicals, errors.
                    int c = p == null || q == null ? (p == null ? (q == null ? 0 : 1) : -1) : (key.Item2 ? -1 : 1) * Conversion.Compare(p, q);
                    if (c != 0) return c;
                }
                return 0;
            })).ToList();
        }

        /// <summary>True for the sort order -1, false for 1; #VALUE! for another.</summary>
        private static bool Descending(object order)
        {
            // Throws so that the error leaves SORT or SORTBY from inside the expression that
            // builds a key.
            if (!Conversion.TryToNumber(order, out double d) || (d != 1 && d != -1)) throw new CalcException(CalcError.Value);
            return d < 0;
        }

        /// <summary>Whether UNIQUE takes two items as one: both empty, or of one kind and equal (text without case).</summary>
        private static bool SameValue(object x, object y)
            => x == null || y == null ? x == y : x.GetType() == y.GetType() && Conversion.Compare(x, y) == 0;

        /// <summary>A count of rows or columns (argument i, 1 when left out): #VALUE! below 0, #CALC! for 0.</summary>
        private static int Size(Arguments a, int i)
        {
            // The cast truncates fractions: 2.7 gives 2 rows, and 0.5 gives 0, which is #CALC!.
            double n = a.Number(i, 1);
            if (n < 0) throw new CalcException(CalcError.Value);
            if ((int)n == 0) throw new CalcException(CalcError.Calc);
            return (int)n;
        }
    }
}
