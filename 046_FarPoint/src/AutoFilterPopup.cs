/*
 * Shows a borderless, topmost pop-up form holding one column's filter values below a point of the
 * spread control, and applies the picked value as that column's filter. ShowFilterList both opens
 * the list (popup true) and closes it (popup false). Opening scales the font, sizes the list to
 * its items, picks the screen with the most overlap, and wires list, parent-form, edit-mode and
 * pop-up-helper events plus a key message filter. Closing removes those hooks, so the list should
 * be filled through FilterItems before it is opened. AutoFilterValues and its nested types hold
 * filter values and the rules for comparing and finding them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;

internal class AutoFilterPopup : IDisposable
{
    #region -- < InnerClassForListat > --
    private class FilterListBox : ListBox
    {
        public FilterListBox()
        {
            base.SetStyle(ControlStyles.Selectable, false);
        }
    }
    #endregion

    #region -- < Field > --
    Form _form_FilterListBox = null;
    FilterListBox _listBox_FilterList = null;
    SpreadView _spreadView = null;
    /// <summary>
    /// True from the start of an open until the list is closed; ShowFilterList uses it to ignore a
    /// repeated open or a repeated close.
    /// </summary>
    bool _isListBoxAvailable = false;
    /// <summary>
    /// Column whose values are listed; it becomes -1 on every close, because each closing call
    /// passes -1.
    /// </summary>
    int _column = -1;
    /// <summary>
    /// True when the list box's current font was created here for zoom or touch scaling and must be
    /// disposed before it is replaced. False means the list box holds the owner's font, which this
    /// class leaves undisposed.
    /// </summary>
    bool _isListBoxFontCreated = false;

    /// <summary>
    /// Created on each open and removed again on close.
    /// </summary>
    internal SysKeyMessageFilter messageFilter = null;
    Point _sourcePoint = Point.Empty;

    private FarPoint.Win.PopupWindowHelper _popUpWindowHelper;
    private bool _listVisible = true; // supports hiding the list box or preventing the list box from appearing
    #endregion

    #region -- < Constructor > --
    public AutoFilterPopup(SpreadView spreadView)
    {
        this._spreadView = spreadView;
        this._initializeComponent(spreadView);
    }
    #endregion

    #region -- < This Module > --
    /// <summary>
    /// Builds a form with no border or control box that stays off the taskbar, is topmost and is
    /// parked off-screen, with the list box as its only child. ShowFilterList calls it again to
    /// rebuild the pair when the list box has been disposed.
    /// </summary>
    private void _initializeComponent(SpreadView spreadView)
    {
        this._listBox_FilterList = new FilterListBox();
        this._form_FilterListBox = new Form();
        this._form_FilterListBox.ControlBox = false;
        this._form_FilterListBox.FormBorderStyle = FormBorderStyle.None;
        this._form_FilterListBox.MaximizeBox = false;
        this._form_FilterListBox.MinimizeBox = false;
        this._form_FilterListBox.ShowInTaskbar = false;
        this._form_FilterListBox.StartPosition = FormStartPosition.Manual;
        this._form_FilterListBox.TopMost = true;
        this._form_FilterListBox.SetBounds(-1000, 0, 100, 100);
        if (spreadView.Owner != null)
            this._form_FilterListBox.Owner = spreadView.Owner.FindForm();

        this._listBox_FilterList.Visible = true;
        this._listBox_FilterList.TabStop = false;
        this._listBox_FilterList.ScrollAlwaysVisible = true;

        this._form_FilterListBox.Controls.Add(this._listBox_FilterList);

        this._listBox_FilterList.ScrollAlwaysVisible = true;
    }
    #endregion

    #region -- < This Module - Properties > --
    public static int ScrollBarWidth
    {
        get
        {
            return SystemInformation.VerticalScrollBarWidth;
        }
    }
    /// <summary>
    /// True between opening and closing the list; IsVisible reads the form's visibility instead.
    /// </summary>
    internal bool IsFiltering
    {
        get
        {
            return this._isListBoxAvailable;
        }
    }

    public bool IsVisible
    {
        get { return this._form_FilterListBox.Visible; }
    }
    /// <summary>
    /// Replaces the listed values, and null leaves the list empty. The selection handler casts
    /// items back to string, so only strings belong here.
    /// </summary>
    public string[] FilterItems
    {
        set
        {
            this._listBox_FilterList.Items.Clear();
            if (value != null)
            {
                var items = this._listBox_FilterList.Items;
                items.AddRange(value);
            }
        }
    }

    public int FilterColumnIndex
    {
        get
        {
            return this._column;
        }
    }

    /// <summary>
    /// Reads false whenever the view reports a modeless form showing, whatever value was stored;
    /// otherwise it returns the stored flag.
    /// </summary>
    public bool AllowFilter
    {
        get
        {
            if (this._spreadView != null && this._spreadView.IsModelessFormShowing)
                return false;
            return this._listVisible;
        }
        set
        {
            this._listVisible = value;
        }
    }
    #endregion

    #region -- < This Module - Public Methods > --
    /// <summary>
    /// Closes through ShowFilterList with popup false, and does nothing while the form is hidden.
    /// </summary>
    public void HideFilterList()
    {
        if (IsVisible)
            ShowFilterList(-1, null, Point.Empty, -1, false, FarPoint.Win.Spread.FilterListBehavior.Default);
    }
    /// <summary>
    /// sourcePoint is in the control's client coordinates, and Point.Empty keeps the form's current
    /// location. width is the width of the source area, and the list's right edge is lined up with
    /// sourcePoint.X + width. behavior selects owner drawing on open; on close it decides whether
    /// DrawItem is unhooked.
    /// </summary>
    public void ShowFilterList(int column, string currentFilterString, Point sourcePoint, int width, bool popup, FarPoint.Win.Spread.FilterListBehavior behavior)
    {
        // Example: a request to open while already open, or to close while already closed, returns
        // at once.
        if (popup && this._isListBoxAvailable || !popup && !this._isListBoxAvailable)
            return;


        if (this._listBox_FilterList != null && this._listBox_FilterList.IsDisposed)
        {

            bool visible = _listBox_FilterList.Visible;

            var items = this._listBox_FilterList.Items;
            this._initializeComponent(this._spreadView);
            _listBox_FilterList.Visible = visible;
            this._listBox_FilterList.Items.AddRange(items);
        }
        // The border style comes from the active sheet's row filter, and only when a sheet is
        // active.
        if (_spreadView.ActiveSheetIndex != -1)
        {
            SheetView sv = _spreadView.Sheets[_spreadView.ActiveSheetIndex];
            this._listBox_FilterList.BorderStyle = sv.RowFilter.DropDownBorderStyle;
        }
        this._column = column;

        if (popup)
        {
            this._isListBoxAvailable = true;
            if (this._listBox_FilterList.Visible)
            {
                // refreshing
                ShowFilterList(-1, "", Point.Empty, 0, false, FarPoint.Win.Spread.FilterListBehavior.Default);
                // The closing call above set _column to -1, so the requested column is set again.
                this._column = column;
            }
            //set the font of filterList as per Owner's font
            if (this._isListBoxFontCreated)
            {
                // A font made for an earlier scaling is disposed before the owner's font is taken
                // again.
                if (this._listBox_FilterList.Font != null)
                {
                    this._listBox_FilterList.Font.Dispose();
                    this._listBox_FilterList.Font = null;
                }
                this._isListBoxFontCreated = false;
            }
            _listBox_FilterList.Font = this._spreadView.Owner.Font;

            // Outside touch mode only ZoomFactor scales the font. In touch mode a nonzero
            // TouchDropDownScale wins over ZoomFactor. Example: a 9 pt owner font at ZoomFactor
            // 1.5 becomes a new 13.5 pt font, and that font is flagged for disposal.
            if (!_spreadView.IsTouchStatus)
            {
                if (_spreadView.ZoomFactor != 1)
                {
                    _listBox_FilterList.Font = new Font(_listBox_FilterList.Font.FontFamily, _spreadView.ZoomFactor * _listBox_FilterList.Font.Size, _listBox_FilterList.Font.Style);
                    this._isListBoxFontCreated = true;
                }
            }
            else
            {
                //Apply TouchDropdownScale for the FilterListBox's font.
                if (_spreadView.TouchDropDownScale != 0f)
                {
                    _listBox_FilterList.Font = new Font(_listBox_FilterList.Font.FontFamily, _spreadView.TouchDropDownScale * _listBox_FilterList.Font.Size, _listBox_FilterList.Font.Style);
                    this._isListBoxFontCreated = true;
                }
                else if (_spreadView.ZoomFactor != 1)
                {
                    _listBox_FilterList.Font = new Font(_listBox_FilterList.Font.FontFamily, _spreadView.ZoomFactor * _listBox_FilterList.Font.Size, _listBox_FilterList.Font.Style);
                    this._isListBoxFontCreated = true;
                }
            }

            // Client point to screen coordinates, since the form is placed in screen space.
            if (sourcePoint != Point.Empty)
            {
                sourcePoint = this._spreadView.Owner.PointToScreen(sourcePoint);
            }
            else
            {
                sourcePoint = _form_FilterListBox.Location;
            }

            // figure out the height of the list box
            int count = Screen.AllScreens.Length;
            int minHeight = 30;

            // Screen 0 is the starting point both for the first height cap and for the
            // best-overlap search below.
            Screen scr = Screen.AllScreens[0];

            // Find work area that best represents this rectangle.
            Rectangle details, workArea = scr.WorkingArea, defaultWorkArea = scr.WorkingArea;

            IntPtr hWnd = _listBox_FilterList.Handle;


            // The first height is item height times item count, capped at screen 0's working-area
            // height; example: 20 items of 15 px give 300. Reading Height back takes whatever
            // height the list box actually accepted.
            int height = _listBox_FilterList.ItemHeight * _listBox_FilterList.Items.Count;
            if (height > defaultWorkArea.Height)
            {
                height = defaultWorkArea.Height;
            }
            int val = height;
            _listBox_FilterList.Height = height;
            height = _listBox_FilterList.Height;

            // The list width starts at a 100 px minimum.
            int newWidth = 100;

            using (Bitmap bitmap = new Bitmap(1000, 1000))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // All items are measured as one multiline string in a box 1000 px wide, so the
                // widest line sets the width.
                Rectangle rectangle = new Rectangle(new Point(0, 0), new Size(1000, this._listBox_FilterList.Font.Height));
                StringBuilder builder = new StringBuilder();
                for (int i = 0, count2 = this._listBox_FilterList.Items.Count; i < count2; i++)
                {
                    builder.AppendLine(this._listBox_FilterList.Items[i].ToString());
                }

                var drawTextArgs = new FarPoint.Win.Text.DrawTextArgs(g, builder.ToString(), this._listBox_FilterList.Font, Color.Empty, rectangle)
                { Multiline = true };
                SizeF textSize = FarPoint.Win.Text.TextHelper.Measure(drawTextArgs);

                // calculation of ScrollBar width & visibility within the LstFilter.
                if (textSize.Width > newWidth)
                {
                    newWidth = (int)Math.Ceiling(textSize.Width);
                }

                // Example: a measured width of 140.2 gives 141, plus a 17 px scroll bar and 7 px
                // of padding, giving 165. A width above the working-area width is cut down to it.
                newWidth += SystemInformation.VerticalScrollBarWidth + 7;

                if (newWidth > defaultWorkArea.Width) newWidth = defaultWorkArea.Width;
            }

            // Moves the list up so its bottom stays inside screen 0's working area before a screen
            // is chosen.
            if (sourcePoint.Y + height > defaultWorkArea.Height)
            {
                sourcePoint.Y = defaultWorkArea.Height - height + defaultWorkArea.Top;
            }
            // The rectangle used to choose a screen takes the caller's width, not newWidth.
            details = new Rectangle(sourcePoint, new Size(width, height));

            workArea = details;
            workArea.Intersect(scr.WorkingArea);

            // The screen whose working area overlaps that rectangle most becomes defaultWorkArea.
            // Only a strictly larger overlap replaces it, so on a tie the earlier screen stays.
            // Intersect yields an empty rectangle of area 0 when there is no overlap.
            int best = workArea.Width * workArea.Height;
            int bestArea = best;
            for (int i = 1; i < count; i++)
            {
                scr = Screen.AllScreens[i];
                workArea = details;
                Rectangle screenArea = Screen.AllScreens[i].WorkingArea;
                workArea.Intersect(screenArea);
                best = workArea.Width * workArea.Height;
                if (bestArea < best)
                {
                    defaultWorkArea = screenArea;
                    bestArea = best;
                }
            }

            // if height exceeds work area height use working area
            if (height > defaultWorkArea.Height)
            {
                // Caps the height again against the chosen screen, which can be shorter than
                // screen 0.
                _listBox_FilterList.Height = defaultWorkArea.Height;
                height = _listBox_FilterList.Height;
            }



            // figure out the width
            sourcePoint.X = Math.Max(defaultWorkArea.Left, sourcePoint.X + width - newWidth);

            // fit it in the working area
            details = new Rectangle(sourcePoint, new Size(newWidth, height));

            // Just before this, X was moved so the list's right edge meets the source's right
            // edge, X + width - newWidth, but not left of the working area; example: X 500, width
            // 80 and newWidth 165 give 415. X and Y are then clamped so the whole list lies inside
            // the working area.
            if (sourcePoint.X < defaultWorkArea.Left)
            {
                sourcePoint.X = defaultWorkArea.Left;
            }
            else if (sourcePoint.X + newWidth > defaultWorkArea.Left + defaultWorkArea.Width)
            {
                sourcePoint.X = defaultWorkArea.Width - newWidth + defaultWorkArea.Left;
            }

            if (sourcePoint.Y < defaultWorkArea.Top)
            {
                sourcePoint.Y = defaultWorkArea.Top;
            }
            else if (sourcePoint.Y + height > defaultWorkArea.Top + defaultWorkArea.Height)
            {
                sourcePoint.Y = defaultWorkArea.Height - height + defaultWorkArea.Top;
            }

            // IndexOf gives -1 for a string not in the list, which leaves nothing selected, the
            // same result as a null or empty string.
            if (currentFilterString != null && currentFilterString.Length != 0)
            {
                this._listBox_FilterList.SelectedIndex = this._listBox_FilterList.Items.IndexOf(currentFilterString);
            }
            else
            {
                this._listBox_FilterList.SelectedIndex = -1;
            }

            this._listBox_FilterList.Visible = true;
            // Click and KeyDown both lead to the selection handler. The closing branch removes
            // Click, KeyDown and LostFocus.
            this._listBox_FilterList.Click += new EventHandler(this._listBox_FilterList_Click);
            this._listBox_FilterList.KeyDown += new KeyEventHandler(this._listBox_FilterList_KeyDown);
            this._listBox_FilterList.GotFocus += new EventHandler(_listBox_FilterList_GotFocus);

            // owner drawing of the items when sorting numerically
            if ((behavior & FilterListBehavior.SortNumerically) == FilterListBehavior.SortNumerically)
            {
                // A numeric sort switches to owner drawing, so _listBox_FilterList_DrawItem draws
                // the items right-aligned.
                this._listBox_FilterList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this._listBox_FilterList_DrawItem);
                this._listBox_FilterList.DrawMode = DrawMode.OwnerDrawFixed;
            }
            else
            {
                this._listBox_FilterList.DrawMode = DrawMode.Normal;
            }

            // The final client height shows every item but is cut so the bottom stays in the
            // working area. Example: Y 700 with area top 0 and height 900; 20 items of 15 px (300)
            // fit, while 40 items (600) are cut to 200.
            minHeight = this._listBox_FilterList.Items.Count * this._listBox_FilterList.ItemHeight;
            if ((minHeight + sourcePoint.Y) > (defaultWorkArea.Height + defaultWorkArea.Top))
            {
                minHeight = defaultWorkArea.Height - sourcePoint.Y + defaultWorkArea.Top;
            }
            _listBox_FilterList.ClientSize = new Size(_listBox_FilterList.ClientSize.Width, minHeight);
            _listBox_FilterList.Width = newWidth;
            height = this._listBox_FilterList.Height;

            // Starting cell editing closes the list; the closing branch unhooks this handler.
            this._spreadView.Owner.EditModeStarting += new EditModeStartingEventHandler(this._spreadView_EditModeStarting);



            // The handle is created and the form parked far off-screen at its final size before
            // ShowPopup. popupShown records whether a handle exists after CreateControl; when it
            // does not, the final bounds are set a second time after showing.
            if (!this._form_FilterListBox.IsHandleCreated)
            {
                this._form_FilterListBox.CreateControl();
            }
            bool popupShown = this._form_FilterListBox.IsHandleCreated;

            this._form_FilterListBox.SetBounds(-30000, -30000, newWidth, height);


            // get the window
            Control parentForm = this._spreadView.Owner.FindForm();


            // With no containing form, the topmost ancestor of the control's parent is used. It
            // stays null when the control has no parent.
            if (parentForm == null)
            {
                Control con = this._spreadView.Owner.Parent;
                for (; con != null; con = con.Parent)
                    if (con.Parent == null)
                        break;
                parentForm = con;
            }

            if (parentForm != null)
            {
                // Moving the parent, or the MDI parent of a parent that is exactly a Form and an
                // MDI child, hides the list. The exact-type check leaves subclasses of Form
                // without the MDI hook.
                parentForm.Move += new EventHandler(this._parentForm_Move);

                Type type = parentForm.GetType();
                if (type == typeof(System.Windows.Forms.Form))
                {
                    Form form = (Form)parentForm;
                    if (form.IsMdiChild && form.MdiParent != null)
                    {
                        form.MdiParent.Move += new EventHandler(this._parentForm_Move);
                    }
                }
            }
            this._form_FilterListBox.TopMost = true;

            // A new helper is made on each open. It takes the parent window's handle when there is
            // one and reports cancel and close, and both lead to closing the list.
            this._popUpWindowHelper = new FarPoint.Win.PopupWindowHelper(this._form_FilterListBox);

            if (parentForm != null)
            {
                this._popUpWindowHelper.AssignHandle(parentForm.Handle);
            }
            this._popUpWindowHelper.PopupCancel += new FarPoint.Win.PopupCancelEventHandler(this._popUpWindowHelper_PopupCancel);
            this._popUpWindowHelper.PopupClosed += new FarPoint.Win.PopupClosedEventHandler(this._popUpWindowHelper_PopupClosed);

            this._form_FilterListBox.Tag = true;
            // Shown at -32000 first, then moved to sourcePoint with its computed size.
            this._popUpWindowHelper.ShowPopup(parentForm, this._form_FilterListBox, new Point(-32000, -32000));



            this._form_FilterListBox.SetBounds(sourcePoint.X, sourcePoint.Y, newWidth, height);
            if (!popupShown)
                this._form_FilterListBox.SetBounds(sourcePoint.X, sourcePoint.Y, newWidth, height);


            // Alt+Tab is watched only while the list is open; the closing branch removes this
            // filter.
            this.messageFilter = new SysKeyMessageFilter(this);
            Application.AddMessageFilter(this.messageFilter);

            // Hooked before the list takes focus. Later, losing focus to anything other than the
            // spread control closes the list.
            this._listBox_FilterList.LostFocus += new EventHandler(this._listBox_FilterList_LostFocus);
            this._listBox_FilterList.Focus();
        }
        else
        {
            // dropping list
            Form parentForm = this._spreadView.Owner.FindForm();
            // Undoes the hooks made on open, looking the form up again with FindForm.
            if (parentForm != null)
            {
                parentForm.Move -= new EventHandler(this._parentForm_Move);
                if (parentForm.IsMdiChild && parentForm.MdiParent != null)
                {
                    parentForm.MdiParent.Move -= new EventHandler(this._parentForm_Move);
                }
            }
            this._listBox_FilterList.Click -= new EventHandler(this._listBox_FilterList_Click);
            this._listBox_FilterList.KeyDown -= new KeyEventHandler(this._listBox_FilterList_KeyDown);
            this._listBox_FilterList.LostFocus -= new EventHandler(this._listBox_FilterList_LostFocus);

            // DrawItem is unhooked only when the passed behavior includes SortNumerically.
            if ((behavior & FilterListBehavior.SortNumerically) == FilterListBehavior.SortNumerically)
            {
                this._listBox_FilterList.DrawItem -= new System.Windows.Forms.DrawItemEventHandler(this._listBox_FilterList_DrawItem);
            }

            this._spreadView.Owner.EditModeStarting -= new EditModeStartingEventHandler(this._spreadView_EditModeStarting);

            Application.RemoveMessageFilter(this.messageFilter);
            this.messageFilter = null;

            this._isListBoxAvailable = false;
            if (this._popUpWindowHelper != null)
            {
                this._popUpWindowHelper.PopupClosed -= new FarPoint.Win.PopupClosedEventHandler(this._popUpWindowHelper_PopupClosed);
                this._popUpWindowHelper.PopupCancel -= new FarPoint.Win.PopupCancelEventHandler(this._popUpWindowHelper_PopupCancel);
                this._popUpWindowHelper.ClosePopup();
                this._popUpWindowHelper = null;
            }
        }
        // Form visibility follows popup in both branches.
        this._form_FilterListBox.Visible = popup;

        // On close, a scaled font is disposed and the view's layout is reset.
        if (!popup)
        {
            //set the font of filterList to null
            if (this._isListBoxFontCreated)
            {
                if (this._listBox_FilterList.Font != null)
                {
                    this._listBox_FilterList.Font.Dispose();
                    this._listBox_FilterList.Font = null;
                }
                this._isListBoxFontCreated = false;
            }
            this._spreadView.ResetLayout();
        }
    }

    /// <summary>
    /// Draws unwrapped text aligned to the far edge. Selected items use the system highlight
    /// colours. Every other item reaches the second branch and is drawn on the window colour in its
    /// own fore colour, plus a dotted frame when it has focus. Brushes and pen are disposed at the
    /// end.
    /// </summary>
    private void _listBox_FilterList_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
    {
        System.Drawing.SolidBrush myBrush = null;
        System.Drawing.SolidBrush myTextBrush = null;
        System.Drawing.Pen pen = null;
        StringFormat flags = new StringFormat(StringFormatFlags.NoWrap);
        flags.Alignment = StringAlignment.Far;

        // Determine the color that the brush will draw the string.
        if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected)
        {
            myBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Highlight);
            myTextBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.HighlightText);
            e.Graphics.FillRectangle(myBrush, e.Bounds);
            e.Graphics.DrawString(this._listBox_FilterList.Items[e.Index].ToString(), e.Font, myTextBrush, new RectangleF(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height), flags);

        }
        else if ((e.State & System.Windows.Forms.DrawItemState.Selected) == 0 || (e.State & System.Windows.Forms.DrawItemState.Focus) == System.Windows.Forms.DrawItemState.Focus)
        {
            myBrush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Window);
            myTextBrush = new System.Drawing.SolidBrush(e.ForeColor);
            e.Graphics.FillRectangle(myBrush, e.Bounds);
            e.Graphics.DrawString(this._listBox_FilterList.Items[e.Index].ToString(), e.Font, myTextBrush, new RectangleF(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height), flags);

            if ((e.State & System.Windows.Forms.DrawItemState.Focus) == System.Windows.Forms.DrawItemState.Focus)
            {
                pen = new System.Drawing.Pen(System.Drawing.SystemColors.WindowFrame);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                e.Graphics.DrawRectangle(pen, e.Bounds);
            }
        }

        if (myBrush != null) myBrush.Dispose();
        if (myTextBrush != null) myTextBrush.Dispose();
        if (pen != null) pen.Dispose();
    }
    #endregion

    #region -- < This Module - Events > --
    /// <summary>
    /// Closes only while the list is still marked open.
    /// </summary>
    private void _popUpWindowHelper_PopupClosed(object sender, FarPoint.Win.PopupClosedEventArgs e)
    {
        if (this._isListBoxAvailable)
            ShowFilterList(-1, "", Point.Empty, 0, false, FarPoint.Win.Spread.FilterListBehavior.Default);
    }
    /// <summary>
    /// When the list is already closed, the cancel is refused by setting e.Cancel.
    /// </summary>
    private void _popUpWindowHelper_PopupCancel(object sender, FarPoint.Win.PopupCancelEventArgs e)
    {
        if (this._isListBoxAvailable)
        {
            // make sure we cancel
            this.ShowFilterList(-1, "", Point.Empty, 0, false, FarPoint.Win.Spread.FilterListBehavior.Default);
        }
        else
        {
            e.Cancel = true;
        }
    }

    private void _parentForm_Move(object sender, EventArgs e)
    {
        HideFilterList();
    }
    private void _listBox_FilterList_Click(object sender, EventArgs e)
    {
        this._listBox_FilterList_Selected(sender, e);
    }

    /// <summary>
    /// Enter applies the selected item, and Escape closes the list without filtering. Other keys
    /// are not marked handled, so the list box still processes them.
    /// </summary>
    private void _listBox_FilterList_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            this._listBox_FilterList_Selected(sender, e);
        }
        else if (e.KeyCode == Keys.Escape)
        {
            // cancel
            HideFilterList();
        }
    }

    private void _spreadView_EditModeStarting(object sender, EditModeStartingEventArgs e)
    {
        this.HideFilterList();
    }
    private void _spreadView_Leave(object sender, EventArgs e)
    {
        HideFilterList();
    }
    private void _listBox_FilterList_GotFocus(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Closes only when the form is visible and focus did not move to the spread control itself.
    /// </summary>
    private void _listBox_FilterList_LostFocus(object sender, EventArgs e)
    {
        if (this._form_FilterListBox.Visible && !this._spreadView.Owner.Focused)
        {
            _spreadView_Leave(sender, e);
        }
    }
    // applies the picked item as the filter of the column.
    private void _listBox_FilterList_Selected(object sender, EventArgs e)
    {
        // With nothing selected there is nothing to apply, so the list stays open.
        if (this._listBox_FilterList.SelectedIndex == -1)
            return;

        SheetView sheet = this._spreadView.Sheets[this._spreadView.ActiveSheetIndex];
        Cursor cur = Cursor.Current;
        try
        {
            Cursor.Current = Cursors.WaitCursor;
            // Column, text and index are read before hiding, because closing sets _column to -1.
            int col = this._column;
            string pick = (string)this._listBox_FilterList.Items[this._listBox_FilterList.SelectedIndex];
            int pickIndex = this._listBox_FilterList.SelectedIndex;
            bool focusLocked = this._spreadView.focusLocked;

            // focusLocked is held true while the list hides and is then restored to its earlier
            // value.
            this._spreadView.focusLocked = true;

            // hide the list
            this.HideFilterList();

            this._spreadView.focusLocked = focusLocked;

            // do the actual filter
            sheet.AutoFilterColumn(col, pick, pickIndex);

            // update sheet
            sheet.UpdateSpreadViews();
        }
        finally
        {
            Cursor.Current = cur;

            // make sure view has focus so if mouse has to move to complete 
            // sorting the active cell will not display immediately as mouse 
            // moves to top of list
            this._spreadView.Owner.Focus();
        }

        //make the row,which is active and match the filter,to be the current work line
        if (!sheet.GetRowVisible(sheet.ActiveRowIndex))
        {
            // If the filter hid the active row, the first visible row from the top becomes active
            // and the column is kept; example: rows 0 and 1 hidden and row 2 visible gives row 2.
            // The move happens only when RaiseLeaveCell returns false, and that call may change
            // rowIndex and colIndex through ref.
            int rowIndex = -1;
            for (int i = 0; i < sheet.RowCount; i++)
            {
                if (sheet.GetRowVisible(i))
                {
                    rowIndex = i;
                    break;
                }
            }

            if (rowIndex != -1)
            {
                int colIndex = sheet.ActiveColumnIndex;
                RalraNo spread = this._spreadView.Owner;

                if (!spread.RaiseLeaveCell(this._spreadView, sheet.ActiveRowIndex, sheet.ActiveColumnIndex, ref rowIndex, ref colIndex))
                {
                    sheet.ActiveRowIndex = rowIndex;
                    spread.RaiseEnterCell(this._spreadView, sheet.ActiveRowIndex, colIndex);
                }
            }
        }
        //if typing replace mode started, start cell editing 
        //for typing replace was originally designed restoring typed data
        if (this._spreadView.EditModePermanentInternal)
        {
            // Editing starts only when the control has focus and no editor is open yet.
            if (this._spreadView.Owner.Focused && !_spreadView.EditMode)
            {
                this._spreadView.StartCellEditing(null, _spreadView.CanEditFormulaAtActiveCell());
            }
        }
    }

    #endregion

    #region -- < This Module - Drawing Methods > --

    public void HandlePaint(Graphics g, int x, int y, int width, int height, float scaleFactor, bool isMouseDown, int borderThickness)
    {
    }
    #endregion

    #region -- < This Module - Supporting Methods > --
    /// <summary>
    /// Releases the zoomed font the list was given when it was last shown (the view's render
    /// cache is reset): the list takes the control's font again.
    /// </summary>
    internal void ResetFont()
    {
        // Only a font created here is disposed, never the owner's font.
        if (this._isListBoxFontCreated && this._listBox_FilterList != null)
        {
            if (this._listBox_FilterList.Font != null)
            {
                this._listBox_FilterList.Font.Dispose();
            }
            this._listBox_FilterList.Font = this._spreadView.Owner.Font;
            this._isListBoxFontCreated = false;
        }
    }

    /// <summary>
    /// Returns true when it consumed Escape and closed the list, and false for any other key.
    /// </summary>
    internal bool HandleEscapeKey(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Escape)
        {
            this.HideFilterList();
            return true;
        }
        return false;
    }
    #endregion

    #region -- < Finalizers > --
    public void Dispose()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Only the disposing path releases anything: a scaled font, the list box and the form. With
    /// disposing false nothing happens.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this._isListBoxFontCreated)
            {
                if (this._listBox_FilterList.Font != null)
                {
                    this._listBox_FilterList.Font.Dispose();
                    this._listBox_FilterList.Font = null;
                }
            }

            this._listBox_FilterList.Dispose();
            this._form_FilterListBox.Close();
            this._form_FilterListBox.Dispose();
            GC.SuppressFinalize(this);
        }
    }
    #endregion
    #region -- < Auxillary Class For Filter Selection Message > --
    /// <summary>
    /// WM_SYSKEYDOWN with virtual key Tab is Alt+Tab, and it closes the list. PreFilterMessage
    /// always returns false, so every message is still dispatched normally.
    /// </summary>
    internal class SysKeyMessageFilter : IMessageFilter
    {
        private const int WM_SYSKEYDOWN = 0x0105;

        public AutoFilterPopup owner;

        //*    Constructor
        public SysKeyMessageFilter(AutoFilterPopup f)
        {
            this.owner = f;
        }

        //*   Method 
        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_SYSKEYDOWN)
            {
                int virtkey = (int)m.WParam;
                if (virtkey == (int)Keys.Tab)
                {
                    owner.HideFilterList();
                }
            }

            return false;
        }
    }
    #endregion
}
#region -- < Support Class > --
/// <summary>
/// Holds one column's filter list data. Values is laid out in four runs: LeadingCount items, a
/// middle run, TrailingCount items, then ReservedCount items.
/// </summary>
internal class AutoFilterValues
{
    #region fields
    /// <summary>
    /// Both are static and shared by all instances. Matcher keeps the searched caption in its
    /// Caption field, so every search through it shares that state.
    /// </summary>
    public static ValueComparer DefaultComparer = new ValueComparer();
    public static ValueMatcher Matcher = new ValueMatcher();

    public FilterItem EmptyItem;
    public bool IsSelected;
    public Color[] ForeColors;
    public Color[] BackColors;
    public ConditionalFormattingIcon[] Icons;
    public System.Collections.Generic.List<FilterItem> Values;
    public int LeadingCount;
    public int TrailingCount;
    public int ReservedCount;
    public DateTime[] Dates;

    public bool ShowBlanks;
    public int GroupLevel;
    public int GroupIndex;
    public int GroupCount;
    public string Text;
    public int Order;

    public bool ShowEmpty;
    public bool ShowMatches;
    public bool SortByDate;
    public bool UseTime;
    public System.Globalization.DateTimeFormatInfo DateFormat;
    public string Format;

    internal bool IsCustom;
    public string Pattern;
    public bool IsNumeric;
    public FilterEntry[] Entries;
    #endregion

    public AutoFilterValues()
    {
        // The empty entry is a text item with a null label.
        this.EmptyItem = new FilterItem(null, 0d, FilterItem.KindText);
    }

    internal bool ContainsText(string text)
    {
        FilterItem item = new FilterItem(text, 0d, FilterItem.KindText);
        return this.ContainsItem(item);
    }

    /// <summary>
    /// Leading and trailing runs are scanned for a case-insensitive label match, while the middle
    /// and reserved runs are binary searched. Example: Count 10, Leading 2, Trailing 1, Reserved 2
    /// gives leading 0-1, middle 2-6, trailing 7 and reserved 8-9.
    /// </summary>
    internal bool ContainsItem(FilterItem item)
    {
        Matcher.Caption = item.Label;
        if (this.Values == null)
            return false;

        int count = this.Values.Count;
        if (this.LeadingCount > 0 && this.Values.FindIndex(0, this.LeadingCount, Matcher.Matches) >= 0)
            return true;
        if (this.TrailingCount > 0 && this.Values.FindIndex(count - this.TrailingCount - this.ReservedCount, this.TrailingCount, Matcher.Matches) >= 0)
            return true;
        // ValueComparer compares labels only, so the middle and reserved runs must be sorted in
        // that same case-insensitive label order for BinarySearch to find an item.
        if (this.Values.BinarySearch(this.LeadingCount, count - this.LeadingCount - this.TrailingCount - this.ReservedCount, item, DefaultComparer) >= 0)
            return true;
        return this.ReservedCount > 0 && this.Values.BinarySearch(count - this.ReservedCount, this.ReservedCount, item, DefaultComparer) >= 0;
    }

    /// <summary>
    /// A filter value with a label, a number and a kind; the kinds sort in the order number, text,
    /// logical, date.
    /// </summary>
    public class FilterItem : System.IComparable<FilterItem>, System.IEquatable<FilterItem>
    {
        public double Number;
        public string Label;
        public const int KindNumber = 0;
        public const int KindText = 1;
        public const int KindLogical = 2;
        public const int KindDate = 3;
        public int Kind;
        internal EnhancedFilterSortingMode SortMode;

        public FilterItem(string s, double d, int kind)
        {
            this.Label = s;
            this.Number = d;
            this.Kind = kind;
            // A logical item with no label gets FALSE for 0 and TRUE for any other number.
            if (s == null && kind == KindLogical)
            {
                this.Label = (d == 0) ? "FALSE" : "TRUE";
            }
        }
        int IComparable<FilterItem>.CompareTo(FilterItem other)
        {
            // Text sort mode on either side compares labels only.
            if (this.SortMode == EnhancedFilterSortingMode.Text || other.SortMode == EnhancedFilterSortingMode.Text)
            {
                return string.Compare(this.Label, other.Label, StringComparison.CurrentCultureIgnoreCase);
            }
            // Example: a number item (kind 0) against a text item (kind 1) returns -1, so numbers
            // come first.
            if (this.Kind != other.Kind)
                return this.Kind - other.Kind;

            // Numbers and logicals with equal labels are equal; otherwise the numbers decide, so
            // "9" sorts before "10" even though a plain text compare puts "10" first.
            if (this.Kind == KindNumber || this.Kind == KindLogical)
            {
                int c = string.Compare(this.Label, other.Label, StringComparison.CurrentCultureIgnoreCase);
                if (c == 0)
                    return 0;

                if (this.Number != other.Number)
                    return (this.Number > other.Number) ? 1 : -1;
                return c;
            }
            else
            {
                return string.Compare(this.Label, other.Label, StringComparison.CurrentCultureIgnoreCase);
            }
        }
        /// <summary>
        /// Equality means CompareTo returns 0, so it follows the same sort-mode and kind rules.
        /// </summary>
        bool IEquatable<FilterItem>.Equals(FilterItem other)
        {
            return ((IComparable<FilterItem>)this).CompareTo(other) == 0;
        }
    }
    /// <summary>
    /// Orders items by label alone, ignoring case, kind and number.
    /// </summary>
    public class ValueComparer : System.Collections.Generic.IComparer<FilterItem>
    {
        int System.Collections.Generic.IComparer<FilterItem>.Compare(FilterItem x, FilterItem y)
        {
            return string.Compare(x.Label, y.Label, StringComparison.CurrentCultureIgnoreCase);
        }
    }
    /// <summary>
    /// Matches is bound once to AutoFilterFind, which reads Caption when it is called, so Caption
    /// must be set before Matches is used.
    /// </summary>
    public class ValueMatcher
    {
        public string Caption;
        public Predicate<FilterItem> Matches;

        bool AutoFilterFind(FilterItem item)
        {
            return String.Equals(this.Caption, item.Label, StringComparison.CurrentCultureIgnoreCase);
        }
        public ValueMatcher()
        {
            this.Matches = AutoFilterFind;
        }
    }

    public class FilterEntry : IComparable<FilterEntry>, IEquatable<FilterEntry>
    {
        public string Display;
        public object Value;

        public FilterEntry(object value, string display)
        {
            this.Value = value;
            this.Display = display;
        }
        public override string ToString()
        {
            return this.Display;
        }
        /// <summary>
        /// Equal only when Display matches and the values share a type, or are both DateTime or
        /// DateTimeOffset. Two date values are compared through their numeric form, so a DateTime
        /// and a DateTimeOffset can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FilterEntry)
            {
                FilterEntry c = obj as FilterEntry;
                if (this.Display == c.Display)
                    if (this.Value.GetType() == c.Value.GetType()
                        || ((this.Value is DateTime || this.Value is DateTimeOffset) && (c.Value is DateTime || c.Value is DateTimeOffset)))
                    {
                        if (this.Value is DateTime || this.Value is DateTimeOffset)
                        {
                            return FarPoint.CalcEngine.CalcConvert.ToDouble(this.Value) == FarPoint.CalcEngine.CalcConvert.ToDouble(c.Value);
                        }
                        // For non-date values the boxed objects are compared by value, so
                        // two separately boxed equal numbers are equal.
                        return this.Value.Equals(c.Value);
                    }
                    else
                        return false;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Equal entries always share Display, so a hash of Display is consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Display.GetHashCode();
        }
        /// <summary>
        /// Date values sort after non-dates, and two non-dates compare as 0. Between dates a later
        /// year comes first; within a year earlier comes first.
        /// </summary>
        int IComparable<FilterEntry>.CompareTo(FilterEntry x)
        {
            bool isDateTime = this.Value is DateTime || this.Value is DateTimeOffset;
            bool xIsDateTime = x.Value is DateTime || x.Value is DateTimeOffset;

            if (isDateTime)
            {
                if (!xIsDateTime)
                    return 1;

                DateTime y = FarPoint.CalcEngine.CalcConvert.ToDateTime(this.Value);
                DateTime z = FarPoint.CalcEngine.CalcConvert.ToDateTime(x.Value);

                if (y.Year == z.Year)
                {
                    int diff;
                    // The day difference is truncated to an int. Example: 3.7 days apart gives 3,
                    // and less than one day apart gives 0, which falls back to comparing Display.
                    if ((diff = (int)(y.ToOADate() - z.ToOADate())) == 0)
                        return string.Compare(this.Display, x.Display, StringComparison.CurrentCultureIgnoreCase);
                    return diff;
                }
                else
                {
                    return z.Year - y.Year;
                }
            }
            else if (xIsDateTime)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        bool IEquatable<FilterEntry>.Equals(FilterEntry x)
        {
            return this.Equals(x);
        }
    }
}
#endregion
