/*
 * A button that opens a context menu below itself and re-raises the menu's item clicks as its own
 * ItemClicked event. WndProc watches raw mouse messages to tell a press that should open the menu
 * from one that should close an open menu, and the flags it sets are read by OnClick and the
 * menu's Closing handler. Up and Down keys also open the menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal class FilterDropDownButton : Button
{
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;

    /// <summary>
    /// While true, the menu's Closing event is cancelled, so pressing the button does not close the
    /// menu before the button handles the press.
    /// </summary>
    bool _alreadyClosed = false;
    /// <summary>
    /// Set when the press lands while the menu is open, so the release closes it.
    /// </summary>
    bool _toggleDropDown = false;
    /// <summary>
    /// Set by a left-button release so the Click that follows does not reopen the menu; keyboard
    /// clicks leave it false.
    /// </summary>
    bool _dropDownClicked;

    public event ToolStripItemClickedEventHandler ItemClicked;

    CueContextMenuStrip _dropDown = new CueContextMenuStrip();

    public FilterDropDownButton()
    {
        _dropDownClicked = false;         
        Text = "Filter";
        this.TextImageRelation = TextImageRelation.TextBeforeImage;            
        _dropDown.ItemClicked += _dropDown_ItemClicked;
        _dropDown.Closing += _dropDown_Closing;
    }

    protected override bool ShowKeyboardCues
    {
        get
        {
            return true;
        }
    }

    void _dropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        e.Cancel = _alreadyClosed;
    }

    protected override void OnClick(EventArgs e)
    {
        // In practice only keyboard clicks open the menu here; left-button clicks were handled in
        // WndProc.
        if (!_dropDown.Visible && !_dropDownClicked)
        {
            ShowDropDown();
        }
        _dropDownClicked = false;
        
        base.OnClick(e);
    }

    void _dropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        _dropDown.Close();
        if (ItemClicked != null)
        {
            ItemClicked(this, e);
        }
    }

    protected override bool IsInputKey(Keys keyData)
    {
        switch (keyData)
        {
            case Keys.Up:
            case Keys.Down:
                ShowDropDown();
                break;
        }
        return base.IsInputKey(keyData);
    }

    public ToolStripItemCollection Items
    {
        get
        {
            return _dropDown.Items;
        }
    }

    protected override void Dispose(bool disposing)
    {
        _dropDown.ItemClicked -= _dropDown_ItemClicked;
        base.Dispose(disposing);
    }

    private void ShowDropDown()
    {
        // Places the menu at the button's bottom-left corner in screen coordinates.
        Point p = PointToScreen(new Point(0, Height));
        _dropDown.Show(p);
    }
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_MOUSEACTIVATE:
                if (_dropDown.Visible)
                {
                    _alreadyClosed = true;
                }
                break;
            case WM_LBUTTONDOWN:
                if (!_dropDown.Visible)
                {
                    ShowDropDown();
                    _toggleDropDown = false;
                }
                else
                    _toggleDropDown = true;
                break;

            case WM_LBUTTONUP:
                if (_toggleDropDown)
                {
                    // Clears the cancel flag first so this Close is not vetoed by the Closing
                    // handler.
                    _alreadyClosed = false;
                    _dropDown.Close();
                    _toggleDropDown = false;
                }
                _dropDownClicked = true;                    
                break;
        }
        base.WndProc(ref m);
    }
}
