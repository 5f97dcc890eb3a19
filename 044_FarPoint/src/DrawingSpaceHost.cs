/*
 * Hosts one drawing-space object inside a PSContainer on a scrollable Windows Forms control and
 * paints it at the current scroll offset. ShowObject replaces whatever the container held with the
 * new object, then grows the container and scroll range to fit it. ClearObject empties the
 * container, turns scrolling off and shrinks the container back to the client area. BackColor is
 * mirrored onto the container so both paint the same background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;

internal class DrawingSpaceHost : UserControl
{
    private PSContainer _container;

    public DrawingSpaceHost()
    {
        _container = new PSContainer();
        _container.SetBounds(ClientRectangle);
        _container.BackColor = Color.Transparent;
        _container.m_d(this, true, true);
        _container.m_bi(this, true, true);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _container.m_d(null, false, true);
            _container.m_bi(null, true, true);
        }
        base.Dispose(disposing);
    }

    internal virtual void ExpandToFit(int w, int h)
    {
        // Grows only, never shrinks: host 200x100 at Left 10, Top 5 with a 300x50 object gives a
        // container of 310x105, and that becomes the scroll range.
        if (w > _container.Width || h > _container.Height)
        {
            AutoScroll = true;
            _container.Size = new Size(Math.Max(Width, w) + Left, Math.Max(Height, h) + Top);
            AutoScrollMinSize = _container.Size;
        }
    }

    public virtual void ShowObject(PSObject psObject)
    {
        if (_container != null)
        {
            // Clearing before adding keeps at most one object shown at a time.
            _container.ContainedObjects.Clear();
            psObject.PropertyChanged += new PropertyChangedEventHandler(psObject_PropertyChanged);
            _container.ContainedObjects.Add(psObject, true);
        }
        psObject.m_d(this, true, true);
        psObject.m_bi(this, true, true);
        // Runs after the object is added so the scroll range covers its full size.
        ExpandToFit(psObject.Width, psObject.Height);
    }

    public virtual void ClearObject()
    {
        if (_container != null)
        {
            _container.ContainedObjects.Clear();
        }
        AutoScroll = false;
        // With no object left, the container goes back to matching the visible client area.
        _container.SetBounds(ClientRectangle);
    }

    public override Color BackColor
    {
        get => base.BackColor;
        set
        {
            base.BackColor = value;
            _container.BackColor = value;
        }
    }

    private void psObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // do nothing
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        if (_container != null)
        {
            // AutoScrollPosition is zero or negative once scrolled, so the translation shifts
            // drawing up and left by the scrolled distance.
            Point pt = AutoScrollPosition;
            Rectangle rc = new Rectangle(pt.X, pt.Y, Width, Height);
            int x = 0;
            int y = 0;
            // Saving and restoring the state keeps the translation from affecting any later
            // drawing on this Graphics.
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            e.Graphics.TranslateTransform(pt.X - x, pt.Y - y);
            _container.OnPaintBackground(e.Graphics, rc);
            _container.OnPaint(e.Graphics, rc);
            e.Graphics.Restore(state);
        }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        // The container follows the client size only while empty; once an object is shown,
        // ExpandToFit sets its size instead.
        if (_container.ContainedObjects.Count == 0)
        {
            _container.SetBounds(ClientRectangle);
        }
    }
}
