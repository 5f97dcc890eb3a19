/*
 * Shows a small swatch that previews the chosen fill pattern in PatternColor. A left click on the
 * swatch opens a drop-down that holds a PatternStyleControl. Picking a style there closes the
 * drop-down, raises Changed and repaints the swatch. The repaint rebuilds a fill from the
 * control's current style and the workbook given to SetWorkbook. Event handlers are attached only
 * after the child controls and drop-down are built, and are detached in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Extensions.Gdi;

using ExtColor  = GrapeCity.Spreadsheet.Color;
using ExtFill   = GrapeCity.Spreadsheet.Fill;

/// <summary>
/// Provides support for setting pattern style.
/// </summary>
internal class QuickPatternStyleDropDown : DropDownControl
{
    private const int AnchorPanelHeight     = 21;
    private const int OpenDropHorizontalDiff   = 80;
    /// <summary>
    /// OnResize scales this unscaled pixel amount by DPI and subtracts it from the control width to
    /// size the swatch panel.
    /// </summary>
    private const int OpenDropVerticalDiff     = 21;
    private PatternStyleControl patternStyleControl;
    /// <summary>
    /// colorChooser_Paint needs this to turn the preview fill into a GDI brush; SetWorkbook also
    /// hands it to the pattern control.
    /// </summary>
    GrapeCity.Spreadsheet.Workbook _Workbook;

    private EventHandler changedHandler;
    private IContainer components;
    private System.Windows.Forms.Panel colorPanel;
    private System.Windows.Forms.Panel pnlControls;
    private System.Windows.Forms.Control colorChooser;

    internal void SetWorkbook(Workbook wb)
    {
        _Workbook = wb;
        patternStyleControl.SetWorkbook(wb);
    }

    private void HookupEvents()
    {
        // The outer panel and its docked inner control share one click handler, so a click
        // anywhere on the swatch behaves the same.
        patternStyleControl.Click += new System.EventHandler(patternStyleControl_Click);
        this.colorChooser.LostFocus += new System.EventHandler(colorChooser_FocusChanged);
        this.colorChooser.GotFocus += new System.EventHandler(colorChooser_FocusChanged);
        this.colorPanel.MouseClick += new MouseEventHandler(colorPanel_MouseClick);
        this.colorChooser.MouseClick += new MouseEventHandler(colorPanel_MouseClick);
        this.colorChooser.Paint += new PaintEventHandler(colorChooser_Paint);
    }
    private void UnhookEvents()
    {
        patternStyleControl.Click -= new EventHandler(patternStyleControl_Click);
        this.colorChooser.LostFocus -= new System.EventHandler(colorChooser_FocusChanged);
        this.colorChooser.GotFocus -= new System.EventHandler(colorChooser_FocusChanged);

        this.colorPanel.MouseClick -= new System.Windows.Forms.MouseEventHandler(colorPanel_MouseClick);
        this.colorChooser.MouseClick -= new System.Windows.Forms.MouseEventHandler(colorPanel_MouseClick);
        this.colorChooser.Paint -= new PaintEventHandler(colorChooser_Paint);
    }
    /// <summary>
    /// Does nothing while initializing is true. Closing first returns focus to the swatch through
    /// the CloseDropDown override. Changed listeners then run, and the panel is invalidated so the
    /// new pattern is drawn.
    /// </summary>
    private void patternStyleControl_Click(object sender, EventArgs e)
    {
        if (this.initializing)
        {
            return;
        }
        this.CloseDropDown();

        this.RaiseChanged();

        this.colorPanel.Invalidate();

    }

    private void colorChooser_FocusChanged(object sender, System.EventArgs e)
    {
        this.colorChooser.Invalidate();
    }

    /// <summary>
    /// Any click closes an open drop-down, and only a left click opens it again. A right click
    /// therefore just dismisses it.
    /// </summary>
    private void colorPanel_MouseClick(object sender, MouseEventArgs e)
    {

        this.CloseDropDown();
        if (e.Button == MouseButtons.Left)
        {
            this.OpenDropDown();
        }
    }
    #region Properties
    public ExtColor PatternColor
    {
        get { return patternColor; }
        set
        {
            if (!patternColor.Equals(value))
            {
                patternColor = value;
                this.colorPanel.Refresh();
            }
        }
    }
    #endregion
    #region Methods

    public Fill GetPatternFill()
    {
        return this.patternStyleControl.GetPattenStyle();
    }

    #endregion
    private void colorChooser_Paint(object sender, PaintEventArgs e)
    {
        System.Drawing.Graphics graphics = e.Graphics;
        // A Grayvalue of zero or less draws no pattern. Otherwise the selected pattern type is
        // paired with PatternColor as foreground and a default colour as background. The result is
        // converted against the swatch panel's bounds and painted over the clip area.
        if (patternStyleControl.Grayvalue > 0)
        {
            ExtFill fill = this.patternStyleControl.GetPattenStyle();
            Rectangle bounds = this.colorPanel.ClientRectangle;

            ExtFill fill2 = new ExtFill(fill.PatternType, PatternColor, default(ExtColor));
            bool isImage = true;
            System.Drawing.Brush brush = fill2.ToGdiBrush(this._Workbook, ref bounds, out isImage);
            graphics.FillRectangle(brush, e.ClipRectangle);
            if (isImage)
            {
                brush.Dispose();
            }
        }
        if (this.colorChooser.Focused)
        {
            Rectangle r1 = e.ClipRectangle;
            // DrawRectangle covers Width+1 by Height+1 pixels, so the size shrinks by one first. A
            // 78x17 clip becomes a 77x16 outline that fills exactly 78x17.
            r1.Size = new Size(r1.Width - 1, r1.Height - 1);
            HatchBrush brush1 = new HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard, System.Drawing.Color.LightGray);
            Pen pen1 = new Pen(brush1, 1);

            e.Graphics.DrawRectangle(pen1, r1);
            pen1.Dispose();
            brush1.Dispose();
        }
    }
    public int PatternIndex
    {
        get
        {
            return this.patternStyleControl.Grayvalue;
        }
        set
        {
            this.patternStyleControl.Grayvalue = value;
            this.RaiseChanged();
        }
    }
    private ExtColor patternColor = ExtColor.Auto;
    private bool initializing = true;
    public QuickPatternStyleDropDown()
    {
        this.initializing = true;
        InitializeComponent();
        InitializeDropDown(pnlControls);
        this.initializing = false;
        HookupEvents();
    }
    public override void CloseDropDown()
    {
        base.CloseDropDown();
        this.colorChooser.Focus();// Keeps the focus on the chooser after the drop-down closes.
    }
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // The panel first follows the anchor area, then its width is overridden. With a scale
        // factor of 1.5, the difference is (int)31.5 = 31, so a 120-pixel-wide control gets an
        // 89-pixel swatch.
        colorPanel.Bounds = AnchorClientBounds;
        pnlControls.Size = patternStyleControl.Size;

        int colorEditDiff = (int)(DPIUtils.ScaleFactor * OpenDropVerticalDiff);

        colorPanel.Width = Width - colorEditDiff;
    }
    public event System.EventHandler Changed
    {
        add
        {
            // This subscribes without a lock. It reads the current delegate, combines, and stores
            // the result only if the field still holds what was read. If another thread changed it
            // in between, it retries with the newer value; removal works the same way.
            EventHandler eventHandler = changedHandler;
            while (true)
            {
                EventHandler eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)System.Delegate.Combine(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref changedHandler, value2, eventHandler2);
                if ((object)eventHandler == (object)eventHandler2)
                {
                    break;
                }
            }
        }
        remove
        {
            EventHandler eventHandler = changedHandler;
            while (true)
            {
                EventHandler eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)System.Delegate.Remove(eventHandler2, value);
                eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref changedHandler, value2, eventHandler2);
                if ((object)eventHandler == (object)eventHandler2)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    ///  Fires when the current attributes are changed.
    /// </summary>
    protected void RaiseChanged()
    {
        // Subscribers receive null as both sender and arguments. Invalidate(true) repaints all
        // child controls as well.
        if (changedHandler != null)
        {
            this.changedHandler(null, null);
        }
        this.Invalidate(true);
    }

    #region dispose
    protected override void Dispose(bool v)
    {
        // Handlers are detached on both dispose paths, before the components and the base are
        // disposed.
        UnhookEvents();

        if (v && components != null)
        {
            components.Dispose();
        }
        base.Dispose(v);
    }
	#endregion
    #region InitializeComponent()
    /// <summary>
    /// Builds a swatch panel at (2,2), filled by the docked inner control. It also builds
    /// pnlControls holding the pattern control, which the constructor hands to InitializeDropDown
    /// as the drop-down content. DPI auto-scaling is based on 96 dpi.
    /// </summary>
    private void InitializeComponent()
    {
        this.colorPanel = new System.Windows.Forms.Panel();

        this.colorChooser = new System.Windows.Forms.Control();

        this.pnlControls = new System.Windows.Forms.Panel();

        patternStyleControl = new PatternStyleControl();

        this.pnlControls.SuspendLayout();
        this.SuspendLayout();
        this.colorPanel.Location = new System.Drawing.Point(2, 2);
        this.colorPanel.Name = "colorPanel1";
        this.colorPanel.Size = new System.Drawing.Size(OpenDropHorizontalDiff, 17);
        this.colorPanel.TabIndex = 0;
        this.colorPanel.Text = "colorPanel1";
        this.colorPanel.Padding = new System.Windows.Forms.Padding(0);
        this.colorPanel.Controls.Add(this.colorChooser);
        // colorChooser
        this.colorChooser.Dock = System.Windows.Forms.DockStyle.Fill;
        this.colorChooser.Location = new System.Drawing.Point(2, 2);
        this.colorChooser.Size = new System.Drawing.Size(OpenDropHorizontalDiff, 17);
        this.colorChooser.TabIndex = 0;
        this.colorChooser.Padding = new System.Windows.Forms.Padding(0);
        
        //
        // pnlControls
        //
        this.pnlControls.Controls.Add(patternStyleControl);

        //Sets Control Location Bottom Left Corner
     
        this.pnlControls.Location = new System.Drawing.Point(0, 20);
        this.pnlControls.Name = "pnlControls";
        this.pnlControls.Size = new System.Drawing.Size(OpenDropHorizontalDiff, 300);
        this.pnlControls.Padding = new System.Windows.Forms.Padding(0);
        this.pnlControls.TabIndex = 1;
        //
        // patternStyleControl
        //
        patternStyleControl.Location = new System.Drawing.Point(0,0);
        patternStyleControl.Name = "patternStyleControl";
        patternStyleControl.TabIndex = 2;
        //
        // QuickPatternStyle
        //

        this.AnchorSize = new System.Drawing.Size(OpenDropHorizontalDiff, AnchorPanelHeight);
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.pnlControls);
        this.Controls.Add(this.colorPanel);
        this.Name = "QuickPatternStyle";
        this.Margin = new System.Windows.Forms.Padding(3);
        this.Padding = new System.Windows.Forms.Padding(0);
        this.Size = new System.Drawing.Size(OpenDropHorizontalDiff, 300);
        this.pnlControls.ResumeLayout(false);
        this.ResumeLayout(false);
    }


    #endregion
}
