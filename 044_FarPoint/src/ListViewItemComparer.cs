/*
 * Orders ListViewItems by the text of the SortColumn subitem, compared case-insensitively, with
 * the first column as tie-breaker. Direction sets the sign of the result, and SortOrder.None makes
 * every pair compare equal.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

internal class ListViewItemComparer : IComparer
{
    private int ColumnToSort;
    private SortOrder OrderOfSort;
    private CaseInsensitiveComparer ObjectCompare;

    public ListViewItemComparer()
    {
        ColumnToSort = 0;
        OrderOfSort = SortOrder.None;
        ObjectCompare = new CaseInsensitiveComparer();
    }

    public int Compare(object x, object y)
    {
        int CompareResult;
        System.Windows.Forms.ListViewItem ListItemX;
        System.Windows.Forms.ListViewItem ListItemY;

        ListItemX = (System.Windows.Forms.ListViewItem)x;
        ListItemY = (System.Windows.Forms.ListViewItem)y;

        // Every item needs a subitem at SortColumn; a missing one makes the SubItems indexer
        // throw.
        CompareResult = ObjectCompare.Compare(ListItemX.SubItems[ColumnToSort].Text, ListItemY.SubItems[ColumnToSort].Text);
        
        // Ties, and sorting on column 0 itself, fall through to the first-column comparison; e.g.
        // column 2 texts "b" and "B" are equal, so the items are ordered by their column 0 text.
        if (CompareResult != 0 && ColumnToSort != 0)
        {
            if (OrderOfSort == SortOrder.Ascending)
            {
                return CompareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                return (-CompareResult);
            }
            else
            {
                // None returns 0 even for differing texts, leaving the order to the sort
                // algorithm.
                return 0;
            }
        }
        else
        {
            CompareResult = ObjectCompare.Compare(ListItemX.SubItems[0].Text,ListItemY.SubItems[0].Text);
            if (OrderOfSort == SortOrder.Ascending)
            {

                return CompareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {

                return (-CompareResult);
            }
            else
            {

                return 0;
            }
        }
    }
    public int SortColumn
    {
        set
        {
            ColumnToSort = value;
        }
        get
        {

            return ColumnToSort;
        }
    }
    public SortOrder Direction
    {
        set
        {
            OrderOfSort = value;
        }
        get
        {
            return OrderOfSort;
        }
    }
}
