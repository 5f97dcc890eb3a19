/*
 * Sorts ListView items by the text of one sub-item column, ascending or descending, as an
 * IComparer. When built with a marker, items whose marker column equals the marker text compare as
 * empty text. Any comparison involving such an item is never reversed, so marked items come first
 * in either order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

internal class ListViewItemComparer2 : IComparer
{
    private int column;
    private string markerText = string.Empty;
    private SortOrder order;
    private bool hasMarker;
    private int markerColumn;

    public ListViewItemComparer2()
    {
        column = 0;
        order = SortOrder.Ascending;
    }

    public ListViewItemComparer2(int column, SortOrder order)
    {
        this.column = column;
        this.order = order;
    }

    public ListViewItemComparer2(int column, SortOrder order, string markerText, int markerColumn)
        : this(column, order)
    {
        hasMarker = true;
        this.markerText = markerText;
        this.markerColumn = markerColumn;
    }

    /// <summary>
    /// Example: marker "X", item A marked, item B with text "b": "" against "b" is negative and
    /// stays negative in Descending, so A precedes B.
    /// </summary>
    public int Compare(object x, object y)
    {
        int result = -1;
        string text = ((ListViewItem)x).SubItems[column].Text;
        string otherText = ((ListViewItem)y).SubItems[column].Text;
        bool isMarked = false;
        if (hasMarker)
        {
            if (((ListViewItem)x).SubItems[markerColumn].Text.Equals(markerText))
            {
                text = string.Empty;
                isMarked = true;
            }
            if (((ListViewItem)y).SubItems[markerColumn].Text.Equals(markerText))
            {
                otherText = string.Empty;
                isMarked = true;
            }
        }
        result = string.Compare(text, otherText);
        if (order == SortOrder.Descending && !isMarked)
        {
            result *= -1;
        }
        return result;
    }
}
