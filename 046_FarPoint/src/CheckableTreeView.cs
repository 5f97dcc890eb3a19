/*
 * Owner-drawn tree view that adds a mixed (indeterminate) check box to CheckableTreeNode items.
 * While nodes are drawn, OnDrawNode queues indeterminate nodes in _nodesToPaint. After the base
 * control handles WM_PAINT, WndProc draws a mixed glyph left of each queued node and empties the
 * queue. WndProc also catches item-set messages and sends a second one that changes the state
 * image of indeterminate nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

/// <summary>
/// TreeView with enhanced GDI+ CheckBox drawing for EnhancedFilter Context Menu
/// </summary>
internal class CheckableTreeView : TreeView
{
    #region Constants

    /// <summary>
    /// Base of the native tree-view message range (0x1100); the set-item codes below are offsets
    /// from it.
    /// </summary>
    private const int TV_FIRST = 4352;

    private const int TVM_SETITEMA = TV_FIRST + 13;
    private const int TVM_SETITEM = TV_FIRST + 63;

    private const int TVIF_STATE = 8;

    /// <summary>
    /// Selects the state-image bits (0xF000) of an item's state, where the check box image index is
    /// kept.
    /// </summary>
    private const int TVIS_STATEIMAGEMASK = 61440;

    const int WM_LBUTTONDBLCLK = 0x203;
    const int WM_PAINT = 0xF;

    #endregion

    #region Fields

    /// <summary>
    /// Set while WndProc handles an item-set message, so the SendMessage it issues, which re-enters
    /// WndProc, is not handled a second time.
    /// </summary>
    bool dirty = false;

    // Holds Tagged nodes to paint
    List<TreeNode> _nodesToPaint = new List<TreeNode>();

    #endregion

    #region Native
    //P/Invokes
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern IntPtr SendMessage(System.Runtime.InteropServices.HandleRef hWnd, int msg, int wParam, ref NativeTreeItem lParam);

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private struct NativeTreeItem
    {
        public int Mask;
        public IntPtr Handle;
        public int State;
        public int StateMask;
        public IntPtr Text;
        public int TextMax;
        public int ImageIndex;
        public int SelectedImageIndex;
        public int ChildCount;
        public IntPtr Param;
    }

    /// <summary>
    /// Shifts an index into the state-image bits: 3 gives 3 &lt;&lt; 12 = 12288, inside
    /// TVIS_STATEIMAGEMASK.
    /// </summary>
    int TVS_EX_DOUBLEBUFFER(int style)
    {
        return style << 12;
    }
    #endregion

    #region Constructor
    public CheckableTreeView()
    {
        this.DrawMode = TreeViewDrawMode.OwnerDrawText;
    }
    #endregion

    #region PublicMethod

    /// <summary> Change the CheckBox display </summary>
    internal void ApplyCheckBoxes(bool checkbox)
    {
        // An unchanged setting returns early; otherwise all nodes, child controls and queued
        // glyphs are dropped before the switch, inside BeginUpdate/EndUpdate.
        if (this.CheckBoxes == checkbox)
        {
            return;
        }
        this.BeginUpdate();
        _nodesToPaint.Clear();
        try
        {
            this.Nodes.Clear();
            this.Controls.Clear();
            this.CheckBoxes = checkbox;
        }
        finally
        {
            this.EndUpdate();
        }
    }

    #endregion

    #region Event Processing

    protected override void WndProc(ref Message m)
    {
        // A double-click never reaches the base class or the native control.
        if (m.Msg == WM_LBUTTONDBLCLK)
        {
            return;
        }
        base.WndProc(ref m);
        if (!dirty)
        {
            dirty = true;
            // The item structure is read from the message's own lParam; only CheckableTreeNode
            // items that are Indeterminate get their state image replaced.
            if (m.Msg == TVM_SETITEMA || m.Msg == TVM_SETITEM)
            {
                if (CheckBoxes)
                {
                    NativeTreeItem tvItem = (NativeTreeItem)m.GetLParam(typeof(NativeTreeItem));
                    if (tvItem.Handle != IntPtr.Zero)
                    {
                        TreeNode node = TreeNode.FromHandle(this, tvItem.Handle);
                        CheckableTreeNode triNode = node as CheckableTreeNode;
                        if (triNode != null)
                        {
                            if (triNode.NodeCheckState == CheckState.Indeterminate)
                            {

                                tvItem.Mask = TVIF_STATE;
                                tvItem.StateMask = TVIS_STATEIMAGEMASK;
                                tvItem.State = TVS_EX_DOUBLEBUFFER(3);
                                SendMessage(new System.Runtime.InteropServices.HandleRef(this, this.Handle), TVM_SETITEMA, 0, ref tvItem);
                            }
                        }
                    }
                }
            }
            dirty = false;
        }

        // Runs after base painting has filled _nodesToPaint; each glyph sits its own width left of
        // the node bounds, centred vertically, e.g. a 20 px row with a 13 px glyph is offset (20 -
        // 13) / 2 = 3 px.
        if (m.Msg == WM_PAINT)
        {
            Graphics graphics = this.CreateGraphics();
            foreach (TreeNode node in _nodesToPaint)
            {
                Size gs = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.MixedNormal);
                Point p = node.Bounds.Location;

                p.X -= gs.Width;
                p.Y += (node.Bounds.Height - gs.Height) / 2;

                CheckBoxRenderer.DrawCheckBox(graphics, p, CheckBoxState.MixedNormal);

            }
            _nodesToPaint.Clear();
            graphics.Dispose();
        }
    }

    protected override void OnDrawNode(DrawTreeNodeEventArgs e)
    {
        base.OnDrawNode(e);
        CheckableTreeNode triNode = e.Node as CheckableTreeNode;
        if (triNode != null && CheckBoxes)
        {
            if (triNode.NodeCheckState == CheckState.Indeterminate)
            {
                // Indeterminate nodes are only queued here, and WndProc draws their glyph once
                // WM_PAINT handling is done; all nodes still get default drawing.
                _nodesToPaint.Add(e.Node);
            }
        }
        e.DrawDefault = true;
        base.OnDrawNode(e);
    }

    protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
    {
        TreeViewHitTestInfo ht = HitTest(e.Location);
        // Clicking the node text toggles its check like the box does; the base event is raised
        // afterwards with the new state.
        if (ht.Location == TreeViewHitTestLocations.Label)
        {
            e.Node.Checked = !e.Node.Checked;
        }
        base.OnNodeMouseClick(e);
    }
    #endregion
}
