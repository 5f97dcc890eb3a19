using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using FarPoint.Win.DPISupporting;
using FarPoint.Win;
using FarPoint.Win.Spread;

/// <summary>
/// Provides a composite control for controlling the text rotation and display of text.
/// </summary>
internal class TextRotationControl2 : UserControl
{
    #region Private variables
    internal UnitNumericUpDown degreesUpDown;
    private Label lblText;
    private Label lblDegrees;
    private GroupBox grpOrientation;
    private TableLayoutPanel tableLayoutPanel1;
    private FlowLayoutPanel flowLayoutPanel;
    private CircularGauge clock;
    private EventHandler _rotationChangedEvent;
    private bool _rotatedVertically;
    private EventHandler _angleChanged;
    private System.ComponentModel.IContainer components;
    #endregion

    /// <summary>
    /// Gets or sets the title of the orientation group.
    /// </summary>
    internal string GroupTitle
    {
        get { return grpOrientation.Text; }
        set { grpOrientation.Text = value; }
    }

    /// <summary>
    /// Gets or sets the text of the degrees label.
    /// </summary>
    internal string DegreesText
    {
        get { return lblDegrees.Text; }
        set { lblDegrees.Text = value; }
    }

    /// <summary>
    /// Gets or sets the text shown in the rotation dial.
    /// </summary>
    internal string ClockText
    {
        get { return clock.Text; }
        set { clock.Text = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the rotation dial hides its pointer.
    /// </summary>
    internal bool Horizontal
    {
        get { return !clock.ShowPointer; }
        set
        {
            if (value)
            {
                // Blanks the text part of the number box without changing Value, so Degrees still
                // reads the old angle.
                degreesUpDown.Controls[1].Text = string.Empty;
            }
            clock.ShowPointer = !value;
        }
    }

    /// <summary>
    /// Returns or sets the angle property in Rotation control.
    /// </summary>
    internal int Degrees
    {
        // The box and dial both run from -90 to 90, so the cast to int keeps the value in range.
        get { return (int)degreesUpDown.Value; }
        set { degreesUpDown.Value = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not text is rotated vertically.
    /// </summary>
    public bool Selected
    {
        get { return _rotatedVertically; }
        set
        {
            if (value)
            {
                // Inverted colours mark vertical text as chosen; they are reapplied on every set,
                // even with no state change.
                lblText.BackColor = Color.Black;
                lblText.ForeColor = Color.White;
            }
            else
            {
                lblText.BackColor = Color.White;
                lblText.ForeColor = Color.Black;
            }
            // SelectionChanged fires only on a real change of state.
            if (_rotatedVertically != value)
            {
                _rotatedVertically = value;
                OnRotationChanged(EventArgs.Empty);
                Invalidate();
            }
            if (_rotatedVertically)
            {                    
                // Vertical text always forces the angle to 0; this runs on every set, even when
                // the vertical state is unchanged.
                degreesUpDown.Value = decimal.Zero;
            }
        }
    }

    void OnRotationChanged(EventArgs e)
    {
        if (_rotationChangedEvent != null)
        {
            _rotationChangedEvent(this, e);
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextRotationControl2"/> class.
    /// </summary>
    public TextRotationControl2()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Method for connecting event handlers.
    /// </summary>
    internal void HookLabelClick()
    {
        this.lblText.MouseClick += new MouseEventHandler(VerticalText_Click);
    }

    /// <summary>
    /// Method for disconnecting event handlers.
    /// </summary>
    internal void UnhookLabelClick()
    {
        this.lblText.MouseClick -= new MouseEventHandler(VerticalText_Click);
    }

    #region Event handlers

    /// <summary>
    /// Occurs when the vertical text selection changes.
    /// </summary>
    public event EventHandler SelectionChanged
    {
        add { _rotationChangedEvent = (EventHandler)Delegate.Combine(_rotationChangedEvent, value); }
        remove { _rotationChangedEvent = (EventHandler)Delegate.Remove(_rotationChangedEvent, value); }
    }

    /// <summary>
    /// Raises the DegreesChanged event.
    /// </summary>
    /// <param name="e">A value of System.EventArgs specifies the event data.</param>
    /// <remarks>
    /// Activates when the angle is changed in the rotation dial.
    /// </remarks>
    protected virtual void OnDegreesChanged(EventArgs e)
    {
        if (this._angleChanged != null)
        {
            this._angleChanged(this, e);
        }
    }

    /// <summary>
    /// Occurs when the angle selection changes.
    /// </summary>
    public event EventHandler DegreesChanged
    {
        add { _angleChanged = (EventHandler)Delegate.Combine(this._angleChanged, value); }
        remove { _angleChanged = (EventHandler)Delegate.Remove(_angleChanged, value); }
    }

    /// <summary>
    /// Handle the vertical Text Labels mouse click to set Selected and to invalidate the vertical label.
    /// </summary>
    private void VerticalText_Click(object sender, MouseEventArgs e)
    {
        // Each click flips vertical text on or off.
        Selected = !_rotatedVertically;
    }

    /// <summary>
    /// Draws a frame around the vertical text label.
    /// </summary>
    private void lblText_Paint(object sender, PaintEventArgs e)
    {
        Rectangle r = lblText.ClientRectangle;
        // Shrinking by one pixel keeps the right and bottom edges of the frame inside the label.
        r.Inflate(-1, -1);
        e.Graphics.DrawRectangle(SystemPens.WindowFrame, r);
    }

    /// <summary>
    /// Copies the angle chosen in the rotation dial to the numeric box.
    /// </summary>
    private void RotationControl_ValueChanged(object sender, EventArgs e)
    {
        // Moving the dial shows the pointer again, since Horizontal false sets ShowPointer.
        Horizontal = false;
        // Assigning the box raises numericUpDown_ValueChanged, which writes the same angle back to
        // the dial; DegreesChanged is raised only here, not when the angle is typed.
        degreesUpDown.Value = clock.Value;
        OnDegreesChanged(e);
    }

    /// <summary>
    /// Copies the angle typed in the numeric box to the rotation dial.
    /// </summary>
    private void numericUpDown_ValueChanged(object sender, EventArgs e)
    {
        clock.Value = (int)degreesUpDown.Value;
        // Any non-zero angle turns vertical text off; 0 keeps it, since Selected also writes 0 to
        // the box.
        if (clock.Value != 0)
        {
            Selected = false;
        }
        // Any change in the box, including the forced 0 from vertical text, shows the dial pointer
        // again.
        clock.ShowPointer = true;
    }
    #endregion

    #region Clean up (Dispose)
    /// <summary>
    /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion        

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        FarPoint.MultilingualResourcesManager message = new FarPoint.MultilingualResourcesManager(typeof(FormatCells));
        this.grpOrientation = new System.Windows.Forms.GroupBox();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();            
        this.lblText = new System.Windows.Forms.Label();
        this.clock = new CircularGauge();
        this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();            
        this.degreesUpDown = new UnitNumericUpDown();
        this.lblDegrees = new System.Windows.Forms.Label();
        this.grpOrientation.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();            
        this.flowLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.degreesUpDown)).BeginInit();
        this.SuspendLayout();            
        //
        //grpOrientation
        //
        this.grpOrientation.Controls.Add(this.tableLayoutPanel1);
        this.grpOrientation.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grpOrientation.Location = new System.Drawing.Point(0, 0);
        this.grpOrientation.Name = "grpOrientation";            
        this.grpOrientation.Size = new System.Drawing.Size(125, 188);
        this.grpOrientation.TabIndex = 0;
        this.grpOrientation.TabStop = false;
        this.grpOrientation.Text = "Orientation";
        message.ApplyResources(this.grpOrientation, "grpOrientation");
        //
        //tableLayoutPanel
        //            
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));            
        this.tableLayoutPanel1.Controls.Add(this.lblText, 0, 0);            
        this.tableLayoutPanel1.Controls.Add(this.clock, 1, 0);  
        this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel, 0, 1);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,  78F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,  22F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(119, 169);
        this.tableLayoutPanel1.TabIndex = 3;
        //
        // lblText
        //            
        this.lblText.Dock = DockStyle.Fill;
        this.lblText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.lblText.Location = new System.Drawing.Point(0, 0);
        this.lblText.Margin = new Padding (3);
        this.lblText.Name = "lblText";
        this.lblText.Padding = new Padding (12,6,12,6);
        this.lblText.Size = new System.Drawing.Size(30, 127);
        this.lblText.TabIndex = 1;
        this.lblText.Text = "Text";
        message.ApplyResources(this.lblText, "lblText");
        this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.lblText.Paint += new System.Windows.Forms.PaintEventHandler(this.lblText_Paint);
        //
        // rotationControl
        //
        this.clock.BackColor = SystemColors.Window;
        this.clock.Reversed = true;
        this.clock.Dock = System.Windows.Forms.DockStyle.Fill;
        this.clock.Location = new Point(39,3);
        this.clock.EndAngle = 90;
        this.clock.Maximum = 90;
        this.clock.StartAngle = -90;
        this.clock.Minimum = -90;
        this.clock.Name = "clock";            
        this.clock.CurrentTickColor = Color.Red;
        this.clock.Size = new System.Drawing.Size(77, 129);
        this.clock.TabIndex = 0;
        this.clock.Text = "Text";
        message.ApplyResources(this.clock, "lblText");
        this.clock.TickColor = SystemColors.WindowText;
        this.clock.Value = 0;
        this.clock.ValueChanged += new EventHandler(this.RotationControl_ValueChanged);            
        // 
        // flowLayoutPanel
        // 
        this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;            
        this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(0);
        this.flowLayoutPanel.Margin = new Padding (3);
        this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel,2);
        this.flowLayoutPanel.Controls.Add(this.degreesUpDown);
        this.flowLayoutPanel.Controls.Add(this.lblDegrees);
        this.flowLayoutPanel.Location = new System.Drawing.Point(0,138);
        this.flowLayoutPanel.Name = "flowLayoutPanel";
        this.flowLayoutPanel.Size = new System.Drawing.Size(113, 28);
        this.flowLayoutPanel.TabIndex = 2;
        // 
        // numericUpDown
        // 
        this.degreesUpDown.Anchor = System.Windows.Forms.AnchorStyles.Bottom|System.Windows.Forms.AnchorStyles.Left;            
        this.degreesUpDown.Location = new Point(0,0);
        this.degreesUpDown.Maximum = new decimal(new int[] {
        90,
        0,
        0,
        0});
        this.degreesUpDown.Minimum = new decimal(new int[] {
        90,
        0,
        0,
        -2147483648});
        this.degreesUpDown.Margin = new Padding (0);
        this.degreesUpDown.Name = "numericUpDown";
        this.degreesUpDown.Size = new System.Drawing.Size(50, 20);
        this.degreesUpDown.TabIndex = 2;
        this.degreesUpDown.ValueChanged += new EventHandler(this.numericUpDown_ValueChanged);
        // 
        // lblDegrees
        // 
        this.lblDegrees.AutoSize = true;
        this.lblDegrees.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblDegrees.Location = new System.Drawing.Point(59, 0);
        this.lblDegrees.Name = "lblDegrees";
        this.lblDegrees.Size = new System.Drawing.Size(47, 26);
        this.lblDegrees.TabIndex = 1;
        this.lblDegrees.Text = "&Degrees";
        message.ApplyResources(this.lblDegrees, "lblDegrees");
        this.lblDegrees.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // TextRotationControl
        // 
        this.Controls.Add(this.grpOrientation);                                   
        this.Name = "TextRotationControl";
        this.Size = new System.Drawing.Size(125, 188);
        this.grpOrientation.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);            
        this.flowLayoutPanel.ResumeLayout(false);
        this.flowLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.degreesUpDown)).EndInit();
        this.ResumeLayout(false);
    }
    #endregion Component Designer generated code

}
