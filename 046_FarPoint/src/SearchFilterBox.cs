/*
 * Search box for a filter panel, drawn as a framed borderless TextBox with an icon on the right
 * and, for date filters, a drop-down button that opens a list of search modes. Typing and picking
 * a mode both go through OptionChanged, which raises SearchModeChanged except while the
 * constructor runs. Mouse events, menu closing and text changes all funnel into the private
 * OnMouseMove(loc, button, clicked), which updates the button state and icon index.
 * UpdateImageList sets DPI-scaled metrics that OnSizeChanged uses to lay out the text box and
 * rectangles, and OnPaint draws from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using FarPoint.Win.DPISupporting;
using System.Reflection;

/// <summary>
/// Excel-like TextBox for Spread FilterBar
/// </summary>
internal class SearchFilterBox : Control
{
    #region Constants

    // Excel's spacing parameter from NameBox
    const int TextMargin = 3;
    const int EdgeMargin = 1;
    const int ImageWidth = 16;

    /// <summary>
    /// Edit-control message that sets the text box's cue banner (placeholder text) through
    /// SendMessage.
    /// </summary>
    internal static uint CueBannerMessage = 0x1501;

    #endregion

    #region Fields
    /// <summary>
    /// Frame colour painted around the text area in OnPaint.
    /// </summary>
    Color BackgroundColor = Color.FromArgb(165, 172, 181);

    /// <summary>
    /// Scaled by UpdateImageList: width is both the text box's left inset and the strip left
    /// unpainted at the bottom, edgeMargin the frame and inset size, imageSize the icon and button
    /// width.
    /// </summary>
    int width = 3;
    int edgeMargin = 1;
    int imageSize = 16;

    TextBox _textBox;

    ImageList _imageList;
    /// <summary>
    /// Index into _imageList in the order the constructor adds images: 0 search icon, 1 clear, 2
    /// clear hot, 3 clear pressed.
    /// </summary>
    int _image;

    Rectangle _imageRect = Rectangle.Empty;

    /// <summary>
    /// Mode list pop-up; created only for date filters, otherwise null.
    /// </summary>
    ToolStripDropDown _filterSearchMenu;

    /// <summary>
    /// Follows the menu's Opening and Closing handlers; while true the drop-down button shows
    /// Pressed and a press cannot reopen the menu.
    /// </summary>
    bool _isFilterSearchMenuOpend = false;

    /// <summary>
    /// True only while the constructor runs, which suppresses SearchModeChanged.
    /// </summary>
    bool _initialize;

    FilterPanel _fBar;

    bool _isDateFilter;

    private const int _dropDownButtonWidth = 45;

    /// <summary>
    /// Empty unless a date filter lays it out; after OnSizeChanged deflates it, its width stays
    /// zero or negative, so Contains never matches.
    /// </summary>
    Rectangle _dropDownButtonRect = Rectangle.Empty;

    ComboBoxState _comoboBoxState = ComboBoxState.Normal;

    /// <summary>
    /// Last horizontal scale factor applied; images and metrics are rebuilt only when it changes.
    /// </summary>
    float FormDpiScale = 1.0f;

    /// <summary>
    /// Starts at Year2, so the date-filter constructor's assignment of All differs and runs the
    /// setter, which sets the cue banner.
    /// </summary>
    SearchMode2 _searchOption = SearchMode2.Year2;

    SearchModeChangedHandler _optionChanged;

    MultiScalingImageListResourcesManager _multiScalingImageListResColl;

    /// <summary>
    /// Handler for the search mode changed event
    /// </summary>
    public delegate void SearchModeChangedHandler(object sender, EventArgs e);

    /// <summary>
    /// Search modes of the FilterBar
    /// </summary>
    public enum SearchMode2
    {
        /// <summary>
        /// Values equal the positions of items in the mode list, so SelectedIndex casts directly;
        /// without time only All to Date (0 to 3) are listed.
        /// </summary>
        All = 0,
        Year2 = 1,
        Month = 2,
        Date = 3,
        Hour = 4,
        Minute = 5,
        Second = 6,
    }

    #endregion

    #region native
    //P/Invokes
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string lParam);
    #endregion

    #region Properties
    /// <summary>
    /// Get or Set the SearchOption for FilterBar
    /// </summary>
    public SearchMode2 SearchMode
    {
        get
        {

            return _searchOption;
        }
        set
        {
            // Only a real change sets the cue banner to the mode's localized name and raises the
            // event.
            if (_searchOption != value)
            {
                _searchOption = value;
                string type = string.Empty;
                switch (value)
                {
                    case SearchMode2.All:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchAll");
                        break;
                    case SearchMode2.Year2:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchYear");
                        break;
                    case SearchMode2.Month:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchMonth");
                        break;
                    case SearchMode2.Date:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchDate");
                        break;
                    case SearchMode2.Hour:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchHour");
                        break;
                    case SearchMode2.Minute:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchMinute");
                        break;
                    case SearchMode2.Second:
                        type = ResourceStrings3.GetString("ContextMenuTree.SearchSecond");
                        break;
                }
                SendMessage(_textBox.Handle, CueBannerMessage, 0, type);
                OptionChanged();
            }
        }
    }
    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// SearchFilterBox Constructor
    /// </summary>
    /// <param name="fBar">FilterBar reference</param>
    /// <param name="datefilter">Filter for Date</param>
    /// <param name="withTime">Filter for DateTime</param>
    public SearchFilterBox(FilterPanel fBar, bool datefilter, bool withTime)
    {
        // Set first so setters and handlers triggered during construction stay silent; cleared at
        // the end.
        _initialize = true;
        this.TabStop = false;
        _fBar = fBar;
        _isDateFilter = datefilter;
        Size = new Size(20, 25);

        _textBox = new TextBox();
        _textBox.BorderStyle = BorderStyle.None;
        _textBox.TextChanged += new System.EventHandler(TextBox_TextChanged);
        Controls.Add(_textBox);

        Assembly asm = typeof(SearchFilterBox).Assembly;
        // The manager exists before UpdateImageList reads from it; the fixed order of the images
        // added next is what _image relies on.
        _multiScalingImageListResColl = new MultiScalingImageListResourcesManager(new Size(14, 18), ColorDepth.Depth32Bit, false);
        UpdateImageList(FormDpiScale);
        _multiScalingImageListResColl.AddImage(asm, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearch.png");
        _multiScalingImageListResColl.AddImage(asm, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearchClearNormal.png");
        _multiScalingImageListResColl.AddImage(asm, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearchClearHot.png");
        _multiScalingImageListResColl.AddImage(asm, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearchClearPress.png");

        if (datefilter)
        {
            _filterSearchMenu = new ToolStripDropDown();
            ListBox myListBox = new ListBox();

            myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.All"));       // All			0
            myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.Year"));      // Year			1
            myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.Month"));     // Month		2
            myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.Date"));      // Day			3
            if (withTime)
            {
                myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.Hour"));  // Hour			4
                myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.Minute"));// Minute		5
                myListBox.Items.Add(ResourceStrings3.GetString("ContextMenuTree.Second"));// Second		6
            }

            myListBox.MouseMove += new MouseEventHandler(myListBox_MouseMove);
            myListBox.MouseUp += new MouseEventHandler(myListBox_MouseUp);
            myListBox.KeyDown += new KeyEventHandler(myListBox_KeyDown);

            // List width starts at the 45 px minimum and grows to the widest item text plus 4 px:
            // an item measuring 61.6 px gives 62 + 4 = 66.
            int maxw = _dropDownButtonWidth;
            using (Graphics g = myListBox.CreateGraphics())
            {
                foreach (string s in myListBox.Items)
                {
                    maxw = Math.Max(maxw, (int)Math.Round(g.MeasureString(s, myListBox.Font).Width) + 4);
                }
            }
            myListBox.Size = new Size(maxw, myListBox.PreferredHeight);
            // No margins, padding or auto-size, so the pop-up is exactly the list box's size.
            ToolStripControlHost tsch = new ToolStripControlHost(myListBox);
            tsch.Margin = Padding.Empty;
            tsch.Padding = Padding.Empty;
            tsch.AutoSize = false;
            _filterSearchMenu.Padding = Padding.Empty;
            _filterSearchMenu.Margin = Padding.Empty;
            _filterSearchMenu.Items.Add(tsch);
            _filterSearchMenu.Opening += new System.ComponentModel.CancelEventHandler(filterSearchMenu_Opening);
            _filterSearchMenu.Closing += new ToolStripDropDownClosingEventHandler(filterSearchMenu_Closing);

            // Goes through the setter to set the mode's cue banner; no event fires because
            // _initialize is true.
            SearchMode = SearchMode2.All;
        }
        else
        {
            // Non-date boxes bypass the setter and get the generic search cue banner.
            _searchOption = SearchMode2.All;
            SendMessage(_textBox.Handle, CueBannerMessage, 0, ResourceStrings3.GetString("ContextMenuTree.Search"));
        }

        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        _initialize = false;
    }
    /// <summary>
    /// Disposing SearchFilterBox
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // Managed cleanup disposes the image manager and unhooks each handler attached in the
        // constructor.
        if (disposing)
        {
            if (_multiScalingImageListResColl != null)
            {
                _multiScalingImageListResColl.Dispose();
                _multiScalingImageListResColl = null;
            }

            _textBox.TextChanged -= TextBox_TextChanged;
            if (null != _filterSearchMenu)
            {
                // The list box is reached through the first menu item, the host the constructor
                // added.
                ToolStripControlHost item = _filterSearchMenu.Items[0] as ToolStripControlHost;
                ListBox listBox = item.Control as ListBox;
                listBox.MouseMove -= myListBox_MouseMove;
                listBox.MouseUp -= myListBox_MouseUp;
                listBox.KeyDown -= myListBox_KeyDown;
                _filterSearchMenu.Opening -= filterSearchMenu_Opening;
                _filterSearchMenu.Closing -= filterSearchMenu_Closing;
            }
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Event processing

    /// <summary>
    /// Fires whenever the option has been changed 
    /// </summary>
    public event SearchModeChangedHandler SearchModeChanged
    {
        add
        {
            // Lock-free subscribe: combine with the current list and swap it in with
            // CompareExchange, retrying when another thread changed the field meanwhile; remove
            // uses the same loop.
            SearchModeChangedHandler handler = this._optionChanged;
            SearchModeChangedHandler handler3;
            do
            {
                handler = this._optionChanged;
                handler3 = (SearchModeChangedHandler)Delegate.Combine(handler, value);
            }
            while (System.Threading.Interlocked.CompareExchange<SearchModeChangedHandler>(ref this._optionChanged, handler3, handler) != handler);
        }

        remove
        {
            SearchModeChangedHandler handler = this._optionChanged;
            SearchModeChangedHandler handler3;
            do
            {
                handler = this._optionChanged;
                handler3 = (SearchModeChangedHandler)Delegate.Remove(handler, value);
            }
            while (System.Threading.Interlocked.CompareExchange<SearchModeChangedHandler>(ref this._optionChanged, handler3, handler) != handler);
        }
    }

    void OptionChanged()
    {
        // Raised for both mode changes and text changes, never during construction.
        if (!_initialize && _optionChanged != null)
        {
            _optionChanged(this, EventArgs.Empty);
        }
    }

    void filterSearchMenu_Opening(object sender, CancelEventArgs e)
    {
        (((sender as ToolStripDropDown).Items[0] as ToolStripControlHost).Control as ListBox).SelectedIndex = (int)SearchMode;
        // Opening also preselects the current mode in the list; this flag makes OnMouseMove show
        // Pressed and blocks reopening.
        _isFilterSearchMenuOpend = true;
    }

    void filterSearchMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        _isFilterSearchMenuOpend = false;
        Point p = new Point(0, 0);
        // The origin point with no button resets hover visuals: the button returns to Normal now
        // that the menu is marked closed.
        OnMouseMove(p, 0, -1);
    }

    void myListBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Enter commits the highlighted item as the mode; the cast relies on list positions
            // matching the enum values.
            SearchMode = (SearchMode2)(sender as ListBox).SelectedIndex;
            _filterSearchMenu.Close();
        }
    }

    void myListBox_MouseUp(object sender, MouseEventArgs e)
    {
        ListBox listBox = (ListBox)sender;
        // Releasing outside the list leaves the mode unchanged.
        if (listBox.ClientRectangle.Contains(e.Location))
        {
            SearchMode = (SearchMode2)(sender as ListBox).SelectedIndex;
            _filterSearchMenu.Close();
        }
    }

    void myListBox_MouseMove(object sender, MouseEventArgs e)
    {
        ListBox listBox = (ListBox)sender;
        // The highlight follows the pointer; IndexFromPoint returns -1 over empty space, which
        // clears the selection.
        listBox.SelectedIndex = listBox.IndexFromPoint(e.Location);
    }

    void TextBox_TextChanged(object sender, EventArgs e)
    {
        // Updates the icon first (search icon when empty, clear button when not), then mirrors the
        // text and raises the event.
        OnMouseMove(new Point(0, 0), 0, -1);
        Text = _textBox.Text;
        OptionChanged();
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Only the width factor is tracked; the assignment inside the call stores it before images
        // and metrics are rebuilt.
        if (FormDpiScale != factor.Width)
        {
            UpdateImageList(FormDpiScale = factor.Width);
        }
    }

    void UpdateImageList(float factor)
    {
        _imageList = _multiScalingImageListResColl.GetImageList(factor);

        // Casting truncates: at factor 1.5, width 3 becomes 4, edgeMargin 1 stays 1 and imageSize
        // becomes 24.
        width = (int)(3 * factor);
        edgeMargin = (int)(1 * factor);
        imageSize = (int)(16 * factor);

        // The pop-up list is scaled too and its host resized to match, since the host has AutoSize
        // off.
        if (null != _filterSearchMenu)
        {
            ToolStripControlHost item = _filterSearchMenu.Items[0] as ToolStripControlHost;
            ListBox listBox = item.Control as ListBox;
            listBox.Scale(factor);
            item.Width = listBox.Width;
            item.Height = listBox.Height;
        }
    }

    #endregion

    #region GUI Processing

    protected override void OnSizeChanged(EventArgs e)
    {
        if (_textBox != null)
        {

            // Button and icon share the size imageSize by (Height - width - 2 * edgeMargin); at
            // unit scale a 200 by 25 date box gives both 16 by 20, the button at (183,1), the icon
            // at (168,1) and a 164 px text box at x 3, then deflation yields (184,2,14,18) and
            // (169,2,14,18).
            Size sz = new Size(imageSize, Height - width - edgeMargin * 2);
            _textBox.Location = new Point(width, (Height - width - _textBox.Height) / 2);
            if (_isDateFilter)
            {
                _dropDownButtonRect = new Rectangle(new Point(Width - imageSize - edgeMargin, edgeMargin), sz);
                // The icon sits just left of the button, overlapping it by edgeMargin before
                // deflation.
                _imageRect = new Rectangle(new Point(_dropDownButtonRect.X - imageSize + edgeMargin, edgeMargin), sz);
            }
            else
            {
                _imageRect = new Rectangle(new Point(Width - imageSize - edgeMargin, edgeMargin), sz);
            }
            _textBox.Size = new Size(this._imageRect.X - _textBox.Location.X - edgeMargin, _textBox.Height);
            _dropDownButtonRect.Inflate(-edgeMargin, -edgeMargin);
            _imageRect.Inflate(-edgeMargin, -edgeMargin);
        }
        base.OnSizeChanged(e);
        Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Rectangle rect = e.ClipRectangle;
        // The bottom width pixels stay unpainted; the rest is filled with the frame colour, then
        // inset by edgeMargin and filled with BackColor, leaving an edgeMargin-wide frame.
        rect.Height -= width;
        Brush br = new SolidBrush(BackgroundColor);
        e.Graphics.FillRectangle(br, rect);
        br.Dispose();

        rect.Inflate(-edgeMargin, -edgeMargin);
        br = new SolidBrush(BackColor);
        e.Graphics.FillRectangle(br, rect);
        br.Dispose();


        // _image picks the search, clear, hot or pressed picture as set by OnMouseMove.
        e.Graphics.DrawImage(_imageList.Images[_image], this._imageRect);

        if (this._isDateFilter)
        {
            // draw ComboBox arrow image...like Excel
            if (ComboBoxRenderer.IsSupported)
                ComboBoxRenderer.DrawDropDownButton(e.Graphics, _dropDownButtonRect, _comoboBoxState);
            else
            {
                // Without visual styles the state maps to a classic button: Disabled draws
                // inactive, Hot and Pressed draw pushed, others normal.
                System.Windows.Forms.ButtonState bs = ButtonState.Normal;
                if (_comoboBoxState == ComboBoxState.Disabled)
                {
                    bs = ButtonState.Inactive;
                }
                else if (_comoboBoxState == ComboBoxState.Hot || _comoboBoxState == ComboBoxState.Pressed)
                {
                    bs = ButtonState.Pushed;
                }
                ControlPaint.DrawComboButton(e.Graphics, _dropDownButtonRect, bs);
            }
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        // The origin point stands for the pointer leaving and resets hover visuals.
        OnMouseMove(new Point(0, 0), 0, -1);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        OnMouseMove(e.Location, e.Button, -1);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        OnMouseMove(e.Location, e.Button, 0);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        OnMouseMove(e.Location, e.Button, 1);
    }

    /// <summary>
    /// Shared state machine for all pointer input, where clicked is -1 for a move, 0 for a press
    /// and 1 for a release; it invalidates once if the button state or icon changed.
    /// </summary>
    void OnMouseMove(Point loc, MouseButtons button, int clicked)
    {
        bool dirty = false;
        if (_dropDownButtonRect.Contains(loc))
        {
            // A left press on the button opens the menu below it unless it is already open;
            // Opening runs during Show, so the flag is already true for the state check below.
            if (button == MouseButtons.Left && clicked == 0 && !_isFilterSearchMenuOpend)
            {
                if (_comoboBoxState != ComboBoxState.Pressed)
                {
                    _filterSearchMenu.OwnerItem = _fBar.host;
                    _filterSearchMenu.Show(this.PointToScreen(new Point(_dropDownButtonRect.X, _dropDownButtonRect.Y + _dropDownButtonRect.Height)));
                    Focus();
                }
            }
            // Hover shows Hot while the menu is closed and Pressed while it is open.
            if (_comoboBoxState != ComboBoxState.Hot && !_isFilterSearchMenuOpend)
            {
                _comoboBoxState = ComboBoxState.Hot;
                dirty = true;
            }
            else if (_comoboBoxState != ComboBoxState.Pressed && _isFilterSearchMenuOpend)
            {
                _comoboBoxState = ComboBoxState.Pressed;
                dirty = true;
            }

        }
        else
        {
            // Off the button, it returns to Normal unless the menu is still open.
            if (_comoboBoxState != ComboBoxState.Normal && !_isFilterSearchMenuOpend)
            {
                _comoboBoxState = ComboBoxState.Normal;
                dirty = true;
            }

            // Over the icon only the clear button reacts; elsewhere the icon resets to search for
            // empty text or clear otherwise.
            if (_imageRect.Contains(loc))
            {
                if (_image != 0)
                {
                    if (button == MouseButtons.Left)
                    {

                        // A press sets the pressed image; the release arrives with the left button
                        // and _image already 3, so it clears the text, and the resulting
                        // TextChanged normally resets the icon to 0.
                        if (_image != 3)
                        {
                            _image = 3;
                            dirty = true;
                        }
                        else
                        {
                            if (clicked == 1)
                            {
                                _textBox.Text = string.Empty;
                                Focus();
                            }
                        }

                    }
                    else if (_image != 2)
                    {
                        _image = 2;
                        dirty = true;
                    }
                }
            }
            else
            {
                // Reset State...
                if (_textBox.TextLength == 0)
                {
                    if (_image != 0)
                    {
                        _image = 0;
                        dirty = true;
                    }
                }
                else
                {
                    if (_image != 1)
                    {
                        _image = 1;
                        dirty = true;
                    }
                }
            }
        }
        if (dirty)
        {
            Invalidate();
        }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape clears the text, raising TextChanged and SearchModeChanged when text was present,
        // and returns true so the key goes no further.
        if (keyData == Keys.Escape)
        {
            _textBox.ResetText();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion

    #region Focus Processing

    /// <summary>
    /// Focus is reported from the inner text box, which takes the keyboard input.
    /// </summary>
    public override bool Focused { get { return _textBox.Focused; } }

    #endregion


}
