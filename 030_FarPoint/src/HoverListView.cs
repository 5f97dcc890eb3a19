/*
 * Owner-drawn single-select list view that paints each item as a picture over a tile with cut
 * corners, whose fill depends on hover, selection and focus. It also paints group header bars over
 * the control after each base paint and shows a tool tip for the item under the cursor. Mouse
 * moves update HoverIndex and repaint the old and new items at once through RedrawItem, which
 * reaches HandleDrawItem via OnDrawItem; PaintItem then picks one of four backgrounds.
 * SelectionJustChanged is set on every selection change and holds back the hot look and the tool
 * tip until LastHoverIndex moves to a different item. WndProc drops some messages, lets another
 * through only while mouseDownEnabled is set, and PreProcessMessage handles four key codes that
 * move the single selection.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
internal class HoverListView : ListView
{
	private const string ColumnText = "A";

	/// <summary>
	/// Sizes at a scale factor of 1; ScaleControl multiplies the same values by the horizontal
	/// scale factor into the fields below.
	/// </summary>
	private const int DefaultImageWidth = 48;

	private const int DefaultImageHeight = 48;

	private const int DefaultToolTipOffset = 22;

	private const int DefaultClassicTileWidth = 43;

	private const int DefaultClassicTileHeight = 53;

	private const int DefaultClassicSpacing = 21;

	private const int DefaultItemPadding = 33;

	private const int DefaultTileWidth = 42;

	private const int DefaultTileHeight = 56;

	private const int DefaultItemSpacing = 21;

	private const int DefaultHeaderHeight = 21;

	private int imageWidth = DefaultImageWidth;

	private int imageHeight = DefaultImageHeight;

	private int toolTipOffset = DefaultToolTipOffset;

	private int classicTileWidth = DefaultClassicTileWidth;

	private int classicTileHeight = DefaultClassicTileHeight;

	private int classicSpacing = DefaultClassicSpacing;

	private int itemPadding = DefaultItemPadding;

	private int tileWidth = DefaultTileWidth;

	private int tileHeight = DefaultTileHeight;

	private int itemSpacing = DefaultItemSpacing;

	private int headerHeight = DefaultHeaderHeight;

	/// <summary>
	/// Cache for GetGroupGap, set by DrawGroupHeaders only once a positive gap has been measured;
	/// after that the gap is never measured again.
	/// </summary>
	private bool groupGapKnown;

	private int groupGap;

	private Color defaultHeaderTextColor = Color.FromArgb(210, 0, 12, 110);

	private Font defaultFont = new Font("Tahoma", 8f, FontStyle.Bold);

	private Color defaultHeaderBackColor = Color.FromArgb(221, 231, 238);

	/// <summary>
	/// Created on the first mouse move or hover, so it can still be null when HandleMouseLeave
	/// runs.
	/// </summary>
	private ToolTipWindow toolTip;

	/// <summary>
	/// Item currently drawn with the hot look, or -1 for none; it is checked against Items.Count
	/// before use because items may have been removed since it was set.
	/// </summary>
	private int hoverIndex;

	/// <summary>
	/// Last item painted with the hot background; starts at 0, and WndProc selects it when a
	/// passed-through left press leaves nothing selected.
	/// </summary>
	private int lastHotIndex;

	/// <summary>
	/// Gates whether one mouse message reaches the base control: false on entry and over empty
	/// space, true over an item and after the cursor leaves.
	/// </summary>
	private bool mouseDownEnabled;

	private Color headerTextColor;

	private Font headerFont;

	private Color headerBackColor;

	/// <summary>
	/// Never given images here; only its ImageSize matters, making the native layout space items by
	/// tileWidth and tileHeight or the classic sizes.
	/// </summary>
	private ImageList smallImageList;

	private Color hotBorderColor = Color.FromArgb(182, 157, 115);

	private Color selectedBorderColor = Color.FromArgb(167, 142, 102);

	/// <summary>
	/// Pictures are looked up by item index, not by ListViewItem.ImageIndex; while this is null
	/// HandleDrawItem paints nothing.
	/// </summary>
	private ImageList itemImageList;

	/// <summary>
	/// Stops shared by all three gradients, so each colour array must also hold four entries, since
	/// ColorBlend needs equal lengths; the close stops at 0.45 and 0.48 give a sharp change just
	/// above the middle.
	/// </summary>
	private float[] blendPositions = new float[4]
	{
		0f,
		0.45f,
		0.48f,
		1f
	};

	/// <summary>
	/// Each entry is Orange mixed toward white by Blend: Blend(70, Orange) gives (255, 230, 185), a
	/// pale tint, while Blend(240, Orange) gives (255, 170, 15), close to full orange.
	/// </summary>
	private Color[] hotColors = new Color[4]
	{
		Blend(70f, Color.Orange),
		Blend(120f, Color.Orange),
		Blend(140f, Color.Orange),
		Blend(120f, Color.Orange)
	};

	private Color[] selectedColors = new Color[4]
	{
		Blend(240f, Color.Orange),
		Blend(150f, Color.Orange),
		Blend(140f, Color.Orange),
		Blend(100f, Color.Orange)
	};

	private Color[] hotSelectedColors = new Color[4]
	{
		Blend(240f, Color.Orange),
		Blend(240f, Color.Orange),
		Blend(210f, Color.Orange),
		Blend(150f, Color.Orange)
	};

	private Point mousePoint = Point.Empty;

	private bool selectionJustChanged;

	/// <summary>
	/// Item whose tool tip text is loaded; -1 until the first item is hovered.
	/// </summary>
	private int lastHoverIndex = -1;

	public int HoverIndex
	{
		get
		{
			return hoverIndex;
		}
		set
		{
			if (hoverIndex != value)
			{
				hoverIndex = value;
			}
		}
	}

	public int LastHoverIndex
	{
		get
		{
			return lastHoverIndex;
		}
		set
		{
			if (lastHoverIndex != value)
			{
				lastHoverIndex = value;
				// Reaching a different item ends the hold started by OnSelectedIndexChanged, so
				// the hot look and tool tip return; staying on the just-clicked item keeps them
				// held back.
				if (lastHoverIndex != -1)
				{
					SelectionJustChanged = false;
				}
			}
		}
	}

	private event EventHandler itemClicked;

	/// <summary>
	/// Handlers are added and removed without a lock: each pass reads the field, builds the new
	/// delegate and stores it only if the field is still unchanged, retrying otherwise.
	/// </summary>
	public event EventHandler ItemClicked
	{
		add
		{
			EventHandler eventHandler = this.itemClicked;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.itemClicked, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = this.itemClicked;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.itemClicked, value2, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
	}

	/// <summary>
	/// Turns on owner drawing and subscribes the paint and mouse handlers; HoverIndex starts at -1
	/// so no item is hot.
	/// </summary>
	public HoverListView()
	{
		HoverIndex = -1;
		DrawItem += HandleDrawItem;
		MouseMove += HandleMouseMove;
		MouseLeave += HandleMouseLeave;
		MouseEnter += HandleMouseEnter;
		DoubleBuffered = true;
		base.OwnerDraw = true;
		base.View = View.SmallIcon;
		base.Alignment = ListViewAlignment.Default;
		base.MultiSelect = false;
		smallImageList = new ImageList();
		// OS major version 5 takes the classic tile size; 6 and every other version take the same
		// newer tile size, with the column width set to the tile height.
		switch (Environment.OSVersion.Version.Major)
		{
		case 5:
			Columns.Add("A", classicTileHeight);
			smallImageList.ImageSize = new Size(classicTileWidth, classicTileHeight);
			break;
		case 6:
			Columns.Add("A", tileHeight);
			smallImageList.ImageSize = new Size(tileWidth, tileHeight);
			break;
		default:
			Columns.Add("A", tileHeight);
			smallImageList.ImageSize = new Size(tileWidth, tileHeight);
			break;
		}
		base.SmallImageList = smallImageList;
		// One bold font serves as both the item font and the header font until HeaderFont is set.
		Font = defaultFont;
		headerBackColor = defaultHeaderBackColor;
		headerTextColor = defaultHeaderTextColor;
		headerFont = defaultFont;
	}

	/// <summary>
	/// Every size is scaled by factor.Width only, heights included, and truncated: at 1.25 the
	/// image becomes 60x60 and the tile 52x70.
	/// </summary>
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		float width = factor.Width;
		imageWidth = (int)(48f * width);
		imageHeight = (int)(48f * width);
		toolTipOffset = (int)(22f * width);
		classicTileWidth = (int)(43f * width);
		classicTileHeight = (int)(53f * width);
		classicSpacing = (int)(21f * width);
		itemPadding = (int)(33f * width);
		tileWidth = (int)(42f * width);
		tileHeight = (int)(56f * width);
		itemSpacing = (int)(21f * width);
		headerHeight = (int)(21f * width);
		// A new image list carries the scaled tile size into the native layout; major versions
		// below 5 add no column and keep the default image size.
		smallImageList = new ImageList();
		switch (Environment.OSVersion.Version.Major)
		{
		case 5:
			Columns.Add("A", classicTileHeight);
			smallImageList.ImageSize = new Size(classicTileWidth, classicTileHeight);
			break;
		default:
			if (5 < Environment.OSVersion.Version.Major)
			{
				Columns.Add("A", tileHeight);
				smallImageList.ImageSize = new Size(tileWidth, tileHeight);
			}
			break;
		}
		base.SmallImageList = smallImageList;
		// Base scaling runs after the tile sizes are in place.
		base.ScaleControl(factor, specified);
	}

	public Font HeaderFont
	{
		get
		{
			return headerFont;
		}
		set
		{
			if (headerFont != value)
			{
				headerFont = value;
			}
		}
	}

	public Color HeaderTextColor
	{
		get
		{
			return headerTextColor;
		}
		set
		{
			if (headerTextColor != value)
			{
				headerTextColor = value;
			}
		}
	}

	public Color HeaderBackColor
	{
		get
		{
			return headerBackColor;
		}
		set
		{
			if (headerBackColor != value)
			{
				headerBackColor = value;
			}
		}
	}

	public ImageList ItemImageList
	{
		get
		{
			return itemImageList;
		}
		set
		{
			if (itemImageList != value)
			{
				itemImageList = value;
			}
		}
	}

	/// <summary>
	/// Shows the hovered item's tip below the cursor, lowered by toolTipOffset, unless the
	/// selection has just changed, in which case the tip is hidden.
	/// </summary>
	protected override void OnMouseHover(EventArgs e)
	{
		if (toolTip == null)
		{
			toolTip = new ToolTipWindow(this, "");
		}
		mousePoint = PointToClient(Control.MousePosition);
		ListViewItem itemAt = GetItemAt(mousePoint.X, mousePoint.Y);
		if (itemAt != null)
		{
			if (!SelectionJustChanged)
			{
				// Text is reloaded only for an item other than the last one hovered, hiding a
				// visible tip first so it shows again with the new text.
				if (itemAt.Index != LastHoverIndex)
				{
					if (toolTip.IsShown)
					{
						toolTip.Hide();
					}
					toolTip.Text = itemAt.ToolTipText;
				}
				if (!toolTip.IsShown)
				{
					toolTip.ShowAt(Control.MousePosition.X, Control.MousePosition.Y + toolTipOffset);
				}
			}
			else
			{
				toolTip.Hide();
			}
			// Setting this can clear SelectionJustChanged (see LastHoverIndex), so a later hover
			// over another item shows its tip again.
			LastHoverIndex = itemAt.Index;
		}
		else
		{
			toolTip.Hide();
		}
		base.OnMouseHover(e);
	}

	/// <summary>
	/// Most messages go straight to the base control; some are dropped so the base never sees them,
	/// and the rest add work before or after the base call.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
		default:
			base.WndProc(ref m);
			break;
		// Group header bars are painted after the base has painted, so they sit on top of each
		// repaint.
		case 15:
			base.WndProc(ref m);
			DrawGroupHeaders();
			break;
		// Dropped without base processing.
		case 514:
			break;
		// Raises ItemClicked, with null sender and arguments, only while an item is hot; with no
		// hot item the message is dropped without reaching the base.
		case 515:
			if (HoverIndex == -1)
			{
				break;
			}
			if (this.itemClicked != null)
			{
				this.itemClicked(null, null);
			}
			base.WndProc(ref m);
			break;
		// Passed to the base only while mouseDownEnabled is set; if the base then leaves nothing
		// selected, lastHotIndex is selected and focused so the press still ends with a selection.
		case 513:
			if (!mouseDownEnabled)
			{
				break;
			}
			base.WndProc(ref m);
			if (base.SelectedIndices.Count <= 0)
			{
				base.SelectedIndices.Add(lastHotIndex);
				Items[lastHotIndex].Focused = true;
			}
			break;
		// These four messages are dropped without reaching the base.
		case 519:
			break;
		case 518:
			break;
		case 516:
			break;
		case 517:
			break;
		// The whole control is invalidated before the base handles these, so the next paint
		// redraws the full surface, header bars included.
		case 277:
		case 522:
			Invalidate();
			base.WndProc(ref m);
			break;
		case 520:
		case 521:
			base.WndProc(ref m);
			break;
		}
	}

	/// <summary>
	/// Handles one message kind while something is selected, moving the single selection for four
	/// key codes and returning true so the base never sees those keys; everything else goes to the
	/// base.
	/// </summary>
	public override bool PreProcessMessage(ref Message m)
	{
		if (m.Msg == 256 && base.SelectedIndices.Count > 0)
		{
			switch ((int)m.WParam)
			{
			case 39:
			{
				Rectangle itemRect2;
				// The hot item is cleared and its rectangle invalidated first, so no stale hover
				// highlight remains beside the keyboard selection.
				if (HoverIndex != -1)
				{
					int itemIndex2 = HoverIndex;
					HoverIndex = -1;
					itemRect2 = GetItemRect(itemIndex2);
					Invalidate(itemRect2);
				}
				// Moves to the next index in Items order; at the last item nothing changes, but
				// the key is still consumed.
				int nextIndex = base.SelectedIndices[0] + 1;
				if (Items.Count > nextIndex)
				{
					base.SelectedIndices.Clear();
					base.SelectedIndices.Add(nextIndex);
					Items[nextIndex].EnsureVisible();
					Items[nextIndex].Focused = true;
				}
				return true;
			}
			case 37:
			{
				Rectangle itemRect;
				if (HoverIndex != -1)
				{
					int itemIndex = HoverIndex;
					HoverIndex = -1;
					itemRect = GetItemRect(itemIndex);
					Invalidate(itemRect);
				}
				// At index 0 the selection stays where it is, and the key is still consumed.
				int previousIndex = base.SelectedIndices[0] - 1;
				if (previousIndex >= 0)
				{
					ClearSelection();
					base.SelectedIndices.Add(previousIndex);
					Items[previousIndex].EnsureVisible();
					Items[previousIndex].Focused = true;
				}
				return true;
			}
			case 40:
			{
				Rectangle itemRect3;
				if (HoverIndex != -1)
				{
					int itemIndex3 = HoverIndex;
					HoverIndex = -1;
					itemRect3 = GetItemRect(itemIndex3);
					Invalidate(itemRect3);
				}
				// FindNextInColumn wraps to the top of the column; with no other item in that
				// column it returns -1 and the selection is unchanged.
				int belowIndex = FindNextInColumn(base.SelectedIndices[0]);
				if (belowIndex != -1)
				{
					for (int i = 0; i < Items.Count; i++)
					{
						Items[i].Selected = false;
					}
					base.SelectedIndices.Add(belowIndex);
					Items[belowIndex].EnsureVisible();
					Items[belowIndex].Focused = true;
				}
				return true;
			}
			case 38:
			{
				Rectangle itemRect4;
				if (HoverIndex != -1)
				{
					int itemIndex4 = HoverIndex;
					HoverIndex = -1;
					itemRect4 = GetItemRect(itemIndex4);
					Invalidate(itemRect4);
				}
				// FindPreviousInColumn wraps to the bottom of the column, returning -1 when the
				// column holds only this item.
				int aboveIndex = FindPreviousInColumn(base.SelectedIndices[0]);
				if (aboveIndex != -1)
				{
					for (int j = 0; j < Items.Count; j++)
					{
						Items[j].Selected = false;
					}
					base.SelectedIndices.Add(aboveIndex);
					Items[aboveIndex].EnsureVisible();
					Items[aboveIndex].Focused = true;
				}
				return true;
			}
			}
		}
		return base.PreProcessMessage(ref m);
	}

	/// <summary>
	/// Clears every item's Focused flag so later paints no longer draw the focus rectangle while
	/// the control lacks focus.
	/// </summary>
	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		foreach (ListViewItem item in Items)
		{
			if (item.Focused)
			{
				item.Focused = false;
			}
		}
	}

	/// <summary>
	/// Gives focus back to the first selected item, undoing OnLostFocus.
	/// </summary>
	protected override void OnGotFocus(EventArgs e)
	{
		if (base.SelectedIndices.Count > 0)
		{
			base.SelectedItems[0].Focused = true;
		}
		base.OnGotFocus(e);
	}

	private void ClearSelection()
	{
		foreach (ListViewItem item in Items)
		{
			item.Selected = false;
		}
	}

	/// <summary>
	/// Returns the first later item with the same left edge, else the earliest earlier one, else
	/// -1. With seven items in rows of three at X 0, 50 and 100, index 1 gives 4 and index 4 wraps
	/// back to 1; only an exact Bounds.X match counts.
	/// </summary>
	private int FindNextInColumn(int index)
	{
		for (int i = index + 1; i < Items.Count; i++)
		{
			if (Items[i].Bounds.X == Items[index].Bounds.X)
			{
				return i;
			}
		}
		for (int j = 0; j < index; j++)
		{
			if (Items[j].Bounds.X == Items[index].Bounds.X)
			{
				return j;
			}
		}
		return -1;
	}

	/// <summary>
	/// Mirror of FindNextInColumn, searching backwards then wrapping from the end: in the
	/// seven-item example index 1 wraps to 4 and index 4 gives 1.
	/// </summary>
	private int FindPreviousInColumn(int index)
	{
		for (int i = index - 1; i >= 0; i--)
		{
			if (Items[i].Bounds.X == Items[index].Bounds.X)
			{
				return i;
			}
		}
		for (int j = Items.Count - 1; j > index; j--)
		{
			if (Items[j].Bounds.X == Items[index].Bounds.X)
			{
				return j;
			}
		}
		return -1;
	}

	/// <summary>
	/// Mixes each channel with white at weight alpha/255 and ignores color's own alpha, so alpha
	/// should lie in 0-255; green of Orange (165) at 120 gives (165*120 + 255*135)/255 = 212.6,
	/// truncated to 212.
	/// </summary>
	private static Color Blend(float alpha, Color color)
	{
		int r = (int)(color.R * alpha + 255f * (255f - alpha)) / 255;
		int g = (int)(color.G * alpha + 255f * (255f - alpha)) / 255;
		int b = (int)(color.B * alpha + 255f * (255f - alpha)) / 255;
		return Color.FromArgb(r, g, b);
	}

	/// <summary>
	/// Measures the vertical gap between adjacent groups from the first pair whose last and first
	/// items have consecutive indices. It returns 0 with fewer than two groups or no such pair. A
	/// pair that includes a group with no items is skipped.
	/// </summary>
	private int GetGroupGap()
	{
		// Only DrawGroupHeaders sets the cache, so before a positive gap is found this measures
		// again on every call.
		if (groupGapKnown)
		{
			return groupGap;
		}
		int count = base.Groups.Count;
		if (count < 2)
		{
			return 0;
		}
		count--;
		for (int i = 0; i < count; i++)
		{
			if (base.Groups[i].Items.Count == 0 || base.Groups[i + 1].Items.Count == 0)
			{
				continue;
			}
			ListViewItem lastItem = base.Groups[i].Items[base.Groups[i].Items.Count - 1];
			ListViewItem firstItem = base.Groups[i + 1].Items[0];
			if (lastItem.Index + 1 == firstItem.Index)
			{
				// Four pixels come off the raw distance between the groups' adjacent items: last
				// Bottom 120 and next Y 150 give 26.
				return firstItem.Bounds.Y - lastItem.Bounds.Bottom - 4;
			}
		}
		return 0;
	}

	/// <summary>
	/// For each group with items, paints a full-width bar above the group's first item, filled with
	/// headerBackColor, with the header text 10 pixels from the left edge and centred vertically;
	/// empty groups get no bar.
	/// </summary>
	private void DrawGroupHeaders()
	{
		foreach (ListViewGroup group in base.Groups)
		{
			if (group.Items.Count <= 0)
			{
				continue;
			}
			Rectangle bounds = group.Items[0].Bounds;
			bounds.X = 0;
			bounds.Width = Width;
			bool gapApplied = false;
			OperatingSystem osVersion = Environment.OSVersion;
			// The measured gap is used unless the major version is 6 or above and MajorRevision is
			// 2; a positive gap becomes the bar height and is cached.
			if (osVersion.Version.Major < 6 || osVersion.Version.MajorRevision != 2)
			{
				int gap = GetGroupGap();
				if (gap > 0)
				{
					groupGapKnown = true;
					groupGap = gap;
					// The bar fills the gap just above the item, one pixel higher than the gap
					// itself.
					bounds.Y -= groupGap + 1;
					bounds.Height = groupGap;
					gapApplied = true;
				}
			}
			// Fallback: the bar keeps the item's height and moves up by headerHeight plus a margin
			// of 6 at 120 dpi, 4 at 96 dpi, and otherwise 5 scaled by DpiX/96, so 7 at 144 dpi.
			if (!gapApplied)
			{
				using (Graphics graphics = CreateGraphics())
				{
					if (graphics.DpiX == 120f)
					{
						bounds.Y -= headerHeight + 6;
					}
					else if (graphics.DpiX == 96f)
					{
						bounds.Y -= headerHeight + 4;
					}
					else
					{
						bounds.Y -= headerHeight + (int)(5f * (graphics.DpiX / 96f));
					}
				}
			}
			// Drawn straight onto the window through its handle, not through a paint event's
			// Graphics.
			using (Graphics graphics2 = Graphics.FromHwnd(Handle))
			{
				using (SolidBrush brush = new SolidBrush(headerBackColor))
				{
					graphics2.FillRectangle(brush, bounds);
				}
				// Measured with Font but drawn with headerFont; only the vertical centring uses
				// the size, since textX is replaced by the fixed indent. With a 21-pixel bar and
				// 13-pixel text the offset is 10 - 6 = 4.
				SizeF sizeF = graphics2.MeasureString(group.Header, Font, new SizeF(bounds.Width, bounds.Height));
				int textX = bounds.Width / 2 - (int)(sizeF.Width / 2f);
				int textY = bounds.Height / 2 - (int)(sizeF.Height / 2f);
				textX = 10 + bounds.X;
				textY = bounds.Y + textY;
				using (SolidBrush brush2 = new SolidBrush(HeaderTextColor))
				{
					graphics2.DrawString(group.Header, headerFont, brush2, new PointF(textX, textY));
				}
			}
		}
	}

	/// <summary>
	/// Entering turns the gated press off until a move lands on an item.
	/// </summary>
	private void HandleMouseEnter(object sender, EventArgs e)
	{
		mouseDownEnabled = false;
	}

	/// <summary>
	/// Hides the tip, makes the gated press pass again and repaints the hot item before clearing
	/// HoverIndex.
	/// </summary>
	private void HandleMouseLeave(object sender, EventArgs e)
	{
		if (toolTip != null)
		{
			toolTip.Hide();
		}
		mouseDownEnabled = true;
		if (HoverIndex != -1 && Items.Count > HoverIndex)
		{
			RedrawItem(Items[HoverIndex]);
			HoverIndex = -1;
		}
	}

	/// <summary>
	/// On every move this updates the tip text and the hot item: over an item the gated press is
	/// enabled and, if the hot item changed, old and new items are repainted at once; over empty
	/// space the hot item is cleared and repainted and the press disabled.
	/// </summary>
	private void HandleMouseMove(object sender, MouseEventArgs e)
	{
		if (toolTip == null)
		{
			toolTip = new ToolTipWindow(this, "");
		}
		bool flag = true;
		mousePoint = PointToClient(Control.MousePosition);
		ListViewItem itemAt = GetItemAt(mousePoint.X, mousePoint.Y);
		if (itemAt != null)
		{
			if (itemAt.Index != LastHoverIndex)
			{
				if (toolTip.IsShown)
				{
					toolTip.Hide();
				}
				toolTip.Text = itemAt.ToolTipText;
			}
			LastHoverIndex = itemAt.Index;
		}
		else
		{
			toolTip.Hide();
		}
		if (itemAt != null)
		{
			mouseDownEnabled = true;
			if (HoverIndex != -1)
			{
				int previousIndex = HoverIndex;
				if (HoverIndex != itemAt.Index && Items.Count > HoverIndex)
				{
					// HoverIndex changes before the repaints so PaintItem draws the new item hot
					// and the old one plain.
					HoverIndex = itemAt.Index;
					if (Items.Count > previousIndex)
					{
						RedrawItem(Items[previousIndex]);
					}
					RedrawItem(itemAt);
				}
			}
			else
			{
				HoverIndex = itemAt.Index;
				RedrawItem(itemAt);
			}
			flag = false;
			return;
		}
		else if (HoverIndex != -1 && flag)
		{
			mouseDownEnabled = false;
			int itemIndex = HoverIndex;
			// Cleared before the repaint so the old item loses its hot look.
			HoverIndex = -1;
			flag = false;
			if (Items.Count > itemIndex)
			{
				RedrawItem(Items[itemIndex]);
			}
		}
		mouseDownEnabled = false;
	}

	/// <summary>
	/// Paints one item at once through CreateGraphics instead of invalidating; the state passed is
	/// Default, so PaintItem reads selection and focus from the item and hover from HoverIndex.
	/// </summary>
	private void RedrawItem(ListViewItem item)
	{
		using (Graphics graphics = CreateGraphics())
		{
			DrawListViewItemEventArgs e = new DrawListViewItemEventArgs(graphics, item, item.Bounds, item.Index, ListViewItemStates.Default);
			OnDrawItem(e);
		}
	}

	/// <summary>
	/// Nothing is painted while ItemImageList is null or Items is empty. The clip becomes an
	/// octagon with 2-pixel cut corners, keeping later fills and the image inside the tile shape.
	/// </summary>
	private void HandleDrawItem(object sender, DrawListViewItemEventArgs e)
	{
		if (ItemImageList == null || Items.Count == 0)
		{
			return;
		}
		Graphics graphics = e.Graphics;
		Rectangle bounds = e.Bounds;
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
		graphics.CompositingMode = CompositingMode.SourceOver;
		graphics.CompositingQuality = CompositingQuality.HighQuality;
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			int cornerSize = 2;
			AddClipPath(graphics, bounds, graphicsPath, cornerSize);
			PaintItem(graphics, graphicsPath, bounds, e, cornerSize);
		}
	}

	/// <summary>
	/// Exactly one background is chosen, hot-and-selected first; then the focus rectangle, then the
	/// image on top. The picture index is the item index and is drawn only when ItemImageList has
	/// that many images.
	/// </summary>
	private void PaintItem(Graphics graphics, GraphicsPath path, Rectangle bounds, DrawListViewItemEventArgs e, int cornerSize)
	{
		if (HoverIndex == e.ItemIndex && e.Item.Selected)
		{
			DrawHotSelectedBackground(graphics, bounds, path, cornerSize);
		}
		else if (e.Item.Selected)
		{
			DrawSelectedBackground(graphics, bounds, path, cornerSize);
		}
		else if (HoverIndex == e.ItemIndex)
		{
			DrawHotBackground(e, graphics, bounds, path);
		}
		else
		{
			DrawNormalBackground(graphics, bounds);
		}
		if (e.Item.Focused)
		{
			DrawFocus(graphics, bounds);
		}
		if (e.ItemIndex >= 0 && e.ItemIndex < ItemImageList.Images.Count)
		{
			DrawItemImage(graphics, bounds, e.ItemIndex);
		}
	}

	/// <summary>
	/// Centres the image in the tile: a 48x48 image in a 42x56 tile starts 3 pixels left of the
	/// tile and 4 below its top, and the clip trims what overflows.
	/// </summary>
	private void DrawItemImage(Graphics graphics, Rectangle bounds, int index)
	{
		int x = bounds.Left + (bounds.Width - imageWidth) / 2;
		int y = bounds.Top + (bounds.Height - imageHeight) / 2;
		ItemImageList.Draw(graphics, x, y, imageWidth, imageHeight, index);
	}

	private static void DrawFocus(Graphics graphics, Rectangle bounds)
	{
		Rectangle rectangle = new Rectangle(bounds.Location, bounds.Size);
		rectangle.Inflate(-1, -1);
		ControlPaint.DrawFocusRectangle(graphics, rectangle);
	}

	/// <summary>
	/// Paints over earlier hot or selected drawing by filling white over a rectangle one pixel
	/// larger on every side.
	/// </summary>
	private static void DrawNormalBackground(Graphics graphics, Rectangle bounds)
	{
		bounds.Inflate(1, 1);
		graphics.FillRectangle(Brushes.White, bounds);
		bounds.Inflate(-1, -1);
	}

	/// <summary>
	/// Draws nothing while SelectionJustChanged is set, leaving the earlier painting; otherwise
	/// fills the hot gradient, draws the border and records the item in lastHotIndex for WndProc.
	/// </summary>
	private void DrawHotBackground(DrawListViewItemEventArgs e, Graphics graphics, Rectangle bounds, GraphicsPath path)
	{
		if (!SelectionJustChanged)
		{
			// The white and orange given here are replaced by InterpolationColors.
			using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, Color.White, Color.Orange, LinearGradientMode.Vertical))
			{
				ColorBlend colorBlend = new ColorBlend();
				colorBlend.Positions = blendPositions;
				colorBlend.Colors = hotColors;
				linearGradientBrush.InterpolationColors = colorBlend;
				graphics.FillRectangle(linearGradientBrush, bounds);
			}
			using (Pen pen = new Pen(hotBorderColor))
			{
				DrawBorder(graphics, path, pen);
			}
			lastHotIndex = e.ItemIndex;
		}
	}

	/// <summary>
	/// After gradient and border, draws a bottom line in the last gradient colour between the cut
	/// corners and two faint lines under the top edge at alpha 80 and 30.
	/// </summary>
	private void DrawSelectedBackground(Graphics graphics, Rectangle bounds, GraphicsPath path, int cornerSize)
	{
		using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, Color.White, Color.Orange, LinearGradientMode.Vertical))
		{
			ColorBlend colorBlend = new ColorBlend();
			colorBlend.Positions = blendPositions;
			colorBlend.Colors = selectedColors;
			linearGradientBrush.InterpolationColors = colorBlend;
			graphics.FillRectangle(linearGradientBrush, bounds);
		}
		using (Pen pen = new Pen(selectedBorderColor))
		{
			DrawBorder(graphics, path, pen);
		}
		using (Pen pen2 = new Pen(selectedColors[3]))
		{
			graphics.DrawLine(pen2, new Point(bounds.Left + cornerSize, bounds.Bottom - 1), new Point(bounds.Right - cornerSize - 1, bounds.Bottom - 1));
		}
		using (Pen pen3 = new Pen(Color.FromArgb(80, selectedBorderColor)))
		{
			graphics.DrawLine(pen3, new Point(bounds.Right, bounds.Top + 1), new Point(bounds.Left, bounds.Top + 1));
		}
		using (Pen pen4 = new Pen(Color.FromArgb(30, selectedBorderColor)))
		{
			graphics.DrawLine(pen4, new Point(bounds.Right, bounds.Top + 2), new Point(bounds.Left, bounds.Top + 2));
		}
	}

	/// <summary>
	/// Rebuilds the octagon from the eight points AddClipPath placed in path, pulling the right and
	/// bottom vertices in by one pixel so the border lands on pixels inside the tile; path must
	/// hold exactly that polygon in that order.
	/// </summary>
	private static void DrawBorder(Graphics graphics, GraphicsPath path, Pen pen)
	{
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			graphicsPath.AddPolygon(new PointF[8]
			{
				path.PathPoints[0],
				new PointF(path.PathPoints[1].X, path.PathPoints[1].Y),
				new PointF(path.PathPoints[2].X, path.PathPoints[2].Y - 1f),
				new PointF(path.PathPoints[3].X - 1f, path.PathPoints[3].Y - 1f),
				new PointF(path.PathPoints[4].X - 1f, path.PathPoints[4].Y - 1f),
				new PointF(path.PathPoints[5].X - 1f, path.PathPoints[5].Y - 1f),
				new PointF(path.PathPoints[6].X - 1f, path.PathPoints[6].Y),
				path.PathPoints[7]
			});
			graphics.DrawPath(pen, graphicsPath);
		}
	}

	/// <summary>
	/// Same steps as DrawSelectedBackground with hotSelectedColors and stronger top lines at alpha
	/// 110 and 50; the returned bounds are unchanged.
	/// </summary>
	private Rectangle DrawHotSelectedBackground(Graphics graphics, Rectangle bounds, GraphicsPath path, int cornerSize)
	{
		using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(bounds, Color.White, Color.Orange, LinearGradientMode.Vertical))
		{
			ColorBlend colorBlend = new ColorBlend();
			colorBlend.Positions = blendPositions;
			colorBlend.Colors = hotSelectedColors;
			linearGradientBrush.InterpolationColors = colorBlend;
			graphics.FillRectangle(linearGradientBrush, bounds);
		}
		using (Pen pen = new Pen(selectedBorderColor))
		{
			DrawBorder(graphics, path, pen);
		}
		using (Pen pen2 = new Pen(selectedColors[3]))
		{
			graphics.DrawLine(pen2, new Point(bounds.Left + cornerSize, bounds.Bottom - 1), new Point(bounds.Right - cornerSize - 1, bounds.Bottom - 1));
		}
		using (Pen pen3 = new Pen(Color.FromArgb(110, selectedBorderColor)))
		{
			graphics.DrawLine(pen3, new Point(bounds.Right, bounds.Top + 1), new Point(bounds.Left, bounds.Top + 1));
		}
		using (Pen pen4 = new Pen(Color.FromArgb(50, selectedBorderColor)))
		{
			graphics.DrawLine(pen4, new Point(bounds.Right, bounds.Top + 2), new Point(bounds.Left, bounds.Top + 2));
		}
		return bounds;
	}

	/// <summary>
	/// Adds the bounds rectangle with each corner cut diagonally by cornerSize, starting at the
	/// left edge below the top corner, in the point order DrawBorder relies on, then makes it the
	/// clip of graphics.
	/// </summary>
	private static void AddClipPath(Graphics graphics, Rectangle bounds, GraphicsPath path, int cornerSize)
	{
		path.AddPolygon(new Point[8]
		{
			new Point(bounds.Left, bounds.Top + cornerSize),
			new Point(bounds.Left, bounds.Bottom - cornerSize),
			new Point(bounds.Left + cornerSize, bounds.Bottom),
			new Point(bounds.Right - cornerSize, bounds.Bottom),
			new Point(bounds.Right, bounds.Bottom - cornerSize),
			new Point(bounds.Right, bounds.Top + cornerSize),
			new Point(bounds.Right - cornerSize, bounds.Top),
			new Point(bounds.Left + cornerSize, bounds.Top)
		});
		path.CloseFigure();
		graphics.SetClip(path);
	}

	/// <summary>
	/// True from a selection change until LastHoverIndex is set to another item; meanwhile hovered
	/// items get no hot background and the tool tip stays hidden.
	/// </summary>
	public bool SelectionJustChanged
	{
		get
		{
			return selectionJustChanged;
		}
		set
		{
			selectionJustChanged = value;
		}
	}

	protected override void OnSelectedIndexChanged(EventArgs e)
	{
		// Set before the base raises SelectedIndexChanged, so handlers already see the flag.
		SelectionJustChanged = true;
		base.OnSelectedIndexChanged(e);
	}

	protected override void OnSizeChanged(EventArgs e)
	{
		// A full invalidate repaints the header bars, which span the whole width.
		Invalidate();
		base.OnSizeChanged(e);
	}
}
