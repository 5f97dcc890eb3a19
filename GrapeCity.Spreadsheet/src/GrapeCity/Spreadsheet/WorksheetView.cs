using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>How a sheet shows: its selection and active cell, zoom, gridlines, headings, formulas, frozen and split panes.</summary>
    public partial class WorksheetView : IWorksheetView
    {
        private readonly List<Reference> selections = new List<Reference> { new Reference(0, 0) };
        private int activeSelection;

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

        /// <summary>
        /// Adds the block (row, column)-(row2, column2) to the selection (-1 for the row or column: whole columns or rows);
        /// <paramref name="clearOldSelections"/> drops the others first. The block added last is the active one;
        /// <paramref name="end"/> marks the last block of a batch (the selection change is told then).
        /// </summary>
        public void AddSelection(int row, int column, int row2, int column2, bool end, bool clearOldSelections)
        {
            if (clearOldSelections) selections.Clear();
            selections.Add(Block(row, column, row2, column2));
            activeSelection = selections.Count - 1;
            if (end) Notify();
        }

        /// <summary>A block with -1 rows or columns made whole columns or rows.</summary>
        private Reference Block(int row, int column, int row2, int column2)
        {
            if (row < 0) { row = 0; row2 = Worksheet.RowCount - 1; }
            if (column < 0) { column = 0; column2 = Worksheet.ColumnCount - 1; }
            return new Reference(row, column, Math.Max(row, row2), Math.Max(column, column2));
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= selections.Count) return;
            selections.RemoveAt(index);
            if (selections.Count == 0) selections.Add(new Reference(ActiveRow, ActiveColumn));
            if (activeSelection >= selections.Count) activeSelection = selections.Count - 1;
            Notify();
        }

        /// <summary>Leaves only the active cell selected.</summary>
        public void ClearSelections() => ClearSelections(false);

        /// <summary>Leaves only the active cell selected; <paramref name="clearActiveCell"/> puts the active cell back at A1 too.</summary>
        public void ClearSelections(bool clearActiveCell)
        {
            if (clearActiveCell) { ActiveRow = 0; ActiveColumn = 0; }
            selections.Clear();
            selections.Add(new Reference(ActiveRow, ActiveColumn));
            activeSelection = 0;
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
                activeSelection = 0;
            }
            Worksheet.WorkbookSet?.UIManager?.NotifyActiveCellChanged(Worksheet, ActiveRow, ActiveColumn);
        }

        public void CopySelectionTo(WorksheetView other)
        {
            other.selections.Clear();
            other.selections.AddRange(selections);
            other.activeSelection = activeSelection;
            other.ActiveRow = ActiveRow;
            other.ActiveColumn = ActiveColumn;
        }

        private void Notify() => Worksheet.WorkbookSet?.NotifyState(new UI.WorksheetStateEventArgs { Selection = true });
    }
}
