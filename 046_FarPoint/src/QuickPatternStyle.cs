using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using Color = GrapeCity.Spreadsheet.Color;
using Extensions = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions;

/// <summary>
/// Represents a drop-down control used to choose a pattern style.
/// </summary>
/// <remarks>
/// This is a composite control with a preview area that the user clicks on to display the pattern choices.
/// </remarks>
internal class QuickPatternStyle : DropDownControl
{
    #region Initialize

    internal void SetWorkbook(Workbook pwb)
    {
        this.WorkBook = pwb;
        patternStyleControl.SetWorkbook(pwb);
    }

    #endregion

    #region Private Variables
    
    private const int TextAreaHeight = 21;
    private const int TotalPanelWidth = 80;
    private const int TotalPanelHeight = 21;
    private Workbook WorkBook;
    private EventHandler _changed;
    private Color _color = Color.Auto;
    private System.ComponentModel.IContainer components;
    private Panel _panel;
    private Panel pnlControls;
    private PatternStyleControl patternStyleControl;
    private Control _control;        
    private bool _enableCustomSelect = true;

    #endregion

    #region Event Handling

    /// <summary>
    /// Occurs when the user chooses a pattern style element from the drop-down.
    /// </summary>
    public event EventHandler PatternChanged
    {
        add => _changed = (EventHandler)Delegate.Combine(_changed, value);
        remove => _changed = (EventHandler)Delegate.Remove(_changed, value);
    }

    /// <summary>
    /// Wires up event handlers.
    /// </summary>
    /// <remarks>
    /// For the drop-down, the preview area and the pattern style control.
    /// </remarks>
    private void HookUpEvents()
    {
        this.patternStyleControl.Click += new EventHandler(this.patternStyleControl_Click);
        this._control.LostFocus += new EventHandler(this.Control_FocusChanged);
        this._control.GotFocus += new EventHandler(this.Control_FocusChanged);
        this._panel.MouseClick += new MouseEventHandler(this.Panel_MouseClick);
        this._control.MouseClick += new MouseEventHandler(this.Panel_MouseClick);
        this._control.Paint += new PaintEventHandler(this.Control_Paint);            
    }

    /// <summary>
    /// Unwires event handlers.
    /// </summary>
    private void UnHookEvents()
    {
        this.patternStyleControl.Click -= new EventHandler(this.patternStyleControl_Click);
        this._control.LostFocus -= new EventHandler(this.Control_FocusChanged);
        this._control.GotFocus -= new EventHandler(this.Control_FocusChanged);
        this._panel.MouseClick -= new MouseEventHandler(this.Panel_MouseClick);
        this._control.MouseClick -= new MouseEventHandler(this.Panel_MouseClick);
        this._control.Paint -= new PaintEventHandler(Control_Paint);            
    }

    /// <summary>
    /// Clicks on the pattern grid are ignored while _enableCustomSelect is true; the constructor
    /// keeps it true through InitializeComponent and InitializeDropDown, so clicks raised during
    /// setup never close the drop-down or raise PatternChanged.
    /// </summary>
    private void patternStyleControl_Click(object sender, EventArgs e)
    {
        if (_enableCustomSelect)
        {
            return;
        }
        // Order matters: close first so focus returns to the preview before listeners run, then
        // repaint the preview with the new pattern.
        CloseDropDown();
        RaiseChanged();
        _panel.Invalidate();
    }

    #endregion

    #region Event Handling Methods

    /// <summary>
    /// Invalidates the controls when LostFocus() and GotFocus() called.
    /// </summary>
    private void Control_FocusChanged(object sender, EventArgs e)
    {
        _control.Invalidate();
    }

    /// <summary>
    /// Handles the Mouse click to display the pattern style control.
    /// </summary>
    /// <param name="sender">which raises this event.</param>
    /// <param name="e">An object that contains the event data.</param>
    private void Panel_MouseClick(object sender, MouseEventArgs e)
    {
        // Closing before reopening means any click resets the drop-down; only a left click opens
        // it again, so a right click just closes it.
        CloseDropDown();
        if (e.Button == MouseButtons.Left)
        {
            OpenDropDown();
        }
    }

    /// <summary>
    /// Gets or sets the color used to draw the selected pattern.
    /// </summary>
    public Color PatternColor
    {
        get { return _color; }
        set
        {
            // Repaints only when the colour really changes, so setting the same colour twice does
            // no redraw.
            if (!_color.Equals(value))
            {
                _color = value;
                _panel.Refresh();
            }
        }
    }

    /// <summary>
    /// Gets the Fill value of the patternStyleControl.
    /// </summary>
    public Fill GetFill()
    {
        return patternStyleControl.SelectedFill();
    }
  
    /// <summary>
    /// Paints the specified area.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="T:System.Drawing.Graphics"/> object and other relevant information for the event.</param>
   private void Control_Paint(object sender, PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        // Pattern number 0 or below paints no fill, leaving only the white background and the
        // focus frame.
        if (patternStyleControl.SelectedIndex > 0 )
        {
            var currentPattern = patternStyleControl.SelectedFill();
            var clientRectangle = _panel.ClientRectangle;
            // Only the pattern type is taken from the selection; the foreground is always
            // PatternColor and the background is the default colour.
            var pattern = new Fill(currentPattern.PatternType, PatternColor, default(Color));
            var dispose = true;
            // The brush is laid out against the whole preview panel rather than the clip
            // rectangle, so a partial repaint lines up with the rest of the pattern.
            var brush = pattern.ToGdiBrush(WorkBook, ref clientRectangle, out dispose);
            g.FillRectangle(brush, e.ClipRectangle);
            // ToGdiBrush reports whether the brush belongs to this caller; a brush it still owns
            // must not be disposed here.
            if (dispose)
            {
                brush.Dispose();
            }
        }
        if (_control.Focused)
        {
            Rectangle r = e.ClipRectangle;
            // Shrinking by one pixel keeps the right and bottom edges of the frame inside the clip
            // area; a 80x17 clip gives a 79x16 frame.
            r.Size = new Size(r.Width - 1, r.Height - 1);
            var hatchBrush = new System.Drawing.Drawing2D.HatchBrush(
        System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard, System.Drawing.Color.LightGray);
            var framePen = new Pen(hatchBrush, 1);

            e.Graphics.DrawRectangle(framePen, r);
            framePen.Dispose();
            hatchBrush.Dispose();
        }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the current pattern index of the QuickPatternStyle.
    /// </summary>
    public int PatternIndex
    {
        get { return patternStyleControl.SelectedIndex; }
        set
        {
            // PatternChanged is raised on every set, even when the index is unchanged.
            patternStyleControl.SelectedIndex = value;
            RaiseChanged();
        }
    }
    
    #endregion        

    #region Constructor & Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="QuickPatternStyle"/> class.
    /// </summary>
    public QuickPatternStyle()
    {
        // True blocks the pattern grid's click handler during setup; false is restored before
        // events are hooked.
        _enableCustomSelect = true;
        InitializeComponent();
        base.InitializeDropDown(this.pnlControls);
        _enableCustomSelect = false;
        HookUpEvents();
    }

    /// <summary>
    /// Releases the unmanaged resources and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // Handlers are removed before the child controls are disposed by the base call.
        UnHookEvents();
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Methods

    public override void CloseDropDown()
    {
        base.CloseDropDown();
        // Focus goes back to the preview so its focus frame is drawn and keyboard focus stays with
        // this control.
        _control.Focus();
    }

    /// <summary>
    /// Lays out the preview area and the drop-down panel when the control is resized.
    /// </summary>
    /// <param name="e">Supplies data about the event.</param>
    protected override void OnResize(EventArgs e)
    {
        int scaledNumber;
        base.OnResize(e);
        this._panel.Bounds = this.AnchorClientBounds;             
        this.pnlControls.Size = patternStyleControl.Size;
        // The drop-down button's width is the text-area height scaled for DPI; at 150% 21 becomes
        // 31, so an 80-pixel control leaves 49 pixels for the preview.
        scaledNumber = (int)(DPIUtils.ScaleFactor * TextAreaHeight);
        this._panel.Width = this.Width - scaledNumber;
    }
    
    /// <summary>
    /// Raises the pattern changed event and invalidates the control.
    /// </summary>
    protected void RaiseChanged()
    {
        if (this._changed != null)
        {
            // Listeners get a null sender and null event data.
            _changed(null,null);
        }
        // Passing true repaints the child controls too, including the preview.
        Invalidate(true);
    }
    
    #endregion

    #region Generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this._panel = new Panel();
        this._control = new Control();
        this.pnlControls = new Panel();
        this.patternStyleControl = new PatternStyleControl();
        this.pnlControls.SuspendLayout();
        this.SuspendLayout();            
        // 
        // colorPanel1            
        // 
        this._panel.Location = new System.Drawing.Point(2, 2);
        this._panel.Name = "colorPanel1";
        this._panel.Size = new System.Drawing.Size(TotalPanelWidth, 17);
        this._panel.TabIndex = 0;
        this._panel.Text = "colorPanel1";
        this._panel.Padding = new System.Windows.Forms.Padding(0);
        this._panel.Controls.Add(this._control);

        // control
        this._control.Dock = DockStyle.Fill;
        this._control.Location = new System.Drawing.Point(2, 2);
        this._control.Size = new System.Drawing.Size(TotalPanelWidth, 17);
        this._control.TabIndex = 0;
        this._control.Padding = new System.Windows.Forms.Padding(0);                     
        
        // 
        // pnlControls
        // 
        this.pnlControls.Controls.Add(this.patternStyleControl);
        this.pnlControls.Location = new System.Drawing.Point(0, 20);
        this.pnlControls.Name = "pnlControls";
        this.pnlControls.Size = new System.Drawing.Size(TotalPanelWidth, 300);
        this.pnlControls.Padding = new System.Windows.Forms.Padding(0);            
        this.pnlControls.TabIndex = 1;
        // 
        // Pattern style control
        //
        this.patternStyleControl.Location = new System.Drawing.Point(0, 0);
        this.patternStyleControl.Name = "patternStyleControl";
        this.patternStyleControl.TabIndex = 2;
        //
        // QuickPatternStyle
        // 
        this.AnchorSize = new System.Drawing.Size(TotalPanelWidth, TextAreaHeight);
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.pnlControls);
        this.Controls.Add(this._panel);            
        this.Name = "QuickPatternStyle";            
        this.Margin = new System.Windows.Forms.Padding(3);
        this.Padding = new System.Windows.Forms.Padding(0);
        this.Size = new System.Drawing.Size(TotalPanelWidth, 300);
        this.pnlControls.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion | Generated code
}
