/*
 * Pairs a drawing shape with a cell anchor so that a shape's saved extent can be stored and later
 * matched through the non-generic IComparer interface.
 */
using FarPoint.Win.Spread.DrawingSpace;

internal class DrawingShapeComparer : System.Collections.IComparer
{
    private PSShape shape;
    private CellAnchor anchor;

    public PSShape Shape
    {
        get { return this.shape; }
        set { this.shape = value; }
    }

    public CellAnchor Anchor
    {
        get { return this.anchor; }
        set { this.anchor = value; }
    }

    public DrawingShapeComparer(PSShape shape, CellAnchor ext)
    {
        this.shape = shape;
        this.anchor = ext;
    }

    /// <summary>
    /// Returns 0 only when both anchors and both shapes compare equal with ==, otherwise 1, so it
    /// can tell equal pairs apart but gives no ordering.
    /// </summary>
    public int Compare(object x, object y)
    {
        DrawingShapeComparer a = (DrawingShapeComparer)x;
        DrawingShapeComparer b = (DrawingShapeComparer)y;

        if (a.anchor == b.anchor && a.shape == b.shape)
        {
            return 0;
        }

        return 1;
    }
}
