/*
 * Lets the user place, move and delete fixed-width column breaks over a preview of text lines. The
 * constructor builds labels and a spreadsheet preview with a panel overlaid on its cells, then
 * loads the first breaks from SplitTextPosition. Mouse handlers on the panel turn pixel X into
 * character positions using charWidth and scrollIndex. They edit the sorted breakPositions array
 * through AddBreak and RemoveBreak and invalidate only the strips of the group box that changed.
 * OnPanelPaint redraws the ruler, the break arrows and the hatched drag line from that shared
 * state, and BreakPositions hands the result out with a leading 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

using FarPoint;

internal class TextToColumnsFixedWidthPanel : System.Windows.Forms.UserControl
{
	/// <summary>
	/// Base pixel sizes; ScaleControl and DrawRuler multiply them by the current scale factor.
	/// </summary>
	private const int SmallTickHeight = 1;

	private const int ArrowSize = 3;

	private const int TickHeightEvery10 = 4;

	private const int TickHeightEvery5 = 3;

	private const int BoldPenWidth = 2;

	private const int RulerHeight = 18;

	private LockedSpread spreadPreview = null;

	private System.Windows.Forms.Panel rulerPanel = null;

	/// <summary>
	/// Last factor passed to ScaleControl; DrawRuler scales tick heights and pen widths by it.
	/// </summary>
	private System.Drawing.SizeF scaleFactor = new SizeF(1, 1);

	/// <summary>
	/// Character columns scrolled off the left of the preview; added to panel positions to get
	/// absolute break offsets.
	/// </summary>
	private int scrollIndex = 0;

	/// <summary>
	/// Pixels per character, taken from the preview's horizontal SmallChange; every
	/// pixel-to-position conversion divides by it.
	/// </summary>
	private int charWidth = 0;

	/// <summary>
	/// Shift of each mark past the row-header border; recomputed in ScaleControl.
	/// </summary>
	private int headerOffset = SmallTickHeight;

	/// <summary>
	/// Panel position, in characters without scrollIndex, where the left button went down; 0 means
	/// no press is pending, so position 0 can never be selected.
	/// </summary>
	private int selectedLine = 0;

	/// <summary>
	/// Panel position of the hatched drag line; 0 means none is drawn.
	/// </summary>
	private int dragLine = 0;

	private int arrowSize = ArrowSize;

	private int rulerHeight = RulerHeight;

	/// <summary>
	/// Absolute break offsets, ascending and without duplicates; only the first breakCount entries
	/// are valid, the rest are spare slots.
	/// </summary>
	private int[] breakPositions;

	private int breakCount;

	private System.ComponentModel.IContainer components = null;

	private System.Windows.Forms.Label descriptionLabel1 = null;

	private System.Windows.Forms.Label createActionLabel = null;

	private System.Windows.Forms.GroupBox previewGroupBox;

	private System.Windows.Forms.Label descriptionLabel2;

	private System.Windows.Forms.Label deleteActionLabel = null;

	private System.Windows.Forms.Label moveActionLabel = null;


	public TextToColumnsFixedWidthPanel(string[] text)
	{
		this.InitializeComponent(text);

		int[] textCellPosition = GrapeCity.Spreadsheet.SpreadsheetHelper.SplitTextPosition(text);

		if (textCellPosition == null)
		{
			// With no initial breaks a one-slot array is kept with breakCount 0, so AddBreak can
			// insert and later double from 1.
			breakPositions = new int[1];
		}
		else
		{
			breakPositions = textCellPosition;
			breakCount = textCellPosition.Length;
		}
	}

	/*****************************************************************************/

	public int[] BreakPositions
	{
		// Returns null when there is no break, otherwise a new array with 0 first and the breaks
		// after it, e.g. breaks {5, 12} give {0, 5, 12}.
		get
		{
			int count = breakCount;

			if (count == 0)
			{
				return null;
			}

			int[] list = new int[count + 1];

			Array.Copy(breakPositions, 0, list, 1, count);
			return list;
		}
	}

	private void ResetDragState()
	{
		this.selectedLine = dragLine = 0;
	}

	private void OnPanelMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Reads dragLine, so once a drag is cancelled further moves do nothing until the next
		// press.
		int newPosition = dragLine; // Hit Position

		if (e.Button == System.Windows.Forms.MouseButtons.Left && newPosition != 0)
		{
			int scrollSteps = this.charWidth;
			Rectangle panelRectangle = this.rulerPanel.Bounds;

			int panelOffsetX = this.headerOffset + panelRectangle.Left; // Account for row header
			int easeSize = 2;

			Rectangle hiddenLine = new Rectangle(panelOffsetX + newPosition * scrollSteps, panelRectangle.Top, easeSize, panelRectangle.Height);
			GroupBox groupBox = previewGroupBox;

			// Rounds to the nearest character mark, e.g. charWidth 7: e.X 24 gives 3.43, so 3; e.X
			// 25 gives 3.57, so 4.
			int position = (int)Math.Round((double)e.X / scrollSteps, MidpointRounding.AwayFromZero);
			// Position 0 and the mark exactly at the panel's right edge cannot hold a break;
			// moving onto either cancels the drag.
			bool isVisibleLine = (position != 0 && !(position == panelRectangle.Width / scrollSteps));

			if (isVisibleLine)
			{
				if (newPosition != position)
				{
					dragLine = position;
					Rectangle newLine = new Rectangle(panelOffsetX + position * scrollSteps, panelRectangle.Top, easeSize, panelRectangle.Height);
					// Both 2-pixel strips are invalidated in group-box coordinates so the hatched
					// line is erased at the old mark and drawn at the new; invalidating children
					// repaints the overlaid panel.
					groupBox.Invalidate(hiddenLine, true);
					groupBox.Invalidate(newLine, true);
					return;
				}
			}
			else
			{
				// Clears selectedLine too, so the following MouseUp changes nothing.
				this.ResetDragState();
				groupBox.Invalidate(hiddenLine, true);
			}
		}
	}

	/// <summary>
	/// Ends a press: if the line moved, any break at the press position is removed, then a break is
	/// added at dragLine. A plain click on an empty mark therefore adds a break, while a click on
	/// an existing break leaves it, since AddBreak rejects duplicates.
	/// </summary>
	private void OnPanelMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		int selectedLine = this.selectedLine;

		if (selectedLine != 0)
		{
			GroupBox groupBox = previewGroupBox;
			Rectangle panelRectangle = this.rulerPanel.Bounds;

			int newPosition = dragLine;
			int scrollIndex = this.scrollIndex;
			int easeSize = arrowSize;
			int pixelStep = this.charWidth;
			int panelOffsetX = panelRectangle.Left + this.headerOffset;

			if (selectedLine != newPosition && this.RemoveBreak(selectedLine + scrollIndex))
			{
				// The erased rectangle spans arrowSize on each side plus one pixel, covering the
				// whole arrowhead.
				int lineX1 = panelOffsetX + selectedLine * pixelStep - easeSize;
				Rectangle selectedLineRect = new Rectangle(lineX1, panelRectangle.Y, 2 * easeSize + 1, panelRectangle.Height);
				groupBox.Invalidate(selectedLineRect, true);
			}

			// Done before repainting so the hatched line is no longer drawn.
			this.ResetDragState();

			if (this.AddBreak(newPosition + scrollIndex))
			{
				int lineX0 = panelOffsetX + newPosition * pixelStep - easeSize;
				Rectangle newLineRect = new Rectangle(lineX0, panelRectangle.Y, 2 * easeSize + 1, panelRectangle.Height);
				groupBox.Invalidate(newLineRect, true);
			}
			else
			{
				// No break was added, so only the 2-pixel hatched strip needs erasing.
				int lineX0 = panelOffsetX + newPosition * pixelStep;
				Rectangle newLineRect = new Rectangle(lineX0, panelRectangle.Y, 2, panelRectangle.Height);
				groupBox.Invalidate(newLineRect, true);
			}
		}
	}

	/// <summary>
	/// A single click only starts a press; the break itself is added in OnPanelMouseUp.
	/// </summary>
	private void OnPanelMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Add Line by Single Click
		// Remove Line by Double Click

		if (e.Button == System.Windows.Forms.MouseButtons.Left)
		{
			int scrollSteps = this.charWidth;
			int position = (int)Math.Round((double)e.X / this.charWidth, MidpointRounding.AwayFromZero);

			Rectangle panelRectangle = this.rulerPanel.Bounds;
			bool isVisibleLine = (position != 0 && !(position == panelRectangle.Width / scrollSteps));

			if (isVisibleLine)
			{
				int panelOffsetX = panelRectangle.X + this.headerOffset;
				Rectangle columnLine = new Rectangle(panelOffsetX + position * scrollSteps, panelRectangle.Y, 1, panelRectangle.Height);
				int clicks = e.Clicks;

				if (clicks == 1)
				{
					columnLine.Width = 2;
					this.selectedLine = dragLine = position;
					previewGroupBox.Invalidate(columnLine, true);
					return;
				}

				if (clicks == 2)
				{
					// By now the first click's MouseUp has run; resetting below keeps the second
					// MouseUp from adding the removed break back.
					if (this.RemoveBreak(position + this.scrollIndex))
					{
						int easeSize = arrowSize;
						columnLine.X -= easeSize;
						columnLine.Width += 2 * easeSize;
					}
					else
					{
						columnLine.Width = 2;
					}

					this.ResetDragState();
					previewGroupBox.Invalidate(columnLine, true);
				}
			}
		}
	}

	private void OnVerticalScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
	{
		// Once scrolling ends, only the panel area below the ruler band is repainted, so break
		// lines are drawn over the newly shown rows.
		if (e.Type == ScrollEventType.EndScroll)
		{
			Rectangle rect = this.rulerPanel.Bounds;
			int scrollOffset = rulerHeight;

			rect.Y += scrollOffset;
			rect.Height -= scrollOffset;
			previewGroupBox.Invalidate(rect, true);
		}
	}

	private void OnHorizontalScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
	{
		if (e.Type == ScrollEventType.EndScroll)
		{
			// Converts scroll pixels to characters, e.g. NewValue 70 with charWidth 7 gives 10;
			// the whole panel repaints because ruler numbers and break marks all shift.
			this.scrollIndex = e.NewValue / this.charWidth;
			previewGroupBox.Invalidate(this.rulerPanel.Bounds, true);
		}
	}

	/// <summary>
	/// Inserts index keeping the order and returns false if it is already present. Example: breaks
	/// {5, 12} in a 2-slot array, add 8: the search gives insertion point 1, the array grows to 4
	/// slots, 12 shifts right and 8 lands at slot 1, giving {5, 8, 12}.
	/// </summary>
	private bool AddBreak(int index)
	{
		// Add Line

		int[] a = this.breakPositions;
		int count = this.breakCount;
		int j_a = Array.BinarySearch(a, 0, count, index);

		if (j_a < 0)
		{
			int index2 = ~j_a;
			int num2 = a.Length;

			if (count == num2)
			{
				// Doubles capacity when full; a still refers to the old array, whose values Resize
				// copied, so the shift below reads the right data.
				Array.Resize(ref this.breakPositions, (num2 << 1));
			}

			if (index2 < count)
			{
				Array.Copy(a, index2, this.breakPositions, index2 + 1, count - index2);
			}

			this.breakPositions[index2] = index;
			this.breakCount++;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes index if present. Example: {5, 8, 12}, remove 8: found at 1, one entry after it
	/// shifts left, giving {5, 12} with a stale 12 left beyond breakCount.
	/// </summary>
	private bool RemoveBreak(int index)
	{
		// Delete Line

		int count = this.breakCount;
		if (count == 0)
		{
			return false;
		}

		int[] a = this.breakPositions;
		int j_a = Array.BinarySearch(a, 0, count, index);

		if (j_a >= 0)
		{
			int index2 = count - 1 - j_a;
			if (index2 != 0)
			{
				Array.Copy(a, j_a + 1, a, j_a, index2);
			}

			this.breakCount--;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sizes are recomputed from base constants, not from current values, e.g. factor 1.5 gives
	/// headerOffset 2, arrowSize round(4.5) = 5 and rulerHeight 27.
	/// </summary>
	protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);

		scaleFactor = factor;
		this.headerOffset = (int)Math.Round(factor.Width, MidpointRounding.AwayFromZero);
		arrowSize = (int)Math.Round(3 * factor.Width, MidpointRounding.AwayFromZero);
		rulerHeight = (int)Math.Round(RulerHeight * factor.Height, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Replaces the placeholder texts from InitializeComponent with localized strings looked up by
	/// control name.
	/// </summary>
	private void ApplyResources()
	{
		FarPoint.MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof(TextToColumnsFixedWidthPanel));
		previewGroupBox.Text = rm.GetString("grbDataPreview.Text");
		this.descriptionLabel1.Text = rm.GetString("lbDescription1.Text");
		this.descriptionLabel2.Text = rm.GetString("lbDescription2.Text");
		this.createActionLabel.Text = rm.GetString("lbCreateAction.Text");
		this.deleteActionLabel.Text = rm.GetString("lbDeleteAction.Text");
		moveActionLabel.Text = rm.GetString("lbMoveAction.Text");
	}

	/// <summary>
	/// Draws a baseline at the band's bottom, then one tick per character from i = 0 through
	/// clientWidth / charWidth; the mark number j = i + scrollIndex picks a tall bold tick with a
	/// number every 10, a medium tick every 5, else a short one.
	/// </summary>
	private void DrawRuler(System.Drawing.Graphics g, int x, int y, int clientWidth, int clientHeight)
	{
		SizeF factor = scaleFactor;
		// Heights
		int step = (int)Math.Round(SmallTickHeight * factor.Height, MidpointRounding.AwayFromZero);
		int heightEvery5 = (int)Math.Round(TickHeightEvery5 * factor.Height, MidpointRounding.AwayFromZero);
		int heightEvery10 = (int)Math.Round(TickHeightEvery10 * factor.Height, MidpointRounding.AwayFromZero);

		int index = this.scrollIndex;
		int clientBottom = y + clientHeight - 1;
		Color lineColor = SystemColors.ControlText;

		Pen pen = new Pen(lineColor, factor.Width);
		Pen penBold = new Pen(lineColor, BoldPenWidth * factor.Width);
		Font font = new Font(Control.DefaultFont.FontFamily, 8, FontStyle.Regular);

		g.DrawLine(pen, x, clientBottom, x + clientWidth - 1, clientBottom);

		int scrollSteps = this.charWidth;
		int lengthOfClientLine = clientWidth / scrollSteps;
		int xOffset;

		int panelOffsetX = this.headerOffset;

		for (int i = 0; i <= lengthOfClientLine; i++) // Create Line from Row Header
		{
			int j = i + index; // Mark Number
			// Every tick but the first is shifted by headerOffset, e.g. charWidth 7 and
			// headerOffset 1 put i = 3 at x 22.
			xOffset = i * scrollSteps + (i == 0 ? 0 : panelOffsetX);
			int y2; // Top point of vertical line

			Pen pen2;

			if ((j % 10) == 0) // Mark Every 10
			{
				y2 = clientBottom - heightEvery10;
				pen2 = penBold;

				if (i != 0)
				{
					// The number sits above the tick, one character to its left; the first tick
					// gets no label.
					TextRenderer.DrawText(g, j.ToString(), font, new Point(xOffset - scrollSteps, y2 - font.Height), lineColor, TextFormatFlags.NoPadding);
				}
			}
			else // Mark Every 5
			{
				pen2 = pen;

				if ((j % 5) == 0)
				{
					y2 = clientBottom - heightEvery5;
				}
				else
				{
					y2 = clientBottom - step;
				}
			}

			g.DrawLine(pen2, xOffset, y2, xOffset, clientBottom);
		}

		// Pens and font are created on each paint and released here.
		pen.Dispose();
		penBold.Dispose();
		font.Dispose();
	}

	/// <summary>
	/// Draws each break lying strictly inside the panel as a filled upward arrowhead arrowSize tall
	/// plus a vertical line to the bottom; breaks at or left of scrollIndex, or at or past the
	/// right edge, are skipped.
	/// </summary>
	private void DrawBreakLines(System.Drawing.Graphics g, int x, int y, int clientWidth, int clientHeight)
	{
		int columnCount = this.breakCount;

		if (columnCount != 0)
		{
			int[] a = this.breakPositions;
			int scrollSteps = this.charWidth;
			int lengthOfClientLine = clientWidth / scrollSteps;
			int index = this.scrollIndex;
			int xOffset = this.headerOffset + x;

			int easeSize = arrowSize;

			int lineY1 = y + easeSize;

			GraphicsPath path = new GraphicsPath();

			for (int i = 0; i < columnCount; i++)
			{
				int j = a[i] - index; // Line Number

				if (j > 0 && j < lengthOfClientLine) // Calculated Position is in panel client area
				{
					int x1 = j * scrollSteps + xOffset;

					// Clamps the arrowhead's sides to the panel width.
					int x0 = Math.Max(0, x1 - easeSize);
					int x2 = Math.Min(clientWidth - 1, x1 + easeSize);

					path.StartFigure();
					path.AddLine(x0, lineY1, x1, y);
					path.AddLine(x1, y, x2, lineY1);
					path.CloseFigure();

					path.AddLine(x1, lineY1, x1, y + clientHeight - 1);

					g.DrawPath(SystemPens.ControlText, path);
					g.FillPath(SystemBrushes.ControlText, path);
					// Cleared so each break is drawn from its own figure rather than redrawing
					// earlier ones.
					path.Reset();
				}
			}
		}
	}

	/// <summary>
	/// The ruler band takes rulerHeight at the top, break lines fill the rest, and the drag line is
	/// drawn last so it stays on top.
	/// </summary>
	private void OnPanelPaint(object sender, System.Windows.Forms.PaintEventArgs e)
	{
		System.Drawing.Graphics g = e.Graphics;
		System.Drawing.Rectangle rect = this.rulerPanel.ClientRectangle;
		int x = 0; // If X value is used to paint, header column border line is missing.
		int y = 0;
		int clientWidth = rect.Width;
		int clientHeight = rulerHeight;

		this.DrawRuler(g, x, y, clientWidth, clientHeight);
		y = clientHeight;
		clientHeight = rect.Height - clientHeight;
		this.DrawBreakLines(g, x, y, clientWidth, clientHeight);
		this.DrawDragLine(g, rect);
	}

	private void DrawDragLine(System.Drawing.Graphics g, System.Drawing.Rectangle rect) // Paint Drag Hidden Line
	{
		int num = dragLine;
		if (num != 0)
		{
			// Uses the same X as the mouse handlers' invalidation strips, less the panel's left
			// edge.
			int x = rect.X + num * this.charWidth + this.headerOffset; // Account for row header
			using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.Percent50, Color.White))
			{
				g.FillRectangle(hatchBrush, x, rect.Y, 2, rect.Height);
			}
		}
	}

	/// <summary>
	/// Each text line goes into column 1, row i, and the column is autofitted. Scroll handlers keep
	/// scrollIndex and the overlay in step with the grid.
	/// </summary>
	private void CreatePreview(string[] columns)
	{
		LockedSpread spread = new LockedSpread(null, false);
		spread.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
		spread.Location = new System.Drawing.Point(8, 40);
		spread.Size = new System.Drawing.Size(483, 125);
		TextToColumnsPanel.ConfigurePreview(spread, columns.Length, 1, false);

		spread.SpreadScaleMode = FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport; // Goal: DPI Support, No Zoom

		FarPoint.Win.Spread.SheetView sheetView = spread.ActiveSheet;
		sheetView.Columns[1].CellType = new FarPoint.Win.Spread.CellType.UniversalCellType() { MeasureTextPadding = false };

		sheetView.RowHeaderVisible = false;

		GrapeCity.Spreadsheet.IWorksheet worksheet = sheetView.AsWorksheet();

		// Import Data

		for (int i = 0; i < columns.Length; i++)
		{
			worksheet.SetValue(i, 1, columns[i]);
		}

		worksheet.Columns[1].AutoFit(true, true);

		spread.HorizontalScrollBar.Scroll += new ScrollEventHandler(OnHorizontalScroll);
		spread.VerticalScrollBar.Scroll += new ScrollEventHandler(OnVerticalScroll);
		spread.WindowTarget = new WindowTargetWrapper(spread.WindowTarget);

		this.spreadPreview = spread;

		// One horizontal scroll step is one character, so ruler marks match scrolling.
		this.charWidth = spread.HorizontalScrollBar.SmallChange;
		Rectangle rect = spread.GetViewportRectangle(0, 0); // Rectangle of Cells Section
		// The viewport rectangle is relative to the spread; offsetting by Location moves it into
		// group-box coordinates for the panel bounds.
		rect.Offset(spread.Location);

		System.Windows.Forms.Panel panel = new TransparentPanel();
		panel.Anchor = (AnchorStyles.Top | ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
		panel.Bounds = Rectangle.FromLTRB(8, 16, rect.Right, rect.Bottom);

		panel.Paint += new System.Windows.Forms.PaintEventHandler(OnPanelPaint);
		panel.MouseDown += new System.Windows.Forms.MouseEventHandler(OnPanelMouseDown);
		panel.MouseUp += new System.Windows.Forms.MouseEventHandler(OnPanelMouseUp);
		panel.MouseMove += new System.Windows.Forms.MouseEventHandler(OnPanelMouseMove);

		this.rulerPanel = panel;

		System.Windows.Forms.GroupBox group = previewGroupBox;
		// Added before the spread, the panel is frontmost in the z-order and takes mouse input
		// over the cells.
		group.Controls.Add(panel);
		group.Controls.Add(spread);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			this.components?.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Labels get placeholder texts that ApplyResources then replaces; the preview is built before
	/// the control's DPI scaling settings are applied.
	/// </summary>
	private void InitializeComponent(string[] text)
	{
		this.descriptionLabel1 = new System.Windows.Forms.Label();
		this.createActionLabel = new System.Windows.Forms.Label();
		this.previewGroupBox = new System.Windows.Forms.GroupBox();
		this.descriptionLabel2 = new System.Windows.Forms.Label();
		this.deleteActionLabel = new System.Windows.Forms.Label();
		this.moveActionLabel = new System.Windows.Forms.Label();
		this.previewGroupBox.SuspendLayout();
		this.SuspendLayout();
		this.descriptionLabel1.AutoSize = true;
		this.descriptionLabel1.Location = new System.Drawing.Point(3, 3);
		this.descriptionLabel1.Name = "lbDescription1";
		this.descriptionLabel1.Size = new System.Drawing.Size(98, 13);
		this.descriptionLabel1.TabIndex = 0;
		this.descriptionLabel1.Text = "lbDescription1.Text";
		this.createActionLabel.AutoSize = true;
		this.createActionLabel.Location = new System.Drawing.Point(3, 45);
		this.createActionLabel.Name = "lbCreateAction";
		this.createActionLabel.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
		this.createActionLabel.Size = new System.Drawing.Size(120, 23);
		this.createActionLabel.TabIndex = 1;
		this.createActionLabel.Text = "lbCreateAction.Text";
		this.previewGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
		this.previewGroupBox.Location = new System.Drawing.Point(3, 240);
		this.previewGroupBox.Name = "grbDataPreview";
		this.previewGroupBox.Size = new System.Drawing.Size(496, 176);
		this.previewGroupBox.TabIndex = 2;
		this.previewGroupBox.TabStop = false;
		this.previewGroupBox.Text = "grbDataPreview.Text";
		this.descriptionLabel2.AutoSize = true;
		this.descriptionLabel2.Location = new System.Drawing.Point(3, 20);
		this.descriptionLabel2.Name = "lbDescription2";
		this.descriptionLabel2.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
		this.descriptionLabel2.Size = new System.Drawing.Size(98, 15);
		this.descriptionLabel2.TabIndex = 3;
		this.descriptionLabel2.Text = "lbDescription2.Text";
		this.deleteActionLabel.AutoSize = true;
		this.deleteActionLabel.Location = new System.Drawing.Point(3, 73);
		this.deleteActionLabel.Name = "lbDeleteAction";
		this.deleteActionLabel.Padding = new System.Windows.Forms.Padding(20, 2, 0, 0);
		this.deleteActionLabel.Size = new System.Drawing.Size(120, 15);
		this.deleteActionLabel.TabIndex = 4;
		this.deleteActionLabel.Text = "lbDeleteAction.Text";
		this.moveActionLabel.AutoSize = true;
		this.moveActionLabel.Location = new System.Drawing.Point(3, 93);
		this.moveActionLabel.Name = "lbMoveAction";
		this.moveActionLabel.Padding = new System.Windows.Forms.Padding(20, 2, 0, 0);
		this.moveActionLabel.Size = new System.Drawing.Size(116, 15);
		this.moveActionLabel.TabIndex = 5;
		this.moveActionLabel.Text = "lbMoveAction.Text";
		this.ApplyResources();
		this.CreatePreview(text);
		this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.Controls.Add(this.moveActionLabel);
		this.Controls.Add(this.deleteActionLabel);
		this.Controls.Add(this.descriptionLabel2);
		this.Controls.Add(this.previewGroupBox);
		this.Controls.Add(this.createActionLabel);
		this.Controls.Add(this.descriptionLabel1);
		this.Name = "TextToColumnsFixedWidth2";
		this.Size = new System.Drawing.Size(510, 416);
		this.previewGroupBox.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Overlay panel that skips painting its background, so the preview beneath stays visible
	/// around the drawn marks.
	/// </summary>
	private class TransparentPanel : System.Windows.Forms.Panel
	{
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// No need to paint background since OnPaint is called
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle = cp.ExStyle | 0x20;
				return cp;
			}
		}
	}
}
