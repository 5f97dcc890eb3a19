using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// An edit of the sparklines of a sheet: a new group from a data block and a location block, new blocks for the group
    /// or the sparkline at the active cell, the date axis or the axis bounds of the groups in the selection. Undo puts
    /// every group of the sheet back as it was.
    /// </summary>
    public class SparklineCommand : Command
    {
        private enum Kind
        {
            AddGroup,
            ModifyGroup,
            ModifyData,
            AxisType,
            MinValue,
            MaxValue,
        }

        private readonly Kind kind;
        private SparkType type;
        private string dataRange;
        private string locationRange;
        private bool dateAxis;
        private SparkScale scale;
        private double value;
        private List<GroupState> saved;

        private SparklineCommand(IWorksheet worksheet, Kind kind)
            : base((Worksheet)worksheet)
        {
            this.kind = kind;
        }

        /// <summary>A new group of <paramref name="type"/>: one sparkline per cell of the location, each drawing one row (or column) of the data.</summary>
        public static SparklineCommand AddSparklineGroup(IWorksheet worksheet, SparkType type, string dataRange, string locationRange)
            => new SparklineCommand(worksheet, Kind.AddGroup) { type = type, dataRange = dataRange, locationRange = locationRange };

        /// <summary>New data and location blocks for the group at the active cell (its settings kept).</summary>
        public static SparklineCommand ModifySparklineGroup(IWorksheet worksheet, string dataRange, string locationRange)
            => new SparklineCommand(worksheet, Kind.ModifyGroup) { dataRange = dataRange, locationRange = locationRange };

        /// <summary>New data for the sparkline of the location cell.</summary>
        public static SparklineCommand ModifyDataSparkline(IWorksheet worksheet, string dataRange, string locationRange)
            => new SparklineCommand(worksheet, Kind.ModifyData) { dataRange = dataRange, locationRange = locationRange };

        /// <summary>Turns the date axis of the groups in the selection on (dates from <paramref name="dateRange"/>) or off.</summary>
        public static SparklineCommand ChangeAxisType(IWorksheet worksheet, bool dateAxis, string dateRange)
            => new SparklineCommand(worksheet, Kind.AxisType) { dateAxis = dateAxis, dataRange = dateRange };

        /// <summary>How the least value of the vertical axis of the groups in the selection is found (<paramref name="value"/> for a given one).</summary>
        public static SparklineCommand ChangeMinValueOption(IWorksheet worksheet, SparkScale scale, double value)
            => new SparklineCommand(worksheet, Kind.MinValue) { scale = scale, value = value };

        /// <summary>How the greatest value of the vertical axis of the groups in the selection is found.</summary>
        public static SparklineCommand ChangeMaxValueOption(IWorksheet worksheet, SparkScale scale, double value)
            => new SparklineCommand(worksheet, Kind.MaxValue) { scale = scale, value = value };

        protected override CommandResult BeforeExecute(bool preCheck)
        {
            if (Worksheet == null) return CommandResult.Failed;
            switch (kind)
            {
                case Kind.AddGroup:
                case Kind.ModifyGroup:
                    return Plan(out _) != null ? CommandResult.Succeed : CommandResult.Failed;
                case Kind.ModifyData:
                    return Plan(out var loc) != null && loc.Row == loc.Row2 && loc.Column == loc.Column2 && Worksheet.Sparklines[loc.Row, loc.Column] != null
                        ? CommandResult.Succeed : CommandResult.Failed;
                case Kind.AxisType:
                    return !dateAxis || ParseBlock(dataRange, out _) != null ? CommandResult.Succeed : CommandResult.Failed;
                default:
                    return CommandResult.Succeed;
            }
        }

        public override void SaveUndoState()
        {
            saved = new List<GroupState>();
            var storage = Worksheet.Sparklines;
            for (int i = 0; i < storage.SparklineGroupCount; i++)
                saved.Add(new GroupState(storage.GetSparklineGroup(i)));
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var storage = Worksheet.Sparklines;
            switch (kind)
            {
                case Kind.AddGroup:
                    {
                        var group = new SparklineGroup(Worksheet) { Type = type };
                        storage.AddSparklineGroup(group);
                        foreach (var item in Plan(out _)) group.Add(item.Item1, item.Item2, item.Item3);
                        break;
                    }
                case Kind.ModifyGroup:
                    {
                        Worksheet.View.GetActiveCell(out int row, out int column);
                        var group = storage[row, column]?.Group;
                        var plan = Plan(out _);
                        if (group == null)
                        {
                            result.Success = false;
                            return;
                        }
                        storage.RemoveGroup(group);
                        group.RemoveAll();
                        storage.AddSparklineGroup(group);
                        foreach (var item in plan) group.Add(item.Item1, item.Item2, item.Item3);
                        break;
                    }
                case Kind.ModifyData:
                    {
                        var item = Plan(out var loc)[0];
                        storage[loc.Row, loc.Column].ModifySourceData(item.Item3, false);
                        break;
                    }
                default:
                    foreach (var group in SelectedGroups())
                    {
                        if (kind == Kind.AxisType)
                        {
                            group.IsDateAxis = dateAxis;
                            group.ModifyDateRange(dateAxis ? dataRange : null);
                        }
                        else if (kind == Kind.MinValue)
                        {
                            group.MinAxisType = scale;
                            if (scale == SparkScale.CustomValue) group.ManualMin = value;
                        }
                        else
                        {
                            group.MaxAxisType = scale;
                            if (scale == SparkScale.CustomValue) group.ManualMax = value;
                        }
                    }
                    break;
            }
            Notify();
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (saved == null) return CommandResult.Failed;
            var storage = Worksheet.Sparklines;
            storage.Clear();
            foreach (var g in saved) g.Restore(storage);
            if (notify) Notify();
            return CommandResult.Succeed;
        }

        private void Notify() => Worksheet.WorkbookSet?.NotifyState(new UI.CellStateEventArgs { Sparkline = true });

        /// <summary>The groups with a sparkline in the selection (the active cell's group first).</summary>
        private List<SparklineGroup> SelectedGroups()
        {
            var storage = Worksheet.Sparklines;
            var list = new List<SparklineGroup>();
            Worksheet.View.GetActiveCell(out int ar, out int ac);
            var active = storage[ar, ac]?.Group;
            if (active != null) list.Add(active);
            foreach (var sel in Worksheet.View.GetSelections(false))
            {
                int row2 = sel.Row2 < 0 ? Worksheet.RowCount - 1 : sel.Row2, column2 = sel.Column2 < 0 ? Worksheet.ColumnCount - 1 : sel.Column2;
                for (int r = storage.NextNonEmptyRow(Math.Max(0, sel.Row)); r >= 0 && r <= row2; r = storage.NextNonEmptyRow(r + 1))
                    for (int c = storage.NextNonEmptyColumnInRow(r, Math.Max(0, sel.Column)); c >= 0 && c <= column2; c = storage.NextNonEmptyColumnInRow(r, c + 1))
                    {
                        var g = storage[r, c].Group;
                        if (g != null && !list.Contains(g)) list.Add(g);
                    }
            }
            return list;
        }

        /// <summary>
        /// The sparklines the data and location blocks make (cell and data formula each), or null when the blocks don't
        /// fit: the location is one row or one column, on this sheet, and the data has one row (or column) per location cell.
        /// </summary>
        private List<Tuple<int, int, string>> Plan(out Reference location)
        {
            location = Reference.Empty;
            var dataExpr = ParseBlock(dataRange, out var data);
            var locExpr = ParseBlock(locationRange, out location);
            if (dataExpr == null || locExpr == null) return null;
            if (locExpr.SheetName != null && !string.Equals(locExpr.SheetName, Worksheet.Name, StringComparison.OrdinalIgnoreCase)) return null;
            int cells = location.RowCount * location.ColumnCount;
            bool locInColumn = location.ColumnCount == 1;
            if (location.RowCount != 1 && !locInColumn) return null;
            bool slicesAreRows;
            if (cells == 1) slicesAreRows = true;
            else if (locInColumn && data.RowCount == cells) slicesAreRows = true;
            else if (!locInColumn && data.ColumnCount == cells) slicesAreRows = false;
            else if (data.RowCount == cells) slicesAreRows = true;
            else if (data.ColumnCount == cells) slicesAreRows = false;
            else return null;
            var list = new List<Tuple<int, int, string>>();
            for (int i = 0; i < cells; i++)
            {
                int row = locInColumn ? location.Row + i : location.Row, column = locInColumn ? location.Column : location.Column + i;
                var slice = cells == 1 ? new RangeReference(data.Row, data.Column, CellRelation.Relative, data.Row2, data.Column2, CellRelation.Relative)
                    : slicesAreRows ? new RangeReference(data.Row + i, data.Column, CellRelation.Relative, data.Row + i, data.Column2, CellRelation.Relative)
                    : new RangeReference(data.Row, data.Column + i, CellRelation.Relative, data.Row2, data.Column + i, CellRelation.Relative);
                list.Add(Tuple.Create(row, column, Worksheet.UnparseFormula(new ReferenceExpression(slice, dataExpr.SheetName), 0, 0, true)));
            }
            return list;
        }

        /// <summary>The block a reference text names (as read from the sheet's first cell), or null.</summary>
        private ReferenceExpression ParseBlock(string text, out Reference block)
        {
            block = Reference.Empty;
            if (string.IsNullOrWhiteSpace(text)) return null;
            var re = Worksheet.ParseFormula(text, 0, 0, null, false) as ReferenceExpression;
            if (re == null) return null;
            var r = re.Reference.GetAbsoluteReference(0, 0);
            if (r.IsError || r.Row < 0 || r.Column < 0) return null;
            block = new Reference(r.Row, r.Column, r.Row2, r.Column2);
            return re;
        }

        /// <summary>A group as it was: its settings, date range and sparklines.</summary>
        private sealed class GroupState
        {
            private readonly SparklineGroup group;
            private readonly SparkType type;
            private readonly SparklineSetting setting;
            private readonly string dateRange;
            private readonly List<Tuple<int, int, string>> items = new List<Tuple<int, int, string>>();

            internal GroupState(SparklineGroup group)
            {
                this.group = group;
                type = group.Type;
                setting = group.Setting.Clone();
                dateRange = group.DateRange?.Formula;
                foreach (var s in group) items.Add(Tuple.Create(s.Row, s.Column, s.DataRange.Formula));
            }

            internal void Restore(SparklineStorage storage)
            {
                group.RemoveAll();
                group.Type = type;
                group.Setting = setting.Clone();
                group.ModifyDateRange(dateRange);
                storage.AddSparklineGroup(group);
                foreach (var i in items) group.Add(i.Item1, i.Item2, i.Item3);
            }
        }
    }
}
