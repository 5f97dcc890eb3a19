/*
 * Provides a borderless, top-most tool popup that never takes focus. Several paths keep it from
 * activating: CreateParams adds the popup, tool-window, no-activate and top-most styles; WndProc
 * answers WM_MOUSEACTIVATE with MA_NOACTIVATE; and AddContent wraps each child's window target so
 * children answer the same way. The popup is positioned relative to an owner control. If that
 * owner implements IWindowMessageHandler, its form's messages, and those of the MDI parent when
 * there is one, are hooked until Dispose. Showing and hiding go through NativeMethods calls rather
 * than Form.Show. A left-button drag moves the window when Draggable is set.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

#region UI Editing Template Code

#region FloatingWindowBase

internal abstract class FloatingWindowBase : Form
{
    #region Constructor def

    protected const int StateDefault = 0;
    protected const int StateDragging = 1;
    protected const int StateLocked = 2;
    protected internal const int StateDwmValue = 3;

    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_NCPAINT = 0x0085;
    private const int WM_SIZING = 0x0214;
    private const int WM_MOVING = 0x0216;
    private const int MA_NOACTIVATE = 3;

    private const int WS_POPUP = unchecked((int)0x80000000);
    private const int WS_BORDER = 0x00800000;
    private const int WS_CAPTION = 0x00C00000;
    private const int WS_SYSMENU = 0x00080000;
    private const int WS_THICKFRAME = 0x00040000;
    private const int WS_MINIMIZEBOX = 0x00020000;
    private const int WS_MAXIMIZEBOX = 0x00010000;
    private const int WS_EX_TOPMOST = 0x00000008;
    private const int WS_EX_TOOLWINDOW = 0x00000080;
    private const int WS_EX_NOACTIVATE = 0x08000000;
    private const int CS_DROPSHADOW = 0x00020000;

    private const int SW_HIDE = 0;
    private const int SW_SHOWNOACTIVATE = 4;

    private const int DWMWA_NCRENDERING_POLICY = 2;
    private const int DWMWA_WINDOW_CORNER_PREFERENCE = 33;
    private const int DWMNCRP_ENABLED = 2;

    private bool compositionEnabled;

    private Control owner;
    private Point dragStart;

    private MessageHookWindow ownerHook;
    private MessageHookWindow mdiParentHook;

    private bool draggable;

    protected override Cursor DefaultCursor
    {
        get
        {
            if (Draggable)
                return Cursors.SizeAll;
            else
                return base.DefaultCursor;
        }
    }
    
    /// <summary>
    /// Subclasses may override this value; 0 skips the corner-preference call in OnHandleCreated.
    /// </summary>
    private protected virtual int DwmAttributeValue
    {
        get { return StateDwmValue; }
    }

    /// <summary>
    /// The owner may be null; the window then keeps screen coordinates. InitializeContent is a
    /// virtual call made from this constructor, so an override runs before any derived constructor
    /// body and must not rely on fields set there.
    /// </summary>
    protected FloatingWindowBase(Control owner, bool movable = true)
    {
        SuspendLayout();
        this.owner = owner;
        ShowInTaskbar = false;
        FormBorderStyle = FormBorderStyle.None;
        SetStyle(ControlStyles.StandardClick | ControlStyles.Selectable | ControlStyles.StandardDoubleClick, false);
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        AutoScaleMode=AutoScaleMode.Dpi;
        AutoScaleDimensions=new System.Drawing.SizeF(96F, 96F);
        if (owner != null)
        {
            // Starts the window at the owner's top-left corner on screen.
            this.Location = owner.PointToScreen(Point.Empty);
        }
        InitializeContent();
        ResumeLayout();
        Draggable = movable;
        RegisterMessageHooks();
    }

    private protected virtual void InitializeContent()
    {
    }

    /// <summary>
    /// Reading form.Handle creates the form's handle if it does not exist yet. An MDI child also
    /// hooks its MDI parent, so messages from both windows reach the handler.
    /// </summary>
    private void RegisterMessageHooks()
    {
        if (ownerHook == null)
        {
            IWindowMessageHandler handler = owner as IWindowMessageHandler;
            if (handler != null)
            {
                Form form = owner.FindForm();
                if (form != null)
                {
                    ownerHook = new MessageHookWindow(form.Handle, handler);
                    if (form.IsMdiChild)
                        mdiParentHook = new MessageHookWindow(form.MdiParent.Handle, handler);
                }
            }
        }
    }
    #endregion
    #region IDisposable implementations
    /// <summary>
    /// mdiParentHook is only created together with ownerHook, so checking ownerHook alone covers
    /// both.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (ownerHook != null)
        {
            ownerHook.ReleaseHandle();
            mdiParentHook?.ReleaseHandle();
            ownerHook = mdiParentHook = null;
        }
    }
    #endregion
    #region properties implementations

    protected Control OwnerControl
    {
        get { return owner; }
        private protected set { owner = value; }
    }

    #endregion
    #region overrides Create Accelerator
    /// <summary>
    /// compositionEnabled is refreshed each time these parameters are read. Handle creation reads
    /// them, so the value is current when OnHandleCreated and WM_NCPAINT use it.
    /// </summary>
    protected override CreateParams CreateParams
    {
        get
        {
            compositionEnabled = AutoHidePopup.CheckCompositionEnabled();
            CreateParams cp = base.CreateParams;
            Point location = Location;
            cp.X = location.X;
            cp.Y = location.Y;

            int style = cp.Style;
            style |= WS_POPUP;
            // Caption, system menu, sizing frame and min/max boxes are always stripped; a thin
            // border returns only when FormBorderStyle is not None.
            style &= ~(WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX);
            if (FormBorderStyle != FormBorderStyle.None)
            {
                style |= WS_BORDER;
            }
            cp.Style = style;
            cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE | WS_EX_TOPMOST;
            // The class drop shadow is requested only when composition is off.
            if (compositionEnabled)
            {
                cp.ClassStyle &= ~CS_DROPSHADOW;
            }
            else
            {
                cp.ClassStyle |= CS_DROPSHADOW;
            }
            return cp;
        }
    }
    #endregion

    /// <summary>
    /// Expresses the position in the owner's client coordinates. For an owner whose client origin
    /// is at screen (100,200) and a window at (150,260), this returns (50,60). The setter converts
    /// back the same way.
    /// </summary>
    public Point ClientLocation
    {
        get
        {
            if (owner == null) return this.Location;

            Point point = this.owner.PointToClient(Location);

            return point;
        }

        set
        {
            this.Location = owner == null ? value : owner.PointToScreen(value); 
        }
    }

    private protected void SetPosition(Point location)
    {
        this.Location = location;
    }

    public void ShowFloating(Form ownerForm = null)
    {
        ShowWindowCore(true, ownerForm);
    }

    /// <summary>
    /// Does nothing if the window is already visible. It creates the handle when needed and shows
    /// the window with SW_SHOWNOACTIVATE, so focus stays where it was. The ownerForm step runs only
    /// when that form already has a handle.
    /// </summary>
    protected virtual void ShowWindowCore(bool update, Form ownerForm)
    {
        if (Visible)
            return;
        if (!IsHandleCreated)
            CreateHandle();

        IntPtr handle = Handle;
        if (ownerForm != null && ownerForm.IsHandleCreated)
        {
            NativeMethods.m_ad(ownerForm.Handle, handle, 0, 0, 0, 0, NativeMethods.t.a | NativeMethods.t.b | NativeMethods.t.d | NativeMethods.t.j | NativeMethods.t.k);
        }
        NativeMethods.m_ae(handle, SW_SHOWNOACTIVATE);
        if (update)
            NativeMethods.m_af(handle);
    }

    /// <summary>
    /// Hides through SW_HIDE first, then clears Visible if it is still set. Before a handle exists
    /// the call is a no-op.
    /// </summary>
    public void HideFloating()
    {
        if (!IsHandleCreated)
            return;

        NativeMethods.m_ae(Handle, SW_HIDE);
        if (Visible)
            Visible = false;
    }

    #region override HandleCreated
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        // The value is passed by reference as a 4-byte int, as DwmSetWindowAttribute expects.
        int value = DwmAttributeValue;
        if (compositionEnabled && value != 0)
            AutoHidePopup.DwmSetWindowAttribute(Handle, DWMWA_WINDOW_CORNER_PREFERENCE, ref value, 4);
    }
    #endregion

    protected virtual bool Draggable { get { return draggable; } set { draggable = value; } }

    /// <summary>
    /// Records only the grab point; base.OnMouseDown is not called, so no MouseDown event is
    /// raised.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            dragStart = e.Location;
        }
    }

    /// <summary>
    /// With dragStart (10,10), the cursor at (15,12) and Location (300,400), the window moves to
    /// (305,402). The cursor's screen point is taken before the move and mapped back afterwards,
    /// giving (10,10) again. This keeps the grab offset fixed for the next move.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (Draggable && (e.Button & MouseButtons.Left) != 0)
        {
            Point loc = e.Location;
            Point pt = this.Location;
            pt = new Point(pt.X + (loc.X - dragStart.X), pt.Y + (loc.Y - dragStart.Y));

            loc = this.PointToScreen(loc);
            this.Location = pt;

            dragStart = this.PointToClient(loc);
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
    }

    public void AddContent(Control control)
    {
        // The wrapper must be in place before the control is added, so that its mouse-activate and
        // hit-test messages are answered without activating the window.
        control.WindowTarget = new NoActivateTarget(control.WindowTarget);

        Controls.Add(control);
    }

    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            #region Mouse Activate case

            case WM_MOUSEACTIVATE:
                {
                    m.Result = (IntPtr)MA_NOACTIVATE;
                    return;
                }
            #endregion
            #region Non-client Paint case

            // With composition on and a sizable border, non-client rendering is enabled and the
            // frame is extended by a margin of 1. Default non-client painting is then skipped;
            // otherwise the message falls through to base.WndProc.
            case WM_NCPAINT:
                {
                    if (compositionEnabled && FormBorderStyle == FormBorderStyle.Sizable)
                    {
                        int value = DWMNCRP_ENABLED;
                        IntPtr hWnd = this.Handle;
                        AutoHidePopup.DwmSetWindowAttribute(hWnd, DWMWA_NCRENDERING_POLICY, ref value, 4);
                        NativeMethods.FrameMargins margins = new NativeMethods.FrameMargins(1);
                        AutoHidePopup.DwmExtendFrameIntoClientArea(hWnd, ref margins);
                        return;
                    }
                    break;
                }
            #endregion
            #region Sizing and Moving case

            // LParam is read as a NativeMethods.MeasureItemInfo and passed to NativeMethods.m_ad,
            // with two of its field differences as the last size arguments. Returning here keeps
            // the default sizing and moving handling from running.
            case WM_SIZING:
            case WM_MOVING:
                NativeMethods.MeasureItemInfo rect = (NativeMethods.MeasureItemInfo)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.MeasureItemInfo));
                NativeMethods.m_ad(this.Handle, IntPtr.Zero, rect._a, rect._b, rect._c - rect._a, rect._d - rect._b, NativeMethods.t.c | NativeMethods.t.d);
                return;
            #endregion
        }
        base.WndProc(ref m);
    }

    #region Subclasses implementations
    /// <summary>
    /// Adds the no-activation answer on top of the base wrapper. Every other message, hit tests
    /// included, goes to the base OnMessage.
    /// </summary>
    private class NoActivateTarget : WindowTargetWrapper, IWindowTarget
    {
        public NoActivateTarget(IWindowTarget target)
            : base(target)
        {
        }

        void IWindowTarget.OnMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEACTIVATE:
                    m.Result = (IntPtr)MA_NOACTIVATE;
                    break;

                default:
                    base.OnMessage(ref m);
                    break;
            }
        }
    }
    #endregion

}

#endregion

#region WindowTargetWrapper

/// <summary>
/// Wraps a control's window target and forwards every message to it except WM_NCHITTEST, which is
/// answered with HTTRANSPARENT. Mouse input over the wrapped control therefore falls to the window
/// beneath it in the same thread.
/// </summary>
internal class WindowTargetWrapper : IWindowTarget, IDisposable
{
    private const int WM_NCHITTEST = 0x0084;
    private const int HTTRANSPARENT = -1;

    private protected IWindowTarget innerTarget;

    public WindowTargetWrapper(IWindowTarget windowTarget)
    {
        this.innerTarget = windowTarget;
    }

    public void OnHandleChange(IntPtr newHandle)
    {
        innerTarget.OnHandleChange(newHandle);
    }

    public void OnMessage(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_NCHITTEST:
                m.Result = new IntPtr(HTTRANSPARENT);
                break;

            default:
                innerTarget.OnMessage(ref m);
                break;
        }
    }

    /// <summary>
    /// Disposes the inner target only if it implements IDisposable, then drops it, so a second call
    /// does nothing.
    /// </summary>
    public void Dispose()
    {
        if (innerTarget != null)
        {
            IDisposable disposable = innerTarget as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            innerTarget = null;
            GC.SuppressFinalize(this);
        }
    }
}

#endregion
#endregion
