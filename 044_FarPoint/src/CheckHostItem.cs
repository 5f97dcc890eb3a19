/*
 * Hosts a control as a context-menu item and, after the normal paint, draws either a check glyph
 * or the item Image into the menu's image margin using the owner's renderer. Drawing offsets come
 * from the owning ScalableContextMenu's default padding, so the item must sit in such a menu or
 * the cast fails. ReflectToHost is forwarded to a hosted FilterPanel, and Selected follows the
 * hosted control's focus.
 */
using System.Drawing;

class CheckHostItem : System.Windows.Forms.ToolStripControlHost
{
    private bool showCheck;
    private int checkOffset;
    private bool reflectToHost;

    public CheckHostItem(System.Windows.Forms.Control control, string name)
        : base(control, name)
    {
        this.BackColor = SystemColors.Window;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs p)
    {
        base.OnPaint(p);
        if (ShowCheck)
        {
            System.Windows.Forms.ToolStripRenderer r = Owner.Renderer;
            Rectangle b = Bounds;
            // Shifts the box right by 5 minus the padding's left edge and down by 3; with a left
            // padding of 2 the glyph box moves 3 right and 3 down.
            b.Offset(5 - ((ScalableContextMenu)Owner).GetDefaultPadding().Left, 3);
            
            // CheckOffset pushes the glyph down and shrinks the box by the same amount, so the
            // box's bottom edge stays where it was.
            b.Y += this.checkOffset;
            b.Height -= this.checkOffset;

            using (Graphics g = Owner.CreateGraphics())
            {
                System.Windows.Forms.ToolStripItemImageRenderEventArgs e = new System.Windows.Forms.ToolStripItemImageRenderEventArgs(g, this, b);
                r.DrawItemCheck(e);
            }
        }
        else if (Image != null)
        {
            System.Windows.Forms.ToolStripRenderer r = Owner.Renderer;
            Rectangle bounds = Bounds;
            bounds.Offset(3 - ((ScalableContextMenu)Owner).GetDefaultPadding().Left, 0);

            using (Graphics g = Owner.CreateGraphics())
            {
                System.Windows.Forms.ToolStripItemImageRenderEventArgs e = new System.Windows.Forms.ToolStripItemImageRenderEventArgs(g, this, bounds);
                r.DrawItemImage(e);
            }

        }
    }

    public bool ShowCheck
    {
        get { return showCheck; }
        set
        {
            showCheck = value;
        }
    }

    public int CheckOffset
    {
        get { return checkOffset; }
        set { checkOffset = value; }
    }

    public override bool Selected
    {
        get
        {
            return Control.Focused;
        }
    }

    public bool ReflectToHost
    {
        get { return reflectToHost; }
        set
        {
            reflectToHost = value;
            if (Control is FilterPanel)
            {
                ((FilterPanel)Control).IsHostReflected = value;
            }
        }
    }
}
