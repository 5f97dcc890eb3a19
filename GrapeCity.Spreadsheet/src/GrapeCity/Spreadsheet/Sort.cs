using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A sort of a range of a sheet (or a table, or an auto filter) by its keys: the rows (or columns) are reordered,
    /// their values, formulas and styles moving with them. Numbers sort before text before logicals before errors,
    /// and empty cells always last.
    /// </summary>
    public class Sort : ISort
    {
        private readonly Worksheet sheet;
        private readonly object owner;

        public Sort(Worksheet sheet, object owner = null)
        {
            this.sheet = sheet;
            this.owner = owner;
        }

        public Reference Range { get; set; }

        public SortFields SortFields { get; } = new SortFields();

        ISortFields ISort.SortFields => SortFields;

        public YesNoGuess Header { get; set; } = YesNoGuess.No;

        public SortOrientation Orientation { get; set; } = SortOrientation.Rows;

        public bool MatchCase { get; set; }

        public int Count => SortFields.Count;

        public Worksheet GetWorksheet() => sheet;

        /// <summary>What the sort belongs to (a table, an auto filter, or the sheet of a plain range), or null when not given.</summary>
        public object GetSortOwner() => owner;

        public void SetRange(Reference range) => Range = range;

        public void Clear()
        {
            SortFields.Clear();
        }

        void ISort.Apply() => Apply(true, false);

        public object Apply(bool notify, bool includeFrozen) => Apply(notify, includeFrozen, false);

        /// <summary>Gives the new order (the old index of each row or column, in its new place); with <paramref name="notify"/>
        /// the range is sorted and the change told, without it the caller moves the rows (the grid by its view order).</summary>
        public object Apply(bool notify, bool includeFrozen, bool includeTrailingFrozen)
        {
            var range = Range;
            var order = GetOrder(ref range, out int first);
            if (order == null) return new int[0];
            int n = order.Length;
            var result = new int[n];
            for (int i = 0; i < n; i++) result[i] = first + order[i];
            if (notify)
            {
                Reorder(Orientation == SortOrientation.Rows, first, order, range);
                sheet.WorkbookSet?.NotifyState(new UI.WorksheetStateEventArgs { Sort = true });
            }
            return result;
        }

        /// <summary>The order the sort would give, without moving anything: the old index of each row or column in its new
        /// place, and in <paramref name="newOrder"/> the same relative to the first sorted one; <paramref name="range"/> is
        /// narrowed to the rows or columns that sort (null when nothing does).</summary>
        public int[] GetSortedIndexes(ref Reference range, bool includeFrozen, out int[] newOrder)
        {
            newOrder = GetOrder(ref range, out int first);
            if (newOrder == null) return null;
            var result = new int[newOrder.Length];
            for (int i = 0; i < result.Length; i++) result[i] = first + newOrder[i];
            return result;
        }

        private int[] GetOrder(ref Reference range, out int first)
        {
            bool byRows = Orientation == SortOrientation.Rows;
            first = byRows ? range.Row : range.Column;
            if (SortFields.Count == 0) return null;
            int last = byRows ? range.Row2 : range.Column2;
            if (Header == YesNoGuess.Yes || (Header == YesNoGuess.Guess && sheet.HasHeaders(range.Row, range.Column, range.Row2, range.Column2))) first++;
            // Entire rows or columns sort only as far as the data goes.
            sheet.GetUsedBounds(out int lastRow, out int lastCol);
            last = Math.Min(last, byRows ? lastRow : lastCol);
            if (last <= first) return null;
            range = byRows ? new Reference(first, range.Column, last, range.Column2) : new Reference(range.Row, first, range.Row2, last);
            int n = last - first + 1;
            var order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            var keys = new object[SortFields.Count][];
            for (int k = 0; k < SortFields.Count; k++)
            {
                keys[k] = new object[n];
                var f = SortFields[k];
                for (int i = 0; i < n; i++)
                {
                    int r = byRows ? first + i : range.Row + f.Index;
                    int c = byRows ? range.Column + f.Index : first + i;
                    keys[k][i] = KeyOf(f, r, c);
                }
            }
            Array.Sort(order, (a, b) =>
            {
                for (int k = 0; k < SortFields.Count; k++)
                {
                    int cmp = Compare(SortFields[k], keys[k][a], keys[k][b]);
                    if (cmp != 0) return cmp;
                }
                return a.CompareTo(b);
            });
            // A stable sort keeps equal rows in place: Array.Sort is not stable, so ties compare by position above.
            return order;
        }

        private object KeyOf(SortField f, int row, int column)
        {
            switch (f.SortOn)
            {
                case SortOn.Background:
                    {
                        var fill = sheet.GetStyleFormat(row, column, true).Fill;
                        return Matches(f.SortOnValue, fill) ? 0 : 1;
                    }
                case SortOn.Foreground:
                    {
                        var color = sheet.GetStyleFormat(row, column, true).Font.Color;
                        return Matches(f.SortOnValue, color) ? 0 : 1;
                    }
                case SortOn.Icon:
                    {
                        CfExecutedResult result;
                        sheet.Workbook.Styles.GetRenderStyle(sheet, row, column, CellRenderOptions.None, out result);
                        return f.SortOnValue is CfIcon icon && result.Icon.Equals(icon) ? 0 : 1;
                    }
                default:
                    {
                        var v = CellValue.Normalize(sheet.GetValue(row, column));
                        if (f.DataOption == SortDataOption.TextAsNumbers && v is string s && double.TryParse(s, NumberStyles.Any, sheet.WorkbookSet?.Culture ?? CultureInfo.CurrentCulture, out double d))
                            return d;
                        return v;
                    }
            }
        }

        private static bool Matches(object wanted, Fill fill)
        {
            if (wanted is Fill f) return f == fill || (!f.IsEmpty() && f.BackgroundColor == fill.BackgroundColor && f.PatternType == fill.PatternType);
            if (wanted is Color c) return fill.BackgroundColor == c;
            return wanted == null && (fill.IsEmpty() || fill.IsNoFill());
        }

        private static bool Matches(object wanted, Color color)
        {
            if (wanted is Color c) return c == color || (c.IsAutoColor() && (color.IsEmpty() || color.IsAutoColor()));
            return wanted == null && (color.IsEmpty() || color.IsAutoColor());
        }

        private int Compare(SortField f, object a, object b)
        {
            // Empty cells go last whatever the order.
            if (a == null || b == null) return a == null ? (b == null ? 0 : 1) : -1;
            int cmp;
            if (f.SortOn != SortOn.Value) cmp = ((int)a).CompareTo((int)b);
            else if (!string.IsNullOrEmpty(f.CustomOrder)) cmp = CustomRank(f.CustomOrder, a).CompareTo(CustomRank(f.CustomOrder, b));
            else cmp = CompareValues(a, b);
            // A colour or icon key descending ("On Bottom") puts the matching cells last.
            return f.Order == SortOrder.Descending ? -cmp : cmp;
        }

        private static int CustomRank(string list, object v)
        {
            var items = list.Split(',');
            string s = Convert.ToString(v, CultureInfo.CurrentCulture);
            for (int i = 0; i < items.Length; i++)
                if (string.Equals(items[i].Trim(), s, StringComparison.OrdinalIgnoreCase)) return i;
            return items.Length;
        }

        private int CompareValues(object a, object b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            if (a is double da && b is double db) return da.CompareTo(db);
            if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
            if (a is string sa && b is string sb)
                return string.Compare(sa, sb, sheet.WorkbookSet?.Culture ?? CultureInfo.CurrentCulture, MatchCase ? CompareOptions.None : CompareOptions.IgnoreCase);
            return 0;
        }

        private static int Rank(object v) => v is double ? 0 : v is string ? 1 : v is bool ? 2 : 3;

        private void Reorder(bool byRows, int first, int[] order, Reference range)
        {
            int n = order.Length;
            int width = byRows ? range.ColumnCount : range.RowCount;
            int span = byRows ? range.Column : range.Row;
            if (byRows && range.ColumnCount >= sheet.ColumnCount)
            {
                sheet.GetUsedBounds(out _, out int lc);
                width = lc + 1;
            }
            // The rows (columns) are put in their new places on the copy, so a sparkline's data outside them stays on the sheet.
            var copy = new Worksheet(sheet.Workbook, "~sort") { RowCount = byRows ? first + n : span + width, ColumnCount = byRows ? span + width : first + n };
            for (int i = 0; i < n; i++)
            {
                if (byRows) sheet.Copy(first + order[i], span, first + i, span, 1, width, ManipulationParts.Reordered, copy);
                else sheet.Copy(span, first + order[i], span, first + i, width, 1, ManipulationParts.Reordered, copy);
            }
            if (byRows) copy.Copy(first, span, first, span, n, width, ManipulationParts.Reordered, sheet);
            else copy.Copy(span, first, span, first, width, n, ManipulationParts.Reordered, sheet);
        }
    }
}
