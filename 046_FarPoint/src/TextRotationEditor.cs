/*
 * A drop-down panel for picking a text rotation from -90 to 90 degrees, shown through an
 * IWindowsFormsEditorService. A RotationAngle dial and a numeric box show the same angle with
 * opposite signs: the box holds the angle and the dial holds its negation. Each control's change
 * handler writes to the other, and two flags stop a change from echoing back. Angle keeps the
 * confirmed value: OK sets it from the dial, and Cancel puts the dial back from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.CellType;

[System.ComponentModel.Browsable(false)]
internal class TextRotationEditor : System.Windows.Forms.UserControl
{
    private RotationAngle m_rotationAngle;
    private System.Windows.Forms.Panel panel;
    private System.ComponentModel.IContainer components;
    private double value;
    private System.Windows.Forms.Design.IWindowsFormsEditorService service;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.NumericUpDown numericUpDownDegree;
    private bool changingRotationAngleValue;
    private bool changingNudDegreeValue;

    internal RotationAngle RotationAngle
    {
        get { return this.m_rotationAngle; }
    }


    public TextRotationEditor(object value, IWindowsFormsEditorService service)
        : base()
    {
        InitializeComponent();
        if (value != null && value is double)
        {
            double d = (double)value;
            // A value that is not a double or lies outside the range leaves Angle at 0. For 30,
            // the dial gets -30 and the box gets 30.
            if(-90 <= d && d <= 90)
            {
                this.value = d;
                this.m_rotationAngle.Value = (int)(d * -1);
                this.numericUpDownDegree.Value = -this.m_rotationAngle.Value;
            }
        }
        this.service = service;            
    }

    #region Component Designer generated code

    /// <summary>
    /// Required for Winform Designer support
    /// </summary>
    private void InitializeComponent()
    {
        this.buttonOK = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.numericUpDownDegree = new System.Windows.Forms.NumericUpDown();
        this.panel = new System.Windows.Forms.Panel();
        this.m_rotationAngle = new FarPoint.Win.Spread.CellType.RotationAngle();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDegree)).BeginInit();
        this.panel.SuspendLayout();
        this.SuspendLayout();
        // 
        // buttonOK
        // 
        this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.buttonOK.Location = new System.Drawing.Point(3, 148);
        this.buttonOK.Name = "buttonOK";
        this.buttonOK.Size = new System.Drawing.Size(65, 23);
        this.buttonOK.TabIndex = 3;
        this.buttonOK.Text = "OK";
        this.buttonOK.Click += new System.EventHandler(this.OnButtonOKClick);
        // 
        // buttonCancel
        // 
        this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.buttonCancel.Location = new System.Drawing.Point(74, 148);
        this.buttonCancel.Name = "buttonCancel";
        this.buttonCancel.Size = new System.Drawing.Size(65, 23);
        this.buttonCancel.TabIndex = 4;
        this.buttonCancel.Text = "Cancel";
        this.buttonCancel.Click += new System.EventHandler(this.OnButtonCancelClick);
        // 
        // numericUpDownDegree
        // 
        this.numericUpDownDegree.Location = new System.Drawing.Point(15, 60);
        this.numericUpDownDegree.Maximum = new decimal(new int[] {
        90,
        0,
        0,
        0});
        this.numericUpDownDegree.Minimum = new decimal(new int[] {
        90,
        0,
        0,
        -2147483648});
        this.numericUpDownDegree.Name = "numericUpDownDegree";
        this.numericUpDownDegree.Size = new System.Drawing.Size(49, 20);
        this.numericUpDownDegree.TabIndex = 1;
        this.numericUpDownDegree.ValueChanged += new System.EventHandler(this.OnNumericUpDownValueChanged);
        this.numericUpDownDegree.Validated += new System.EventHandler(this.OnNumericUpDownValidated);
        this.numericUpDownDegree.TextChanged += new System.EventHandler(this.OnNumericUpDownDegreeTextChanged);
        // 
        // panel
        // 
        this.panel.Anchor = (System.Windows.Forms.AnchorStyles.Top
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right;
        this.panel.BackColor = System.Drawing.SystemColors.Window;
        this.panel.Controls.Add(this.numericUpDownDegree);
        this.panel.Controls.Add(this.m_rotationAngle);
        this.panel.Location = new System.Drawing.Point(0, 2);
        this.panel.Name = "panel";
        this.panel.Size = new System.Drawing.Size(142, 140);
        this.panel.TabIndex = 5;
        // 
        // rotationAngle
        // 
        this.m_rotationAngle.Anchor = (System.Windows.Forms.AnchorStyles.Top
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right;
        this.m_rotationAngle.Counterclockwise = false;
        this.m_rotationAngle.BackColor = System.Drawing.SystemColors.Window;
        this.m_rotationAngle.Location = new System.Drawing.Point(57, 3);
        this.m_rotationAngle.TickColor = System.Drawing.SystemColors.WindowText;
        this.m_rotationAngle.MaximumScale = 90;
        this.m_rotationAngle.MaximumValue = 90;
        this.m_rotationAngle.MinimumScale = -90;
        this.m_rotationAngle.MinimumValue = -90;
        this.m_rotationAngle.Name = "rotationAngle";
        this.m_rotationAngle.SelectedTickColor = System.Drawing.Color.Red;
        this.m_rotationAngle.Size = new System.Drawing.Size(76, 134);
        this.m_rotationAngle.TabIndex = 2;
        this.m_rotationAngle.Value = 0;
        this.m_rotationAngle.ValueChanged += new System.EventHandler(this.OnRotationAngleValueChanged);
        // 
        // TextRotationSettingControl1
        // 
        this.BackColor = System.Drawing.SystemColors.Control;
        this.Controls.Add(this.panel);
        this.Controls.Add(this.buttonCancel);
        this.Controls.Add(this.buttonOK);
        this.Name = "TextRotationSettingControl1";
        this.Size = new System.Drawing.Size(143, 174);
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDegree)).EndInit();
        this.panel.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion Component Designer generated code

    ~TextRotationEditor()
    {
        this.Dispose(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
               components.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        base.Dispose(disposing);
    }

    internal double Angle
    {
        get { return value; }
    }

    private void OnButtonOKClick(object sender, EventArgs e)
    {
        if (service != null)
        {                
            // The dial's value is negated back, so a dial at -45 confirms an Angle of 45.
            this.value = -this.m_rotationAngle.Value;
            
            this.service.CloseDropDown();
        }
    }

    private void OnButtonCancelClick(object sender, EventArgs e)
    {
        if (service != null)
        {
            this.service.CloseDropDown();
            // Resetting the dial also resets the box through the dial's ValueChanged handler.
            this.m_rotationAngle.Value = -(int)this.value;
        }
    }

    private void OnRotationAngleValueChanged(object sender,EventArgs e)
    {
        // This flag tells the box's handler that the change started here, so it does not write
        // back to the dial.
        this.changingRotationAngleValue = true;
        if (!changingNudDegreeValue)
        {
            this.numericUpDownDegree.Value = -this.m_rotationAngle.Value;
        }
        this.changingRotationAngleValue = false;
    }

    private void OnNumericUpDownValueChanged(object sender, EventArgs e)
    {
        this.changingNudDegreeValue = true;
        if (!changingRotationAngleValue)
        {
            this.m_rotationAngle.Value = (int)-this.numericUpDownDegree.Value;
        }
        this.changingNudDegreeValue = false;
    }

    private void OnNumericUpDownValidated(object sender,EventArgs e)
    {
        // Once the box is validated, the dial is synced again from the committed number.
        this.m_rotationAngle.Value = -(int)this.numericUpDownDegree.Value;
    }

    private void OnNumericUpDownDegreeTextChanged(object sender,EventArgs e)
    {
        string text = this.numericUpDownDegree.Text;
        int num = 0;
        try
        {
            num = int.Parse(text);
        }
        catch
        { 
        }
        // Text that does not parse leaves num at 0, which puts the dial at 0. Values out of range
        // are clamped: "120" sets the dial to -90 and "-120" sets it to 90.
        if(-90 <= num && num <= 90)
        {
            this.m_rotationAngle.Value = -num;
        }
        else if(num < -90)
        {
            this.m_rotationAngle.Value = 90;
        }
        else if(num > 90)
        {
            this.m_rotationAngle.Value = -90;
        }
    }
}
