/*
 * A list view that raises a cancelable ItemChecking event when an item is about to lose its
 * selection. WndProc reads the reflected LVN_ITEMCHANGING notification, and HandleItemChanging
 * sets a nonzero result when a handler cancels. After a cancel, _stopEdit stays set so the next
 * matching selection change is refused as well, which keeps the old selection when another item is
 * clicked.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

internal class CheckableListView : ListView
{

    //Constants
    private const int WM_USER = 0x0400;
    private const int WM_NOTIFY = 0x004E;
    /// <summary>
    /// Reflected notifications arrive at the control itself with OCM_BASE added to the original
    /// message number.
    /// </summary>
    private const int OCM_BASE = WM_USER + 0x1C00;
    private const int OCM_NOTIFY = OCM_BASE + WM_NOTIFY;
    private const int LVN_FIRST = -100;
    private const int LVN_ITEMCHANGING = LVN_FIRST - 0;
    private const int LVIF_STATE = 0x0008;
    private const int LVIS_NONE = 0;
    private const int LVIS_FOCUSED = 1;
    private const int LVIS_SELECTED = 2;
    private const int LVIS_FOCUSED_SELECTED = 3;

    //Structures
    [StructLayout(LayoutKind.Sequential)]
    public struct NmHdr
    {
        public IntPtr HwndFrom;
        public IntPtr IdFrom;
        public int Code;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NativePoint
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Read from the message's LParam; field order must match the native notification structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NmListView
    {
        public NmHdr Header;
        public int Item;
        public int SubItem;
        public int NewState;
        public int OldState;
        public int Changed;
        public NativePoint ActionPoint;
        public int LParam;
    }

    //Events
    public delegate void ItemCheckingEventHandler(object sender, ItemCheckingEventArgs args);
    public event ItemCheckingEventHandler ItemChecking;
    protected virtual void OnItemChecking(ItemCheckingEventArgs e)
    {
        if (this.ItemChecking != null)
            this.ItemChecking(this, e);
    }

    /// <summary>
    /// Carries a veto from one notification to the next; each refused follow-up clears it.
    /// </summary>
    bool _stopEdit = false;

    //Overrides
    protected override void WndProc(ref Message m)
    {
        if (m.Msg == OCM_NOTIFY)
        {
            // The header is read first to learn the code before the larger structure is read.
            NmHdr hdr = (NmHdr)m.GetLParam(typeof(NmHdr));
            if (hdr.Code == LVN_ITEMCHANGING)
            {
                NmListView d = (NmListView)m.GetLParam(typeof(NmListView));
                HandleItemChanging(ref m, ref d);
            }                    
        }
        base.WndProc(ref m);
    }     

    private void HandleItemChanging(ref Message m, ref NmListView d)
    {
        // Only state changes are examined; other item changes pass through.
        if ((d.Changed & LVIF_STATE) == LVIF_STATE)
        {
            if ((d.OldState & LVIS_SELECTED) != 0 && (d.NewState & LVIS_SELECTED) == 0)
            {
                if (_stopEdit)
                {
                    // A nonzero result asks the list view to refuse the change.
                    m.Result = new IntPtr(1);
                    _stopEdit = false;                        
                    return;
                }
                // A notification with index -1 covers all items, so no single item is passed.
                ListViewItem item = d.Item >= 0 ? Items[d.Item] : null;
                ItemCheckingEventArgs e = new ItemCheckingEventArgs(d.Item, item);
                this.OnItemChecking(e);
                if (e.Cancel)
                {
                    m.Result = new IntPtr(1);
                    _stopEdit = true;
                    return;
                }
            }
            else if (d.OldState == LVIS_NONE || d.NewState == LVIS_SELECTED || d.NewState == LVIS_FOCUSED_SELECTED)
            {
                if (_stopEdit)
                {
                    m.Result = new IntPtr(1);
                    _stopEdit = false;
                }
            }
        }
    }
}


/// <summary>
/// Index may be -1 with a null Item when the notification covers all items.
/// </summary>
internal class ItemCheckingEventArgs : System.ComponentModel.CancelEventArgs
{
    private int _index;
    private ListViewItem _item;

    public ItemCheckingEventArgs(int index, ListViewItem item)
    {
        _index = index;
        _item = item;
    }

    public int Index
    {
        get
        {
            return this._index;
        }
    }

    public ListViewItem Item
    {
        get
        {
            return this._item;
        }
    }
}
