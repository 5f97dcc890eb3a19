/*
 * Search field made of a borderless TextBox and a clear button drawn from an image list. When the
 * menu is enabled, it also has a drop-down button that opens a list for choosing a date-time
 * search scope. Typing mirrors the text into Text and raises SearchChanged; a new scope updates
 * the text box's cue banner and raises it too, except while the constructor runs. Mouse input,
 * text changes and drop-down closing all funnel into DoMouseAction, which keeps the button states
 * and the clear image index current. Layout and painting use a margin, border and button width
 * scaled from base constants whenever ScaleControl reports a new factor.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

internal class FilterSearchBox : Control
{

    private const int BaseMargin = 3;
    private const int BaseBorder = 1;
    private const int BaseButtonWidth = 16;

    private TextBox textBox;
    private ImageList imageList;
    private int scaledMargin = BaseMargin;
    private int scaledBorder = BaseBorder;
    private int scaledButtonWidth = BaseButtonWidth;
    /// <summary>
    /// Index into imageList: 0 is the search icon, 1 clear normal, 2 clear hot and 3 clear pressed,
    /// matching the order the images are added in the constructor.
    /// </summary>
    private int imageIndex;
    private Color borderColor = Color.FromArgb(165, 172, 181);
    private Rectangle clearButtonBounds = Rectangle.Empty;
    private Rectangle dropDownButtonBounds = Rectangle.Empty;
    private ComboBoxState dropDownButtonState = ComboBoxState.Normal;
    private ToolStripDropDown dropDown;
    /// <summary>
    /// True while the scope list is shown; it keeps the drop-down button drawn pressed and stops a
    /// second click from reopening the list.
    /// </summary>
    private bool isDropDownOpen = false;
    /// <summary>
    /// Set for the whole constructor so the Scope assignment there does not raise SearchChanged.
    /// </summary>
    private bool isInitializing;
    private FilterPanel panel;
    private bool enableMenu;

    private float currentScale = 1;


    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

    /// <summary>
    /// EM_SETCUEBANNER sets the grey hint text that the text box shows while it is empty.
    /// </summary>
    internal static uint EmSetCueBanner = 0x1501;

    private const int DropDownWidth = 45;

    public delegate void SearchChangedHandler(object sender, EventArgs e);

    /// <summary>
    /// Handlers are combined and removed under a lock on the instance, and OnValueChanged invokes
    /// the stored delegate.
    /// </summary>
    public event SearchChangedHandler SearchChanged
    {
        add
        {
            lock (this)
            {
                this.searchChanged = (SearchChangedHandler)System.Delegate.Combine(this.searchChanged, value);
            }
        }
        remove
        {
            lock (this)
            {
                this.searchChanged = (SearchChangedHandler)System.Delegate.Remove(this.searchChanged, value);
            }
        }
    }
    private SearchChangedHandler searchChanged;

    /// <summary>
    /// Values follow the order of the list entries built in the constructor, because a list index
    /// is cast straight to this type.
    /// </summary>
    public enum SearchScope : int
    {
        All,
        Year2,
        Month,
        Date,
        Hour,
        Minute,
        Second
    }

    private FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager imageManager;
    /// <summary>
    /// Starts at Year2 so that the constructor's assignment of All counts as a change and sets the
    /// cue banner.
    /// </summary>
    private SearchScope scope = SearchScope.Year2;

    public SearchScope Scope
    {
        get
        {
            return this.scope;
        }
        set
        {
            // Only a real change updates the cue text and notifies listeners; assigning the
            // current scope does nothing.
            if (this.scope != value)
            {
                this.scope = value;


                string localizedString = String.Empty;
                switch (value)
                {
                    case SearchScope.All:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchAll");
                        break;
                    case SearchScope.Year2:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchYear");
                        break;
                    case SearchScope.Month:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchMonth");
                        break;
                    case SearchScope.Date:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchDate");
                        break;
                    case SearchScope.Hour:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchHour");
                        break;
                    case SearchScope.Minute:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchMinute");
                        break;
                    case SearchScope.Second:
                        localizedString = LocalizedStrings.GetLocalizedString("ContextMenuTree.SearchSecond");
                        break;


                }

                // The cue banner shows the localized text chosen for the new scope.
                SendMessage(textBox.Handle, EmSetCueBanner, 0, localizedString);
                OnValueChanged();


            }
        }
    }


    /// <summary>
    /// Without the menu no drop-down is built, the scope field is set to All directly and a generic
    /// cue banner is shown.
    /// </summary>
    public FilterSearchBox(FilterPanel root, bool enableMenu, bool enableTime)
    {
        isInitializing = true;
        TabStop = false;
        this.panel = root;
        this.enableMenu = enableMenu;
        Size = new Size(20, 25);

        textBox = new TextBox();
        textBox.BorderStyle = BorderStyle.None;
        textBox.TextChanged += TextBox_TextChanged;
        Controls.Add(textBox);

        System.Reflection.Assembly spreadassembly = typeof(FilterSearchBox).Assembly;

        imageManager = new FarPoint.Win.DPISupporting.MultiScalingImageListResourcesManager(new Size(14, 18), ColorDepth.Depth32Bit, false);
        Scale(currentScale);
        imageManager.AddImage(spreadassembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearch.png");
        imageManager.AddImage(spreadassembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearchClearNormal.png");
        imageManager.AddImage(spreadassembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearchClearHot.png");
        imageManager.AddImage(spreadassembly, "FarPoint.Win.Spread.SpreadResources.EnhancedFilter.FilterSearchClearPress.png");

        if (enableMenu)
        {
            dropDown = new ToolStripDropDown();
            ListBox listBox = new ListBox();
            listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.All"));
            listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.Year"));
            listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.Month"));
            listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.Date"));
            // Time scopes are listed only when enableTime is set; without them the list holds four
            // entries, All through Date.
            if (enableTime)
            {
                listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.Hour"));
                listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.Minute"));
                listBox.Items.Add(LocalizedStrings.GetLocalizedString("ContextMenuTree.Second"));
            }
            listBox.MouseMove += comboBox_MouseMove;
            listBox.MouseUp += ComboBox_MouseUp;
            listBox.KeyDown += new KeyEventHandler(ComboBox_KeyDown);
            // The list is sized to its preferred height at a fixed width, and the host has
            // auto-size turned off, so Scale must resize the host whenever the list is scaled.
            listBox.Size = new Size(DropDownWidth, listBox.PreferredHeight);
            ToolStripControlHost comboHost = new ToolStripControlHost(listBox);
            comboHost.Margin = Padding.Empty;
            comboHost.Padding = Padding.Empty;
            comboHost.AutoSize = false;
            dropDown.Padding = Padding.Empty;
            dropDown.Margin = Padding.Empty;
            dropDown.Items.Add(comboHost);
            dropDown.Opening += new System.ComponentModel.CancelEventHandler(DropDown_Opening);
            dropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);
            Scope = SearchScope.All;
        }
        else
        {
            scope = SearchScope.All;
            SendMessage(textBox.Handle, EmSetCueBanner, 0, LocalizedStrings.GetLocalizedString("ContextMenuTree.Search"));
        }


        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

        isInitializing = false;


    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (imageManager != null)
            {
                imageManager.Dispose();
                imageManager = null;
            }

            textBox.TextChanged -= TextBox_TextChanged;

            if (dropDown != null)
            {
                // Handlers are removed with fresh delegate instances, which works because
                // delegates compare equal by target and method.
                ToolStripControlHost element = dropDown.Items[0] as ToolStripControlHost;
                ListBox listBox = element.Control as ListBox;
                listBox.MouseMove -= comboBox_MouseMove;
                listBox.MouseUp -= ComboBox_MouseUp;
                listBox.KeyDown -= new KeyEventHandler(ComboBox_KeyDown);
                dropDown.Opening -= new System.ComponentModel.CancelEventHandler(DropDown_Opening);
                dropDown.Closing -= new ToolStripDropDownClosingEventHandler(DropDown_Closing);
            }



        }
        base.Dispose(disposing);
    }


    private void OnValueChanged()
    {
        if (!isInitializing)
        {
            if (null != searchChanged)
            {
                searchChanged(this, EventArgs.Empty);
            }
        }
    }


    /// <summary>
    /// Highlights the entry for the current scope when the list opens, since each scope's numeric
    /// value equals its list index.
    /// </summary>
    void DropDown_Opening(object sender, CancelEventArgs e)
    {
        ((ListBox)((ToolStripControlHost)((ToolStripDropDown)sender).Items[0]).Control).SelectedIndex = (int)this.Scope;

        isDropDownOpen = true;
    }

    void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        isDropDownOpen = false;
        // The point (0, 0) lies left of both buttons in the usual layout, so this call returns the
        // drop-down button to Normal now that the list is closed.
        DoMouseAction(Point.Empty, MouseButtons.None, -1);
    }

    void ComboBox_KeyDown(object sender, KeyEventArgs e)
    {

        if (e.KeyCode == Keys.Return)
        {
            this.Scope = (SearchScope)((ListBox)sender).SelectedIndex;
            this.dropDown.Close();
        }
    }

    void ComboBox_MouseUp(object sender, MouseEventArgs e)
    {
        ListBox listBox = (ListBox)sender;
        // A release outside the list, for example after dragging off it, leaves the scope
        // unchanged and the list open.
        if (listBox.ClientRectangle.Contains(e.Location))
        {
            this.Scope = (SearchScope)((ListBox)sender).SelectedIndex;
            this.dropDown.Close();
        }
    }

    /// <summary>
    /// Selection follows the pointer; IndexFromPoint gives -1 over empty space below the entries,
    /// which clears the selection.
    /// </summary>
    void comboBox_MouseMove(object sender, MouseEventArgs e)
    {
        ((ListBox)sender).SelectedIndex = ((ListBox)sender).IndexFromPoint(e.Location);
    }


    void TextBox_TextChanged(object sender, EventArgs e)
    {
        // Refreshes the clear-button image for the new text length, for example back to the search
        // icon once the text is emptied.
        DoMouseAction(Point.Empty, MouseButtons.None, -1);
        Text = textBox.Text;
        OnValueChanged();
    }



    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);

        // Only the width factor is used; at 1.5 the margin becomes 4, the border 1 and the button
        // width 24, each truncated from its base value.
        if (currentScale != factor.Width)
        {
            Scale(currentScale = factor.Width);
        }
    }

    private void Scale(float scale)
    {
        imageList = imageManager.GetImageList(scale);
        scaledMargin = (int)(BaseMargin * scale);
        scaledBorder = (int)(BaseBorder * scale);
        scaledButtonWidth = (int)(BaseButtonWidth * scale);

        if (dropDown != null)
        {
            ToolStripControlHost element = dropDown.Items[0] as ToolStripControlHost;
            ListBox listBox = element.Control as ListBox;
            listBox.Scale(scale);
            element.Width = listBox.Width;
            element.Height = listBox.Height;
        }
    }


    protected override void OnSizeChanged(EventArgs e)
    {
        // Size is first set in the constructor before textBox exists, so layout waits until the
        // text box has been created.
        if (textBox != null)
        {
            // Buttons are laid out right to left. At scale 1, with a 100x25 control and the menu
            // on, the buttons are 16x20, the drop-down sits at x 83 and the clear button at 68,
            // and the text box starts at x 3 with width 64. Without the menu the clear button
            // takes x 83 and the text box grows to width 79.
            Size buttonsize = new Size(scaledButtonWidth, Height - scaledMargin - (scaledBorder * 2));
            textBox.Location = new Point(scaledMargin, (Height - scaledMargin - textBox.Height) / 2);
            if (enableMenu)
            {
                dropDownButtonBounds = new Rectangle(new Point(Width - scaledButtonWidth - scaledBorder, scaledBorder), buttonsize);
                clearButtonBounds = new Rectangle(new Point(dropDownButtonBounds.X - scaledButtonWidth + scaledBorder, scaledBorder), buttonsize);
            }
            else
            {
                clearButtonBounds = new Rectangle(new Point(Width - scaledButtonWidth - scaledBorder, scaledBorder), buttonsize);
            }

            
            textBox.Size = new Size(clearButtonBounds.X - textBox.Location.X - scaledBorder, textBox.Height);


            // Shrinks each button by the border on every side, after the text box was sized from
            // the unshrunk clear button, so the hit areas and images sit inside the frame; at
            // scale 1 the clear button becomes (69, 2, 14, 18).
            dropDownButtonBounds.Inflate(-scaledBorder, -scaledBorder);
            clearButtonBounds.Inflate(-scaledBorder, -scaledBorder);
        }

        base.OnSizeChanged(e);
        Refresh();
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
        Rectangle r = pe.ClipRectangle;
        // Leaves the bottom margin unpainted, fills the rest with the border colour, then insets
        // by the border width before filling with the back colour, which leaves a frame of that
        // width.
        r.Height -= scaledMargin;

        Brush b = new SolidBrush(borderColor);
        pe.Graphics.FillRectangle(b, r);
        b.Dispose();


        r.Inflate(-scaledBorder, -scaledBorder);

        b = new SolidBrush(BackColor);
        pe.Graphics.FillRectangle(b, r);
        b.Dispose();


        // The clear-button slot also shows the search icon (index 0) while the text is empty.
        pe.Graphics.DrawImage(imageList.Images[imageIndex], clearButtonBounds);
        if (enableMenu)
        {

            if (ComboBoxRenderer.IsSupported)
            {
                // Just use the platform version if we can
                ComboBoxRenderer.DrawDropDownButton(pe.Graphics, dropDownButtonBounds, this.dropDownButtonState);
            }
            else
            {
                // Without visual styles, hot and pressed both draw as pushed, and disabled draws
                // as inactive.
                System.Windows.Forms.ButtonState state = this.dropDownButtonState == ComboBoxState.Disabled ? ButtonState.Inactive
                                                         : (this.dropDownButtonState == ComboBoxState.Hot || this.dropDownButtonState == ComboBoxState.Pressed ? ButtonState.Pushed : ButtonState.Normal);
                System.Windows.Forms.ControlPaint.DrawComboButton(pe.Graphics, dropDownButtonBounds, state);
            }




        }


    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        DoMouseAction(Point.Empty, MouseButtons.None, -1);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        DoMouseAction(e.Location, e.Button, -1);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);

        DoMouseAction(e.Location, e.Button, 0);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        DoMouseAction(e.Location, e.Button, 1);
    }


    /// <summary>
    /// action is -1 for moves and resets, 0 for a press and 1 for a release. Without the menu,
    /// dropDownButtonBounds stays an empty rectangle, so the first branch is never taken and the
    /// null dropDown is never touched.
    /// </summary>
    private void DoMouseAction(Point location, MouseButtons buttons, int action)
    {
        bool invalidate = false;
        if (dropDownButtonBounds.Contains(location))
        {
            // A left press opens the list just below the button, with the panel's host item as
            // owner, unless the list is already open.
            if (buttons == MouseButtons.Left && action == 0 && !isDropDownOpen && dropDownButtonState != ComboBoxState.Pressed)
            {
                dropDown.OwnerItem = panel.HostItem;
                dropDown.Show(PointToScreen(new Point(dropDownButtonBounds.X, dropDownButtonBounds.Y + dropDownButtonBounds.Height)));
                Focus();
            }

            // While the list is open the button shows Pressed; otherwise it shows Hot when
            // hovered.
            if (dropDownButtonState != ComboBoxState.Hot && !isDropDownOpen)
            {
                dropDownButtonState = ComboBoxState.Hot;
                invalidate = true;
            }
            else if (dropDownButtonState != ComboBoxState.Pressed && isDropDownOpen)
            {
                dropDownButtonState = ComboBoxState.Pressed;
                invalidate = true;
            }
        }
        else
        {
            if (dropDownButtonState != ComboBoxState.Normal && !isDropDownOpen)
            {
                dropDownButtonState = ComboBoxState.Normal;
                invalidate = true;
            }

            if (clearButtonBounds.Contains(location))
            {
                // Index 0 means the text is empty, so the clear button does nothing in that state.
                if (imageIndex != 0)
                {
                    if (buttons == MouseButtons.Left)
                    {
                        // A left press first shows the pressed image, and the following release,
                        // with the image still pressed, clears the text. The cleared text then
                        // raises TextChanged, which resets the image to 0.
                        if (imageIndex != 3)
                        {
                            imageIndex = 3;
                            invalidate = true;
                        }
                        else if (action == 1)
                        {
                            textBox.Text = string.Empty;
                            Focus();
                        }
                    }
                    else if (imageIndex != 2)
                    {
                        imageIndex = 2;
                        invalidate = true;
                    }
                }
            }
            else
            {
                // Away from the clear button, the image shows the search icon for empty text and
                // the normal clear image otherwise.
                if (textBox.TextLength == 0)
                {
                    if (imageIndex != 0)
                    {
                        imageIndex = 0;
                        invalidate = true;
                    }
                }
                else
                {
                    if (imageIndex != 1)
                    {
                        imageIndex = 1;
                        invalidate = true;
                    }
                }
            }
        }

        if (invalidate)
        {
            Invalidate();
        }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape empties the text, which raises SearchChanged through TextChanged when there was
        // text, and the key is consumed so it goes no further.
        if (keyData == Keys.Escape)
        {
            textBox.ResetText();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Reports the focus of the inner text box, the part that actually takes keyboard input.
    /// </summary>
    public override bool Focused
    {
        get
        {
            return textBox.Focused;
        }
    }

}
