/*
 * Lets handlers of ItemStateChanging veto an item losing its selection in a ListView. WndProc
 * picks out reflected WM_NOTIFY messages whose header code is LVN_ITEMCHANGING, marshals the full
 * list-view notification and passes it to HandleItemChanging, which raises the event and answers
 * the native control through m.Result. The _cancel flag links two notifications: once a
 * deselection is vetoed, the next deselection or selection notification is refused too and the
 * flag is cleared.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

internal class CancellableListView : ListView
{
    private const int WM_USER = 0x0400;
    private const int OCM_BASE = 0x2000;
    private const int LVN_FIRST = 0 - 100;
    private const int LVN_ITEMCHANGING = LVN_FIRST - 0;
    private const int LVIF_STATE = 0x00000008;
    private const int LVIS_NONE = 0;
    private const int LVIS_FOCUSED = 1;
    private const int LVIS_SELECTED = 2;
    private const int LVIS_FOCUSED_SELECTED = 3;
    private const int WM_NOTIFY = 0x004E;
    /// <summary>
    /// Equals OCM_BASE + WM_NOTIFY (0x2000 + 0x4E), the code under which WM_NOTIFY is reflected
    /// back to the list view itself.
    /// </summary>
    private const int WM_NOTIFY_REFLECT = 0x204E;
    /// <summary>
    /// Set when a handler cancels; the next notification that HandleItemChanging refuses consumes
    /// it and clears it.
    /// </summary>
    private bool _cancel;
    public delegate void ItemStateChangingHandler(object sender, ItemStateChangingEventArgs e);
    public event ItemStateChangingHandler ItemStateChanging;

    protected virtual void OnItemStateChanging(ItemStateChangingEventArgs e)
    {
        if (ItemStateChanging != null)
        {
            ItemStateChanging(this, e);
        }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct NmHeader
    {
        public IntPtr HwndFrom;
        public IntPtr IdFrom;
        public int Code;

    }
    [StructLayout(LayoutKind.Sequential)]
    public struct NmListView
    {
        public NmHeader Header;
        public int Item;
        public int SubItem;
        public int NewState;
        public int OldState;
        public int ChangedFlags;
        public NativePoint ActionPoint;
        public int LParam;
    };
    [StructLayout(LayoutKind.Sequential)]
    public struct NativePoint
    {
        public int X;
        public int Y;

    }
    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_NOTIFY_REFLECT)
        {
            // Only the header is read first, so the larger NmListView is marshaled just for
            // LVN_ITEMCHANGING.
            NmHeader hdr = (NmHeader)m.GetLParam(typeof(NmHeader));
            if (hdr.Code == LVN_ITEMCHANGING)
            {
                NmListView nm_listview = (NmListView)m.GetLParam(typeof(NmListView));

                HandleItemChanging(ref m, ref nm_listview);
            }

        }
        base.WndProc(ref m);
    }

    private void HandleItemChanging(ref Message m, ref NmListView nm_listview)
    {
        if ((nm_listview.ChangedFlags & LVIF_STATE) == LVIF_STATE)
        {

            // Taken when the selected bit (2) goes from set to clear, e.g. OldState 3 to NewState
            // 1; a change in focus alone, such as 1 to 0, matches neither branch.
            if ((nm_listview.OldState & LVIS_SELECTED) != 0 && (nm_listview.NewState & LVIS_SELECTED) == 0)
            {
                if (_cancel)
                {
                    // A nonzero result to LVN_ITEMCHANGING makes the control refuse the change.
                    m.Result = new IntPtr(1);
                    _cancel = false;
                }

                else
                {
                    // A notification with index -1 covers all items, so no single item is passed.
                    ItemStateChangingEventArgs e = new ItemStateChangingEventArgs(nm_listview.Item, nm_listview.Item >= 0 ? Items[nm_listview.Item] : null);
                    OnItemStateChanging(e);
                    if (e.Cancel)
                    {
                        m.Result = new IntPtr(1);
                        _cancel = true;
                    }
                }
            }
            else if (nm_listview.OldState == 0 || nm_listview.NewState == 0x2 || nm_listview.NewState == 3)
            {
                if (_cancel)
                {
                    m.Result = new IntPtr(1);
                    _cancel = false;
                }
            }
        }
    }
}
