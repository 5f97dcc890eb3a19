using System;
using System.ComponentModel;
using System.Drawing;

partial class BevelEditor 
{
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	private System.Windows.Forms.Label labelHeader;
	private System.Windows.Forms.RadioButton radioButtonCirleBevel;
	private System.Windows.Forms.RadioButton radioButtonAutomatic;
	private System.Windows.Forms.RadioButton radioButtonNoBevel;
	private System.Windows.Forms.Panel panelGroupCircle;
	private System.Windows.Forms.Label labelHeight;
	private System.Windows.Forms.Label labelWidth;
	private PercentNumericUpDown fpNumericUpDownHeight;
	private PercentNumericUpDown fpNumericUpDownWidth;

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	#region Designer generated code
  
  /// <summary>
  /// Initializes the controls
  /// </summary>
    private void InitializeComponent()
    {
        this.labelHeader = new System.Windows.Forms.Label();
        this.radioButtonCirleBevel = new System.Windows.Forms.RadioButton();
        this.radioButtonAutomatic = new System.Windows.Forms.RadioButton();
        this.radioButtonNoBevel = new System.Windows.Forms.RadioButton();
        this.panelGroupCircle = new System.Windows.Forms.Panel();
        this.labelHeight = new System.Windows.Forms.Label();
        this.labelWidth = new System.Windows.Forms.Label();
        this.fpNumericUpDownWidth = new PercentNumericUpDown();
        this.fpNumericUpDownHeight = new PercentNumericUpDown();
        this.panelGroupCircle.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownWidth)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownHeight)).BeginInit();
        this.SuspendLayout();
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelHeader.Location = new System.Drawing.Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(50, 18);
        this.labelHeader.TabIndex = 87;
        this.labelHeader.Text = "Bevel";
        // 
        // radioButtonCirleBevel
        // 
        this.radioButtonCirleBevel.AutoSize = true;
        this.radioButtonCirleBevel.Location = new System.Drawing.Point(4, 67);
        this.radioButtonCirleBevel.Name = "radioButtonCirleBevel";
        this.radioButtonCirleBevel.Size = new System.Drawing.Size(80, 17);
        this.radioButtonCirleBevel.TabIndex = 2;
        this.radioButtonCirleBevel.Text = "&Circle Bevel";
        this.radioButtonCirleBevel.UseVisualStyleBackColor = true;
        this.radioButtonCirleBevel.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
        // 
        // radioButtonAutomatic
        // 
        this.radioButtonAutomatic.AutoSize = true;
        this.radioButtonAutomatic.Checked = true;
        this.radioButtonAutomatic.Location = new System.Drawing.Point(4, 25);
        this.radioButtonAutomatic.Name = "radioButtonAutomatic";
        this.radioButtonAutomatic.Size = new System.Drawing.Size(73, 17);
        this.radioButtonAutomatic.TabIndex = 0;
        this.radioButtonAutomatic.TabStop = true;
        this.radioButtonAutomatic.Text = "A&utomatic";
        this.radioButtonAutomatic.UseVisualStyleBackColor = true;
        this.radioButtonAutomatic.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
        // 
        // radioButtonNoBevel
        // 
        this.radioButtonNoBevel.AutoSize = true;
        this.radioButtonNoBevel.Location = new System.Drawing.Point(4, 46);
        this.radioButtonNoBevel.Name = "radioButtonNoBevel";
        this.radioButtonNoBevel.Size = new System.Drawing.Size(67, 17);
        this.radioButtonNoBevel.TabIndex = 1;
        this.radioButtonNoBevel.Text = "&No Bevel";
        this.radioButtonNoBevel.UseVisualStyleBackColor = true;
        this.radioButtonNoBevel.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
        // 
        // panelGroupCircle
        // 
        this.panelGroupCircle.Controls.Add(this.fpNumericUpDownHeight);
        this.panelGroupCircle.Controls.Add(this.fpNumericUpDownWidth);
        this.panelGroupCircle.Controls.Add(this.labelHeight);
        this.panelGroupCircle.Controls.Add(this.labelWidth);
        this.panelGroupCircle.Location = new System.Drawing.Point(17, 90);
        this.panelGroupCircle.Name = "panelGroupCircle";
        this.panelGroupCircle.Size = new System.Drawing.Size(200, 129);
        this.panelGroupCircle.TabIndex = 3;
        // 
        // fpNumericUpDownWidth
        // 
        this.fpNumericUpDownWidth.Location = new System.Drawing.Point(62, 3);
        this.fpNumericUpDownWidth.Maximum = new decimal(new int[] {
        1584,
        0,
        0,
        0});
        this.fpNumericUpDownWidth.Name = "fpNumericUpDownWidth";
        this.fpNumericUpDownWidth.Size = new System.Drawing.Size(58, 20);
        this.fpNumericUpDownWidth.TabIndex = 1;
        this.fpNumericUpDownWidth.ShowPercent = false;
        this.fpNumericUpDownWidth.Value = new decimal(new int[] {
        6,
        0,
        0,
        0});
        this.fpNumericUpDownWidth.ValueChanged += new System.EventHandler(this.fpNumericUpDownValueChanged);
        // 
        // fpNumericUpDownHeight
        // 
        this.fpNumericUpDownHeight.Location = new System.Drawing.Point(62, 38);
        this.fpNumericUpDownHeight.Maximum = new decimal(new int[] {
        1584,
        0,
        0,
        0});
        this.fpNumericUpDownHeight.Name = "fpNumericUpDownHeight";
        this.fpNumericUpDownHeight.Size = new System.Drawing.Size(58, 20);
        this.fpNumericUpDownHeight.TabIndex = 3;
        this.fpNumericUpDownHeight.ShowPercent = false;
        this.fpNumericUpDownHeight.Value = new decimal(new int[] {
        6,
        0,
        0,
        0});
        this.fpNumericUpDownHeight.ValueChanged += new System.EventHandler(this.fpNumericUpDownValueChanged);
        // 
        // labelHeight
        // 
        this.labelHeight.AutoSize = true;
        this.labelHeight.Location = new System.Drawing.Point(4, 40);
        this.labelHeight.Name = "labelHeight";
        this.labelHeight.Size = new System.Drawing.Size(42, 13);
        this.labelHeight.TabIndex = 2;
        this.labelHeight.Text = "&Height:";
        // 
        // labelWidth
        // 
        this.labelWidth.AutoSize = true;
        this.labelWidth.Location = new System.Drawing.Point(4, 5);
        this.labelWidth.Name = "labelWidth";
        this.labelWidth.Size = new System.Drawing.Size(39, 13);
        this.labelWidth.TabIndex = 0;
        this.labelWidth.Text = "&Width:";
        // 
        // BevelEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.panelGroupCircle);
        this.Controls.Add(this.labelHeader);
        this.Controls.Add(this.radioButtonCirleBevel);
        this.Controls.Add(this.radioButtonAutomatic);
        this.Controls.Add(this.radioButtonNoBevel);
        this.Name = "BevelControl";
        this.Size = new System.Drawing.Size(268, 269);
        this.panelGroupCircle.ResumeLayout(false);
        this.panelGroupCircle.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownWidth)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownHeight)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
	#endregion
}
