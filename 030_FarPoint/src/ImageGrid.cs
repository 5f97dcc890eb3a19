/*
 * Shows a list of ImageItem pictures as a grid of Columns columns and lets the user pick one with
 * the mouse. Painting recomputes the grid's pixel size from the item count and ItemSize, and
 * SetBoundsCore applies that size in place of any size requested from outside. Mouse movement
 * tracks the cell under the pointer in _hoverIndex and shows that item's Text in a tooltip created
 * on first use. A click on a filled cell sets _selectedIndex and raises IconChanged. Each cell is
 * painted as background fill, then image, then border, with colours chosen by hover and selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class ImageGrid : Control
{
    #region ============================================================= Constructor
    #region ------------------------------------------------------------- パブリック
    // ================================================================================= ImageGrid
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ImageGrid()
    {
        // All painting happens in OnPaint and OnPaintBackground with double buffering, and
        // ResizeRedraw repaints after every size change.
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.UserPaint, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.ResizeRedraw, true);

        // Items is empty here, so Rows is 0 and the height is just Spacing (10). With the default
        // 3 columns of 24, the width is 10 + 3 × 34 = 112. SetBoundsCore uses these values until
        // the first paint recomputes them with a 5-pixel gap.
        this._controlHeight = Spacing + (this.Rows * (this.ItemHeight + Spacing));
        this._controlWidth = Spacing + (this.Columns * (this.ItemWidth + Spacing));
    }

    // ================================================================================= ImageGrid
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="icon">アイコン</param>
    public ImageGrid(Icon icon)
        : this()
    {
    }

    #endregion
    #endregion

    #region ===================================================================== Event
    #region ------------------------------------------------------------- パブリック

    // ================================================================================= IconChanged
    /// <summary>
    /// アイコンのindexが変わったとき発生
    /// </summary>
    [Category("Behavior")]
    [Description("Occurs when the value of the Icon property changes.")]
    public event EventHandler IconChanged
    {
        // The handlers are kept in _iconChanged so that OnSelectedIndexChanged can invoke them
        // directly.
        add { _iconChanged = (EventHandler)Delegate.Combine(_iconChanged, value); }
        remove { _iconChanged = (EventHandler)Delegate.Remove(_iconChanged, value); }
    }

    #endregion
    #endregion
    #region ================================================================= Method
    #region ------------------------------------------------------------ プライベート

    // ================================================================================= OnSelectedIndexChanged
    /// <summary>
    /// IndexChangedイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    private void OnSelectedIndexChanged(EventArgs e)
    {
        // After the event is raised, the whole control is repainted so the new selection shows.
        if (_iconChanged != null)
        {
            _iconChanged(this, e);
        }
        Invalidate();
    }
    #endregion
    #endregion
    #region ================================================================= Property

    // ================================================================================= Items
    /// <summary>
    /// Itemsを取得します。
    /// </summary>
    public System.Collections.Generic.List<ImageItem> Items
    {
        get { return this._items; }
    }

    // ================================================================================= SelectedIndex
    /// <summary>
    /// SelectedIndexを取得/設定します。
    /// </summary>
    public int SelectedIndex
    {
        // Setting this stores the index without raising IconChanged or repainting; the
        // SelectedItem setter and a mouse click do both.
        get { return _selectedIndex; }
        set { _selectedIndex = value; }
    }

    // ================================================================================= SelectedItem
    /// <summary>
    /// SelectedItemを取得/設定します。
    /// </summary>
    public ImageItem SelectedItem
    {
        get
        {
            return GetItem();
        }
        set
        {
            // Items are compared by reference. If the item appears more than once, the last match
            // wins; if it is absent, the index becomes -1. IconChanged is raised in every case,
            // even when the index is unchanged.
            _selectedIndex = -1;

            for (Int32 i = 0; i < _items.Count; i++)
            {
                if (_items[i] == value)
                {
                    _selectedIndex = i;
                }
            }

            OnSelectedIndexChanged(EventArgs.Empty);
        }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
    }
    // ================================================================================= Rows
    /// <summary>
    /// Rowsを取得します。
    /// </summary>
    private Int32 Rows
    {
        get
        {
            // Rounds up: 7 items in 3 columns give (7 + 2) / 3 = 3 rows, and an empty list gives
            // 0. Columns is the divisor, so it must not be 0.
            return (Items.Count + this.Columns - 1) / this.Columns;
        }
    }

    #endregion
    #region ================================================================================ declare

    private List<ImageItem> _items = new List<ImageItem>();
    private int _selectedIndex = -1;
    /// <summary>
    /// -1 means the pointer is over no cell; Leave and MouseLeave reset it to -1.
    /// </summary>
    private int _hoverIndex = -1;
    private int _columns = 3;
    private Size _itemSize = new Size(DefaultItemWidth, DefaultItemHeight);
    private const int NoSelection = -1;
    private const int DefaultColumns = 3;
    private const int DefaultItemWidth = 24;
    private const int DefaultItemHeight = 24;
    private const int Spacing = 10;
    private EventHandler _iconChanged;
    private Int32 _controlWidth;
    private Int32 _controlHeight;
    private ToolTip _toolTip;

    #endregion
    #region ============================================================== Event
    #region ------------------------------------------------------------ プライベート

    // ================================================================================= OnGotFocus
    /// <summary>
    /// GotFocusイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
    }

    // ================================================================================= OnLostFocus
    /// <summary>
    /// LostFocusイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnLostFocus(EventArgs e)
    {
        base.OnLostFocus(e);
    }

    // ================================================================================= OnMouseMove
    protected override void OnMouseMove(MouseEventArgs e)
    {

        base.OnMouseMove(e);

        var index = this.GetIndexFromMousePos(e.Location);

        // Work is done only when the pointer crosses into another cell, so the tooltip is not
        // shown again on every small move.
        if (this._hoverIndex != index)
        {
            this._hoverIndex = index;
            if (this._toolTip == null)
                this._toolTip = new ToolTip();

            var p = e.Location;
            // The tooltip is placed one ItemHeight below the pointer position.
            p.Y = p.Y + this.ItemHeight;
            // An index outside Items, such as -1 or an empty cell in the last row, gives an empty
            // tooltip text.
            _toolTip.Show(this.GetText(index), this, p);
            Invalidate();
        }
    }

    private string GetText(int index)
    {
        // GetIndexFromMousePos can return indexes past the end of Items for the unfilled cells of
        // the last row, so the range is checked here.
        if (index > -1 && index < this.Items.Count)
        {
            return this.Items[index].Text;
        }
        else
            return string.Empty;
    }

    protected override void OnLeave(EventArgs e)
    {
        _hoverIndex = -1;
        base.OnLeave(e);
        if (_toolTip != null)
            _toolTip.Hide(this);
    }
    #endregion
    #region ------------------------------------------------------------- パブリック
    /// <summary>
    /// カラムの数
    /// </summary>
    public Int32 Columns
    {
        // Changing this neither resizes nor repaints the control; the new layout takes effect on
        // the next paint.
        get { return this._columns; }
        set { this._columns = value; }
    }

    /// <summary>
    /// 各要素の横幅
    /// </summary>
    public int ItemWidth
    {
        get { return _itemSize.Width; }
        // Assigning to a member of the Size struct works here because _itemSize is a field, not a
        // copy returned by a property.
        set { _itemSize.Width = value; }
    }

    /// <summary>
    /// 各要素の立幅
    /// </summary>
    public Int32 ItemHeight
    {
        get { return this._itemSize.Height; }
        set { _itemSize.Height = value; }
    }

    /// <summary>
    /// 各要素の大きさ
    /// </summary>
    public Size ItemSize
    {
        get { return _itemSize; }
        set { _itemSize = value; }
    }
    #endregion
    #endregion

    #region ===================================================================== Method
    #region ------------------------------------------------------------ プライベート

    // ================================================================================= GetItem
    /// <summary>
    /// 選択項目を取得
    /// </summary>
    /// <returns>選択項目</returns>
    private ImageItem GetItem()
    {
        // Returns null when nothing is selected or when the stored index lies past the end of
        // Items, for example after items are removed.
        if (_selectedIndex == -1)
        {
            return null;
        }
        else
        {
            if (_selectedIndex < Items.Count)
            {
                return Items[_selectedIndex];
            }
            else
            {
                return null;
            }
        }
    }

    private Int32 GetIndexFromMousePos(Point p)
    {
        // Cell size comes from the current control size divided evenly. With Rows of 0, that is an
        // empty Items list, no cell lies under the pointer.
        if (this.Rows == 0)
            return -1;
        // Cells are found by dividing the current control size evenly, not by the 5-pixel layout
        // of GetDrawingRect. For example, Width 92 with 3 columns gives 30-pixel cells and Height
        // 63 with 2 rows gives 31; point (65, 40) then maps to x 2, y 1 and index 1 × 3 + 2 = 5.
        var x = p.X / (this.Width / this.Columns);
        var y = p.Y / (this.Height / this.Rows);

        return y * this.Columns + x;
    }

    // ================================================================================= OnMouseClick
    /// <summary>
    /// MouseClickイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnMouseClick(MouseEventArgs e)
    {

        base.OnMouseClick(e);

        var index = this.GetIndexFromMousePos(e.Location);
        // A click on an empty cell of the last row, or on a grid with no items, changes nothing,
        // but the control is still repainted.
        if (index != -1 && index < this.Items.Count && index >= 0)
        {
            _selectedIndex = index;

            OnSelectedIndexChanged(EventArgs.Empty);
        }

        this.Invalidate();
    }

    protected override void InitLayout()
    {
        base.InitLayout();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        _hoverIndex = -1;
        if (_toolTip != null)
            _toolTip.Hide(this);
        Invalidate();
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // The whole clip rectangle is filled with OffWhite; cells then paint over it only where
        // they are hovered or selected.
        Brush b = new SolidBrush(ColorPalette.OffWhite);
        e.Graphics.FillRectangle(b, e.ClipRectangle);
        b.Dispose();
    }

    // ================================================================================= OnPaint
    /// <summary>
    /// Paintイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        // Here the gap is 5 pixels, not Spacing: 7 items make 3 rows, and with ItemHeight 24 that
        // gives 3 × 29 + 5 = 92 high.
        this._controlHeight = (this.Rows * (this.ItemHeight + 5)) + 5;
        // Example: 3 columns of 24 give 3 * 29 + 5 = 92 wide.
        this._controlWidth = (this.Columns * (this.ItemWidth + 5)) + 5;

        //サイズを変更
        this.Size = new System.Drawing.Size(this._controlWidth, this._controlWidth);

        Graphics g = e.Graphics; ;

        Rectangle rcIcon = new Rectangle(0, 0, ItemWidth, ItemHeight);
        Rectangle rcBack = new Rectangle(0, 0, ItemWidth, ItemHeight);
        Rectangle rc;
        bool active = false;
        bool ischecked = false;

        for (Int32 index = 0; index < Items.Count; index++)
        {
            rc = this.GetDrawingRect(index);

            active = index == _hoverIndex;
            ischecked = index == _selectedIndex;

            // The backdrop reaches 2 pixels beyond the cell on the top and left and 3 pixels on
            // the right and bottom.
            rcBack = new Rectangle(rc.X - 2, rc.Y - 2, rc.Width + 5, rc.Height + 5);

            this.DrawMouseleave(g, rcBack, active, ischecked);

            // rcIcon already has the item size, so the centring offset is 0; the image fills the
            // cell width and is lowered by 3 pixels.
            rcIcon.X = rc.X + ((ItemWidth - rcIcon.Width) / 2);
            rcIcon.Y = rc.Y + 3 + ((ItemHeight - rcIcon.Height) / 2);

            Image image = Items[index].Image;
            g.DrawImage(image, rcIcon);

            // The border is drawn after the image, so it lies on top of the image's edges.
            this.DrawMouseEnter(g, rcBack, active, ischecked);
        }
    }

    private Rectangle GetDrawingRect(int index)
    {
        // Cell origins advance by the item size plus 5. With 3 columns of 24, index 4 sits in
        // column 1, row 1, at (34, 34).
        return new Rectangle()
        {
            X = 5 + ((index % this.Columns) * (this.ItemWidth + 5)),
            Y = 5 + ((index / this.Columns) * (this.ItemHeight + 5)),
            Width = ItemWidth,
            Height = ItemHeight
        };
    }

    private void DrawMouseEnter(Graphics g, Rectangle rc, bool active, bool ischecked)
    {

        Rectangle rcBorder = new Rectangle(rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
        Pen p;

        if (active)
        {
            if (ischecked)
            {
                // Hovered and selected gives deep orange, hovered only gives gold and selected
                // only gives medium orange; a cell that is neither gets no border.
                p = new Pen(SeriesColors.SeriesOrangeDeep);
            }
            else
            {
                p = new Pen(SeriesColors.SeriesGold);
            }
        }
        else
        {
            if (ischecked)
            {
                p = new Pen(SeriesColors.SeriesOrangeMedium);
            }
            else
            {
                return;
            }
        }

        g.DrawRectangle(p, rcBorder);

        p.Dispose();
    }

    private void DrawMouseleave(Graphics g, Rectangle rc, bool active, bool ischecked)
    {

        // The fill is inset 1 pixel on each side, so the border that DrawMouseEnter draws later
        // lies just outside it.
        Rectangle rcBack = new Rectangle(rc.X + 1, rc.Y + 1, rc.Width - 2, rc.Height - 2);
        SolidBrush b;

        if (active)
        {
            if (ischecked)
            {
                b = new SolidBrush(SeriesColors.SeriesOrangeDark);
            }
            else
            {
                b = new SolidBrush(SeriesColors.SeriesCream);
            }
        }
        else
        {
            if (ischecked)
            {
                b = new SolidBrush(SeriesColors.SeriesOrangeLight);
            }
            else
            {
                return;
            }
        }

        g.FillRectangle(b, rcBack);
    }

    protected override void SetBoundsCore(Int32 x, Int32 y, Int32 width, Int32 height, BoundsSpecified specified)
    {
        // The requested width and height are always replaced by the stored grid size; x, y and
        // specified are passed on unchanged.
        base.SetBoundsCore(x, y, this._controlWidth, this._controlHeight, specified);
    }

    #endregion
    #endregion

}
