/*
 * Registers the newer lookups and the reference functions. XLOOKUP and XMATCH flatten their lookup
 * array with Line and share XFind, which handles every match and search mode. XLOOKUP then maps
 * the found index onto its return argument, giving a reference when it was given one. INDIRECT
 * parses text as a formula and evaluates it, and OFFSET moves and resizes a reference within its
 * source. GETPIVOTDATA and FIELDVALUE ask host interfaces for values; HYPERLINK and RTD give fixed
 * results.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.CalcEngine
{
    /// <summary>The newer lookups (XLOOKUP, XMATCH), references made while computing (INDIRECT, OFFSET), and values of the host's objects.</summary>
    internal static partial class BuiltinFunctions
    {
        private static void AddLookupFunctions(Dictionary<string, Function> t)
        {
            const FunctionCategory R = FunctionCategory.LookupReference;
            Add(t, "XLOOKUP", 3, 6, R, a => XLookup(a));
            Add(t, "XMATCH", 2, 4, R, a =>
            {
                // lookup_array must be a single row or column; Line throws #VALUE! for a block.
                var items = Line(a.Table(1), out _);
                // match_mode defaults to 0 and search_mode to 1. The position returned counts from
                // 1.
                int found = XFind(a.Scalar(0), items, (int)a.Number(2, 0), (int)a.Number(3, 1));
                return found < 0 ? (object)CalcError.NotAvailable : (double)(found + 1);
            });
            Add(t, "INDIRECT", 1, 2, R, a =>
            {
                var ctx = a.EvaluationContext;
                // A1 style unless argument 1 is given and false; the parser receives the R1C1 flag
                // as !a1.
                bool a1 = a.IsMissing(1) || a.Logical(1);
                Expression e;
                try
                {
                    // The text is parsed relative to the calling cell's row and column, so
                    // relative references resolve from there.
                    e = new FormulaParser(ctx.FormulaEngine, a.Text(0), ctx.ContextRow, ctx.ContextColumn, !a1).Parse();
                }
                catch (FormatException)
                {
                    // Text that does not parse is #REF!.
                    return CalcError.Reference;
                }
                // Only a reference or a name is evaluated, so text such as "1+2" is #REF! even
                // though it parses. The result must also be a RangeReference.
                object v = e is ReferenceExpression || e is NameExpression ? ctx.FormulaEngine.Eval(e, ctx) : null;
                return v is RangeReference ? v : CalcError.Reference;
            }, true);
            Add(t, "OFFSET", 3, 5, R, a =>
            {
                // Bounds gives the reference's source and its corner rows and columns.
                FormulaEngine.Bounds(a.EvaluationContext, a.Reference(0), out var source, out int r1, out int c1, out int r2, out int c2);
                int row = r1 + (int)a.Number(1), column = c1 + (int)a.Number(2);
                // height and width default to the reference's own size.
                int height = (int)a.Number(3, r2 - r1 + 1), width = (int)a.Number(4, c2 - c1 + 1);
                // A negative height or width runs up or left from the moved corner.
                if (height < 0) { row += height + 1; height = -height; }
                if (width < 0) { column += width + 1; width = -width; }
                // #REF! when there is no source, the size is zero, or the block falls outside the
                // source. For example, from a cell in row index 2, with 0 rows moved and a height
                // of -2, row becomes 1 and height 2, covering rows 1 and 2.
                if (source == null || height == 0 || width == 0 || row < 0 || column < 0 || row + height > source.RowCount || column + width > source.ColumnCount)
                    return CalcError.Reference;
                // The result is an absolute reference. The trailing true registers OFFSET as
                // volatile.
                return new RangeReference(source, row, column, CellRelation.Absolute, row + height - 1, column + width - 1, CellRelation.Absolute);
            }, true);
            Add(t, "GETPIVOTDATA", 2, 254, R, a =>
            {
                var r = a.Reference(1);
                // The source of argument 1, or else the context's, must implement
                // IPivotDataSource. The count must be even: data field, pivot reference, then
                // field/item pairs.
                if (!((r.Source ?? a.EvaluationContext.ReferenceSource) is IPivotDataSource pivots) || a.Count % 2 != 0) return CalcError.Reference;
                var fields = new string[(a.Count - 2) / 2];
                var items = new object[fields.Length];
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i] = a.Text(2 + 2 * i);
                    items[i] = a.Scalar(3 + 2 * i);
                }
                // Row and column are clamped at 0 before they go to the host.
                return pivots.GetPivotData(Math.Max(0, r.Row), Math.Max(0, r.Column), a.Text(0), fields, items);
            });
            Add(t, "FIELDVALUE", 2, 2, R, a =>
            {
                // Object keeps a reference as a reference. A single-cell reference is then read to
                // its cell value, and a larger one leaves null.
                object v = ((CellValue)a[0]).Object;
                if (v is RangeReference r)
                {
                    FormulaEngine.Bounds(a.EvaluationContext, r, out var source, out int r1, out int c1, out int r2, out int c2);
                    v = r1 == r2 && c1 == c2 ? source?.GetCellValue(r1, c1) : null;
                }
                if (!(v is IRichValue rich)) return CalcError.Value;
                // Only a value implementing IRichValue that has the named field gives a result;
                // otherwise the result is #VALUE!.
                return rich.TryGetFieldValue(a.Text(1), out object field) ? field : CalcError.Value;
            });
            // friendly_name is shown when present; otherwise the link text itself is.
            Add(t, "HYPERLINK", 1, 2, R, a => a.IsMissing(1) ? a.Scalar(0) : a.Scalar(1));
            // No real-time data server can be had here: every program id names one that is not registered.
            Add(t, "RTD", 3, 255, R, a =>
            {
                // Each argument is still read as text before #N/A is returned.
                for (int i = 0; i < a.Count; i++) a.Text(i);
                return CalcError.NotAvailable;
            });
        }

        private static object XLookup(Arguments a)
        {
            // vertical records whether the lookup array runs down. This decides which dimension of
            // return_array must match.
            var items = Line(a.Table(1), out bool vertical);
            int found = XFind(a.Scalar(0), items, (int)a.Number(4, 0), (int)a.Number(5, 1));
            // Not found: if_not_found (argument 3) is passed through, or else #N/A.
            if (found < 0) return a.IsMissing(3) ? (object)CalcError.NotAvailable : Pass(a, 3);
            if (a.IsReference(2))
            {
                // A reference return_array gives back a reference to the matched row or column
                // within it. Its length along the lookup direction must equal the lookup array's
                // length.
                FormulaEngine.Bounds(a.EvaluationContext, a.Reference(2), out var source, out int r1, out int c1, out int r2, out int c2);
                if ((vertical ? r2 - r1 + 1 : c2 - c1 + 1) != items.Count) return CalcError.Value;
                return vertical ? new RangeReference(source, r1 + found, c1, CellRelation.Absolute, r1 + found, c2, CellRelation.Absolute)
                                : new RangeReference(source, r1, c1 + found, CellRelation.Absolute, r2, c1 + found, CellRelation.Absolute);
            }
            var table = a.Table(2);
            // An array return_array is sliced the same way, and a 1x1 slice becomes a single
            // value.
            if (table.GetLength(vertical ? 0 : 1) != items.Count) return CalcError.Value;
            var line = Slice(table, found, vertical);
            return line.Length == 1 ? line[0, 0] : line;
        }

        /// <summary>The items of a one-row or one-column table (#VALUE! for a block), and whether it runs down.</summary>
        private static List<object> Line(object[,] table, out bool vertical)
        {
            // A 1x1 table counts as vertical.
            vertical = table.GetLength(1) == 1;
            if (!vertical && table.GetLength(0) != 1) throw new CalcException(CalcError.Value);
            var items = new List<object>();
            // foreach over a 2D array runs row-major, which here is simply along the one line.
            foreach (object v in table) items.Add(v);
            return items;
        }

        /// <summary>
        /// The index of the item XLOOKUP and XMATCH find: match mode 0 exact, -1 exact or the next smaller, 1 exact or the
        /// next larger, 2 wildcards (* ? and ~); search mode 1 from the first, -1 from the last, 2 and -2 a binary search
        /// of items sorted ascending or descending. Text matches without case, only items of the key's kind match.
        /// </summary>
        private static int XFind(object key, List<object> items, int matchMode, int searchMode)
        {
            // Modes outside these are #VALUE!, e.g. match_mode 3 or search_mode 0.
            if (matchMode < -1 || matchMode > 2 || (Math.Abs(searchMode) != 1 && Math.Abs(searchMode) != 2)) throw new CalcException(CalcError.Value);
            // A blank key looks for 0.
            if (key == null) key = 0.0;
            // Wildcards apply only to a text key with match mode 2. Mode 2 with any other key
            // matches exactly.
            Regex wildcard = matchMode == 2 && key is string pattern ? Wildcard(pattern) : null;
            // Only items of the key's type count: blanks never match, and 1 does not match "1".
            bool SameKind(object v) => v != null && (v is double) == (key is double) && (v is string) == (key is string) && (v is bool) == (key is bool);
            // Search mode 2 or -2 searches by halving unless a wildcard pattern is used. With a
            // pattern, the linear scan below runs forward for 2 and backward for -2.
            if (Math.Abs(searchMode) == 2 && wildcard == null)
            {
                int lo = 0, hi = items.Count - 1, below = -1, above = -1;
                while (lo <= hi)
                {
                    int mid = (lo + hi) / 2;
                    // Multiplying by the sign makes a descending list behave as ascending for the
                    // search.
                    int c = Conversion.Compare(items[mid], key) * Math.Sign(searchMode);
                    if (c == 0 && SameKind(items[mid])) return mid;
                    // below ends as the last index found before the key, and above as the last
                    // index found after it.
                    if (c < 0) { below = mid; lo = mid + 1; }
                    else { above = mid; hi = mid - 1; }
                }
                // Ascending, the items before the place are the smaller ones; descending, the larger.
                int near = matchMode == 0 ? -1 : (matchMode < 0) == (searchMode > 0) ? below : above;
                // The near item must still be of the key's kind. With items {1,3,5}, key 4 and
                // match mode -1 in ascending search, below is 1, the item 3.
                return near >= 0 && SameKind(items[near]) ? near : -1;
            }
            int best = -1;
            for (int k = 0; k < items.Count; k++)
            {
                // Search mode -1 walks from the end, so the last exact match is found first.
                int i = searchMode > 0 ? k : items.Count - 1 - k;
                object v = items[i];
                if (wildcard != null ? v is string s && wildcard.IsMatch(s) : SameKind(v) && Conversion.Compare(v, key) == 0) return i;
                // Only modes -1 and 1 go on to track a nearest item.
                if (matchMode == 0 || matchMode == 2 || !SameKind(v)) continue;
                int toKey = Math.Sign(Conversion.Compare(v, key));
                if (toKey != Math.Sign(matchMode)) continue;
                // An item counts only on the requested side of the key, smaller for -1 and larger
                // for 1. It replaces best when it is closer to the key, so ties keep the one met
                // first. Key 4 with items {2,3,7} and mode -1 gives index 1, the item 3.
                if (best < 0 || Math.Sign(Conversion.Compare(v, items[best])) == -Math.Sign(matchMode)) best = i;
            }
            return best;
        }

        private static Regex Wildcard(string pattern)
        {
            // The pattern is anchored at both ends, so the whole text must match.
            var sb = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                // ~ escapes the next character, so ~* matches a literal star. A trailing ~ stays
                // as itself.
                if (c == '~' && i + 1 < pattern.Length) sb.Append(Regex.Escape(pattern[++i].ToString()));
                else if (c == '*') sb.Append(".*");
                else if (c == '?') sb.Append('.');
                else sb.Append(Regex.Escape(c.ToString()));
            }
            // Case is ignored culture-invariantly, and Singleline lets * and ? match newlines too.
            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }
    }
}
