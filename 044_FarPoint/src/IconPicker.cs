/*
 * A custom-drawn WinForms grid control that lets the user pick one conditional-formatting icon,
 * pattern fill or colour fill, with an optional header row that stands for "no icon", "no colour"
 * or "automatic". SetIcons or SetFills loads the items, switches the mode and sizes the control
 * from the item count and DPI scale, and the SetBoundsCore override pins the control to that
 * computed size. Mouse moves and clicks go through HitTest, which maps a point to the header or to
 * a cell index and updates the hot and selected state that OnPaint reads when drawing. Selection
 * changes are reported through IconChanged or FillChanged, and SelectedIcon and SelectedFill turn
 * the stored index back into a value.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal class IconPicker : System.Windows.Forms.Control
{
	public enum PickerMode
	{
		Icon2,
		Pattern,
		Color
	}

	private const int NoSelection = -1;
	private const int MaxColumns = 8;
	private const int CellWidth = 24;
	private const int CellHeight = 20;
	private const int BorderWidth = 2;
	private const int CellPadding = 4;
	private const int IconSize = 16;
	/// <summary>
	/// When true in Icon2 mode, the header row is neither drawn nor hit-tested and takes no height,
	/// so every row holds icons.
	/// </summary>
	private bool headerOption;
	private ConditionalFormattingIconSetIndex[] icons;
	private PickerMode mode;
	private GrapeCity.Spreadsheet.Fill[] fills;
	private GrapeCity.Spreadsheet.Workbook workbook;
	private int preferredWidth;
	private int preferredHeight;
	/// <summary>
	/// Distance from the control edge to the header and grid, equal to the scaled border plus
	/// padding (6 px at 100%).
	/// </summary>
	private int margin;
	private System.Windows.Forms.ToolTip toolTip;
	/// <summary>
	/// True when the header row is the current choice; clicks write it through HitTest's out
	/// parameter, and the SelectedFill setter sets it when no fill matches.
	/// </summary>
	private bool headerSelected;
	private bool headerHot;
	private System.Drawing.Rectangle headerBounds;
	public string NoCellText = LocalizedText.Localize("IconPicker.NoCellIcon");
	/// <summary>
	/// Starts at the system scale factor and is replaced by ScaleControl; every layout size is a
	/// 96-DPI base value multiplied by it.
	/// </summary>
	private float dpiScale = FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
	/// <summary>
	/// Index into Icons or Fills, or -1 when no cell is selected.
	/// </summary>
	private int selectedIndex = -1;
	private int hotIndex = -1;
	private System.Resources.ResourceManager resources = SpreadResources.p_g;

	internal float DpiScale => dpiScale;

	protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
	{
		// Only the horizontal factor is kept, so a factor of 1.5 turns the 24 px cell width into
		// 36.
		dpiScale = factor.Width;
		base.ScaleControl(factor, specified);
	}

	[System.ComponentModel.Category("Behavior")]
	[System.ComponentModel.Description("Occurs when the value of the Icon property changes.")]
	public event System.EventHandler IconChanged;

	private void RaiseIconChanged(System.EventArgs e)
	{
		// Invalidate follows the event so the new selection highlight is repainted.
		IconChanged?.Invoke(this, e);
		Invalidate();
	}

	internal bool ShowHeader
	{
		get { return headerOption; }
		set { headerOption = value; }
	}

	internal int ColumnCount
	{
		get
		{
			if (mode == PickerMode.Icon2)
			{
				// Clamped to between 4 and 8 columns: 3 icons still give 4 columns, and 20 icons
				// give 8.
				return System.Math.Max(4, System.Math.Min((Icons != null) ? Icons.Length : 0, 8));
			}
			return System.Math.Max(4, System.Math.Min((Fills != null) ? Fills.Length : 0, 8));
		}
	}

	public event System.EventHandler FillChanged;

	private void RaiseFillChanged(System.EventArgs e)
	{
		FillChanged?.Invoke(this, e);
		Invalidate();
	}

	[System.ComponentModel.Category("Data")]
	[System.ComponentModel.Description("The icon selected in the dialog")]
	[System.ComponentModel.DefaultValue(typeof(System.Drawing.Icon), (string)null)]
	public ConditionalFormattingIconSetIndex SelectedIcon
	{
		get
		{
			// Nothing is selected when no index is set, when the header row is chosen, or when the
			// picker shows fills rather than icons.
			if (selectedIndex == -1 || headerSelected || mode != PickerMode.Icon2)
			{
				return ConditionalFormattingIconSetIndex.NoIcon;
			}
			return Icons[selectedIndex];
		}
		set
		{
			// The index is cleared first, so a value not in the list leaves nothing selected; with
			// duplicates, the last match wins, and the event is raised even when nothing matched.
			selectedIndex = -1;
			if (icons == null)
			{
				return;
			}
			for (int i = 0; i < icons.Length; i++)
			{
				if (Icons[i].Equals(value))
				{
					selectedIndex = i;
				}
			}
			RaiseIconChanged(System.EventArgs.Empty);
		}
	}

	[System.ComponentModel.Category("Data")]
	[System.ComponentModel.Description("The Color selected in the dialog")]
	[System.ComponentModel.DefaultValue(typeof(System.Drawing.Icon), (string)null)]
	public GrapeCity.Spreadsheet.Fill SelectedFill
	{
		get
		{
			if (mode == PickerMode.Icon2)
			{
				return GrapeCity.Spreadsheet.Fill.Empty;
			}
			// With no valid selection, pattern mode reports no fill and colour mode reports an
			// automatic-colour fill.
			if (selectedIndex == -1 || fills == null || selectedIndex >= fills.Length)
			{
				if (mode == PickerMode.Pattern)
				{
					return GrapeCity.Spreadsheet.Fill.NoFill;
				}
				return new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.Color.Auto);
			}
			return Fills[selectedIndex];
		}
		set
		{
			selectedIndex = -1;
			if (fills == null)
			{
				return;
			}
			for (int i = 0; i < fills.Length; i++)
			{
				if (fills[i] == value)
				{
					selectedIndex = i;
				}
			}
			// A value that is not in the list is shown as the header choice ("No Color" or
			// "Automatic").
			if (selectedIndex == -1)
			{
				headerSelected = true;
			}
			RaiseFillChanged(System.EventArgs.Empty);
		}
	}

	private ConditionalFormattingIconSetIndex[] CreateAllIcons()
	{
		// Builds one entry for each icon of each icon-set style, with the styles in enum order.
		ConditionalFormattingIconSetStyle[] styles = System.Enum.GetValues(typeof(ConditionalFormattingIconSetStyle)) as ConditionalFormattingIconSetStyle[];
		ConditionalFormattingIconSetIndex[] result = new ConditionalFormattingIconSetIndex[0];
		int count = 0;
		int start = 0;
		foreach (ConditionalFormattingIconSetStyle style in styles)
		{
			ConditionalFormattingIcon[] styleIcons = IconCatalog.GetIconsForStyle(style);
			start = count;
			count += styleIcons.Length;
			System.Array.Resize(ref result, count);
			for (int j = start; j < count; j++)
			{
				// Indices within a style run in reverse: a style with 3 icons gets indices 2, 1, 0
				// in slots start, start+1 and start+2.
				result[j] = new ConditionalFormattingIconSetIndex(style, count - j - 1);
			}
		}
		return result;
	}

	internal PickerMode Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	internal void SetFills(GrapeCity.Spreadsheet.Fill[] fillList, bool colorMode, GrapeCity.Spreadsheet.Workbook book)
	{
		workbook = book;
		fills = fillList;
		int cellWidth = (int)(24f * dpiScale);
		int cellHeight = (int)(20f * dpiScale);
		int border = (int)(2f * dpiScale);
		int padding = (int)(4f * dpiScale);
		selectedIndex = -1;
		mode = (colorMode ? PickerMode.Color : PickerMode.Pattern);
		// When the header is hidden, the height leaves out the header row.
		bool headerHidden = headerOption && fills != null;
		headerBounds = new System.Drawing.Rectangle(margin, margin, cellWidth * ColumnCount, cellHeight);
		// Example at 100% with 10 fills and a header: 8 columns and 2 rows give 12 + 3 × 20 = 72
		// px high and 12 + 8 × 24 = 204 px wide.
		preferredHeight = 2 * (border + padding) + (RowCount + (!headerHidden ? 1 : 0)) * cellHeight;
		preferredWidth = 2 * (border + padding) + ColumnCount * cellWidth;
		// The preferred size must be set before this call, because the override below ignores the
		// requested size and uses it.
		SetBoundsCore(Location.X, Location.Y, preferredWidth, preferredHeight, System.Windows.Forms.BoundsSpecified.All);
		Invalidate();
	}

	internal void SetIcons(ConditionalFormattingIconSetIndex[] iconList)
	{
		icons = iconList;
		int cellWidth = (int)(24f * dpiScale);
		int cellHeight = (int)(20f * dpiScale);
		int border = (int)(2f * dpiScale);
		int padding = (int)(4f * dpiScale);
		// This reads the mode in effect before the call, since the mode is switched to Icon2 only
		// on the next lines.
		bool headerHidden = headerOption && mode == PickerMode.Icon2;
		// With the header hidden, the first icon is preselected so there is always a choice;
		// otherwise nothing is selected.
		selectedIndex = ((icons != null && icons.Length != 0 && headerHidden) ? 0 : (-1));
		mode = PickerMode.Icon2;
		headerBounds = new System.Drawing.Rectangle(margin, margin, cellWidth * ColumnCount, cellHeight);
		preferredHeight = 2 * (border + padding) + (RowCount + (!headerHidden ? 1 : 0)) * cellHeight;
		preferredWidth = 2 * (border + padding) + ColumnCount * cellWidth;
		// A null list with the header shown produces a header-only control of fixed width (152 px
		// at 100%).
		preferredWidth = ((iconList == null && !headerHidden) ? ((int)(152f * dpiScale)) : preferredWidth);
		SetBoundsCore(Location.X, Location.Y, preferredWidth, preferredHeight, System.Windows.Forms.BoundsSpecified.All);
		Invalidate();
	}

	internal GrapeCity.Spreadsheet.Fill[] Fills => fills;

	internal ConditionalFormattingIconSetIndex[] Icons => icons;

	private int RowCount
	{
		get
		{
			if (mode == PickerMode.Icon2)
			{
				if (icons == null || icons.Length < 1)
				{
					return 0;
				}
				// Ceiling division: 20 icons in 8 columns gives (20 + 7) / 8 = 3 rows.
				return (icons.Length + ColumnCount - 1) / ColumnCount;
			}
			if (fills == null || fills.Length < 0)
			{
				return 0;
			}
			return (fills.Length + ColumnCount - 1) / ColumnCount;
		}
	}

	public IconPicker()
	{
		// Starts with every icon of every style loaded; SetIcons or SetFills can replace it later.
		icons = CreateAllIcons();
		// Enables double-buffered, fully owner-drawn painting that repaints on resize.
		SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, value: true);
		SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, value: true);
		SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, value: true);
		SetStyle(System.Windows.Forms.ControlStyles.UserPaint, value: true);
		int iconSize = (int)(16f * dpiScale);
		int cellWidth = (int)(24f * dpiScale);
		int cellHeight = (int)(20f * dpiScale);
		int border = (int)(2f * dpiScale);
		int padding = (int)(4f * dpiScale);
		margin = border + padding;
		// The constructor sizes for a fixed 8 columns plus a header row; it sets only the
		// preferred size, which the SetBoundsCore override applies on the next bounds change.
		headerBounds = new System.Drawing.Rectangle(margin, margin, cellWidth * 8, cellHeight);
		preferredHeight = 2 * (border + padding) + (RowCount + 1) * cellHeight;
		preferredWidth = 2 * (border + padding) + 8 * cellWidth;
	}

	protected override void OnGotFocus(System.EventArgs e)
	{
		base.OnGotFocus(e);
	}

	protected override void OnLostFocus(System.EventArgs e)
	{
		base.OnLostFocus(e);
	}

	protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseMove(e);
		int cellHeight = (int)(20f * dpiScale);
		bool onHeader = false;
		int index = HitTest(e.Location, out onHeader);
		// The tooltip is refreshed and the control repainted only when the pointer enters the
		// header or moves to a different cell, which avoids redrawing on every pixel of movement.
		if ((onHeader && !headerHot) || (!onHeader && hotIndex != index))
		{
			headerHot = onHeader;
			hotIndex = index;
			if (!headerHot && index == -1)
			{
				toolTip.Hide(this);
			}
			else
			{
				if (toolTip == null)
				{
					toolTip = new System.Windows.Forms.ToolTip();
				}
				System.Drawing.Point location = e.Location;
				// The tooltip is placed one cell height below the pointer so it does not cover the
				// cell being pointed at.
				location.Y += cellHeight;
				toolTip.Show(GetToolTipText(index), this, location);
			}
			Invalidate();
		}
		else
		{
			headerHot = onHeader;
		}
	}

	/// <summary>
	/// Index -1 stands for the header row (or empty space); the text comes from the resource table,
	/// keyed by icon name, pattern type or an RGB format.
	/// </summary>
	private string GetToolTipText(int index)
	{
		if (mode == PickerMode.Icon2)
		{
			if (index == -1)
			{
				return NoCellText;
			}
			if (index > -1 && index < Icons.Length)
			{
				// The icon's enum name is used as the resource key.
				return resources.GetString(Icons[index].Icon.ToString());
			}
		}
		else if (fills != null && index >= 0 && index < fills.Length)
		{
			if (mode == PickerMode.Pattern)
			{
				if (fills[index].HasGradientEffect)
				{
					return resources.GetString("SortingForm.Gradient");
				}
				if (fills[index].PatternType != GrapeCity.Spreadsheet.PatternType.Solid)
				{
					return string.Format(resources.GetString($"SortingForm.PatternType.{fills[index].PatternType.ToString()}"));
				}
				// A solid pattern is described by its RGB values, resolved through the workbook's
				// colour manager; this needs the workbook passed to SetFills.
				GrapeCity.Spreadsheet.Color color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, fills[index].PatternColor);
				return string.Format(resources.GetString("SortingForm.RGBToolTipFormat"), color.R, color.G, color.B);
			}
			GrapeCity.Spreadsheet.Color color2 = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, fills[index].PatternColor);
			return string.Format(resources.GetString("SortingForm.RGBToolTipFormat"), color2.R, color2.G, color2.B);
		}
		if (index == -1)
		{
			if (mode == PickerMode.Pattern)
			{
				return resources.GetString("SortingForm.NoColor");
			}
			return resources.GetString("SortingForm.Automatic");
		}
		return string.Empty;
	}

	protected override void OnLeave(System.EventArgs e)
	{
		base.OnLeave(e);
		if (toolTip != null)
		{
			toolTip.Hide(this);
		}
	}

	/// <summary>
	/// Example at 100%: with margin 6 and a 20 px header, the point (60, 50) gives column 54 / 24 =
	/// 2 and row 24 / 20 = 1, which is index ColumnCount + 2 if that item exists.
	/// </summary>
	private int HitTest(System.Drawing.Point point, out bool onHeader)
	{
		int result = -1;
		int iconSize = (int)(16f * dpiScale);
		int cellWidth = (int)(24f * dpiScale);
		int cellHeight = (int)(20f * dpiScale);
		int border = (int)(2f * dpiScale);
		int padding = (int)(4f * dpiScale);
		bool headerHidden = headerOption && mode == PickerMode.Icon2;
		// The header is tested first and reports -1 with onHeader set.
		if (!headerHidden && headerBounds.Contains(point))
		{
			onHeader = true;
			return result;
		}
		onHeader = false;
		int column = (point.X - margin) / cellWidth;
		int row = (point.Y - margin - headerBounds.Height) / cellHeight;
		if (column >= ColumnCount || column < 0)
		{
			return result;
		}
		if (row >= RowCount || row < 0)
		{
			return result;
		}
		int index = row * ColumnCount + column;
		// A position in the last, partly filled row that lies past the end of the list is treated
		// as empty space.
		if ((mode == PickerMode.Icon2 && index >= Icons.Length) || (mode != PickerMode.Icon2 && index >= Fills.Length))
		{
			return result;
		}
		return index;
	}

	protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseClick(e);
		// HitTest writes headerSelected directly, so any click off the header clears the header
		// choice.
		int index = HitTest(e.Location, out headerSelected);
		if (headerSelected)
		{
			// Choosing the header clears the cell selection; clicking the cell that is already
			// selected raises no event.
			selectedIndex = -1;
			RaiseIconChanged(System.EventArgs.Empty);
		}
		else if (index != -1 && selectedIndex != index)
		{
			selectedIndex = index;
			RaiseIconChanged(System.EventArgs.Empty);
		}
		Invalidate();
	}

	protected override void InitLayout()
	{
		base.InitLayout();
	}

	protected override void OnMouseLeave(System.EventArgs e)
	{
		base.OnMouseLeave(e);
		hotIndex = -1;
		headerHot = false;
		if (toolTip != null)
		{
			toolTip.Hide(this);
		}
		Invalidate();
	}

	protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
	{
		System.Drawing.Brush brush = new System.Drawing.SolidBrush(OfficePalette.controlBackground);
		// Only the clip rectangle is filled, so partial repaints do not redraw the whole control.
		e.Graphics.FillRectangle(brush, e.ClipRectangle);
		brush.Dispose();
	}

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		System.Drawing.Graphics graphics = e.Graphics;
		int cellHeight = (int)(20f * graphics.DpiX / 96f);
		int cellWidth = (int)(24f * dpiScale);
		int iconSize = (int)(16f * dpiScale);
		// The header is drawn unless it is hidden in Icon2 mode, and it stretches across the full
		// client width.
		if (!headerOption || mode != PickerMode.Icon2)
		{
			System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(margin, margin, ClientSize.Width - 2 * margin, cellHeight);
			DrawItemBackground(graphics, rectangle, headerHot, headerSelected);
			System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
			stringFormat.Alignment = System.Drawing.StringAlignment.Center;
			stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
			string text = ((mode == PickerMode.Icon2) ? NoCellText : ((Mode != PickerMode.Color) ? resources.GetString("SortingForm.NoColor") : resources.GetString("SortingForm.Automatic")));
			graphics.DrawString(text, Font, brush, rectangle, stringFormat);
			DrawItemBorder(graphics, rectangle, headerHot, headerSelected);
			stringFormat.Dispose();
			brush.Dispose();
		}
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, iconSize, iconSize);
		bool hot = false;
		bool selected = false;
		if (mode == PickerMode.Icon2)
		{
			if (icons != null)
			{
				for (int i = 0; i < Icons.Length; i++)
				{
					System.Drawing.Rectangle cellBounds = GetCellBounds(i);
					hot = !headerHot && i == hotIndex;
					selected = !headerSelected && i == selectedIndex;
					DrawItemBackground(graphics, cellBounds, hot, selected);
					// The icon is centred in its cell: at 100% it sits (24 − 16) / 2 = 4 px in
					// from the left.
					rect.X = cellBounds.X + (cellWidth - rect.Width) / 2;
					rect.Y = cellBounds.Y + (cellHeight - rect.Height) / 2;
					System.Drawing.Icon icon = IconCatalog.GetIconAtSize(Icons[i].Icon, iconSize);
					graphics.DrawIcon(icon, rect);
					DrawItemBorder(graphics, cellBounds, hot, selected);
				}
			}
		}
		else if (Fills != null)
		{
			for (int j = 0; j < Fills.Length; j++)
			{
				System.Drawing.Rectangle cellBounds = GetCellBounds(j);
				cellBounds.Height += 4;
				hot = !headerHot && j == hotIndex;
				selected = !headerSelected && j == selectedIndex;
				DrawItemBackground(graphics, cellBounds, hot, selected);
				rect.X = cellBounds.X + (cellWidth - rect.Width) / 2;
				rect.Y = cellBounds.Y + (cellWidth - rect.Height) / 2;
				bool shouldDispose;
				// The fill is turned into a GDI brush for the swatch; a null result falls back to
				// the window brush, and the brush is disposed only when the helper says it owns
				// it.
				System.Drawing.Brush fillBrush = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiBrush(Fills[j], workbook, ref rect, out shouldDispose);
				System.Drawing.Brush brush2 = fillBrush ?? System.Drawing.SystemBrushes.Window;
				System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Gray);
				graphics.FillRectangle(brush2, rect);
				graphics.DrawRectangle(pen, rect);
				if (shouldDispose && fillBrush != null)
				{
					fillBrush.Dispose();
				}
				pen.Dispose();
				DrawItemBorder(graphics, cellBounds, hot, selected);
			}
		}
		DrawControlBorder(graphics);
	}

	/// <summary>
	/// Cells are laid out 8 per row: index 10 lands in column 2, row 1, one header height lower
	/// unless the header is hidden.
	/// </summary>
	private System.Drawing.Rectangle GetCellBounds(int index)
	{
		int iconSize = (int)(16f * dpiScale);
		int cellWidth = (int)(24f * dpiScale);
		int cellHeight = (int)(20f * dpiScale);
		bool headerHidden = headerOption && mode == PickerMode.Icon2;
		System.Drawing.Rectangle result = default(System.Drawing.Rectangle);
		result.X = (index % 8) * cellWidth + margin;
		result.Y = (index / 8) * cellHeight + (headerHidden ? 0 : cellHeight) + margin;
		result.Width = cellWidth;
		result.Height = cellHeight;
		return result;
	}

	private void DrawItemBorder(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool hot, bool selected)
	{
		// Width and height are reduced by one because DrawRectangle draws one pixel beyond the
		// given width and height.
		System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		System.Drawing.Pen pen;
		// Hot and selected, hot only, and selected only each get their own pen; a cell that is
		// neither gets no border.
		if (hot)
		{
			if (selected)
			{
				pen = new System.Drawing.Pen(PickerPalette._d);
			}
			else
			{
				pen = new System.Drawing.Pen(PickerPalette._f);
			}
		}
		else
		{
			if (!selected)
			{
				return;
			}
			pen = new System.Drawing.Pen(PickerPalette._b);
		}
		graphics.DrawRectangle(pen, rectangle);
		pen.Dispose();
	}

	private void DrawItemBackground(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool hot, bool selected)
	{
		// The fill is inset by one pixel so the border drawn afterwards stays visible; a plain
		// cell keeps the control background.
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width - 2, bounds.Height - 2);
		System.Drawing.SolidBrush brush;
		if (hot)
		{
			if (selected)
			{
				brush = new System.Drawing.SolidBrush(PickerPalette._c);
			}
			else
			{
				brush = new System.Drawing.SolidBrush(PickerPalette._e);
			}
		}
		else
		{
			if (!selected)
			{
				return;
			}
			brush = new System.Drawing.SolidBrush(PickerPalette._a);
		}
		graphics.FillRectangle(brush, rect);
		brush.Dispose();
	}

	protected override void SetBoundsCore(int x, int y, int width, int height, System.Windows.Forms.BoundsSpecified specified)
	{
		// The requested width and height are discarded, so the control's size is always the last
		// computed preferred size.
		base.SetBoundsCore(x, y, preferredWidth, preferredHeight, specified);
	}

	private void DrawControlBorder(System.Drawing.Graphics graphics)
	{
		System.Drawing.Rectangle clientRectangle = ClientRectangle;
		// The border is 2 px at 96 DPI and scales with the device resolution, so 144 DPI gives 3
		// px.
		int width = (int)(2f * graphics.DpiX / 96f);
		System.Drawing.Pen pen = new System.Drawing.Pen(OfficePalette.gridBorder, width);
		graphics.DrawRectangle(pen, 0, 0, clientRectangle.Width - 1, clientRectangle.Height - 1);
		pen.Dispose();
	}
}
