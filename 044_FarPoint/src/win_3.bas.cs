/*
 * A TextBox that can be embedded as a child control. Each instance is registered in a shared
 * weak-reference list and starts with free moving and sizing and double-click activation. It
 * paints itself onto a given graphics surface when drawn through ControlPaint, and any text change
 * turns its background beige.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal class EmbeddedTextBox : TextBox, IEmbeddedControlSupport
{
    private ChildActivationPolicy activationPolicy;
    private Moving canMove;
    private Sizing canSize;
    /// <summary>
    /// Weak references let instances be collected even though every constructor adds one here; the
    /// lock serializes access to the shared list.
    /// </summary>
    private static List<WeakReference> instances = new List<WeakReference>();

    public EmbeddedTextBox()
    {
        lock (instances)
        {
            instances.Add(new WeakReference(this));
        }
        canMove = Moving.HorizontalAndVertical;
        canSize = Sizing.HeightAndWidth;
        activationPolicy = ChildActivationPolicy.DoubleClick;
        TextChanged += new EventHandler(ApplyBeigeBackground);
    }

    /// <summary>
    /// Clips to bounds, fills them with BackColor, then draws Text from the top-left corner of
    /// bounds in the control's Font and ForeColor.
    /// </summary>
    public void ControlPaint(Graphics graphics, Rectangle bounds, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
    {
        graphics.SetClip(bounds);
        SolidBrush brush = new SolidBrush(BackColor);
        graphics.FillRectangle(brush, bounds);
        brush.Dispose();

        brush = new SolidBrush(ForeColor);
        graphics.DrawString(Text, Font, brush, (float)bounds.X, (float)bounds.Y);
        brush.Dispose();

    }

    public void ApplyBeigeBackground(object sender, EventArgs e)
    {
        BackColor = Color.Beige;
    }

    public virtual ChildActivationPolicy ActivationPolicy
    {
        get { return activationPolicy; }
        set { }
    }

    public virtual Moving CanMove
    {
        get { return canMove; }
        set { canMove = value; }
    }

    public virtual Sizing CanSize
    {
        get { return canSize; }
        set { canSize = value; }
    }
}
