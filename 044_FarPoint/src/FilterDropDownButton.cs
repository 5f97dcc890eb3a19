using System;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Represents a button which can be associated with a dropdown.
/// </summary>
internal class FilterDropDownButton : Button
{
    /// <summary>
    /// Window messages intercepted to keep a click on the button from both closing and reopening
    /// the drop-down.
    /// </summary>
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;

    private bool _mouseDown;
    /// <summary>
    /// Set while the menu is open and the button is mouse-activated; FilterMenuClosing uses it to
    /// keep the menu open.
    /// </summary>
    private bool m_isDropDownOpen;
    /// <summary>
    /// Set on mouse-up so the Click that follows the same press does not reopen the menu.
    /// </summary>
    private bool _filterClosed;
    private FilterDropDownMenu _contextMenuStrip = new FilterDropDownMenu();

    /// <summary>
    /// Occurs when an item of the dropdown is clicked.
    /// </summary>
    public event ToolStripItemClickedEventHandler ItemClicked;

    // Methods
    /// <summary> 
    /// Initializes a new instance of the <see cref="FilterDropDownButton"/> class.
    /// </summary>
    public FilterDropDownButton(): base()
    {
        _mouseDown = false;
        Text = "Filter";
        TextImageRelation = TextImageRelation.TextBeforeImage;
        _contextMenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.FilterMenuClick);
        _contextMenuStrip.Closing += new ToolStripDropDownClosingEventHandler(this.FilterMenuClosing);
    }
    /// <summary> 
    /// Gets a value indicating that access keys are shown.
    /// </summary>
    /// <value>True if access keys should be shown; otherwise, false.</value>
    protected override bool ShowKeyboardCues
    {
        get
        {
            return true;
        }
    }
    private void FilterMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        // While the button itself is being clicked with the menu open, the automatic close is
        // cancelled; WM_LBUTTONUP closes it explicitly instead.
        e.Cancel = m_isDropDownOpen;
    }

    /// <summary>
    /// Raises the <see cref="System.Windows.Forms.Control.Click"/> event.
    /// </summary>
    /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
    protected override void OnClick(EventArgs e)
    {
        // Shows the menu for clicks that did not come from the mouse (e.g. keyboard); a mouse
        // press already opened it in WndProc.
        if (!_contextMenuStrip.Visible && !_filterClosed)
        {
            ShowDropDown();
        }
        // Reset every click so only the click directly after a mouse-up is suppressed.
        _filterClosed = false;
        base.OnClick(e);
    }

    private void FilterMenuClick(object sender, ToolStripItemClickedEventArgs e)
    {
        // Closes the menu before raising ItemClicked so handlers run with the drop-down already
        // gone.
        _contextMenuStrip.Close();
        if(ItemClicked != null)
        {
            ItemClicked(this, e);
        }
    }

    /// <summary>
    /// Called when the control has to be notified about processing of a control key.
    /// </summary>
    /// <param name="keyData">One of the <see cref="System.Windows.Forms.Keys"/> values.</param>
    /// <returns>true if the specified key is a regular input key; otherwise, false.</returns>
    protected override bool IsInputKey(Keys keyData)
    {
        // Up or Down opens the drop-down as a side effect of the key check; the return value stays
        // that of the base class.
        if (keyData == Keys.Up || keyData == Keys.Down)
        {
            ShowDropDown();
        }
        return base.IsInputKey(keyData);
    }

    /// <summary>
    /// Gets a <see cref="System.Windows.Forms.ToolStripItemCollection"/> that represents the items in the control.
    /// </summary>
    /// <value>A <see cref="System.Windows.Forms.ToolStripItemCollection"/> that represents the items in the dropdown.</value>
    public ToolStripItemCollection DropDownItems
    {
        get
        {
            return _contextMenuStrip.Items;
        }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // Only ItemClicked is detached; the Closing handler stays on the menu.
        _contextMenuStrip.ItemClicked -= new ToolStripItemClickedEventHandler(this.FilterMenuClick);
        base.Dispose(disposing);
    }

    private void ShowDropDown()
    {
        // Drops the menu directly under the button's lower-left corner, in screen coordinates.
        Point loc = this.PointToScreen(new Point(0, this.Height));
        _contextMenuStrip.Show(loc);
    }

    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m">The Windows Message to process.</param>
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_MOUSEACTIVATE:
                // A press on the button while the menu is open arrives here first; flagging it
                // stops the menu's own close on lost focus.
                if (_contextMenuStrip.Visible)
                {
                    m_isDropDownOpen = true;
                }
                break;
            case WM_LBUTTONDOWN:
                // Closed: the press opens the menu. Open: remember the press so mouse-up closes
                // it.
                if (!_contextMenuStrip.Visible)
                {
                    ShowDropDown();
                    _mouseDown = false;
                }
                else
                {
                    _mouseDown = true;
                }
                break;
            case WM_LBUTTONUP:
                if (_mouseDown)
                {
                    // Clears the flag first so FilterMenuClosing allows this close.
                    m_isDropDownOpen = false;
                    _contextMenuStrip.Close();
                    _mouseDown = false;
                }
                _filterClosed = true;
                break;
        }
        base.WndProc(ref m);
    }
}
