/*
 * Paints a palette of spreadsheet colors as a grid of square swatches, optionally under a caption,
 * and lets the user hover over a swatch, move between swatches with the arrow keys and pick one.
 * GetPreferredSize, GetColorIndex, OnMouseMove and OnPaint share one layout: the grid starts half
 * a gap plus the left or top padding in from the edge, sits below the caption band, and is made of
 * cells that are one swatch plus one gap wide, all scaled by DPIUtils.ScaleFactor. The caption
 * height that hit testing and painting subtract is stored only by GetPreferredSize. Painting needs
 * both Palette and the workbook given to Attach, because each color is turned into ARGB through
 * the workbook's color manager. Picking a swatch closes the outermost drop-down that hosts the
 * control and then raises ColorSelected with the chosen color.
 */
namespace FarPoint.Win.Spread.Controls
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using FarPoint.Win.DPISupporting;
	using GrapeCity.Spreadsheet;
	using Color = System.Drawing.Color;

	/// <summary>
	/// ColorSelector class.
	/// </summary>
	/// <seealso cref="FarPoint.Win.Spread.Controls.ColorSelector" />
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DebuggerDisplay("{Caption}")]
	public class ColorSelector : System.Windows.Forms.Control
    {
		#region Fields and Constants

		/// <summary>
		/// Unscaled horizontal padding on each side of the caption; StringPaddingX scales it.
		/// </summary>
		const int _padding = 8;
		/// <summary>
		/// Unscaled vertical padding above and below the caption; StringPaddingY scales it.
		/// </summary>
		const int _padding2 = 9;

		/// <summary>
		/// Represents the Workbook.
		/// </summary>
		private protected GrapeCity.Spreadsheet.Workbook _workbook;

		/// <summary>
		/// Index into Palette of the selected color, or -1 for none. Only the SelectedColor setter
		/// changes it; clicking a swatch does not.
		/// </summary>
		internal int SelectedIndex = -1;
		/// <summary>
		/// Palette index of the highlighted swatch, or -1 when no swatch is highlighted. Changed
		/// through HoverIndex so that listeners and repainting follow.
		/// </summary>
		private int _hoverIndex = -1;
		/// <summary>
		/// Swatches per row. Every row count, hit test and DivRem in this class divides by it, so
		/// it must be positive.
		/// </summary>
		private int _columnCount = 10;
		private int _horizontalGap = 4;
		/// <summary>
		/// Stays 0 unless UseOuterIndicator is called. With no vertical gap the rows touch, which
		/// lets OnPaint outline a whole column with a single rectangle.
		/// </summary>
		private int _verticalGap;
		private int _swatchSize;

		/// <summary>
		/// Determines indicator does or does not overwrite.
		/// </summary>
		private protected bool _outerIndicator;
		internal bool isDirty;
		private GrapeCity.Spreadsheet.Color[] _colors;
		private bool _indicatorEnabled = true;
		/// <summary>
		/// True when the current hover came from the mouse rather than from the keyboard or code.
		/// In the inner style this picks the highlight colors over black and white.
		/// </summary>
		private bool _isMouseHover;

		private string _colorsetCaption;
		/// <summary>
		/// Measured caption height without padding. Only GetPreferredSize writes it, so it stays 0
		/// until layout has asked for a preferred size.
		/// </summary>
		private int _colorsetCaptionHeight;
		#endregion

		/// <summary>
		/// Only a writable selector gets Selectable, so only a writable one can take focus and use
		/// the focus hover and arrow-key navigation below.
		/// </summary>
		internal ColorSelector(bool writable)
		{
			_swatchSize = 13;

			// With AutoSize on, the layout engine sizes the control from GetPreferredSize.
			this.AutoSize = true;
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.StandardClick | ControlStyles.UserPaint, true);
			if (writable)
				this.SetStyle(ControlStyles.Selectable | ControlStyles.UserMouse, true);
			BackColor = SystemColors.Window;
			HighlightBorderColor = Color.FromArgb(242, 148, 54);
			HighlightColor = Color.FromArgb(255, 226, 148);
			HighlightSelectedColor = Color.FromArgb(255, 226, 148);
			HighlightSelectedBorderColor = Color.FromArgb(239, 72, 16);
			this.SelectedIndex = this._hoverIndex = -1;
		}

		/// <summary>
		/// Occurs when a color is selected.
		/// </summary>
		public event QueryValueHandler ColorSelected;

		#region Properties

		/// <summary>
		/// Gets or sets the highlight border color.
		/// </summary>
		public virtual Color HighlightBorderColor { get; set; }

		/// <summary>
		/// Gets or sets the highlight color.
		/// </summary>
		public virtual Color HighlightColor { get; set; }

		/// <summary>
		/// Gets or sets the highlight border color of the selected color.
		/// </summary>
		public virtual Color HighlightSelectedBorderColor { get; set; }

		/// <summary>
		/// Gets or sets the highlight color of the selected color.
		/// </summary>
		public virtual Color HighlightSelectedColor { get; set; }

		/// <summary>
		/// Gets or sets whether the indicator is enabled.
		/// </summary>
		internal bool IndicatorEnabled
		{
			get => _indicatorEnabled;
			set => _indicatorEnabled = value;
		}

		/// <summary>
		/// Gets or sets columnCount.
		/// </summary>
		public virtual int ItemsPerRow
		{
			get => _columnCount;
			set => _columnCount = value;
		}

		/// <summary>
		/// Gets or sets the index of the hover.
		/// </summary>
		public virtual int HoverIndex
		{
			get => _hoverIndex;
			set
			{
				// Negative values pass this check, so -1 clears the hover. Values at or past the
				// end of Palette are ignored, and Palette must not be null here.
				if (_hoverIndex != value && value < Palette.Length)
				{
					_hoverIndex = value;
					// Any change through this setter counts as a non-mouse hover, so OnMouseMove
					// sets the flag back to true after assigning.
					_isMouseHover = false;
					OnHoverIndexChanged();
					Invalidate();
				}
			}
		}

		internal event EventHandler HoverIndexChanged;

		/// <summary>
		/// Raises the hover index changed event.
		/// </summary>
		private protected void OnHoverIndexChanged()
		{
			this.HoverIndexChanged?.Invoke(this, EventArgs.Empty);
		}

		internal GrapeCity.Spreadsheet.Color[] Palette
		{
			get => _colors;
			set
			{
				// The first assignment does not repaint; only replacing an existing palette
				// invalidates the control.
				bool preLoad = _colors != null;
				_colors = value;
				if (preLoad)
					this.Invalidate();
			}
		}

		internal string LabelText
		{
			get => _colorsetCaption;
			set => _colorsetCaption = value;
		}

		internal virtual int HorizontalGap
		{
			get => _horizontalGap;
			set => _horizontalGap = value;
		}

		internal virtual int VerticalGap
		{
			get => _verticalGap;
			set => _verticalGap = value;
		}

		internal virtual int SwatchSize
		{
			get => _swatchSize;
			set => _swatchSize = value;
		}

		private GrapeCity.Spreadsheet.Color GetColorAtIndex(int index)
		{
			// Negative indexes give Color.Empty; there is no upper bound check, so callers pass
			// only indexes inside Palette.
			if (index >= 0)
				return Palette[index];
			return GrapeCity.Spreadsheet.Color.Empty;
		}
		#endregion

		internal int GetSelectedIndex2() => SelectedIndex;

		/// <summary>
		/// Get/Set SelectedColor.
		/// </summary>
		public virtual GrapeCity.Spreadsheet.Color SelectedColor
		{
			// Color.Empty while SelectedIndex is -1.
			get => GetColorAtIndex(SelectedIndex);
			set
			{
				// Searches Palette in order and takes the first equal entry, so with duplicates
				// the earliest one wins. An empty color or a color not in the palette clears the
				// selection to -1. The control repaints only when the index actually changes.
				int index = -1;
				if (!value.IsEmpty())
				{
					var cs = this.Palette;
					for (int i = 0; i < cs.Length; i++)
					{
						if (cs[i].Equals(value))
						{
							index = i;
							break;
						}
					}
				}
				if (SelectedIndex != index)
				{
					SelectedIndex = index;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Outer Indicator
		/// </summary>
		public void UseOuterIndicator()
		{
			// Switches to drawing a frame outside each swatch. Gaps of 6 leave room for the frame,
			// which reaches 3 pixels past the swatch on every side.
			_outerIndicator = true;
			this.HorizontalGap = this.VerticalGap = 6;
			this.SwatchSize = 12;
		}

		/// <summary>
		/// Attaches to the specified workbook.
		/// </summary>
		/// <param name="workbook">IWorkbook</param>
		public virtual void Attach(GrapeCity.Spreadsheet.IWorkbook workbook)
		{
			// The cast needs the concrete Workbook type; any other IWorkbook implementation throws
			// InvalidCastException.
			_workbook = (GrapeCity.Spreadsheet.Workbook)workbook;
		}

		/// <inheritdoc />
		public override Size GetPreferredSize(Size proposedSize)
		{
			// paddings
			float scale = DPIUtils.ScaleFactor;
			int proposedWidth = (int)Math.Round(Padding.Horizontal * scale, MidpointRounding.AwayFromZero);
			int proposedHeight = (int)Math.Round(Padding.Vertical * scale, MidpointRounding.AwayFromZero);

			int columnCount = this.ItemsPerRow;
			int swatchSize = this.ScaledSwatchSize;
			int horizontalGap = this.ScaledHorizontalGap;
			// colors.
			proposedWidth += columnCount * (swatchSize + horizontalGap);
			// Ceiling division: 56 colors at 10 per row gives (56 + 9) / 10 = 6 rows, the last
			// holding 6 swatches.
			int rowCount = (this.Palette.Length + columnCount - 1) / columnCount;
			int verticalGap = this.ScaledVerticalGap;
			proposedHeight += rowCount * (swatchSize + verticalGap);

			// color set name
			if (!string.IsNullOrEmpty(this.LabelText))
			{
				Size csnSize = TextRenderer.MeasureText(this.LabelText, this.Font);
				int paddingX = this.StringPaddingX;
				int paddingY = this.StringPaddingY;
				// The caption can only widen the control, to its text width plus padding on both
				// sides; its height plus padding is always added.
				proposedWidth = Math.Max(proposedWidth, csnSize.Width + paddingX * 2);
				proposedHeight += csnSize.Height + paddingY * 2;
				_colorsetCaptionHeight = csnSize.Height;
			}
			return new System.Drawing.Size(proposedWidth, proposedHeight);
		}

		#region MouseEvents

		/// <inheritdoc />
		protected override void OnMouseEnter(EventArgs e)
		{
			// A selector nested inside another selector passes mouse enter up to it, so the outer
			// control also sees the pointer arrive.
			if (this.Parent is ColorSelector p)
				p.OnMouseEnter(e);
			base.OnMouseEnter(e);
		}

		/// <inheritdoc />
		protected override void OnMouseLeave(EventArgs e)
		{
			// Leaving the control clears every hover, including one set by the keyboard.
			if (this._hoverIndex != -1 && this.Palette != null)
			{
				HoverIndex = -1;
				Invalidate();
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Gives the palette index under a client point, or -1 for gaps, margins and the caption
		/// band. At scale 1 with zero padding, gap 4, vertical gap 0, swatch 13, 10 columns and no
		/// caption, the point (40, 30) becomes (38, 30), which is row 2 and column 2, so the result
		/// is 22. At x = 49 the offset x is 47, which lands in the gap after column 2, so the
		/// result is -1.
		/// </summary>
		private int GetColorIndex(int x, int y)
		{
			int mw = this.ScaledHorizontalGap / 2 + this.ScaledOffsetX;
			int mh = this.ScaledVerticalGap / 2 + this.ScaledOffsetY;

			x -= mw;
			y -= mh;
			if (!string.IsNullOrEmpty(this.LabelText))
			{
				int heightCsn = this._colorsetCaptionHeight + StringPaddingY * 2;
				y -= heightCsn;
			}
			if (x >= 0 && y >= 0)
			{
				int columnCount = this.ItemsPerRow;
				int swatchSize = this.ScaledSwatchSize;
				int rowHeight = swatchSize + this.ScaledVerticalGap;

				int row = y / rowHeight;
				// Rejects rows below the last one. A short last row can still yield an index past
				// the end of Palette, so callers check the index before using it.
				if (row >= (this.Palette.Length + columnCount - 1) / columnCount)
					return -1;
				if (y >= row * rowHeight + swatchSize)
					return -1;
				int cellWidthColumn = swatchSize + this.ScaledHorizontalGap;
				int column = x / cellWidthColumn;
				if (column >= columnCount)
					return -1;
				if (x >= column * cellWidthColumn + swatchSize)
					return -1;
				return row * columnCount + column;
			}
			return -1;
		}

		/// <inheritdoc />
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// Repeats the gap tests of GetColorIndex before calling it. The early returns keep the
			// current hover when the pointer is over a gap or past the grid.
			if (this.Palette != null)
			{
				int cx = e.X - (this.ScaledHorizontalGap / 2 + this.ScaledOffsetX);
				int cy = e.Y - (this.ScaledVerticalGap / 2 + this.ScaledOffsetY);
				if (!string.IsNullOrEmpty(this.LabelText))
				{
					int heightCsn = this._colorsetCaptionHeight + StringPaddingY * 2;
					cy -= heightCsn;
				}
				if (cx >= 0 && cy >= 0)
				{
					int columnCount = this.ItemsPerRow;
					int swatchSize = this.ScaledSwatchSize;
					int rowHeight = swatchSize + this.ScaledVerticalGap;

					int row = cy / rowHeight;
					if (row >= (this.Palette.Length + columnCount - 1) / columnCount ||
						cy >= row * rowHeight + swatchSize)
						return;

					int cellwWidthColumn = swatchSize + this.ScaledHorizontalGap;
					int c = cx / cellwWidthColumn;
					if (c >= columnCount ||
						cx >= c * cellwWidthColumn + swatchSize)
						return;

					int index = this.GetColorIndex(e.X, e.Y);
					if (index != -1 && _hoverIndex != index)
					{
						// HoverIndex ignores an index past a short last row. Setting it clears
						// _isMouseHover, so the flag must be set after it; the paint that
						// Invalidate queued then reads true.
						HoverIndex = index;
						_isMouseHover = true;
					}
				}
			}
			base.OnMouseMove(e);
		}
		#endregion

		#region MouseEvents override for combobox.

		/// <inheritdoc />
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// A click selects only when ColorSelected has subscribers. ValidIndex then filters out
			// hits past a short last row.
			if (this.Palette != null && this.ColorSelected != null)
			{
				int index = this.GetColorIndex(e.X, e.Y);
				if (ValidIndex(index))
				{
					this.SetSelectedItem(index);
				}
			}
		}

		private bool ValidIndex(int index)
		{
			return index >= 0 && this.Palette != null && index < this.Palette.Length;
		}

		private void SetSelectedItem(int index)
		{
			// Tags the event with the control's Name and carries the spreadsheet Color as Result.
			QueryValueEventArgs e = new QueryValueEventArgs(this.Name);
			e.Result = this.GetColorAtIndex(index);
			this.OnColorSelected(e);
		}

		private protected void OnColorSelected(QueryValueEventArgs e)
		{
			// Starting from the hosting drop-down, follows OwnerItem links for as long as each
			// item's Owner is itself a drop-down. It then closes the outermost drop-down it
			// reached, before the event is raised.
			System.Windows.Forms.ToolStripDropDown parent = this.Parent as System.Windows.Forms.ToolStripDropDown;
			if (parent != null)
			{
				System.Windows.Forms.ToolStripItem toolItem = parent.OwnerItem;
				while (toolItem != null)
				{
					if (!(toolItem.Owner is System.Windows.Forms.ToolStripDropDown ownerDropDown))
						break;
					parent = ownerDropDown;
					toolItem = parent.OwnerItem;
				}
				parent?.Close();
			}
			this.ColorSelected?.Invoke(this, e);
		}
		#endregion

		/// <inheritdoc />
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focusing with nothing hovered puts the keyboard cursor on the first swatch.
			if (this._hoverIndex == -1 && this.Palette != null)
				HoverIndex = 0;
		}

		/// <inheritdoc />
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			// Keeps the hover while focus stays inside the control or its children.
			if (!ContainsFocus)
				HoverIndex = -1;
		}

		#region PreProcessMessage
		/// <inheritdoc />
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			// Arrow keys and Return are handled here first, before base dialog-key processing sees
			// them.
			if (ProcessNavigationKey(keyData))
			{
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Moves the hover through the grid; -1 means no swatch is highlighted. Left and Up from -1
		/// go to the last color, while Right and Down from -1 go to the first. Leaving an edge
		/// (Left from 0, Right past the end, Up from the first row, Down from the last row) gives
		/// -1. With 56 colors and 10 per row, Down from 45 gives 55, while Down from 48 gives 58,
		/// which the HoverIndex setter ignores, so the hover stays at 48.
		/// </summary>
		internal virtual bool ProcessNavigationKey(System.Windows.Forms.Keys keyData)
		{
			if (this.Palette != null)
			{
				int index = this._hoverIndex;
				int columnCount = this.ItemsPerRow;
				switch (keyData)
				{
					case System.Windows.Forms.Keys.Return:
						// Return selects the hovered swatch if there is one, and otherwise the
						// selected swatch again.
						if (this._hoverIndex >= 0)
						{
							SetSelectedItem(this._hoverIndex);
							return true;
						}
						else if (this.SelectedIndex >= 0)
						{
							SetSelectedItem(this.SelectedIndex);
							return true;
						}
						return base.ProcessDialogKey(keyData);
					case System.Windows.Forms.Keys.Left:
						if (index == -1)
							index = Palette.Length - 1;
						else index--;
						break;
					case System.Windows.Forms.Keys.Right:
						if (index == -1)
							index = 0;
						else index++;
						if (index >= Palette.Length)
							index = -1;
						break;
					case System.Windows.Forms.Keys.Up:
						if (index == -1)
							index = Palette.Length - 1;
						else if (index / columnCount > 0)
							index -= columnCount;
						else index = -1;
						break;
					case System.Windows.Forms.Keys.Down:
						if (index == -1)
						{
							index = 0;
							if (index >= Palette.Length)
								index = -1;
						}
						else
						{
							int rowCount = (Palette.Length + columnCount - 1) / columnCount;
							if (index / columnCount < rowCount - 1)
								index += columnCount;
							else index = -1;
						}
						break;
					default:
						return base.ProcessDialogKey(keyData);
				}
				// When the hover has moved off the grid to -1, the method returns false for the
				// key through base processing instead of reporting it as handled.
				HoverIndex = index;
				Invalidate();
				if (index >= 0)
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}
		#endregion

		#region Scaled Properties

		/// <summary>
		/// Rounds away from zero: a swatch of 13 at scale 1.5 gives 19.5, which becomes 20.
		/// </summary>
		int ScaledHorizontalGap => (int)Math.Round(this.HorizontalGap * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		int ScaledVerticalGap => (int)Math.Round(this.VerticalGap * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		int ScaledSwatchSize => (int)Math.Round(this.SwatchSize * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		int StringPaddingX => (int)Math.Round(_padding * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		int StringPaddingY => (int)Math.Round(_padding2 * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		int ScaledOffsetX => (int)Math.Round(this.Padding.Left * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
		int ScaledOffsetY => (int)Math.Round(this.Padding.Top * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);

		#endregion

		#region OnPaint
		/// <inheritdoc />
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.Palette == null)
			{
				base.OnPaint(e);
				return;
			}
			var graphics = e.Graphics;
			var wb = _workbook;
			// Requires Attach to have been called.
			var colorManager = wb.WorkbookSet.ColorManager;
			float scale = DPIUtils.ScaleFactor;

			int horizontalGap = this.ScaledHorizontalGap;
			int verticalGap = this.ScaledVerticalGap;
			// Draw spread colors.
			bool b2l = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
			int offsetX = horizontalGap / 2 + (int)Math.Round(this.Padding.Left * scale, MidpointRounding.AwayFromZero);
			int offsetY = verticalGap / 2 + (int)Math.Round(this.Padding.Top * scale, MidpointRounding.AwayFromZero);
			if (!string.IsNullOrEmpty(this.LabelText))
			{
				int paddingX = this.StringPaddingX;
				int paddingY = this.StringPaddingY;
				int heightCsn = this._colorsetCaptionHeight + paddingY * 2;

				int width = offsetX + paddingX;
				Rectangle csnRect = b2l ? new Rectangle(0, offsetY, this.ClientSize.Width - width, heightCsn) : new Rectangle(width, offsetY, this.ClientSize.Width - width, heightCsn);
				System.Windows.Forms.TextFormatFlags flagCenter = b2l ? System.Windows.Forms.TextFormatFlags.RightToLeft | System.Windows.Forms.TextFormatFlags.Right | System.Windows.Forms.TextFormatFlags.VerticalCenter : System.Windows.Forms.TextFormatFlags.Left | System.Windows.Forms.TextFormatFlags.VerticalCenter;
				TextRenderer.DrawText(graphics, this.LabelText, this.Font, csnRect, this.ForeColor, flagCenter);

				// Swatches start below the caption band: the caption height plus padding above and
				// below.
				offsetY += heightCsn;
			}
			int swatchSize = this.ScaledSwatchSize;
			var colors = this.Palette;
			int count = colors.Length;
			int columnCount = this.ItemsPerRow;
			int heightPlus = verticalGap + swatchSize;
			int widthPlus = horizontalGap + swatchSize;

			var outerIndicator = _outerIndicator;
			Pen p = new Pen(outerIndicator ? Color.FromArgb(160, 160, 160) : Color.FromArgb(226, 228, 231));
			// In the outer style the indicator is drawn before the swatches, so its fill shows
			// only as a ring around the swatch that covers it. In the inner style it is drawn
			// last, on top of the swatches.
			if (outerIndicator)
				DrawColorIndicator(graphics, offsetY, offsetX, heightPlus, widthPlus);

			int rowCount = (count + columnCount - 1) / columnCount;

			for (int row = 0; row < rowCount; row++)
			{
				var my = offsetY + row * (heightPlus);
				for (int column = 0; column < columnCount; column++)
				{
					var index = row * columnCount + column;
					if (index >= count) break;
					var mx = offsetX + column * widthPlus;
					// Each palette entry is converted to ARGB through the workbook's color manager
					// before filling.
					var c = colorManager.ToArgbColor(wb, colors[index]).ToArgb();
					var color = Color.FromArgb(c);
					SolidBrush myb = new SolidBrush(color);
					graphics.FillRectangle(myb, mx, my, swatchSize, swatchSize);
					myb.Dispose();

					if (outerIndicator)
						graphics.DrawRectangle(p, mx, my, swatchSize - 1, swatchSize - 1);
				}
			}

			if (!outerIndicator)
			{
				// Inner style: one outline per column, as tall as rowCount swatches with no
				// vertical gaps. Columns beyond the color count are skipped when the palette has
				// fewer colors than columnCount.
				var myRect = new Rectangle(offsetX, offsetY, swatchSize - 1, swatchSize * rowCount - 1);
				for (int i = 0; i < columnCount; i++)
				{
					if (i >= count)
						break;
					graphics.DrawRectangle(p, myRect);
					myRect.X += widthPlus;
				}
			}
			p.Dispose();

			if (!outerIndicator)
				DrawColorIndicator(graphics, offsetY, offsetX, heightPlus, widthPlus);
		}
		#endregion

		#region Color indicator
		/// <summary>
		/// Event handler for drawing color indicator.
		/// </summary>
		public virtual event EventHandler<PaintColorIndicatorEventArgs> PaintColorIndicator;

		private protected bool HasPaintColorIndicatorHandlers() => this.PaintColorIndicator != null;
		private protected void OnPaintColorIndicator(object sender, PaintColorIndicatorEventArgs e) => this.PaintColorIndicator(sender, e);

		/// <summary>
		/// Draw color indicator (highlight)
		/// </summary>
		private void DrawColorIndicator(Graphics g, int offsetY, int offsetX, int heightPlus, int widthPlus)
		{
			int columnCount = this.ItemsPerRow;
			Color borderColor;
			Color color2;
			bool hover = false;
			int index = this._hoverIndex;
			bool draw = index >= 0 && (!_outerIndicator || this.SelectedIndex != index);
			if (draw)
			{
				// Mouse hovers and all outer-style hovers use the highlight colors; a keyboard
				// hover in the inner style uses a black border with a white inner ring.
				if (_outerIndicator || _isMouseHover)
				{
					borderColor = HighlightBorderColor;
					color2 = HighlightColor;
				}
				else
				{
					borderColor = Color.Black;
					color2 = Color.White;
				}
				hover = true;
			}
			else if ((index = this.SelectedIndex) >= 0)
			{
				borderColor = HighlightSelectedBorderColor;
				color2 = HighlightSelectedColor;
				draw = true;
			}
			else
			{
				color2 = borderColor = default;
			}
			while (draw)
			{
				int j1 = this.ScaledSwatchSize;
				// Turns the index into a row (quotient) and a column (remainder): index 22 at 10
				// per row gives row 2, column 2.
				int i = System.Math.DivRem(index, columnCount, out int i2);
				int y = offsetY + i * heightPlus;
				int x = offsetX + i2 * widthPlus;

				// Subscribers replace the built-in drawing. In the outer style the clip grows by 3
				// pixels on each side to cover the frame.
				if (this.HasPaintColorIndicatorHandlers())
				{
					Rectangle rect = new Rectangle(x, y, j1, j1);
					Rectangle clipRect = _outerIndicator ? new Rectangle(x - 3, y - 3, j1 + 6, j1 + 6) : rect;
					PaintColorIndicatorEventArgs args = new PaintColorIndicatorEventArgs(g, clipRect)
					{
						ColorRectangle = rect,
						Hover = hover,
						Selected = (index == this.SelectedIndex)
					};
					this.OnPaintColorIndicator(this, args);
				}
				else
				{
					var p2 = new Pen(borderColor);
					if (_outerIndicator)
					{
						SolidBrush myb2 = new SolidBrush(color2);
						// Fills 2 pixels beyond the swatch, then frames 3 pixels beyond it,
						// matching the clip above.
						g.FillRectangle(myb2, x - 2, y - 2, j1 + 4, j1 + 4);
						myb2.Dispose();
						g.DrawRectangle(p2, x - 3, y - 3, j1 - 1 + 6, j1 - 1 + 6);
					}
					else
					{
						// Inner style: a border along the swatch edge, then a second ring 1 pixel
						// inside it in the fill color.
						g.DrawRectangle(p2, x, y, j1 - 1, j1 - 1);
						p2.Dispose();
						p2 = new Pen(color2);
						g.DrawRectangle(p2, x + 1, y + 1, j1 - 3, j1 - 3);
					}
					p2.Dispose();
				}

				// After the hover pass, runs a second pass for a separate selected swatch;
				// otherwise the loop stops.
				if (this.SelectedIndex >= 0 && index != this.SelectedIndex)
				{
					index = this.SelectedIndex;
					borderColor = HighlightSelectedBorderColor;
					color2 = HighlightSelectedColor;
				}
				else
				{
					draw = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// Provides the data used for the <see cref="FarPoint.Win.Spread.Controls.ColorSelector.PaintColorIndicator"/> event.
		/// </summary>
		/// <seealso cref="FarPoint.Win.Spread.Controls.ColorSelector.PaintColorIndicatorEventArgs" />
		public sealed class PaintColorIndicatorEventArgs : System.Windows.Forms.PaintEventArgs
		{
			/// <summary>
			/// Filled in only by DrawColorIndicator through the internal setters; handlers can only
			/// read them.
			/// </summary>
			private Rectangle _rect;
			private bool _selected;
			private bool _hover;

			/// <summary>
			/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.Controls.ColorSelector.PaintColorIndicatorEventArgs" /> class.
			/// </summary>
			/// <param name="graphics">Graphics.</param>
			/// <param name="clipRect">ClipRect.</param>
			public PaintColorIndicatorEventArgs(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRect) : base(graphics, clipRect) { }

			/// <summary>
			/// Gets the rectangle of color indicator.
			/// </summary>
			public Rectangle ColorRectangle
			{
				get => _rect;
				internal set => _rect = value;
			}

			/// <summary>
			/// Gets a value that indicates whether the color is selected.
			/// </summary>
			public bool Selected
			{
				get => _selected;
				internal set => _selected = value;
			}

			/// <summary>
			/// Gets a value that indicates whether the indicator is drawn for the hovered color.
			/// </summary>
			public bool Hover
			{
				get => _hover;
				internal set => _hover = value;
			}
		}

	}
}
