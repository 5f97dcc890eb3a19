using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>How a sheet shows: its selection and active cell, zoom, gridlines, headings, formulas, frozen and split panes.</summary>
    public class WorksheetView : IWorksheetView
    {
        private readonly List<Reference> selections = new List<Reference> { new Reference(0, 0) };

        public WorksheetView(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

        public int ActiveRow { get; private set; }

        public int ActiveColumn { get; private set; }

        public double Zoom { get; set; } = 1;

        public bool DisplayGridlines { get; set; } = true;

        public bool DisplayHeadings { get; set; } = true;

        public bool DisplayFormulas { get; set; }

        public bool DisplayZeros { get; set; } = true;

        public bool TabSelected { get; set; }

        public bool RightToLeft { get; set; }

        public Color GridlineColor { get; set; }

        public bool FreezePanes
        {
            get => Worksheet.LayoutManager.FrozenRowCount > 0 || Worksheet.LayoutManager.FrozenColumnCount > 0;
            set
            {
                if (value)
                {
                    Worksheet.LayoutManager.FrozenRowCount = SplitRow;
                    Worksheet.LayoutManager.FrozenColumnCount = SplitColumn;
                }
                else
                    Worksheet.LayoutManager.FrozenRowCount = Worksheet.LayoutManager.FrozenColumnCount = 0;
            }
        }

        /// <summary>The row the window is split (or frozen) above.</summary>
        public int SplitRow { get; set; }

        public int SplitColumn { get; set; }

        /// <summary>The first row and column in view.</summary>
        public int ScrollRow { get; set; }

        public int ScrollColumn { get; set; }

        public int SelectionCount => selections.Count;

        public Reference GetSelection(int index) => selections[index];

        /// <summary>Adds a selected block; <paramref name="replace"/> drops the others first, <paramref name="activate"/> makes its first cell active.</summary>
        public void AddSelection(int row, int column, int rowCount, int columnCount, bool replace, bool activate)
        {
            if (replace) selections.Clear();
            var r = new Reference(row, column, row + Math.Max(1, rowCount) - 1, column + Math.Max(1, columnCount) - 1);
            selections.Add(r);
            if (activate) { ActiveRow = row; ActiveColumn = column; }
            Notify();
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= selections.Count) return;
            selections.RemoveAt(index);
            if (selections.Count == 0) selections.Add(new Reference(ActiveRow, ActiveColumn));
            Notify();
        }

        /// <summary>Leaves only the active cell selected.</summary>
        public void ClearSelections()
        {
            selections.Clear();
            selections.Add(new Reference(ActiveRow, ActiveColumn));
            Notify();
        }

        /// <summary>Makes a cell active (selecting it alone unless it lies in the selection).</summary>
        public void SetActiveCell(int row, int column)
        {
            ActiveRow = Math.Max(0, row);
            ActiveColumn = Math.Max(0, column);
            bool inside = false;
            foreach (var s in selections) if (s.Contains(ActiveRow, ActiveColumn)) { inside = true; break; }
            if (!inside)
            {
                selections.Clear();
                selections.Add(new Reference(ActiveRow, ActiveColumn));
            }
            Worksheet.WorkbookSet?.UIManager?.NotifyActiveCellChanged(Worksheet, ActiveRow, ActiveColumn);
        }

        public void CopySelectionTo(WorksheetView other)
        {
            other.selections.Clear();
            other.selections.AddRange(selections);
            other.ActiveRow = ActiveRow;
            other.ActiveColumn = ActiveColumn;
        }

        private void Notify() => Worksheet.WorkbookSet?.NotifyState(new UI.WorksheetStateEventArgs { Selection = true });
    }
}
