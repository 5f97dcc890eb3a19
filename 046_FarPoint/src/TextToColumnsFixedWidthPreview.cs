/*
 * Shows fixed-width text rows in a one-column spread preview, with a transparent overlay on top
 * where the user places, drags and double-click-removes column split positions. Positions are
 * whole multiples of _columnWidth, the horizontal scroll step, and _beginMarker converts between
 * view-relative boundaries and absolute ones as the spread scrolls. The mouse handlers share the
 * drag state in _originalPos and _breakLineMarker, where 0 means no drag. They edit the sorted
 * buffer _userBreakLines through _insertBreakLine and _removeBreakLine and invalidate narrow
 * strips of the group box. The overlay's Paint handler then redraws the ruler, split arrows and
 * drag marker, and SplitPositions hands back the splits with a leading 0.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

internal class TextToColumnsFixedWidthPreview : UserControl
{
	private const int DefaultDataGap = 1;

	private const int DefaultTickHeight = 3;

	private const int DefaultTickMajorHeight = 4;

	private const int BreakLineOffsetHeight = 3;

	private const int BreakLineOffsetWidth = 2;

	private const int ViewOffsetHeight = 18;

	private PreviewSpread _spread;

	private Panel _breakLineView;

	/// <summary>
	/// Factor from the last ScaleControl call, used for tick heights and pen widths; it starts at 1
	/// by 1.
	/// </summary>
	private SizeF _scale;

	/// <summary>
	/// Absolute position of the leftmost visible boundary, derived from the horizontal scroll
	/// value; it is added to view-relative boundaries when editing splits and subtracted when
	/// drawing them.
	/// </summary>
	private int _beginMarker;

	/// <summary>
	/// Pixel width of one position; all boundary math multiplies or divides by it.
	/// </summary>
	private int _columnWidth;

	private int _dataGap;

	/// <summary>
	/// View-relative boundary where the current drag began; 0 means no drag, which is why boundary
	/// 0 can never start one.
	/// </summary>
	private int _originalPos;

	/// <summary>
	/// View-relative boundary where the drag marker is shown; 0 hides it.
	/// </summary>
	private int _breakLineMarker;

	private int _breakLineOffsetWidth;

	private int _viewOffsetHeight;

	/// <summary>
	/// Absolute split positions in ascending order, valid only up to _userBreakLinesCount, with any
	/// later slots as spare capacity; the binary searches rely on this order.
	/// </summary>
	private int[] _userBreakLines;

	private int _userBreakLinesCount;

	private IContainer components;

	private Label lbDescription1;

	private Label lbCreateAction;

	private GroupBox grbDataPreview;

	private Label lbDescription2;

	private Label lbDeleteAction;

	private Label lbMoveAction;

	public int[] SplitPositions
	{
		get
		{
			// Prepends 0 as the start of the first column, so splits {5,12} give {0,5,12}; with no
			// splits the result is null rather than {0}.
			int userBreakLinesCount = _userBreakLinesCount;
			if (userBreakLinesCount == 0)
			{
				return null;
			}
			int[] array = new int[userBreakLinesCount + 1];
			Array.Copy(_userBreakLines, 0, array, 1, userBreakLinesCount);
			return array;
		}
	}

	public TextToColumnsFixedWidthPreview(string[] data)
	{
		_scale = new SizeF(1f, 1f);
		_dataGap = 1;
		_beginMarker = (_originalPos = (_breakLineMarker = 0));
		_breakLineOffsetWidth = 3;
		_viewOffsetHeight = 18;
		InitializeComponent(data);
		// If the helper returns null, a one-slot empty buffer gives the first insert room;
		// otherwise its array becomes the buffer, full to its length, so the next insert doubles
		// it.
		int[] array = SpreadsheetHelper.SplitTextPosition(data);
		if (array == null)
		{
			_userBreakLines = new int[1];
			return;
		}
		_userBreakLines = array;
		_userBreakLinesCount = array.Length;
	}

	private void _cancelBreakLineMove()
	{
		_originalPos = (_breakLineMarker = 0);
	}

	private void breakLineView_MouseMove(object sender, MouseEventArgs e)
	{
		int breakLineMarker = _breakLineMarker;
		if (e.Button == MouseButtons.Left && breakLineMarker != 0)
		{
			int columnWidth = _columnWidth;
			Rectangle bounds = _breakLineView.Bounds;
			int num = _dataGap + bounds.Left;
			int num2 = 2;
			// Strip of the marker's old position, 2 pixels wide like the hatched marker, in
			// group-box coordinates because the group box, not the overlay, is invalidated.
			Rectangle invalidateRect = new Rectangle(num + breakLineMarker * columnWidth, bounds.Top, num2, bounds.Height);
			GroupBox breakLineViewContainer = grbDataPreview;
			// Snaps the cursor to the nearest boundary: with a width of 7, X 17 gives 2.43, so 2,
			// and X 18 gives 2.57, so 3.
			int num3 = (int)Math.Round((double)e.X / (double)columnWidth, MidpointRounding.AwayFromZero);
			// Boundary 0 and the boundary at the view's right edge cannot hold a split, so
			// dragging onto or past either drops the drag.
			if (num3 <= 0 || num3 >= bounds.Width / columnWidth)
			{
				// Clearing both fields also makes the following MouseUp return early, so the split
				// being dragged stays where it was.
				_cancelBreakLineMove();
				breakLineViewContainer.Invalidate(invalidateRect, invalidateChildren: true);
			}
			else if (breakLineMarker != num3)
			{
				_breakLineMarker = num3;
				Rectangle invalidateRect2 = new Rectangle(num + num3 * columnWidth, bounds.Top, num2, bounds.Height);
				// Both the old and new strips are repainted so the marker's previous image is
				// erased.
				breakLineViewContainer.Invalidate(invalidateRect, invalidateChildren: true);
				breakLineViewContainer.Invalidate(invalidateRect2, invalidateChildren: true);
			}
		}
	}

	private void breakLineView_MouseUp(object sender, MouseEventArgs e)
	{
		int originalPos = _originalPos;
		// A zero origin means no drag is in progress or it was dropped during the move.
		bool num = originalPos != 0;
		if (!num)
		{
			return;
		}
		GroupBox breakLineViewContainer = grbDataPreview;
		Rectangle bounds = _breakLineView.Bounds;
		int breakLineMarker = _breakLineMarker;
		int beginMarker = _beginMarker;
		int breakLineOffsetWidth = _breakLineOffsetWidth;
		int columnWidth = _columnWidth;
		int num2 = bounds.Left + _dataGap;
		// A drag that moved first removes the split at its origin, converted to absolute by adding
		// _beginMarker; if none was there, the drag began on an empty boundary and nothing is
		// erased.
		if (originalPos != breakLineMarker && _removeBreakLine(originalPos + beginMarker))
		{
			int invalidateX = num2 + originalPos * columnWidth - breakLineOffsetWidth;
			// The strip spans the arrow head, breakLineOffsetWidth on each side plus the 1-pixel
			// line, so the whole glyph is erased.
			Rectangle invalidateRect = new Rectangle(invalidateX, bounds.Y, 2 * breakLineOffsetWidth + 1, bounds.Height);
			breakLineViewContainer.Invalidate(invalidateRect, invalidateChildren: true);
		}
		// Drag state is cleared so the repaint requested below no longer draws the marker.
		_cancelBreakLineMove();
		// A plain click with no movement also lands here and adds a split at that boundary; if one
		// already exists the insert fails and only the marker strip is repainted to erase it.
		if (_insertBreakLine(breakLineMarker + beginMarker))
		{
			int invalidateX2 = num2 + breakLineMarker * columnWidth - breakLineOffsetWidth;
			Rectangle invalidateRect2 = new Rectangle(invalidateX2, bounds.Y, 2 * breakLineOffsetWidth + 1, bounds.Height);
			breakLineViewContainer.Invalidate(invalidateRect2, invalidateChildren: true);
		}
		else
		{
			int left = num2 + breakLineMarker * columnWidth;
			Rectangle invalidateRect3 = new Rectangle(left, bounds.Y, 2, bounds.Height);
			breakLineViewContainer.Invalidate(invalidateRect3, invalidateChildren: true);
		}
	}

	private void breakLineView_MouseDown(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			int columnWidth = _columnWidth;
			int num = (int)Math.Round((double)e.X / (double)_columnWidth, MidpointRounding.AwayFromZero);
			Rectangle bounds = _breakLineView.Bounds;
			bool num2 = num != 0 && num != bounds.Width / columnWidth;
			if (num2)
			{
				int num3 = bounds.X + _dataGap;
				Rectangle invalidateRect = new Rectangle(num3 + num * columnWidth, bounds.Y, 1, bounds.Height);
				// Clicks is 1 for a single press and 2 for the second press of a double click.
				switch (e.Clicks)
				{
				case 1:
					invalidateRect.Width = 2;
					// Origin and marker start equal; MouseUp compares them to tell a click from a
					// move.
					_breakLineMarker = (_originalPos = num);
					grbDataPreview.Invalidate(invalidateRect, invalidateChildren: true);
					break;
				case 2:
				{
					// The first press and release of a double click already ran as a single click
					// and inserted a split here if none existed, so this removal leaves the
					// boundary empty either way.
					if (_removeBreakLine(num + _beginMarker))
					{
						int breakLineOffsetWidth = _breakLineOffsetWidth;
						// Widened to cover the arrow head on both sides of the removed line.
						invalidateRect.X -= breakLineOffsetWidth;
						invalidateRect.Width += 2 * breakLineOffsetWidth;
					}
					else
					{
						invalidateRect.Width = 2;
					}
					_cancelBreakLineMove();
					grbDataPreview.Invalidate(invalidateRect, invalidateChildren: true);
					break;
				}
				}
			}
		}
	}

	private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
	{
		if (e.Type == ScrollEventType.EndScroll)
		{
			// Turns the scroll value into the first visible position, e.g. NewValue 35 with width
			// 7 gives 5; it changes only when scrolling ends, so ruler and arrows catch up then.
			_beginMarker = e.NewValue / _columnWidth;
			grbDataPreview.Invalidate(_breakLineView.Bounds, invalidateChildren: true);
		}
	}

	private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
	{
		if (e.Type == ScrollEventType.EndScroll)
		{
			Rectangle bounds = _breakLineView.Bounds;
			int viewOffsetHeight = _viewOffsetHeight;
			// The ruler band at the top does not depend on which rows are shown, so only the area
			// under it is repainted.
			bounds.Y += viewOffsetHeight;
			bounds.Height -= viewOffsetHeight;
			grbDataPreview.Invalidate(bounds, invalidateChildren: true);
		}
	}

	private bool _insertBreakLine(int breakLine)
	{
		int[] userBreakLines = _userBreakLines;
		int userBreakLinesCount = _userBreakLinesCount;
		// A negative result is the complement of the insertion index; a found value means the
		// split exists and the method returns false.
		int num = Array.BinarySearch(userBreakLines, 0, userBreakLinesCount, breakLine);
		bool num2 = num < 0;
		if (num2)
		{
			// Example: {4,15} in a full buffer of 2, inserting 9: the search gives ~1, the buffer
			// grows to 4, 15 moves to index 2, 9 goes to index 1 and the count becomes 3.
			int num3 = ~num;
			if (userBreakLinesCount == userBreakLines.Length)
			{
				// After a resize, the shift below copies from the old array into the new one.
				Array.Resize(ref _userBreakLines, userBreakLinesCount << 1);
			}
			if (num3 < userBreakLinesCount)
			{
				Array.Copy(userBreakLines, num3, _userBreakLines, num3 + 1, userBreakLinesCount - num3);
			}
			_userBreakLines[num3] = breakLine;
			_userBreakLinesCount++;
			return true;
		}
		return false;
	}

	private bool _removeBreakLine(int breakLine)
	{
		int userBreakLinesCount = _userBreakLinesCount;
		bool result = userBreakLinesCount != 0;
		if (result)
		{
			int[] userBreakLines = _userBreakLines;
			int num = Array.BinarySearch(userBreakLines, 0, userBreakLinesCount, breakLine);
			bool num2 = num >= 0;
			if (num2)
			{
				// Number of entries after the match, shifted left by one; {4,9,15} removing 9
				// shifts one entry, giving {4,15} with count 2 and a stale copy beyond the count.
				int num3 = userBreakLinesCount - 1 - num;
				if (num3 != 0)
				{
					Array.Copy(userBreakLines, num + 1, userBreakLines, num, num3);
				}
				_userBreakLinesCount--;
				return true;
			}
		}
		return false;
	}

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		_scale = factor;
		// Rescales the gap, arrow half-width and ruler band height from their unscaled 1, 3 and
		// 18; at factor 1.5 they become 2, 5 (4.5 rounded away from zero) and 27.
		_dataGap = (int)Math.Round(factor.Width * 1f, MidpointRounding.AwayFromZero);
		_breakLineOffsetWidth = (int)Math.Round(factor.Width * 3f, MidpointRounding.AwayFromZero);
		_viewOffsetHeight = (int)Math.Round(factor.Height * 18f, MidpointRounding.AwayFromZero);
	}

	private void _setResource()
	{
		// Replaces the placeholder texts set in InitializeComponent with strings looked up under
		// the same keys.
		MultilingualResourcesManager multilingualResourcesManager = new MultilingualResourcesManager(typeof(TextToColumnsFixedWidthPreview));
		grbDataPreview.Text = multilingualResourcesManager.GetString("grbDataPreview.Text");
		lbDescription1.Text = multilingualResourcesManager.GetString("lbDescription1.Text");
		lbDescription2.Text = multilingualResourcesManager.GetString("lbDescription2.Text");
		lbCreateAction.Text = multilingualResourcesManager.GetString("lbCreateAction.Text");
		lbDeleteAction.Text = multilingualResourcesManager.GetString("lbDeleteAction.Text");
		lbMoveAction.Text = multilingualResourcesManager.GetString("lbMoveAction.Text");
	}

	private void _drawColumnDivideLines(Graphics g, int x, int y, int width, int height)
	{
		SizeF scale = _scale;
		// Tick heights above the baseline: 1 for plain positions, 3 for every fifth and 4 for
		// every tenth, scaled vertically.
		int num = (int)Math.Round(scale.Height * 1f, MidpointRounding.AwayFromZero);
		int num2 = (int)Math.Round(scale.Height * 3f, MidpointRounding.AwayFromZero);
		int num3 = (int)Math.Round(scale.Height * 4f, MidpointRounding.AwayFromZero);
		int num6 = _beginMarker;
		int num7 = y + height - 1;
		Color controlText = SystemColors.ControlText;
		Pen pen = new Pen(controlText, scale.Width);
		Pen pen2 = new Pen(controlText, 2f * scale.Width);
		Font font = new Font(Control.DefaultFont.FontFamily, 8f);
		g.DrawLine(pen, x, num7, x + width - 1, num7);
		int columnWidth = _columnWidth;
		int num8 = width / columnWidth;
		int dataGap = _dataGap;
		// The loop includes i equal to the visible count, so the right edge also gets a tick.
		for (int i = 0; i <= num8; i++)
		{
			int num9 = i + num6;
			// Ticks after the first shift by _dataGap to line up with the split lines and marker,
			// which use the same offset.
			int num10 = i * columnWidth + ((i == 0) ? 0 : dataGap);
			int num11;
			Pen pen3;
			// Numbering is absolute, so with _beginMarker 8 the tick at i 2 is position 10 and
			// gets a major tick and a label.
			if (num9 % 10 == 0)
			{
				num11 = num7 - num3;
				pen3 = pen2;
				if (i != 0)
				{
					// The label sits above the tick, one column width to its left; the leftmost
					// tick is never labelled.
					TextRenderer.DrawText(g, num9.ToString(), font, new Point(num10 - columnWidth, num11 - font.Height), controlText, TextFormatFlags.NoPadding);
				}
			}
			else
			{
				pen3 = pen;
				num11 = ((num9 % 5 != 0) ? (num7 - num) : (num7 - num2));
			}
			g.DrawLine(pen3, num10, num11, num10, num7);
		}
		pen.Dispose();
		pen2.Dispose();
		font.Dispose();
	}

	private void _drawBreakLines(Graphics g, int x, int y, int width, int height)
	{
		int userBreakLinesCount = _userBreakLinesCount;
		if (userBreakLinesCount != 0)
		{
			int[] userBreakLines = _userBreakLines;
			int columnWidth = _columnWidth;
			int num = width / columnWidth;
			int beginMarker = _beginMarker;
			int num2 = _dataGap + x;
			int breakLineOffsetWidth = _breakLineOffsetWidth;
			int num3 = y + breakLineOffsetWidth;
			GraphicsPath graphicsPath = new GraphicsPath();
			for (int i = 0; i < userBreakLinesCount; i++)
			{
				int num4 = userBreakLines[i] - beginMarker;
				// Only splits strictly inside the view are drawn; with _beginMarker 5 and 60
				// visible positions, splits 5 and 65 are skipped.
				if (num4 > 0 && num4 < num)
				{
					int num5 = num4 * columnWidth + num2;
					// The arrow head is a triangle with its tip at the top of the area and base
					// corners breakLineOffsetWidth to each side, clamped to the area; a line then
					// runs to the bottom.
					int x2 = Math.Max(0, num5 - breakLineOffsetWidth);
					int y2 = Math.Min(width - 1, num5 + breakLineOffsetWidth);
					graphicsPath.StartFigure();
					graphicsPath.AddLine(x2, num3, num5, y);
					graphicsPath.AddLine(num5, y, y2, num3);
					graphicsPath.CloseFigure();
					graphicsPath.AddLine(num5, num3, num5, y + height - 1);
					g.DrawPath(SystemPens.ControlText, graphicsPath);
					g.FillPath(SystemBrushes.ControlText, graphicsPath);
					graphicsPath.Reset();
				}
			}
		}
	}

	private void breakLineView_Paint(object sender, PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		Rectangle clientRectangle = _breakLineView.ClientRectangle;
		int num = 0;
		int num2 = 0;
		int width = clientRectangle.Width;
		int viewOffsetHeight = _viewOffsetHeight;
		// The ruler takes the top _viewOffsetHeight pixels, split lines fill the rest, and the
		// drag marker comes last across the full height so it shows over both.
		_drawColumnDivideLines(graphics, num, num2, width, viewOffsetHeight);
		num2 = viewOffsetHeight;
		viewOffsetHeight = clientRectangle.Height - viewOffsetHeight;
		_drawBreakLines(graphics, num, num2, width, viewOffsetHeight);
		_drawBreakLineMarker(graphics, clientRectangle);
	}

	private void _drawBreakLineMarker(Graphics g, Rectangle bounds)
	{
		int breakLineMarker = _breakLineMarker;
		if (breakLineMarker != 0)
		{
			// Same x formula as the split lines, but the marker is view-relative, so _beginMarker
			// is not subtracted.
			int x = bounds.X + breakLineMarker * _columnWidth + _dataGap;
			using HatchBrush brush = new HatchBrush(HatchStyle.Percent50, Color.White);
			g.FillRectangle(brush, x, bounds.Y, 2, bounds.Height);
		}
	}

	private void _initData(string[] data)
	{
		PreviewSpread spread = new PreviewSpread(null, false);
		spread.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		spread.Location = new Point(8, 40);
		spread.Size = new Size(483, 125);
		TextToColumnsPanel.ConfigureSpread(spread, data.Length, 1, false);
		spread.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
		SheetView sheetView = spread.ActiveSheet;
		sheetView.Columns[1].CellType = new UniversalCellType
		{
			MeasureTextPadding = false
		};
		sheetView.RowHeaderVisible = false;
		IWorksheet worksheet = sheetView.AsWorksheet();
		for (int i = 0; i < data.Length; i++)
		{
			worksheet.SetValue(i, 1, data[i]);
		}
		worksheet.Columns[1].AutoFit(true, true);
		spread.HorizontalScrollBar.Scroll += HorizontalScrollBar_Scroll;
		spread.VerticalScrollBar.Scroll += VerticalScrollBar_Scroll;
		spread.WindowTarget = new WindowTargetWrapper(spread.WindowTarget);
		_spread = spread;
		// Taking the width from SmallChange ties one ruler position to one horizontal scroll step.
		_columnWidth = spread.HorizontalScrollBar.SmallChange;
		Rectangle viewportRectangle = spread.GetViewportRectangle(0, 0);
		// Moves the viewport into group-box coordinates so the overlay ends where the spread's
		// cell area ends.
		viewportRectangle.Offset(spread.Location);
		TransparentPanel breakLineView = new TransparentPanel();
		breakLineView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		breakLineView.Bounds = Rectangle.FromLTRB(8, 16, viewportRectangle.Right, viewportRectangle.Bottom);
		breakLineView.Paint += breakLineView_Paint;
		breakLineView.MouseDown += breakLineView_MouseDown;
		breakLineView.MouseUp += breakLineView_MouseUp;
		breakLineView.MouseMove += breakLineView_MouseMove;
		_breakLineView = breakLineView;
		GroupBox groupBox = grbDataPreview;
		// Added before the spread, the overlay comes first in the z-order, lies above it and
		// receives the mouse events.
		groupBox.Controls.Add(breakLineView);
		groupBox.Controls.Add(spread);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			components?.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent(string[] data)
	{
		lbDescription1 = new Label();
		lbCreateAction = new Label();
		grbDataPreview = new GroupBox();
		lbDescription2 = new Label();
		lbDeleteAction = new Label();
		lbMoveAction = new Label();
		grbDataPreview.SuspendLayout();
		SuspendLayout();
		lbDescription1.AutoSize = true;
		lbDescription1.Location = new Point(3, 3);
		lbDescription1.Name = "lbDescription1";
		lbDescription1.Size = new Size(98, 13);
		lbDescription1.TabIndex = 0;
		lbDescription1.Text = "lbDescription1.Text";
		lbCreateAction.AutoSize = true;
		lbCreateAction.Location = new Point(3, 45);
		lbCreateAction.Name = "lbCreateAction";
		lbCreateAction.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
		lbCreateAction.Size = new Size(120, 23);
		lbCreateAction.TabIndex = 1;
		lbCreateAction.Text = "lbCreateAction.Text";
		grbDataPreview.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		grbDataPreview.Location = new Point(3, 240);
		grbDataPreview.Name = "grbDataPreview";
		grbDataPreview.Size = new Size(496, 176);
		grbDataPreview.TabIndex = 2;
		grbDataPreview.TabStop = false;
		grbDataPreview.Text = "grbDataPreview.Text";
		lbDescription2.AutoSize = true;
		lbDescription2.Location = new Point(3, 20);
		lbDescription2.Name = "lbDescription2";
		lbDescription2.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
		lbDescription2.Size = new Size(98, 15);
		lbDescription2.TabIndex = 3;
		lbDescription2.Text = "lbDescription2.Text";
		lbDeleteAction.AutoSize = true;
		lbDeleteAction.Location = new Point(3, 73);
		lbDeleteAction.Name = "lbDeleteAction";
		lbDeleteAction.Padding = new System.Windows.Forms.Padding(20, 2, 0, 0);
		lbDeleteAction.Size = new Size(120, 15);
		lbDeleteAction.TabIndex = 4;
		lbDeleteAction.Text = "lbDeleteAction.Text";
		lbMoveAction.AutoSize = true;
		lbMoveAction.Location = new Point(3, 93);
		lbMoveAction.Name = "lbMoveAction";
		lbMoveAction.Padding = new System.Windows.Forms.Padding(20, 2, 0, 0);
		lbMoveAction.Size = new Size(116, 15);
		lbMoveAction.TabIndex = 5;
		lbMoveAction.Text = "lbMoveAction.Text";
		_setResource();
		_initData(data);
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.Controls.Add(lbMoveAction);
		base.Controls.Add(lbDeleteAction);
		base.Controls.Add(lbDescription2);
		base.Controls.Add(grbDataPreview);
		base.Controls.Add(lbCreateAction);
		base.Controls.Add(lbDescription1);
		base.Name = "TextToColumnsFixedWidth2";
		base.Size = new Size(510, 416);
		grbDataPreview.ResumeLayout(false);
		ResumeLayout(performLayout: false);
		PerformLayout();
	}

	/// <summary>
	/// Panel that paints no background, so the spread beneath stays visible and only what its Paint
	/// handler draws appears on top; CreateParams also adds an extended window style bit.
	/// </summary>
	private class TransparentPanel : Panel
	{
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				createParams.ExStyle |= 32;
				return createParams;
			}
		}
	}
}
