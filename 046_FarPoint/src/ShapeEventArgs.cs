/*
 * Event data pairing a PSShape with a target Control and a bounding Rectangle, all set by the
 * constructor and exposed only through read-only properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

internal class ShapeEventArgs : EventArgs
{
    private Control targetControl;
    private PSShape shape;
    private Rectangle bounds = new Rectangle(0, 0, 0, 0);

    public ShapeEventArgs(Rectangle bounds, Control targetControl, PSShape shape)
    {
        this.bounds = bounds;
        this.targetControl = targetControl;
        this.shape = shape;
    }

    /// <summary>
    /// Leaves both references null and the bounds zero-sized at the origin, so TargetControl and
    /// Shape can return null.
    /// </summary>
    public ShapeEventArgs()
    {
    }

    public Rectangle Bounds
    {
        get
        {
            return bounds;
        }
    }

    public Control TargetControl
    {
        get
        {
            return targetControl;
        }
    }

    public PSShape Shape
    {
        get
        {
            return shape;
        }
    }
}
