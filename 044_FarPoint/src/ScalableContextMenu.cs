/*
 * Extends ContextMenuStrip with DPI-scaled item sizing and, in the default fixed-width mode, a
 * bottom edge the user can drag. Fixed-width menu items are made non-auto-sized and kept one pixel
 * narrower than the menu, and a band of ExtraHeight pixels is added below the items. WndProc
 * answers hit tests in that band's outer corner as a bottom-corner sizing border. During a drag,
 * WM_SIZING works out how much the bottom-most control host should grow, OnResize applies it, and
 * WM_EXITSIZEMOVE stores that host's new height as the next base; clicking a label item keeps the
 * menu open.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Runtime.InteropServices;
using FarPoint.Win.DPISupporting;

internal class ScalableContextMenu : ContextMenuStrip
{
    /// <summary>
    /// Win32 window message and hit-test codes handled in WndProc.
    /// </summary>
    private const int WM_SHOWWINDOW = 0x0018;

    private const int WM_GETMINMAXINFO = 0x0024;

    private const int WM_NCHITTEST = 0x0084;

    private const int WM_SIZING = 0x0214;

    private const int WM_EXITSIZEMOVE = 0x0232;

    private const int HTNOWHERE = 0;

    private const int HTBOTTOMLEFT = 16;

    private const int HTBOTTOMRIGHT = 17;

    protected const int DefaultItemHeight = 22;

    protected const int CompactItemHeight = 19;

    /// <summary>
    /// Set when the last click hit a ToolStripLabel and cleared on the next mouse move; while set,
    /// OnClosing cancels the close.
    /// </summary>
    private bool _labelClicked;

    /// <summary>
    /// Number of control hosts, read by GetPreferredSize outside fixed-width mode.
    /// </summary>
    private int _controlHostCount;

    private bool _adjustItemPadding;

    /// <summary>
    /// Height of the bottom-most control host outside a drag; sizing adjustments are measured from
    /// it.
    /// </summary>
    private int _hostBaseHeight;

    /// <summary>
    /// True from a hit test in the grip band until WM_EXITSIZEMOVE; while set, OnResize leaves
    /// _hostBaseHeight alone.
    /// </summary>
    private bool _resizing;

    /// <summary>
    /// Height changes computed in WM_SIZING, indexed like Items; only the bottom-most host's slot
    /// is set, and the array is null outside a drag.
    /// </summary>
    private int[] _hostHeightAdjustments;

    /// <summary>
    /// Height in pixels of the grip band added below the items.
    /// </summary>
    private int _extraHeight = 12;

    private bool _useFixedWidth = true;

    /// <summary>
    /// Scale for the fixed item height; it starts at the DPI utility's factor, and ScaleControl
    /// replaces it with the width factor before the base scaling runs.
    /// </summary>
    protected float currentScale = DPIUtils.ScaleFactor;

    private bool _customSizingEnabled = true;

    private float _paddingScale = 1.5f;

    private Size _sizeAtResizeStart = System.Drawing.Size.Empty;

    /// <summary>
    /// Computed when the menu is shown and also reported in WM_GETMINMAXINFO.
    /// </summary>
    private Size _preferredSize = System.Drawing.Size.Empty;

    /// <summary>
    /// _useFixedWidth still holds its initial true here, so AutoSize is always turned off at
    /// construction; changing UseFixedWidth later does not touch AutoSize.
    /// </summary>
    public ScalableContextMenu()
    {
        if (_useFixedWidth)
        {
            AutoSize = false;
        }
        VScroll = false;
        HScroll = false;
    }

    public int ExtraHeight
    {
        get { return _extraHeight; }
        set
        {
            if (_extraHeight != value)
            {
                _extraHeight = value;
                Refresh();
            }
        }
    }

    public bool UseFixedWidth
    {
        get { return _useFixedWidth; }
        set { _useFixedWidth = value; }
    }

    public bool CustomSizingEnabled
    {
        get { return _customSizingEnabled; }
        set { _customSizingEnabled = value; }
    }

    internal float PaddingScale
    {
        get { return _paddingScale; }
        set { _paddingScale = value; }
    }

    internal bool AdjustItemPadding
    {
        get { return _adjustItemPadding; }
        set { _adjustItemPadding = value; }
    }

    internal Padding GetDefaultPadding()
    {
        return DefaultPadding;
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        currentScale = factor.Width;
        base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// In fixed-width mode the grip band is added to the height. Otherwise, when control hosts are
    /// present, the width loses half the default left padding, for example 2 pixels for a left
    /// padding of 4.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
        Size size = base.GetPreferredSize(proposedSize);
        if (_useFixedWidth)
        {
            size.Height += _extraHeight;
        }
        else if (_controlHostCount > 0)
        {
            size.Width = size.Width - (DefaultPadding.Left >> 1);
        }
        return size;
    }

    protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
    {
        _labelClicked = e.ClickedItem is ToolStripLabel;
        base.OnItemClicked(e);
    }

    protected override void OnMouseMove(MouseEventArgs mea)
    {
        base.OnMouseMove(mea);
        _labelClicked = false;
    }

    /// <summary>
    /// Cancels the close that a label click would otherwise cause.
    /// </summary>
    protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
    {
        if (_labelClicked)
        {
            e.Cancel = true;
        }
        base.OnClosing(e);
    }

    /// <summary>
    /// In fixed-width mode, menu items get the menu width minus one and a height of 22 scaled and
    /// rounded (33 at 1.5). With AdjustItemPadding on, a non-auto-sized item's height is then
    /// replaced by 19 × PaddingScale: at 1.5, Math.Round(28.5) gives 28 by banker's rounding. An
    /// auto-sized item instead gets equal top and bottom padding of half its growth: (33 − 22) / 2
    /// = 5 for a 22-pixel item.
    /// </summary>
    protected override void OnItemAdded(ToolStripItemEventArgs e)
    {
        if (_useFixedWidth)
        {
            if (e.Item is ToolStripMenuItem)
            {
                e.Item.AutoSize = false;
                e.Item.Width = GetItemWidth();
                e.Item.Height = (int)Math.Round((double)(DefaultItemHeight * currentScale));
            }
        }
        else if (e.Item is ToolStripControlHost)
        {
            _controlHostCount++;
        }
        if (AdjustItemPadding)
        {
            if (!e.Item.AutoSize)
            {
                e.Item.Height = (int)Math.Round((double)(CompactItemHeight * PaddingScale));
            }
            else
            {
                int padding = (int)Math.Round((double)(PaddingScale * e.Item.Height));
                padding = (padding - e.Item.Height) / 2;
                e.Item.Padding = new Padding(e.Item.Padding.Left, padding, e.Item.Padding.Right, padding);
            }
        }
        base.OnItemAdded(e);
    }

    protected override void OnItemRemoved(ToolStripItemEventArgs e)
    {
        if (e.Item is ToolStripControlHost)
        {
            _controlHostCount--;
        }
        base.OnItemRemoved(e);
    }

    /// <summary>
    /// Applies the padding rule OnItemAdded uses for auto-sized items; does nothing while
    /// AdjustItemPadding is off.
    /// </summary>
    protected void ApplyItemPadding(ToolStripMenuItem item)
    {
        if (AdjustItemPadding)
        {
            int padding = (int)Math.Round((double)(PaddingScale * item.Height));
            padding = (padding - item.Height) / 2;
            item.Padding = new Padding(item.Padding.Left, padding, item.Padding.Right, padding);
        }
    }

    /// <summary>
    /// In fixed-width mode, keeps item widths in step with the menu width, walking from the last
    /// item so the first control host met is the bottom-most one.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        if (_useFixedWidth)
        {
            int itemWidth = GetItemWidth();
            ToolStripControlHost firstHost = null;
            for (int index = Items.Count - 1; index >= 0; index--)
            {
                ToolStripItem item = Items[index];
                if (item is ToolStripMenuItem)
                {
                    if (item.Width != itemWidth)
                    {
                        item.Width = itemWidth;
                    }
                }
                else if (item is ToolStripComboBox)
                {
                    // Combo boxes span the menu width less 12 pixels, and 3 more in right-to-left
                    // layout.
                    item.Width = Width - 10 - 2;
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        item.Width -= 3;
                    }
                }
                else if (item is ToolStripControlHost)
                {
                    if (item.Width != itemWidth - DefaultPadding.Horizontal - 3)
                    {
                        // A host is widened to end 3 pixels short of the item width, measured from
                        // its own left edge.
                        item.Width = itemWidth - item.Bounds.X - 3;
                    }
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        item.Width -= 3;
                    }
                    if (firstHost == null)
                    {
                        firstHost = (ToolStripControlHost)item;
                        // During a drag the bottom-most host absorbs the height change computed in
                        // WM_SIZING.
                        if (_hostHeightAdjustments != null)
                        {
                            firstHost.Height += _hostHeightAdjustments[index];
                        }
                    }
                }
            }
            // Outside a drag, the host's current height becomes the base for the next one.
            if (firstHost != null && !_resizing)
            {
                _hostBaseHeight = firstHost.Height;
            }
        }
        base.OnResize(e);
        Refresh();
    }

    private int GetItemWidth()
    {
        return Width - 1;
    }

    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_SIZING:
            {
                // Reads the structure from LParam and takes p_a.Height as the new menu height.
                NativeMethods.MeasureItemInfo sizing = (NativeMethods.MeasureItemInfo)m.GetLParam(typeof(NativeMethods.MeasureItemInfo));
                _hostHeightAdjustments = new int[Items.Count];
                for (int index = Items.Count - 1; index >= 0; index--)
                {
                    ToolStripItem item = Items[index];
                    if (item is ToolStripControlHost)
                    {
                        ToolStripControlHost host = (ToolStripControlHost)item;
                        // The adjustment is base + (new height − start height) − current height,
                        // so the host ends at its base plus the window's growth: base 100, start
                        // 200, new 230 and current 100 give +30.
                        _hostHeightAdjustments[index] = _hostBaseHeight + sizing.p_a.Height - _sizeAtResizeStart.Height - host.Height;
                        break;
                    }
                }
                base.WndProc(ref m);
                return;
            }
            case WM_SHOWWINDOW:
                // A nonzero WParam means the window is being shown; the menu grows to its
                // preferred size if smaller in either dimension and is never shrunk here.
                if (m.WParam != IntPtr.Zero)
                {
                    _preferredSize = GetPreferredSize(Size.Empty);
                    if (_preferredSize.Width > Width || _preferredSize.Height > Height)
                    {
                        Size = _preferredSize;
                    }
                }
                base.WndProc(ref m);
                return;
            case WM_NCHITTEST:
                if (UseFixedWidth)
                {
                    // LParam packs the screen position, and the Point(int) constructor takes x
                    // from the low word and y from the high word.
                    Point screenPoint = new Point(unchecked((int)m.LParam.ToInt64()));
                    Point clientPoint = PointToClient(screenPoint);
                    int hit = HitTestBorder(clientPoint);
                    // int.MinValue means outside the grip band and goes to default handling. Any
                    // hit inside the band, even one answered HTNOWHERE, marks a resize as started
                    // and records the current size.
                    if (hit != int.MinValue)
                    {
                        _resizing = true;
                        _sizeAtResizeStart = Size;
                        m.Result = new IntPtr(hit);
                        return;
                    }
                }
                base.DefWndProc(ref m);
                return;
            // Ends the drag and stores the bottom-most control host's new height as the base for
            // the next one.
            case WM_EXITSIZEMOVE:
                _resizing = false;
                _hostHeightAdjustments = null;
                base.WndProc(ref m);
                for (int index = Items.Count - 1; index >= 0; index--)
                {
                    ToolStripItem item = Items[index];
                    if (item is ToolStripControlHost)
                    {
                        _hostBaseHeight = ((ToolStripControlHost)item).Height;
                        return;
                    }
                }
                return;
            case WM_GETMINMAXINFO:
            {
                // Writes _preferredSize into the structure's _d fields, copies it back to the
                // message buffer and returns zero.
                NativeMethods.WindowMinMaxInfo info = (NativeMethods.WindowMinMaxInfo)m.GetLParam(typeof(NativeMethods.WindowMinMaxInfo));
                info._d._a = _preferredSize.Width;
                info._d._b = _preferredSize.Height;
                Marshal.StructureToPtr(info, m.LParam, false);
                m.Result = IntPtr.Zero;
                return;
            }
            default:
                base.WndProc(ref m);
                return;
        }
    }

    /// <summary>
    /// Returns int.MinValue above the grip band, HTNOWHERE inside it away from the corner, and
    /// HTBOTTOMRIGHT (HTBOTTOMLEFT in right-to-left layout) within ExtraHeight + 1 pixels of the
    /// outer corner. Example: for a menu 200 wide and 300 tall with ExtraHeight 12, Y ≥ 287 is the
    /// band and X ≥ 187 is the right corner.
    /// </summary>
    protected virtual int HitTestBorder(Point point)
    {
        if (point.Y >= Height - 1 - _extraHeight)
        {
            if (RightToLeft == RightToLeft.Yes)
            {
                if (point.X <= _extraHeight)
                {
                    return HTBOTTOMLEFT;
                }
            }
            else if (point.X >= Width - 1 - _extraHeight)
            {
                return HTBOTTOMRIGHT;
            }
            return HTNOWHERE;
        }
        return int.MinValue;
    }
}
