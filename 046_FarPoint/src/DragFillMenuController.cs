using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread;

/// <summary>
/// Shows the view while a touch zoom runs: when the gesture is entered it takes a picture of the
/// view's area, and until the real layout has been applied the view paints that picture scaled
/// by the gesture's zoom about the gesture's origin and moved by its translation, over a gray area.
/// </summary>
internal sealed class DragFillMenuController : IInteractionState
{
    private RalraNo owner;
    private SpreadView view;
    private Rectangle bounds;
    private Bitmap picture;
    private DoublePoint origin;
    private double startZoom = 1.0;
    private double zoom = 1.0;
    private ManipulationBounds translation;
    private bool entered;
    private bool active;

    /// <summary>
    /// Attaches the handler to the control and the view it paints for.
    /// </summary>
    internal void Attach(RalraNo owner, SpreadView view)
    {
        this.owner = owner;
        this.view = view;
    }

    /// <summary>
    /// Sets the area of the control the view occupies.
    /// </summary>
    internal void SetBounds(Rectangle bounds)
    {
        this.bounds = bounds;
    }

    /// <summary>
    /// True while the picture stands for the view.
    /// </summary>
    internal bool IsActive
    {
        get { return active && picture != null; }
    }

    /// <summary>
    /// Paints the picture with its top left corner at (x, y) before scaling and moving.
    /// </summary>
    internal void Paint(Graphics g, int x, int y)
    {
        if (picture == null)
            return;
        double scale = zoom / startZoom;
        // A point p of the picture goes to origin + (p - origin) * scale + translation.
        float left = (float)(x + origin.X * (1.0 - scale) + translation.X);
        float top = (float)(y + origin.Y * (1.0 - scale) + translation.Y);
        var dest = new RectangleF(left, top, (float)(picture.Width * scale), (float)(picture.Height * scale));
        InterpolationMode mode = g.InterpolationMode;
        g.InterpolationMode = InterpolationMode.Bilinear;
        g.DrawImage(picture, dest);
        g.InterpolationMode = mode;
    }

    void IInteractionState.Enter(DoublePoint origin)
    {
        this.origin = origin;
        startZoom = zoom = view != null ? view.ZoomFactor : 1.0;
        translation = new ManipulationBounds();
        entered = true;
        TakePicture();
    }

    void IInteractionState.Move(double zoom, ManipulationBounds translation)
    {
        if (!entered)
            return;
        this.zoom = zoom;
        this.translation = translation;
        active = true;
        Invalidate();
    }

    void IInteractionState.Start()
    {
        // The new view state has been set; the picture stands until the layout is applied.
    }

    void IInteractionState.Stop()
    {
        entered = false;
        active = false;
        if (picture != null)
        {
            picture.Dispose();
            picture = null;
        }
        Invalidate();
    }

    void IInteractionState.Reset()
    {
        // The layout of the gesture changed: the picture is still the view as it was entered.
    }

    private void TakePicture()
    {
        if (picture != null)
        {
            picture.Dispose();
            picture = null;
        }
        if (owner == null || bounds.Width <= 0 || bounds.Height <= 0)
            return;
        var whole = new Bitmap(Math.Max(1, owner.Width), Math.Max(1, owner.Height));
        owner.DrawToBitmap(whole, new Rectangle(0, 0, whole.Width, whole.Height));
        Rectangle area = Rectangle.Intersect(bounds, new Rectangle(0, 0, whole.Width, whole.Height));
        if (area.Width > 0 && area.Height > 0)
            picture = whole.Clone(area, whole.PixelFormat);
        whole.Dispose();
    }

    private void Invalidate()
    {
        if (owner != null)
            owner.Invalidate(bounds);
    }
}
