/*
 * A WinForms picker that shows either a list of Fill values or a list of conditional-formatting
 * icons in an eight-column grid; the constructor used decides which. It can add a header cell that
 * stands for "no fill" or "no icon", and by default a footer that previews the current selection.
 * The constructors build the item list and the first selection; ScaleControl then scales the cell
 * size, and OnResize decides whether a vertical scroll bar is needed and sets rowCount. OnPaint
 * lays out and caches the visible cell rectangles, and OnMouseMove and OnMouseDown hit-test
 * against them. Selection and hover use one index convention: zero or more is a list position, -1
 * is nothing and -2 is the header.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

internal class FillIconPicker : Control
{
    /// <summary>
    /// Raised by OnMouseDown after a left click on the header or a visible cell has already changed
    /// the selection, so handlers can read SelectedFill or SelectedIcon.
    /// </summary>
    public event ItemClickedHandler ItemClicked
    {
        add
        {
            this.itemClicked += value;
        }
        remove
        {
            this.itemClicked -= value;
        }
    }

    /// <summary>
    /// Unscaled height of the header row. Multiplied by scaleFactor, it also sets the footer band
    /// height (that value plus 12) in painting and in both size calculations.
    /// </summary>
    internal int BaseIconSize
    {
        get
        {
            return this.baseIconSize;
        }
        set
        {
            this.baseIconSize = value;
        }
    }

    /// <summary>
    /// Each public constructor sets this to 22×22, and ScaleControl multiplies it by the scale
    /// factors. A value assigned here later is used exactly as given.
    /// </summary>
    internal Size CellSize
    {
        get
        {
            return this.cellSize;
        }
        set
        {
            this.cellSize = value;
        }
    }

    internal bool IsFillMode
    {
        get
        {
            return this.isFillMode;
        }
    }

    /// <summary>
    /// Returns Fill.NoFill in icon mode and whenever no list item is selected, including when the
    /// header (-2) is selected. The setter does nothing in icon mode. Otherwise a value found in
    /// the list (matched through List.IndexOf, so by Equals) selects that item, a no-fill value
    /// selects the header, and any other value clears the selection to -1.
    /// </summary>
    public Fill SelectedFill
    {
        get
        {
            if (this.isFillMode && this.selectedIndex >= 0)
            {
                return this.fills[this.selectedIndex];
            }
            return Fill.NoFill;
        }
        set
        {
            if (this.isFillMode)
            {
                if (this.fills.Contains(value))
                {
                    this.selectedIndex = this.fills.IndexOf(value);
                    return;
                }
                if (value.IsNoFill())
                {
                    this.selectedIndex = -2;
                    return;
                }
                this.selectedIndex = -1;
            }
        }
    }

    /// <summary>
    /// Icon-mode counterpart of SelectedFill, with the same rules: it is ignored in fill mode, a
    /// listed icon is selected by position, NoIcon selects the header, and any other value selects
    /// nothing.
    /// </summary>
    public ConditionalFormattingIconSetIndex SelectedIcon
    {
        get
        {
            if (!this.isFillMode && this.selectedIndex >= 0)
            {
                return this.icons[this.selectedIndex];
            }
            return ConditionalFormattingIconSetIndex.NoIcon;
        }
        set
        {
            if (!this.isFillMode)
            {
                if (this.icons.Contains(value))
                {
                    this.selectedIndex = this.icons.IndexOf(value);
                    return;
                }
                if (value.IsNoIcon)
                {
                    this.selectedIndex = -2;
                    return;
                }
                this.selectedIndex = -1;
            }
        }
    }

    public bool HasHeader
    {
        get
        {
            return this.hasHeader;
        }
        set
        {
            this.hasHeader = value;
        }
    }

    public bool HasFooter
    {
        get
        {
            return this.hasFooter;
        }
        set
        {
            this.hasFooter = value;
        }
    }

    public bool ShowBorder
    {
        get
        {
            return this.showBorder;
        }
        set
        {
            this.showBorder = value;
        }
    }

    /// <summary>
    /// A null or empty assignment is ignored, so after the first real value the text can be
    /// replaced but never cleared. It starts out empty.
    /// </summary>
    public string FooterText
    {
        get
        {
            return footerText;
        }
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                footerText = value;
            }
        }
    }

    /// <summary>
    /// Null or empty values are dropped, as for FooterText. DrawCell draws this text centred inside
    /// the header cell.
    /// </summary>
    public string HeaderText
    {
        get
        {
            return this.headerText;
        }
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                this.headerText = value;
            }
        }
    }

    /// <summary>
    /// Only the horizontal factor is stored in scaleFactor, which later scales baseIconSize and
    /// iconSize, while cellSize is scaled on each axis separately. For example, a factor of 1.5×1.5
    /// turns 22×22 into 33×33, and every further call multiplies the current cellSize again.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        scaleFactor = factor.Width;
        this.cellSize = new Size((int)(this.cellSize.Width * factor.Width), (int)(this.cellSize.Height * factor.Height));
    }

    /// <summary>
    /// Shared setup for every public constructor: two empty lists, double buffering, and a full
    /// repaint on each resize.
    /// </summary>
    private FillIconPicker()
    {
        this.fills = new List<Fill>();
        this.icons = new List<ConditionalFormattingIconSetIndex>();
        base.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        base.SetStyle(ControlStyles.ResizeRedraw, true);
    }

    /// <summary>
    /// Builds icon mode. NoIcon entries and repeated icons are dropped, showNoIcon turns the header
    /// on, and the first icon starts out selected. A null or empty array throws
    /// ArgumentNullException.
    /// </summary>
    public FillIconPicker(ConditionalFormattingIconSetIndex[] iconSetIndexes, bool showNoIcon) : this()
    {
        if (iconSetIndexes == null || iconSetIndexes.Length == 0)
        {
            throw new ArgumentNullException();
        }
        foreach (ConditionalFormattingIconSetIndex conditionalFormattingIconSetIndex in iconSetIndexes)
        {
            if (!conditionalFormattingIconSetIndex.IsNoIcon && !this.icons.Contains(conditionalFormattingIconSetIndex))
            {
                this.icons.Add(conditionalFormattingIconSetIndex);
            }
        }
        if (showNoIcon)
        {
            this.hasHeader = true;
        }
        this.cellSize = new Size(22, 22);
        // If every entry was NoIcon, the list is empty and nothing is selected.
        this.selectedIndex = this.icons.Count > 0 ? 0 : -1;
        this.isFillMode = false;
    }

    /// <summary>
    /// Same as the two-argument form, except that passing none = true starts with nothing selected.
    /// </summary>
    public FillIconPicker(ConditionalFormattingIconSetIndex[] iconSetIndexes, bool showNoIcon, bool none) : this(iconSetIndexes, showNoIcon)
    {
        if (none)
        {
            this.selectedIndex = -1;
        }
    }

    /// <summary>
    /// The selection is applied through SelectedIcon, so an icon that is not in the list gives -1
    /// and NoIcon selects the header.
    /// </summary>
    public FillIconPicker(ConditionalFormattingIconSetIndex[] iconSetIndexes, bool showNoIcon, ConditionalFormattingIconSetIndex iconSetIndex) : this(iconSetIndexes, showNoIcon)
    {
        SelectedIcon = iconSetIndex;
    }

    /// <summary>
    /// Builds fill mode. Fill.Empty entries are not listed; any one of them turns the header on, as
    /// showNoFill does. A repeated fill is kept once, the first fill starts out selected, and the
    /// workbook is kept for DrawCell's brush conversion. A null or empty array throws
    /// ArgumentNullException.
    /// </summary>
    public FillIconPicker(Fill[] optionalFills, bool showNoFill, Workbook workbook) : this()
    {
        this.workbook = workbook;
        this.hasHeader = showNoFill;
        if (optionalFills == null || optionalFills.Length == 0)
        {
            throw new ArgumentNullException();
        }
        foreach (Fill fill in optionalFills)
        {
            if (fill != Fill.Empty)
            {
                if (!this.fills.Contains(fill))
                {
                    this.fills.Add(fill);
                }
            }
            else if (!this.hasHeader)
            {
                this.hasHeader = true;
            }
        }
        this.cellSize = new Size(22, 22);
        this.selectedIndex = this.fills.Count > 0 ? 0 : -1;
        this.isFillMode = true;
    }

    /// <summary>
    /// In this overload none comes before showNoFill. Passing none = true leaves nothing selected.
    /// </summary>
    public FillIconPicker(Fill[] optionalFills, bool none, bool showNoFill, Workbook workbook) : this(optionalFills, showNoFill, workbook)
    {
        if (none)
        {
            this.selectedIndex = -1;
        }
    }

    /// <summary>
    /// The selection is applied through SelectedFill: a listed fill selects that item, a no-fill
    /// value selects the header, and anything else selects nothing.
    /// </summary>
    public FillIconPicker(Fill[] optionalFills, Fill selectedFill, bool showNoFill, Workbook workbook) : this(optionalFills, showNoFill, workbook)
    {
        this.SelectedFill = selectedFill;
    }

    /// <summary>
    /// Detaches the scroll handler. The scroll bar is a child in Controls, so base.Dispose disposes
    /// it with the other children.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.scrollBar != null)
        {
            this.scrollBar.ValueChanged -= this.OnScrollValueChanged;
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Size needed to show up to eight rows of eight cells. It allows 5 px gaps around the cells,
    /// 14 px of extra padding each way, header and footer heights from the scaled baseIconSize, 2
    /// px for a border, and a scroll bar width once there are more than eight rows (over 64 items).
    /// Example at scale 1 with 22×22 cells, 20 items, header and footer on and no border: width = 5
    /// + 27·8 + 14 = 235, height = 27 + (5 + 27·3) + 14 + 34 = 161.
    /// </summary>
    internal Size CalculateFullSize()
    {
        int num = (int)(this.baseIconSize * this.scaleFactor);
        int width = 0;
        int height = 0;
        if (this.hasHeader)
        {
            height += num + 5;
        }
        int num2 = this.cellSize.Width + 5;
        int num3 = this.cellSize.Height + 5;
        int num4 = this.isFillMode ? this.fills.Count : this.icons.Count;
        width += 5 + num2 * 8;
        int val = (int)Math.Ceiling(num4 / 8.0);
        height += 5 + num3 * Math.Min(val, 8);
        width += 14;
        height += 14;
        if (this.hasFooter)
        {
            height += num + 10 + 2;
        }
        if (this.showBorder)
        {
            width += 2;
            height += 2;
        }
        if (val > 8)
        {
            width += SystemInformation.VerticalScrollBarWidth;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Unlike CalculateFullSize, the width comes only from the scaled baseIconSize (40 + 9 × size,
    /// which is 238 at 22 px and scale 1). Every row is counted, with no eight-row cap and no
    /// scroll bar width. OnResize compares this height with the real height to decide whether to
    /// scroll.
    /// </summary>
    internal Size CalculateCompactSize()
    {
        int num = (int)(this.baseIconSize * this.scaleFactor);
        int width = 0;
        int height = 0;
        if (this.hasHeader)
        {
            height += num + 5;
        }
        int num2 = this.cellSize.Width + 5;
        int num3 = this.cellSize.Height + 5;
        int num4 = this.isFillMode ? this.fills.Count : this.icons.Count;
        width = 40 + 9 * num;
        height += 5 + num3 * (int)Math.Ceiling(num4 / 8.0);
        height += 14;
        if (this.hasFooter)
        {
            height += num + 10 + 2;
        }
        if (this.showBorder)
        {
            height += 2;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Adds a vertical scroll bar when the compact height exceeds the control's height and there is
    /// more than one row; otherwise it removes and disposes any existing bar. In both cases
    /// rowCount is refreshed and the cached layout is dropped, so the next paint rebuilds it.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        int num = (int)(this.baseIconSize * this.scaleFactor);
        Size size = this.CalculateCompactSize();
        int num2 = this.isFillMode ? this.fills.Count : this.icons.Count;
        int num3 = (int)Math.Ceiling(num2 / 8.0);
        if (size.Height > base.Height && num3 > 1)
        {
            // The bar sits at the right edge, inset 2 px (3 px with a border), and starts just
            // below the header.
            Point location = new Point(base.Width - SystemInformation.VerticalScrollBarWidth - (this.showBorder ? 3 : 2), 2);
            if (this.hasHeader)
            {
                location.Y += num + 5;
            }
            if (this.showBorder)
            {
                location.Y++;
            }
            // The bar's height is the client height minus its top offset, the footer band and one
            // pixel for a border.
            int val = base.ClientSize.Height - location.Y - 2;
            if (this.hasFooter)
            {
                val -= num + 10 + 2;
            }
            if (this.showBorder)
            {
                val--;
            }
            if (this.scrollBar == null)
            {
                this.scrollBar = new VScrollBar();
                this.scrollBar.ValueChanged += this.OnScrollValueChanged;
                base.Controls.Add(this.scrollBar);
            }
            this.scrollBar.Location = location;
            this.scrollBar.Height = val;
            this.rowCount = (int)Math.Ceiling(num2 / 8.0);
            this.scrollBar.Minimum = 0;
            // One scroll step moves one row of eight items. For example, 20 items give three rows,
            // so the values run from 0 to 2.
            this.scrollBar.Maximum = this.rowCount - 1;
            this.scrollBar.SmallChange = 1;
            // LargeChange is the number of whole rows that fit in the bar's height, for example
            // 100 / (22 + 5) = 3.
            this.scrollBar.LargeChange = val / (this.cellSize.Height + 5);
        }
        else
        {
            this.rowCount = (int)Math.Ceiling(num2 / 8.0);
            if (this.scrollBar != null)
            {
                this.scrollBar.ValueChanged -= this.OnScrollValueChanged;
                base.Controls.Remove(this.scrollBar);
                this.scrollBar.Dispose();
                this.scrollBar = null;
            }
        }
        this.layoutCached = false;
        base.Invalidate();
    }

    /// <summary>
    /// Scrolling changes which items are visible, so the cached cell rectangles are dropped and the
    /// control repaints at once.
    /// </summary>
    private void OnScrollValueChanged(object sender, EventArgs e)
    {
        this.layoutCached = false;
        this.Refresh();
    }

    /// <summary>
    /// Paints the border, background, header, framed grid and footer in that order, using up the
    /// client rectangle from the top down.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        int num = (int)(this.baseIconSize * this.scaleFactor);
        // The header and cell rectangles are rebuilt only after a scroll or a resize.
        if (!this.layoutCached)
        {
            this.cellBounds.Clear();
        }
        Rectangle rectangle = base.ClientRectangle;
        Brush brush = null;
        if (this.showBorder)
        {
            e.Graphics.FillRectangle(SystemBrushes.ControlDarkDark, rectangle);
            rectangle.Inflate(-1, -1);
        }
        brush = new SolidBrush(base.BackColor);
        e.Graphics.FillRectangle(brush, rectangle);
        brush.Dispose();
        // The content starts 1 px inside the edge, or 2 px when a border is shown.
        rectangle.Inflate(-1, -1);
        int num2 = this.isFillMode ? this.fills.Count : this.icons.Count;
        if (this.hasHeader)
        {
            if (!this.layoutCached)
            {
                this.headerBounds = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, num);
            }
            // The header is drawn on every paint, even with a cached layout. It appears selected
            // when selectedIndex is -2 and hot when hotIndex is -2.
            this.DrawCell(e.Graphics, this.headerBounds, this.selectedIndex == -2, this.hotIndex == -2, this.headerText);
            rectangle.Y += num + 5;
            rectangle.Height -= num + 5;
        }
        Pen pen = new Pen(this.borderColor);
        // The grid frame's height is the row height total plus 15, capped by the space left above
        // the footer band. For example, three rows of 22 px cells give 3·27 + 15 = 96.
        Rectangle rectangle2 = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, Math.Min(this.rowCount * (this.cellSize.Height + 5) + 15, this.hasFooter ? rectangle.Height - (num + 10 + 2) : rectangle.Height));
        // DrawRectangle paints one pixel past the width and height, so the rectangle is shrunk for
        // the outline and then restored.
        rectangle2.Width--;
        rectangle2.Height--;
        e.Graphics.DrawRectangle(pen, rectangle2);
        rectangle2.Width++;
        rectangle2.Height++;
        rectangle.Y += rectangle2.Height + 5;
        rectangle.Height -= rectangle2.Height + 5;
        // The scroll bar covers the right side of the frame, so the cells are centred in the width
        // to its left.
        if (this.scrollBar != null)
        {
            rectangle2.Width -= SystemInformation.VerticalScrollBarWidth;
        }
        // Centres the eight columns (8·27 − 5 = 211 px with 22 px cells) horizontally and insets
        // the grid 10 px at top and bottom. For example, a 233 px frame loses 11 px on each side.
        rectangle2.Inflate(-(rectangle2.Width - (8 * (this.cellSize.Width + 5) - 5)) / 2, -10);
        // Number of rows scrolled off the top; the first visible item is at eight times this
        // value.
        int num3 = (this.scrollBar != null) ? this.scrollBar.Value : 0;
        int num4 = 8 * num3;
        if (!this.layoutCached)
        {
            // Each visible item's rectangle comes from its column (i % 8) and row (i / 8), is
            // moved up by the scrolled rows, and is clipped to the grid. The first cell that lies
            // wholly outside the grid ends the loop, so only visible cells, possibly clipped, are
            // cached.
            for (int i = num4; i < num2; i++)
            {
                int num5 = i % 8;
                int num6 = i / 8;
                Rectangle rectangle3 = new Rectangle(new Point(rectangle2.X + num5 * (this.cellSize.Width + 5), rectangle2.Y + num6 * (this.cellSize.Height + 5)), this.cellSize);
                rectangle3.Offset(0, -(num3 * (this.cellSize.Height + 5)));
                rectangle3.Intersect(rectangle2);
                if (rectangle3 == Rectangle.Empty)
                {
                    break;
                }
                if (!this.layoutCached)
                {
                    this.cellBounds.Add(rectangle3);
                }
                object icon = null;
                if (this.isFillMode)
                {
                    icon = this.fills[i];
                }
                else
                {
                    // Icons are fetched at iconSize times the scale factor (16 px at scale 1),
                    // regardless of cellSize.
                    icon = IconSetCache.GetIconImageAtSize(this.icons[i].Icon, (int)(this.iconSize * scaleFactor));
                }
                this.DrawCell(e.Graphics, rectangle3, i == this.selectedIndex, i == this.hotIndex, icon);
            }
        }
        else
        {
            // Cached path: slot j maps back to item j + 8 × scroll value, the same mapping the
            // mouse handlers use.
            for (int j = 0; j < this.cellBounds.Count; j++)
            {
                int index = j + num4;
                object icon2 = null;
                if (this.isFillMode)
                {
                    icon2 = this.fills[index];
                }
                else
                {
                    icon2 = IconSetCache.GetIconImageAtSize(this.icons[index].Icon, (int)(this.iconSize * scaleFactor));
                }
                this.DrawCell(e.Graphics, this.cellBounds[j], index == this.selectedIndex, index == this.hotIndex, icon2);
            }
        }
        this.layoutCached = true;
        // The footer has a separator line at the bottom and footerText centred vertically on the
        // left. To its right it previews the selection; in fill mode with no list item selected it
        // draws an empty outlined box, and in icon mode with no selection it draws nothing.
        if (this.hasFooter)
        {
            e.Graphics.DrawLine(pen, rectangle.X, rectangle.Y + rectangle.Height - 1, rectangle.X + rectangle.Width - 1, rectangle.Y + rectangle.Height - 1);
            rectangle.Height--;
            Size size = e.Graphics.MeasureString(this.footerText, this.Font).ToSize();
            Point point = new Point(rectangle.X, rectangle.Y + (rectangle.Height - size.Height) / 2);
            brush = new SolidBrush(this.ForeColor);
            e.Graphics.DrawString(this.footerText, this.Font, brush, point);
            brush.Dispose();
            rectangle.Inflate(0, -5);
            rectangle.X += size.Width + 5;
            rectangle.Width -= size.Width + 5;
            if (this.selectedIndex >= 0)
            {
                if (this.isFillMode)
                {
                    this.DrawCell(e.Graphics, rectangle, false, false, this.fills[this.selectedIndex]);
                }
                else
                {
                    Icon icon3 = IconSetCache.GetIconImageAtSize(this.icons[this.selectedIndex].Icon, (int)(this.iconSize * scaleFactor));
                    // The icon's top is the preview area's middle less half the icon height and
                    // half the text height. The icon is then drawn in a cell-sized box inset 3 px.
                    int y = rectangle.Top + rectangle.Height / 2 - icon3.Size.Height / 2 - size.Height / 2;
                    Rectangle rectangle4 = new Rectangle(rectangle.Left, y, this.cellSize.Width, this.cellSize.Height);
                    rectangle4.Inflate(-3, -3);
                    e.Graphics.DrawIcon(icon3, rectangle4);
                }
            }
            else if (this.isFillMode)
            {
                rectangle.Width--;
                rectangle.Height--;
                e.Graphics.DrawRectangle(pen, rectangle);
            }
        }
        pen.Dispose();
    }

    /// <summary>
    /// Paints one cell's state background and then its value. A hot cell, a selected cell, or one
    /// that is both gets an outer colour over the whole cell, an inner colour 1 px in, and content
    /// 3 px in; a plain cell is simply inset 3 px, so the content is the same size in every state.
    /// A Fill becomes a swatch, a string becomes outlined centred text, an Icon is drawn to fit,
    /// and any other value leaves only the background.
    /// </summary>
    public void DrawCell(Graphics graphics, Rectangle cell, bool selected, bool hot, object value)
    {
        Brush brush = null;
        if (selected & hot)
        {
            brush = new SolidBrush(this.selectedHotOuterColor);
            graphics.FillRectangle(brush, cell);
            brush.Dispose();
            cell.Inflate(-1, -1);
            brush = new SolidBrush(this.selectedHotInnerColor);
            graphics.FillRectangle(brush, cell);
            brush.Dispose();
            cell.Inflate(-2, -2);
        }
        else if (hot)
        {
            brush = new SolidBrush(this.hotOuterColor);
            graphics.FillRectangle(brush, cell);
            brush.Dispose();
            cell.Inflate(-1, -1);
            brush = new SolidBrush(this.hotInnerColor);
            graphics.FillRectangle(brush, cell);
            brush.Dispose();
            cell.Inflate(-2, -2);
        }
        else if (selected)
        {
            brush = new SolidBrush(this.selectedOuterColor);
            graphics.FillRectangle(brush, cell);
            brush.Dispose();
            cell.Inflate(-1, -1);
            brush = new SolidBrush(this.selectedInnerColor);
            graphics.FillRectangle(brush, cell);
            brush.Dispose();
            cell.Inflate(-2, -2);
        }
        else
        {
            cell.Inflate(-3, -3);
        }
        // A ControlDark rectangle shifted one pixel right and down is painted first. The fill is
        // then painted back at the upper-left corner, or one pixel in for gradients, so the dark
        // rectangle shows as an edge. ToGdiBrush receives the cell by reference and may return
        // null, in which case the Window system brush is used. The converted brush is disposed
        // only when its out flag is set.
        if (value is Fill)
        {
            cell.Height -= 1;
            cell.Width -= 1;
            cell.Offset(1, 1);
            graphics.FillRectangle(SystemBrushes.ControlDark, cell);
            bool flag;
            brush = ((Fill)value).ToGdiBrush(this.workbook, ref cell, out flag);
            Brush brush2 = brush ?? SystemBrushes.Window;
            cell.Offset(-1, -1);
            if (((Fill)value).HasGradientEffect)
            {
                cell.Height -= 1;
                cell.Width -= 1;
                cell.Offset(1, 1);
            }
            graphics.FillRectangle(brush2, cell);
            if (flag && brush != null)
            {
                brush.Dispose();
                return;
            }
            return;
        }
        else
        {
            if (value is string)
            {
                Font font = this.Font;
                string text = value as string;
                Pen pen = new Pen(this.borderColor);
                graphics.DrawRectangle(pen, new Rectangle(cell.X, cell.Y, cell.Width - 1, cell.Height - 1));
                pen.Dispose();
                SizeF sizeF = graphics.MeasureString(text, font);
                // Moves the top-left corner so the measured text is centred in the cell.
                cell.X = (int)(cell.X + cell.Width / 2 - sizeF.Width / 2f);
                cell.Y = (int)(cell.Y + cell.Height / 2 - sizeF.Height / 2f);
                brush = new SolidBrush(this.ForeColor);
                graphics.DrawString(text, font, brush, cell);
                brush.Dispose();
                font = null;
                return;
            }
            if (value is Icon)
            {
                graphics.DrawIcon((Icon)value, cell);
            }
            return;
        }
    }

    /// <summary>
    /// Sets hotIndex from the cached rectangles: -2 over the header, otherwise the visible slot
    /// plus 8 × scroll value. Moving over neither keeps the last hot index. Before the first paint
    /// the bounds are empty and nothing matches.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (this.headerBounds.Contains(e.Location))
        {
            this.hotIndex = -2;
            base.Invalidate();
        }
        for (int i = 0; i < this.cellBounds.Count; i++)
        {
            if (this.cellBounds[i].Contains(e.Location))
            {
                int num = 8 * ((this.scrollBar != null) ? this.scrollBar.Value : 0);
                this.hotIndex = i + num;
                base.Invalidate();
                return;
            }
        }
    }

    /// <summary>
    /// Only the left button selects. A header hit sets -2, and a cell hit selects the item at its
    /// slot plus 8 × scroll value; each hit repaints and raises ItemClicked.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            if (this.headerBounds.Contains(e.Location))
            {
                this.selectedIndex = -2;
                base.Invalidate();
                if (this.itemClicked != null)
                {
                    this.itemClicked(this, EventArgs.Empty);
                }
            }
            for (int i = 0; i < this.cellBounds.Count; i++)
            {
                if (this.cellBounds[i].Contains(e.Location))
                {
                    int num = 8 * ((this.scrollBar != null) ? this.scrollBar.Value : 0);
                    this.selectedIndex = i + num;
                    base.Invalidate();
                    if (this.itemClicked != null)
                    {
                        this.itemClicked(this, EventArgs.Empty);
                        return;
                    }
                    break;
                }
            }
        }
        return;
    }

    private const int Spacing = 5;

    private const int ColumnCount = 8;

    /// <summary>
    /// Exists only while OnResize finds rows that do not fit; its Value is the number of rows
    /// scrolled.
    /// </summary>
    private VScrollBar scrollBar;

    private List<Fill> fills;

    /// <summary>
    /// Passed to Fill.ToGdiBrush when swatches are drawn; it is not set in icon mode.
    /// </summary>
    private Workbook workbook;

    private List<ConditionalFormattingIconSetIndex> icons;

    /// <summary>
    /// Horizontal factor from ScaleControl, applied to baseIconSize and iconSize.
    /// </summary>
    private float scaleFactor = 1f;

    /// <summary>
    /// Colour of the grid frame, the footer separator, the empty preview box and the header cell
    /// outline.
    /// </summary>
    private readonly Color borderColor = Color.FromArgb(197, 197, 197);

    /// <summary>
    /// Hover colours: the outer one-pixel ring and the inner fill.
    /// </summary>
    private readonly Color hotOuterColor = Color.FromArgb(241, 209, 77);

    private readonly Color hotInnerColor = Color.FromArgb(255, 238, 194);

    /// <summary>
    /// Selected colours. The selected-hot pair below is used when a cell is both selected and hot.
    /// </summary>
    private readonly Color selectedOuterColor = Color.FromArgb(255, 171, 63);

    private readonly Color selectedInnerColor = Color.FromArgb(255, 192, 111);

    private readonly Color selectedHotOuterColor = Color.FromArgb(251, 140, 60);

    private readonly Color selectedHotInnerColor = Color.FromArgb(254, 128, 62);

    private int baseIconSize = 22;

    private Size cellSize = Size.Empty;

    private bool hasFooter = true;

    private bool showBorder;

    private string footerText = string.Empty;

    private string headerText = string.Empty;

    /// <summary>
    /// A list position in the current mode's list, -1 for nothing, or -2 for the header.
    /// </summary>
    private int selectedIndex = -1;

    /// <summary>
    /// Same convention as selectedIndex, for the item under the mouse.
    /// </summary>
    private int hotIndex = -1;

    /// <summary>
    /// When true, OnPaint reuses headerBounds and cellBounds. OnResize and scrolling clear it.
    /// </summary>
    private bool layoutCached;

    private bool hasHeader;

    private Rectangle headerBounds = Rectangle.Empty;

    /// <summary>
    /// Rectangles of the visible cells only, in item order starting from the first visible row.
    /// </summary>
    private List<Rectangle> cellBounds = new List<Rectangle>();

    private ItemClickedHandler itemClicked;

    private bool isFillMode;

    /// <summary>
    /// Number of grid rows. OnResize sets it and OnPaint uses it for the frame height; it stays
    /// zero until the first resize.
    /// </summary>
    private int rowCount;

    /// <summary>
    /// Unscaled icon drawing size in pixels.
    /// </summary>
    private int iconSize = 16;

    public delegate void ItemClickedHandler(object sender, EventArgs e);
}
