using System;
using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Data;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
	#region Delegate
	/// <summary>
	/// Delegate for property changed event
	/// </summary>
	public delegate void ElementChangeHandler(object sender, StatusBarElementChangeArgs  e);

    #endregion
}

/// <summary>
/// Context menu listing status bar elements; Enter and Space toggle the selected item.
/// </summary>
internal class StatusBarMenuStrip:PaddedContextMenu
{
	public StatusBarMenuStrip()
	{
		this.Renderer = new ItemTextRenderer();
	}

	/// <summary>
	/// Enter and Space are claimed as input keys so they reach OnKeyDown instead of being handled
	/// by the menu.
	/// </summary>
	protected override bool IsInputKey(Keys keyData)
	{
		Keys keyCode = keyData & Keys.KeyCode;
		if( keyCode == Keys.Enter || keyCode == Keys.Space )
		{
			return true;
		}
		return base.IsInputKey(keyData);
	}
	protected override void OnKeyDown( KeyEventArgs e )
	{
		if(e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space)
		{
			// The cast assumes every item is a StatusBarElementMenuItem; base key handling is not
			// called for any key.
			foreach(StatusBarElementMenuItem item in this.Items)
			{
				if(item.Selected)
				{
					item.Checked = !item.Checked;
				}
			}
		}			
	}
}

internal class StatusBarElementMenuItem : FarPoint.Win.Spread.SpreadMenuItemBase
{
    private FarPoint.Win.Spread.IFpStatusBarElement _element;
    
    
    internal FarPoint.Win.Spread.IFpStatusBarElement SuppressCheckMark // Element
    {
        get { return this._element; }
    }
    
    /// <summary>
	/// Gets a value indicating whether to display access keys when the
	///	application is in key board.
	/// </summary>
	protected override System.Boolean ShowKeyboardCues
	{
		get
		{
			return this.Enabled;
		}
	}

    /// <summary>
    /// The owner is notified after the element's Visible changes, on every check change.
    /// </summary>
    protected override void OnCheckedChanged(EventArgs e)
    {               
        // This guard stops the loop caused by RefreshText setting Checked again.
        if (_element.Visible != this.Checked)
        {
            _element.Visible = this.Checked;
            this.RefreshText();

            // after checking this menu item, the focus is forwared to the groupbox that is under this popup
            // then the arrow key will not work.
            this.Select();
        }
        
        if (_element.Owner != null)
        {
            _element.Owner.FireElementVisibleChanged();
        }
    }
    
    public StatusBarElementMenuItem(FarPoint.Win.Spread.IFpStatusBarElement elem)
        : base(elem.Text)
    {
        this._element = elem;
        this.Checked = elem.Visible;
        this.CheckOnClick = true;
        // support layout
        {
            this.Text = elem.Text;
            this.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.RightToLeft = RightToLeft.Inherit;
        }
    }
    
    public void RefreshText()
    {        
        // Checked is re-synced first, so the item matches the element even when the change came
        // from elsewhere.
        this.Checked = this._element.Visible;
        
        // Update valueText
        if (_element.ValueText != null && _element.ValueText.ToString().Length > 0)
        {
            this.Text = _element.MenuText + " (" + _element.ValueText.ToString() + ")";
        }
        else
        {
            this.Text = _element.MenuText;
        }
    }
    
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);
    }

    /// <summary>
    /// Scaling switches off AutoSize so the fixed height sticks; otherwise the preferred height is
    /// restored.
    /// </summary>
    internal void SetScaledHeight(bool flag, float scale)
    {
        if (flag)
        {
            base.AutoSize = false;
            base.Height = (int)Math.Round(scale * base.GetPreferredSize(Size.Empty).Height);
        }
        else
        {
            base.AutoSize = true;
            base.Height = base.GetPreferredSize(Size.Empty).Height;
        }                
    }
}

internal class ItemTextRenderer : ToolStripProfessionalRenderer
{
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        // Vertical Alignment does not work for status bar       
        // format can resize the rendering rect, dont let it change.           
        e.TextFormat |= TextFormatFlags.VerticalCenter;
        // Keeping the full item height lets VerticalCenter have room to center in.
        e.TextRectangle = new Rectangle(e.TextRectangle.Location
            , new Size(e.TextRectangle.Width, e.Item.Height));
        // Clearing HidePrefix makes ampersand access keys draw as underlines.
        e.TextFormat &= ~TextFormatFlags.HidePrefix;
        base.OnRenderItemText(e);                
    }
}
