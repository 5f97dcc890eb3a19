using System;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The selection work of a sheet view the grid drives: the active block, moving the active cell, zoom and split state.</summary>
    public partial class WorksheetView
    {
        /// <summary>The active cell.</summary>
        public void GetActiveCell(out int row, out int column)
        {
            row = ActiveRow;
            column = ActiveColumn;
        }

        /// <summary>
        /// Makes (row, column) the active cell; <paramref name="clearSelections"/> selects it alone, else the selection
        /// stays when it holds the cell. <paramref name="show"/> asks the UI to bring it into view.
        /// </summary>
        public void SetActiveCell(int row, int column, bool show, bool clearSelections)
        {
            if (clearSelections)
            {
                selections.Clear();
                selections.Add(new Reference(Math.Max(0, row), Math.Max(0, column)));
                activeSelection = 0;
            }
            SetActiveCell(row, column);
            if (show) Worksheet.WorkbookSet?.NotifyState(new WorksheetStateEventArgs { Selection = true });
        }

        /// <summary>Puts the active cell back at the first cell of the active block.</summary>
        public void ClearActiveCell()
        {
            var block = ActiveSelection;
            ActiveRow = block.Row;
            ActiveColumn = block.Column;
        }

        /// <summary>The index of the block holding the active cell (the block added last).</summary>
        public int ActiveCellIndex => Math.Min(activeSelection, selections.Count - 1);

        /// <summary>The block holding the active cell.</summary>
        public Reference ActiveSelection => selections[ActiveCellIndex];

        /// <summary>The selected blocks; <paramref name="activeLast"/> puts the active block last.</summary>
        public Reference[] GetSelections(bool activeLast)
        {
            var list = selections.ToArray();
            if (activeLast && list.Length > 1)
            {
                int a = ActiveCellIndex;
                var active = list[a];
                Array.Copy(list, a + 1, list, a, list.Length - a - 1);
                list[list.Length - 1] = active;
            }
            return list;
        }

        /// <summary>Replaces the index-th block by (row, column)-(row2, column2); <paramref name="makeActive"/> makes it the active one.</summary>
        public void ModifySelection(int row, int column, int row2, int column2, int index, bool makeActive, bool notify)
        {
            if (index < 0 || index >= selections.Count) return;
            selections[index] = Block(row, column, row2, column2);
            if (makeActive) activeSelection = index;
            if (notify) Notify();
        }

        /// <summary>
        /// Takes (row, column)-(row2, column2) out of the selection, block <paramref name="index"/> only or every block
        /// (-1): a block is cut into the pieces around it. False when nothing selected was met.
        /// </summary>
        public bool Deselect(int row, int column, int row2, int column2, int index, bool notify)
        {
            var cut = Block(row, column, row2, column2);
            bool any = false;
            var result = new System.Collections.Generic.List<Reference>();
            for (int i = 0; i < selections.Count; i++)
            {
                var s = selections[i];
                if ((index >= 0 && i != index) || !s.Intersects(cut)) { result.Add(s); continue; }
                any = true;
                if (s.Row < cut.Row) result.Add(new Reference(s.Row, s.Column, cut.Row - 1, s.Column2));
                if (s.Row2 > cut.Row2) result.Add(new Reference(cut.Row2 + 1, s.Column, s.Row2, s.Column2));
                int top = Math.Max(s.Row, cut.Row), bottom = Math.Min(s.Row2, cut.Row2);
                if (s.Column < cut.Column) result.Add(new Reference(top, s.Column, bottom, cut.Column - 1));
                if (s.Column2 > cut.Column2) result.Add(new Reference(top, cut.Column2 + 1, bottom, s.Column2));
            }
            if (!any) return false;
            if (result.Count == 0) result.Add(new Reference(ActiveRow, ActiveColumn));
            selections.Clear();
            selections.AddRange(result);
            activeSelection = selections.Count - 1;
            bool inside = false;
            foreach (var s in selections) if (s.Contains(ActiveRow, ActiveColumn)) { inside = true; break; }
            if (!inside) { ActiveRow = selections[activeSelection].Row; ActiveColumn = selections[activeSelection].Column; }
            if (notify) Notify();
            return true;
        }

        /// <summary>
        /// Takes (row, column)-(row2, column2) out of every block of the selection (-1: whole rows or columns), keeping
        /// (activeRow, activeColumn) active when it stays selected. False when nothing selected was met.
        /// </summary>
        public bool Deselect(int activeRow, int activeColumn, int row, int column, int row2, int column2, bool notify)
        {
            if (!Deselect(row, column, row2, column2, -1, false)) return false;
            foreach (var s in selections)
                if (s.Contains(activeRow, activeColumn)) { ActiveRow = activeRow; ActiveColumn = activeColumn; break; }
            if (notify) Notify();
            return true;
        }

        /// <summary>Tells the UI the grid selected (row, column)-(row2, column2) (-1: whole rows or columns), as the selection's newest block.</summary>
        public void NotifyUISelection(int row, int column, int row2, int column2)
        {
            var block = Block(row, column, row2, column2);
            if (selections.Count == 0 || selections[selections.Count - 1] != block)
            {
                selections.Add(block);
                activeSelection = selections.Count - 1;
            }
            Notify();
        }

        /// <summary>
        /// Moves the active cell one cell in <paramref name="direction"/> (Forward/Backward move within the selection
        /// when it spans more than a cell, wrapping at its edges, as Enter and Tab do); gives the command that did it,
        /// for undo. <paramref name="withinSelection"/> keeps the move inside the active block,
        /// <paramref name="skipHidden"/> passes over hidden rows and columns, <paramref name="notify"/> tells the UI.
        /// </summary>
        public void MoveOneCell(Direction direction, out Command command, bool withinSelection, bool skipHidden, bool notify)
        {
            var move = new MoveActiveCellCommand(Worksheet, direction, withinSelection, skipHidden) { IsUIAction = notify };
            move.Execute();
            command = move;
        }

        /// <summary>The zoom in percent (100 = actual size).</summary>
        public int ZoomScale
        {
            get => (int)Math.Round(Zoom * 100);
            set => Zoom = Math.Max(10, Math.Min(400, value)) / 100.0;
        }

        /// <summary>True when a chart sheet's chart fits the window (its zoom then follows the window).</summary>
        public bool ZoomToFit { get; set; }

        /// <summary>The kind of view: normal, page break preview or page layout.</summary>
        public SheetViewType Type { get; set; }

        /// <summary>The position of the horizontal split bar (in rows from the top), 0 when not split.</summary>
        public int SplitHorizontal
        {
            get => SplitRow;
            set => SplitRow = Math.Max(0, value);
        }

        /// <summary>The position of the vertical split bar (in columns from the left), 0 when not split.</summary>
        public int SplitVertical
        {
            get => SplitColumn;
            set => SplitColumn = Math.Max(0, value);
        }

        internal void SetActive(int row, int column)
        {
            ActiveRow = row;
            ActiveColumn = column;
        }

        internal void RestoreSelections(Reference[] blocks, int active)
        {
            selections.Clear();
            selections.AddRange(blocks);
            activeSelection = Math.Max(0, Math.Min(active, selections.Count - 1));
            Notify();
        }
    }
}
