using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Sorts rows by the SortColumn text without regard to case; ties, and column 0, fall back to the
/// first column's text.
/// </summary>
internal class ListViewItemComparer : IComparer
{
    private int col;
    private System.Windows.Forms.SortOrder order;
    private CaseInsensitiveComparer comparer;
    public ListViewItemComparer()
    {
        col = 0;
        order = System.Windows.Forms.SortOrder.None;
        comparer = new CaseInsensitiveComparer();
    }
    public int Compare(object x, object y)
    {
        int returnVal;
        // Cast the objects to be compared to ListViewItem objects
        var listviewX = (ListViewItem)x;
        var listviewY = (ListViewItem)y;                
            // Throws ArgumentOutOfRangeException when a row has fewer subitems than SortColumn
            // needs.
            returnVal = comparer.Compare(listviewX.SubItems[col].Text, listviewY.SubItems[col].Text);
            // Column 0 skips this branch, since the fallback below compares the same text.
            if (returnVal != 0 && col != 0)
            {
                if (order == System.Windows.Forms.SortOrder.Ascending)
                    return returnVal;
                else if (order == System.Windows.Forms.SortOrder.Descending)
                    return (-returnVal);
                else
                    return 0;
            }
        // Compare the two items                
            returnVal = comparer.Compare(listviewX.SubItems[0].Text, listviewY.SubItems[0].Text);
        // Determine whether the sort order is descending.
        // Invert the comparison result.
        if (order == System.Windows.Forms.SortOrder.Ascending)
            return returnVal;
        else if (order == System.Windows.Forms.SortOrder.Descending)
            return -returnVal;
        else
            return 0;
    }
    
    // Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
    public int SortColumn
    {
        set
        {
            col = value;
        }
        get
        {
            return col;
        }
    }
    // Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
    public System.Windows.Forms.SortOrder Order
    {
        set
        {
            order = value;
        }
        get
        {
            return order;
        }
    }
}
