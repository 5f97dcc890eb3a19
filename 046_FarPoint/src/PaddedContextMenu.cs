/*
 * A ContextMenuStrip that, while AutoSizeItems is on, sizes menu items to the menu's width and
 * lets the user resize the menu from a grip band along its bottom edge. WndProc records the size
 * when a resize starts, computes during sizing how much the last ToolStripControlHost should grow,
 * and OnResize applies that growth once. When the menu is shown, it grows to its preferred size,
 * which also becomes the minimum size while resizing. The menu also stays open after a label is
 * clicked and can pad item heights when ScaleItemHeight is set.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class PaddedContextMenu : ContextMenuStrip
{
  protected const int DefaultItemHeight = 22;

  protected const int CompactItemHeight = 19;

  /// <summary>
  /// Height of the bottom resize band and width of its corner hot zones. It is also added to the
  /// preferred height while AutoSizeItems is on.
  /// </summary>
  private int gripWidth = 12;

  private bool autoSizeItems = true;

  /// <summary>
  /// Starts at the DPI helper's factor and is replaced by ScaleControl's horizontal factor. It is
  /// used for menu item heights.
  /// </summary>
  protected float dpiScale = DPIUtils.ScaleFactor;

  private bool keepOpenOnClick = true;

  private bool labelClicked;

  private int controlHostCount;

  private float itemHeightScale = 1.5F;

  private bool scaleItemHeight;

  /// <summary>
  /// Menu size when the hit test started a resize; the baseline for the host height adjustment.
  /// </summary>
  private Size resizeStartSize = Size.Empty;

  /// <summary>
  /// Height of the last control host outside a resize, used as the base for its new height.
  /// </summary>
  private int lastHostHeight;

  private bool isResizing;

  /// <summary>
  /// Per-item height changes computed while sizing. OnResize applies each one once.
  /// </summary>
  private int[] hostHeightAdjustments;

  /// <summary>
  /// Stored when the menu is shown, and used as the minimum track size.
  /// </summary>
  private Size preferredSize = Size.Empty;

  public int GripWidth {
    get {
      return gripWidth;
    }
    set {
      if (this.gripWidth != value) {
        gripWidth = value;
        Refresh();
      }
    }
  }

  public bool AutoSizeItems {
    get {
      return autoSizeItems;
    }
    set {
      this.autoSizeItems = value;
    }
  }

  internal Padding GetDefaultPadding(){
    return this.DefaultPadding;
  }

  /// <summary>
  /// The field initializer has already set autoSizeItems to true here, so the menu's own AutoSize
  /// is always turned off and item widths follow Width.
  /// </summary>
  public PaddedContextMenu()
  {
    if (autoSizeItems)
    {
      this.AutoSize = false;
    }
    this.VScroll = false;
    this.HScroll = false;
  }

  protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
  {
    this.dpiScale = factor.Width;
    base.ScaleControl(factor, specified);
  }

  public bool KeepOpenOnClick
  {
    get
    {
      return this.keepOpenOnClick;
    }
    set
    {
      this.keepOpenOnClick = value;
    }
  }

  /// <summary>
  /// With AutoSizeItems on, the grip band's height is added. Otherwise, if any control host is
  /// present, the width is reduced by half the left default padding (&gt;&gt; 1 halves it).
  /// </summary>
  public override Size GetPreferredSize(Size proposedSize)
  {
    Size result = base.GetPreferredSize(proposedSize);

    if (this.autoSizeItems)
          {
        result.Height += gripWidth;
    }
    else if (this.controlHostCount > 0)
    {
            result.Width = result.Width - (this.DefaultPadding.Left >> 1);
    }

        return result;
  }

  /// <summary>
  /// A click on a label sets labelClicked, and a click on any other item clears it. OnClosing
  /// cancels the close while the flag is set, and the next mouse move clears it, so only a close
  /// immediately after a label click is blocked.
  /// </summary>
  protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
  {
    if (e.ClickedItem is ToolStripLabel)
    {
      this.labelClicked = true;
    }
    else
    {
      this.labelClicked = false;
    }
    base.OnItemClicked(e);
  }

  protected override void OnMouseMove(MouseEventArgs mea)
  {
    base.OnMouseMove(mea);
    this.labelClicked = false;
  }

  protected override void OnClosing(ToolStripDropDownClosingEventArgs e)
  {
    if (this.labelClicked)
    {
      e.Cancel = true;
    }
        base.OnClosing(e);
  }

  /// <summary>
  /// In auto-size mode, menu items get a fixed width of Width − 1 and a height of round(22 ×
  /// dpiScale), for example 33 at 1.5. Control hosts are counted only when AutoSizeItems is off.
  /// </summary>
  protected override void OnItemAdded(ToolStripItemEventArgs e)
  {
    if (this.autoSizeItems)
    {
      if (e.Item is ToolStripMenuItem)
      {
        e.Item.AutoSize = false;
        e.Item.Width = CalculateMenuItemWidth();
        e.Item.Height = (int)Math.Round(22f * this.dpiScale);
      }
    }
    else if (e.Item is ToolStripControlHost)
    {
      this.controlHostCount++;
    }
    // Runs after the auto-size step, so for items it made non-auto-sized this height replaces the
    // one set above. For auto-sized items the extra height is split into top and bottom padding:
    // 22 px at 1.5 gives (33 − 22) / 2 = 5 px each.
    if (ScaleItemHeight)
    {
      if (e.Item.AutoSize)
      {
                int ash = (int)Math.Round(ItemHeightScale * e.Item.Height);
        ash = (ash - e.Item.Height) / 2;
        e.Item.Padding = new Padding(e.Item.Padding.Left, ash, e.Item.Padding.Right, ash);
      }
      else
      {
        // With the default 1.5, 19 × 1.5 = 28.5, and Math.Round's default to-even rounding gives
        // 28.
        e.Item.Height = (int)Math.Round(19f * this.ItemHeightScale);
      }
    }
    base.OnItemAdded(e);
  }

  internal float ItemHeightScale
  {
    get
    {
      return this.itemHeightScale;
    }
    set
    {
      this.itemHeightScale = value;
    }
  }

  internal bool ScaleItemHeight
  {
    get
    {
      return this.scaleItemHeight;
    }
    set
    {
      this.scaleItemHeight = value;
    }
  }

  protected override void OnItemRemoved(ToolStripItemEventArgs e)
  {
    if (e.Item is ToolStripControlHost)
    {
      this.controlHostCount--;
    }
    base.OnItemRemoved(e);
  }

  /// <summary>
  /// Applies the same padding rule that OnItemAdded uses for auto-sized items, so callers can apply
  /// it to a menu item directly.
  /// </summary>
  protected void AdjustItemPadding(ToolStripMenuItem toolStripMenuItem)
  {
    if (ScaleItemHeight)
    {
            int ash = (int)Math.Round(ItemHeightScale * toolStripMenuItem.Height);
        ash = (ash - toolStripMenuItem.Height) / 2;
        toolStripMenuItem.Padding = new Padding(toolStripMenuItem.Padding.Left, ash, toolStripMenuItem.Padding.Right, ash);
    }
  }

  /// <summary>
  /// Re-fits every item to the new width. Combo boxes get Width − 12, control hosts get the item
  /// width minus their X offset and 3, and in right-to-left layout both lose 3 more. Items are
  /// scanned from the end, so the first control host found is the last one in the menu.
  /// </summary>
  protected override void OnResize(EventArgs e)
  {
    if (this.autoSizeItems)
    {
            int itemWidth = CalculateMenuItemWidth();
      ToolStripControlHost toolStripControlHost = null;

            for (int i = base.Items.Count - 1; i >= 0; i--) {
        ToolStripItem toolStripItem = base.Items[i];
        if (toolStripItem is ToolStripMenuItem) {
          if (toolStripItem.Width != itemWidth) {
            toolStripItem.Width = itemWidth;
          }
        } else if (toolStripItem is ToolStripComboBox) {
                    toolStripItem.Width = this.Width - 10 - 2;
          if (this.RightToLeft == RightToLeft.Yes)
          {
                        toolStripItem.Width -= 3;
          }
        } else if (toolStripItem is ToolStripControlHost) {
                    if (toolStripItem.Width != itemWidth - this.DefaultPadding.Horizontal - 3)
          {
            toolStripItem.Width = itemWidth - toolStripItem.Bounds.X - 3;
          }
          if (this.RightToLeft == RightToLeft.Yes)
          {
                        toolStripItem.Width -= 3;
          }

                    // Only that last host receives the height change stored during sizing, and the
                    // value is zeroed so it is applied once.
                    if (toolStripControlHost == null) {
            toolStripControlHost = (ToolStripControlHost)toolStripItem;
                        if (hostHeightAdjustments != null && i < hostHeightAdjustments.Length) {
                toolStripControlHost.Height += hostHeightAdjustments[i];
                hostHeightAdjustments[i] = 0;
              }
          }
        }
      }
            // Outside a user resize, the host's current height becomes the base for the next
            // resize.
            if (toolStripControlHost != null && !isResizing)
            {
                lastHostHeight = toolStripControlHost.Height;
            }
        }
        base.OnResize(e);
        this.Refresh();
  }

  private int CalculateMenuItemWidth()
  {
    return this.Width - 1;
  }

  protected override void WndProc(ref Message windowMessage)
  {
    int msg = windowMessage.Msg;
    switch (msg)
    {
    // While sizing, computes how much the last control host should change: its base height plus
    // the menu's growth, less its current height. For example, a base of 100, a start height of
    // 200, a new height of 250 and a current height of 100 give +50.
    case 532:
    {
      NativeMethods2.NativeRect nr = (NativeMethods2.NativeRect)windowMessage.GetLParam(typeof(NativeMethods2.NativeRect));
            ToolStripControlHost toolStripControlHost = null;

      hostHeightAdjustments = new int[base.Items.Count];
      for (int i = base.Items.Count - 1; i >= 0; i--)
      {
        ToolStripItem toolStripItem = base.Items[i];
        if (toolStripItem is ToolStripControlHost)
        {
          toolStripControlHost = (ToolStripControlHost)toolStripItem;

          hostHeightAdjustments[i] = lastHostHeight + nr.Size.Height - resizeStartSize.Height - toolStripControlHost.Height;
          break;
        }
      }

            base.WndProc(ref windowMessage);
      return;
    }
    // When WParam is nonzero, the menu grows to its preferred size if it is smaller, and that size
    // is kept for the minimum track size.
    case 24:
    {
      if (windowMessage.WParam != IntPtr.Zero)
      {
        preferredSize = this.GetPreferredSize(Size.Empty);
        if (preferredSize.Width > base.Width || preferredSize.Height > base.Height)
        {
          base.Size = preferredSize;
        }
      }
            base.WndProc(ref windowMessage);
      return;
    }
    // Point(int) takes x from the low 16 bits of LParam and y from the high 16 bits. A value other
    // than int.MinValue from HitTestNonClient becomes the result and starts a resize; otherwise
    // default processing runs.
    case 132:
    {
      if (AutoSizeItems)
      {
        Point point = new Point(windowMessage.LParam.ToInt32());
                Point val = this.PointToClient(point);
        int q = HitTestNonClient(val);
        if (q != int.MinValue)
        {
                    this.isResizing = true;
          resizeStartSize = base.Size;
          windowMessage.Result = new IntPtr(q);
        }
        else
        {
          base.DefWndProc(ref windowMessage);
        }
      }
      else
      {
        base.DefWndProc(ref windowMessage);
      }
            break;
    }
    // Ends the resize and records the last control host's height as the base for the next one.
    case 562:
    {
      this.isResizing = false;
      base.WndProc(ref windowMessage);

      for (int j = base.Items.Count - 1; j >= 0; j--)
      {
        ToolStripItem toolStripItem2 = base.Items[j];
        if (toolStripItem2 is ToolStripControlHost)
        {
          ToolStripControlHost toolStripControlHost = (ToolStripControlHost)toolStripItem2;

          lastHostHeight = toolStripControlHost.Height;
          break;
        }
      }
      break;
    }
    // Writes preferredSize into MinTrackSize and copies the structure back, so the menu cannot be
    // dragged smaller than that size.
    case 36:
    {
        NativeMethods2.MinMaxInfo gi = (NativeMethods2.MinMaxInfo)windowMessage.GetLParam(typeof(NativeMethods2.MinMaxInfo));

        gi.MinTrackSize.X = preferredSize.Width;
        gi.MinTrackSize.Y = preferredSize.Height;
        Marshal.StructureToPtr<NativeMethods2.MinMaxInfo>(gi, windowMessage.LParam, false);
        windowMessage.Result = IntPtr.Zero;
        return;
    }
    default:
      base.WndProc(ref windowMessage);
      return;
    }
  }

  /// <summary>
  /// Points in the bottom band (gripWidth + 1 px tall) return 16 near the left corner in
  /// right-to-left layout, 17 near the right corner otherwise, and 0 elsewhere in the band. Points
  /// outside the band return int.MinValue, which WndProc treats as no hit.
  /// </summary>
  protected virtual int HitTestNonClient(Point point)
  {
        if (point.Y >= base.Height - 1 - gripWidth)
        {
            if (this.RightToLeft == RightToLeft.Yes)
      {
                if (point.X <= gripWidth)
                {
                  return 16;
                }
      }
            else if (point.X >= base.Width - 1 - gripWidth)
            {
                return 17;
            }
            return 0;
        }

        return int.MinValue;
  }
}
