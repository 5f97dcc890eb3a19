/*
 * Owner-drawn tree view that gives CheckTreeNode items an indeterminate check look. When the
 * native control handles a set-item message, WndProc rewrites that node's state-image bits. During
 * drawing, OnDrawNode collects indeterminate nodes into a shared list, which the WM_PAINT branch
 * then overdraws with a mixed check box glyph and empties. Clicking a label toggles the check, and
 * double-clicks never reach the native control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

class CheckTreeView : System.Windows.Forms.TreeView
{

    /// <summary>
    /// Moves an index into bits 12 to 15, the field TVIS_STATEIMAGEMASK selects; HIML(3) gives
    /// 0x3000.
    /// </summary>
    private int HIML(int i) { return i << 12; }

    private List<TreeNode> indeterminateNodes = new List<TreeNode>();


    #region Construct

    public CheckTreeView()
    {
        this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
    }
    #endregion

    /// <summary>
    /// Changing the check box mode clears every node, every child control and the pending
    /// indeterminate list, so callers must repopulate the tree afterwards; an unchanged value
    /// returns without touching anything.
    /// </summary>
    internal void SetCheckBoxes(bool x)
    {

        if (CheckBoxes == x)
        {
            return;
        }


        BeginUpdate();
            indeterminateNodes.Clear();

        try
        {

            Nodes.Clear();
            Controls.Clear();

            CheckBoxes = x;

        }
        finally
        {
            EndUpdate();
        }


    }


    [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    static extern IntPtr SendMessage(System.Runtime.InteropServices.HandleRef hWnd, int Msg, int wParam, ref NativeTreeViewItem lParam);

    const int WM_LBUTTONDBLCLK = 0x0203;
    const int WM_PAINT = 15;

    const int TVIF_STATE = 0x0008;
    const int TVIS_STATEIMAGEMASK = 0xF000;
    const int TVM_SETITEMA = 0x1100 + 13;
    const int TVM_SETITEM = 0x1100 + 13;
    const int TVM_SETITEMW = 0x1100 + 63;


    /// <summary>
    /// Guards against re-entry: the TVM_SETITEM sent below comes back through WndProc, and without
    /// this flag that call would recurse endlessly.
    /// </summary>
    bool inGetMessage = false;

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {

        if (m.Msg == WM_LBUTTONDBLCLK)
        {
            return;
        }

        base.WndProc(ref m);
        if (!inGetMessage)
        {
            inGetMessage = true;

            // After the base control applies a node update, an indeterminate CheckTreeNode gets
            // its state image replaced, because the base Checked flag can only express on or off.
            if (m.Msg == TVM_SETITEMA || m.Msg == TVM_SETITEM || m.Msg == TVM_SETITEMW)
            {
                if (CheckBoxes)
                {
                    var tvitem = (NativeTreeViewItem)m.GetLParam(typeof(NativeTreeViewItem));
                    if (tvitem.ItemHandle != IntPtr.Zero)
                    {
                        System.Windows.Forms.TreeNode node = System.Windows.Forms.TreeNode.FromHandle(this, tvitem.ItemHandle);
                        CheckTreeNode customnode = node as CheckTreeNode;
                        if (customnode != null && customnode.NodeCheckState == System.Windows.Forms.CheckState.Indeterminate)
                        {
                            tvitem.Mask = TVIF_STATE;
                            tvitem.StateMask = TVIS_STATEIMAGEMASK;
                            tvitem.State = HIML(3);
                            SendMessage(new System.Runtime.InteropServices.HandleRef(this, this.Handle), TVM_SETITEM, 0, ref tvitem);
                        }
                    }
                }
            }
            inGetMessage = false;
        }


        if (m.Msg == WM_PAINT)
        {
            Graphics g = this.CreateGraphics();

            foreach (var item in indeterminateNodes)
            {
                // Calculate the size the checkbox each time in case the size changes.
                Size checkboxSize = CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal);

                // Calculate the position of the checkbox so that it matches where the standard checkbox would be.
                Point checkboxPoint = item.Bounds.Location;
                // Places the glyph just left of the node bounds and centres it vertically; a 13x13
                // glyph beside bounds at (40, 20) with height 16 lands at (27, 21).
                checkboxPoint.X -= checkboxSize.Width;
                checkboxPoint.Y = checkboxPoint.Y + ((item.Bounds.Height - checkboxSize.Height) / 2);

                CheckBoxRenderer.DrawCheckBox(g, checkboxPoint, System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal);
            }

            // Emptied after each paint so the next OnDrawNode pass rebuilds the list from the
            // nodes actually drawn.
            indeterminateNodes.Clear();
            g.Dispose();

        }
    }


    protected override void OnDrawNode(System.Windows.Forms.DrawTreeNodeEventArgs e)
    {
        base.OnDrawNode(e);
        if (e.Node is CheckTreeNode)
        {
            var node = (CheckTreeNode)e.Node;
            if (CheckBoxes && node.NodeCheckState == System.Windows.Forms.CheckState.Indeterminate)
            {
                indeterminateNodes.Add(e.Node);
            }
        }

        // Nodes still draw with the system default look; the indeterminate glyph is added on top
        // later by the WM_PAINT branch.
        e.DrawDefault = true;
        base.OnDrawNode(e);
    }

    protected override void OnNodeMouseClick(System.Windows.Forms.TreeNodeMouseClickEventArgs e)
    {
        var hit = this.HitTest(e.Location);
        // A click on the label text flips Checked, as a click on the box would; clicks elsewhere
        // pass through unchanged.
        if (hit.Location == System.Windows.Forms.TreeViewHitTestLocations.Label)
        {
            e.Node.Checked = !e.Node.Checked;
        }
        base.OnNodeMouseClick(e);
    }

    /// <summary>
    /// The sequential layout mirrors the native tree item record carried by set-item messages, so
    /// field order and types must stay as they are.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    struct NativeTreeViewItem
    {
        public int Mask;
        public IntPtr ItemHandle;
        public int State;
        public int StateMask;
        public IntPtr Text;
        public int TextMax;
        public int Image;
        public int SelectedImage;
        public int Children;
        public IntPtr Param;
    }

}
