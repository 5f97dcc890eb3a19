using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// ToolStripControlHost for EnhancedFilter TextBox 
/// </summary>
internal class CheckableHostItem : ToolStripControlHost
{
    #region Fields

    bool _compositeControl;
    int excelLikeTextBoxtop;
    bool _isTextBox;

    #endregion

    #region Constructors
    public CheckableHostItem(Control c, string name) : base(c, name)
    {
        BackColor = SystemColors.Window;
    }
    #endregion

    #region Paint Processing

    /// <summary> Override Paint like display TreeView's CheckBox in ToolStrip </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (ShowCheck)
        {
            // Draw Check BOX to left of TextBox..
            ToolStripRenderer renderer = Owner.Renderer;

            Rectangle checkRectangle = Bounds;
            // Moves the check left by the owner's default left padding and 5 back, and down 3, to
            // line up with tree checkboxes.
            checkRectangle.Offset(5 - ((PaddedContextMenu)Owner).GetDefaultPadding().Left, 3);
            // Shifts the check down and shortens it by the same amount, so its bottom edge stays
            // put.
            checkRectangle.Y += ImageOffset;
            checkRectangle.Height -= ImageOffset;

            // Draws on the owner's surface because Bounds is in owner coordinates.
            using (Graphics g = Owner.CreateGraphics())
            {
                ToolStripItemImageRenderEventArgs args = new ToolStripItemImageRenderEventArgs(g, this, checkRectangle);
                renderer.DrawItemCheck(args);
            }
        }
        else
        {
            // if no TextBox Display the setting Image.
            if (null != Image)
            {
                ToolStripRenderer renderer = Owner.Renderer;
                Rectangle imgRectangle = Bounds;
                imgRectangle.Offset(3 - ((PaddedContextMenu)Owner).GetDefaultPadding().Left, 0);
                using (Graphics g = Owner.CreateGraphics())
                {
                    ToolStripItemImageRenderEventArgs args = new ToolStripItemImageRenderEventArgs(g, this, imgRectangle);
                    renderer.DrawItemImage(args);
                }
            }
        }
    }
    #endregion

    #region Public Property

    /// <summary> Indicates if the check mark should be drawn </summary>
    public bool ShowCheck
    {
        get
        {
            return _isTextBox;
        }
        set
        {
            _isTextBox = value;
        }
    }
    
    /// <summary> Number of pixels to offset the checkbox vertically </summary>
    public int ImageOffset
    {
        get
        {
            return excelLikeTextBoxtop;
        }
        set
        {
            excelLikeTextBoxtop = value;
        }
    }

    /// <summary> 
    /// Indicates when the hosted control is clicked
    /// </summary>
    public override bool Selected
    {
        // Reported selected only while the hosted control has focus, not on mouse hover.
        get
        {
            return Control.Focused;
        }
    }

    /// <summary>
    /// Value passed on to the hosted filter panel's tab forward setting
    /// </summary>
    public bool SyncWithOwner
    {
        get
        {
            return _compositeControl;
        }
        set
        {
            _compositeControl = value;
            // The flag is stored for every hosted control, but only a FilterPanel gets TabForward
            // set.
            if (Control is FilterPanel)
            {
                ((FilterPanel)Control).TabForward = value;
            }
        }
    }
    #endregion
}
