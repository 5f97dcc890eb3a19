using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>A list box form control: one item chosen (its 1-based number in the linked cell) or, multi-select, several.</summary>
    public class ListBox : ScrollableControl, IListBox
    {
        private SortedSet<int> selected = new SortedSet<int>();

        public ListBox(ControlShape shape)
            : base(shape, FormControl.ListBox)
        {
        }

        public SelectionMode MultiSelect { get; set; } = SelectionMode.One;

        public int[] SelectedItems => selected.ToArray();

        public void SetSelected(int index, bool value)
        {
            if (value) selected.Add(index); else selected.Remove(index);
            Link();
        }

        public void ClearSelection()
        {
            selected.Clear();
            Link();
        }

        /// <summary>Selects an item as a click does: alone in single selection, toggled in multi selection.</summary>
        public void SelectItem(int index, SelectionMode mode)
        {
            if (index < 0) return;
            if (mode == SelectionMode.One || mode == SelectionMode.None)
            {
                selected.Clear();
                selected.Add(index);
            }
            else if (!selected.Remove(index))
                selected.Add(index);
            Link();
        }

        /// <summary>Selects the items from one index to another (shift-click in extended selection).</summary>
        public void SelectRange(int from, int to)
        {
            selected.Clear();
            for (int i = Math.Min(from, to); i <= Math.Max(from, to); i++) selected.Add(i);
            Link();
        }

        /// <summary>In single selection the linked cell holds the chosen item's number (1-based).</summary>
        private void Link()
        {
            if (MultiSelect == SelectionMode.One && selected.Count > 0)
                SetLinkedValue((double)(selected.Min + 1));
        }

        protected override void CopyState()
        {
            base.CopyState();
            selected = new SortedSet<int>(selected);
        }
    }
}
