/*
 * Draws an eight-column swatch grid where the user picks either one spreadsheet fill or one
 * conditional-formatting icon. An optional header cell stands for the no-fill/no-icon choice, and
 * an optional footer previews the current pick. A constructor fixes the mode and the item list.
 * OnResize then decides whether a vertical scroll bar is needed and clears the layout cache, and
 * OnPaint rebuilds the visible cell rectangles in _cellBounds whenever that cache is clear. The
 * mouse handlers hit-test only against those stored rectangles, so a paint must happen before
 * hover or clicks map to items; _selectedIndex and _hotIndex share one encoding: an item index, -1
 * for none, -2 for the header.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using FarPoint.Win.Spread;
using Color = System.Drawing.Color;

internal class FillIconPicker : Control
{
    public delegate void SelectionHandler(object sender, EventArgs e);

    private const int CellSpacing = 5;

    private const int ColumnCount = 8;

    /// <summary>
    /// Created in OnResize only when the rows don't fit, and removed again when they do; while
    /// null, the grid always starts at row 0.
    /// </summary>
    private VScrollBar _scrollBar;

    /// <summary>
    /// Item lists for the two modes; only the one chosen by _usesFills is filled and read, and the
    /// constructors drop repeats and empty/no-icon entries from them.
    /// </summary>
    private List<GrapeCity.Spreadsheet.Fill> _fills;

    /// <summary>
    /// Passed to GdiExtensions.ToGdiBrush when DrawCell turns a fill into a GDI brush; it stays
    /// null in icon mode.
    /// </summary>
    private Workbook _workbook;

    private List<ConditionalFormattingIconSetIndex> _icons;

    private bool _showFrame;

    private int _selectedIndex;

    /// <summary>
    /// When false, the next OnPaint recomputes the header and cell rectangles; resize and scroll
    /// set it false, and OnPaint sets it true after drawing.
    /// </summary>
    private bool _layoutCached;

    private bool _showHeader;

    private bool _usesFills;

    /// <summary>
    /// Total item rows, ceil(count / 8), set in OnResize and used by OnPaint for the grid height;
    /// it is 0 until the first resize.
    /// </summary>
    private int _rowCount;

    public event SelectionHandler SelectionChanged;

    /// <summary>
    /// Width factor from the last ScaleControl; it multiplies _baseCellSize for the caption height
    /// and _iconSize for the icon pixel size.
    /// </summary>
    private float _scale = 1f;

    /// <summary>
    /// Used for the grid outline, the footer rule and the outline of text cells.
    /// </summary>
    private readonly Color _borderColor = Color.FromArgb(197, 197, 197);

    /// <summary>
    /// Hot, selected and hot-selected states each use a border/fill pair: DrawCell paints the
    /// border colour over the whole cell and the fill colour one pixel inside.
    /// </summary>
    private readonly Color _hotBorderColor = Color.FromArgb(241, 209, 77);

    private readonly Color _hotFillColor = System.Drawing.Color.FromArgb(255, 238, 194);

    private readonly Color _selectedBorderColor = System.Drawing.Color.FromArgb(255, 171, 63);

    private readonly Color _selectedFillColor = System.Drawing.Color.FromArgb(255, 192, 111);

    private readonly Color _hotSelectedBorderColor = System.Drawing.Color.FromArgb(251, 140, 60);

    private readonly Color _hotSelectedFillColor = System.Drawing.Color.FromArgb(254, 128, 62);

    /// <summary>
    /// Unscaled caption height; times _scale it gives the header cell and footer strip height, 22
    /// at scale 1.
    /// </summary>
    private int _baseCellSize = 22;

    /// <summary>
    /// Item cell size: the constructors set 22×22 and ScaleControl multiplies it; the cell pitch is
    /// this plus 5 pixels of spacing.
    /// </summary>
    private Size _itemSize = Size.Empty;

    private bool _showFooter = true;

    private string _footerText = string.Empty;

    private string _headerText = string.Empty;

    private int _hotIndex = -1;

    private Rectangle _headerBounds = Rectangle.Empty;

    /// <summary>
    /// Rectangles of the cells drawn in the last layout pass, clipped to the grid and in item order
    /// from the first visible row, so slot i is item 8 × scroll value + i.
    /// </summary>
    private List<Rectangle> _cellBounds = new System.Collections.Generic.List<System.Drawing.Rectangle>();

    /// <summary>
    /// Unscaled icon edge in pixels, multiplied by _scale before it is passed to
    /// IconCatalog.GetIconAtSize.
    /// </summary>
    private int _iconSize = 16;

    /// <summary>
    /// Base for every public constructor: creates both lists and enables painting only in WM_PAINT
    /// with double buffering.
    /// </summary>
    private FillIconPicker()
    {
        _fills = new List<GrapeCity.Spreadsheet.Fill>();
        _icons = new List<ConditionalFormattingIconSetIndex>();
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }

    public FillIconPicker(ConditionalFormattingIconSetIndex[] icons, bool showHeader) : this()
    {
        // A null or empty array throws, but an array of only no-icon entries passes and leaves an
        // empty grid with nothing selected.
        if (icons == null || icons.Length == 0)
        {
            throw new ArgumentNullException();
        }
        // Keeps first-seen order and skips the no-icon value and repeats; for example [A, NoIcon,
        // A, B] becomes [A, B].
        foreach (ConditionalFormattingIconSetIndex icon in icons)
        {
            if (!icon.IsNoIcon && !_icons.Contains(icon))
            {
                _icons.Add(icon);
            }
        }
        _showHeader = showHeader;
        _itemSize = new Size(22, 22);
        _selectedIndex = _icons.Count > 0 ? 0 : -1;
        _usesFills = false;
    }

    /// <summary>
    /// With noSelection true the grid starts with nothing selected (-1) instead of the first item.
    /// </summary>
    public FillIconPicker(ConditionalFormattingIconSetIndex[] icons, bool showHeader, bool noSelection) : this(icons, showHeader)
    {
        if (noSelection)
        {
            _selectedIndex = -1;
        }
    }

    /// <summary>
    /// The requested icon goes through SelectedIcon, so an icon not in the list gives -1 and the
    /// no-icon value selects the header (-2).
    /// </summary>
    public FillIconPicker(ConditionalFormattingIconSetIndex[] icons, bool showHeader, ConditionalFormattingIconSetIndex selectedIcon) : this(icons, showHeader)
    {
        SelectedIcon = selectedIcon;
    }

    /// <summary>
    /// Unlike the icon form, _workbook and _showHeader are stored before the argument check, and an
    /// empty fill in the array is not kept as an item but forces the header on.
    /// </summary>
    public FillIconPicker(GrapeCity.Spreadsheet.Fill[] fills, bool showHeader, Workbook workbook) : this()
    {
        _workbook = workbook;
        _showHeader = showHeader;
        if (fills == null || fills.Length == 0)
        {
            throw new ArgumentNullException();
        }
        foreach (GrapeCity.Spreadsheet.Fill fill in fills)
        {
            if (fill != GrapeCity.Spreadsheet.Fill.Empty)
            {
                if (!_fills.Contains(fill))
                {
                    _fills.Add(fill);
                }
            }
            else if (!_showHeader)
            {
                _showHeader = true;
            }
        }
        _selectedIndex = _fills.Count > 0 ? 0 : -1;
        _itemSize = new Size(22, 22);
        _usesFills = true;
    }

    /// <summary>
    /// The argument order differs from the icon overload: noSelection comes before showHeader here.
    /// </summary>
    public FillIconPicker(GrapeCity.Spreadsheet.Fill[] fills, bool noSelection, bool showHeader, Workbook workbook) : this(fills, showHeader, workbook)
    {
        if (noSelection)
        {
            _selectedIndex = -1;
        }
    }

    /// <summary>
    /// Goes through SelectedFill, so a fill outside the list leaves nothing selected and a no-fill
    /// value selects the header.
    /// </summary>
    public FillIconPicker(GrapeCity.Spreadsheet.Fill[] fills, GrapeCity.Spreadsheet.Fill selectedFill, bool showHeader, Workbook workbook) : this(fills, showHeader, workbook)
    {
        SelectedFill = selectedFill;
    }

    internal int BaseCellSize
    {
        get { return _baseCellSize; }
        set { _baseCellSize = value; }
    }

    internal Size ItemSize
    {
        get { return _itemSize; }
        set { _itemSize = value; }
    }

    internal bool UsesFills
    {
        get { return _usesFills; }
    }

    /// <summary>
    /// Returns NoFill in icon mode, when nothing is selected, and when the header (-2) is selected.
    /// </summary>
    public GrapeCity.Spreadsheet.Fill SelectedFill
    {
        get
        {
            if (_usesFills && _selectedIndex >= 0)
            {
                return _fills[_selectedIndex];
            }
            return GrapeCity.Spreadsheet.Fill.NoFill;
        }
        // Ignored in icon mode; the match uses List.Contains/IndexOf equality, and setting the
        // value neither repaints nor raises SelectionChanged.
        set
        {
            if (_usesFills)
            {
                if (_fills.Contains(value))
                {
                    _selectedIndex = _fills.IndexOf(value);
                    return;
                }
                if (value.IsNoFill())
                {
                    _selectedIndex = -2;
                    return;
                }
                _selectedIndex = -1;
            }
        }
    }

    /// <summary>
    /// Mirrors SelectedFill for icons: NoIcon is returned in fill mode, for no selection and for
    /// the header, and the setter is ignored in fill mode.
    /// </summary>
    public ConditionalFormattingIconSetIndex SelectedIcon
    {
        get
        {
            if (!_usesFills && _selectedIndex >= 0)
            {
                return _icons[_selectedIndex];
            }
            return ConditionalFormattingIconSetIndex.NoIcon;
        }
        set
        {
            if (!_usesFills)
            {
                if (_icons.Contains(value))
                {
                    _selectedIndex = _icons.IndexOf(value);
                    return;
                }
                if (value.IsNoIcon)
                {
                    _selectedIndex = -2;
                    return;
                }
                _selectedIndex = -1;
            }
        }
    }

    public bool ShowHeader
    {
        get { return _showHeader; }
        set { _showHeader = value; }
    }

    public bool ShowFooter
    {
        get { return _showFooter; }
        set { _showFooter = value; }
    }

    public bool ShowFrame
    {
        get { return _showFrame; }
        set { _showFrame = value; }
    }

    /// <summary>
    /// Null or empty values are ignored, so once set, the text cannot be cleared back to empty
    /// through this property.
    /// </summary>
    public string FooterText
    {
        get { return _footerText; }
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                _footerText = value;
            }
        }
    }

    /// <summary>
    /// Same rule as FooterText; the header cell draws this text centred.
    /// </summary>
    public string HeaderText
    {
        get { return _headerText; }
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                _headerText = value;
            }
        }
    }

    /// <summary>
    /// Records the horizontal factor as _scale and scales the item size per axis; at factor 1.5 a
    /// 22×22 item becomes 33×33.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        _scale = factor.Width;
        _itemSize = new Size((int)(_itemSize.Width * factor.Width), (int)(_itemSize.Height * factor.Height));
    }

    /// <summary>
    /// Detaches the scroll handler; the scroll bar itself is a child control and is disposed with
    /// the control's children.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && _scrollBar != null)
        {
            _scrollBar.ValueChanged -= new EventHandler(OnScrollBarValueChanged);
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Size that shows every column and up to eight rows: the cell pitch is item size + 5, plus a
    /// 5-pixel leading margin and 14 for the insets. At scale 1 with 20 icons, header and footer on
    /// and no frame: width 5 + 27×8 + 14 = 235; height (22+5) + 5 + 27×3 + 14 + (22+12) = 161. Past
    /// eight rows the height stops growing and a scroll bar width is added.
    /// </summary>
    internal Size ComputeFullSize()
    {
        int captionHeight = (int)(_baseCellSize * _scale);
        int width = 0;
        int height = 0;
        if (_showHeader)
        {
            height += captionHeight + 5;
        }
        int cellWidth = _itemSize.Width + 5;
        int cellHeight = _itemSize.Height + 5;
        int count = _usesFills ? _fills.Count : _icons.Count;
        width += 5 + cellWidth * 8;
        int rows = (int)Math.Ceiling(count / 8d);
        height += 5 + cellHeight * Math.Min(rows, 8);
        width += 14;
        height += 14;
        if (_showFooter)
        {
            height += captionHeight + 10 + 2;
        }
        if (_showFrame)
        {
            width += 2;
            height += 2;
        }
        if (rows > 8)
        {
            width += SystemInformation.VerticalScrollBarWidth;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Width comes from the caption height, not the item size (40 + 9 × 22 = 238 at scale 1), and
    /// the height counts every row with no eight-row cap; OnResize compares this height with the
    /// control's to decide on scrolling.
    /// </summary>
    internal Size ComputeBaseSize()
    {
        int captionHeight = (int)(_baseCellSize * _scale);
        int width = 0;
        int height = 0;
        if (_showHeader)
        {
            height += captionHeight + 5;
        }
        int cellHeight = _itemSize.Height + 5;
        int count = _usesFills ? _fills.Count : _icons.Count;
        width = 40 + 9 * captionHeight;
        height += 5 + cellHeight * (int)Math.Ceiling(count / 8d);
        height += 14;
        if (_showFooter)
        {
            height += captionHeight + 10 + 2;
        }
        if (_showFrame)
        {
            height += 2;
        }
        return new Size(width, height);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        int captionHeight = (int)(_baseCellSize * _scale);
        Size baseSize = ComputeBaseSize();
        int count = _usesFills ? _fills.Count : _icons.Count;
        int rows = (int)Math.Ceiling(count / 8d);
        // Scrolling is used only when the full-height layout doesn't fit and there is more than
        // one row.
        if (baseSize.Height > Height && rows > 1)
        {
            // The bar sits at the right edge inside the 2-pixel inset (3 with a frame), starts
            // below the header cell and ends above the footer strip.
            Point location = new Point(Width - SystemInformation.VerticalScrollBarWidth - (_showFrame ? 3 : 2), 2);
            if (_showHeader)
            {
                location.Y += captionHeight + 5;
            }
            if (_showFrame)
            {
                location.Y += 1;
            }
            int scrollHeight = ClientSize.Height - location.Y - 2;
            if (_showFooter)
            {
                scrollHeight -= captionHeight + 10 + 2;
            }
            if (_showFrame)
            {
                scrollHeight--;
            }
            // Created once and reused on later resizes; its handler is removed when the bar is
            // dropped or the control is disposed.
            if (_scrollBar == null)
            {
                _scrollBar = new VScrollBar();
                _scrollBar.ValueChanged += new EventHandler(OnScrollBarValueChanged);
                Controls.Add(_scrollBar);
            }
            _scrollBar.Location = location;
            _scrollBar.Height = scrollHeight;
            _rowCount = (int)Math.Ceiling(count / 8d);
            _scrollBar.Minimum = 0;
            // Value counts rows. A scroll bar's Value can reach only Maximum − LargeChange + 1, so
            // with LargeChange set to the rows that fit, the top row stops once the last row
            // shows. Example: 10 rows and a 100-pixel bar with 22-pixel items give LargeChange 100
            // / 27 = 3 and a top row of at most 7.
            _scrollBar.Maximum = _rowCount - 1;
            _scrollBar.SmallChange = 1;
            _scrollBar.LargeChange = scrollHeight / (_itemSize.Height + 5);
        }
        else
        {
            _rowCount = (int)Math.Ceiling(count / 8d);
            if (_scrollBar != null)
            {
                _scrollBar.ValueChanged -= new EventHandler(OnScrollBarValueChanged);
                Controls.Remove(_scrollBar);
                _scrollBar.Dispose();
                _scrollBar = null;
            }
        }
        // Any resize invalidates the stored cell rectangles, so the next paint lays them out
        // again.
        _layoutCached = false;
        Invalidate();
    }

    /// <summary>
    /// Clears the cache and repaints at once, so _cellBounds matches the new first row before later
    /// mouse events are hit-tested.
    /// </summary>
    private void OnScrollBarValueChanged(object sender, EventArgs e)
    {
        _layoutCached = false;
        Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        int captionHeight = (int)(_baseCellSize * _scale);
        // Only a layout pass rebuilds the rectangles; a cached pass redraws states and content
        // into the stored ones.
        if (!_layoutCached)
        {
            _cellBounds.Clear();
        }
        Rectangle bounds = ClientRectangle;
        Brush brush = null;
        // With a frame, a one-pixel dark border is painted and the rest is inset; the background
        // then leaves one more pixel of margin.
        if (_showFrame)
        {
            e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, bounds);
            bounds.Inflate(-1, -1);
        }
        brush = new SolidBrush(BackColor);
        e.Graphics.FillRectangle(brush, bounds);
        brush.Dispose();
        bounds.Inflate(-1, -1);
        int count = _usesFills ? _fills.Count : _icons.Count;
        if (_showHeader)
        {
            if (!_layoutCached)
            {
                _headerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, captionHeight);
            }
            DrawCell(e.Graphics, _headerBounds, _selectedIndex == -2, _hotIndex == -2, _headerText);
            bounds.Y += captionHeight + 5;
            bounds.Height -= captionHeight + 5;
        }
        Pen borderPen = new Pen(_borderColor);
        // Grid height is the rows' height plus 15, capped by the space left after the footer strip
        // (caption height + 12).
        Rectangle grid = new Rectangle(bounds.X, bounds.Y, bounds.Width, Math.Min(_rowCount * (_itemSize.Height + 5) + 15, _showFooter ? bounds.Height - (captionHeight + 10 + 2) : bounds.Height));
        // DrawRectangle draws one pixel past its width and height, so the outline uses a rectangle
        // one pixel smaller, then the size is restored.
        grid.Width--;
        grid.Height--;
        e.Graphics.DrawRectangle(borderPen, grid);
        grid.Width++;
        grid.Height++;
        // From here bounds covers only the space below the grid, which the footer uses.
        bounds.Y += grid.Height + 5;
        bounds.Height -= grid.Height + 5;
        if (_scrollBar != null)
        {
            grid.Width -= SystemInformation.VerticalScrollBarWidth;
        }
        // Centres the eight columns horizontally and leaves 10 pixels above and below. Example: a
        // 233-pixel grid with 22-pixel items has content width 8 × 27 − 5 = 211, so 11 pixels come
        // off each side.
        grid.Inflate(-(grid.Width - (8 * (_itemSize.Width + 5) - 5)) / 2, -10);
        int firstRow = _scrollBar != null ? _scrollBar.Value : 0;
        int firstIndex = 8 * firstRow;
        if (!_layoutCached)
        {
            // Lays out items from the first visible row. Each cell is shifted up by the scrolled
            // rows and clipped to the grid, and the first cell whose clip is empty, lying wholly
            // below the grid, ends the pass; partly visible cells are kept clipped.
            for (int index = firstIndex; index < count; index++)
            {
                int column = index % 8;
                int row = index / 8;
                Rectangle cell = new Rectangle(new Point(grid.X + column * (_itemSize.Width + 5), grid.Y + row * (_itemSize.Height + 5)), _itemSize);
                cell.Offset(0, -(firstRow * (_itemSize.Height + 5)));
                cell.Intersect(grid);
                if (cell == Rectangle.Empty)
                {
                    break;
                }
                // Stored in drawing order, which ties slot i to item firstIndex + i for the cached
                // pass and the mouse handlers.
                _cellBounds.Add(cell);
                object content = null;
                if (_usesFills)
                {
                    content = _fills[index];
                }
                else
                {
                    content = IconCatalog.GetIconAtSize(_icons[index].Icon, (int)(_iconSize * _scale));
                }
                DrawCell(e.Graphics, cell, index == _selectedIndex, index == _hotIndex, content);
            }
        }
        else
        {
            // Reuses the rectangles from the last layout pass, which hold only while size and
            // scroll position are unchanged; that is why resize and scroll clear the flag.
            for (int visible = 0; visible < _cellBounds.Count; visible++)
            {
                int index = visible + firstIndex;
                object content = null;
                if (_usesFills)
                {
                    content = _fills[index];
                }
                else
                {
                    content = IconCatalog.GetIconAtSize(_icons[index].Icon, (int)(_iconSize * _scale));
                }
                DrawCell(e.Graphics, _cellBounds[visible], index == _selectedIndex, index == _hotIndex, content);
            }
        }
        _layoutCached = true;
        // Footer: a rule along its bottom edge, the footer text vertically centred at the left,
        // then a preview of the selection in the remaining width, 5 pixels in from top and bottom.
        if (_showFooter)
        {
            e.Graphics.DrawLine(borderPen, bounds.X, bounds.Y + bounds.Height - 1, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 1);
            bounds.Height--;
            Size textSize = e.Graphics.MeasureString(_footerText, Font).ToSize();
            Point textLocation = new Point(bounds.X, bounds.Y + (bounds.Height - textSize.Height) / 2);
            brush = new SolidBrush(ForeColor);
            e.Graphics.DrawString(_footerText, Font, brush, textLocation);
            brush.Dispose();
            bounds.Inflate(0, -5);
            bounds.X += textSize.Width + 5;
            bounds.Width -= textSize.Width + 5;
            // Only real items are previewed; the header selection (-2) and no selection (-1) show
            // nothing, except an empty outlined box in fill mode.
            if (_selectedIndex >= 0)
            {
                if (_usesFills)
                {
                    DrawCell(e.Graphics, bounds, false, false, _fills[_selectedIndex]);
                }
                else
                {
                    System.Drawing.Icon icon = IconCatalog.GetIconAtSize(_icons[_selectedIndex].Icon, (int)(_iconSize * _scale));
                    int top = bounds.Top + bounds.Height / 2 - icon.Size.Height / 2 - textSize.Height / 2;
                    // The icon preview takes the item size and is inset 3 pixels, like a grid
                    // cell.
                    Rectangle iconBounds = new Rectangle(bounds.Left, top, _itemSize.Width, _itemSize.Height);
                    iconBounds.Inflate(-3, -3);
                    e.Graphics.DrawIcon(icon, iconBounds);
                }
            }
            else if (_usesFills)
            {
                bounds.Width--;
                bounds.Height--;
                e.Graphics.DrawRectangle(borderPen, bounds);
            }
        }
        borderPen.Dispose();
    }

    /// <summary>
    /// Paints one cell's state, then its content. Every state leaves the same 3-pixel margin (1
    /// pixel of border colour plus 2 of fill colour, or a plain 3-pixel inset), so content does not
    /// shift when the state changes. Content may be a Fill, a string (the header) or an Icon; any
    /// other value draws only the state.
    /// </summary>
    public void DrawCell(Graphics graphics, Rectangle bounds, bool selected, bool hot, object content)
    {
        Brush brush = null;
        if (selected && hot)
        {
            brush = new SolidBrush(_hotSelectedBorderColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            bounds.Inflate(-1, -1);
            brush = new SolidBrush(_hotSelectedFillColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            bounds.Inflate(-2, -2);
        }
        else if (hot)
        {
            brush = new SolidBrush(_hotBorderColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            bounds.Inflate(-1, -1);
            brush = new SolidBrush(_hotFillColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            bounds.Inflate(-2, -2);
        }
        else if (selected)
        {
            brush = new SolidBrush(_selectedBorderColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            bounds.Inflate(-1, -1);
            brush = new SolidBrush(_selectedFillColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
            bounds.Inflate(-2, -2);
        }
        else
        {
            bounds.Inflate(-3, -3);
        }
        // The fill is drawn over a ControlDark rectangle offset by one pixel, leaving a 1-pixel
        // shadow along the right and bottom.
        if (content is GrapeCity.Spreadsheet.Fill)
        {
            GrapeCity.Spreadsheet.Fill fill = (GrapeCity.Spreadsheet.Fill)content;
            bounds.Height -= 1;
            bounds.Width -= 1;
            bounds.Offset(1, 1);
            graphics.FillRectangle(SystemBrushes.ControlDark, bounds);
            bool ownsBrush;
            // The library builds the brush for this workbook; a null result falls back to the
            // window brush, and it is disposed only when ownsBrush says this code owns it.
            brush = GdiExtensions.ToGdiBrush(fill, (IWorkbook)_workbook, ref bounds, out ownsBrush);
            Brush fillBrush = brush ?? SystemBrushes.Window;
            bounds.Offset(-1, -1);
            // Gradient fills are drawn one pixel further in, inside the shadow rectangle.
            if (fill.HasGradientEffect)
            {
                bounds.Height -= 1;
                bounds.Width -= 1;
                bounds.Offset(1, 1);
            }
            graphics.FillRectangle(fillBrush, bounds);
            if (ownsBrush && brush != null)
            {
                brush.Dispose();
            }
        }
        else if (content is string)
        {
            System.Drawing.Font font = Font;
            string text = (string)content;
            Pen borderPen = new Pen(_borderColor);
            graphics.DrawRectangle(borderPen, new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1));
            borderPen.Dispose();
            SizeF textSize = graphics.MeasureString(text, font);
            // Moves the top-left corner so the measured text is centred in the cell.
            bounds.X = (int)(bounds.X + bounds.Width / 2 - textSize.Width / 2f);
            bounds.Y = (int)(bounds.Y + bounds.Height / 2 - textSize.Height / 2f);
            brush = new SolidBrush(ForeColor);
            graphics.DrawString(text, font, brush, bounds);
            brush.Dispose();
        }
        else if (content is System.Drawing.Icon)
        {
            graphics.DrawIcon((System.Drawing.Icon)content, bounds);
        }
    }

    /// <summary>
    /// Marks the header or the item under the pointer as hot and repaints. Cached slot indexes are
    /// mapped back to item indexes with the current scroll row, so before the first paint there is
    /// nothing to hit.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (_headerBounds.Contains(e.Location))
        {
            _hotIndex = -2;
            Invalidate();
        }
        for (int visible = 0; visible < _cellBounds.Count; visible++)
        {
            if (_cellBounds[visible].Contains(e.Location))
            {
                int firstIndex = 8 * (_scrollBar != null ? _scrollBar.Value : 0);
                _hotIndex = visible + firstIndex;
                Invalidate();
                return;
            }
        }
    }

    /// <summary>
    /// A left click on the header selects -2 and a click on a cell selects that item; either raises
    /// SelectionChanged, even when the same item is clicked again.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            if (_headerBounds.Contains(e.Location))
            {
                _selectedIndex = -2;
                Invalidate();
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, EventArgs.Empty);
                }
            }
            for (int visible = 0; visible < _cellBounds.Count; visible++)
            {
                if (_cellBounds[visible].Contains(e.Location))
                {
                    int firstIndex = 8 * (_scrollBar != null ? _scrollBar.Value : 0);
                    _selectedIndex = visible + firstIndex;
                    Invalidate();
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, EventArgs.Empty);
                    }
                    return;
                }
            }
        }
    }
}
