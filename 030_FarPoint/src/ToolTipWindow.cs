/*
 * A native popup window that shows one text tip, sized to the measured text plus padding and
 * painted by hand with a vertical gradient, cut corners, a border and a small shadow. The
 * constructor measures the text and creates the window under the given parent control. Text and
 * the size properties resize the window at once, while font and colour changes show only at the
 * next paint. Show and ShowAt display the tip and restart the hide timer when a hide delay was
 * set. Both timers hide the tip when they fire.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal class ToolTipWindow : NativeWindow, IDisposable
{

    /// <summary>
    /// Default interval in milliseconds for the show timer until StartShowTimer sets its own.
    /// </summary>
    private const int spdlyDownTimer = 1000;
    /// <summary>
    /// Default hide delay in milliseconds, also restored when HideDelay is given zero or less.
    /// </summary>
    private const int spdlyHideTimer = 2000;

    /// <summary>
    /// Used here only as the side length of the scratch bitmap the constructor measures text with.
    /// </summary>
    private const int fpsmSpacing = 2;
    private const int fpsmTextPadding = 2;

    private System.Windows.Forms.Timer hideTimer;
    private System.Windows.Forms.Timer showTimer;

    /// <summary>
    /// True only after HideDelay was set to a positive value; Show and ShowAt restart the hide
    /// timer only then.
    /// </summary>
    private bool hideTimerIsSpecified;
    private bool isShown;

    private Color gradientStart;
    private Color gradientEnd;
    private Color textColor;
    private Font currentFont;

    private string tipText = string.Empty;

    private Font tipFont = SystemFonts.DefaultFont;
    /// <summary>
    /// Added on each side of the measured text, so the window is the text size plus 8 pixels in
    /// each direction.
    /// </summary>
    private int tipPadding = 4;

    private Color borderColor = Color.FromArgb(118, 118, 118);
    private Color defaultGradientStart = Color.White;

    private Color defaultGradientEnd = Color.FromArgb(203, 218, 239);
    private Color shadowColor = Color.FromArgb(142, 142, 142);

    private Color defaultTextColor = Color.FromArgb(50, 10, 50);

    private Font defaultFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f);

    /// <summary>
    /// Fallback sizes, kept when a measured dimension comes out as 0.
    /// </summary>
    private int tipWidth = 50;

    private int tipHeight = 22;

    // Constructors

    public ToolTipWindow(Control w, string s)
    {

        this.gradientStart = this.defaultGradientStart;
        this.gradientEnd = this.defaultGradientEnd;
        this.textColor = this.defaultTextColor;
        this.currentFont = this.defaultFont;

        this.hideTimer = new System.Windows.Forms.Timer();
        this.hideTimer.Interval = spdlyHideTimer;
        this.hideTimer.Tick += new EventHandler(this.OnTimerTick);
        this.showTimer = new System.Windows.Forms.Timer();
        this.showTimer.Interval = spdlyDownTimer;
        this.showTimer.Tick += new EventHandler(this.OnTimerTick);

        this.tipText = s;

        // The bitmap exists only to get a Graphics for MeasureString. Example: text measuring 60.7
        // by 13.8 gives tipWidth 60 + 8 = 68 and tipHeight 13 + 8 = 21, since the casts truncate.
        using (Bitmap bitmap = new Bitmap(fpsmSpacing, fpsmSpacing))
        {

            Graphics graph = Graphics.FromImage(bitmap);
            SizeF msrStringSize = graph.MeasureString(this.tipText, this.currentFont);

            int width = (int)msrStringSize.Width;
            int height = (int)msrStringSize.Height;

            if (height > 0)
            {
                this.tipHeight = height + 2 * this.tipPadding;
            }
            if (width > 0)
            {
                this.tipWidth = width + 2 * this.tipPadding;
            }

            graph.Dispose();

        }

        // Assign this object to a tool tip "Window"
        CreateParams cp = new CreateParams();
        cp.Caption = DefaultResources.ToolTip;
        cp.Height = this.tipHeight;
        cp.Width = this.tipWidth;
        // Reading Handle creates the parent control's handle if it has none yet.
        cp.Parent = w.Handle;
        // Starting position only; ShowAt moves the window to the requested point.
        cp.X = 100;
        cp.Y = 100;
        cp.ExStyle = 524416;
        cp.Style = -2080374784;

        // Windows 5.1 and later get one class style, earlier versions another.
        if ((Environment.OSVersion.Version.Major > 5) || (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1))
        {
            cp.ClassStyle = 131072;
        }
        else
        {
            cp.ClassStyle = 32;
        }

        // Actually tell Windows to create this tip
        this.CreateHandle(cp);
        // Passes white, the same colour the paint code fills the whole client area with before
        // drawing the tip shape.
        ConverterRegistry.SetLayeredWindowAttributes(base.Handle, ConverterRegistry.RGB(Color.White.R, Color.White.G, Color.White.B), 0, 1);

    }

    // Properties

    #region Font
    public Font Font
    {
        get
        {
            return this.currentFont;
        }
        // Changing the font neither re-measures nor resizes the window, so set Font before Text
        // for Text to measure with it; like the colour properties, the new value appears only at
        // the next paint.
        set
        {
            if (this.currentFont != value)
            {
                this.currentFont = value;
            }
        }
    }
    #endregion

    #region TextColor
    public Color TextColor
    {
        get
        {
            return this.textColor;
        }
        set
        {
            if (this.textColor != value)
            {
                this.textColor = value;
            }
        }
    }
    #endregion

    #region GradientStart
    public Color GradientStart
    {
        get
        {
            return this.gradientStart;
        }
        set
        {
            if (this.gradientStart != value)
            {
                this.gradientStart = value;
            }
        }
    }
    #endregion

    #region GradientEnd
    public Color GradientEnd
    {
        get
        {
            return this.gradientEnd;
        }
        set
        {
            if (this.gradientEnd != value)
            {
                this.gradientEnd = value;
            }
        }
    }
    #endregion

    #region IsShown
    public bool IsShown
    {
        get
        {
            return this.isShown;
        }
    }
    #endregion

    #region Width
    public int Width
    {
        get
        {
            return this.tipWidth;
        }
        set
        {
            // Negative sizes are ignored; a valid one resizes the native window at once.
            if (value >= 0)
            {
                this.tipWidth = value;
                ConverterRegistry.SetWindowPos(base.Handle, -2, 0, 0, this.tipWidth, this.tipHeight, 0x16);
            }
        }
    }
    #endregion

    #region Height
    public int Height
    {
        get
        {
            return this.tipHeight;
        }
        set
        {
            if (value >= 0)
            {
                this.tipHeight = value;
                ConverterRegistry.SetWindowPos(base.Handle, -2, 0, 0, this.tipWidth, this.tipHeight, 0x16);
            }
        }
    }
    #endregion

    #region HideDelay
    public int HideDelay
    {
        get
        {
            return this.hideTimer.Interval;
        }
        // Example: HideDelay = 3000 makes each Show hide the tip 3 seconds later; HideDelay = 0
        // restores 2000 ms and turns automatic hiding off.
        set
        {
            if (value > 0)
            {
                this.hideTimer.Interval = value;
                this.hideTimerIsSpecified = true;
            }
            else
            {
                this.hideTimer.Interval = spdlyHideTimer;
                this.hideTimerIsSpecified = false;
            }
        }
    }
    #endregion

    #region Text
    public string Text
    {
        get
        {
            return this.tipText;
        }
        set
        {

            // Re-measures with the current font by the same rule as the constructor, then resizes
            // the window; a dimension measured as 0 keeps its previous value.
            this.tipText = value;
            using (Bitmap bitmap = new Bitmap(2, 2))
            {

                Graphics graph = Graphics.FromImage(bitmap);
                SizeF msrStringSize = graph.MeasureString(this.tipText, this.currentFont);

                int width = (int)msrStringSize.Width;
                int height = (int)msrStringSize.Height;

                if (height > 0)
                {
                    this.tipHeight = height + 2 * this.tipPadding;
                }
                if (width > 0)
                {
                    this.tipWidth = width + 2 * this.tipPadding;
                }

                graph.Dispose();
                ConverterRegistry.SetWindowPos(base.Handle, -2, 0, 0, this.tipWidth, this.tipHeight, 0x16);

            }
        }
    }
    #endregion

    // Methods

    #region StartShowTimer
    public void StartShowTimer(int interval)
    {
        // Stop then Start restarts the countdown, so of repeated calls only the last one fires;
        // when it fires, OnTimerTick hides the tip.
        this.showTimer.Stop();
        this.showTimer.Interval = interval;
        this.showTimer.Start();
    }
    #endregion

    #region Hide
    public void Hide()
    {
        ConverterRegistry.ShowWindow(base.Handle, 0);
        this.isShown = false;
    }
    #endregion

    #region Show
    public void Show()
    {
        ConverterRegistry.ShowWindow(base.Handle, 4);
        // Restarting here makes the delay count from the latest show.
        if (this.hideTimerIsSpecified)
        {
            this.hideTimer.Stop();
            this.hideTimer.Start();
        }
        this.isShown = true;
    }
    #endregion

    #region ShowAt
    /// <summary>
    /// Positions the window at x, y and marks it shown; the hide timer is restarted as in Show.
    /// </summary>
    public void ShowAt(int x, int y)
    {
        ConverterRegistry.SetWindowPos(base.Handle, -1, x, y, 0, 0, 0x51);
        if (this.hideTimerIsSpecified)
        {
            this.hideTimer.Stop();
            this.hideTimer.Start();
        }
        this.isShown = true;
    }
    #endregion

    #region WndProc
    /// <summary>
    /// Paints the tip itself on WM_PAINT through a Graphics for the window handle, then passes
    /// every message, paint included, on to the base window procedure.
    /// </summary>
    protected override void WndProc(ref Message m)
    {

        // WM_PAINT
        if (m.Msg == 15)
        {

            using (Graphics g = Graphics.FromHwnd(base.Handle))
            {

                Rectangle rectangle1 = new Rectangle(0, 0, this.tipWidth, this.tipHeight);
                // Draw order matters: white background, bottom-right shadow corner, gradient body,
                // then border and text inside the clip.
                g.FillRectangle(Brushes.White, rectangle1);
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.CompositingQuality = CompositingQuality.HighSpeed;
                g.CompositingMode = CompositingMode.SourceOver;

                GraphicsPath path = new GraphicsPath();
                GraphicsPath path2 = new GraphicsPath();

                // num1 is how far each corner is cut. For a 68 by 21 tip the outline runs (0,2),
                // (0,18), (2,20), (65,20), (67,18), (67,2), (65,0), (2,0), one pixel in from the
                // right and bottom edges so the pen stays inside the window.
                int num1 = 2;

                Point point1 = new Point(rectangle1.Left, rectangle1.Top + num1);
                Point point2 = new Point(rectangle1.Left, rectangle1.Bottom - num1 - 1);
                Point point3 = new Point(rectangle1.Left + num1, rectangle1.Bottom - 1);
                Point point4 = new Point(rectangle1.Right - num1 - 1, rectangle1.Bottom - 1);
                Point point5 = new Point(rectangle1.Right - 1, rectangle1.Bottom - num1 - 1);
                Point point6 = new Point(rectangle1.Right - 1, rectangle1.Top + num1);
                Point point7 = new Point(rectangle1.Right - num1 - 1, rectangle1.Top);
                Point point8 = new Point(rectangle1.Left + num1, rectangle1.Top);
                path.AddPolygon(new Point[] { point1, point2, point3, point4, point5, point6, point7, point8 });
                path.CloseFigure();
                // This second outline uses the full right and bottom edges and serves only as the
                // clip region below.
                Point point9 = new Point(rectangle1.Left, rectangle1.Top + num1);
                Point point10 = new Point(rectangle1.Left, rectangle1.Bottom - num1);
                Point point11 = new Point(rectangle1.Left + num1, rectangle1.Bottom);
                Point point12 = new Point(rectangle1.Right - num1, rectangle1.Bottom);
                Point point13 = new Point(rectangle1.Right, rectangle1.Bottom - num1);
                Point point14 = new Point(rectangle1.Right, rectangle1.Top + num1);
                Point point15 = new Point(rectangle1.Right - num1, rectangle1.Top);
                Point point16 = new Point(rectangle1.Left + num1, rectangle1.Top);
                path2.AddPolygon(new Point[] { point9, point10, point11, point12, point13, point14, point15, point16 });
                path2.CloseFigure();
                using (Brush brush = new SolidBrush(this.shadowColor))
                {
                    // Fills the square left by the cut bottom-right corner, from (65.5, 21) to
                    // (68, 18.5) for a 68 by 21 tip, which forms the small shadow.
                    PointF tfPointFArray1 = new PointF(rectangle1.Right - num1 - 0.5f, rectangle1.Bottom);
                    PointF tfPointFArray2 = new PointF(rectangle1.Right, rectangle1.Bottom);
                    PointF tfPointFArray3 = new PointF(rectangle1.Right, rectangle1.Bottom - num1 - 0.5f);
                    PointF tfPointFArray4 = new PointF(rectangle1.Right - num1 - 0.5f, rectangle1.Bottom - num1 - 0.5f);
                    g.FillPolygon(brush, new PointF[] { tfPointFArray1, tfPointFArray2, tfPointFArray3, tfPointFArray4 });

                }
                using (LinearGradientBrush brush2 = new LinearGradientBrush(rectangle1, this.gradientStart, this.gradientEnd, LinearGradientMode.Vertical))
                {

                    g.FillPath(brush2, path);

                }
                // The clip set here stays in force for both the border and the text.
                g.SetClip(path2);

                using (Pen pen = new Pen(this.borderColor))
                {
                    g.DrawPath(pen, path);
                }

                StringFormat format1 = new StringFormat();
                format1.Alignment = StringAlignment.Center;
                format1.LineAlignment = StringAlignment.Center;
                // Text is centred both ways in the full rectangle, and LineLimit keeps partly
                // visible lines from being drawn.
                format1.FormatFlags |= StringFormatFlags.LineLimit;

                using (Brush brush3 = new SolidBrush(this.textColor))
                {

                    g.DrawString(this.tipText, this.currentFont, brush3, rectangle1, format1);

                }
            }
        }
        base.WndProc(ref m);
    }
    #endregion

    #region OnTimerTick
    /// <summary>
    /// Both timers use this handler, so whichever one fires hides the tip and stops itself.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        this.Hide();
        ((System.Windows.Forms.Timer)sender).Stop();
    }
    #endregion

    /// <summary>
    /// Explicit implementation, so it runs only through an IDisposable reference or a using block;
    /// it disposes the default font and both timers, then destroys the native window.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.isShown = false;
        if (this.defaultFont != null)
        {
            this.defaultFont.Dispose();
        }
        if (this.hideTimer != null)
        {
            this.hideTimer.Dispose();
        }
        if (this.showTimer != null)
        {
            this.showTimer.Dispose();
        }
        ConverterRegistry.DestroyWindow(base.Handle);
        GC.SuppressFinalize(this);
    }
}
