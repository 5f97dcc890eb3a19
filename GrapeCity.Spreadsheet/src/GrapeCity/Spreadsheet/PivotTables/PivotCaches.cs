/*
 * Keeps a workbook's pivot caches in creation order and builds new ones from a table, a range or
 * text. Each Create builds a cache, which reads its source at once, and appends it to the list.
 * Text is tried first as a table name, then parsed as an A1 reference on a named or the active
 * sheet.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The pivot caches of a <see cref="Workbook"/>.</summary>
    public sealed class PivotCaches : IPivotCaches
    {
        private readonly List<PivotCache> items = new List<PivotCache>();
        private readonly Workbook workbook;

        internal PivotCaches(Workbook workbook) { this.workbook = workbook; }

        internal System.Collections.Generic.IEnumerable<PivotCache> Items => items;

        public int Count => items.Count;

        public IPivotCache this[int index] => items[index];

        public IPivotCache Create(ITable table)
        {
            var cache = new PivotCache(table, null);
            items.Add(cache);
            return cache;
        }

        public IPivotCache Create(IRange range)
        {
            var cache = new PivotCache(null, range);
            items.Add(cache);
            return cache;
        }

        /// <summary>A cache over a table named <paramref name="source"/>, or over a block given as an A1 reference ("Sheet1!A1:C3"; the active sheet without a sheet name).</summary>
        public IPivotCache Create(string source)
        {
            // A table name takes precedence over text that would also parse as a reference.
            var table = workbook.GetTable(source);
            if (table != null) return Create(table);
            // A leading "=" is dropped, so "=Sheet1!A1:C3" works like "Sheet1!A1:C3".
            string text = (source ?? string.Empty).TrimStart('=');
            Worksheet sheet = workbook.ActiveSheet;
            // The last '!' splits sheet from reference; a '!' at position 0 is not taken as a
            // separator.
            int bang = text.LastIndexOf('!');
            if (bang > 0)
            {
                // Quotes around the sheet name are trimmed, so "'My Sheet'!A1" looks up My Sheet.
                sheet = workbook.FindSheet(text.Substring(0, bang).Trim('\''));
                text = text.Substring(bang + 1);
            }
            var r = new GrapeCity.CalcEngine.RangeReference();
            // Dollar signs are removed, so "$A$1:$C$3" parses like "A1:C3".
            if (sheet == null || !GrapeCity.CalcEngine.FormulaEngine.TryParseA1Reference(text.Replace("$", string.Empty), 0, 0, ref r))
                throw new System.ArgumentException("The source '" + source + "' is neither a table nor a range.", nameof(source));
            // When the parsed Row is negative, the block starts at row 0 and spans all sheet rows,
            // and likewise for columns; otherwise the size is end minus start plus one, so rows 0
            // to 2 give 3.
            return Create(sheet.Range(System.Math.Max(0, r.Row), System.Math.Max(0, r.Column), r.Row < 0 ? sheet.RowCount : r.Row2 - r.Row + 1, r.Column < 0 ? sheet.ColumnCount : r.Column2 - r.Column + 1));
        }
    }
}
