/*
 * Lets the user pick text orientation in one of two ways. One is toggling a vertical-text label;
 * the other is setting an angle from -90 to 90 through a dial and a numeric box that mirror each
 * other. Clicking the dial copies its value into the box and raises Confirmed. Changing the box
 * moves the dial, and any non-zero angle clears the vertical selection. Label clicks toggle the
 * selection only after SubscribeLabelClick.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

internal class TextRotationControl2 : UserControl
{
	#region Fields
	internal SuffixNumericUpDown degreeBox;
    private Label lblText;
    private Label lblDegrees;
    private GroupBox grpOrientation;
    private TableLayoutPanel tableLayoutPanel1;
    private FlowLayoutPanel flowLayoutPanel;
    private DialControl clock1;
    private EventHandler PrivateModalChanged;
    /// <summary>
    /// Backs Selected; true means the vertical label is chosen and shown inverted.
    /// </summary>
    private bool m_verticalOrientation;
    private EventHandler PrivateClockClicked;
    private System.ComponentModel.IContainer components;
    #endregion

    #region Events
    public event EventHandler SelectionChanged
    {
        // This is a compare-and-swap loop that stores the combined delegate only if the field is
        // unchanged since it was read, and retries otherwise. Remove and the Confirmed accessors
        // follow the same pattern.
        add
        {
            EventHandler test0;
            EventHandler test1;
            test0 = PrivateModalChanged;
            do
            {
                test1 = test0;
                EventHandler test2 = (EventHandler)System.Delegate.Combine(test1, value);
                test0 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref PrivateModalChanged, test2, test1);
            }
            while ((object)test0 != (object)test1);
        }
        remove
        {
            EventHandler test0;
            EventHandler test1;
            test0 = PrivateModalChanged;
            do
            {
                test1 = test0;
                EventHandler test2 = (EventHandler)System.Delegate.Remove(test1, value);
                test0 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref PrivateModalChanged, test2, test1);
            }
            while ((object)test0 != (object)test1);
        }
    }
    #endregion

    #region Properties
    internal string GroupTitle
    {
        get { return this.grpOrientation.Text; }
        set { this.grpOrientation.Text = value; }
    }

    internal string DegreesLabelText
    {
        get { return this.lblDegrees.Text; }
        set { this.lblDegrees.Text = value; }
    }

    internal string ClockText
    {
        get { return this.clock1.Text; }
        set { this.clock1.Text = value; }
    }
    internal bool IsVerticalText
    {
        // Vertical text has no field of its own; it is represented by a hidden dial needle.
        get { return !clock1.ShowNeedle; }
        set
        {
            if (value == true)
            {
                // Blanks the text shown by the box's second child control without changing Value.
                degreeBox.Controls[1].Text = "";
            }
            clock1.ShowNeedle = !value;
        }
    }
    internal int Angle
    {
        get { return (int)degreeBox.Value; }
        set { degreeBox.Value = value; }
    }

    public bool Selected
    {
        get { return m_verticalOrientation; }
        set
        {
            // Colours are applied on every assignment. The event and repaint happen only on a real
            // change. Any selected state pushes the box back to 0.
            if (value)
            {
                lblText.BackColor = Color.Black;
                lblText.ForeColor = Color.White;
            }
            else
            {
                lblText.BackColor = Color.White;
                lblText.ForeColor = Color.Black;
            }

            if (m_verticalOrientation != value)
            {
                m_verticalOrientation = value;
                OnSelectionChanged(EventArgs.Empty);
                Invalidate();
            }
            if (m_verticalOrientation == true)
            {
                this.degreeBox.Value = 0;
            }
        }
    }
    #endregion

    #region Methods
    private void OnSelectionChanged(EventArgs e)
    {
        if (PrivateModalChanged != null)
        {
            PrivateModalChanged(this, e);
        }
    }

    public TextRotationControl2()
    {
        InitializeComponent();
    }
    /// <summary>
    /// Each call adds another handler, so two calls make one click toggle Selected twice.
    /// </summary>
    internal void SubscribeLabelClick()
    {
        lblText.MouseClick += new MouseEventHandler(lblText_MouseClick);
    }
    internal void UnsubscribeLabelClick()
    {
        lblText.MouseClick -= new MouseEventHandler(lblText_MouseClick);
    }
    void lblText_MouseClick(object sender, MouseEventArgs e)
    {
        this.Selected = !m_verticalOrientation;
    }
    protected virtual void OnConfirmed(EventArgs e)
    {
        if (PrivateClockClicked != null)
        {
            PrivateClockClicked(this, e);
        }
    }

    public event EventHandler Confirmed
    {
        add
        {
            EventHandler test0;
            EventHandler test1;

            test0 = PrivateClockClicked;
            do
            {
                test1 = test0;
                EventHandler test2 = (EventHandler)System.Delegate.Combine(test1, value);
                test0 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref PrivateClockClicked, test2, test1);
            } while ((object)test0 != (object)test1);
        }
        remove
        {
            EventHandler test0;
            EventHandler test1;

            test0 = PrivateClockClicked;
            do
            {
                test1 = test0;
                EventHandler test2 = (EventHandler)System.Delegate.Remove(test1, value);
                test0 = System.Threading.Interlocked.CompareExchange<EventHandler>(ref PrivateClockClicked, test2, test1);
            } while ((object)test0 != (object)test1);
        }
    }

    private void lblText_Paint(object sender, PaintEventArgs e)
    {
        Rectangle rect = lblText.ClientRectangle;
        // The one-pixel inset keeps the frame's right and bottom lines inside the label.
        rect.Inflate(-1, -1);
        e.Graphics.DrawRectangle(SystemPens.WindowFrame, rect);
    }

    /// <summary>
    /// Runs on the dial's ValueChanged. It copies the dial value into the box and then raises
    /// Confirmed. The copy runs numericUpDown_ValueChanged only when the value differs.
    /// </summary>
    private void clock1_ClockClick(object sender, EventArgs e)
    {
        IsVerticalText = false;
        degreeBox.Value = clock1.Value;
        OnConfirmed(e);
    }

    private void numericUpDown_ValueChanged(object sender, EventArgs e)
    {
        // Typing 45 moves the dial to 45 and clears Selected, while typing 0 leaves Selected as it
        // was. The needle is shown either way.
        clock1.Value = (int)degreeBox.Value;
        if (clock1.Value != 0)
        {
            Selected = false;
        }
        clock1.ShowNeedle = true;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    #endregion

    #region Windows Designer Code
    /// <summary>
    /// Places the label and dial in the upper row and the box with its caption spanning both
    /// columns below. The box minimum is 90 with the decimal sign bit set, so -90, matching the
    /// dial's range. Texts are then replaced from multilingual resources.
    /// </summary>
    private void InitializeComponent()
    {
        FarPoint.MultilingualResourcesManager multilingualResourceManager1 = new FarPoint.MultilingualResourcesManager(typeof(FarPoint.Win.Spread.FormatCells));
        this.grpOrientation = new System.Windows.Forms.GroupBox();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.lblText = new System.Windows.Forms.Label();
        this.clock1 = new DialControl();
        this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.degreeBox = new SuffixNumericUpDown();
        this.lblDegrees = new System.Windows.Forms.Label();
        this.grpOrientation.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        this.flowLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.degreeBox)).BeginInit();
        this.SuspendLayout();
        // 
        // grpOrientation
        // 
        this.grpOrientation.Controls.Add(this.tableLayoutPanel1);
        this.grpOrientation.Dock = System.Windows.Forms.DockStyle.Fill;
        this.grpOrientation.Location = new System.Drawing.Point(0, 0);
        this.grpOrientation.Name = "grpOrientation";
        this.grpOrientation.Size = new System.Drawing.Size(125, 188);
        this.grpOrientation.TabIndex = 0;
        this.grpOrientation.TabStop = false;
        this.grpOrientation.Text = "Orientation";
        multilingualResourceManager1.ApplyResources(this.grpOrientation, "grpOrientation");
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
        this.tableLayoutPanel1.Controls.Add(this.lblText, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.clock1, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel, 0, 1);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 78F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(119, 169);
        this.tableLayoutPanel1.TabIndex = 3;
        // 
        // lblText
        // 
        this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblText.Location = new System.Drawing.Point(0, 0);
        this.lblText.Margin = new System.Windows.Forms.Padding(3);
        this.lblText.Name = "lblText";
        this.lblText.Padding = new System.Windows.Forms.Padding(12, 6, 12, 6);
        this.lblText.Size = new System.Drawing.Size(30, 127);
        this.lblText.TabIndex = 1;
        this.lblText.Text = "Text";
        multilingualResourceManager1.ApplyResources(this.lblText, "lblText");
        this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.lblText.Paint += new System.Windows.Forms.PaintEventHandler(this.lblText_Paint);
        // 
        // clock1
        // 
        this.clock1.BackColor = System.Drawing.SystemColors.Window;
        this.clock1.Clockwise = true;
        this.clock1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.clock1.Location = new System.Drawing.Point(39, 3);
        this.clock1.RangeEnd = 90;
        this.clock1.Maximum = 90;
        this.clock1.RangeStart = -90;
        this.clock1.Minimum = -90;
        this.clock1.Name = "clock";
        this.clock1.ValueColor = System.Drawing.Color.Red;
        this.clock1.Size = new System.Drawing.Size(77, 129);
        this.clock1.TabIndex = 0;
        this.clock1.Text = "Text";
        multilingualResourceManager1.ApplyResources(this.clock1, "lblText");
        this.clock1.TickColor = System.Drawing.SystemColors.WindowText;
        this.clock1.Value = 0;
        this.clock1.ValueChanged += new System.EventHandler(this.clock1_ClockClick);
        // 
        // flowLayoutPanel
        // 
        this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(0);
        this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(3);
        this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel, 2);
        this.flowLayoutPanel.Controls.Add(this.degreeBox);
        this.flowLayoutPanel.Controls.Add(this.lblDegrees);
        this.flowLayoutPanel.Location = new System.Drawing.Point(0, 138);
        this.flowLayoutPanel.Name = "flowLayoutPanel";
        this.flowLayoutPanel.Size = new System.Drawing.Size(113, 28);
        this.flowLayoutPanel.TabIndex = 2;
        // 
        // numericUpDown
        // 
        this.degreeBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.degreeBox.Location = new System.Drawing.Point(0, 0);
        this.degreeBox.Maximum = new decimal(new int[] {
        90,
        0,
        0,
        0});
        this.degreeBox.Minimum = new decimal(new int[] {
        90,
        0,
        0,
        -2147483648});
        this.degreeBox.Margin = new System.Windows.Forms.Padding(0);
        this.degreeBox.Name = "numericUpDown";
        this.degreeBox.Size = new System.Drawing.Size(50, 20);
        this.degreeBox.TabIndex = 2;
        this.degreeBox.ValueChanged += new System.EventHandler(this.numericUpDown_ValueChanged);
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
        multilingualResourceManager1.ApplyResources(this.lblDegrees, "lblDegrees");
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
        ((System.ComponentModel.ISupportInitialize)(this.degreeBox)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion
}
