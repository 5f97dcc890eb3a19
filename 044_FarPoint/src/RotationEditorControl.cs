/*
 * A drop-down editor for picking a text rotation angle from -90 to 90 degrees, using a dial
 * (RotationAngle) and a numeric box that are kept in sync. The dial always holds the negated value
 * of the degrees shown in the box. The constructor seeds both controls from the incoming double.
 * OK stores the negated dial value into angle and closes the drop-down, and Cancel closes it and
 * restores the dial from angle. Two flags keep each control's ValueChanged handler from echoing
 * back into the other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using FarPoint.Win.Spread.CellType;

#region TextCellTypeRotationOrPropertyValueEditor UI type editor

/// <summary>
/// Editor for the rotation
/// </summary>
[System.ComponentModel.Browsable(false)]
internal class RotationEditorControl : System.Windows.Forms.UserControl
{
    #region private fields

        /// <summary>
        /// The dial; its Value is the negation of the displayed degrees.
        /// </summary>
        private RotationAngle rotationAngle;
        private System.Windows.Forms.Panel panel;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The committed result, read through Angle; only the constructor and OK change it.
		/// </summary>
		private double angle = 0;
		private System.Windows.Forms.Design.IWindowsFormsEditorService editorService = null;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.NumericUpDown numericUpDownDegree;
		private bool updatingFromAngle = false;
		private bool updatingFromNumeric = false;
    #endregion
    internal RotationAngle AngleControl
    {
        get { return rotationAngle; }
    }

#region ctor
	public RotationEditorControl(object val, System.Windows.Forms.Design.IWindowsFormsEditorService editorService)
	{
		InitializeComponent();
        
		// A non-double or out-of-range value leaves angle at 0 and the dial at its designer value
		// 0. Example: 45 sets the dial to -45 and the box to 45.
		if (val != null && val is double)
		{
            
			double value = (double)val;
			if (value >= -90 && value <= 90)
			{
				this.angle = value;
				this.rotationAngle.Value = (int)(value * -1);
					this.numericUpDownDegree.Value = (decimal)(-this.rotationAngle.Value);
			}
		}

		// With a null service, OK and Cancel do nothing.
		this.editorService = editorService;
				        

	}
#endregion

#region dispose
	~RotationEditorControl()
	{
		Dispose(false);
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (this.components != null)
				this.components.Dispose();
            System.GC.SuppressFinalize(this);
		}
		base.Dispose( disposing );
	}

	#endregion
#region designer code
		///<summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.numericUpDownDegree = new System.Windows.Forms.NumericUpDown();
            this.panel = new System.Windows.Forms.Panel();
            this.rotationAngle = new FarPoint.Win.Spread.CellType.RotationAngle();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDegree)).BeginInit();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.buttonOK.Location = new System.Drawing.Point(3, 148);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(65, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.buttonCancel.Location = new System.Drawing.Point(74, 148);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(65, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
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
            this.numericUpDownDegree.ValueChanged += new System.EventHandler(this.numericUpDownDegree_ValueChanged);
            this.numericUpDownDegree.Validated += new System.EventHandler(this.numericUpDownDegree_Validated);
            this.numericUpDownDegree.TextChanged += new System.EventHandler(this.numericUpDownDegree_TextChanged);
            // 
            // panel
            // 
            this.panel.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.panel.BackColor = System.Drawing.SystemColors.Window;
            this.panel.Controls.Add(this.numericUpDownDegree);
            this.panel.Controls.Add(this.rotationAngle);
            this.panel.Location = new System.Drawing.Point(0, 2);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(142, 140);
            this.panel.TabIndex = 5;
            // 
            // rotationAngle
            // 
            this.rotationAngle.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.rotationAngle.Counterclockwise = false;
            this.rotationAngle.BackColor = System.Drawing.SystemColors.Window;
            this.rotationAngle.Location = new System.Drawing.Point(57, 3);
            this.rotationAngle.TickColor = System.Drawing.SystemColors.WindowText;
            this.rotationAngle.MaximumScale = 90;
            this.rotationAngle.MaximumValue = 90;
            this.rotationAngle.MinimumScale = -90;
            this.rotationAngle.MinimumValue = -90;
            this.rotationAngle.Name = "rotationAngle";
            this.rotationAngle.SelectedTickColor = System.Drawing.Color.Red;
            this.rotationAngle.Size = new System.Drawing.Size(76, 134);
            this.rotationAngle.TabIndex = 2;
            this.rotationAngle.Value = 0;
            this.rotationAngle.ValueChanged += new System.EventHandler(this.rotationAngle_ValueChanged);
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
#endregion
    #region properties and events
	/// <summary>
	/// Gets the value from the rotation angle editor.
	/// </summary>
	/// <value>double</value>
	internal double Angle
	{
		get { return this.angle; }
	}
	#endregion
    #region event triggers
	private void buttonOK_Click(object sender, System.EventArgs e)
	{
		if (this.editorService != null)
		{
			// Example: dial at -30 commits an angle of 30.
			this.angle = -this.rotationAngle.Value;
			this.editorService.CloseDropDown();
		}
	}
	private void buttonCancel_Click(object sender, System.EventArgs e)
	{
		if (this.editorService != null)
		{
			this.editorService.CloseDropDown();
			// Example: angle 30 puts the dial back at -30, and its ValueChanged resets the box to
			// 30.
			this.rotationAngle.Value = -(int)this.angle;
		}
	}
	private void rotationAngle_ValueChanged(object sender, System.EventArgs e)
	{
		// The flag stays set while the box is updated, so the box's handler does not write back to
		// the dial.
		this.updatingFromAngle = true;
		if (!updatingFromNumeric)
		{
			this.numericUpDownDegree.Value = (decimal)(-this.rotationAngle.Value);
		}
		this.updatingFromAngle = false;
	}

	private void numericUpDownDegree_ValueChanged(object sender, System.EventArgs e)
	{
		this.updatingFromNumeric = true;
		if (!updatingFromAngle)
		{
			this.rotationAngle.Value = -(int)this.numericUpDownDegree.Value;
		}
		this.updatingFromNumeric = false;
	}

	private void numericUpDownDegree_Validated(object sender, System.EventArgs e)
	{
		this.rotationAngle.Value = -(int)this.numericUpDownDegree.Value;
	}

	private void numericUpDownDegree_TextChanged(object sender, System.EventArgs e)
	{
		// The raw text is parsed on each change, so the dial follows typing before the box commits
		// a value. Unparsable text leaves value at 0 and centres the dial. Out-of-range input is
		// clamped: 120 sets the dial to -90, and -150 sets it to 90.
		string text = this.numericUpDownDegree.Text;
		int value = 0;
		try
		{
			value = Int32.Parse(text);
		}
		catch { }
		
		if (-90 <= value && value <= 90)
		{
			this.rotationAngle.Value = -value;
			return;
		} 
		if (value < -90)
		{
			this.rotationAngle.Value = 90;
			return;
		} 
		if (value > 90)
		{
			this.rotationAngle.Value = -90;
			return;
		}

	}

#endregion
}

#endregion
