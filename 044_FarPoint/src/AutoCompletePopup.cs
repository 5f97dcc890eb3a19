/*
 * Shows a list of items of type T in an owner-drawn popup and reports the user's choice through
 * ItemChosen. SetItems binds the list, sizes the window to the widest item text and the visible
 * rows, and can keep the scroll position and selection when the same prefix is typed again. Mouse,
 * keyboard and dialog-key handlers all lead to AcceptSelection, which calls _d and then raises the
 * event. Selection, location, size and visibility changes refresh an optional DescriptionWindow
 * placed beside the selected row. scaleFactor and baseFontSize, set in BuildControls and
 * ScaleControl, drive item height, spacing and font size in drawing, sizing and ApplyScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

internal sealed class AutoCompletePopup<T> : PopupWindowBase
{
    #region Fields

    private const int DefaultItemHeight = 17;
    private const int ImageSpacing = 2;

    private System.Windows.Forms.ListBox listBox = null;

    private bool selectOnHover;
    private System.Drawing.Color hoverBackColor;
    private System.Drawing.Color selectedBackColor;
    private System.Drawing.Color hoverSelectedBackColor;
    private System.Drawing.Color focusRectangleColor;
    private int maxVisibleItems = 12;
    private bool showFocusRectangle = true;
    private bool suppressParentFocus = true;
    private bool acceptOnMouseUp = false;
    private bool showImageColumn = true;
    /// <summary>
    /// Row under the mouse for hover painting; -1 means none, and it is reset in BuildControls and
    /// SetItems.
    /// </summary>
    private int hoverIndex;
    /// <summary>
    /// Prefix given to the last SetItems call that rebound the list, compared case-insensitively on
    /// the next call to decide whether scroll and selection carry over.
    /// </summary>
    private string lastPrefix = null;
    private DescriptionWindow descriptionWindow = null;
    private Func<T, string> descriptionSelector = null;
    private Func<T, object> imageSelector = null;
    /// <summary>
    /// Last DPI scale applied by ScaleControl (1,1 until then); it scales image spacing, padding
    /// and item height.
    /// </summary>
    private SizeF scaleFactor;
    /// <summary>
    /// Font size at build time, so ApplyScale always scales from this size and repeated calls don't
    /// compound.
    /// </summary>
    private float baseFontSize;
    private EventHandler<ItemChosenEventArgs> itemChosen;
    /// <summary>
    /// Only stored by the setter; the window height is computed from the given value at that
    /// moment.
    /// </summary>
    private int visibleItemCount = 0;

    private bool hideOnDeactivate;
    private bool acceptOnEnter;

    private protected override int ChromeOffset { get { return 0; } }

    protected override Cursor DefaultCursor { get { return System.Windows.Forms.Cursors.Default; } }

    #endregion

    #region Events

    /// <summary>
    /// Handlers are combined and removed in a compare-and-swap loop that retries until no other
    /// thread has changed the field in between, so concurrent add/remove calls don't lose handlers.
    /// </summary>
    internal event EventHandler<ItemChosenEventArgs> ItemChosen
    {
        add
        {
            EventHandler<ItemChosenEventArgs> current, previous;
            current = this.itemChosen;
            do
            {
                previous = current;
                EventHandler<ItemChosenEventArgs> value2 = (EventHandler<ItemChosenEventArgs>)System.Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.itemChosen, value2, previous);
            } while ((object)current != (object)previous);
        }
        remove
        {
            EventHandler<ItemChosenEventArgs> current, previous;
            current = this.itemChosen;
            do
            {
                previous = current;
                EventHandler<ItemChosenEventArgs> value2 = (EventHandler<ItemChosenEventArgs>)System.Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref this.itemChosen, value2, previous);
            } while ((object)current != (object)previous);
        }
    }

    #endregion

    #region Constructors

    public AutoCompletePopup(Control owner, IList<T> items, Func<T, object> imageSelector = null, Func<T, string> descriptionSelector = null) : base(owner)
    {
        if (descriptionSelector != null)
        {
            // The description window exists only when a selector is given, and
            // UpdateDescriptionWindow does nothing while it is null.
            this.descriptionWindow = new DescriptionWindow(owner, true);
            this.descriptionSelector = descriptionSelector;
        }
        this.imageSelector = imageSelector;
        // SetItems dereferences listBox, so BuildControls must already have run; the prefix is
        // null unless items is an IntelliSenseItems.
        this.SetItems(null, items, ((object)items as GrapeCity.Spreadsheet.UI.IntelliSenseItems)?.Prefix);

        if (owner is SpreadControlHost)
        {
            SpreadControlHost host = (SpreadControlHost)owner;
            this.AccessibleName = host.Spread.Name + "_AutoCompleteWindow";
            if (this.descriptionWindow != null)
                this.descriptionWindow.AccessibleName = host.Spread.Name + "_DescriptionWindow";
        }
    }

    #endregion

    #region Properties

    internal int VisibleItemCount
    {
        get
        {
            return visibleItemCount;
        }
        set
        {
            visibleItemCount = value;
            // Two is added to the row height, as in SetItems; with 17-pixel rows and value 12 the
            // height is 206, and a value of 0 still leaves room for one row.
            base.Height = (this.ListItemHeight * Math.Max(1, value)) + 2;
        }
    }

    internal int ListItemHeight { get { return listBox.ItemHeight; } }

    public bool HideOnDeactivate { get { return this.hideOnDeactivate; } set { this.hideOnDeactivate = value; } }

    public bool AcceptOnEnter { get { return this.acceptOnEnter; } set { this.acceptOnEnter = value; } }
    public bool SelectOnHover { get { return this.selectOnHover; } set { this.selectOnHover = value; } }
    public int MaxVisibleItems { get { return this.maxVisibleItems; } set { this.maxVisibleItems = value; } }

    public Color HoverBackColor { get { return this.hoverBackColor; } set { this.hoverBackColor = value; } }
    public Color SelectedBackColor { get { return this.selectedBackColor; } set { this.selectedBackColor = value; } }
    public Color HoverSelectedBackColor { get { return this.hoverSelectedBackColor; } set { this.hoverSelectedBackColor = value; } }
    public Color FocusRectangleColor { get { return this.focusRectangleColor; } set { this.focusRectangleColor = value; } }
    public bool ShowFocusRectangle { get { return showFocusRectangle; } set { showFocusRectangle = value; } }
    public bool SuppressParentFocus { get { return this.suppressParentFocus; } set { this.suppressParentFocus = value; } }
    public bool AcceptOnMouseUp { get { return this.acceptOnMouseUp; } set { this.acceptOnMouseUp = value; } }
    #endregion

    #region Methods

    private protected override void BuildControls()
    {
        base.BuildControls();
        // Reset to no scaling; ScaleControl overwrites it later.
        this.scaleFactor = new SizeF(1f, 1f);

        var list = new ListBox();
        list.Dock = DockStyle.Fill;
        // Keeps the list from snapping its height to whole rows, so it fills the window sized by
        // SetItems or VisibleItemCount.
        list.IntegralHeight = false;
        // Every row is painted by OnListDrawItem at the fixed ItemHeight.
        list.DrawMode = DrawMode.OwnerDrawFixed;
        list.ItemHeight = DefaultItemHeight;
        list.BorderStyle = BorderStyle.None;
        list.DrawItem += this.OnListDrawItem;
        list.SelectedIndexChanged += this.OnListSelectedIndexChanged;
        list.KeyDown += this.OnListKeyDown;
        list.MouseMove += this.OnListMouseMove;
        list.MouseDown += OnListMouseDown;
        list.MouseUp += OnListMouseUp;
        list.DoubleClick += OnListDoubleClick;
        list.GotFocus += OnListGotFocus;
        this.baseFontSize = list.Font.Size;
        _e(list);
        this.listBox = list;
        // Starts with no hovered row.
        hoverIndex = -1;
        BackColor = Color.White;
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
    }

    private void OnListDoubleClick(object sender, EventArgs e)
    {
        if (listBox.SelectedIndex >= 0) this.AcceptSelection();
    }

    protected override void OnDeactivate(EventArgs e)
    {
        base.OnDeactivate(e);
        // The Visible check keeps _d from being called on a popup that is already hidden.
        if (this.HideOnDeactivate && Visible)
        {
            this._d();
        }
    }

    private void OnListMouseDown(object sender, MouseEventArgs e)
    {
        // A point below the last item yields -1, and the current selection is then left as it is.
        int index = listBox.IndexFromPoint(new Point(e.X, e.Y));
        if (index >= 0)
            listBox.SelectedIndex = index;
    }

    private void OnListMouseUp(object sender, MouseEventArgs e)
    {
        if (this.AcceptOnMouseUp)
        {
            int index = listBox.IndexFromPoint(new Point(e.X, e.Y));
            // MouseDown has already selected the row under the pointer, so pressing and releasing
            // on the same row accepts; releasing over a different row does not.
            if (index == listBox.SelectedIndex)
            {
                this.AcceptSelection();
            }
        }
    }
    
    private void OnListGotFocus(object sender, EventArgs e)
    {
        if (!this.SuppressParentFocus)
            lh_.Focus();
    }

    private void OnListMouseMove(object sender, MouseEventArgs e)
    {
        if (this.SelectOnHover)
        {
            // Hovering acts like a click, so the selection follows the pointer.
            this.OnListMouseDown(sender, e);
            return;
        }
        // Hover tracking runs only when a hover color is set, since otherwise nothing would be
        // drawn differently.
        if (!(this.HoverBackColor.IsEmpty))
        {
            int index = listBox.IndexFromPoint(new Point(e.X, e.Y));
            if (index >= 0 && index != hoverIndex)
            {
                // Only the old and the new hovered rows are invalidated, so just those two
                // repaint.
                if (hoverIndex >= 0)
                    this.listBox.Invalidate(listBox.GetItemRectangle(hoverIndex));
                hoverIndex = index;
                if (index >= 0)
                    this.listBox.Invalidate(listBox.GetItemRectangle(index));
            }
        }
    }

    private void OnListKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Tab:
                // Tab always accepts, while Enter accepts only when AcceptOnEnter is set.
                this.AcceptSelection();
                break;
            case Keys.Enter:
                if (this.AcceptOnEnter)
                {
                    this.AcceptSelection();
                }
                break;
            case Keys.Escape:
                // Focus moves to lh_ before _d is called.
                lh_.Focus();
                this._d();
                break;
            default:
                break;
        }
    }

    protected override bool ProcessDialogKey(Keys key)
    {
        if (base.ProcessDialogKey(key))
        {
            // Tab accepts only after the base class has handled it as a dialog key.
            if (key == Keys.Tab)
            {
                this.AcceptSelection();
            }
            return true;
        }
        return false;
    }

    internal void ForwardKeyToList(KeyEventArgs e)
    {
        var keyDown = 256;
        // The message goes straight to the list's WindowTarget rather than through the message
        // queue, with the key value as wParam.
        var msg = Message.Create(this.listBox.Handle, keyDown, (IntPtr)(e.KeyValue), (IntPtr)0x00 + 1);
        this.listBox.WindowTarget.OnMessage(ref msg);
    }

    private void AcceptSelection()
    {
        // Item and index are read before _d is called, so nothing _d does to the list can change
        // what the event reports.
        var selectedItem = this.listBox.SelectedItem;
        int selectedIndex = listBox.SelectedIndex;
        this._d();

        ItemChosenEventArgs eArgs;
        if (selectedItem is GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry)
        {
            var entry = (GrapeCity.Spreadsheet.UI.IntelliSenseItems.Entry)selectedItem;
            eArgs = new ItemChosenEventArgs(entry);
        }
        else
        {
            // Items other than IntelliSenseItems entries are reported by index, which is -1 if
            // nothing is selected, e.g. Tab on an empty selection.
            eArgs = new ItemChosenEventArgs(selectedIndex);
        }
        this.itemChosen?.Invoke(this, eArgs);
    }

    protected override void OnLocationChanged(EventArgs eventArgs)
    {
        base.OnLocationChanged(eventArgs);
        // The description window is placed relative to this popup, so it moves whenever the popup
        // moves or resizes.
        this.UpdateDescriptionWindow();
    }

    protected override void OnSizeChanged(EventArgs eventArgs)
    {
        base.OnSizeChanged(eventArgs);
        this.UpdateDescriptionWindow();
    }

    protected override void OnVisibleChanged(EventArgs eventArgs)
    {
        base.OnVisibleChanged(eventArgs);
        if (this.Visible)
        {
            this.UpdateDescriptionWindow();
        }
        else if (this.descriptionWindow != null)
            this.descriptionWindow._d();
    }

    private void OnListSelectedIndexChanged(object sender, EventArgs eventArgs)
    {
        this.UpdateDescriptionWindow();
    }

    private void UpdateDescriptionWindow()
    {
        if (this.Visible)
        {
            DescriptionWindow window = this.descriptionWindow;
            ListBox list = this.listBox;
            if (window != null && list.SelectedIndex != -1)
            {
                // The cast assumes the bound data source holds T items, as SetItems binds them.
                var item = (T)list.SelectedItem;
                string description = this.descriptionSelector.Invoke(item);
                // An empty description hides a visible description window instead of showing an
                // empty one.
                if (string.IsNullOrEmpty(description))
                {
                    if (window.Visible)
                        window._d();
                    return;
                }
                window.Text = description;
                window._b = this.GetDescriptionLocation();
                window._c(null);
            }
        }
    }

    internal void ForwardWindowMessage(Message msg)
    {
        // Passes the message id and parameters on to the list's handle through
        // NativeMessageSender._g.
        NativeMessageSender._g(this.listBox.Handle, msg.Msg, msg.WParam, msg.LParam);
    }

    private Point GetDescriptionLocation()
    {
        Size size = this.descriptionWindow.Size;
        ListBox list = this.listBox;
        // The row rectangle is in list coordinates and is shifted by this.Top to line up with the
        // popup's screen position.
        var selectedItemRect = list.GetItemRectangle(this.listBox.SelectedIndex);
        selectedItemRect.Offset(0, this.Top);
        var workingArea = Screen.GetWorkingArea(this);
        var rightCorner = new Point(this.Right, selectedItemRect.Bottom);

        // The description goes to the right if it fits in the working area, otherwise to the left
        // of the popup.
        var showToRight = (rightCorner.X + size.Width < workingArea.Right);
        // Centers the window on the row: with the row bottom at 300, row height 17 and window
        // height 40, top = 300 - 40 + 23/2 = 271, so the window spans 271–311 around the row's
        // 283–300. If the row bottom is past the working area, the window is pinned to the bottom
        // edge.
        var top = (rightCorner.Y < workingArea.Bottom) ? rightCorner.Y - size.Height + (size.Height - selectedItemRect.Height) / 2 : workingArea.Bottom - size.Height;

        int indent = 3;
        int left = showToRight ? rightCorner.X + indent : this.Left - indent - size.Width;

        // The screen point is converted with lh_.PointToClient before it is returned.
        return lh_.PointToClient(new Point(left, top));
    }

    private void OnListDrawItem(object sender, DrawItemEventArgs e)
    {
        var field = e.Index;
        if (field < 0)
        {
            // A negative index, as when the list is empty, only clears the background.
            e.DrawBackground();
        }
        else
        {
            var list = this.listBox;
            var rectangle = e.Bounds;
            var item = (T)list.Items[field];
            object obj = imageSelector?.Invoke(item);
            int itemHeight = list.ItemHeight;
            // The image cell is a square as wide as one row, and it exists only when an image
            // selector was supplied.
            var imageWidth = (imageSelector == null) ? 0 : itemHeight;
            // At scale 1 the spacing is 2, so with 17-pixel rows text starts at 19; at scale 1.5
            // the spacing is 3.
            var spacing = (int)Math.Round(2 * scaleFactor.Width, MidpointRounding.AwayFromZero);
            var itemTextX = imageWidth + spacing;
            var textBounds = new Rectangle(rectangle.X + itemTextX, rectangle.Y, rectangle.Width - itemTextX, rectangle.Height);
            var textColor = e.ForeColor;
            var backColor = Color.Empty;
            var graphics = e.Graphics;
            // A hovered row uses HoverBackColor, or HoverSelectedBackColor if it is also selected
            // and that color is set. A selected row that isn't hovered uses SelectedBackColor, and
            // if that is empty it gets the default background.
            if (field == this.hoverIndex && !this.HoverBackColor.IsEmpty)
            {
                backColor = this.HoverBackColor;
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && !this.HoverSelectedBackColor.IsEmpty)
                {
                    backColor = this.HoverSelectedBackColor;
                }
            }
            else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                backColor = this.SelectedBackColor;
            }
            if (backColor.IsEmpty)
            {
                e.DrawBackground();
            }
            else
            {
                using (Brush b = new SolidBrush(backColor))
                {
                    graphics.FillRectangle(b, rectangle);
                }
                // With a custom background the text uses the list's normal fore color instead of
                // the state color that e.ForeColor gives for selected rows.
                textColor = list.ForeColor;
            }
            if (imageWidth > 0)
            {
                // Repaints the image cell in the list's back color, so highlights stop at the text
                // area.
                using (Brush b = new SolidBrush(list.BackColor))
                {
                    graphics.FillRectangle(b, new Rectangle(rectangle.X, rectangle.Y, itemTextX, rectangle.Height));
                }
            }
            if (obj != null)
            {
                switch (obj)
                {
                    case Image image:
                        graphics.DrawImage(image, rectangle.X + spacing, rectangle.Y, imageWidth, imageWidth);
                        break;
                    case Icon icon:
                        var isResized = false;
                        // Icons larger than the cell are resized into a temporary copy, which is
                        // disposed after drawing.
                        if (imageWidth < icon.Width || imageWidth < icon.Height)
                        {
                            icon = new Icon(icon, new Size(imageWidth, imageWidth));
                            isResized = true;
                        }

                        // Centers the icon in the row: a 16-pixel icon in a 17-pixel row gives d =
                        // 1/2 = 0 in integer division.
                        var d = (itemHeight - icon.Width) / 2;
                        graphics.DrawIcon(icon, rectangle.X + spacing + d, rectangle.Y + d);
                        if (isResized) icon.Dispose();
                        break;
                    case string text:
                        // A string result is drawn as text centered in the image cell.
                        TextRenderer.DrawText(graphics, text, e.Font, new Rectangle(rectangle.X + spacing, rectangle.Y, imageWidth, imageWidth), list.ForeColor, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                        break;
                }
            }
            TextRenderer.DrawText(graphics, item.ToString(), e.Font, textBounds, textColor, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            // A row that is both hovered and selected gets an outline in FocusRectangleColor, if
            // one is set.
            if (field == this.hoverIndex && (e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                var color2 = this.FocusRectangleColor;
                if (!(color2.IsEmpty))
                {
                    var pen = new Pen(color2);

                    // Width and height are reduced by one because DrawRectangle draws one pixel
                    // past the given size, which keeps the outline inside the row.
                    rectangle.Width--;
                    rectangle.Height--;
                    graphics.DrawRectangle(pen, rectangle);

                    pen.Dispose();
                }
            }
            // The standard focus rectangle covers only the text area and is skipped when the state
            // asks for no focus rectangle.
            if (this.ShowFocusRectangle && (e.State & DrawItemState.Focus) == DrawItemState.Focus && (e.State & DrawItemState.NoFocusRect) != DrawItemState.NoFocusRect)
            {
                ControlPaint.DrawFocusRectangle(graphics, textBounds, textColor, e.BackColor);
            }
        }
    }



    #region AutoComboBox

    internal object DataSource { get { return this.listBox.DataSource; } }

    /// <summary>
    /// Out-of-range values, including negatives, clear the selection instead of throwing.
    /// </summary>
    internal int SelectedIndex { get { return listBox.SelectedIndex; } set { listBox.SelectedIndex = (value < 0 || value >= listBox.Items.Count) ? -1 : value; } }

    internal void SetItems(Control owner, IList<T> items, string prefix)
    {
        if (owner != null)
        {
            this.lh_ = owner;
            listBox.RightToLeft = owner.RightToLeft;
        }

        var list = this.listBox;
        var dataSource = list.DataSource;
        // Rebinding, resizing and resetting happen only when a different list object is passed.
        if (dataSource != items)
        {
            // Scroll position and selection carry over only when the new list has the same count
            // and the same non-empty prefix (case-insensitive) as the last rebind.
            var flag = (dataSource != null) && (items.Count == ((IList)dataSource).Count) &&
                       !(string.IsNullOrEmpty(prefix)) && string.Equals(prefix, this.lastPrefix, StringComparison.OrdinalIgnoreCase);
            int selectedIndex = list.SelectedIndex;
            int topIndex = list.TopIndex;
            int count = items.Count;

            var stringBuilder = new StringBuilder();
            for (int i = 0; i < count; ++i)
            {
                T item = items[i];
                string str = item.ToString()!;
                // Line breaks are stripped from each item, so the joined text has exactly one line
                // per item and the measured width is that of the widest item.
                stringBuilder.AppendLine(str.Replace("\r\n", "").Replace("\n", "").Replace("\r", ""));
            }
            int textWidth = TextRenderer.MeasureText(stringBuilder.ToString(), list.Font, new Size(0x2710, 0x2710), TextFormatFlags.NoPrefix).Width;
            var size = this.scaleFactor;
            var itemList = items as IList;
            if (itemList == null)
            {
                var copy = new List<T>();
                copy.AddRange(items);
                itemList = copy;
            }

            // With 30 items, a maximum of 12 and 17-pixel rows, rows is 12 and the list height is
            // 204; an empty list still keeps one row.
            var rows = Math.Min(count, this.MaxVisibleItems);
            var height = list.ItemHeight;
            var listHeight = Math.Max(1, rows) * height;
            var imageWidth = (this.ShowImageColumn) ? height : 0;
            var contentWidth = imageWidth + textWidth;
            if (count > this.MaxVisibleItems)
            {
                // The scroll bar width is added only when items exceed the visible maximum, since
                // only then does a scroll bar appear.
                contentWidth += SystemInformation.VerticalScrollBarWidth;
            }
            var padding = (int)Math.Round(size.Width * 2f, MidpointRounding.AwayFromZero);
            // At scale 1 with 100-pixel text, an image column and no scroll bar, the size is 17 +
            // 100 + 2 + 2 = 121 wide.
            this.Size = new Size(contentWidth + padding + 2, listHeight + 2);
            list.DataSource = itemList;
            this.lastPrefix = prefix;
            // The old hovered row no longer matches the new items.
            this.hoverIndex = -1;
            if (flag)
            {
                // TopIndex is restored before SelectedIndex, and the selection keeps its row in
                // view.
                list.TopIndex = topIndex;
                list.SelectedIndex = selectedIndex;
            }
        }
    }

    internal bool ShowImageColumn { get { return this.showImageColumn; } set { this.showImageColumn = value; } }

    #endregion AutoComboBox

    #region Scaling

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        this.scaleFactor = factor;
        // Item height rounds up: at factor 1.25 the height is 21.25, which becomes 22.
        this.listBox.ItemHeight = (int)Math.Ceiling(factor.Height * DefaultItemHeight);
    }

    internal void ApplyScale(float factor)
    {
        // The extra factor stacks on the stored DPI scale: 1.25 × 1.2 × 17 = 25.5, which rounds up
        // to 26. The window itself is not resized here.
        this.listBox.ItemHeight = (int)Math.Ceiling(this.scaleFactor.Height * factor * DefaultItemHeight);
        this.listBox.Font = FontScaler._c(this.listBox.Font, this.baseFontSize * factor);
    }
    #endregion Scaling

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The description window was created by this popup's constructor, so it is disposed along
        // with it.
        this.descriptionWindow?.Dispose();
    }

    #endregion Methods
}
