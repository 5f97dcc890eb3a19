/*
 * Draws a fixed-size grid of selectable cells showing either conditional-formatting icons or
 * fills, with an optional full-width top row for the no-icon, no-color or automatic choice.
 * SetIcons or SetFills loads the items, switches the mode and recomputes the preferred size, which
 * SetBoundsCore then enforces on every bounds change. HitTest turns a mouse point into an item
 * index or flags the top row, and the mouse handlers use it to track hover, show tooltips and set
 * the selection. _selectedIndex, _hoverIndex and the two automatic flags are shared by input
 * handling, the Selected properties and painting, and the handlers call Invalidate so OnPaint
 * redraws from that state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;

internal class IconPicker : Control
{
	public enum PickerKind
	{
		Icons,
		Pattern,
		Color
	}

	private const int NoIndex = -1;

	/// <summary>
	/// The layout code below uses these sizes as literals, each multiplied by the DPI scale. At
	/// scale 1 a cell is 24 by 20, and border plus padding give a 6-pixel margin.
	/// </summary>
	private const int MaxColumns = 8;

	private const int CellWidth = 24;

	private const int CellHeight = 20;

	private const int BorderWidth = 2;

	private const int CellPadding = 4;

	private const int IconSize = 16;

	public string NoCellIcon = SpreadResources.ResourceStrings2.GetString("IconPicker.NoCellIcon");

	/// <summary>
	/// Starts from the system scale factor and is replaced in ScaleControl. Every layout method
	/// multiplies the unit sizes by it and truncates to int.
	/// </summary>
	private float _dpiScale = DPIUtils.ScaleFactor;

	private bool _showAutomaticItem;

	/// <summary>
	/// -1 means no item is selected. Otherwise it indexes _icons or _fills, whichever matches
	/// _mode.
	/// </summary>
	private int _selectedIndex = -1;

	private int _hoverIndex = -1;

	private ConditionalFormattingIconSetIndex[] _icons;

	private PickerKind _mode;

	private Fill[] _fills;

	private Workbook _workbook;

	private int _preferredWidth;

	private int _preferredHeight;

	private int _margin;

	private ToolTip _toolTip;

	/// <summary>
	/// While true, the top row is the selection, and painting and SelectedIcon ignore
	/// _selectedIndex.
	/// </summary>
	private bool _automaticSelected;

	private bool _automaticHovered;

	/// <summary>
	/// Top row area used by HitTest. Its width is ColumnCount cells, but OnPaint draws the row
	/// across the full client width.
	/// </summary>
	private Rectangle _automaticBounds;

	private ResourceManager _resources = SpreadResources.ResourceStrings2;

	internal float DpiScale => _dpiScale;

	[Category("Behavior")]
	[Description("Occurs when the value of the Icon property changes.")]
	public event EventHandler IconChanged;

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		// Later size computations use the framework's horizontal factor in place of the initial
		// system value. _margin keeps the value computed in the constructor.
		_dpiScale = factor.Width;
		base.ScaleControl(factor, specified);
	}

	private void OnIconChanged(EventArgs e)
	{
		if (IconChanged != null)
		{
			IconChanged(this, e);
		}
		Invalidate();
	}

	internal bool ShowAutomaticItem
	{
		get
		{
			return _showAutomaticItem;
		}
		set
		{
			_showAutomaticItem = value;
		}
	}

	internal int ColumnCount
	{
		get
		{
			if (_mode == PickerKind.Icons)
			{
				// Clamps the column count to 4..8. For example, 3 icons give 4 columns and 20
				// icons give 8, so a list shorter than 8 always fits on one row.
				return Math.Max(4, Math.Min(Icons == null ? 0 : Icons.Length, 8));
			}
			return Math.Max(4, Math.Min(Fills == null ? 0 : Fills.Length, 8));
		}
	}

	public event EventHandler FillChanged;

	private void OnColorChanged(EventArgs e)
	{
		if (FillChanged != null)
		{
			FillChanged(this, e);
		}
		Invalidate();
	}

	[Category("Data")]
	[Description("The icon selected in the dialog")]
	[DefaultValue(typeof(Icon), null)]
	public ConditionalFormattingIconSetIndex SelectedIcon
	{
		get
		{
			// The top row counts as no icon. Fill modes never report an icon.
			if (_selectedIndex == -1 || _automaticSelected || _mode != PickerKind.Icons)
			{
				return ConditionalFormattingIconSetIndex.NoIcon;
			}

			return Icons[_selectedIndex];
		}
		set
		{
			_selectedIndex = -1;
			if (_icons == null)
			{
				return;
			}

			// The loop does not stop at a match, so with duplicates the last equal entry wins.
			// With no match the selection stays at -1, and IconChanged still fires.
			for (int i = 0; i < _icons.Length; i++)
			{
				if (Icons[i].Equals(value))
				{
					_selectedIndex = i;
				}
			}
			OnIconChanged(EventArgs.Empty);
		}
	}

	[Category("Data")]
	[Description("The Color selected in the dialog")]
	[DefaultValue(typeof(Icon), null)]
	public Fill SelectedFill
	{
		get
		{
			if (_mode == PickerKind.Icons)
			{
				return Fill.Empty;
			}

			// With no selected fill, Pattern mode reports no fill and Color mode reports an
			// automatic-color fill, matching the top row's label.
			if (_selectedIndex == -1 || _fills == null || _selectedIndex >= _fills.Length)
			{
				if (_mode == PickerKind.Pattern)
				{
					return Fill.NoFill;
				}

				return new Fill(GrapeCity.Spreadsheet.Color.Auto);
			}

			return Fills[_selectedIndex];
		}
		set
		{
			_selectedIndex = -1;
			if (_fills == null)
			{
				return;
			}

			for (int i = 0; i < _fills.Length; i++)
			{
				if (_fills[i] == value)
				{
					_selectedIndex = i;
				}
			}
			// A value not in the list is shown as the top row being selected.
			_automaticSelected = _selectedIndex == -1;
			OnColorChanged(EventArgs.Empty);
		}
	}

	private ConditionalFormattingIconSetIndex[] BuildAllIcons()
	{
		// Flattens every icon set style into one list by appending each set's icons in turn,
		// growing the array once per style.
		ConditionalFormattingIconSetStyle[] array = Enum.GetValues(typeof(ConditionalFormattingIconSetStyle)) as ConditionalFormattingIconSetStyle[];
		ConditionalFormattingIconSetIndex[] array2 = new ConditionalFormattingIconSetIndex[0];
		int num = 0;
		int num2 = 0;
		ConditionalFormattingIconSetStyle[] array3 = array;
		foreach (ConditionalFormattingIconSetStyle conditionalFormattingIconSetStyle in array3)
		{
			ConditionalFormattingIcon[] conditionalFormattingIcons = IconSetCache.GetIconsOfSet(conditionalFormattingIconSetStyle);
			num2 = num;
			num += conditionalFormattingIcons.Length;
			Array.Resize(ref array2, num);
			for (int j = num2; j < num; j++)
			{
				// Numbers the icons inside each set from count-1 down to 0. For a second set of 4
				// icons stored at slots 3..6, j=3 gives 7-3-1=3 and j=6 gives 0.
				array2[j] = new ConditionalFormattingIconSetIndex(conditionalFormattingIconSetStyle, num - j - 1);
			}
		}
		return array2;
	}

	internal PickerKind Mode
	{
		get
		{
			return _mode;
		}
		set
		{
			_mode = value;
		}
	}

	internal void SetFills(Fill[] fills, bool automatic, Workbook workbook)
	{
		_workbook = workbook;
		_fills = fills;
		int num = (int)(24f * _dpiScale);
		int num2 = (int)(20f * _dpiScale);
		int num3 = (int)(2f * _dpiScale);
		int num4 = (int)(4f * _dpiScale);
		_selectedIndex = -1;
		// A true flag selects Color mode, and false selects Pattern mode. _mode must be set before
		// ColumnCount and RowCount are read below.
		_mode = (automatic ? PickerKind.Color : PickerKind.Pattern);
		_automaticBounds = new Rectangle(_margin, _margin, num * ColumnCount, num2);
		// The row of items sits inside a border and padding on each side. The automatic row is
		// hidden only in icon mode, so in fill mode it always takes one extra row. At scale 1 with
		// 10 fills, 8 columns and the extra row this is 2 * (2 + 4) + (2 + 1) * 20 = 72.
		_preferredHeight = 2 * (num3 + num4) + (RowCount + 1) * num2;
		_preferredWidth = 2 * (num3 + num4) + ColumnCount * num;
		SetBoundsCore(Location.X, Location.Y, _preferredWidth, _preferredHeight, BoundsSpecified.All);
		Invalidate();
	}

	internal void SetIcons(ConditionalFormattingIconSetIndex[] icons)
	{
		_icons = icons;
		int num = (int)(24f * _dpiScale);
		int num2 = (int)(20f * _dpiScale);
		int num3 = (int)(2f * _dpiScale);
		int num4 = (int)(4f * _dpiScale);
		// Read before _mode is switched to Icons, so it reflects the previous mode. When true, the
		// top row is hidden and the first icon is preselected.
		bool flag = _showAutomaticItem && _mode == PickerKind.Icons;
		_selectedIndex = ((_icons != null && _icons.Length != 0 && flag) ? 0 : (-1));
		_mode = PickerKind.Icons;
		_automaticBounds = new Rectangle(_margin, _margin, num * ColumnCount, num2);
		_preferredHeight = 2 * (num3 + num4) + (RowCount + (flag ? 0 : 1)) * num2;
		_preferredWidth = 2 * (num3 + num4) + ColumnCount * num;
		// With no icons and a visible top row, a fixed width replaces the four-empty-column width.
		if (icons == null && !flag)
		{
			_preferredWidth = (int)(152f * _dpiScale);
		}
		SetBoundsCore(Location.X, Location.Y, _preferredWidth, _preferredHeight, BoundsSpecified.All);
		Invalidate();
	}

	internal Fill[] Fills => _fills;

	internal ConditionalFormattingIconSetIndex[] Icons => _icons;

	private int RowCount
	{
		get
		{
			if (_mode == PickerKind.Icons)
			{
				if (_icons == null || _icons.Length < 1)
				{
					return 0;
				}
				// Ceiling division. For example, 10 items in 8 columns give (10+7)/8 = 2 rows.
				return (_icons.Length + ColumnCount - 1) / ColumnCount;
			}
			if (_fills == null || _fills.Length < 0)
			{
				return 0;
			}
			return (_fills.Length + ColumnCount - 1) / ColumnCount;
		}
	}

	public IconPicker()
	{
		// _mode defaults to Icons, so a new picker lists every icon of every set until SetIcons or
		// SetFills replaces the list.
		_icons = BuildAllIcons();
		SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
		SetStyle(ControlStyles.ResizeRedraw, value: true);
		SetStyle(ControlStyles.UserPaint, value: true);
		int num2 = (int)(24f * _dpiScale);
		int num3 = (int)(20f * _dpiScale);
		int num4 = (int)(2f * _dpiScale);
		int num5 = (int)(4f * _dpiScale);
		// At scale 1 the margin is 2 + 4 = 6. It is fixed here and not recomputed when the scale
		// changes.
		_margin = num4 + num5;
		_automaticBounds = new Rectangle(_margin, _margin, 8 * num2, num3);
		_preferredHeight = 2 * (num4 + num5) + (RowCount + 1) * num3;
		_preferredWidth = 2 * (num4 + num5) + 8 * num2;
	}

	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
	}

	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		int num = (int)(20f * _dpiScale);
		bool flag = false;
		int num2 = HitTest(e.Location, out flag);
		// Acts only when the pointer enters the top row or moves to a different item. This avoids
		// re-showing the tooltip and repainting on every move inside one cell.
		if ((flag && !_automaticHovered) || (!flag && _hoverIndex != num2))
		{
			_automaticHovered = flag;
			_hoverIndex = num2;
			if (!_automaticHovered && num2 == -1)
			{
				if (_toolTip != null)
				{
					_toolTip.Hide(this);
				}
			}
			else
			{
				if (_toolTip == null)
				{
					_toolTip = new ToolTip();
				}
				Point location = e.Location;
				// The tooltip is placed one row height below the pointer.
				location.Y += num;
				_toolTip.Show(GetToolTipText(num2), this, location);
			}
			Invalidate();
		}
		else
		{
			_automaticHovered = flag;
		}
	}

	private string GetToolTipText(int index)
	{
		if (_mode == PickerKind.Icons)
		{
			if (index == -1)
			{
				return NoCellIcon;
			}

			if (index > -1 && index < Icons.Length)
			{
				// The tooltip text is looked up in resources under the icon's enum name.
				return _resources.GetString(Icons[index].Icon.ToString());
			}
		}
		else
		{
			if (_fills != null && index >= 0 && index < _fills.Length)
			{
				if (_mode == PickerKind.Pattern)
				{
					if (_fills[index].HasGradientEffect)
					{
						return _resources.GetString("SortingForm.Gradient");
					}
					if (_fills[index].PatternType != GrapeCity.Spreadsheet.PatternType.Solid)
					{
						return string.Format(_resources.GetString(string.Format("SortingForm.PatternType.{0}", _fills[index].PatternType.ToString())));
					}
					// The pattern color is resolved through the workbook's color manager, so a
					// workbook must have been supplied through SetFills before hovering.
					GrapeCity.Spreadsheet.Color color = _workbook.WorkbookSet.ColorManager.ToArgbColor(_workbook, _fills[index].PatternColor);
					return string.Format(_resources.GetString("SortingForm.RGBToolTipFormat"), color.R, color.G, color.B);
				}
				GrapeCity.Spreadsheet.Color color2 = _workbook.WorkbookSet.ColorManager.ToArgbColor(_workbook, _fills[index].PatternColor);
				return string.Format(_resources.GetString("SortingForm.RGBToolTipFormat"), color2.R, color2.G, color2.B);
			}
			if (index == -1)
			{
				if (_mode == PickerKind.Pattern)
				{
					return _resources.GetString("SortingForm.NoColor");
				}
				return _resources.GetString("SortingForm.Automatic");
			}
		}
		return string.Empty;
	}

	protected override void OnLeave(EventArgs e)
	{
		base.OnLeave(e);
		if (_toolTip != null)
		{
			_toolTip.Hide(this);
		}
	}

	private int HitTest(Point location, out bool onAutomaticItem)
	{
		int result = -1;
		int num2 = (int)(24f * _dpiScale);
		int num3 = (int)(20f * _dpiScale);
		bool flag = _showAutomaticItem && _mode == PickerKind.Icons;
		if (!flag && _automaticBounds.Contains(location))
		{
			onAutomaticItem = true;
			return result;
		}
		onAutomaticItem = false;
		// At scale 1 in fill mode, point (55,50) gives column (55-6)/24=2 and row (50-6-20)/20=1,
		// so index 1*8+2=10. That is rejected when there are only 10 fills. Integer division
		// truncates toward zero, so points up to one cell left of or above the grid still map to
		// column or row 0.
		int num6 = (location.X - _margin) / num2;
		// Rows are counted below the automatic item's height when that item is drawn.
		int num7 = (location.Y - _margin - (flag ? 0 : _automaticBounds.Height)) / num3;
		if (num6 >= ColumnCount || num6 < 0)
		{
			return result;
		}
		if (num7 >= RowCount || num7 < 0)
		{
			return result;
		}
		int num8 = num7 * ColumnCount + num6;
		if ((_mode == PickerKind.Icons && num8 >= Icons.Length) || (_mode != PickerKind.Icons && num8 >= Fills.Length))
		{
			return result;
		}
		return num8;
	}

	protected override void OnMouseClick(MouseEventArgs e)
	{
		base.OnMouseClick(e);
		// The out argument writes _automaticSelected directly, so a click on empty space also
		// clears the top-row selection. Clicks raise IconChanged in every mode, while FillChanged
		// is raised only by the SelectedFill setter.
		int num = HitTest(e.Location, out _automaticSelected);
		if (_automaticSelected)
		{
			_selectedIndex = -1;
			OnIconChanged(EventArgs.Empty);
		}
		else if (num != -1 && _selectedIndex != num)
		{
			_selectedIndex = num;
			OnIconChanged(EventArgs.Empty);
		}
		Invalidate();
	}

	protected override void InitLayout()
	{
		base.InitLayout();
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		_hoverIndex = -1;
		_automaticHovered = false;
		if (_toolTip != null)
		{
			_toolTip.Hide(this);
		}
		Invalidate();
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		// Fills only the clip area and skips the base implementation.
		SolidBrush solidBrush = new SolidBrush(ColorPalette2.backgroundColor);
		e.Graphics.FillRectangle(solidBrush, e.ClipRectangle);
		solidBrush.Dispose();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		// The top row's height comes from the device DPI of this Graphics, while cell widths use
		// _dpiScale.
		int num = (int)(20f * graphics.DpiX / 96f);
		int num2 = (int)(24f * _dpiScale);
		int num3 = (int)(16f * _dpiScale);
		if (!_showAutomaticItem || _mode != PickerKind.Icons)
		{
			Rectangle rect = new Rectangle(_margin, _margin, base.ClientSize.Width - 2 * _margin, num);
			FillCellBackground(graphics, rect, _automaticHovered, _automaticSelected);
			SolidBrush solidBrush = new SolidBrush(System.Drawing.Color.Black);
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;
			string s = ((_mode != PickerKind.Icons) ? ((Mode == PickerKind.Color) ? _resources.GetString("SortingForm.Automatic") : _resources.GetString("SortingForm.NoColor")) : NoCellIcon);
			graphics.DrawString(s, Font, solidBrush, rect, stringFormat);
			DrawCellBorder(graphics, rect, _automaticHovered, _automaticSelected);
			stringFormat.Dispose();
			solidBrush.Dispose();
		}
		Rectangle rc = new Rectangle(0, 0, num3, num3);
		bool flag = false;
		bool flag2 = false;
		if (_mode == PickerKind.Icons)
		{
			if (_icons != null)
			{
				for (int i = 0; i < Icons.Length; i++)
				{
					Rectangle rectangle = GetCellBounds(i);
					// While the top row is hovered or selected, no item shows that state, so only
					// one cell is highlighted at a time.
					flag = ((!_automaticHovered) ? (i == _hoverIndex) : false);
					flag2 = ((!_automaticSelected) ? (i == _selectedIndex) : false);
					FillCellBackground(graphics, rectangle, flag, flag2);
					rc.X = rectangle.X + (num2 - rc.Width) / 2;
					rc.Y = rectangle.Y + (num - rc.Height) / 2;
					Icon icon = IconSetCache.GetIconImageAtSize(Icons[i].Icon, num3);
					graphics.DrawIcon(icon, rc);
					DrawCellBorder(graphics, rectangle, flag, flag2);
				}
			}
		}
		else if (Fills != null)
		{
			for (int j = 0; j < Fills.Length; j++)
			{
				Rectangle rectangle2 = GetCellBounds(j);
				// Fill cells are drawn 4 pixels taller than the hit-test rows. The swatch is
				// centered using the cell width: at scale 1, (24-16)/2 = 4 from the top of a
				// 24-high cell.
				rectangle2.Height += 4;
				flag = ((!_automaticHovered) ? (j == _hoverIndex) : false);
				flag2 = ((!_automaticSelected) ? (j == _selectedIndex) : false);
				FillCellBackground(graphics, rectangle2, flag, flag2);
				rc.X = rectangle2.X + (num2 - rc.Width) / 2;
				rc.Y = rectangle2.Y + (num2 - rc.Height) / 2;
				// The returned brush is disposed only when the caller was given ownership. A null
				// brush falls back to the window system brush.
				Brush brush = Fills[j].ToGdiBrush(_workbook, ref rc, out var doTakeOwnership);
				Brush brush2 = brush ?? SystemBrushes.Window;
				Pen pen = new Pen(System.Drawing.Color.Gray);
				graphics.FillRectangle(brush2, rc);
				graphics.DrawRectangle(pen, rc);
				if (doTakeOwnership && brush != null)
				{
					brush.Dispose();
				}
				pen.Dispose();
				DrawCellBorder(graphics, rectangle2, flag, flag2);
			}
		}
		// The frame is drawn last so cell highlights cannot cover it.
		DrawControlBorder(graphics);
	}

	private Rectangle GetCellBounds(int index)
	{
		int num2 = (int)(24f * _dpiScale);
		int num3 = (int)(20f * _dpiScale);
		bool num4 = _showAutomaticItem && _mode == PickerKind.Icons;
		Rectangle result = default(Rectangle);
		// Uses a fixed 8 columns, which matches ColumnCount whenever there is more than one row.
		// At scale 1 in fill mode, index 10 lands at X = 2*24+6 = 54 and Y = 20+20+6 = 46.
		result.X = index % 8 * num2 + _margin;
		result.Y = index / 8 * num3 + (num4 ? 0 : num3) + _margin;
		result.Width = num2;
		result.Height = num3;
		return result;
	}

	private void DrawCellBorder(Graphics graphics, Rectangle bounds, bool hovered, bool selected)
	{
		// Shrunk by one pixel because DrawRectangle covers width+1 pixels, which keeps the right
		// and bottom edges inside the cell. Hovered and selected shows orange, hovered only shows
		// gold, selected only shows amber, and neither draws nothing.
		Rectangle rectangle = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		Pen pen;
		if (hovered)
		{
			if (selected)
			{
				pen = new Pen(ListColors.Orange);
			}
			else
			{
				pen = new Pen(ListColors.Gold);
			}
		}
		else
		{
			if (!selected)
			{
				return;
			}
			pen = new Pen(ListColors.Amber);
		}
		graphics.DrawRectangle(pen, rectangle);
		pen.Dispose();
	}

	private void FillCellBackground(Graphics graphics, Rectangle bounds, bool hovered, bool selected)
	{
		// Inset by one pixel so the fill stays inside the cell border.
		Rectangle rectangle = new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width - 2, bounds.Height - 2);
		SolidBrush solidBrush;
		if (hovered)
		{
			if (selected)
			{
				solidBrush = new SolidBrush(ListColors.DarkOrange);
			}
			else
			{
				solidBrush = new SolidBrush(ListColors.PaleCream);
			}
		}
		else
		{
			if (!selected)
			{
				return;
			}
			solidBrush = new SolidBrush(ListColors.LightAmber);
		}
		graphics.FillRectangle(solidBrush, rectangle);
		solidBrush.Dispose();
	}

	protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
	{
		// Ignores the requested size, so docking, anchoring or designer sizing cannot change the
		// size set by SetIcons, SetFills or the constructor.
		base.SetBoundsCore(x, y, _preferredWidth, _preferredHeight, specified);
	}

	private void DrawControlBorder(Graphics graphics)
	{
		Rectangle clientRectangle = base.ClientRectangle;
		// A 2-pixel border at 96 DPI, scaled by the device DPI and drawn inside the client area.
		int num = (int)(2f * (float)graphics.DpiX / 96f);
		Pen pen = new Pen(ColorPalette2.borderColor, num);
		graphics.DrawRectangle(pen, 0, 0, clientRectangle.Width - 1, clientRectangle.Height - 1);
		pen.Dispose();
	}
}
