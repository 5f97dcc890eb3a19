/*
 * Sorts a details-mode list view by one column, comparing that column's cells as dates or as text.
 * The view installs its own comparer when it is built. SortColumn and header clicks change the
 * sort column and the Sorting order, then call Sort. The comparer reads both from the owner on
 * every comparison. Clicking the current column flips the order; clicking another column makes it
 * the sort column, ascending.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A list view in details view sorted by one column; clicking a column header sorts by it,
    /// clicking it again reverses the order. Date columns sort by date, others by text.
    /// </summary>
    public class SortableListView : ListView
    {
        /// <summary>
        /// How the cells of a column compare.
        /// </summary>
        public enum ColumnType
        {
            Text,
            DateTime
        }

        /// <summary>
        /// Column types keyed by column index; a column with no entry reads as Text through the
        /// indexer.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, ColumnType> _columnTypes = new System.Collections.Generic.Dictionary<int, ColumnType>();
        private int _sortColumn;

        /// <summary>
        /// How the cells of the column compare; text unless set.
        /// </summary>
        public ColumnType this[int column]
        {
            get { return _columnTypes.TryGetValue(column, out ColumnType type) ? type : ColumnType.Text; }
            set { _columnTypes[column] = value; }
        }

        public SortableListView()
        {
            // The comparer holds this view itself, so later changes to the sort column and to
            // Sorting apply at the next Sort.
            ListViewItemSorter = new ItemComparer(this);
        }

        [DefaultValue(0)]
        public int SortColumn
        {
            get { return _sortColumn; }
            set
            {
                // Unlike a header click, setting SortColumn keeps the current Sorting order.
                _sortColumn = value;
                Sort();
            }
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            if (e.Column == _sortColumn)
            {
                Sorting = Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                _sortColumn = e.Column;
                Sorting = SortOrder.Ascending;
            }
            Sort();
        }

        private class ItemComparer : IComparer
        {
            private readonly SortableListView _owner;

            public ItemComparer(SortableListView owner)
            {
                _owner = owner;
            }

            public int Compare(object x, object y)
            {
                string a = Cell((ListViewItem)x);
                string b = Cell((ListViewItem)y);
                int result;
                DateTime ta, tb;
                // Cells compare as dates only when the column is marked DateTime and both cells
                // parse in the current culture. If either fails, as with "n/a", the pair compares
                // as case-insensitive text.
                if (_owner[_owner._sortColumn] == ColumnType.DateTime && DateTime.TryParse(a, CultureInfo.CurrentCulture, DateTimeStyles.None, out ta) && DateTime.TryParse(b, CultureInfo.CurrentCulture, DateTimeStyles.None, out tb))
                {
                    result = ta.CompareTo(tb);
                }
                else
                {
                    result = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
                }
                // Descending negates the result. For example, "apple" against "Banana" compares
                // negative, so in descending order "Banana" comes first.
                return _owner.Sorting == SortOrder.Descending ? -result : result;
            }

            private string Cell(ListViewItem item)
            {
                // An item with fewer subitems than the sort column reads as an empty string, so it
                // sorts before any non-empty text when ascending.
                return _owner._sortColumn < item.SubItems.Count ? item.SubItems[_owner._sortColumn].Text : string.Empty;
            }
        }
    }
}
