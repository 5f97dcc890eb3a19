using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Filters a column of an auto filter by a value, a fill, a font colour or an icon (the filter is put on the block
    /// first when the sheet has none), clears the filters of a column or of all, or applies them again. Undone by putting
    /// back the column filters (and taking away a filter the command put on).
    /// </summary>
    public class FilterCommand : Command
    {
        private AutoFilter filter;
        private readonly int column;
        private readonly AutoFilterActions action;
        private readonly object criteria1, criteria2;
        private readonly AutoFilterOperator op;
        private readonly Reference range;
        private bool created;
        private List<Tuple<int, Filter[], int>> saved;

        /// <param name="filter">The auto filter (of the sheet or of a table), or null to put one on <paramref name="range"/>.</param>
        /// <param name="column">The column within the filter's range; -1 with <see cref="AutoFilterActions.Clear"/>: every column.</param>
        public FilterCommand(AutoFilter filter, int column, AutoFilterActions action, object criteria1, AutoFilterOperator op, object criteria2, Worksheet sheet, Reference range)
            : base(sheet)
        {
            this.filter = filter;
            this.column = column;
            this.action = action;
            this.criteria1 = criteria1;
            this.op = op;
            this.criteria2 = criteria2;
            this.range = range;
        }

        /// <summary>Filters the column of the active cell to the cells of <paramref name="fill"/>.</summary>
        public static FilterCommand FilterBy(AutoFilter filter, Worksheet sheet, Reference range, Fill fill) => By(filter, sheet, range, AutoFilterOperator.FillColor, fill);

        /// <summary>Filters the column of the active cell to the cells of font colour <paramref name="fontColor"/>.</summary>
        public static FilterCommand FilterBy(AutoFilter filter, Worksheet sheet, Reference range, Color fontColor) => By(filter, sheet, range, AutoFilterOperator.FontColor, fontColor);

        /// <summary>Filters the column of the active cell to the cells showing <paramref name="icon"/>.</summary>
        public static FilterCommand FilterBy(AutoFilter filter, Worksheet sheet, Reference range, CfIcon icon) => By(filter, sheet, range, AutoFilterOperator.IconFilter, icon);

        /// <summary>Filters the column of the active cell to the cells showing <paramref name="text"/>.</summary>
        public static FilterCommand FilterBy(AutoFilter filter, Worksheet sheet, Reference range, string text) => By(filter, sheet, range, AutoFilterOperator.Value, text ?? string.Empty);

        private static FilterCommand By(AutoFilter filter, Worksheet sheet, Reference range, AutoFilterOperator op, object criteria)
        {
            sheet.View.GetActiveCell(out _, out int activeColumn);
            int first = filter != null ? filter.Range.Column : range.Column;
            return new FilterCommand(filter, activeColumn - first, AutoFilterActions.Filter, criteria, op, null, sheet, range);
        }

        public override bool StopClipboardCopying => false;

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (Worksheet == null) return CommandResult.Failed;
            if (filter == null && (action != AutoFilterActions.Filter || range.IsEmpty())) return CommandResult.Failed;
            if (action == AutoFilterActions.Filter && (column < 0 || Make() == null)) return CommandResult.Failed;
            return CommandResult.Succeed;
        }

        // The filter the criteria stand for.
        private Filter Make()
        {
            switch (op)
            {
                case AutoFilterOperator.FillColor:
                    return criteria1 is Fill fill ? new ColorFilter(Worksheet.Workbook, fill) : null;
                case AutoFilterOperator.FontColor:
                    return criteria1 is Color color ? new ColorFilter(Worksheet.Workbook, color) : null;
                case AutoFilterOperator.IconFilter:
                    return criteria1 is CfIcon icon ? new IconFilter(icon) : null;
                case AutoFilterOperator.Value:
                    var values = new MultiValuesFilter();
                    var text = criteria1 as string;
                    if (string.IsNullOrEmpty(text)) values.FilterByBlank = true;
                    else values.Add(text);
                    if (criteria2 is string second && second.Length > 0) values.Add(second);
                    return values;
                default:
                    return null;
            }
        }

        private IEnumerable<int> Columns()
        {
            if (column >= 0) { yield return column; yield break; }
            for (int c = 0; c < filter.Range.ColumnCount; c++) yield return c;
        }

        public override void SaveUndoState()
        {
            saved = new List<Tuple<int, Filter[], int>>();
            if (filter == null) return;
            foreach (int c in Columns())
            {
                var col = filter[c];
                var list = new Filter[col.FilterCount];
                int active = -1;
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = col[i];
                    if (ReferenceEquals(col[i], col.ActiveFilter)) active = i;
                }
                saved.Add(Tuple.Create(c, list, active));
            }
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            if (filter == null)
            {
                filter = Worksheet.CreateAutoFilter(range.Row, range.Column, range.Row2, range.Column2);
                created = true;
            }
            switch (action)
            {
                case AutoFilterActions.Filter:
                    filter.AddFilter(column, Make(), true, true, true, false);
                    break;
                case AutoFilterActions.Clear:
                    foreach (int c in Columns()) filter.Clear(c, false, false, false);
                    filter.ApplyFilter(true);
                    break;
                default:
                    filter.ApplyFilter(true);
                    break;
            }
            result.Worksheet = Worksheet;
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (saved == null || filter == null) return CommandResult.Failed;
            if (created)
            {
                filter.Delete();
                filter = null;
                created = false;
            }
            else
            {
                foreach (var s in saved)
                {
                    var col = filter[s.Item1];
                    col.Clear();
                    foreach (var f in s.Item2) col.Add(f, false);
                    col.ActiveFilter = s.Item3 >= 0 ? s.Item2[s.Item3] : null;
                }
                filter.ApplyFilter(notify);
            }
            var result = CommandResult.Succeed;
            result.Worksheet = Worksheet;
            return result;
        }
    }
}
