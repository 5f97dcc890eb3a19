/*
 * Defines menu items that get their font and height from the ContextMenuStripEx that owns their
 * top-level item. DropDownMenuItemEx asks that strip for a scaled font once, caches it, and hands
 * it back through ReleaseScaledFont. An item with a ClickTargetItem acts as a split button: a
 * click on its body clicks the target and hides the menu, while the strip at its right edge, or
 * the Right key, opens the submenu. TallMenuItem turns off the font scaling and instead pads its
 * height up to MenuItemHeight.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;

internal sealed class TallMenuItem : DropDownMenuItemEx
{
	public TallMenuItem(string text = null, Image image = null, EventHandler onClick = null, string name = null) : base(text, image, onClick, name)
	{
	}

	public override Font Font
	{
		// Returns the unscaled base font, so the scaling in DropDownMenuItemEx.Font is skipped for
		// this item.
		get { return GetBaseFont(); }
		set 
		{
			base.Font = value;
		}
	}

	public override Size GetPreferredSize(Size constrainingSize)
	{
		Size sz = base.GetPreferredSize(constrainingSize);
		ContextMenuStripEx o = Owner as ContextMenuStripEx;

		// Adjust height if desired
		if (o != null && !o.IsDefaultRendering && sz.Height < o.MenuItemHeight)
			sz.Height = o.MenuItemHeight;

		return sz;
	}
}

internal class DropDownMenuItemEx : ToolStripMenuItem
{
	internal bool dropArrowHovered;
	private Font ownFont;
	private bool HasFont;
	private ToolStripItem _childItem;

	public DropDownMenuItemEx(string text = null, Image image = null, EventHandler onClick = null, string name = null) : base(text, image, onClick, name)
	{
	}

	public override Font Font
	{
		get
		{
			// The result is cached after the first read, even when no scaled font was produced;
			// only ReleaseScaledFont or the setter clears it.
			if (HasFont)
				return ownFont ?? base.Font;

			// Nested items reach their strip through the chain of OwnerItem, because a submenu's
			// Owner is its own drop-down rather than the context menu.
			ToolStripItem root = this;
			while (root.OwnerItem != null)
				root = root.OwnerItem;

			Font f = base.Font;

			ContextMenuStripEx o = root.Owner as ContextMenuStripEx;
			if (o != null && !o.IsDefaultRendering)
			{
				Font sf = o.GetScaledFont(f);
				if (!HasFont)
				{
					ownFont = sf;
					HasFont = true;
					// GetScaledFont returns null when the font is already tall enough, so the base
					// font is used in that case.
					return ownFont ?? f;
				}
			}
			return f;
		}
		set 
		{
			ReleaseScaledFont();
			base.Font = value;
		}
	}

	internal Font RootFont
	{
		get
		{
			DropDownMenuItemEx t = this;
			ToolStripItem i = OwnerItem;
			while (i is DropDownMenuItemEx tsmi)
			{
				t = tsmi;
				i = i.OwnerItem;
			}
			return t.GetBaseFont();
		}
	}

	internal Font GetBaseFont()
	{
		return base.Font;
	}

	protected override void Dispose(bool disposing)
	{
		ReleaseScaledFont();
		base.Dispose(disposing);
	}

	internal void ReleaseScaledFont()
	{
		if (ownFont != null)
		{
			ToolStripItem root = this;
			while (root.OwnerItem != null)
				root = root.OwnerItem;

			ContextMenuStripEx o = root.Owner as ContextMenuStripEx;
			// The strip decides whether to dispose the font, because its shared cached font must
			// survive; an item with no ContextMenuStripEx root disposes its own copy.
			if (o != null)
				o.ReleaseScaledFont(ownFont);
			else
				ownFont.Dispose();
			ownFont = null;
		}
		HasFont = false;
	}

	protected override ToolStripDropDown CreateDefaultDropDown()
	{
		ToolStripDropDown strip = BuiltInDialogs.GetContextMenuStrip(null, ContextMenuType.General);
		strip.OwnerItem = this;
		// Submenus are built by BuiltInDialogs, and Opening is hooked so a split item can block
		// its submenu while the pointer is over the body.
		strip.Opening += Strip_Opening;
		return strip;
	}
	private void Strip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
	{
		if (HasClickTarget && !dropArrowHovered)
			e.Cancel = true;
	}

	protected override void OnClick(EventArgs e)
	{
		if (HasClickTarget)
		{
			ToolStripItem tsi = ClickTargetItem;
			if (tsi != null && !dropArrowHovered)
			{
				tsi.PerformClick();
				Owner.Visible = false;
				return;
			}
		}

		base.OnClick(e);
	}

	protected override void OnMouseMove(MouseEventArgs mea)
	{
		if (HasClickTarget)
		{
			float factor = DPIUtils.ScaleFactor;
			// At a scale of 1 the arrow zone is 8 * 2 + 6 = 22 pixels wide, measured in from
			// Bounds.Right.
			int offset = (int)Math.Round(8f * factor, MidpointRounding.AwayFromZero);
			int arrow = (int)Math.Round(6f * factor, MidpointRounding.AwayFromZero);

			bool pop = mea.X >= Bounds.Right - ((offset * 2) + arrow);
			// Acts only on a change of zone: it repaints and raises enter or leave, and moving off
			// the arrow closes an open submenu.
			if (pop != dropArrowHovered)
			{
				dropArrowHovered = pop;
				Invalidate();
				if (pop)
				{
					OnMouseEnter(null);
				}
				else
				{
					OnMouseLeave(null);
					if (HasDropDown && DropDown.Visible)
						DropDown.Close(ToolStripDropDownCloseReason.Keyboard);
				}
			}
		}
		base.OnMouseMove(mea);
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (HasClickTarget)
		{
			// Right marks the arrow as hovered so the submenu may open. Left clears the parent
			// split item's flag and repaints it.
			if (keyData == Keys.Right)
			{
				dropArrowHovered = true;
			}
			else if (keyData == Keys.Left)
			{
				DropDownMenuItemEx tsmiex = OwnerItem as DropDownMenuItemEx;
				if (tsmiex != null)
				{
					tsmiex.dropArrowHovered = false;
					tsmiex.Invalidate();
				}
			}
		}
		return base.ProcessDialogKey(keyData);
	}

	protected override bool ProcessMnemonic(char charCode)
	{
		bool b = dropArrowHovered;
		// The flag is forced on during the base call so a mnemonic can open the submenu, then
		// restored.
		dropArrowHovered = true;
		bool ret = base.ProcessMnemonic(charCode);
		dropArrowHovered = b;
		return ret;
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		if (HasClickTarget)
		{
			// The flag is kept while the submenu is still showing.
			if (!HasDropDown || !DropDown.Visible)
				dropArrowHovered = false;
		}
		base.OnMouseLeave(e);
	}

	public ToolStripItem ClickTargetItem
	{
		get
		{
			return _childItem;
		}
		set
		{
			_childItem = value;
		}
	}

	internal bool HasClickTarget
	{
		get { return ClickTargetItem != null; }
	}
}
