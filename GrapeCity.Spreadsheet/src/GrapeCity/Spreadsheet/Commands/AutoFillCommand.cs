using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Fills a block from a source block inside it (a drag of the fill handle, or the Fill Series dialog): each cell
    /// past the source repeats the source cell at its place in the cycle (its formats, and its formula moved relatively),
    /// or, for values, goes on as the fill type says - an automatic fill (series of numbers, dates and numbered texts,
    /// copies of the rest), a series (a single number counting on), a linear or growth series, or dates stepping by days,
    /// weekdays, months or years. A copy repeats the values too; "formatting only" takes no value, the fills "without
    /// formatting" no formats.
    /// Undo puts the block back.
    /// </summary>
    public class AutoFillCommand : Command
    {
        private readonly Reference source;
        private readonly Reference target;
        private readonly AutoFillType type;
        private CellsSnapshot before;

        public AutoFillCommand(Worksheet worksheet, Reference source, int row, int column, int row2, int column2, AutoFillType type)
            : base(worksheet)
        {
            this.source = source;
            target = new Reference(Math.Min(row, source.Row), Math.Min(column, source.Column), Math.Max(row2, source.Row2), Math.Max(column2, source.Column2));
            this.type = type;
        }

        public Reference Source => source;

        public Reference Target => target;

        public AutoFillType FillType => type;

        public override void SaveUndoState() => before = new CellsSnapshot(Worksheet, new[] { target });

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            bool vertical = target.Column == source.Column && target.Column2 == source.Column2;
            int length = vertical ? source.RowCount : source.ColumnCount;
            int lines = vertical ? source.ColumnCount : source.RowCount;
            int ahead = vertical ? source.Row - target.Row : source.Column - target.Column;
            int after = vertical ? target.Row2 - source.Row2 : target.Column2 - source.Column2;
            for (int line = 0; line < lines; line++)
            {
                for (int k = 1; k <= after; k++) FillCell(vertical, line, length - 1 + k, length);
                for (int k = 1; k <= ahead; k++) FillCell(vertical, line, -k, length);
            }
            Worksheet.WorkbookSet?.UIManager?.NotifyDataChanged(Worksheet, target.Row, target.Column, target.Row2, target.Column2, UI.ActionCategory.Value);
            result.Worksheet = Worksheet;
            result.SetSelection(target);
            result.ActionCategory = UI.ActionCategory.Value;
        }

        /// <summary>Fills the cell at <paramref name="index"/> of a line (0 = the source's first cell; negative: before it).</summary>
        private void FillCell(bool vertical, int line, int index, int length)
        {
            int cycle = ((index % length) + length) % length;
            int fromRow = vertical ? source.Row + cycle : source.Row + line, fromColumn = vertical ? source.Column + line : source.Column + cycle;
            int toRow = vertical ? source.Row + index : source.Row + line, toColumn = vertical ? source.Column + line : source.Column + index;
            // The source cell's formats, and its formula moved relatively (or value), go first as the type takes them; a value is
            // then worked out for cells without a formula unless the type copies.
            bool data = type != AutoFillType.FillFormats, formats = type != AutoFillType.FillValues && type != AutoFillType.SeriesValues;
            Worksheet.Copy(fromRow, fromColumn, toRow, toColumn, 1, 1, (data ? ManipulationOptions.Data : ManipulationOptions.None) | (formats ? ManipulationOptions.Formatting : ManipulationOptions.None));
            if (!data || type == AutoFillType.FillCopy || type == AutoFillType.FillValues || Worksheet.GetFormula(fromRow, fromColumn) != null) return;
            var value = NextValue(vertical, line, index, length, fromRow, fromColumn);
            Worksheet.SetValue(toRow, toColumn, value);
        }

        private object NextValue(bool vertical, int line, int index, int length, int fromRow, int fromColumn)
        {
            var values = new List<object>();
            for (int i = 0; i < length; i++)
                values.Add(vertical ? Worksheet.GetValue(source.Row + i, source.Column + line) : Worksheet.GetValue(source.Row + line, source.Column + i));
            int offset = index >= length ? index - (length - 1) : index;
            bool forward = index >= length;
            object last = values[forward ? length - 1 : 0];
            switch (type)
            {
                case AutoFillType.FillDays:
                case AutoFillType.FillWeekdays:
                case AutoFillType.FillMonths:
                case AutoFillType.FillYears:
                    if (AsDate(last, out var date)) return Step(date, offset, type);
                    break;
                case AutoFillType.Series:
                case AutoFillType.SeriesValues:
                case AutoFillType.LinearTrend:
                case AutoFillType.GrowthTrend:
                    if (AsNumbers(values, out var numbers))
                    {
                        bool growth = type == AutoFillType.GrowthTrend;
                        double step = length == 1 ? 1 : growth ? Math.Pow(numbers[length - 1] / numbers[0], 1.0 / (length - 1)) : (numbers[length - 1] - numbers[0]) / (length - 1);
                        double start = forward ? numbers[length - 1] : numbers[0];
                        double n = growth ? start * Math.Pow(step, offset) : start + step * offset;
                        return values[0] is DateTime ? (object)DateTime.FromOADate(n) : n;
                    }
                    if (type == AutoFillType.LinearTrend || type == AutoFillType.GrowthTrend) break;
                    goto default;
                default:
                    {
                        var block = vertical
                            ? new Reference(Math.Min(source.Row, source.Row + index), source.Column + line, Math.Max(source.Row2, source.Row + index), source.Column + line)
                            : new Reference(source.Row + line, Math.Min(source.Column, source.Column + index), source.Row + line, Math.Max(source.Column2, source.Column + index));
                        var from = vertical ? new Reference(source.Row, source.Column + line, source.Row2, source.Column + line) : new Reference(source.Row + line, source.Column, source.Row + line, source.Column2);
                        return UI.UIHelper.GetAutoFillValue(Worksheet, from, block, out _, out _);
                    }
            }
            return Worksheet.GetValue(fromRow, fromColumn);
        }

        private static bool AsDate(object value, out DateTime date)
        {
            if (value is DateTime d) { date = d; return true; }
            if (value is double n && n > -657435 && n < 2958466) { date = DateTime.FromOADate(n); return true; }
            date = default(DateTime);
            return false;
        }

        private static bool AsNumbers(List<object> values, out double[] numbers)
        {
            numbers = new double[values.Count];
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] is double d) numbers[i] = d;
                else if (values[i] is DateTime t) numbers[i] = t.ToOADate();
                else return false;
            }
            return true;
        }

        /// <summary>A date <paramref name="offset"/> steps on (back when negative) by days, weekdays, months or years.</summary>
        private static object Step(DateTime date, int offset, AutoFillType type)
        {
            switch (type)
            {
                case AutoFillType.FillMonths: return date.AddMonths(offset);
                case AutoFillType.FillYears: return date.AddYears(offset);
                case AutoFillType.FillWeekdays:
                    {
                        int dir = Math.Sign(offset), left = Math.Abs(offset);
                        while (left > 0)
                        {
                            date = date.AddDays(dir);
                            if (date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday) left--;
                        }
                        return date;
                    }
                default: return date.AddDays(offset);
            }
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (before == null) return CommandResult.Failed;
            before.Restore();
            return CommandResult.Succeed;
        }
    }
}
