/*
 * A composite color picker that stacks several child ColorSelector grids vertically, one per color
 * set, and treats them as one continuous run of color indices. Style setters (highlight colors,
 * spacing, indicator size, items per row) store the value on the base and push it to every child,
 * and AddColorSet copies the current values into each new child. Index members map a global index
 * to a child by subtracting each earlier child's Colors.Length in order, and child hover,
 * selection and paint events are re-raised from this control. A context menu strip subclass sends
 * Enter and arrow keys to a hosted ColorSetSelector before normal menu navigation and keeps the
 * menu's item selection in step with hover changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;
using FP = GrapeCity.Spreadsheet;
namespace FarPoint.Win.Spread.Controls
{
	/// <summary>
	/// This class implements a Color Picker.
	/// </summary>
	[
	EditorBrowsable(EditorBrowsableState.Never),
	ToolboxItem(false)
	]
	public sealed class ColorSetSelector : ColorSelector
	{
		#region fields
		/// <summary>
		/// Holds a color that SelectedColor was given but no child accepted; it stays Empty
		/// whenever some child holds the selection.
		/// </summary>
		private FP.Color _fallbackColor;
		#endregion // fields

		#region constructor
		/// <summary>
		/// Initializes a new instance of the ColorSetSelector class.
		/// </summary>
		public ColorSetSelector() : this(true) { }
		#endregion // constructor

		#region constructor

		/// <summary>
		/// The flag goes only to the base; children built by AddColorSet pass false.
		/// </summary>
		internal ColorSetSelector(bool add)
			: base(add)
		{
			_fallbackColor = FP.Color.Empty;
			this.Margin = new Padding(3);
		}

		#endregion

		#region public & override methods

		/// <summary>
		/// Stacks children top to bottom, each at its preferred size: with top and bottom margins
		/// of 3 and heights 40 and 50, the first child sits at y=3 and the second at 3+40+3+3=49.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			int top = 0;
			var ctls = this.Controls;
			for (int i = 0, c = ctls.Count; i < c; i++)
			{
				var ctl = ctls[i];
				var margin = ctl.Margin;
				top += margin.Top;

				ctl.Location = new System.Drawing.Point(margin.Left, top);
				ctl.Size = ctl.GetPreferredSize(System.Drawing.Size.Empty);
				top += ctl.Size.Height + margin.Bottom;
			}

			base.OnLayout(levent);
		}

		/// <summary>
		/// AddColorSet copies the current value to new children, so setting this before or after
		/// adding sets gives the same result.
		/// </summary>
		internal override int IndicatorSize
		{
			get { return base.IndicatorSize; }
			set
			{
				base.IndicatorSize = value;
				foreach (ColorSelector child in Controls)
				{
					child.IndicatorSize = value;
				}
			}
		}

		/// <summary>
		/// A child's paint event is forwarded through RaisePaintColorIndicator; on removal the
		/// children are unhooked only once HasPaintColorIndicatorHandlers reports no handler left.
		/// </summary>
		public override event EventHandler<PaintColorIndicatorEventArgs> PaintColorIndicator
		{
			add
			{
				base.PaintColorIndicator += value;
				foreach (ColorSelector child in Controls)
				{
					child.PaintColorIndicator += new EventHandler<PaintColorIndicatorEventArgs>(RaisePaintColorIndicator);
				}
			}
			remove
			{
				base.PaintColorIndicator -= value;
				if (!HasPaintColorIndicatorHandlers())
				{
					foreach (ColorSelector child in Controls)
					{
						child.PaintColorIndicator -= new EventHandler<PaintColorIndicatorEventArgs>(RaisePaintColorIndicator);
					}
				}
			}
		}

		/// <summary>
		/// Enabled carries showTopSeparator: OnPaint draws a separator line only above enabled
		/// children. The child is attached to the current workbook and its hover and selection
		/// events are re-raised here.
		/// </summary>
		public void AddColorSet(String caption, FP.Color[] colors, Padding margin, bool showTopSeparator)
		{
			ColorSelector childSelector = new ColorSelector(false);
			childSelector.ItemsPerRow = this.ItemsPerRow;
			childSelector.Colors = colors;
			childSelector.Caption = caption;
			childSelector.Margin = margin;
			childSelector.Enabled = showTopSeparator;
			childSelector.IndicatorSize = this.IndicatorSize;
			childSelector.BackColor = System.Drawing.Color.Transparent;
			childSelector.TabStop = false;
			childSelector.MouseDown += new MouseEventHandler(child_MouseDown);
			// Hooks the forwarder only when handlers already exist, matching the event's add
			// accessor, which hooks existing children.
			if (HasPaintColorIndicatorHandlers())
			{
				childSelector.PaintColorIndicator += new EventHandler<PaintColorIndicatorEventArgs>(RaisePaintColorIndicator);
			}

			if (_outerIndicator)
			{
				childSelector.UseOuterIndicator();
			}

			//pass along to the children
			childSelector.ItemsPerRow = this.ItemsPerRow;
			childSelector.HighlightBorderColor = this.HighlightBorderColor;
			childSelector.HighlightColor = this.HighlightColor;
			childSelector.HighlightSelectedBorderColor = this.HighlightSelectedBorderColor;
			childSelector.HighlightSelectedColor = this.HighlightSelectedColor;
			childSelector.HorizontalSpacing = this.HorizontalSpacing;
			childSelector.VerticalSpacing = this.VerticalSpacing;
			childSelector.Attach(_workbook);
			childSelector.HoverIndexChanged += new EventHandler(child_Paint);
			childSelector.ColorSelected += new QueryValueHandler(OnColorCollectionColorSelected);
			Controls.Add(childSelector);
			// The name is set after Controls.Add, so the count includes the new child: the first
			// set is named ColorSet1, the second ColorSet2; SetSelectedColor looks children up by
			// this name.
			childSelector.Name = "ColorSet" + Controls.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);            
		}

		void child_MouseDown(object sender, MouseEventArgs e)
		{
			// When clicking in the child selector directly (not its blank margin),
			// this ColorSetSelector doesn't receive the Focus.
			if (!Focused)
				Focus();
		}

		/// <summary>
		/// Re-raises a child's pick as this control's ColorSelected, with the child's event args
		/// unchanged.
		/// </summary>
		void OnColorCollectionColorSelected(object sender, QueryValueEventArgs e)
		{                        
			RaiseColorSelected(e);
		}

		/// <summary>
		/// This and the following highlight and spacing setters store the value on the base and
		/// copy it to every existing child.
		/// </summary>
		public override System.Drawing.Color HighlightBorderColor
		{
			get
			{
				return base.HighlightBorderColor;
			}
			set
			{
				base.HighlightBorderColor = value;
				foreach (ColorSelector child in Controls)
				{
					child.HighlightBorderColor = value;
				}
			}
		}

		public override System.Drawing.Color HighlightColor
		{
			get
			{
				return base.HighlightColor;
			}
			set
			{
				base.HighlightColor = value;
				foreach (ColorSelector child in Controls)
				{
					child.HighlightColor = value;
				}
			}
		}

		public override System.Drawing.Color HighlightSelectedBorderColor
		{
			get
			{
				return base.HighlightSelectedBorderColor;
			}
			set
			{
				base.HighlightSelectedBorderColor = value;
				foreach (ColorSelector child in Controls)
				{
					child.HighlightSelectedBorderColor = value;
				}
			}
		}

		public override System.Drawing.Color HighlightSelectedColor
		{
			get
			{
				return base.HighlightSelectedColor;
			}
			set
			{
				base.HighlightSelectedColor = value;
				foreach (ColorSelector child in Controls)
				{
					child.HighlightSelectedColor = value;
				}
			}
		}

		internal override int HorizontalSpacing
		{
			get { return base.HorizontalSpacing; }
			set
			{
				base.HorizontalSpacing = value;
				foreach (ColorSelector child in Controls)
				{
					child.HorizontalSpacing = value;
				}
			}
		}

		internal override int VerticalSpacing
		{
			get { return base.VerticalSpacing; }
			set
			{
				base.VerticalSpacing = value;
				foreach (ColorSelector child in Controls)
				{
					child.VerticalSpacing = value;
				}
			}
		}

		/// <summary>
		/// Re-raises any child's hover change; SelectorContextMenuStrip listens to it to move the
		/// menu selection onto this control's host.
		/// </summary>
		void child_Paint(object sender, EventArgs e)
		{
			RaiseHoverIndexChanged();
		}

		/// <summary>
		/// Attaching the workbook already held does nothing; otherwise the base and every child are
		/// attached.
		/// </summary>
		public override void Attach(GrapeCity.Spreadsheet.IWorkbook workbook)
		{
			if (_workbook != workbook)
			{
				base.Attach(workbook);                
				var ctls = Controls;
				for (int i = 0, c = ctls.Count; i < c; i++)
				{
					((ColorSelector)ctls[i]).Attach(workbook);
				}
			}
		}

		/// <summary>
		/// Width is the widest child plus its horizontal margin and height is the sum of child
		/// heights plus vertical margins; with no children the result is 0 by 0.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			int width = 0;
			int height = 0;

			var ctls = Controls;
			for (int i = 0, c = ctls.Count; i < c; i++)
			{
				Size size = ctls[i].GetPreferredSize(proposedSize);
				Padding margin = ctls[i].Margin;
				if (width < size.Width + margin.Horizontal)
					width = size.Width + margin.Horizontal;

				height += size.Height + margin.Vertical;
			}

			return new Size(width, height);
		}

		/// <summary>
		/// Total number of colors over all children; the last valid global index is this value
		/// minus one.
		/// </summary>
		internal int ShowIndicators
		{
			get
			{
				int ret = 0;
				var ctls = Controls;
				for (int i = 0, c = ctls.Count; i < c; i++)
				{                    
					ret += ((ColorSelector)ctls[i]).Colors.Length;
				}

				return ret;
			}
		}

		/// <summary>
		/// Returns the first child reporting a hover index of 0 or more, or null when nothing is
		/// hovered.
		/// </summary>
		private ColorSelector GetHoverChild()
		{
			var ctls = Controls;
			for (int i = 0, c = ctls.Count; i < c; i++)
			{
				ColorSelector child = (ColorSelector)ctls[i];
				if (child.HoverIndex >= 0)
					return child;
			}

			return null;
		}

		/// <summary>
		/// Adds the lengths of earlier children to the local index: with sets of 10 and 20 colors
		/// and local index 4 selected in the second, the result is 14; -1 when no child has a
		/// selection.
		/// </summary>
		public int GetSelectedIndex()
		{
			int addtional = 0;

			foreach (ColorSelector child in Controls)
			{
				int i = child.GetSelectedIndex2();
				if (i != -1)
				{
					return i + addtional;
				}

				addtional += child.Colors.Length;
			}

			return -1;
		}

		/// <summary>
		/// While no fallback is held, returns the first non-empty child selection; otherwise, or
		/// when no child has one, returns the fallback, which may be Empty.
		/// </summary>
		public override FP.Color SelectedColor
		{
			get
			{
				if (_fallbackColor.IsEmpty())
				{
					foreach (ColorSelector child in Controls)
					{
						var c = child.SelectedColor;
						if (!c.IsEmpty())
							return c;
					}
				}

				return _fallbackColor;
			}
			// Only the first child that accepts the color keeps it, and the children after it are
			// cleared. If no child holds the color, it is kept in _fallbackColor, so the getter still returns
			// it.
			set
			{
				bool reset = value.IsEmpty();
				foreach (ColorSelector child in Controls)
				{
					if (reset)
					{
						child.SelectedColor = FP.Color.Empty;
					}
					else
					{
						child.SelectedColor = value;
						// The child's value is read back, so a child whose SelectedColor stays
						// empty after the assignment does not end the search.
						if (!child.SelectedColor.IsEmpty())
							reset = true;
					}
				}

				if (reset)
					_fallbackColor = FP.Color.Empty;
				else
					_fallbackColor = value;
			}
		}

		public void SelectColor(FP.Color color)
		{
			//we don't want selected child selector to draw outer indicator. clear other selectors.
			SelectedColor = color;
			// Raises ColorSelected with the color as Result, the same event a click in a child
			// raises through OnColorCollectionColorSelected.
			QueryValueEventArgs e = new QueryValueEventArgs(null);
			e.Result = color;
			RaiseColorSelected(e);
		}

		/// <summary>
		/// An empty or null set name spreads the color through SelectedColor; otherwise only the
		/// child named ColorSetN by AddColorSet receives it, and an unknown name leaves every child
		/// cleared.
		/// </summary>
		public void SetSelectedColor(string colorSet, FP.Color color)
		{
			foreach (ColorSelector child in this.Controls)
			{                
				child.SelectedColor = FP.Color.Empty;
			}

			if (string.IsNullOrEmpty(colorSet))
			{
				SelectedColor = color;
			}
			else
			{
				var c = (ColorSelector)Controls[colorSet];
				if (c != null) 
				{
					c.SelectedColor = color; 
				}
			}
		}

		/// <summary>
		/// The getter maps the first hovering child to a global index as GetSelectedIndex does. The
		/// setter clears the old hover, then subtracts lengths until the value fits: with sets of
		/// 10 and 20, value 14 becomes index 4 in the second set. A negative value lands on the
		/// first child as no hover, and a value of ShowIndicators or more leaves no child hovered.
		/// </summary>
		public override int HoverIndex
		{
			get
			{
				int addtional = 0;

				var ctls = Controls;
				for (int i = 0, c = ctls.Count; i < c; i++)
				{
					ColorSelector child = (ColorSelector)ctls[i];
					if (child.HoverIndex >= 0)
						return addtional + child.HoverIndex;

					addtional += child.Colors.Length;
				}

				return -1;
			}
			set
			{
				if (HoverIndex != value)
				{
					ColorSelector prevSelector = GetHoverChild();
					if (prevSelector != null)
					{
						prevSelector.HoverIndex = -1;
					}

					var ctls = Controls;
					for (int j = 0, l = ctls.Count; j < l; j++)
					{
						prevSelector = (ColorSelector)ctls[j];
						if (value < prevSelector.Colors.Length)
						{
							prevSelector.HoverIndex = value;
							break;
						}

						value -= prevSelector.Colors.Length;
					}
				}
			}
		}

		/// <summary>
		/// Every child shares this value, which the Up and Down row and column math in
		/// HandleNavigationKey relies on.
		/// </summary>
		public override int ItemsPerRow
		{
			get
			{
				return base.ItemsPerRow;
			}
			set
			{
				base.ItemsPerRow = value;

				var ctls = Controls;
				for (int i = 0, c = ctls.Count; i < c; i++)
				{
					((ColorSelector)ctls[i]).ItemsPerRow = value;
				}
			}
		}


		/// <summary>
		/// Returns true when the key was used here; false lets the menu strip fall back to its own
		/// handling.
		/// </summary>
		internal override bool HandleNavigationKey(System.Windows.Forms.Keys keyData)
		{
			var keyCode = (keyData & System.Windows.Forms.Keys.KeyCode);
			ColorSelector child = null;
			switch (keyCode)
			{
				case System.Windows.Forms.Keys.Enter:

					// Enter goes to the hovered child first, then to the first child with a
					// selection.
					child = GetHoverChild();
					if (child != null)
						return child.HandleNavigationKey(keyData);

					var ctls = Controls;
					for (int i = 0, c = ctls.Count; i < c; i++)
					{
						ColorSelector c2 = (ColorSelector)ctls[i];
						if (c2.SelectedIndex >= 0)
							return c2.HandleNavigationKey(keyData);
					}

					break;

				case System.Windows.Forms.Keys.Down:
				case System.Windows.Forms.Keys.Up:
					if (HoverIndex < 0)
					{
						// With nothing hovered, Down starts at the first color and Up at the last.
						HoverIndex = keyCode == System.Windows.Forms.Keys.Down ? 0 : ShowIndicators - 1;
						return true;
					}
					else
					{
						int step = keyCode == System.Windows.Forms.Keys.Down ? 1 : -1;
						int iPerRow = this.ItemsPerRow;
						child = GetHoverChild();
						int row, column;
						// Splits the local hover into row and column: with 8 per row, hover 13
						// gives row 1, column 5, and Down makes it row 2.
						row = Math.DivRem(child.HoverIndex, iPerRow, out column);
						row += step;
						bool restart = true;
						while (restart)
						{
							// We will iterate all colors in all sample colors set if necessary.
							restart = false;
							int childColorsCount = child.Colors.Length;
							int remainder;
							// Rounds the row count up: 20 colors at 8 per row give 2 rows plus
							// remainder 4, so 3 rows, the last holding columns 0 to 3.
							int childRows = Math.DivRem(childColorsCount, iPerRow, out remainder);
							if (remainder != 0)
								childRows++;
							child.HoverIndex = -1;

							// Keeps moving while the row is outside the child or falls past the
							// last filled column of a partial last row.
							while (row < 0 || row >= childRows || (remainder > 0 && row == childRows - 1 && column >= childColorsCount % iPerRow))
							{
								// (remainder > 0 && row == childRows - 1 && column >= childColorsCount % iPerRow): 
								// If the back color is multiple of BackSamplesColorsPerRow, then all goes fine, 
								// otherwise if the back color is less than BackSamplesColorsPerRow, then once user presses left arrow or down arrow, 
								// the Location nevigated seems to have gone wrong

								int nextChild = Controls.IndexOf(child) + step;
								// Past the first or last set, Down wraps to the top of the first
								// set one column to the right and Up wraps to the bottom of the
								// last set one column to the left; moving past the last or first
								// column returns false.
								if (nextChild < 0 || nextChild >= Controls.Count)
								{
									if (keyCode == System.Windows.Forms.Keys.Down)
									{
										if (column >= iPerRow - 1)
										{
											return false;// reach the end, return.								
										}

										child = (ColorSelector)Controls[0];
										column++;
										row = 0;
									}
									else if (column > 0)
									{
										child = (ColorSelector)Controls[Controls.Count - 1];
										column--;
										// With 20 colors at 8 per row this gives row 2, the
										// partial last row; an exact multiple such as 16 gives 2,
										// and the decrement makes it the last full row 1.
										row = Math.DivRem(child.Colors.Length, iPerRow, out remainder);
										if (remainder == 0)
										{
											row--;// to the end of the whole.
										}
									}
									else
									{
										return false;// reach the start, return.
									}

									// Restarts the outer loop so the new child's row count and
									// partial last row are checked again.
									restart = true;
									break;
								}
								else
								{
									child = (ColorSelector)Controls[nextChild];
								}

								childColorsCount = child.Colors.Length;
								childRows = Math.DivRem(childColorsCount, iPerRow, out remainder);
								if (remainder != 0)
									childRows++;

								if (keyCode == System.Windows.Forms.Keys.Down) // navigate from up to down, cursor should start from 0, 0 instead of 0, column
								{
									row = 0;
								}
								else
								{
									// Entering from below takes the last row if it is full or
									// reaches this column, else the row above: with 20 colors at 8
									// per row, column 2 gives row 2 and column 5 gives row 1.
									row = (remainder == 0 || remainder > column) ? childRows - 1 : childRows - 2;
								}
							}
						}

						// Rebuilds the local index from row and column in the child that the loops
						// settled on.
						child.HoverIndex = row * iPerRow + column;
						return true;
					}
				case System.Windows.Forms.Keys.Left:
				case System.Windows.Forms.Keys.Right:					
					int hoverIndex = HoverIndex;
					if (hoverIndex < 0)
					{
						HoverIndex = keyCode == System.Windows.Forms.Keys.Right ? 0 : ShowIndicators - 1;
						return true;
					}

					// Left and Right step linearly through the global index, so they cross from
					// one set into the next.
					if (keyCode == System.Windows.Forms.Keys.Right)
					{
						if (++hoverIndex < ShowIndicators)
						{
							HoverIndex = hoverIndex;
							return true;
						}
					}
					else if (--hoverIndex >= 0)
					{
						HoverIndex = hoverIndex;
						return true;
					}
					
					// Stepping past either end clears the hover and returns false, so the menu can
					// move to another item.
					HoverIndex = -1;					
					break;
			}

			return false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var g = e.Graphics;
            foreach (ColorSelector child in Controls)
			{
				if (child.Enabled)
				{
					// The line is drawn at the outer top edge of the child's margin, across the
					// child's width.
					float y = child.Top - child.Margin.Top + 0.5f;
					g.DrawLine(System.Drawing.Pens.LightGray, child.Left, y, child.Right - 1, y);
				}
			}
		}
		#endregion // public & override methods
	}
}

#region Hack the reset the selection of ContextMenuStripEx.

/// <summary>
/// Context menu that lets hosted ColorSetSelector controls take Enter and arrow keys and keeps the
/// menu's selected item on the selector being hovered.
/// </summary>
internal sealed class SelectorContextMenuStrip : ContextMenuStripEx
{
	/// <summary>
	/// Scans displayed items from last to first: a selected item or a hovering selector's host is
	/// returned at once; otherwise a host whose selector has a selection is kept, so the earliest
	/// such host wins, and null means none.
	/// </summary>
	private ToolStripItem GetCurrentItem()
	{
		ToolStripItem ret = null;

		var items = this.DisplayedItems;
		for (int i = items.Count - 1; i >= 0; i--)
		{
			if (items[i].Selected)
				return items[i];

			ToolStripControlHost host = items[i] as ToolStripControlHost;
			if (host != null)
			{
				var child = host.Control as ColorSetSelector;
				if (child != null)
				{
					if (child.HoverIndex >= 0)
						return host;
					else if (child.SelectedIndex >= 0)
						ret = host;
				}
			}
		}

		return ret;
	}

	protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
	{
		var keyCode = (keyData & System.Windows.Forms.Keys.KeyCode);
		// Keys.Left through Keys.Down is the contiguous range of the four arrow keys.
		if (keyCode == System.Windows.Forms.Keys.Enter
			|| (keyCode >= System.Windows.Forms.Keys.Left && keyCode <= System.Windows.Forms.Keys.Down))
		{
			var curSel = GetCurrentItem();
			ToolStripControlHost host = curSel as ToolStripControlHost;
			ColorSetSelector child;
			if (host != null)
			{
				child = host.Control as ColorSetSelector;
				if (child != null)
				{
					// The current selector gets the key first; if it handles it, the menu does
					// nothing else.
					if (child.HandleNavigationKey(keyData))
						return true;
				}
			}

			if (keyCode == System.Windows.Forms.Keys.Enter)
			{
				if (curSel != null)
				{
					ToolStripMenuItem menuItem = curSel as ToolStripMenuItem;
					if (menuItem != null)
					{
						// A disabled menu item falls back to the base handling instead of being
						// clicked.
						if (!menuItem.Enabled)
							return base.ProcessDialogKey(keyData);

						menuItem.PerformClick();
						return true;
					}
				}

				foreach (ToolStripItem item in Items)
				{
					host = item as ToolStripControlHost;
					if (host != null)
					{
						child = host.Control as ColorSetSelector;
						// Enter with no current item is offered to each selector in turn, without
						// modifier bits.
						if (child != null && child.HandleNavigationKey(keyCode))
							return true;
					}
				}
			}
			else
			{
				// Right is treated as Down and Left as Up when finding the neighbouring item.
				var nextItem = GetNextItem(curSel, keyCode == System.Windows.Forms.Keys.Down || keyCode == System.Windows.Forms.Keys.Right ? ArrowDirection.Down : ArrowDirection.Up);
				host = nextItem as ToolStripControlHost;
				if (host != null)
				{
					child = host.Control as ColorSetSelector;
					if (child != null && child.HandleNavigationKey(keyData))
					{
						// Clears all the selection because of hover invalidation.
						ClearAllSelections();
						return true;
					}
				}

				// With no current item the neighbour is simply selected; Left and Right are
				// swallowed otherwise.
				if (GetCurrentItem() == null)
				{
					nextItem.Select();
					return true;
				}
				else if (keyCode == System.Windows.Forms.Keys.Left || keyCode == System.Windows.Forms.Keys.Right)
				{
					//to suppress navigating thru items in the contextmenu
					return true;
				}
			}
		}

		return base.ProcessDialogKey(keyData);
	}

    protected override void OnItemAdded(ToolStripItemEventArgs e)
    {
		// Hooks the selector's hover changes so hovering moves the menu selection onto its host;
		// OnItemRemoved undoes this.
		base.OnItemAdded(e);

		var host = e.Item as ToolStripControlHost;
		if (host != null)
		{
			var c = host.Control as ColorSetSelector;
			if (c != null)
				c.HoverIndexChanged += new EventHandler(OnColorSetSelectorPaint);
		}
    }

	protected override void OnItemRemoved(ToolStripItemEventArgs e)
	{
		base.OnItemRemoved(e);

		var host = e.Item as ToolStripControlHost;
		if (host != null)
		{
			var c = host.Control as ColorSetSelector;
			if (c != null)
				c.HoverIndexChanged -= new EventHandler(OnColorSetSelectorPaint);
		}
	}

	/// <summary>
	/// Selects the sender's host when its hover becomes valid, clearing the previous menu selection
	/// first; a cleared hover or a host already current is left alone.
	/// </summary>
	void OnColorSetSelectorPaint(object sender, EventArgs e)
	{
		foreach (ToolStripItem item in Items)
		{
			var host = item as ToolStripControlHost;
			if (host != null && host.Control == sender)
			{
				var c = (ColorSetSelector)sender;
				if (c.HoverIndex < 0)
					break;

				var selectedItem = GetCurrentItem();
				if (selectedItem == item)
					break;

				// Deselect the old one.
				if (selectedItem != null)
					ClearAllSelections();

				item.Select();

				break;
			}
		}
	}

	private void ClearAllSelections()
	{
		// Calls ToolStrip's non-public ClearAllSelections by reflection; if the method is not
		// found, the null-conditional call does nothing.
		var clearAllSelectionsMethod = typeof(ToolStrip).GetMethod("ClearAllSelections",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

		clearAllSelectionsMethod?.Invoke(this, null);
	}

	/// <summary>
	/// Clears hover in each hosted selector before opening, so arrow keys start from the first or
	/// last color as HandleNavigationKey does when nothing is hovered.
	/// </summary>
	protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
	{
		foreach (ToolStripItem item in Items)
		{
			var host = item as ToolStripControlHost;
			if (host != null)
			{
				var selector = host.Control as ColorSetSelector;
				if (selector != null)
					selector.HoverIndex = -1;
			}
		}

		base.OnOpening(e);
	}
}

#endregion
