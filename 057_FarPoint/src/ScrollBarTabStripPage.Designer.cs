partial class ScrollBarTabStripPage
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	[System.Diagnostics.DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent()
	{
        this.VScrollAsNeededRadio = new System.Windows.Forms.RadioButton();
        this.VScrollAsNeededRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.VScrollNeverRadio = new System.Windows.Forms.RadioButton();
        this.VScrollNeverRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.VScrollAlwaysRadio = new System.Windows.Forms.RadioButton();
        this.VScrollAlwaysRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.ScrollBarGroup = new System.Windows.Forms.GroupBox();
        this.VScrollPanel = new System.Windows.Forms.Panel();
        this.VScrollDisplayLabel = new System.Windows.Forms.Label();
        this.VScrollDisplayLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnLabelPaint);
        this.HScrollPanel = new System.Windows.Forms.Panel();
        this.HScrollDisplayLabel = new System.Windows.Forms.Label();
        this.HScrollDisplayLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnLabelPaint);
        this.HScrollAsNeededRadio = new System.Windows.Forms.RadioButton();
        this.HScrollAsNeededRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.HScrollNeverRadio = new System.Windows.Forms.RadioButton();
        this.HScrollNeverRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.HScrollAlwaysRadio = new System.Windows.Forms.RadioButton();
        this.HScrollAlwaysRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripGroup = new System.Windows.Forms.GroupBox();
        this.TabStripPolicyPanel = new System.Windows.Forms.Panel();
        this.TabStripAsNeededRadio = new System.Windows.Forms.RadioButton();
        this.TabStripAsNeededRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripNeverRadio = new System.Windows.Forms.RadioButton();
        this.TabStripNeverRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripAlwaysRadio = new System.Windows.Forms.RadioButton();
        this.TabStripAlwaysRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripDisplayLabel = new System.Windows.Forms.Label();
        this.TabStripDisplayLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnLabelPaint);
        this.TabStripLocationPanel = new System.Windows.Forms.Panel();
        this.TabStripBottomRadio = new System.Windows.Forms.RadioButton();
        this.TabStripBottomRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripTopRadio = new System.Windows.Forms.RadioButton();
        this.TabStripTopRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripWithHScrollRadio = new System.Windows.Forms.RadioButton();
        this.TabStripWithHScrollRadio.CheckedChanged += new System.EventHandler(this.OnRadioCheckedChanged);
        this.TabStripLocationLabel = new System.Windows.Forms.Label();
        this.TabStripLocationLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnLabelPaint);
        this.ScrollBarGroup.SuspendLayout();
        this.VScrollPanel.SuspendLayout();
        this.HScrollPanel.SuspendLayout();
        this.TabStripGroup.SuspendLayout();
        this.TabStripPolicyPanel.SuspendLayout();
        this.TabStripLocationPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // VScrollAsNeededRadio
        // 
        this.VScrollAsNeededRadio.AutoSize = true;
        this.VScrollAsNeededRadio.Location = new System.Drawing.Point(322, 30);
        this.VScrollAsNeededRadio.Name = "rdo_vscroll_AsNeedDisplay";
        this.VScrollAsNeededRadio.Size = new System.Drawing.Size(75, 17);
        this.VScrollAsNeededRadio.TabIndex = 3;
        this.VScrollAsNeededRadio.TabStop = true;
        this.VScrollAsNeededRadio.Text = "AsNee&ded";
        this.VScrollAsNeededRadio.UseVisualStyleBackColor = true;
        // 
        // VScrollNeverRadio
        // 
        this.VScrollNeverRadio.AutoSize = true;
        this.VScrollNeverRadio.Location = new System.Drawing.Point(171, 30);
        this.VScrollNeverRadio.Name = "rdo_vscroll_NeverDisplay";
        this.VScrollNeverRadio.Size = new System.Drawing.Size(54, 17);
        this.VScrollNeverRadio.TabIndex = 2;
        this.VScrollNeverRadio.TabStop = true;
        this.VScrollNeverRadio.Text = "Ne&ver";
        this.VScrollNeverRadio.UseVisualStyleBackColor = true;
        // 
        // VScrollAlwaysRadio
        // 
        this.VScrollAlwaysRadio.AutoSize = true;
        this.VScrollAlwaysRadio.Location = new System.Drawing.Point(16, 30);
        this.VScrollAlwaysRadio.Name = "rdo_vscroll_AlwaysDisplay";
        this.VScrollAlwaysRadio.Size = new System.Drawing.Size(58, 17);
        this.VScrollAlwaysRadio.TabIndex = 1;
        this.VScrollAlwaysRadio.TabStop = true;
        this.VScrollAlwaysRadio.Text = "A&lways";
        this.VScrollAlwaysRadio.UseVisualStyleBackColor = true;
        // 
        // ScrollBarGroup
        // 
        this.ScrollBarGroup.Controls.Add(this.VScrollPanel);
        this.ScrollBarGroup.Controls.Add(this.HScrollPanel);
        this.ScrollBarGroup.Location = new System.Drawing.Point(20, 20);
        this.ScrollBarGroup.Name = "grp_scrollBar";
        this.ScrollBarGroup.Size = new System.Drawing.Size(435, 144);
        this.ScrollBarGroup.TabIndex = 0;
        this.ScrollBarGroup.TabStop = false;
        this.ScrollBarGroup.Text = "Scroll Bar";
        // 
        // VScrollPanel
        // 
        this.VScrollPanel.Controls.Add(this.VScrollDisplayLabel);
        this.VScrollPanel.Controls.Add(this.VScrollAsNeededRadio);
        this.VScrollPanel.Controls.Add(this.VScrollNeverRadio);
        this.VScrollPanel.Controls.Add(this.VScrollAlwaysRadio);
        this.VScrollPanel.Location = new System.Drawing.Point(6, 76);
        this.VScrollPanel.Name = "Panel2";
        this.VScrollPanel.Size = new System.Drawing.Size(420, 62);
        this.VScrollPanel.TabIndex = 1;
        // 
        // VScrollDisplayLabel
        // 
        this.VScrollDisplayLabel.Location = new System.Drawing.Point(16, 6);
        this.VScrollDisplayLabel.Name = "lbl_vScroll_display";
        this.VScrollDisplayLabel.Size = new System.Drawing.Size(400, 20);
        this.VScrollDisplayLabel.TabIndex = 0;
        this.VScrollDisplayLabel.Text = "Display policy of vertical scroll bar ";
        // 
        // HScrollPanel
        // 
        this.HScrollPanel.Controls.Add(this.HScrollDisplayLabel);
        this.HScrollPanel.Controls.Add(this.HScrollAsNeededRadio);
        this.HScrollPanel.Controls.Add(this.HScrollNeverRadio);
        this.HScrollPanel.Controls.Add(this.HScrollAlwaysRadio);
        this.HScrollPanel.Location = new System.Drawing.Point(6, 15);
        this.HScrollPanel.Name = "Panel1";
        this.HScrollPanel.Size = new System.Drawing.Size(420, 62);
        this.HScrollPanel.TabIndex = 0;
        // 
        // HScrollDisplayLabel
        // 
        this.HScrollDisplayLabel.Location = new System.Drawing.Point(16, 6);
        this.HScrollDisplayLabel.Name = "lbl_hScroll_display";
        this.HScrollDisplayLabel.Size = new System.Drawing.Size(400, 20);
        this.HScrollDisplayLabel.TabIndex = 0;
        this.HScrollDisplayLabel.Text = "Display policy of horizontal scroll bar";
        // 
        // HScrollAsNeededRadio
        // 
        this.HScrollAsNeededRadio.AutoSize = true;
        this.HScrollAsNeededRadio.Location = new System.Drawing.Point(322, 30);
        this.HScrollAsNeededRadio.Name = "rdo_hscorll_AsNeedDisplay";
        this.HScrollAsNeededRadio.Size = new System.Drawing.Size(75, 17);
        this.HScrollAsNeededRadio.TabIndex = 3;
        this.HScrollAsNeededRadio.TabStop = true;
        this.HScrollAsNeededRadio.Text = "A&sNeeded";
        this.HScrollAsNeededRadio.UseVisualStyleBackColor = true;
        // 
        // HScrollNeverRadio
        // 
        this.HScrollNeverRadio.AutoSize = true;
        this.HScrollNeverRadio.Location = new System.Drawing.Point(171, 30);
        this.HScrollNeverRadio.Name = "rdo_hscroll_NeverDisplay";
        this.HScrollNeverRadio.Size = new System.Drawing.Size(54, 17);
        this.HScrollNeverRadio.TabIndex = 2;
        this.HScrollNeverRadio.TabStop = true;
        this.HScrollNeverRadio.Text = "N&ever";
        this.HScrollNeverRadio.UseVisualStyleBackColor = true;
        // 
        // HScrollAlwaysRadio
        // 
        this.HScrollAlwaysRadio.AutoSize = true;
        this.HScrollAlwaysRadio.Location = new System.Drawing.Point(16, 30);
        this.HScrollAlwaysRadio.Name = "rdo_hscroll_AlwaysDisplay";
        this.HScrollAlwaysRadio.Size = new System.Drawing.Size(58, 17);
        this.HScrollAlwaysRadio.TabIndex = 1;
        this.HScrollAlwaysRadio.TabStop = true;
        this.HScrollAlwaysRadio.Text = "&Always";
        this.HScrollAlwaysRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripGroup
        // 
        this.TabStripGroup.Controls.Add(this.TabStripPolicyPanel);
        this.TabStripGroup.Controls.Add(this.TabStripLocationPanel);
        this.TabStripGroup.Location = new System.Drawing.Point(20, 179);
        this.TabStripGroup.Name = "grp_tabStrip";
        this.TabStripGroup.Size = new System.Drawing.Size(435, 144);
        this.TabStripGroup.TabIndex = 1;
        this.TabStripGroup.TabStop = false;
        this.TabStripGroup.Text = "Tab Strip";
        // 
        // TabStripPolicyPanel
        // 
        this.TabStripPolicyPanel.Controls.Add(this.TabStripAsNeededRadio);
        this.TabStripPolicyPanel.Controls.Add(this.TabStripNeverRadio);
        this.TabStripPolicyPanel.Controls.Add(this.TabStripAlwaysRadio);
        this.TabStripPolicyPanel.Controls.Add(this.TabStripDisplayLabel);
        this.TabStripPolicyPanel.Location = new System.Drawing.Point(6, 14);
        this.TabStripPolicyPanel.Name = "Panel4";
        this.TabStripPolicyPanel.Size = new System.Drawing.Size(420, 62);
        this.TabStripPolicyPanel.TabIndex = 0;
        // 
        // TabStripAsNeededRadio
        // 
        this.TabStripAsNeededRadio.AutoSize = true;
        this.TabStripAsNeededRadio.Location = new System.Drawing.Point(322, 30);
        this.TabStripAsNeededRadio.Name = "rdo_tabStrip_AsNeedDisplay";
        this.TabStripAsNeededRadio.Size = new System.Drawing.Size(75, 17);
        this.TabStripAsNeededRadio.TabIndex = 3;
        this.TabStripAsNeededRadio.TabStop = true;
        this.TabStripAsNeededRadio.Text = "AsNeede&d";
        this.TabStripAsNeededRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripNeverRadio
        // 
        this.TabStripNeverRadio.AutoSize = true;
        this.TabStripNeverRadio.Location = new System.Drawing.Point(171, 30);
        this.TabStripNeverRadio.Name = "rdo_tabStrip_NeverDisplay";
        this.TabStripNeverRadio.Size = new System.Drawing.Size(54, 17);
        this.TabStripNeverRadio.TabIndex = 2;
        this.TabStripNeverRadio.TabStop = true;
        this.TabStripNeverRadio.Text = "Neve&r";
        this.TabStripNeverRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripAlwaysRadio
        // 
        this.TabStripAlwaysRadio.AutoSize = true;
        this.TabStripAlwaysRadio.Location = new System.Drawing.Point(16, 30);
        this.TabStripAlwaysRadio.Name = "rdo_tabStrip_AlwaysDisplay";
        this.TabStripAlwaysRadio.Size = new System.Drawing.Size(58, 17);
        this.TabStripAlwaysRadio.TabIndex = 1;
        this.TabStripAlwaysRadio.TabStop = true;
        this.TabStripAlwaysRadio.Text = "Al&ways";
        this.TabStripAlwaysRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripDisplayLabel
        // 
        this.TabStripDisplayLabel.Location = new System.Drawing.Point(16, 6);
        this.TabStripDisplayLabel.Name = "lbl_tabStrip_display";
        this.TabStripDisplayLabel.Size = new System.Drawing.Size(400, 20);
        this.TabStripDisplayLabel.TabIndex = 0;
        this.TabStripDisplayLabel.Text = "Display policy   ";
        // 
        // TabStripLocationPanel
        // 
        this.TabStripLocationPanel.Controls.Add(this.TabStripBottomRadio);
        this.TabStripLocationPanel.Controls.Add(this.TabStripTopRadio);
        this.TabStripLocationPanel.Controls.Add(this.TabStripWithHScrollRadio);
        this.TabStripLocationPanel.Controls.Add(this.TabStripLocationLabel);
        this.TabStripLocationPanel.Location = new System.Drawing.Point(6, 76);
        this.TabStripLocationPanel.Name = "Panel3";
        this.TabStripLocationPanel.Size = new System.Drawing.Size(420, 62);
        this.TabStripLocationPanel.TabIndex = 1;
        // 
        // TabStripBottomRadio
        // 
        this.TabStripBottomRadio.AutoSize = true;
        this.TabStripBottomRadio.Location = new System.Drawing.Point(322, 30);
        this.TabStripBottomRadio.Name = "rdo_tabStrip_BottomLocation";
        this.TabStripBottomRadio.Size = new System.Drawing.Size(58, 17);
        this.TabStripBottomRadio.TabIndex = 3;
        this.TabStripBottomRadio.TabStop = true;
        this.TabStripBottomRadio.Text = "&Bottom";
        this.TabStripBottomRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripTopRadio
        // 
        this.TabStripTopRadio.AutoSize = true;
        this.TabStripTopRadio.Location = new System.Drawing.Point(171, 30);
        this.TabStripTopRadio.Name = "rdo_tabStrip_TopLocation";
        this.TabStripTopRadio.Size = new System.Drawing.Size(44, 17);
        this.TabStripTopRadio.TabIndex = 2;
        this.TabStripTopRadio.TabStop = true;
        this.TabStripTopRadio.Text = "&Top";
        this.TabStripTopRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripWithHScrollRadio
        // 
        this.TabStripWithHScrollRadio.AutoSize = true;
        this.TabStripWithHScrollRadio.Location = new System.Drawing.Point(16, 30);
        this.TabStripWithHScrollRadio.Name = "rdo_tabStrip_WithHScrollLocation";
        this.TabStripWithHScrollRadio.Size = new System.Drawing.Size(136, 17);
        this.TabStripWithHScrollRadio.TabIndex = 1;
        this.TabStripWithHScrollRadio.TabStop = true;
        this.TabStripWithHScrollRadio.Text = "W&ithHorizontalScrollBar";
        this.TabStripWithHScrollRadio.UseVisualStyleBackColor = true;
        // 
        // TabStripLocationLabel
        // 
        this.TabStripLocationLabel.Location = new System.Drawing.Point(16, 6);
        this.TabStripLocationLabel.Name = "lbl_tabStrip_location";
        this.TabStripLocationLabel.Size = new System.Drawing.Size(400, 20);
        this.TabStripLocationLabel.TabIndex = 0;
        this.TabStripLocationLabel.Text = "Location    ";
        // 
        // ScrollBarTabStripPage
        // 
        this.Controls.Add(this.TabStripGroup);
        this.Controls.Add(this.ScrollBarGroup);
        this.Name = "FpTabStripScrollBarConfig";
        this.Size = new System.Drawing.Size(475, 370);
        this.StepName = "ScrollBar, TabStrip";
        this.ScrollBarGroup.ResumeLayout(false);
        this.VScrollPanel.ResumeLayout(false);
        this.VScrollPanel.PerformLayout();
        this.HScrollPanel.ResumeLayout(false);
        this.HScrollPanel.PerformLayout();
        this.TabStripGroup.ResumeLayout(false);
        this.TabStripPolicyPanel.ResumeLayout(false);
        this.TabStripPolicyPanel.PerformLayout();
        this.TabStripLocationPanel.ResumeLayout(false);
        this.TabStripLocationPanel.PerformLayout();
        this.ResumeLayout(false);

	}
	#endregion
}
