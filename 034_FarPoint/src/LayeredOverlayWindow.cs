/*
 * Shows a bitmap in a topmost, layered, non-activating popup window and turns pointer messages on
 * that window into drag-start, drag-move and drag-end events. Each event carries a location raised
 * by the window's height. Setting Bounds, Location, Size, LayerImage or Opacity repaints only
 * while the window is visible. Render creates the native handle on first use, places and shows the
 * window, then pushes the bitmap through UpdateLayeredWindow. The showing flag is set on pointer
 * down and cleared on pointer up, and it decides whether pointer-update messages raise DragMoved.
 * Hide only hides the native window and keeps its handle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FarPoint.Win;

/// <summary>
/// Topmost layered popup window that shows an alpha-blended image without taking the focus
/// and reports pointer drags over it.
/// </summary>
internal class LayeredOverlayWindow : System.Windows.Forms.NativeWindow
{
    /// <summary>
    /// Win32 message, activation, window-position, show and layering values passed to the native
    /// calls below; the three WM_POINTER codes are the messages WndProc turns into drag events.
    /// </summary>
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int MA_NOACTIVATE = 3;
    private const int WM_POINTERUPDATE = 0x0245;
    private const int WM_POINTERDOWN = 0x0246;
    private const int WM_POINTERUP = 0x0247;
    private const uint SWP_NOACTIVATE = 0x0010;
    private const uint SWP_SHOWWINDOW = 0x0040;
    private const uint SW_HIDE = 0;
    private const int ULW_ALPHA = 2;

    /// <summary>
    /// Image pushed to the layered window; while it is null, Render still places and shows the
    /// window but sends no pixels.
    /// </summary>
    Bitmap bitmap = null;
    private Control owner;
    /// <summary>
    /// True between pointer down and pointer up; HandleDragMove raises DragMoved only while it is
    /// set.
    /// </summary>
    private bool showing;
    /// <summary>
    /// Backing delegates for DragMoved, DragStarted and DragEnded; the event accessors below swap
    /// them with compare-and-exchange.
    /// </summary>
    private EventHandler<LocationChangedEventArgs> LocationChanging;
    private EventHandler<LocationChangedEventArgs> Showing;
    private EventHandler<LocationChangedEventArgs> Hiding;
    /// <summary>
    /// Screen bounds of the overlay; until Bounds or LayerImage sets it, Render places a zero-size
    /// window at the origin.
    /// </summary>
    private Rectangle rect = Rectangle.Empty;
    /// <summary>
    /// Constant alpha from 0 to 255 applied on top of the bitmap's per-pixel alpha; 255 leaves the
    /// pixel alpha as it is.
    /// </summary>
    private int opacity = 255;

    public Control Owner
    {
        get
        {
            return owner;
        }
    }

    /// <summary>
    /// Only stores the owner, which is handed to each WindowMessageArgs; the native window is not
    /// created until Render.
    /// </summary>
    public LayeredOverlayWindow(Control ownerControl)
    {
        owner = ownerControl;
    }

    /// <summary>
    /// Popup, topmost, layered and tool-window styles; the layered style is what lets SetBitmap use
    /// UpdateLayeredWindow. Read only when Render creates the handle, so a change has no effect on
    /// a window that already exists.
    /// </summary>
    protected virtual CreateParams CreateWindowParams
    {
        get
        {
            CreateParams cp = new CreateParams();
            cp.Style |= unchecked((int)0x80000000);  // WS_POPUP
            cp.ExStyle |= 0x00000008; // WS_EX_TOPMOST
            cp.ClassStyle |= 0x00000008;  //CS_DBLCLKS 
            cp.ExStyle |= 0x00080000; // WS_EX_LAYERED
            cp.ExStyle |= 0x00000080; // WS_EX_TOOLWINDOW	
            return cp;
        }
    }

    public bool IsVisible
    {
        get
        {
            // A zero handle means Render has not run yet, so the window counts as hidden and no
            // native call is made.
            if (Handle == IntPtr.Zero)
                return false;
            else
                return NativeMethods.IsWindowVisible(Handle);
        }
    }

    public Rectangle Bounds
    {
        get
        {
            return rect;
        }
        set
        {
            // Assigning the same rectangle does nothing; while hidden, the new bounds are only
            // stored and take effect on the next Render.
            if (rect != value)
            {
                rect = value;
                if (IsVisible)
                    Render();
            }
        }
    }

    public Point Location
    {
        get
        {
            return rect.Location;
        }
        set
        {
            if (value != rect.Location)
            {
                // Location and Size both go through the Bounds setter, so the repaint-when-visible
                // rule lives in one place.
                Bounds = new Rectangle(value, rect.Size);
            }
        }
    }

    public Size Size
    {
        get
        {
            return rect.Size;
        }
        set
        {
            if (value != rect.Size)
                Bounds = new Rectangle(rect.Location, value);
        }
    }

    public Bitmap LayerImage
    {
        get
        {
            return bitmap;
        }
        set
        {
            // A non-null image resizes rect to the image's pixel size and keeps the top-left
            // corner: rect (10,20,50,50) with a 120x40 image becomes (10,20,120,40). Setting null
            // keeps the old rect.
            if (bitmap != value)
            {
                bitmap = value;
                if (bitmap != null)
                {
                    Rectangle bound = new Rectangle(rect.X, rect.Y, bitmap.Width, bitmap.Height);
                    rect = bound;
                }
                if (IsVisible)
                    Render();
            }
        }
    }

    public int Opacity
    {
        get
        {
            return opacity;
        }
        set
        {
            // Out-of-range values throw before anything changes; the value is later cast to a byte
            // for SourceConstantAlpha.
            if (value < 0 || value > 255)
                throw new InvalidOperationException();

            if (value != opacity)
            {
                opacity = value;
                if (IsVisible)
                    Render();
            }
        }
    }

    /// <summary>
    /// Pointer messages are wrapped with the owner and passed to the drag handlers; a handled
    /// message returns without base processing, and every other message goes to base.WndProc.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        // Answering MA_NOACTIVATE keeps a click on the overlay from activating it, so focus stays
        // where it was.
        if (m.Msg == WM_MOUSEACTIVATE)
        {
            m.Result = (IntPtr)MA_NOACTIVATE;
            return;
        }
        WindowMessageArgs lle = null;
        switch (m.Msg)
        {
            case WM_POINTERDOWN:
                lle = new WindowMessageArgs(m, Owner);
                HandleDragStart(lle);
                if (lle.Handled)
                    return;
                break;

            case WM_POINTERUP:
                lle = new WindowMessageArgs(m, Owner);
                HandleDragEnd(lle);
                if (lle.Handled)
                    return;
                break;

            case WM_POINTERUPDATE:
                lle = new WindowMessageArgs(m, Owner);
                HandleDragMove(lle);
                if (lle.Handled)
                    return;
                break;
        }
        base.WndProc(ref m);
    }

    /// <summary>
    /// Reports the pointer point raised by the overlay's height and clamped at zero: Y=30 with
    /// height 50 gives -20, then 0. Always marks the message handled.
    /// </summary>
    protected virtual void HandleDragStart(WindowMessageArgs e)
    {
        showing = true;
        e.Handled = true;

        Point location = e.Point;
        location.Y = location.Y - Size.Height;
        location.Y = Math.Max(0, location.Y);

        OnShowing(new LocationChangedEventArgs(location));

    }

    /// <summary>
    /// Uses the same offset as the drag start, clears showing first so later move messages stop
    /// raising DragMoved, then marks the message handled after raising DragEnded.
    /// </summary>
    protected virtual void HandleDragEnd(WindowMessageArgs e)
    {
        showing = false;

        Point location = e.Point;
        location.Y = location.Y - Size.Height;
        location.Y = Math.Max(0, location.Y);

        OnHiding(new LocationChangedEventArgs(location));
        e.Handled = true;
    }

    /// <summary>
    /// The location sits one pixel lower than at start and end: Y=100 with height 40 gives 61. When
    /// no drag is in progress the message stays unhandled and reaches base.WndProc.
    /// </summary>
    protected virtual void HandleDragMove(WindowMessageArgs e)
    {
        if (showing)
        {
            Point location = e.Point;
            location.Y = location.Y - Size.Height;
            location.Y = location.Y + 1;
            location.Y = Math.Max(0, location.Y);

            OnLocationChanging(new LocationChangedEventArgs(location));

            e.Handled = true;
        }
    }

    public event EventHandler<LocationChangedEventArgs> DragMoved
    {
        add
        {
            // The loop repeats when another thread replaced the delegate between the read and the
            // CompareExchange, so the combine is redone on the newer list.
            EventHandler<LocationChangedEventArgs> handler = this.LocationChanging;
            EventHandler<LocationChangedEventArgs> dummy;
            do
            {
                dummy = handler;
                EventHandler<LocationChangedEventArgs> newHandler = (EventHandler<LocationChangedEventArgs>)Delegate.Combine(dummy, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.LocationChanging, newHandler, dummy);
            }
            while (handler != dummy);
        }
        remove
        {
            EventHandler<LocationChangedEventArgs> handler = this.LocationChanging;
            EventHandler<LocationChangedEventArgs> dummy;
            do
            {
                dummy = handler;
                EventHandler<LocationChangedEventArgs> newHandler = (EventHandler<LocationChangedEventArgs>)Delegate.Remove(dummy, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.LocationChanging, newHandler, dummy);
            }
            while (handler != dummy);
        }
    }

    public event EventHandler<LocationChangedEventArgs> DragStarted
    {
        add
        {
            EventHandler<LocationChangedEventArgs> handler = this.Showing;
            EventHandler<LocationChangedEventArgs> dummy;
            do
            {
                dummy = handler;
                EventHandler<LocationChangedEventArgs> newHandler = (EventHandler<LocationChangedEventArgs>)Delegate.Combine(dummy, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.Showing, newHandler, dummy);
            }
            while (handler != dummy);
        }
        remove
        {
            EventHandler<LocationChangedEventArgs> handler = this.Showing;
            EventHandler<LocationChangedEventArgs> dummy;
            do
            {
                dummy = handler;
                EventHandler<LocationChangedEventArgs> newHandler = (EventHandler<LocationChangedEventArgs>)Delegate.Remove(dummy, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.Showing, newHandler, dummy);
            }
            while (handler != dummy);
        }
    }

    public event EventHandler<LocationChangedEventArgs> DragEnded
    {
        add
        {
            EventHandler<LocationChangedEventArgs> handler = this.Hiding;
            EventHandler<LocationChangedEventArgs> dummy;
            do
            {
                dummy = handler;
                EventHandler<LocationChangedEventArgs> newHandler = (EventHandler<LocationChangedEventArgs>)Delegate.Combine(dummy, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.Hiding, newHandler, dummy);
            }
            while (handler != dummy);
        }
        remove
        {
            EventHandler<LocationChangedEventArgs> handler = this.Hiding;
            EventHandler<LocationChangedEventArgs> dummy;
            do
            {
                dummy = handler;
                EventHandler<LocationChangedEventArgs> newHandler = (EventHandler<LocationChangedEventArgs>)Delegate.Remove(dummy, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.Hiding, newHandler, dummy);
            }
            while (handler != dummy);
        }
    }

    /// <summary>
    /// Raises DragStarted; with no subscribers nothing happens.
    /// </summary>
    private void OnShowing(LocationChangedEventArgs e)
    {
        if (this.Showing != null)
            Showing(this, e);
    }

    private void OnHiding(LocationChangedEventArgs e)
    {
        if (this.Hiding != null)
            Hiding(this, e);
    }

    private void OnLocationChanging(LocationChangedEventArgs e)
    {
        if (LocationChanging != null)
            LocationChanging(this, e);
    }

    /// <summary>
    /// Returns early only when the window is visible and already at that point; otherwise it always
    /// ends with Render, so it also shows a hidden window, unlike the Location setter.
    /// </summary>
    public void MoveTo(Point newLocation)
    {
        if (IsVisible && newLocation == this.Location)
            return;

        this.Location = newLocation;
        Render();
    }

    /// <summary>
    /// Order matters: the handle must exist before SetWindowPos, which shows the window topmost at
    /// Bounds without activating it, and SetBitmap then supplies the layered content.
    /// </summary>
    public void Render()
    {
        if (Handle == IntPtr.Zero)
            CreateHandle(CreateWindowParams);

        NativeMethods.SetWindowPos(Handle, LayeredWindowNative.HWND_TOPMOST,
                                      Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height, SWP_SHOWWINDOW | SWP_NOACTIVATE);
        SetBitmap(LayerImage);
    }

    /// <summary>
    /// Does nothing before the first Render; the handle is kept, so a later Render shows the same
    /// window again.
    /// </summary>
    public void Hide()
    {
        if (Handle == IntPtr.Zero)
            return;
        NativeMethods.ShowWindow(Handle, SW_HIDE);
    }

    /// <summary>
    /// A null bitmap is a no-op and any pixel format other than 32bpp ARGB throws, because the
    /// blend below reads per-pixel alpha from the bitmap.
    /// </summary>
    void SetBitmap(Bitmap bitmap)
    {
        if (bitmap == null)
            return;

        if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            throw new InvalidOperationException();

        IntPtr screenDc = NativeMethods.GetDC(IntPtr.Zero);
        IntPtr memDc = NativeMethods.CreateCompatibleDC(screenDc);
        IntPtr hBitmap = IntPtr.Zero;
        IntPtr oldBitmap = IntPtr.Zero;

        try
        {
            // The GDI copy gets a fully transparent background colour.
            hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
            oldBitmap = NativeMethods.SelectObject(memDc, hBitmap);

            LayeredWindowNative.NativeSize size = new LayeredWindowNative.NativeSize(bitmap.Width, bitmap.Height);
            LayeredWindowNative.NativePoint pointSource = new LayeredWindowNative.NativePoint(0, 0);

            // Centres the bitmap on rect: rect (0,0,100,100) with a 60x40 bitmap gives (20,30).
            // After LayerImage has sized rect to the bitmap, this is just rect's top-left.
            LayeredWindowNative.NativePoint topPos = new LayeredWindowNative.NativePoint(rect.Left + rect.Width / 2 - bitmap.Width / 2, rect.Top + rect.Height / 2 - bitmap.Height / 2);

            LayeredWindowNative.BlendFunction blend = new LayeredWindowNative.BlendFunction();
            // AC_SRC_OVER with AC_SRC_ALPHA: the bitmap's own alpha is used per pixel, then scaled
            // by Opacity.
            blend.BlendOp = 0;
            blend.BlendFlags = 0;
            blend.SourceConstantAlpha = (byte)Opacity;
            blend.AlphaFormat = 1;

            NativeMethods.UpdateLayeredWindow(Handle, screenDc, ref topPos, ref size, memDc, ref pointSource, 0,
                ref blend, ULW_ALPHA);

        }
        finally
        {
            // Releases the screen DC, reselects the old object before deleting the GDI bitmap so
            // it is no longer selected into the memory DC, then deletes the memory DC.
            NativeMethods.ReleaseDC(IntPtr.Zero, screenDc);
            if (hBitmap != IntPtr.Zero)
            {
                NativeMethods.SelectObject(memDc, oldBitmap);
                NativeMethods.DeleteObject(hBitmap);
            }
            NativeMethods.DeleteDC(memDc);
        }
    }
}
