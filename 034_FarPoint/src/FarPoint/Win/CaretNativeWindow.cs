/*
 * Shows a bitmap in a topmost, non-activating, layered popup window and turns pointer down, update
 * and up messages into Showing, Moved and Hiding events. A pointer-down message starts a drag and
 * a pointer-up message ends it, and only updates that arrive during a drag raise Moved. Each event
 * carries the pointer point moved up by the window height and clamped at zero. Changing Bounds,
 * Location, Size, Image or Opacity redraws at once only while the window is visible; otherwise the
 * change waits for the next Render. Render creates the handle on first use, positions and shows
 * the window, then pushes the bitmap through UpdateLayeredWindow.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;
using FarPoint.Win;

// A helper class to create and manage a window created and owned by the caret
internal class CaretWindow: NativeWindow
{
    /// <summary>
    /// The layered extended style is what lets UpdateLayeredWindow draw the window; the tool-window
    /// style keeps it off the taskbar.
    /// </summary>
    private const int WS_POPUP = unchecked((int)0x80000000);
    private const int WS_EX_TOPMOST = 0x00000008;
    private const int WS_EX_TOOLWINDOW = 0x00000080;
    private const int WS_EX_LAYERED = 0x00080000;
    private const int CS_DBLCLKS = 0x0008;

    /// <summary>
    /// WM_MOUSEACTIVATE is answered with MA_NOACTIVATE so that clicking the window never takes
    /// activation away from the owner.
    /// </summary>
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int MA_NOACTIVATE = 3;
    private const int WM_POINTERUPDATE = 0x0245;
    private const int WM_POINTERDOWN = 0x0246;
    private const int WM_POINTERUP = 0x0247;

    private const uint SWP_NOACTIVATE = 0x0010;
    private const uint SWP_SHOWWINDOW = 0x0040;
    private const int ULW_ALPHA = 2;

    /// <summary>
    /// Must be Format32bppArgb by the time it is drawn, or UpdateBitMap throws.
    /// </summary>
    private Bitmap _caretBitMap;
    private Rectangle _rect = Rectangle.Empty;
    private Control _ctrl;
    /// <summary>
    /// Constant alpha from 0 to 255, applied on top of each pixel's own alpha; 255 leaves the
    /// per-pixel alpha unchanged.
    /// </summary>
    private int _alpha = 0xFF;
    /// <summary>
    /// Set by pointer down and cleared by pointer up; while false, pointer updates fall through to
    /// the default handling.
    /// </summary>
    private bool _isDragging;

    public CaretWindow(Control ctrl)
    {
        this._ctrl = ctrl;
    }

    [DllImport("user32.dll")]
    private static extern bool ShowCaret(IntPtr hWnd);

    [DllImport("user32.dll")]
    private static extern bool HideCaret(IntPtr hWnd);

    public Control Owner { get { return _ctrl; } }

    protected virtual CreateParams WindowCreateParams
    {
        get
        {
            var pParam = new CreateParams();
            pParam.Style |= WS_POPUP;
            pParam.ExStyle |= WS_EX_TOPMOST;
            pParam.ClassStyle |= CS_DBLCLKS;
            pParam.ExStyle |= WS_EX_LAYERED;
            pParam.ExStyle |= WS_EX_TOOLWINDOW;
            return pParam;
        }
    }

    /// <summary>
    /// False after Hide even though the handle still exists, so the setters stop redrawing until
    /// Render is called again.
    /// </summary>
    public bool IsCreated
    {
        get
        {
            if (this.Handle == IntPtr.Zero)
            {
                return false;
            }

            return NativeMethods.IsWindowVisible(this.Handle);
        }
    }

    public Rectangle Bounds
    {
        get { return _rect; }
        set
        {
            if (_rect != value)
            {
                _rect = value;
                if (IsCreated)
                    Render();
            }
        }
    }

    public Point Location
    {
        get { return _rect.Location; }
        set
        {
            if (value != _rect.Location)
            {
                this.Bounds = new Rectangle(value, _rect.Size);
            }
        }
    }

    public Size Size
    {
        get { return _rect.Size; }
        set
        {
            if (value != _rect.Size)
            {
                this.Bounds = new Rectangle(_rect.Location, value);
            }
        }
    }

    public Bitmap Image
    {
        get { return _caretBitMap; }
        set
        {
            if (_caretBitMap != value)
            {
                _caretBitMap = value;
                // Writes _rect directly, not through Bounds, so the window is resized to the
                // bitmap while keeping its location and redrawn only once.
                Rectangle r = new Rectangle(_rect.X, _rect.Y, _caretBitMap.Width, _caretBitMap.Height);
                _rect = r;

                if (IsCreated)
                    Render();
            }
        }
    }

    public int Opacity
    {
        get { return _alpha; }
        set
        {
            // Values outside the byte range are rejected because the value is later cast to the
            // blend's constant alpha byte.
            if (value < 0 || value > 0xFF)
            {
                throw new InvalidOperationException();
            }
            if (value != _alpha)
            {
                _alpha = value;
                if (IsCreated)
                    Render();
            }
        }
    }

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_MOUSEACTIVATE)
        {
            m.Result = (IntPtr)MA_NOACTIVATE; // WM_MOUSEACTIVATE's LOWORD returns MA_NOACTIVATE, which means no activate happens at mouse down or mouse up
            return;
        }
        // Each pointer message is wrapped with the owner control; if a handler marks it Handled,
        // base.WndProc is skipped.
        CaretMessageArgs args = null;
        switch (m.Msg)
        {
            case WM_POINTERDOWN:
                args = new CaretMessageArgs(m, Owner);
                OnCaretShowing(args);
                if (args.Handled)
                {
                    return;
                }
                break;
            case WM_POINTERUP:
                args = new CaretMessageArgs(m, Owner);
                OnCaretHiding(args);
                if (args.Handled)
                {
                    return;
                }
                break;
            case WM_POINTERUPDATE:
                args = new CaretMessageArgs(m, Owner);
                OnCaretMoving(args);
                if (args.Handled)
                {
                    return;
                }
                break;
        }
        base.WndProc(ref m);
    }

    protected virtual void OnCaretShowing(CaretMessageArgs e)
    {
        _isDragging = true;
        e.Handled = true;
        
        // Example: a point at (40, 50) with a window height of 16 gives (40, 34); a point at (40,
        // 10) gives -6, which is clamped to (40, 0).
        Point p = e.Location;
        p.Y -= Size.Height;
        p.Y = Math.Max(0, p.Y);
        
        OnShowing(new LocationChangedEventArgs(p));
    }

    protected virtual void OnCaretHiding(CaretMessageArgs e)
    {
        _isDragging = false;
        
        Point p = e.Location;
        p.Y -= Size.Height;
        p.Y = Math.Max(0, p.Y);

        OnHiding(new LocationChangedEventArgs(p));
        e.Handled = true;
    }

    /// <summary>
    /// Example: with a height of 16, a point at y = 50 gives 50 - 16 + 1 = 35, one pixel lower than
    /// the Showing and Hiding points.
    /// </summary>
    protected virtual void OnCaretMoving(CaretMessageArgs e)
    {
        if(_isDragging)
        {
            Point p = e.Location;
            p.Y -= Size.Height;
            p.Y += 1;
            p.Y = Math.Max(0, p.Y);

            OnMoved(new LocationChangedEventArgs(p));
            e.Handled = true;                
        }
    }

    #region Events

    public event EventHandler<LocationChangedEventArgs> Moved;
    public event EventHandler<LocationChangedEventArgs> Showing;
    public event EventHandler<LocationChangedEventArgs> Hiding;

    private void OnShowing(LocationChangedEventArgs e)
    {
        if(Showing != null)
            Showing(this, e);
    }

    private void OnHiding(LocationChangedEventArgs e)
    {
        if (Hiding != null)
            Hiding(this, e);
    }

    private void OnMoved(LocationChangedEventArgs e)
    {
        if (Moved != null)
            Moved(this, e);
    }

    #endregion

    /// <summary>
    /// The early return only applies while the window is visible, so a hidden window is always
    /// moved and shown again by Render.
    /// </summary>
    public void MoveTo(Point p)
    {
        if (IsCreated && p == Location)
        // no updates happen if location doesn't change
        {
            return;
        }
        Location = p;

        Render();
    }

    /// <summary>
    /// SWP_SHOWWINDOW makes the window visible, so IsCreated is true after this call and later
    /// property changes redraw immediately.
    /// </summary>
    public void Render()
    {
        // Create it if it does not exist
        if (Handle == IntPtr.Zero) CreateHandle(WindowCreateParams);

        // Set its location and size
        NativeMethods.SetWindowPos(this.Handle, NativeConstants.HandleMinusOne, Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height, SWP_NOACTIVATE | SWP_SHOWWINDOW);

        // sets the bitmap image
        UpdateBitMap(Image);
    }

    /// <summary>
    /// The handle is kept, so the next Render shows the window again without creating a new one.
    /// </summary>
    public void Hide()
    {
        if (Handle == IntPtr.Zero) return;

        NativeMethods.ShowWindow(this.Handle, 0u); // 0 ==> SW_HIDE
    }

    /// <summary>
    /// Draws from a memory DC compatible with the screen DC. With ULW_ALPHA, the per-pixel alpha in
    /// the ARGB bitmap is blended together with the Opacity value.
    /// </summary>
    private void UpdateBitMap(Bitmap bmp)
    {
        if (bmp == null) return;

        if (bmp.PixelFormat != PixelFormat.Format32bppArgb) throw new InvalidOperationException();

        IntPtr screenDC = NativeMethods.GetDC(IntPtr.Zero);
        IntPtr dc = NativeMethods.CreateCompatibleDC(screenDC);
        IntPtr hBitmap = IntPtr.Zero;
        IntPtr hOldBitmap = IntPtr.Zero;

        try
        {
            // GetHbitmap is given a fully transparent background colour so the alpha channel
            // carries over into the GDI bitmap.
            hBitmap = bmp.GetHbitmap(Color.FromArgb(0));
            hOldBitmap = NativeMethods.SelectObject(dc, hBitmap);

            NativeConstants.NativePoint size = new NativeConstants.NativePoint(bmp.Width, bmp.Height);
            NativeConstants.PointWrapper src = new NativeConstants.PointWrapper(0, 0);
            // centered.
            NativeConstants.PointWrapper pt = new NativeConstants.PointWrapper(this.Bounds.Left + this.Bounds.Width / 2 - bmp.Width / 2, this.Bounds.Top + this.Bounds.Height / 2 - bmp.Height / 2);
            NativeConstants.PackedBytes blend = new NativeConstants.PackedBytes();
            blend.First = 0; // AC_SRC_OVER
            blend.Second = 0;
            // SourceConstantAlpha comes from Opacity, already checked to be within 0 to 255.
            blend.Third = (byte)this.Opacity;
            blend.Fourth = 1; // AC_SRC_ALPHA
            NativeMethods.UpdateLayeredWindow(this.Handle, screenDC, ref pt, ref size, dc, ref src, 0, ref blend, ULW_ALPHA);
        }
        finally
        {
            NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
            if (hBitmap != IntPtr.Zero)
            {
                // The previous bitmap is selected back into the memory DC before hBitmap is
                // deleted, because a GDI bitmap should not be deleted while it is still selected
                // into a DC.
                NativeMethods.SelectObject(dc, hOldBitmap);
                NativeMethods.DeleteObject(hBitmap);
            }
            NativeMethods.DeleteDC(dc);
        }
    }
}

namespace FarPoint.Win
{
    /// <summary>
    /// Hidden from the designer and from editor member lists; carries the adjusted point computed
    /// by the pointer handlers.
    /// </summary>
    [BrowsableAttribute(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class LocationChangedEventArgs: EventArgs
    {
        Point _location;
        public Point NewLocation { get { return _location; } }

        public LocationChangedEventArgs(Point newLocation)
        {
            _location = newLocation;
        }
    }
}
