using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    /// <summary>
    /// The changes a pivot table's field list, menus and dialogs make, as commands that can be undone: placing, moving and
    /// removing fields, sorting, filtering by items, label or value, page filters, field settings, grand totals, refreshing,
    /// creating and deleting tables. Undo puts the table's layout (and its cells) back.
    /// </summary>
    public partial class PivotTableCommand : Command
    {
        private readonly PivotTable table;
        private readonly Action<PivotTable> change;
        private object saved;
        private CellsSnapshot cells;

        protected PivotTableCommand(IPivotTable pivotTable, Action<PivotTable> change)
            : base((pivotTable as PivotTable)?.Worksheet)
        {
            table = pivotTable as PivotTable;
            this.change = change;
        }

        /// <summary>The pivot table changed.</summary>
        public IPivotTable PivotTable => table;

        public override bool StopClipboardCopying => false;

        public override void SaveUndoState()
        {
            if (table == null) return;
            saved = table.SaveState();
            cells = new CellsSnapshot(table.Worksheet, new[] { Area() });
        }

        private Reference Area()
        {
            var r = table.TableRange2;
            // The table may grow: the rows and columns below and right of it are kept too.
            return new Reference(r.Row, r.Column, Math.Min(table.Worksheet.RowCount - 1, r.Row + r.RowCount + 200), Math.Min(table.Worksheet.ColumnCount - 1, r.Column + r.ColumnCount + 50));
        }

        protected override CommandResult BeforeExecute(bool preCheck) => table == null ? CommandResult.Failed : CommandResult.Succeed;

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            change(table);
            result.Worksheet = table.Worksheet;
            var r = table.TableRange2;
            table.Worksheet.WorkbookSet?.UIManager?.NotifyDataChanged(table.Worksheet, r.Row, r.Column, r.Row + r.RowCount - 1, r.Column + r.ColumnCount - 1, UI.ActionCategory.Value);
            table.Worksheet.WorkbookSet?.NotifyState(new UI.PivotTableStateEventArgs { PivotField = true });
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (saved == null) return CommandResult.Failed;
            cells.Restore();
            table.RestoreState(saved);
            if (notify) table.Worksheet.WorkbookSet?.UIManager?.NotifyInvalidate(table.Worksheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = table.Worksheet;
            return result;
        }

        private static PivotField Field(PivotTable t, int index) => t.FieldAt(index) ?? throw new ArgumentOutOfRangeException(nameof(index));

        #region fields

        /// <summary>Puts source field <paramref name="fieldIndex"/> on <paramref name="orientation"/> at 0-based <paramref name="index"/>.</summary>
        public static PivotTableCommand AddField(IPivotTable pivotTable, int fieldIndex, PivotFieldOrientation orientation, int index)
            => new PivotTableCommand(pivotTable, t => t.Place(Field(t, fieldIndex), orientation, index + 1));

        /// <summary>Moves the field at 1-based <paramref name="position"/> of <paramref name="orientation"/> to 0-based <paramref name="index"/> there.</summary>
        public static PivotTableCommand ChangeField(IPivotTable pivotTable, int position, PivotFieldOrientation orientation, int index)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = t.FieldAt(orientation, position);
                if (f == null) return;
                if (orientation == PivotFieldOrientation.Data)
                {
                    var list = t.DataFieldList;
                    list.Remove(f);
                    list.Insert(Math.Max(0, Math.Min(index, list.Count)), f);
                    t.Refresh();
                }
                else if (f.Index != PivotField.DataPivotFieldIndex) f.Position = index + 1;
            });

        /// <summary>Moves the field at 1-based <paramref name="position"/> of <paramref name="from"/> to 0-based <paramref name="index"/> of <paramref name="to"/>.</summary>
        public static PivotTableCommand MoveField(IPivotTable pivotTable, int position, PivotFieldOrientation from, PivotFieldOrientation to, int index)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = t.FieldAt(from, position);
                if (f == null) return;
                if (from == PivotFieldOrientation.Data && to != PivotFieldOrientation.Data)
                {
                    t.DataFieldList.Remove(f);
                    t.Place(t.FieldAt(f.SourceIndex), to, index + 1);
                }
                else t.Place(f, to, index + 1);
            });

        /// <summary>Takes the field at 1-based <paramref name="position"/> of <paramref name="orientation"/> off the table.</summary>
        public static PivotTableCommand DeleteField(IPivotTable pivotTable, PivotFieldOrientation orientation, int position)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = t.FieldAt(orientation, position);
                if (f == null) return;
                if (f.Index == PivotField.DataPivotFieldIndex && f == t.DataPivotField)
                {
                    // Removing the Values field removes every data field.
                    t.DataFieldList.Clear();
                    t.Refresh();
                }
                else t.Remove(f);
            });

        /// <summary>
        /// Changes a field's settings (null keeps a setting): the items hidden (<paramref name="hide"/>: item names separated by
        /// tabs), subtotals, layout, and the number format of its values.
        /// </summary>
        public static PivotTableCommand CreateFieldSettings(IPivotTable pivotTable, int fieldIndex, string hide, ConsolidationFunction? subtotals, bool? includeNewItems,
                                                            LayoutFormType? layoutForm, bool? layoutCompactRow, SubtotalLocationType? layoutSubtotalLocation,
                                                            bool? repeatLabels, bool? insertBlankLine, bool? showAllItems, string numberFormat)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Field(t, fieldIndex);
                if (hide != null) f.SetHiddenValues(f.Values().Where(v => hide.Split('\t').Contains(v == null ? "(blank)" : Convert.ToString(v, CultureInfo.CurrentCulture))));
                if (subtotals.HasValue) f.SetSubtotalsQuiet(subtotals.Value);
                if (includeNewItems.HasValue) f.IncludeNewItemsInFilter = includeNewItems.Value;
                if (layoutForm.HasValue) f.LayoutForm = layoutForm.Value;
                if (layoutCompactRow.HasValue) f.LayoutCompactRow = layoutCompactRow.Value;
                if (layoutSubtotalLocation.HasValue) f.LayoutSubtotalLocation = layoutSubtotalLocation.Value;
                if (repeatLabels.HasValue) f.RepeatLabels = repeatLabels.Value;
                if (insertBlankLine.HasValue) f.LayoutBlankLine = insertBlankLine.Value;
                if (showAllItems.HasValue) f.ShowAllItems = showAllItems.Value;
                if (numberFormat != null) f.SetNumberFormatQuiet(numberFormat);
                t.Refresh();
            });

        /// <summary>Changes a data field: its name (null keeps it), function, "show values as" calculation and its base, number format.</summary>
        public static PivotTableCommand CreateFieldSettings(IPivotTable pivotTable, IPivotField field, string name, ConsolidationFunction function, PivotFieldCalculation calculation,
                                                            NumberFormat numberFormat, int? baseFieldIndex, int? baseItemIndex)
            => new PivotTableCommand(pivotTable, t =>
            {
                if (!(field is PivotField f)) return;
                if (!string.IsNullOrEmpty(name)) f.SetNameQuiet(name);
                f.SetFunctionQuiet(function);
                f.SetCalculationQuiet(calculation);
                if (numberFormat != null && !numberFormat.IsEmpty()) f.SetNumberFormatQuiet(numberFormat.FormatCode);
                if (baseFieldIndex.HasValue)
                {
                    var bf = t.FieldAt(baseFieldIndex.Value);
                    IPivotItem item = null;
                    if (bf != null && baseItemIndex.HasValue && baseItemIndex.Value >= 0)
                    {
                        var values = bf.Values();
                        if (baseItemIndex.Value < values.Count) item = new PivotItem(bf, values[baseItemIndex.Value]);
                    }
                    f.SetBase(bf, item);
                }
                t.Refresh();
            });

        /// <summary>Changes a field's name, function, subtotals or number format (null keeps each).</summary>
        public static PivotTableCommand UpdatePivotField(IPivotTable pivotTable, IPivotField field, string name, ConsolidationFunction? function, ConsolidationFunction? subtotals,
                                                         PivotFieldCalculation? calculation, string numberFormat, bool? showAllItems)
            => new PivotTableCommand(pivotTable, t =>
            {
                if (!(field is PivotField f)) return;
                if (!string.IsNullOrEmpty(name)) f.SetNameQuiet(name);
                if (function.HasValue) f.SetFunctionQuiet(function.Value);
                if (subtotals.HasValue) f.SetSubtotalsQuiet(subtotals.Value);
                if (calculation.HasValue) f.SetCalculationQuiet(calculation.Value);
                if (numberFormat != null) f.SetNumberFormatQuiet(numberFormat);
                if (showAllItems.HasValue) f.ShowAllItems = showAllItems.Value;
                t.Refresh();
            });

        /// <summary>
        /// Lays the table out anew as a field list gives it: the data fields with their settings and number formats, and
        /// the row, column and page fields in order (the others off the table).
        /// </summary>
        public static PivotTableCommand UpdateFields(IPivotTable pivotTable, Tuple<int, PivotFieldOrientation>[] fields, Tuple<PivotDataField, string>[] dataFields)
            => new PivotTableCommand(pivotTable, t =>
            {
                t.DataFieldList.Clear();
                foreach (var d in dataFields ?? new Tuple<PivotDataField, string>[0])
                {
                    var source = t.FieldAt(d.Item1.FieldIndex);
                    if (source == null) continue;
                    t.Place(source, PivotFieldOrientation.Data, t.DataFieldList.Count + 1);
                    var data = t.DataFieldList[t.DataFieldList.Count - 1];
                    data.SetFunctionQuiet(d.Item1.Function);
                    if (!string.IsNullOrEmpty(d.Item1.Name)) data.SetNameQuiet(d.Item1.Name);
                    data.SetCalculationQuiet(d.Item1.Calculation);
                    var baseField = d.Item1.BaseField >= 0 ? t.FieldAt(d.Item1.BaseField) : null;
                    if (baseField != null)
                    {
                        var values = baseField.Values();
                        IPivotItem item = d.Item1.BaseItem >= 0 && d.Item1.BaseItem < values.Count ? new PivotItem(baseField, values[d.Item1.BaseItem]) : null;
                        data.SetBase(baseField, item);
                    }
                    if (!string.IsNullOrEmpty(d.Item2)) data.SetNumberFormatQuiet(d.Item2);
                }
                var placed = new HashSet<int>();
                var next = new Dictionary<PivotFieldOrientation, int>();
                foreach (var f in fields ?? new Tuple<int, PivotFieldOrientation>[0])
                {
                    next.TryGetValue(f.Item2, out int n);
                    next[f.Item2] = ++n;
                    var field = f.Item1 == PivotField.DataPivotFieldIndex ? t.DataPivotField as PivotField : t.FieldAt(f.Item1);
                    if (field == null) continue;
                    t.Place(field, f.Item2, n);
                    placed.Add(f.Item1);
                }
                for (int i = 0; t.FieldAt(i) != null; i++)
                {
                    var field = t.FieldAt(i);
                    if (!placed.Contains(i) && field.Orientation != PivotFieldOrientation.Hidden && field.Orientation != PivotFieldOrientation.Data)
                        field.SetOrientationQuiet(PivotFieldOrientation.Hidden, 0);
                }
                t.Refresh();
            });

        /// <summary>Changes the function or the calculation (null keeps each) of a data field.</summary>
        public static PivotTableCommand UpdateDataFieldSettings(IPivotTable pivotTable, IPivotField dataField, ConsolidationFunction? function, PivotFieldCalculation? calculation)
            => UpdatePivotField(pivotTable, dataField, null, function, null, calculation, null, null);

        /// <summary>
        /// Moves a field in its area: to the beginning (<paramref name="toBeginning"/> true) or the end (false), or one place
        /// up (<paramref name="up"/> true) or down (false). The item and the other arguments are not used: the menus move fields.
        /// </summary>
        public static PivotTableCommand MovePivotField(IPivotTable pivotTable, IPivotField field, IPivotItem item, object target, bool? toBeginning, bool? up, object orientation, object position)
            => new PivotTableCommand(pivotTable, t =>
            {
                if (!(field is PivotField f)) return;
                int count = f.Orientation == PivotFieldOrientation.Data ? t.DataFieldList.Count : t.FieldCount(f.Orientation);
                int from = f.Position;
                int to = toBeginning.HasValue ? (toBeginning.Value ? 1 : count) : up.HasValue ? (up.Value ? from - 1 : from + 1) : from;
                to = Math.Max(1, Math.Min(count, to));
                if (to == from) return;
                if (f.Orientation == PivotFieldOrientation.Data)
                {
                    t.DataFieldList.Remove(f);
                    t.DataFieldList.Insert(to - 1, f);
                    t.Refresh();
                }
                else f.Position = to;
            });

        #endregion

        #region sorting and filtering

        public static PivotTableCommand SortField(IPivotTable pivotTable, int fieldIndex, FieldSortType order)
            => SortField(pivotTable, fieldIndex, order, -1, SortType.Label);

        /// <summary>Orders a field's items by their captions, or by the totals of data field <paramref name="dataFieldPosition"/> (1-based; -1 captions).</summary>
        public static PivotTableCommand SortField(IPivotTable pivotTable, int fieldIndex, FieldSortType order, int dataFieldPosition, SortType sortType)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Field(t, fieldIndex);
                var data = dataFieldPosition >= 1 && sortType == SortType.Value ? t.FieldAt(PivotFieldOrientation.Data, dataFieldPosition) : null;
                f.AutoSort(order, data?.Name);
            });

        /// <summary>Hides the items of a field whose indexes are set in <paramref name="hiddenItems"/> (the others show).</summary>
        public static PivotTableCommand Filter(IPivotTable pivotTable, int fieldIndex, IndexBitmap hiddenItems)
            => new PivotTableCommand(pivotTable, t => Field(t, fieldIndex).SetHiddenItems(hiddenItems));

        public static PivotTableCommand Filter(IPivotTable pivotTable, int fieldIndex, PivotFilterType filterType, object value1, object value2)
            => Filter(pivotTable, fieldIndex, filterType, value1, value2, -1, false);

        public static PivotTableCommand Filter(IPivotTable pivotTable, int fieldIndex, PivotFilterType filterType, object value1, object value2, int dataFieldPosition)
            => Filter(pivotTable, fieldIndex, filterType, value1, value2, dataFieldPosition, false);

        /// <summary>
        /// Puts a label filter (the items' captions), a value filter (the totals of data field <paramref name="dataFieldPosition"/>,
        /// 1-based; top/bottom counts, percents and sums too) or a date filter on a field, in place of the one of its kind; the
        /// field keeps it and the table applies it each time it is laid out.
        /// </summary>
        public static PivotTableCommand Filter(IPivotTable pivotTable, int fieldIndex, PivotFilterType filterType, object value1, object value2, int dataFieldPosition, bool wholeDays)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Field(t, fieldIndex);
                var data = filterType > PivotFilterType.ManualDoesNotBetween ? null
                    : dataFieldPosition >= 1 ? t.FieldAt(PivotFieldOrientation.Data, dataFieldPosition) : t.DataFieldList.FirstOrDefault();
                f.SetFilter(new PivotFilter(f, filterType, data, value1, value2, wholeDays));
            });

        /// <summary>Shows a page field's item at <paramref name="itemIndex"/> only (-1 or past the items: all).</summary>
        public static PivotTableCommand PageFilter(IPivotTable pivotTable, int fieldIndex, int itemIndex)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Field(t, fieldIndex);
                var values = f.Values();
                f.CurrentPage = itemIndex >= 0 && itemIndex < values.Count ? values[itemIndex] : null;
            });

        public static PivotTableCommand ClearFilters(IPivotTable pivotTable, int fieldIndex) => ClearFilters(pivotTable, fieldIndex, null);

        /// <summary>
        /// Drops <paramref name="filter"/> from a field; with null, every filter of the field, its hidden items and its page
        /// filter go, so every item shows again.
        /// </summary>
        public static PivotTableCommand ClearFilters(IPivotTable pivotTable, int fieldIndex, IPivotFilter filter)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Field(t, fieldIndex);
                f.ClearFilter(filter);
                if (filter == null)
                {
                    f.SetCurrentPageQuiet(null);
                    f.ClearHiddenItems();
                }
                t.Refresh();
            });

        /// <summary>Keeps only the items of the cells selected in the table (of one field).</summary>
        public static PivotTableCommand KeepOnlySelectedItems(IPivotTable pivotTable, int fieldIndex, IRange selection)
            => new PivotTableCommand(pivotTable, t =>
            {
                var f = Field(t, fieldIndex);
                var keep = SelectedItems(t, f, selection);
                f.SetHiddenValues(f.Values().Where(v => !keep.Contains(v)));
            });

        /// <summary>Hides the items of the cells selected in a pivot table.</summary>
        public static PivotTableCommand HideSelectedItems(IRange selection)
        {
            var t = selection?.PivotTable as PivotTable;
            var field = selection?.PivotField as PivotField;
            return new PivotTableCommand(t, table =>
            {
                if (field == null) return;
                var hide = SelectedItems(table, field, selection);
                field.SetHiddenValues(field.Values().Where(v => hide.Contains(v) || !field.IsItemVisible(v)));
            });
        }

        private static HashSet<object> SelectedItems(PivotTable t, PivotField f, IRange selection)
        {
            var set = new HashSet<object>(KeyComparer.Instance);
            if (selection == null) return set;
            for (int r = selection.Row; r < selection.Row + selection.RowCount; r++)
                for (int c = selection.Column; c < selection.Column + selection.ColumnCount; c++)
                    if (t.GetPivotCell(r, c) is PivotTable.PivotCell cell && cell.PivotItem is PivotItem item && item.Field == f)
                        set.Add(item.Value);
            return set;
        }

        #endregion

        #region tables

        /// <summary>Computes the table again from its cache.</summary>
        public static PivotTableCommand RefreshPivotTable(IPivotTable pivotTable)
            => new PivotTableCommand(pivotTable, t => t.Cache.Refresh());

        /// <summary>Empties the table's cells and removes it (undo brings it back).</summary>
        public static Command DeletePivotTable(IPivotTable pivotTable) => new DeletePivotTableCommand(pivotTable as PivotTable);

        /// <summary>Reads the sources of the caches at <paramref name="indexes"/> again (their tables computed again).</summary>
        public static Command RefreshCaches(Workbook workbook, IList<int> indexes) => new RefreshCachesCommand(workbook, indexes);

        /// <summary>
        /// A new pivot table over <paramref name="source"/> (a table's name or a reference such as "Sheet1!$A$1:$C$9") at
        /// <paramref name="destination"/> (a cell such as "Sheet2!$A$3"; a new sheet when null or empty).
        /// </summary>
        public static Command CreatePivotTable(IWorkbook workbook, string source, string destination) => new CreatePivotTableCommand((Workbook)workbook, source, destination);

        /// <summary>The grand totals and layout options of a table, to set then execute.</summary>
        public static PivotTableOptionsCommand Options(IPivotTable pivotTable) => new PivotTableOptionsCommand(pivotTable);

        /// <summary>Gives the table the workbook's table style of that name.</summary>
        public static PivotTableCommand ApplyPivotStyle(IPivotTable pivotTable, string styleName)
            => new PivotTableCommand(pivotTable, t => t.TableStyle = string.IsNullOrEmpty(styleName) ? null : t.Worksheet.Workbook.TableStyles[styleName]);

        #endregion

        private sealed class DeletePivotTableCommand : Command
        {
            private readonly PivotTable table;
            private CellsSnapshot snapshot;

            public DeletePivotTableCommand(PivotTable table) : base(table?.Worksheet) { this.table = table; }

            public override void SaveUndoState()
            {
                var r = table.TableRange2;
                snapshot = new CellsSnapshot(table.Worksheet, new[] { new Reference(r.Row, r.Column, r.Row + r.RowCount - 1, r.Column + r.ColumnCount - 1) });
            }

            protected override CommandResult BeforeExecute(bool preCheck) => table == null ? CommandResult.Failed : CommandResult.Succeed;

            protected override void ExecuteCore(ref CommandResult result, bool preCheck)
            {
                table.Delete();
                result.Worksheet = table.Worksheet;
            }

            public override CommandResult Undo(bool notify = true)
            {
                if (snapshot == null) return CommandResult.Failed;
                snapshot.Restore();
                table.Attach();
                return CommandResult.Succeed;
            }
        }

        private sealed class RefreshCachesCommand : Command
        {
            private readonly Workbook workbook;
            private readonly IList<int> indexes;

            public RefreshCachesCommand(Workbook workbook, IList<int> indexes) : base(workbook?.ActiveSheet)
            {
                this.workbook = workbook;
                this.indexes = indexes ?? new int[0];
                UndoSupport = UndoSupport.None;
            }

            protected override void ExecuteCore(ref CommandResult result, bool preCheck)
            {
                foreach (int i in indexes)
                    if (i >= 0 && i < workbook.PivotCaches.Count) workbook.PivotCaches[i].Refresh();
            }
        }

        private sealed class CreatePivotTableCommand : Command
        {
            private readonly Workbook workbook;
            private readonly string source, destination;
            private PivotTable created;
            private Worksheet addedSheet;
            private CellsSnapshot snapshot;

            public CreatePivotTableCommand(Workbook workbook, string source, string destination) : base(workbook?.ActiveSheet)
            {
                this.workbook = workbook;
                this.source = source;
                this.destination = destination;
            }

            private IRange Resolve(string text)
            {
                if (string.IsNullOrEmpty(text)) return null;
                text = text.TrimStart('=');
                Worksheet sheet = workbook.ActiveSheet;
                int bang = text.LastIndexOf('!');
                if (bang > 0)
                {
                    sheet = workbook.FindSheet(text.Substring(0, bang).Trim('\''));
                    text = text.Substring(bang + 1);
                }
                var r = new RangeReference();
                if (sheet == null || !FormulaEngine.TryParseA1Reference(text.Replace("$", string.Empty), 0, 0, ref r)) return null;
                return sheet.Range(Math.Max(0, r.Row), Math.Max(0, r.Column), r.Row < 0 ? sheet.RowCount : r.Row2 - r.Row + 1, r.Column < 0 ? sheet.ColumnCount : r.Column2 - r.Column + 1);
            }

            protected override CommandResult BeforeExecute(bool preCheck)
            {
                bool ok = workbook != null && (workbook.GetTable(source) != null || Resolve(source) != null);
                return ok ? CommandResult.Succeed : CommandResult.Failed;
            }

            public override void SaveUndoState()
            {
                var at = Resolve(destination);
                if (at?.Worksheet is Worksheet ws)
                    snapshot = new CellsSnapshot(ws, new[] { new Reference(at.Row, at.Column, Math.Min(ws.RowCount - 1, at.Row + 500), Math.Min(ws.ColumnCount - 1, at.Column + 50)) });
            }

            protected override void ExecuteCore(ref CommandResult result, bool preCheck)
            {
                var table = workbook.GetTable(source);
                var cache = table != null ? workbook.PivotCaches.Create(table) : workbook.PivotCaches.Create(Resolve(source));
                var at = Resolve(destination);
                if (at == null)
                {
                    addedSheet = workbook.Worksheets.Insert(workbook.Worksheets.IndexOf(workbook.ActiveSheet), (string)null);
                    at = addedSheet.Range(2, 0, 1, 1);
                }
                created = (PivotTable)cache.CreatePivotTable(at);
                result.Worksheet = (Worksheet)at.Worksheet;
                result.ActiveCell = new CellReference(at.Row, at.Column);
            }

            public override CommandResult Undo(bool notify = true)
            {
                if (created == null) return CommandResult.Failed;
                created.Delete();
                snapshot?.Restore();
                if (addedSheet != null) workbook.Worksheets.Remove(addedSheet);
                return CommandResult.Succeed;
            }
        }
    }

    /// <summary>The options of a pivot table (grand totals, data on rows), changed as one command.</summary>
    public class PivotTableOptionsCommand : PivotTableCommand
    {
        internal PivotTableOptionsCommand(IPivotTable pivotTable)
            : base(pivotTable, null)
        {
            ColGrand = pivotTable?.ColumnGrand ?? true;
            RowGrand = pivotTable?.RowGrand ?? true;
            DataOnRows = pivotTable?.DataOnRows ?? false;
            Name = pivotTable?.Name;
        }

        /// <summary>The grand total row below the rows.</summary>
        public bool ColGrand { get; set; }

        /// <summary>The grand total column right of the columns.</summary>
        public bool RowGrand { get; set; }

        public bool DataOnRows { get; set; }

        public string Name { get; set; }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var t = (PivotTable)PivotTable;
            if (!string.IsNullOrEmpty(Name)) t.Name = Name;
            t.DataOnRows = DataOnRows;
            t.ColumnGrand = ColGrand;
            t.RowGrand = RowGrand;
            result.Worksheet = Worksheet;
        }
    }
}
