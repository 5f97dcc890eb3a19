/*
 * Shows gallery items as image cells in a grid of ColumnCount columns, split into groups that can
 * each carry a bold header line and separators between them. Every method addresses an item by one
 * flat index that runs across all groups in order and counts hidden groups and hidden items too,
 * so GetItem, HitTest, GetItemBounds, OnPaint and the arrow-key helpers all replay the same
 * group-by-group walk to turn that index into a cell or back. The mouse sets the hover index,
 * which drives a delayed tooltip; arrow keys set a separate highlight index; a click, Enter, Space
 * or a mnemonic raises ValueChosen with the item's name. When the parent is a ContextMenuStripEx,
 * the panel borrows its tooltip, renderer colours, last dialog key and focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.CalcEngine;
using Group = FarPoint.Win.Spread.Controls.ToolStripGallery.Group;
using GalleryItem = FarPoint.Win.Spread.Controls.ToolStripGallery.GalleryItem;

/// <summary>
/// Two selection states live side by side: highlightIndex for keyboard navigation and hoverIndex
/// for the mouse; -1 in either means no item.
/// </summary>
internal sealed class GalleryPanel : Control {
  /// <summary>
  /// Used as Timer.Interval in milliseconds, so a tooltip shows half a second after the hover
  /// settles on an item.
  /// </summary>
  const int ToolTipDelay = 500;

  List<Group> groups;
  bool preferredSizeValid;
  int columnCount;
  int highlightIndex;
  int hoverIndex;
  /// <summary>
  /// Once a tooltip has been shown, moving the hover to another item with text shows its tooltip at
  /// once instead of restarting the delay.
  /// </summary>
  bool toolTipShown;
  Size itemSize;
  Size cachedPreferredSize;
  ToolTip toolTip;
  Timer toolTipTimer;

  public GalleryPanel() {
    // Opaque plus UserPaint means OnPaint must fill the whole client area itself; Selectable lets
    // the panel take focus so it receives keys.
    SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
    BackColor = Color.Transparent;

    itemSize = new Size(30, 30);
    Groups = new List<Group>();
    SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
    AutoSize = true;
    highlightIndex = hoverIndex = -1;
  }

  protected override CreateParams CreateParams {
    get {
      var cp = base.CreateParams;
      // Adds the extended window style bit labelled WS_EX_TRANSPARENT to the window the control
      // creates.
      cp.ExStyle |= 32/*WS_EX_TRANSPARENT*/;
      return cp;
    }
  }

  /// <summary>
  /// Width is the scaled item width times the column count plus scaled horizontal padding, widened
  /// when a bold header needs more; height adds a header row per titled group and one item height
  /// per full or partial row of visible items. Example: ItemSize 30x30 at scale 1.5 gives 45-pixel
  /// cells; with 4 columns, no padding and one untitled group of 6 visible items, the size is 180
  /// by 90.
  /// </summary>
  public override Size GetPreferredSize(Size proposedSize) {
    if (preferredSizeValid)
      return cachedPreferredSize;

    var groupList = Groups;
    var groupCount = groupList.Count;
    var columns = ColumnCount;
    // Returns before any measuring, so no font is created for an empty gallery or a zero column
    // count.
    if (groupCount == 0 || columns == 0)
      return Size.Empty;

    var font = new Font(Font, FontStyle.Bold);
    var halfFontHeight = font.Height / 2;
    var scale = DPIUtils.ScaleFactor;
    var height = 0;
    // Rounding away from zero turns 30 × 1.25 = 37.5 into 38, the same cell size HitTest, OnPaint
    // and GetItemBounds compute.
    var itemWidth = (int)Math.Round(ItemSize.Width * scale, MidpointRounding.AwayFromZero);
    var padding = (int)Math.Round(Padding.Horizontal * scale, MidpointRounding.AwayFromZero);
    var width = itemWidth * columns + padding;
    var itemHeight = (int)Math.Round(ItemSize.Height * scale, MidpointRounding.AwayFromZero);
    for (var groupIndex = 0; groupIndex < groupCount; groupIndex++) {
      var group = groupList[groupIndex];
      if (!group.Visible)
        continue;

      var text = group.Text;
      if (string.IsNullOrEmpty(text)) {
        // The test is on the group's position in the list, not on whether an earlier group is
        // visible.
        if (groupIndex != 0)
          height += 3;
      } else {
        height += groupIndex == 0 ? itemHeight : 2 + itemHeight;
        var textSize = TextRenderer.MeasureText(text, font, proposedSize, TextFormatFlags.Left | TextFormatFlags.SingleLine);
        // Header width allows half the bold font height of slack beyond the measured text, plus
        // the padding.
        var textWidth = textSize.Width + halfFontHeight + padding;
        if (width < textWidth)
          width = textWidth;
      }
      var column = 0;
      for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; itemIndex++) {
        if (group[itemIndex].Visible) {
          // Only visible items take a cell; each time the column count is reached a full row is
          // added.
          if ((++column) == columns) {
            column = 0;
            height += itemHeight;
          }
        }
      }
      // A trailing partial row still takes a full item height.
      if (column != 0)
        height += itemHeight;
    }
    font.Dispose();
    preferredSizeValid = false;
    return cachedPreferredSize = new Size(width, height);
  }

  /// <summary>
  /// Prefers a tooltip this panel already created, then the parent menu's shared ToolTipInstance,
  /// and only then creates its own; the borrowed one is never stored in the field, so Dispose
  /// leaves it alone.
  /// </summary>
  private ToolTip CurrentToolTip {
    get {
      var current = toolTip;
      if (current != null)
        return current;

      var menu = this.Parent as ContextMenuStripEx;
      if (menu != null)
        return menu.ToolTipInstance;
      return toolTip = new ToolTip();
    }
  }

  /// <summary>
  /// Builds "&amp;" plus the mnemonic of each visible, enabled item in each visible group;
  /// mnemonics A and B give "&amp;A&amp;B". The setter discards any value.
  /// </summary>
  public override string Text {
    get {
      var builder = StringBuilderCache.Acquire(16);
      foreach (var group in groups) {
        if (!group.Visible)
          continue;

        for (int index = 0, count = group.Count; index < count; ++index) {
          var item = group[index];
          if (!item.Visible || !item.Enabled)
            continue;

          builder.Append('&');
          builder.Append(item.Mnemonic);
        }
      }
      return StringBuilderCache.GetStringAndRelease(builder);
    }
    set {
    }
  }

  /// <summary>
  /// Runs once per hover: it shows the hovered item's tooltip if the item has text, or hides this
  /// panel's own tooltip, and in both cases disposes the timer so it does not tick again.
  /// </summary>
  void OnToolTipTimerTick(object sender, EventArgs e) {
    if (hoverIndex >= 0) {
      Group group;
      var item = GetItem(hoverIndex, out group);
      var text = item.Text;
      if (!string.IsNullOrEmpty(text)) {
        ShowToolTip(item.DisplayText);
        toolTipShown = true;
        StopToolTipTimer();
        return;
      }
    }
    // Only a tooltip this panel created is hidden here; a borrowed menu tooltip is left as is.
    toolTip?.Hide(Parent);
    toolTipShown = false;
    StopToolTipTimer();
  }

  /// <summary>
  /// Coordinates are relative to Parent, so the panel's Location is added to the item bounds.
  /// Example: Location (4,20) and bounds (45,3,45,45) place the tip at x 49, y 20 + 48 + 11 = 79, a
  /// quarter cell below the item.
  /// </summary>
  void ShowToolTip(string text) {
    var bounds = GetItemBounds(hoverIndex);
    var location = Location;
    CurrentToolTip.Show(text, Parent, location.X + bounds.X, location.Y + bounds.Bottom + bounds.Height / 4);
  }

  /// <summary>
  /// The timer is created lazily and reused; Stop then Start restarts the countdown so the delay
  /// runs from the latest hover change.
  /// </summary>
  void StartToolTipTimer() {
    var timer = toolTipTimer;
    if (timer == null) {
      timer = new Timer { Interval = ToolTipDelay };
      timer.Tick += OnToolTipTimerTick;
      toolTipTimer = timer;
    }
    timer.Stop();
    timer.Start();
  }

  /// <summary>
  /// Disposes the timer and clears the field rather than stopping it, so the next StartToolTipTimer
  /// builds a fresh one.
  /// </summary>
  void StopToolTipTimer() {
    var timer = toolTipTimer;
    if (timer != null) {
      toolTipTimer = null;
      timer.Dispose();
    }
  }

  /// <summary>
  /// Only the tooltip created by this panel is disposed, and the timer is torn down before the base
  /// control goes.
  /// </summary>
  protected override void Dispose(bool disposing) {
    var current = toolTip;
    if (current != null) {
      toolTip = null;
      current.Dispose();
    }
    StopToolTipTimer();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Each layout-affecting setter clears preferredSizeValid so GetPreferredSize measures again.
  /// </summary>
  public List<Group> Groups {
    get {
      return groups;
    }
    set {
      groups = value;
      preferredSizeValid = false;
    }
  }

  public int ColumnCount {
    get {
      return columnCount;
    }
    set {
      columnCount = value;
      preferredSizeValid = false;
    }
  }

  public Size ItemSize {
    get {
      return itemSize;
    }
    set {
      itemSize = value;
      preferredSizeValid = false;
    }
  }

  /// <summary>
  /// Clears both indices directly, without the tooltip handling or repaint done by the HoverIndex
  /// and HighlightIndex setters.
  /// </summary>
  internal void ResetIndices() {
    highlightIndex = hoverIndex = -1;
  }

  /// <summary>
  /// Subtracts each group's full count, hidden groups and hidden items included, until the index
  /// falls inside a group. Example: counts 3 and 4 with index 5 give 5 − 3 = 2, the third item of
  /// the second group. Past the end, both the item and group come back null.
  /// </summary>
  GalleryItem GetItem(int index, out Group group) {
    var groupList = Groups;
    for (int groupIndex = 0, groupCount = groupList.Count; groupIndex < groupCount; ++groupIndex) {
      group = groupList[groupIndex];
      var itemCount = group.Count;
      if (index >= itemCount)
        index -= itemCount;
      else
        return group[index];
    }

    group = null;
    return null;
  }

  /// <summary>
  /// Replays the layout from the top at Padding.Left and returns the flat index of the visible cell
  /// containing the point, or -1. Hidden groups advance the index by their count; hidden items
  /// advance the index but take no cell.
  /// </summary>
  int HitTest(int x, int y) {
    var groupList = Groups;
    var groupCount = groupList.Count;
    var index = 0;
    var top = 0;
    var columns = ColumnCount;
    var scale = DPIUtils.ScaleFactor;
    var itemWidth = (int)Math.Round(ItemSize.Width * scale, MidpointRounding.AwayFromZero);
    var itemHeight = (int)Math.Round(ItemSize.Height * scale, MidpointRounding.AwayFromZero);
    var left = Padding.Left;
    for (var groupIndex = 0; groupIndex < groupCount; ++groupIndex) {
      var group = groupList[groupIndex];
      if (!group.Visible) {
        index += group.Count;
        continue;
      }
      var itemLeft = left;
      var column = 0;
      // A titled group takes a header row, plus a 2-pixel gap unless it is the first group in the
      // list; an untitled later group takes 3 pixels.
      if (!string.IsNullOrEmpty(group.Text)) {
        if (groupIndex != 0)
          top += 2;
        top += itemHeight;
      } else if (groupIndex != 0)
        top += 3;
      for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; ++itemIndex) {
        var item = group[itemIndex];
        if (item.Visible) {
          // Half-open bounds put a point on a shared edge into the cell to its right or below, so
          // no point matches two cells.
          if (itemLeft <= x && x < itemLeft + itemWidth && top <= y && y < top + itemHeight)
            return index;

          if ((++column) == columns) {
            column = 0;
            itemLeft = left;
            top += itemHeight;
          } else
            itemLeft += itemWidth;
        }
        index++;
      }
      if (column != 0 && column != columns)
        top += itemHeight;
    }
    return -1;
  }

  /// <summary>
  /// Same value does nothing; a negative value or an item without text hides the tooltip and drops
  /// the timer; otherwise the tooltip moves at once if one is up, or the delay starts. Every change
  /// repaints for the hover box.
  /// </summary>
  int HoverIndex {
    get {
      return hoverIndex;
    }
    set {
      if (hoverIndex == value)
        return;

      if ((hoverIndex = value) < 0) {
        CurrentToolTip.Hide(Parent);
        StopToolTipTimer();
        toolTipShown = false;
      } else {
        Group group;
        var item = GetItem(value, out group);
        var text = item.Text;
        if (string.IsNullOrEmpty(text)) {
          CurrentToolTip.Hide(Parent);
          StopToolTipTimer();
          toolTipShown = false;
        } else if (toolTipShown)
          ShowToolTip(item.DisplayText);
        else
          StartToolTipTimer();
      }
      Invalidate();
    }
  }

  /// <summary>
  /// Over an item, the keyboard highlight is dropped in favour of hover; off all items, a highlight
  /// is cleared first, and the hover only on a later move with no highlight left.
  /// </summary>
  protected override void OnMouseMove(MouseEventArgs e) {
    var index = HitTest(e.X, e.Y);
    if (index < 0) {
      if (highlightIndex != -1) {
        highlightIndex = -1;
        Invalidate();
      } else
        HoverIndex = -1;
    } else {
      highlightIndex = -1;
      HoverIndex = index;
    }
  }

  /// <summary>
  /// Searches the parent menu's items for the ToolStripGallery whose Gallery is this panel; null
  /// when the parent is another control or no item matches.
  /// </summary>
  ToolStripGallery OwnerGallery {
    get {
      var menu = this.Parent as ContextMenuStripEx;
      if (menu != null) {
        foreach (ToolStripItem item in menu.Items) {
          var gallery = item as ToolStripGallery;
          if (gallery != null && gallery.Gallery == this)
            return gallery;
        }
      }
      return null;
    }
  }

  protected override void OnMouseEnter(EventArgs e) {
    base.OnMouseEnter(e);
    // Focus is taken only when hosted by a gallery in a ContextMenuStripEx, so keys then reach
    // this panel instead of the menu.
    if (!this.Focused && OwnerGallery != null)
      this.Focus();
  }

  protected override void OnMouseLeave(EventArgs e) {
    base.OnMouseLeave(e);
    if (highlightIndex != -1 || hoverIndex != -1) {
      // The chained assignment runs the HoverIndex setter, which hides the tooltip, before
      // highlightIndex gets -1.
      highlightIndex = HoverIndex = -1;
      Invalidate();
    }
    if (this.Focused) {
      var menu = this.Parent as ContextMenuStripEx;
      // Hands focus back to the parent menu so its own keyboard handling resumes after the mouse
      // leaves.
      if (menu != null)
        menu.Focus();
    }
  }

  protected override void OnMouseClick(MouseEventArgs e) {
    base.OnMouseClick(e);
    // With no subscriber or a disabled panel, clicks do nothing; clicks between cells give -1 and
    // are ignored.
    if (Enabled && ValueChosen != null) {
      var index = HitTest(e.X, e.Y);
      if (index >= 0)
        RaiseValueChosen(index);
    }
  }

  protected override void OnKeyDown(KeyEventArgs e) {
    base.OnKeyDown(e);
    // Only Enter and Space go on; every other key returns after the base handling.
    switch (e.KeyCode) {
      default: 
      return;
      case Keys.Enter: 
      case Keys.Space: 
        break;
    }
    if (Enabled && ValueChosen != null) {
      // The keyboard highlight wins over the mouse hover when both could apply.
      var index = HighlightIndex;
      if (index == -1)
        index = HoverIndex;
      if (index >= 0)
        RaiseValueChosen(index);
    }
  }

  void RaiseValueChosen(int index) {
    Group group;
    var item = GetItem(index, out group);
    // A disabled item raises nothing; the event carries the item's Name, not its index.
    if (item.Enabled) {
      var args = new QueryValueEventArgs(item.Name);
      ValueChosen(this, args);
    }
  }

  public event EventHandler<QueryValueEventArgs> ValueChosen;

  /// <summary>
  /// Arrow navigation starts from the hovered item when there is one, else from the keyboard
  /// highlight.
  /// </summary>
  int CurrentIndex {
    get {
      var index = hoverIndex;
      return index == -1 ? highlightIndex : index;
    }
  }

  internal int HighlightIndex {
    get {
      return highlightIndex;
    }
    set {
      if (highlightIndex == value)
        return;

      // Setting a real highlight clears the hover through its setter, which also hides the
      // tooltip; setting -1 leaves the hover alone.
      if ((highlightIndex = value) >= 0)
        HoverIndex = -1;
      Invalidate();
    }
  }

  /// <summary>
  /// Returns the row of a flat index and, through column, how many visible items precede it in that
  /// row; the row number grows after every visible group, so each group starts a new row. Example:
  /// 3 columns and one group of 5 visible items put index 4 at row 1, column 1. An index not found
  /// gives -1 for both.
  /// </summary>
  int GetRow(int index, out int column) {
    var current = -1;
    var row = 0;
    for (int groupIndex = 0, groupCount = this.Groups.Count; groupIndex < groupCount; ++groupIndex) {
      var group = this.Groups[groupIndex];
      if (!group.Visible) {
        current += group.Count;
        continue;
      }

      column = 0;
      for (int itemCount = group.Count, itemIndex = 0; itemIndex < itemCount; ++itemIndex) {
        current++;
        if (current == index)
          return row;

        var item = group[itemIndex];
        if (item.Visible && (++column) == ColumnCount) {
          row++;
          column = 0;
        }
      }
      if (column != ColumnCount)
        row++;
    }
    column = -1;
    return -1;
  }

  /// <summary>
  /// Notes the row and column when the walk passes the index, then returns the first later visible
  /// item in a greater row with the same column, or -1 when none exists, as under a short last row.
  /// </summary>
  int GetIndexBelow(int index) {
    var current = -1;
    var row = 0;
    // With no current item (index -1) the target is column 0, row -1, so the first visible item in
    // column 0 is returned; otherwise row -2 blocks every match until the index is reached.
    var targetColumn = (index >= 0 ? -1 : 0);
    var targetRow = (index >= 0 ? -2 : -1);
    for (int groupIndex = 0, groupCount = this.Groups.Count; groupIndex < groupCount; ++groupIndex) {
      var group = this.Groups[groupIndex];
      if (!group.Visible) {
        current += group.Count;
        continue;
      }

      var column = 0;
      for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; ++itemIndex) {
        current++;
        if (current == index) {
          targetColumn = column;
          targetRow = row;
        }

        var item = group[itemIndex];
        if (item.Visible) {
          if (targetRow > -2 && row > targetRow && column == targetColumn)
            return current;

          if ((++column) == ColumnCount) {
            row++;
            column = 0;
          }
        }
      }
      if (column != ColumnCount)
        row++;
    }
    return -1;
  }

  /// <summary>
  /// With no current item, starts from the total item count and walks backwards to the last visible
  /// item; 3 and 2 visible items give index 4.
  /// </summary>
  int GetIndexAbove(int index) {
    if (index == -1) {
      index = 0;
      for (int groupIndex = 0, groupCount = this.Groups.Count; groupIndex < groupCount; ++groupIndex)
        index += this.Groups[groupIndex].Count;

      for (var groupIndex = this.Groups.Count - 1; groupIndex >= 0; --groupIndex) {
        var group = this.Groups[groupIndex];
        if (!group.Visible) {
          index -= group.Count;
          continue;
        }

        for (var itemIndex = group.Count - 1; itemIndex >= 0; --itemIndex) {
          index--;
          var item = group[itemIndex];
          if (item.Visible)
            return index;
        }
      }
    } else {
      int column;
      // Only the column matters here; the loop then steps back through earlier flat indices, and
      // the nearest one in the same column is in a row above.
      GetRow(index, out column);
      while ((--index) >= 0) {
        int otherColumn;
        Group group;
        GetRow(index, out otherColumn);
        // Hidden items also get a column from GetRow, so the Visible check keeps them from being
        // chosen.
        if (otherColumn == column && GetItem(index, out group).Visible)
          return index;
      }
    }
    return -1;
  }

  /// <summary>
  /// Returns the next visible item after index in its row; once the walk has moved beyond that row
  /// it returns the row's first visible item instead, so Right wraps within a row. Example: with a
  /// full row of 6, 7, 8 followed by more items, Right from 8 gives 6.
  /// </summary>
  int GetIndexRight(int index) {
    if (index >= 0) {
      var current = -1;
      var row = 0;
      int targetRow, column;
      targetRow = GetRow(index, out column);
      // Remembers the row's first visible item as the wrap-around target.
      var firstInRow = -1;
      for (int groupIndex = 0, groupCount = this.Groups.Count; groupIndex < groupCount; ++groupIndex) {
        var group = this.Groups[groupIndex];
        if (!group.Visible) {
          current += group.Count;
          continue;
        }

        var position = 0;
        for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; ++itemIndex) {
          current++;
          var item = group[itemIndex];
          if (!item.Visible)
            continue;

          if (row == targetRow) {
            if (current > index)
              return current;

            if (firstInRow == -1)
              firstInRow = current;
          }
          if ((++position) == ColumnCount) {
            if (current > index)
              return firstInRow;

            row++;
            position = 0;
          }
        }
        if (position != ColumnCount) {
          if (current > index)
            return firstInRow;
          row++;
        }
      }
    }
    return -1;
  }

  /// <summary>
  /// Returns the visible item one column to the left in the same row; from column 0 nothing
  /// matches, so the walk returns the row's last visible item instead. Example: 3 columns, row 3,
  /// 4, 5, Left from 3 gives 5.
  /// </summary>
  int GetIndexLeft(int index) {
    if (index >= 0) {
      var current = -1;
      var row = 0;
      int targetRow, column;
      targetRow = GetRow(index, out column);
      for (int groupIndex = 0, groupCount = this.Groups.Count; groupIndex < groupCount; ++groupIndex) {
        var group = this.Groups[groupIndex];
        if (!group.Visible) {
          current += group.Count;
          continue;
        }

        var position = 0;
        var itemCount = group.Count;
        for (int itemIndex = 0; itemIndex < itemCount; ++itemIndex) {
          current++;
          var item = group[itemIndex];
          if (!item.Visible)
            continue;

          // position counts visible items before current in the row, so position + 1 == column
          // picks the cell just left of the target.
          if (row == targetRow && position + 1 == column)
            return current;

          if ((++position) == ColumnCount) {
            if (row == targetRow)
              return current;

            row++;
            position = 0;
          }
        }
        if (position != ColumnCount) {
          if (row == targetRow) {
            // At the end of a partial target row, steps current back over trailing hidden items to
            // the last visible one.
            while (!group[--itemCount].Visible)
              current--;
            return current;
          }
          row++;
        }
      }
    }
    return -1;
  }

  /// <summary>
  /// Arrow keys move the highlight from CurrentIndex; the key is consumed only when a valid item
  /// was found, otherwise the highlight becomes -1 and the key goes on to the base handling.
  /// </summary>
  protected override bool ProcessDialogKey(Keys keyData) {
    switch (keyData) {
      case  Keys.Down: 
        HighlightIndex = GetIndexBelow(CurrentIndex);
      break;
      case  Keys.Up: 
        HighlightIndex = GetIndexAbove(CurrentIndex);
      break;
      case  Keys.Left: 
        HighlightIndex = GetIndexLeft(CurrentIndex);
      break;
      case  Keys.Right: 
        HighlightIndex = GetIndexRight(CurrentIndex);
      break;
      default: 
      return base.ProcessDialogKey(keyData);
    }
    if (HighlightIndex >= 0)
      return true;

    return base.ProcessDialogKey(keyData);
  }

  protected override void OnGotFocus(EventArgs e) {
    base.OnGotFocus(e);
    // Only on arrival with no highlight: the parent menu's last dialog key picks the last visible
    // item for Up or the first for Down; other keys leave nothing highlighted.
    if (HighlightIndex == -1) {
      var menu = this.Parent as ContextMenuStripEx;
      if (menu != null) {
        switch (menu.lastDialogKey) {
          case  Keys.Up: 
            HighlightIndex = LastVisibleIndex;
          return;
          case  Keys.Down: 
            HighlightIndex = FirstVisibleIndex;
          return;
        }
      }
    }
  }

  /// <summary>
  /// Flat index of the first visible item in a visible group, counting hidden items and groups
  /// before it; -1 when none.
  /// </summary>
  int FirstVisibleIndex {
    get {
      var index = 0;
      foreach (var group in Groups) {
        if (!group.Visible) {
          index += group.Count;
          continue;
        }

        for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; ++itemIndex) {
          var item = group[itemIndex];
          if (item.Visible)
            return index;
          index++;
        }
      }
      return -1;
    }
  }

  int LastVisibleIndex {
    get {
      // Starts at -1 and increments before each item, so index equals the flat index of the item
      // being examined.
      var index = -1;
      var last = -1;
      foreach (var group in Groups) {
        if (!group.Visible) {
          index += group.Count;
          continue;
        }

        for (int itemCount = group.Count, itemIndex = 0; itemIndex < itemCount; ++itemIndex) {
          index++;
          var item = group[itemIndex];
          if (item.Visible)
            last = index;
        }
      }
      return last;
    }
  }

  /// <summary>
  /// Takes colours from the parent menu's professional renderer when it has one, otherwise from
  /// SpreadColorTable and the panel's own colours; then fills the whole client area and draws
  /// separators, bold headers and each visible item, centred in its cell.
  /// </summary>
  protected override void OnPaint(PaintEventArgs e) {
    Color textColor, separatorColor;
    Brush backBrush;
    var parent = Parent;
    ProfessionalColorTable colorTable = null;
    Font headerFont;
    var menu = parent as ContextMenuStripEx;
    var renderer = menu != null ? menu.Renderer as ToolStripProfessionalRenderer : null;
    if (renderer != null) {
      colorTable = renderer.ColorTable;
      backBrush = new SolidBrush(colorTable.ToolStripDropDownBackground);
      textColor = SystemColors.MenuText;
      separatorColor = colorTable.SeparatorDark;
      var ownerItem = menu.OwnerItem as DropDownMenuItemEx;
      headerFont = new Font(ownerItem != null ? ownerItem.RootFont : Font, FontStyle.Bold);
    } else {
      colorTable = SpreadColorTable.DefaultTable;
      // A transparent back colour is replaced with the parent's, because the Opaque style means
      // nothing underneath is painted first.
      backBrush = new SolidBrush(BackColor == Color.Transparent ? parent.BackColor : BackColor);
      textColor = ForeColor;
      separatorColor = SystemColors.ControlDark;
      headerFont = new Font(Font, FontStyle.Bold);
    }

    var graphics = e.Graphics;
    var width = Width;
    var height = Height;
    graphics.FillRectangle(backBrush, 0, 0, width, height);
    backBrush.Dispose();

    var scale = DPIUtils.ScaleFactor;
    var itemWidth = (int)Math.Round(ItemSize.Width * scale, MidpointRounding.AwayFromZero);
    var itemHeight = (int)Math.Round(ItemSize.Height * scale, MidpointRounding.AwayFromZero);

    var textWidth = width;
    var groupList = Groups;
    var groupCount = groupList.Count;
    // A separator is drawn only before a second or later visible group, which needs more than one
    // group, so the pen exists only then.
    var separatorPen = groupCount > 1 ? new Pen(separatorColor, 1) : null;
    var halfPixel = 0.5f;
    var left = Padding.Left;
    var disabledAttributes = Enabled ? null : SpreadMenuRenderer.CreateGrayscaleAttributes();
    var itemAttributes = disabledAttributes;
    var firstGroup = true;
    var index = 0;
    var top = 0;
    var columns = ColumnCount;
    for (var groupIndex = 0; groupIndex < groupCount; groupIndex++) {
      var group = groupList[groupIndex];
      if (!group.Visible) {
        index += group.Count;
        continue;
      }

      var itemLeft = left;
      var column = 0;
      if (firstGroup) {
        firstGroup = false;
      } else {
        // The extra half pixel centres the 1-pixel pen on a pixel row one below the current top.
        var lineY = top + 1 + halfPixel;
        graphics.DrawLine(separatorPen, 0f, lineY, width, lineY);
        top += 2;
      }

      var text = group.Text;
      if (string.IsNullOrEmpty(text)) {
        top++;
      } else {
        // The header's left edge lines up with the left edge of the first item's image inside its
        // cell; the text may run the full control width.
        TextRenderer.DrawText(graphics, text, headerFont, new Rectangle(itemLeft + (itemWidth - group[0].Image.Width) / 2, top, textWidth, itemHeight), textColor, Color.Empty, TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.PreserveGraphicsClipping);
        top += itemHeight;
      }

      for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; itemIndex++) {
        var item = group[itemIndex];
        if (item.Visible) {
          ImageAttributes attributes;
          // In an enabled panel, disabled items share one grayscale attribute set created on first
          // need; in a disabled panel every item uses the one created up front.
          if (disabledAttributes == null) {
            if (item.Enabled)
              attributes = null;
            else {
              if (itemAttributes == null)
                itemAttributes = SpreadMenuRenderer.CreateGrayscaleAttributes();
              attributes = itemAttributes;
            }
          } else
            attributes = disabledAttributes;

          var image = item.Image;
          var imageSize = image.Size;
          // Only items drawn without attributes, meaning enabled items in an enabled panel, get
          // the hover or highlight box.
          if (attributes == null) {
            var highlighted = highlightIndex == index;
            var hovered = hoverIndex == index;
            if (highlighted || hovered) {
              var selectedColor = colorTable.MenuItemSelected;
              var selectedBrush = new SolidBrush(selectedColor);
              graphics.FillRectangle(selectedBrush, itemLeft, top, itemWidth, itemHeight);
              selectedBrush.Dispose();

              var borderColor = colorTable.MenuItemBorder;
              // The border pen is the rounded scale wide; at scale 2 the inset and rounded inset
              // are both 1, giving a 2-pixel outline one pixel inside the cell.
              var borderPen = new Pen(borderColor, (int)Math.Round((double)scale, MidpointRounding.AwayFromZero));
              var inset = (int)(scale / 2);
              var roundedInset = (int)Math.Round((double)(scale / 2), MidpointRounding.AwayFromZero);
              graphics.DrawRectangle(borderPen, itemLeft + inset, top + inset, itemWidth - roundedInset - inset, itemHeight - roundedInset - inset);
              borderPen.Dispose();
            }
            // Images are drawn at their own size, not scaled to the DPI factor, and centred in the
            // cell.
            graphics.DrawImageUnscaledAndClipped(image, new Rectangle(itemLeft + (itemWidth - imageSize.Width) / 2, top + (itemHeight - imageSize.Height) / 2, imageSize.Width, imageSize.Height));
          } else
            graphics.DrawImage(image, new Rectangle(itemLeft + (itemWidth - imageSize.Width) / 2, top + (itemHeight - imageSize.Height) / 2, imageSize.Width, imageSize.Height), 0, 0, imageSize.Width, imageSize.Height, GraphicsUnit.Pixel, attributes);

          if ((++column) == columns) {
            column = 0;
            itemLeft = left;
            top += itemHeight;
          }
          else
            itemLeft += itemWidth;
        }
        index++;
      }

      if (column != 0)
        top += itemHeight;
    }
    // itemAttributes equals disabledAttributes when the panel is disabled, so this one call frees
    // whichever set was made.
    itemAttributes?.Dispose();
    headerFont.Dispose();
    separatorPen?.Dispose();
  }

  /// <summary>
  /// Repeats OnPaint's vertical steps (2 pixels before each later visible group, 1 for an untitled
  /// group, an item height for a header) to give the cell of a visible item; hidden or out-of-range
  /// indices give Rectangle.Empty.
  /// </summary>
  Rectangle GetItemBounds(int index) {
    var groupList = this.Groups;
    var groupCount = groupList.Count;
    var left = Padding.Left;
    var firstGroup = true;
    var scale = DPIUtils.ScaleFactor;
    var itemWidth = (int)Math.Round(ItemSize.Width * scale, MidpointRounding.AwayFromZero);
    var itemHeight = (int)Math.Round(ItemSize.Height * scale, MidpointRounding.AwayFromZero);
    var current = 0;
    var top = 0;
    var columns = ColumnCount;
    for (int groupIndex = 0; groupIndex < groupCount; ++groupIndex) {
      var group = groupList[groupIndex];
      if (!group.Visible) {
        current += group.Count;
        continue;
      }

      var itemLeft = left;
      var column = 0;
      if (!firstGroup)
        top += 2;
      else 
        firstGroup = false;
      if (string.IsNullOrEmpty(group.Text))
        top++;
      else
        top += itemHeight;
      var itemCount = group.Count;
      for (int itemIndex = 0; itemIndex < itemCount; ++itemIndex) {
        var item = group[itemIndex];
        if (item.Visible) {
          if (current == index)
            return new Rectangle(itemLeft, top, itemWidth, itemHeight);
          if ((++column) == columns) {
            column = 0;
            itemLeft = left;
            top += itemHeight;
          } else 
            itemLeft += itemWidth;
        }
        ++current;
      }
      if (column != 0)
        top += itemHeight;
    }
    return Rectangle.Empty;
  }

  protected override bool ProcessMnemonic(char charCode) {
    // A mnemonic key chooses the item at once rather than only highlighting it.
    return TryActivateMnemonic(charCode, false);
  }

  /// <summary>
  /// Finds the first visible, enabled item in a visible group whose Mnemonic equals the upper-cased
  /// character. With highlightOnly it focuses and highlights that item; otherwise it raises
  /// ValueChosen when there is a subscriber. A match returns true even when nothing is raised.
  /// </summary>
  internal bool TryActivateMnemonic(char charCode, bool highlightOnly) {
    var index = 0;
    charCode = char.ToUpperInvariant(charCode);
    foreach (var group in groups) {
      if (!group.Visible) {
        index += group.Count;
        continue;
      }

      for (int itemIndex = 0, itemCount = group.Count; itemIndex < itemCount; ++itemIndex) {
        var item = group[itemIndex];
        // Skipped items still advance index so it stays the flat index the other methods use.
        if (!item.Visible || !item.Enabled || item.Mnemonic != charCode) {
          ++index;
          continue;
        }

        if (highlightOnly) {
          if (!Focused)
            Focus();
          HighlightIndex = index;
        } else if (ValueChosen != null)
          RaiseValueChosen(index);

        return true;
      }
    }
    return false;
  }
}
