using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    public partial class PivotTableCommand
    {
        /// <summary>
        /// Groups the field of the selected pivot cells: with <paramref name="periods"/>, dates by those periods (days by
        /// <paramref name="interval"/> when only days); with an <paramref name="interval"/>, numbers in ranges from
        /// <paramref name="start"/> to <paramref name="end"/> (null: the field's least and greatest); with neither, the selected
        /// items under a new group ("Group1"...).
        /// </summary>
        public static PivotTableCommand Group(IRange selection, double? start, double? end, double? interval, PivotGroupPeriods[] periods)
        {
            var table = selection?.PivotTable as PivotTable;
            var field = selection?.PivotField as PivotField;
            return new PivotTableCommand(table, t =>
            {
                if (field == null) return;
                if (periods == null && interval == null)
                {
                    var chosen = SelectedItems(t, field, selection).Where(v => !(v is PivotGroupKey)).ToList();
                    if (chosen.Count == 0) return;
                    var groups = field.Grouping?.IsItemGrouping == true
                        ? new Dictionary<object, string>(field.Grouping.Groups, KeyComparer.Instance)
                        : new Dictionary<object, string>(KeyComparer.Instance);
                    int n = 1;
                    while (groups.ContainsValue("Group" + n)) n++;
                    foreach (var v in chosen) groups[v] = "Group" + n;
                    field.Grouping = PivotFieldGrouping.Items(groups);
                }
                else
                {
                    var numbers = field.Values().Select(v => CellValue.Normalize(v)).OfType<double>().ToList();
                    if (numbers.Count == 0) return;
                    double from = start ?? numbers.Min(), to = end ?? numbers.Max();
                    field.Grouping = periods != null && periods.Length > 0
                        ? PivotFieldGrouping.Dates(from, to, interval ?? 1, periods)
                        : PivotFieldGrouping.Range(from, to, interval ?? 1);
                }
                t.Refresh();
            });
        }

        /// <summary>Takes the grouping off the field of the selected pivot cells (for item groups: the groups selected only).</summary>
        public static PivotTableCommand Ungroup(IRange selection)
        {
            var table = selection?.PivotTable as PivotTable;
            var field = selection?.PivotField as PivotField;
            return new PivotTableCommand(table, t =>
            {
                if (field?.Grouping == null) return;
                if (field.Grouping.IsItemGrouping)
                {
                    var names = new HashSet<string>(SelectedItems(t, field, selection).OfType<PivotGroupKey>().Select(k => k.Label));
                    var left = field.Grouping.Groups.Where(kv => !names.Contains(kv.Value)).ToDictionary(kv => kv.Key, kv => kv.Value, KeyComparer.Instance);
                    field.Grouping = left.Count > 0 ? PivotFieldGrouping.Items(left) : null;
                }
                else field.Grouping = null;
                t.Refresh();
            });
        }

        /// <summary>Groups a date field as it is put on rows or columns: by months, and by years first when the dates span several.</summary>
        public static PivotTableCommand AutoGroup(IPivotTable pivotTable, int fieldIndex)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = t.FieldAt(fieldIndex);
                if (f == null || f.DataType != PivotFieldDataType.Date) return;
                var serials = f.Values().Select(v => CellValue.Normalize(v)).OfType<double>().ToList();
                if (serials.Count == 0) return;
                double from = serials.Min(), to = serials.Max();
                CalcHelper.TryToDate(from, false, true, out var first);
                CalcHelper.TryToDate(to, false, true, out var last);
                var periods = first.Year != last.Year
                    ? new[] { PivotGroupPeriods.Years, PivotGroupPeriods.Months }
                    : new[] { PivotGroupPeriods.Months };
                f.Grouping = PivotFieldGrouping.Dates(from, to, 1, periods);
                t.Refresh();
            });
    }
}
