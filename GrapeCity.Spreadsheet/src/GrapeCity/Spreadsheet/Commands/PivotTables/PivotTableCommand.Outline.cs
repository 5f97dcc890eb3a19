using System;
using System.Linq;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    public partial class PivotTableCommand
    {
        /// <summary>
        /// Expands or collapses an item of a row or column field (<paramref name="entireField"/>: every item of the field): a
        /// collapsed item shows as one line, the fields after it not broken out.
        /// </summary>
        public static PivotTableCommand ExpandCollapsePivotField(IPivotTable pivotTable, IPivotField field, IPivotItem item, bool expand, bool entireField)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Resolve(t, item?.Field ?? field);
                if (f == null) return;
                if (entireField)
                    foreach (var v in f.Values()) f.SetCollapsed(v, !expand);
                else if (item is PivotItem pi)
                    f.SetCollapsed(pi.Value, !expand);
                t.Refresh();
            });

        /// <summary>
        /// Expands or collapses a row or column area down to the field named <paramref name="fieldName"/>: to a field after
        /// <paramref name="field"/> every item from <paramref name="field"/> to the one before it expands; to a field before it, the
        /// items of that field and of those down to <paramref name="field"/> collapse.
        /// </summary>
        public static PivotTableCommand DrillToPivotField(IPivotTable pivotTable, IPivotField field, IPivotItem item, string fieldName)
            => new PivotTableCommand(pivotTable, t =>
            {
                var from = Resolve(t, field);
                if (from == null) return;
                var area = Enumerable.Range(1, int.MaxValue - 1).Select(p => t.FieldAt(from.Orientation, p)).TakeWhile(p => p != null).Where(p => p.Index != PivotField.DataPivotFieldIndex).ToList();
                int f = area.IndexOf(from);
                int to = area.FindIndex(p => string.Equals(p.Name, fieldName, StringComparison.CurrentCultureIgnoreCase)
                                             || string.Equals(p.SourceName, fieldName, StringComparison.CurrentCultureIgnoreCase));
                if (f < 0 || to < 0 || to == f) return;
                bool expand = to > f;
                for (int i = Math.Min(f, to); i < Math.Max(f, to); i++)
                    foreach (var v in area[i].Values()) area[i].SetCollapsed(v, !expand);
                t.Refresh();
            });

        // The table's own field for a field given through the contract (a field of the table, or found by its source name).
        private static PivotField Resolve(PivotTable t, IPivotField field)
        {
            if (field is PivotField pf) return pf;
            if (field == null) return null;
            for (int i = 0; ; i++)
            {
                var f = t.FieldAt(i);
                if (f == null) return null;
                if (string.Equals(f.Name, field.Name, StringComparison.CurrentCulture)) return f;
            }
        }
    }
}
