using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// A borderless window floating over the control it belongs to (argument tips, IntelliSense lists, descriptions,
/// drop-downs): shown without taking the focus, placed in screen coordinates or relative to its anchor control,
/// and, while IsDraggable, moved by dragging it with the left button.
/// </summary>
internal class AnchoredFloatingForm : Form
{
    private const int DWMWA_WINDOW_CORNER_PREFERENCE = 33;
    private const int DWMWCP_ROUNDSMALL = 3;

    private Control anchorControl;
    private Point anchorLocation;
    private bool dragging;
    private Point dragStart;

    public AnchoredFloatingForm(Control anchorControl, bool topMost)
    {
        this.anchorControl = anchorControl;
        this.FormBorderStyle = FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.TopMost = topMost;
        this.OnInitialize();
    }

    /// <summary>The control the window belongs to (a shared list window is handed to the control it opens for).</summary>
    public Control AnchorControl
    {
        get { return this.anchorControl; }
        internal set { this.anchorControl = value; }
    }

    /// <summary>
    /// The corner the desktop window manager gives the window when its handle is made (a
    /// DWMWA_WINDOW_CORNER_PREFERENCE value: small round corners by default); 0 leaves the system's
    /// choice alone.
    /// </summary>
    private protected virtual int CornerPreference
    {
        get { return DWMWCP_ROUNDSMALL; }
    }

    /// <summary>The place of the window in the client coordinates of the anchor control.</summary>
    public Point AnchorLocation
    {
        get { return this.anchorLocation; }
        set
        {
            this.anchorLocation = value;
            this.SetLocation(this.anchorControl.PointToScreen(value));
        }
    }

    /// <summary>Whether a drag with the left button moves the window.</summary>
    public bool IsDraggable { get; set; }

    /// <summary>Showing the window leaves the focus where it is.</summary>
    protected override bool ShowWithoutActivation
    {
        get { return true; }
    }

    /// <summary>Called once from the constructor: derived windows add their controls here.</summary>
    private protected virtual void OnInitialize()
    {
    }

    /// <summary>Puts a control into the window (derived windows call it from OnInitialize).</summary>
    private protected void AttachControl(Control control)
    {
        this.Controls.Add(control);
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        int preference = this.CornerPreference;
        // Windows before 11 do not know the attribute and refuse it; the window then keeps square corners.
        if (preference != 0)
            DwmSetWindowAttribute(this.Handle, DWMWA_WINDOW_CORNER_PREFERENCE, ref preference, 4);
    }

    [DllImport("dwmapi.dll")]
    private static extern int DwmSetWindowAttribute(IntPtr hWnd, int attribute, ref int value, int size);

    /// <summary>Moves the window to this screen location.</summary>
    public void SetLocation(Point screenLocation)
    {
        this.Location = screenLocation;
    }

    /// <summary>Shows the window without activating it, owned by the given form or else by the anchor control's form.</summary>
    public void ShowAnchored(Form owner)
    {
        this.ShowInternal(false, owner ?? this.anchorControl.FindForm());
    }

    protected virtual void ShowInternal(bool activate, Form owner)
    {
        if (!this.Visible)
        {
            if (owner != null && owner != this)
            {
                this.Show(owner);
            }
            else
            {
                this.Show();
            }
        }
        if (activate)
        {
            this.Activate();
        }
    }

    public void HideWindow()
    {
        this.dragging = false;
        this.Hide();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (this.IsDraggable && e.Button == MouseButtons.Left)
        {
            this.dragging = true;
            this.dragStart = e.Location;
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (this.dragging)
        {
            this.SetLocation(new Point(this.Left + e.X - this.dragStart.X, this.Top + e.Y - this.dragStart.Y));
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        this.dragging = false;
    }
}
