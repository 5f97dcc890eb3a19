/*
 * Provides a context menu strip that sizes its items to a DPI-scaled MenuItemHeight and shares one
 * scaled copy of its own Font with the DropDownMenuItemEx items beneath it. Items ask
 * GetScaledFont for that font and hand it back through ReleaseScaledFont, and ResetItemFonts
 * clears them all. Widths of hosted controls are cached and recomputed only after a control host
 * is added or removed. When CellPopupForm.CanUseComposition reports true, the window drops the
 * class shadow style and gets DWM corner and frame settings instead. The strip also handles
 * galleries on close and on mnemonics, and it closes itself before a leaf item's click runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread.Controls
{
	/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/ClassInfo/*' />
	[ToolboxItem(false), EditorBrowsable(EditorBrowsableState.Never)] 
	public class ContextMenuStripEx : ContextMenuStrip
	{
		/// <summary>
		/// Set on each CreateParams read, which happens before the handle exists, so
		/// OnHandleCreated and WndProc see the value chosen for the current window.
		/// </summary>
		private bool disableFlyweightWindow;
		/// <summary>
		/// Starts true so the first ItemsWidth read measures the items; after that it is set again
		/// only when a ToolStripControlHost is added or removed.
		/// </summary>
		private bool itemsChanged = true;
		private int maxWidth;
		/// <summary>
		/// Cached scaled copy of this strip's own Font, shared by every item that asks for it;
		/// hasMenuFont tells whether it is valid.
		/// </summary>
		private Font _menuFont;
		private bool hasMenuFont;
		private bool disableRenderTitle;
		private ToolTip myToolTip;
		/// <summary>
		/// True only when ToolTipInstance had to create its own ToolTip, which makes this strip
		/// responsible for disposing it.
		/// </summary>
		private bool createdHiddenTooltip;
		private bool needLayout;
		/// <summary>
		/// Holds the key only while base.ProcessDialogKey runs; Keys.None at all other times.
		/// </summary>
		internal Keys lastDialogKey;
		private int menuItemHeight;

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.#ctor()"]/*' />
		public ContextMenuStripEx()
		{
			// The 29-pixel height is scaled and rounded away from zero, so a scale of 1.5 gives
			// 43.5 and then 44.
			MenuItemHeight = (int)Math.Round(29f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);

			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		internal ToolTip ToolTipInstance
		{
			get
			{
				var t = myToolTip;
				if (t == null)
				{
					// Reuses the base ToolStrip's non-public ToolTip through reflection; a private
					// ToolTip is created only if the property cannot be found.
					PropertyInfo toolTipProperty = typeof(ToolStrip).GetProperty("ToolTip", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
					if (toolTipProperty != null)
						return myToolTip = (ToolTip)toolTipProperty.GetValue(this, null);
					createdHiddenTooltip = true;
					return myToolTip = new ToolTip();
				}

				return t;
			}
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/PropertySet[@api="ContextMenuStripEx.MenuItemHeight"]/*' />
		public int MenuItemHeight
		{
			get
			{
				return menuItemHeight;
			}
			set
			{
				menuItemHeight = value;
			}
		}

		internal bool IsDefaultRendering
		{
			get
			{
				// The setter stores only the flag, so after setting false the getter still returns
				// true if the renderer is not a SpreadMenuRenderer.
				return disableRenderTitle || !(Renderer is SpreadMenuRenderer);
			}
			set
			{
				disableRenderTitle = value;
			}
		}

		internal Font GetScaledFont(Font font)
		{
			// The cached font is returned only for this strip's own Font; any other font gets a
			// fresh instance, which the caller must pass to ReleaseScaledFont.
			if (hasMenuFont && ReferenceEquals(font, Font))
				return _menuFont;

			// Target text height leaves 4 pixels of the item height; null is returned when this is
			// not positive or the font is already at least this tall.
			int h = MenuItemHeight - 4;
			if (h > 0)
			{
				int gdiH = font.Height;
				if (gdiH < h)
				{
					// The size grows by the ratio of target to current height and is truncated to
					// a whole number: a 9-point font of Height 15 with a target of 25 becomes 15
					// points. If that font reaches the target, one built half a point smaller is
					// used instead.
					float sz = (int)((float)font.Size * (h / (float)gdiH));
					Font f = new Font(font.FontFamily, sz, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
					if (f.Height >= h)
					{
						f.Dispose();
						f = new Font(font.FontFamily, sz - 0.5f, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
					}

					if (!hasMenuFont && ReferenceEquals(font, Font))
					{
						_menuFont = f;
						hasMenuFont = true;
					}

					return f;
				}
			}

			return null;
		}

		internal void ReleaseScaledFont(Font font)
		{
			if (!ReferenceEquals(font, _menuFont))
				font.Dispose();
		}

		private protected void ResetItemFonts()
		{
			// Items are released first, while _menuFont is still set, so the strip's
			// ReleaseScaledFont recognises the shared font and leaves it for the single dispose
			// below.
			FreeMenuFont(Items);

			if (hasMenuFont)
			{
				hasMenuFont = false;
				_menuFont.Dispose();
				_menuFont = null;
			}
		}

		private void FreeMenuFont(ToolStripItemCollection items)
		{
			foreach (ToolStripItem item in items)
			{
				// Only drop-down items are visited, and the walk goes down through their
				// DropDownItems to reach nested menus.
				ToolStripDropDownItem drop = item as ToolStripDropDownItem;
				if(drop != null)
				{
					DropDownMenuItemEx tsmi = item as DropDownMenuItemEx;
					if (tsmi != null)
						tsmi.ReleaseScaledFont();
					FreeMenuFont(drop.DropDownItems);
				}
			}
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/PropertySub[@api="ContextMenuStripEx.MaxItemSize"]/*' />
		protected override Size MaxItemSize 
		{ 
			get 
			{
				Size sz = base.MaxItemSize;
				// Without the image margin the width comes from hosted controls, falling back to
				// the base width when there are none, and the height is raised to at least
				// MenuItemHeight.
				if (!ShowImageMargin)
				{
					int w = ItemsWidth;
					if (w == 0)
						w = sz.Width;
					return new Size(w, Math.Max(sz.Height, MenuItemHeight));
				}
				return sz;
			}
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.SetVisibleCore(&quot;Boolean&quot;)"]/*' />
		protected override void SetVisibleCore(bool visible)
		{
			// InvalidateLayout only raises a flag; the layout itself is done here, just before the
			// next change of visibility.
			if (needLayout)
			{
				PerformLayout();
				needLayout = false;
			}
			base.SetVisibleCore(visible);
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.InvalidateLayout"]/*' />
		public void InvalidateLayout()
		{
			needLayout = true;
		}

		private int ToolbarOffset
		{
			get { return ImageScalingSize.Width / 2; }
		}

		private int ItemsWidth
		{
			get
			{
				if (itemsChanged)
				{
					int w = 0;
					ToolStripItemCollection items = Items;
					int count = items.Count;
					if (count > 0)
					{
						// Only ToolStripControlHost items count. For example, a host 200 wide with
						// a horizontal margin of 6 and an ImageScalingSize width of 16 gives 200 +
						// 6 + 8 = 214.
						for (int i = 0; i < count; i++)
						{
							ToolStripControlHost ctrlHost = items[i] as ToolStripControlHost;
							if (ctrlHost != null)
							{
								Size pref = ctrlHost.GetPreferredSize(Size.Empty);
								w = Math.Max(w, pref.Width + ctrlHost.Margin.Horizontal);
							}
						}
						if (w > 0)
							w += ToolbarOffset;
					}

					maxWidth = w;
					itemsChanged = false;
				}
				return maxWidth;
			}
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.OnItemAdded(&quot;ToolStripItemEventArgs&quot;)"]/*' />
		protected override void OnItemAdded(ToolStripItemEventArgs e)
		{
			if (e.Item is ToolStripControlHost)
				itemsChanged = true;

			base.OnItemAdded(e);
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.OnItemRemoved(&quot;ToolStripItemEventArgs&quot;)"]/*' />
		protected override void OnItemRemoved(ToolStripItemEventArgs e)
		{
			if (e.Item is ToolStripControlHost)
				itemsChanged = true;

			base.OnItemRemoved(e);
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/PropertySub[@api="ContextMenuStripEx.DefaultPadding"]/*' />
		protected override Padding DefaultPadding
		{
			get 
			{
				return ShowImageMargin ? base.DefaultPadding : new Padding(1, 2, 1, 2);
			}
		}

		private const int CS_DROPSHADOW = 0x20000;

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/PropertySub[@api="ContextMenuStripEx.CreateParams"]/*' />
		protected override CreateParams CreateParams
		{
			get 
			{
				disableFlyweightWindow = CellPopupForm.CanUseComposition();
				CreateParams cp = base.CreateParams;
				if (disableFlyweightWindow)
				{
					// With composition the class shadow style is removed, and the DWM settings in
					// OnHandleCreated and WndProc are applied to the window instead.
					cp.ClassStyle &= ~CS_DROPSHADOW;
				}
				else
				{
					cp.ClassStyle |= CS_DROPSHADOW;
				}
				return cp; 
			
			}
		}

		private const int DWMWA_NCRENDERING_POLICY = 2;
		private const int DWMNCRP_ENABLED = 2;
		private const int DWMWA_WINDOW_CORNER_PREFERENCE = 33;
		private const int DWMWCP_ROUNDSMALL = 3;

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.OnHandleCreated(&quot;EventArgs&quot;)"]/*' />
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (disableFlyweightWindow)
			{
				int flag = DWMWCP_ROUNDSMALL;
				CellPopupForm.DwmSetWindowAttribute(Handle, DWMWA_WINDOW_CORNER_PREFERENCE, ref flag, 4);
			}
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.WndProc(&quot;Message&quot;)"]/*' />
		protected override void WndProc(ref Message m)
		{
			int msg = m.Msg;
			if (msg == WM_NCACTIVATE && disableFlyweightWindow)
			{
				// Applied again on every WM_NCACTIVATE: non-client rendering is enabled and the
				// frame is extended by a one-pixel margin before the base handles the message.
				int val = DWMNCRP_ENABLED;
				IntPtr handle = Handle;
				CellPopupForm.DwmSetWindowAttribute(handle, DWMWA_NCRENDERING_POLICY, ref val, 4);
				NativeMethods2.FrameMargins margins = new NativeMethods2.FrameMargins(1);
				CellPopupForm.DwmExtendFrameIntoClientArea(handle, ref margins);
			}
			base.WndProc(ref m);
		}

		private const int WM_NCACTIVATE = 133;

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.OnMouseUp(&quot;MouseEventArgs&quot;)"]/*' />
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// A mouse-up whose Button value equals this constant is swallowed and never reaches
			// the base handler.
			if ((int)e.Button == 0x200000) return;
			base.OnMouseUp(e);
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.OnClosed(&quot;ToolStripDropDownClosedEventArgs&quot;)"]/*' />
		protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
		{
			// Uses the field rather than ToolTipInstance, so closing never creates a tooltip.
			ToolTip t = myToolTip;
			if (t != null)
				t.Hide(this);

			// Reset state of child gallery ToolStrips.
			foreach (ToolStripItem item in Items)
			{
				ToolStripGallery gallery = item as ToolStripGallery;
				if (gallery != null)
				{
					((GalleryPanel)gallery.Control).ResetIndices();
				}
			}

			base.OnClosed(e);
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.Dispose(&quot;Boolean&quot;)"]/*' />
		protected override void Dispose(bool disposing)
		{
			// The cached font is disposed whether or not disposing is true; a tooltip is disposed
			// only if this strip created it.
			if (_menuFont != null)
			{
				_menuFont.Dispose();
				_menuFont = null;
			}

			if (createdHiddenTooltip)
			{
				createdHiddenTooltip = false;
				myToolTip.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.AddTallMenuItem(&quot;String&quot;,&quot;Image&quot;,&quot;EventHandler&quot;,&quot;String&quot;,&quot;ToolStripMenuItem&quot;)"]/*' />
		public ToolStripMenuItem AddTallMenuItem(string text = null, Image image = null, EventHandler onClick = null, string name = null, ToolStripMenuItem ownerItem = null)
		{
			DropDownMenuItemEx tsmi = new DropDownMenuItemEx(text, image, onClick, name);

			if (ownerItem == null)
				Items.Add(tsmi);
			else
				ownerItem.DropDownItems.Add(tsmi);

			return tsmi;
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.SetClickableDropDownItem(&quot;ToolStripMenuItem&quot;,&quot;ToolStripItem&quot;)"]/*' />
		public void SetClickableDropDownItem(ToolStripMenuItem item, ToolStripItem childItem)
		{
			DropDownMenuItemEx ex = item as DropDownMenuItemEx;
			if (ex != null)
				ex.ClickTargetItem = childItem;
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.OnItemClicked(&quot;ToolStripItemClickedEventArgs&quot;)"]/*' />
		protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
		{
			ToolStripItem clickedItem = e.ClickedItem;
			ToolStripDropDownItem drop = clickedItem as ToolStripDropDownItem;
			// Leaf items, or drop-down items with no children, close the menu before their click
			// is raised. AutoClose is switched off while the base handler runs and is restored
			// afterwards.
			if (drop == null || !drop.HasDropDownItems)
			{
				bool autoClose = AutoClose;
				Close(ToolStripDropDownCloseReason.ItemClicked);
				AutoClose = false;

				base.OnItemClicked(e);

				AutoClose = autoClose;
			}
			else
			{
				base.OnItemClicked(e);
			}
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.ProcessDialogKey(&quot;Keys&quot;)"]/*' />
		protected override bool ProcessDialogKey(Keys keyData)
		{
			lastDialogKey = keyData;
			bool ret = base.ProcessDialogKey(keyData);
			lastDialogKey = Keys.None;
			return ret;
		}

		/// <include file='Help/Control_Docs.xml' path='API/Class[@api="ContextMenuStripEx"]/MethodSub[@api="ContextMenuStripEx.ProcessMnemonic(&quot;Char&quot;)"]/*' />
		protected override bool ProcessMnemonic(char charCode)
		{
			// Galleries are adjusted only after the base has handled the character, and only
			// top-level galleries are checked.
			bool handled = base.ProcessMnemonic(charCode);
			if (handled)
			{
				foreach (ToolStripItem item in Items)
				{
					ToolStripGallery g = item as ToolStripGallery;
					if (g != null)
					{
						// The first gallery with several groups takes the mnemonic itself and ends
						// the loop. Otherwise a gallery whose Text contains the upper-case form of
						// the character gets focus moved back to the strip and its highlight
						// cleared; the search is case-sensitive.
						if (g.HasMultipleGroups)
						{
							g.MatchesMnemonic(charCode);
							break;
						}
						else if (g.Text.IndexOf(char.ToUpperInvariant(charCode)) >= 0)
						{
							GalleryPanel p = g.Gallery;
							if (p.Focused)
								Focus();

							p.HighlightIndex = -1;
						}
					}
				}
			}
			return handled;
		}
	}
}
