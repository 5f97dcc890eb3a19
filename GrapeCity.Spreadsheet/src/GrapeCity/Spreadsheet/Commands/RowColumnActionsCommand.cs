using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Grouping, hiding, pinning and sizing rows and columns: group or ungroup a block of rows (columns), show or hide
    /// the detail of a group, clear the outline, hide or unhide the selected rows (columns), pin rows (columns), change
    /// the default column width. Undo puts the sheet's layout back.
    /// </summary>
    public class RowColumnActionsCommand : LayoutCommand
    {
        /// <summary>The grouping actions of the outline commands.</summary>
        public enum GroupActions
        {
            Group = 0,
            Ungroup = 1,
            GroupRowColumn = 2,
            UngroupRowColumn = 3,
            ShowDetail = 4,
            HideDetail = 5,
            ClearOutline = 6,
            ClearAllGroups = 7,
            Expand = 8,
            Collapse = 9,
        }

        /// <summary>The other actions on rows and columns.</summary>
        public enum Actions
        {
            None = 0,
            HideRows = 1,
            HideColumns = 2,
            UnhideRows = 3,
            UnhideColumns = 4,
            ToggleRowPinning = 5,
            ToggleColumnPinning = 6,
            AutoFitRows = 7,
            AutoFitColumns = 8,
            ChangeDefaultColumnWidth = 9,
            ClearOutline = 10,
            Group = 11,
            ShowDetail = 12,
        }

        private readonly Actions action;
        private readonly bool columns;
        private readonly int start, end;
        private readonly int row, column, row2, column2;
        private readonly bool flag;
        private readonly int[] indexes;
        private readonly double width;

        /// <summary>Groups (<paramref name="group"/>) or ungroups rows (columns when <paramref name="columns"/>) <paramref name="start"/>..<paramref name="end"/>.</summary>
        public RowColumnActionsCommand(bool columns, Worksheet worksheet, int start, int end, bool group)
            : base(worksheet)
        {
            action = Actions.Group;
            this.columns = columns;
            this.start = Math.Min(start, end);
            this.end = Math.Max(start, end);
            flag = group;
        }

        /// <summary>
        /// Hides (<paramref name="hideDetail"/>) or shows the detail of the group the block (row, column)-(row2, column2)
        /// lies in: a block of whole columns (row -1) works on the column outline, else on the row outline.
        /// </summary>
        public RowColumnActionsCommand(Worksheet worksheet, int row, int column, int row2, int column2, bool hideDetail)
            : base(worksheet)
        {
            action = Actions.ShowDetail;
            this.row = row;
            this.column = column;
            this.row2 = row2;
            this.column2 = column2;
            flag = hideDetail;
        }

        private RowColumnActionsCommand(Worksheet worksheet, Actions action, int[] indexes = null, double width = 0)
            : base(worksheet)
        {
            this.action = action;
            this.indexes = indexes;
            this.width = width;
        }

        public Actions Action => action;

        /// <summary>Removes every group of the sheet's rows and columns (hidden detail shows again).</summary>
        public static RowColumnActionsCommand ClearOutline(Worksheet worksheet) => new RowColumnActionsCommand(worksheet, Actions.ClearOutline);

        /// <summary>Hides the rows of the sheet's selection.</summary>
        public static RowColumnActionsCommand HideRows(IWorksheet worksheet) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.HideRows);

        public static RowColumnActionsCommand HideColumns(IWorksheet worksheet) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.HideColumns);

        /// <summary>Shows the hidden rows within the sheet's selection.</summary>
        public static RowColumnActionsCommand UnhideRows(IWorksheet worksheet) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.UnhideRows);

        public static RowColumnActionsCommand UnhideColumns(IWorksheet worksheet) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.UnhideColumns);

        /// <summary>Pins the rows given (unpins them when all are pinned already).</summary>
        public static RowColumnActionsCommand TogglePinnedRows(IWorksheet worksheet, int[] rows) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.ToggleRowPinning, rows);

        public static RowColumnActionsCommand TogglePinnedColumns(IWorksheet worksheet, int[] columns) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.ToggleColumnPinning, columns);

        /// <summary>Sets the width columns without their own width have (in pixels).</summary>
        public static RowColumnActionsCommand ChangeDefaultColumnWidth(IWorksheet worksheet, double width) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.ChangeDefaultColumnWidth, null, width);

        /// <summary>Fits the heights of the rows given (the selection's when null) to their contents.</summary>
        public static RowColumnActionsCommand AutoFitRows(IWorksheet worksheet, int[] rows) => new RowColumnActionsCommand((Worksheet)worksheet, Actions.AutoFitRows, rows);

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var sheet = Worksheet;
            var layout = sheet.LayoutManager;
            switch (action)
            {
                case Actions.Group:
                    var outline = columns ? layout.ColumnOutline : layout.RowOutline;
                    if (flag) outline.Group(start, end);
                    else
                    {
                        // Ungrouping shows what the group hid.
                        for (int i = start; i <= end; i++)
                            if (columns) layout.SetColumnVisible(i, true); else layout.SetRowVisible(i, true);
                        outline.Ungroup(start, end);
                    }
                    break;
                case Actions.ShowDetail:
                    bool onColumns = row < 0;
                    var o = onColumns ? layout.ColumnOutline : layout.RowOutline;
                    int first = onColumns ? Math.Max(0, column) : Math.Max(0, row);
                    int last = onColumns ? (column2 < 0 ? sheet.ColumnCount - 1 : column2) : (row2 < 0 ? sheet.RowCount - 1 : row2);
                    if (!o.SetDetailVisible(first, last, !flag)) { result.Success = false; return; }
                    break;
                case Actions.ClearOutline:
                    foreach (bool c in new[] { false, true })
                    {
                        var ol = c ? layout.ColumnOutline : layout.RowOutline;
                        int n = c ? sheet.ColumnCount : sheet.RowCount;
                        foreach (var kv in ol.SaveLevels())
                            if (kv.Key < n) { if (c) layout.SetColumnVisible(kv.Key, true); else layout.SetRowVisible(kv.Key, true); }
                        ol.Clear();
                    }
                    break;
                case Actions.HideRows:
                case Actions.UnhideRows:
                    foreach (var r in Blocks())
                        for (int i = r.Row; i <= r.Row2; i++) layout.SetRowVisible(i, action == Actions.UnhideRows);
                    break;
                case Actions.HideColumns:
                case Actions.UnhideColumns:
                    foreach (var r in Blocks())
                        for (int i = r.Column; i <= r.Column2; i++) layout.SetColumnVisible(i, action == Actions.UnhideColumns);
                    break;
                case Actions.ToggleRowPinning:
                case Actions.ToggleColumnPinning:
                    bool rowsPinning = action == Actions.ToggleRowPinning;
                    var list = indexes ?? Selected(rowsPinning);
                    bool allPinned = list.Length > 0;
                    foreach (int i in list) if (!(rowsPinning ? layout.IsPinnedRow(i) : layout.IsPinnedColumn(i))) allPinned = false;
                    foreach (int i in list)
                        if (rowsPinning) layout.SetPinnedRow(i, !allPinned); else layout.SetPinnedColumn(i, !allPinned);
                    break;
                case Actions.ChangeDefaultColumnWidth:
                    if (width <= 0) { result.Success = false; return; }
                    layout.DefaultColumnWidth = (int)Math.Round(width);
                    break;
                case Actions.AutoFitRows:
                    foreach (int i in indexes ?? Selected(true))
                        sheet.Range(i, 0, 1, sheet.ColumnCount).AutoFit(false, true);
                    break;
            }
            Done(ref result);
        }

        private IEnumerable<Reference> Blocks()
        {
            var view = Worksheet.View;
            for (int i = 0; i < view.SelectionCount; i++) yield return view.GetSelection(i);
        }

        private int[] Selected(bool rows)
        {
            var set = new SortedSet<int>();
            foreach (var r in Blocks())
                for (int i = rows ? r.Row : r.Column; i <= (rows ? r.Row2 : r.Column2); i++) set.Add(i);
            var a = new int[set.Count];
            set.CopyTo(a);
            return a;
        }
    }
}
