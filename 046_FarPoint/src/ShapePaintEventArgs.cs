/*
 * Read-only event data that bundles a bounds rectangle, a control and a PSShape for painting a
 * shape. The parameterless constructor leaves the control and the shape null.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using System.Drawing;

internal class ShapePaintEventArgs : EventArgs
{
    /// <summary>
    /// Starts as an all-zero rectangle, which the full constructor overwrites.
    /// </summary>
    private Rectangle bounds = new Rectangle(0, 0, 0, 0);
    private Control control;
    private PSShape shape;
    public ShapePaintEventArgs(Rectangle destinationRange, Control destinationCell, PSShape destinationShape)
    {
        this.bounds = destinationRange;
        this.control = destinationCell;
        this.shape = destinationShape;
    }

    public ShapePaintEventArgs()
    {
    }

    public Rectangle Bounds
    {
        get { return this.bounds; }
    }

    public Control Control
    {
        get { return this.control; }
    }

    public PSShape Shape
    {
        get { return this.shape; }
    }
}
