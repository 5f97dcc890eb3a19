/*
 * Cancelable event data for CancellableListView: the native item index and its ListViewItem, which
 * is null when the index is -1.
 */
using System.Windows.Forms;
using System.ComponentModel;

internal class ItemStateChangingEventArgs : CancelEventArgs
{
    int _index;
    System.Windows.Forms.ListViewItem _item;

    public ItemStateChangingEventArgs(int index, System.Windows.Forms.ListViewItem item)
    {
        this._index = index;
        _item = item;
    } 
    
    public int ItemIndex
    {
        get { return _index; }
    }
    public System.Windows.Forms.ListViewItem Item
    {
        get { return _item; }
    }
}
