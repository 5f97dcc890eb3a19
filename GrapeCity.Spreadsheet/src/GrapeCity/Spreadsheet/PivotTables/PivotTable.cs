/*
 * Builds a pivot table's worksheet cells from a cache's records. A refresh clears the block that
 * was written last, then writes the page rows, the header block, the body rows and the grand
 * totals. While writing, it records the role of each cell in a dictionary keyed by packed row and
 * column. Records are filtered by page selections and hidden items, and grouped values are
 * replaced by their group keys. Row and column keys are then built, sorted (by data totals where a
 * field asks for it) and collapsed. Each value cell aggregates the records that match both its row
 * key and its column key. Moving fields and adding data fields both end in a refresh.
 */
using System;
using GrapeCity.Spreadsheet.API.PivotTables;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// A pivot table written into worksheet cells from its top-left cell, laid out in tabular form:
    /// page fields first (name, selected item) and a blank row; then a header block (the data field caption and
    /// "Column Labels" above one row of labels per column field); then one row per combination of row items with
    /// one label column per row field; a "Grand Total" column when there are column fields and a "Grand Total" row
    /// when there are row fields.
    /// </summary>
    public sealed partial class PivotTable : IPivotTable
    {
        private readonly PivotCache cache;
        private readonly Worksheet sheet;
        private readonly int top;
        private readonly int left;
        private readonly List<PivotField> fields = new List<PivotField>();
        private readonly List<PivotField> dataFields = new List<PivotField>();
        /// <summary>
        /// The block covered by the last write, or null before the first refresh; Refresh blanks it
        /// before writing again so a smaller table leaves no stale cells.
        /// </summary>
        private Reference? written;
        /// <summary>
        /// First row after the page fields and their blank separator row, set on each write.
        /// </summary>
        private int bodyTop;
        /// <summary>
        /// Role of each written cell, rebuilt on every write; the key holds the row above bit 20
        /// and the column in the low bits, so row 3, column 5 gives 3 &lt;&lt; 20 | 5 = 3145733.
        /// </summary>
        private readonly Dictionary<long, CellRole> cells = new Dictionary<long, CellRole>();
        /// <summary>
        /// The "Values" field that stands for the data captions; PositionOf places it after all
        /// ordinary fields of its orientation.
        /// </summary>
        private readonly PivotField dataPivotField;
        /// <summary>
        /// Last order handed out by NextOrder; Move raises it to at least the count of a renumbered
        /// list so later placements sort after it.
        /// </summary>
        private int order;
        private bool refreshing;

        internal Worksheet Worksheet => sheet;

        internal PivotCache Cache => cache;

        internal PivotTable(PivotCache cache, Worksheet sheet, int top, int left, string name)
        {
            this.cache = cache;
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            Name = name;
            GrandTotalName = "Grand Total";
            // One field per cache column, with the column's position as its source index.
            for (int i = 0; i < cache.FieldNames.Length; i++)
                fields.Add(new PivotField(this, i, cache.FieldNames[i]));
            dataPivotField = new PivotField(this, PivotField.DataPivotFieldIndex, "Values");
            dataPivotField.Place(PivotFieldOrientation.Column);
        }

        public string Name { get; set; }

        public IPivotCache PivotCache => cache;

        public IPivotFields PivotFields => new PivotFields(fields);

        public IPivotFields DataFields => new PivotFields(dataFields);

        public ITableStyle TableStyle { get; set; }

        public string GrandTotalName { get; set; }

        /// <summary>
        /// Before the first refresh, only the top-left cell is reported.
        /// </summary>
        public IRange TableRange => written.HasValue ? sheet.Range(written.Value.Row, written.Value.Column, written.Value.RowCount, written.Value.ColumnCount) : sheet.Range(top, left, 1, 1);

        internal int NextOrder() => ++order;

        private List<PivotField> Placed(PivotFieldOrientation o) => fields.Where(f => f.Orientation == o).OrderBy(f => f.Order).ToList();

        internal int PositionOf(PivotField f)
        {
            // Positions are 1-based: the first data field is 1, and a field that is not placed
            // gets 0 from IndexOf's -1.
            if (f.Orientation == PivotFieldOrientation.Data) return dataFields.IndexOf(f) + 1;
            if (f == dataPivotField) return Placed(f.Orientation).Count + 1;
            return Placed(f.Orientation).IndexOf(f) + 1;
        }

        internal void Move(PivotField f, int position)
        {
            var list = Placed(f.Orientation);
            list.Remove(f);
            // The position is clamped into the list: 0 or less inserts first, and too large a
            // value inserts last. With three fields, moving one to 10 leaves two, so Min(9, 2) = 2
            // puts it at the end and orders become 1, 2, 3.
            list.Insert(Math.Max(0, Math.Min(position - 1, list.Count)), f);
            for (int i = 0; i < list.Count; i++) list[i].Order = i + 1;
            order = Math.Max(order, list.Count);
            Refresh();
        }

        public IPivotField AddDataField(IPivotField field, string caption, ConsolidationFunction function)
        {
            var source = field as PivotField ?? throw new ArgumentException("Not a field of this pivot table.", nameof(field));
            // A separate field with the same source index, so one column can be summarised several
            // times; a null caption gives, for example, "Sum of Sales".
            var data = new PivotField(this, source.SourceIndex, source.SourceName) { IsDataField = true };
            data.Name = caption ?? function + " of " + source.SourceName;
            data.Function = function;
            dataFields.Add(data);
            data.PlaceAsData();
            Refresh();
            return data;
        }

        public void Refresh()
        {
            // The flag stops re-entry when a call made during a write asks for another refresh.
            if (refreshing || cache == null || fields.Count == 0) return;
            refreshing = true;
            try
            {
                if (written.HasValue)
                {
                    var w = written.Value;
                    for (int i = w.Row; i <= w.Row2; i++)
                        for (int j = w.Column; j <= w.Column2; j++)
                            sheet.SetValue(i, j, null);
                }
                written = Write();
            }
            finally
            {
                refreshing = false;
            }
        }

        private Reference Write()
        {
            cells.Clear();
            var pages = Placed(PivotFieldOrientation.Page);
            var rowFields = Placed(PivotFieldOrientation.Row);
            var colFields = Placed(PivotFieldOrientation.Column);
            int lastRow = top, lastCol = left;
            void Put(int r, int c, object v)
            {
                sheet.SetValue(r, c, v);
                lastRow = Math.Max(lastRow, r);
                lastCol = Math.Max(lastCol, c);
            }
            void Role(int r, int c, PivotCellType type, PivotField field, PivotField data, object[] rowKey, object[] colKey)
                => cells[((long)r << 20) | (uint)c] = new CellRole(type, field, data, rowKey, colKey);

            int row = top;
            foreach (var p in pages)
            {
                Put(row, left, p.Name);
                Role(row, left, PivotCellType.PivotField, p, null, null, null);
                // The page item shows its selected item, or "(Multiple Items)" when items are
                // hidden, otherwise "(All)".
                Put(row, left + 1, p.CurrentPage ?? (p.HiddenItems.Count > 0 ? "(Multiple Items)" : "(All)"));
                Role(row, left + 1, PivotCellType.PivotItem, p, null, null, null);
                row++;
            }
            // The blank row that separates page fields from the header is added only when there
            // are page fields.
            if (pages.Count > 0) row++;
            bodyTop = row;

            var placed = pages.Concat(rowFields).Concat(colFields).ToList();
            foreach (var f in placed) f.ApplyFilters();
            // A record stays when it equals every selected page item and no placed field hides its
            // value; the fields' filters are applied just before this.
            var records = cache.Records.Where(r => pages.All(p => p.CurrentPage == null || KeyComparer.Instance.Equals(r[p.SourceIndex], p.CurrentPage))
                                                   && placed.All(f => !f.Hides(r[f.SourceIndex]))).ToList();
            // Grouped fields are laid out by their groups: each record names the group of its value.
            var grouped = rowFields.Concat(colFields).Where(f => f.Grouping != null).ToList();
            if (grouped.Count > 0)
                records = records.Select(r =>
                {
                    // Mapping works on a copy of each record array, so the cache's records keep
                    // their raw values.
                    var g = (object[])r.Clone();
                    foreach (var f in grouped) g[f.SourceIndex] = f.Grouping.Map(r[f.SourceIndex]);
                    return g;
                }).ToList();
            // With no fields on an axis, every record gives the same empty key, so there is one
            // key when any record remains and none otherwise.
            var rowKeys = Keys(records, rowFields);
            var colKeys = Keys(records, colFields);
            SortByValues(rowKeys, rowFields, records);
            SortByValues(colKeys, colFields, records);
            // Collapsing runs after sorting because it merges only neighbouring keys.
            rowKeys = Collapse(rowKeys, rowFields);
            colKeys = Collapse(colKeys, colFields);
            // Data captions take their own label column and row lines only when there are several
            // data fields and DataOnRows is set.
            bool dataRows = DataOnRows && dataFields.Count > 1;
            // For example, two row fields with data captions on rows give three label columns, and
            // no row fields still give one.
            int labelCols = Math.Max(1, rowFields.Count + (dataRows ? 1 : 0));
            // Columns per column key: three data fields on the columns give three columns per key,
            // and data on rows gives one.
            int dataCount = dataRows ? 1 : Math.Max(1, dataFields.Count);
            bool columnHeader = colFields.Count > 0;
            bool grandColumn = columnHeader && RowGrand;

            if (columnHeader)
            {
                if (dataFields.Count == 1) { Put(row, left, dataFields[0].Name); Role(row, left, PivotCellType.DataField, null, dataFields[0], null, null); }
                Put(row, left + labelCols, "Column Labels");
                Role(row, left + labelCols, PivotCellType.ColumnLabel, colFields[0], null, null, null);
                row++;
                // Every column level but the last gets its own row here; the last level is written
                // on the label row below.
                for (int level = 0; level < colFields.Count - 1; level++, row++)
                    for (int k = 0; k < colKeys.Count; k++)
                    {
                        // A key's label goes over the first of its dataCount columns.
                        Put(row, left + labelCols + k * dataCount, Label(colKeys[k][level]));
                        Role(row, left + labelCols + k * dataCount, PivotCellType.PivotItem, colFields[level], null, null, colKeys[k]);
                    }
            }
            // The label row: row field names, then the last level of column items (or the data captions).
            for (int i = 0; i < rowFields.Count; i++) { Put(row, left + i, rowFields[i].Name); Role(row, left + i, PivotCellType.PivotField, rowFields[i], null, null, null); }
            if (dataRows) { Put(row, left + rowFields.Count, dataPivotField.Name); Role(row, left + rowFields.Count, PivotCellType.DataPivotField, dataPivotField, null, null, null); }
            // A table with nothing placed shows only this placeholder.
            if (rowFields.Count == 0 && !columnHeader && dataFields.Count == 0) Put(row, left, "Values");
            for (int k = 0; k < colKeys.Count; k++)
                for (int d = 0; d < dataCount; d++)
                {
                    // Without column fields, the single empty column key yields one column per
                    // data field, headed by the data caption.
                    object head = columnHeader ? Label(colKeys[k][colFields.Count - 1]) : (dataFields.Count > 0 && !dataRows ? dataFields[d].Name : null);
                    // Several data fields on the columns get combined headers, such as "East - Sum
                    // of Sales".
                    if (columnHeader && dataFields.Count > 1 && !dataRows) head = Convert.ToString(head, CultureInfo.CurrentCulture) + " - " + dataFields[d].Name;
                    if (head == null) continue;
                    Put(row, left + labelCols + k * dataCount + d, head);
                    if (columnHeader) Role(row, left + labelCols + k * dataCount + d, PivotCellType.PivotItem, colFields[colFields.Count - 1], dataFields.Count > 1 && !dataRows ? dataFields[d] : null, null, colKeys[k]);
                    else Role(row, left + labelCols + k * dataCount + d, PivotCellType.DataField, null, dataFields[d], null, null);
                }
            if (grandColumn)
                for (int d = 0; d < dataCount; d++)
                {
                    // With several data fields on the columns, each grand total column is headed
                    // "Total " plus that data caption.
                    Put(row, left + labelCols + colKeys.Count * dataCount + d, dataFields.Count > 1 && !dataRows ? "Total " + dataFields[d].Name : GrandTotalName);
                    Role(row, left + labelCols + colKeys.Count * dataCount + d, PivotCellType.GrandTotal, null, null, null, null);
                }
            row++;

            // With no data fields and no row fields, only the headers are written.
            if (dataFields.Count == 0 && rowFields.Count == 0)
                return new Reference(top, left, lastRow, lastCol);

            // Data on rows gives one line per data field under each row key; otherwise all data
            // fields share one line.
            var dataSets = dataRows ? dataFields.Select(f => new List<PivotField> { f }).ToList() : new List<List<PivotField>> { dataFields };
            foreach (var rk in rowKeys)
            {
                // Records matching the row key are found once and reused for every data line of
                // that key.
                var matching = records.Where(r => Match(r, rowFields, rk)).ToList();
                for (int s = 0; s < dataSets.Count; s++)
                {
                    // Row labels are written only on the first line of a row key's block.
                    if (s == 0)
                        for (int i = 0; i < rowFields.Count; i++) { Put(row, left + i, Label(rk[i])); Role(row, left + i, PivotCellType.PivotItem, rowFields[i], null, rk, null); }
                    if (dataRows) { Put(row, left + rowFields.Count, dataSets[s][0].Name); Role(row, left + rowFields.Count, PivotCellType.DataField, dataPivotField, dataSets[s][0], rk, null); }
                    WriteValues(row, labelCols, dataSets[s], grandColumn, matching, colFields, colKeys, rk, Put, Role);
                    row++;
                }
            }
            // Grand total lines aggregate all filtered records and appear only when there are row
            // fields.
            if (rowFields.Count > 0 && ColumnGrand)
            {
                for (int s = 0; s < dataSets.Count; s++)
                {
                    Put(row, left, dataRows ? "Total " + dataSets[s][0].Name : GrandTotalName);
                    Role(row, left, PivotCellType.GrandTotal, null, dataRows ? dataSets[s][0] : null, null, null);
                    WriteValues(row, labelCols, dataSets[s], grandColumn, records, colFields, colKeys, null, Put, Role);
                    row++;
                }
            }
            // The extent is tracked by Put, so cells that only received a role, such as empty
            // values, do not widen it.
            return new Reference(top, left, lastRow, lastCol);
        }

        private void WriteValues(int row, int labelCols, List<PivotField> data, bool grandColumn, List<object[]> rows, List<PivotField> colFields,
                                 List<object[]> colKeys, object[] rowKey, Action<int, int, object> put,
                                 Action<int, int, PivotCellType, PivotField, PivotField, object[], object[]> role)
        {
            // This equals the dataCount used by Write: one when a data set holds one field on
            // rows, otherwise the number of data fields.
            int dataCount = Math.Max(1, data.Count);
            for (int d = 0; d < data.Count; d++)
            {
                for (int k = 0; k < colKeys.Count; k++)
                {
                    // The matching row records are narrowed further to those matching this column
                    // key.
                    var cell = rows.Where(r => Match(r, colFields, colKeys[k])).ToList();
                    object v = Aggregate(cell, data[d]);
                    // A value at label columns 2, dataCount 3, key 1 and data field 2 lands in
                    // column left + 2 + 3 + 2 = left + 7; a null aggregate leaves the cell blank
                    // but still gets a role.
                    if (v != null) put(row, left + labelCols + k * dataCount + d, v);
                    role(row, left + labelCols + k * dataCount + d, PivotCellType.Value, null, data[d], rowKey, colKeys[k]);
                }
                if (grandColumn)
                {
                    object total = Aggregate(rows, data[d]);
                    if (total != null) put(row, left + labelCols + colKeys.Count * dataCount + d, total);
                    role(row, left + labelCols + colKeys.Count * dataCount + d, PivotCellType.Value, null, data[d], rowKey, null);
                }
            }
        }

        /// <summary>Orders keys by the totals of the data field a key field sorts by (when it names one), field by field.</summary>
        private void SortByValues(List<object[]> keys, List<PivotField> keyFields, List<object[]> records)
        {
            // Totals per key level, keyed by the level's index in keyFields.
            var byValue = new Dictionary<int, Dictionary<object, double>>();
            for (int i = 0; i < keyFields.Count; i++)
            {
                var f = keyFields[i];
                if (f.AutoSortOrder != FieldSortType.Ascending && f.AutoSortOrder != FieldSortType.Descending) continue;
                // The data field to sort by is found by caption, ignoring case; with no match,
                // that level keeps the order Keys gave it.
                var data = dataFields.Find(d => string.Equals(d.Name, f.AutoSortField, StringComparison.OrdinalIgnoreCase));
                if (data != null) byValue[i] = TotalsBy(f, data, records);
            }
            if (byValue.Count == 0) return;
            keys.Sort((a, b) =>
            {
                for (int i = 0; i < a.Length; i++)
                {
                    int c;
                    // A null key is looked up as string.Empty because dictionary keys cannot be
                    // null, and a missing total reads as 0.
                    if (byValue.TryGetValue(i, out var totals))
                    {
                        totals.TryGetValue(a[i] ?? string.Empty, out double x);
                        totals.TryGetValue(b[i] ?? string.Empty, out double y);
                        c = x.CompareTo(y);
                    }
                    else c = KeyComparer.Instance.Compare(a[i], b[i]);
                    // Descending reverses both total-based and plain comparisons.
                    if (keyFields[i].AutoSortOrder == FieldSortType.Descending) c = -c;
                    if (c != 0) return c;
                }
                return 0;
            });
        }

        /// <summary>Stands in a key for the levels under a collapsed item: any value matches it, and its label is empty.</summary>
        internal static readonly object CollapsedKey = new object();

        /// <summary>
        /// Collapsed levels show blank, and group keys show their label.
        /// </summary>
        private static object Label(object key) => ReferenceEquals(key, CollapsedKey) ? null : key is PivotGroupKey g ? g.Label : key;

        // The keys with the levels under a collapsed item merged into one line (sorted order is kept).
        private static List<object[]> Collapse(List<object[]> keys, List<PivotField> keyFields)
        {
            var result = new List<object[]>(keys.Count);
            object[] last = null;
            foreach (var key in keys)
            {
                var k = key;
                // The last level is never tested, because nothing lies under it.
                for (int i = 0; i < keyFields.Count - 1; i++)
                    if (keyFields[i].IsCollapsed(key[i]))
                    {
                        k = (object[])key.Clone();
                        // Every level below the first collapsed item becomes CollapsedKey.
                        for (int j = i + 1; j < k.Length; j++) k[j] = CollapsedKey;
                        break;
                    }
                // Only lines ending in CollapsedKey merge: (East, A) and (East, B) with East
                // collapsed both become (East, collapsed), and only the first is kept.
                if (last != null && ReferenceEquals(k[k.Length - 1], CollapsedKey) && SameKey(last, k)) continue;
                result.Add(k);
                last = k;
            }
            return result;
        }

        private static bool SameKey(object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
                if (!(ReferenceEquals(a[i], b[i]) || (!ReferenceEquals(a[i], CollapsedKey) && !ReferenceEquals(b[i], CollapsedKey) && KeyComparer.Instance.Equals(a[i], b[i]))))
                    return false;
            return true;
        }

        private static bool Match(object[] record, List<PivotField> keyFields, object[] key)
        {
            for (int i = 0; i < keyFields.Count; i++)
                if (!ReferenceEquals(key[i], CollapsedKey) && !KeyComparer.Instance.Equals(record[keyFields[i].SourceIndex], key[i])) return false;
            return true;
        }

        private static List<object[]> Keys(List<object[]> records, List<PivotField> keyFields)
        {
            // Distinct compares whole key arrays level by level through KeyArrayComparer.
            var keys = records.Select(r => keyFields.Select(f => r[f.SourceIndex]).ToArray())
                              .Distinct(new KeyArrayComparer()).ToList();
            keys.Sort((a, b) =>
            {
                for (int i = 0; i < a.Length; i++)
                {
                    int c = KeyComparer.Instance.Compare(a[i], b[i]);
                    if (keyFields[i].AutoSortOrder == FieldSortType.Descending) c = -c;
                    if (c != 0) return c;
                }
                return 0;
            });
            return keys;
        }

        internal static object Aggregate(List<object[]> rows, PivotField field)
        {
            // Values drops nulls; numbers keeps those values that CellValue.Normalize turns into
            // doubles.
            var values = rows.Select(r => r[field.SourceIndex]).Where(v => v != null).ToList();
            var numbers = values.Select(v => GrapeCity.CalcEngine.CellValue.Normalize(v)).OfType<double>().ToList();
            switch (field.Function)
            {
                // Count counts every non-null value, whether or not it is a number.
                case ConsolidationFunction.Count: return values.Count == 0 ? (object)null : (double)values.Count;
                case ConsolidationFunction.CountNumbers: return numbers.Count == 0 ? (object)null : (double)numbers.Count;
                case ConsolidationFunction.Average: return numbers.Count == 0 ? (object)null : numbers.Average();
                case ConsolidationFunction.Max: return numbers.Count == 0 ? (object)null : numbers.Max();
                case ConsolidationFunction.Min: return numbers.Count == 0 ? (object)null : numbers.Min();
                case ConsolidationFunction.Product: return numbers.Count == 0 ? (object)null : numbers.Aggregate(1.0, (a, b) => a * b);
                case ConsolidationFunction.StdDev: return Variance(numbers, 1) is double v1 ? Math.Sqrt(v1) : (object)null;
                case ConsolidationFunction.StdDevP: return Variance(numbers, 0) is double v2 ? Math.Sqrt(v2) : (object)null;
                case ConsolidationFunction.Var: return Variance(numbers, 1);
                case ConsolidationFunction.VarP: return Variance(numbers, 0);
                // Sum returns null only when there are no values at all, so a cell holding only
                // text values shows 0.
                default: return values.Count == 0 ? (object)null : numbers.Sum();
            }
        }

        /// <summary>The variance of a sample (<paramref name="lost"/> 1) or a population (0); null when too few values.</summary>
        private static object Variance(List<double> numbers, int lost)
        {
            // For the values 2 and 4, the mean is 3 and the squared deviations add to 2; the
            // sample variance is 2 / 1 = 2 and the population variance is 2 / 2 = 1. A single
            // value has no sample variance.
            if (numbers.Count - lost <= 0) return null;
            double mean = numbers.Average();
            return numbers.Sum(x => (x - mean) * (x - mean)) / (numbers.Count - lost);
        }

        private sealed class KeyArrayComparer : IEqualityComparer<object[]>
        {
            /// <summary>
            /// Lengths are checked first because Zip stops at the shorter array.
            /// </summary>
            public bool Equals(object[] x, object[] y) => x.Length == y.Length && x.Zip(y, (a, b) => KeyComparer.Instance.Equals(a, b)).All(e => e);

            /// <summary>
            /// The hash folds each element's KeyComparer hash, so arrays that Equals treats as
            /// equal hash alike as long as KeyComparer's hash agrees with its equality.
            /// </summary>
            public int GetHashCode(object[] obj) => obj.Aggregate(17, (h, v) => h * 31 + KeyComparer.Instance.GetHashCode(v));
        }
    }
}
