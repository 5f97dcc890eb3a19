partial class BorderControl
{
  private System.ComponentModel.IContainer components = null;

  private void InitializeComponent()
  {
    this.labelBorder = new System.Windows.Forms.Label();
    this.radioButtonFillSolid = new System.Windows.Forms.RadioButton();
    this.radioButtonFillAutomatic = new System.Windows.Forms.RadioButton();
    this.radioButtonFillNo = new System.Windows.Forms.RadioButton();
    this.pnlSolidLine = new System.Windows.Forms.Panel();
    this.txtSolidLineWidth = new BoundedMaskedTextBox();
    this.labelWidth = new System.Windows.Forms.Label();
    this.trackBarTransparency = new System.Windows.Forms.TrackBar();
    this.btnSolidColor = new ColorPickerButton();
    this.labelTransparency = new System.Windows.Forms.Label();
    this.labelColor = new System.Windows.Forms.Label();
    this.numericUpDownTransparency = new PercentNumericUpDown();
    this.pnlSolidLine.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).BeginInit();
    this.SuspendLayout();
    // 
    // labelBorder
    // 
    this.labelBorder.AutoSize = true;
    this.labelBorder.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    this.labelBorder.Location = new System.Drawing.Point(2, 1);
    this.labelBorder.Name = "labelBorder";
    this.labelBorder.Size = new System.Drawing.Size(59, 18);
    this.labelBorder.TabIndex = 66;
    this.labelBorder.Text = "Border";
    // 
    // radioButtonFillSolid
    // 
    this.radioButtonFillSolid.AutoSize = true;
    this.radioButtonFillSolid.Location = new System.Drawing.Point(4, 67);
    this.radioButtonFillSolid.Name = "radioButtonFillSolid";
    this.radioButtonFillSolid.Size = new System.Drawing.Size(69, 17);
    this.radioButtonFillSolid.TabIndex = 80;
    this.radioButtonFillSolid.Text = "&Solid Line";
    this.radioButtonFillSolid.UseVisualStyleBackColor = true;
    this.radioButtonFillSolid.CheckedChanged += new System.EventHandler(this.radioButtonFillSolid_CheckedChanged);
    // 
    // radioButtonFillAutomatic
    // 
    this.radioButtonFillAutomatic.AutoSize = true;
    this.radioButtonFillAutomatic.Checked = true;
    this.radioButtonFillAutomatic.Location = new System.Drawing.Point(4, 25);
    this.radioButtonFillAutomatic.Name = "radioButtonFillAutomatic";
    this.radioButtonFillAutomatic.Size = new System.Drawing.Size(73, 17);
    this.radioButtonFillAutomatic.TabIndex = 78;
    this.radioButtonFillAutomatic.TabStop = true;
    this.radioButtonFillAutomatic.Text = "A&utomatic";
    this.radioButtonFillAutomatic.UseVisualStyleBackColor = true;
    this.radioButtonFillAutomatic.CheckedChanged += new System.EventHandler(this.radioButtonFillAutomatic_CheckedChanged);
    // 
    // radioButtonFillNo
    // 
    this.radioButtonFillNo.AutoSize = true;
    this.radioButtonFillNo.Location = new System.Drawing.Point(4, 46);
    this.radioButtonFillNo.Name = "radioButtonFillNo";
    this.radioButtonFillNo.Size = new System.Drawing.Size(60, 17);
    this.radioButtonFillNo.TabIndex = 79;
    this.radioButtonFillNo.Text = "&No Line";
    this.radioButtonFillNo.UseVisualStyleBackColor = true;
    this.radioButtonFillNo.CheckedChanged += new System.EventHandler(this.radioButtonFillNo_CheckedChanged);
    // 
    // pnlSolidLine
    // 
    this.pnlSolidLine.Controls.Add(this.numericUpDownTransparency);
    this.pnlSolidLine.Controls.Add(this.txtSolidLineWidth);
    this.pnlSolidLine.Controls.Add(this.labelWidth);
    this.pnlSolidLine.Controls.Add(this.trackBarTransparency);
    this.pnlSolidLine.Controls.Add(this.btnSolidColor);
    this.pnlSolidLine.Controls.Add(this.labelTransparency);
    this.pnlSolidLine.Controls.Add(this.labelColor);
    this.pnlSolidLine.Location = new System.Drawing.Point(5, 90);
    this.pnlSolidLine.Name = "pnlSolidLine";
    this.pnlSolidLine.Size = new System.Drawing.Size(259, 139);
    this.pnlSolidLine.TabIndex = 81;
    this.pnlSolidLine.Visible = false;
    // 
    // txtSolidLineWidth
    // 
    this.txtSolidLineWidth.StoredText = null;
    this.txtSolidLineWidth.Location = new System.Drawing.Point(92, 56);
    this.txtSolidLineWidth.Name = "txtSolidLineWidth";
    this.txtSolidLineWidth.Size = new System.Drawing.Size(80, 20);
    this.txtSolidLineWidth.TabIndex = 4;
    this.txtSolidLineWidth.ValidatingType = typeof(double);
    this.txtSolidLineWidth.StoredTextChanged += new System.EventHandler(this.txtSolidLineWidth_StoredTextChanged);
    // 
    // labelWidth
    // 
    this.labelWidth.AutoSize = true;
    this.labelWidth.Location = new System.Drawing.Point(12, 59);
    this.labelWidth.Name = "labelWidth";
    this.labelWidth.Size = new System.Drawing.Size(39, 13);
    this.labelWidth.TabIndex = 3;
    this.labelWidth.Text = "&Width:";
    // 
    // trackBarTransparency
    // 
    this.trackBarTransparency.AutoSize = false;
    this.trackBarTransparency.Location = new System.Drawing.Point(92, 93);
    this.trackBarTransparency.Maximum = 100;
    this.trackBarTransparency.Name = "trackBarTransparency";
    this.trackBarTransparency.Size = new System.Drawing.Size(80, 30);
    this.trackBarTransparency.TabIndex = 7;
    this.trackBarTransparency.TickStyle = System.Windows.Forms.TickStyle.None;
    this.trackBarTransparency.ValueChanged += new System.EventHandler(this.trackBarTransparency_ValueChanged);
    // 
    // btnSolidColor
    // 
    this.btnSolidColor.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
    this.btnSolidColor.SelectedColor = System.Drawing.Color.White;
    this.btnSolidColor.Location = new System.Drawing.Point(92, 16);
    this.btnSolidColor.Name = "btnSolidColor";
    this.btnSolidColor.Size = new System.Drawing.Size(42, 27);
    this.btnSolidColor.TabIndex = 2;
    this.btnSolidColor.UseVisualStyleBackColor = true;
    this.btnSolidColor.Click += new System.EventHandler(this.btnSolidColor_Click);
    // 
    // labelTransparency
    // 
    this.labelTransparency.AutoSize = true;
    this.labelTransparency.Location = new System.Drawing.Point(12, 95);
    this.labelTransparency.Name = "labelTransparency";
    this.labelTransparency.Size = new System.Drawing.Size(77, 13);
    this.labelTransparency.TabIndex = 6;
    this.labelTransparency.Text = "&Transparency:";
    // 
    // labelColor
    // 
    this.labelColor.AutoSize = true;
    this.labelColor.Location = new System.Drawing.Point(12, 23);
    this.labelColor.Name = "labelColor";
    this.labelColor.Size = new System.Drawing.Size(36, 13);
    this.labelColor.TabIndex = 1;
    this.labelColor.Text = "&Color:";
    // 
    // fpNumericUpDownTransparency
    // 
    this.numericUpDownTransparency.Location = new System.Drawing.Point(178, 93);
    this.numericUpDownTransparency.Name = "fpNumericUpDownTransparency";
    this.numericUpDownTransparency.Size = new System.Drawing.Size(52, 20);
    this.numericUpDownTransparency.TabIndex = 8;
    this.numericUpDownTransparency.ShowPercent = true;
    this.numericUpDownTransparency.ValueChanged += new System.EventHandler(this.numericUpDownTransparency_ValueChanged);
    // 
    // BorderControl
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
    this.Controls.Add(this.labelBorder);
    this.Controls.Add(this.radioButtonFillSolid);
    this.Controls.Add(this.radioButtonFillAutomatic);
    this.Controls.Add(this.radioButtonFillNo);
    this.Controls.Add(this.pnlSolidLine);
    this.DoubleBuffered = true;
    this.Name = "BorderControl";
    this.Size = new System.Drawing.Size(267, 244);
    this.pnlSolidLine.ResumeLayout(false);
    this.pnlSolidLine.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.trackBarTransparency)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();

  }

  private System.Windows.Forms.Label labelBorder;
  private System.Windows.Forms.RadioButton radioButtonFillSolid;
  private System.Windows.Forms.RadioButton radioButtonFillAutomatic;
  private System.Windows.Forms.RadioButton radioButtonFillNo;
  private System.Windows.Forms.Panel pnlSolidLine;
  private System.Windows.Forms.Label labelWidth;
  private System.Windows.Forms.TrackBar trackBarTransparency;
  private System.Windows.Forms.Label labelTransparency;
  private System.Windows.Forms.Label labelColor;
  private ColorPickerButton btnSolidColor;
  private BoundedMaskedTextBox txtSolidLineWidth;
  private PercentNumericUpDown numericUpDownTransparency;
}
