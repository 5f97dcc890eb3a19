/*
 * Lets the user choose whether a label area's title sits above the area or overlays it, keeping
 * the two radio buttons and LabelArea.Overlay in step. BindLabelArea must run before either radio
 * changes, since the shared handler writes through the bound label area. On load, the design-time
 * texts are replaced with resource strings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Chart;

internal class PositionControl : System.Windows.Forms.UserControl
{
    private FarPoint.Win.Chart.LabelArea labelArea = null;

    private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.ToolTip toolTip1 = null;

	private System.Windows.Forms.RadioButton rdAbove = null;
	private System.Windows.Forms.RadioButton rdOverLay = null;
	private System.Windows.Forms.Label lblTitlePosition = null;

	public PositionControl() 
	{
		InitializeComponent();
	}

	internal void BindLabelArea( FarPoint.Win.Chart.LabelArea labelArea )
	{
		// Stored before a radio is set, because setting Checked raises CheckedChanged, whose
		// handler writes back through this field.
		this.labelArea = labelArea;
		if( labelArea.Overlay == true )
			rdOverLay.Checked = true;
		else
			rdAbove.Checked = true;
	}

	private void PositionControl_Load( object sender, System.EventArgs e )
	{
		ApplyResources();
	}

	private void ApplyResources()
	{
		this.lblTitlePosition.Text = DefaultResources.ResourceManager.GetString( "TitlePosition.Text" );
		this.rdAbove.Text  = DefaultResources.ResourceManager.GetString( "rdAbove.Text" );
		this.rdOverLay.Text = DefaultResources.ResourceManager.GetString( "rdOverLay.Text" );
	}

	public bool IsOverlay
	{
		get
		{
			return rdOverLay.Checked;
		}
	}		

	/// <summary>
	/// Both radios share this handler, so one switch fires it twice, and each call writes the same
	/// IsOverlay value.
	/// </summary>
	private void rdPosition_CheckedChanged(object sender, System.EventArgs e)
	{
		this.labelArea.Overlay = IsOverlay;
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing && this.components != null )
			this.components.Dispose();
		base.Dispose( disposing );
	}

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.rdAbove = new System.Windows.Forms.RadioButton();
        this.rdOverLay = new System.Windows.Forms.RadioButton();
        this.lblTitlePosition = new System.Windows.Forms.Label();
        base.SuspendLayout();
        //
        // toolTip1
        //
        this.toolTip1.AutoPopDelay = 10000;
        this.toolTip1.InitialDelay = 500;
        this.toolTip1.ReshowDelay = 100;
        //
        // rdAbove
        //
        this.rdAbove.AutoSize = true;
        this.rdAbove.Checked = true;
        this.rdAbove.Location = new System.Drawing.Point(6, 26);
        this.rdAbove.Name = "rdAbove";
        this.rdAbove.Size = new System.Drawing.Size(56, 17);
        this.rdAbove.TabIndex = 0;
        this.rdAbove.TabStop = true;
        this.rdAbove.Text = "&Above";
        this.rdAbove.UseVisualStyleBackColor = true;
        this.rdAbove.CheckedChanged += new System.EventHandler(this.rdPosition_CheckedChanged);
        //
        // rdOverLay
        //
        this.rdOverLay.AutoSize = true;
        this.rdOverLay.Location = new System.Drawing.Point(6, 49);
        this.rdOverLay.Name = "rdOverLay";
        this.rdOverLay.Size = new System.Drawing.Size(61, 17);
        this.rdOverLay.TabIndex = 1;
        this.rdOverLay.TabStop = true;
        this.rdOverLay.Text = "&Overlay";
        this.rdOverLay.UseVisualStyleBackColor = true;
        this.rdOverLay.CheckedChanged += new System.EventHandler(this.rdPosition_CheckedChanged);
        //
        // lblTitlePosition
        //
        this.lblTitlePosition.AutoSize = true;
        this.lblTitlePosition.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold);
        this.lblTitlePosition.Location = new System.Drawing.Point(3, 3);
        this.lblTitlePosition.Name = "lblTitlePosition";
        this.lblTitlePosition.Size = new System.Drawing.Size(69, 18);
        this.lblTitlePosition.TabIndex = 2;
        this.lblTitlePosition.Text = "Position";
        //
        // PositionControl
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.lblTitlePosition);
        this.Controls.Add(this.rdOverLay);
        this.Controls.Add(this.rdAbove);
        this.Name = "PositionControl";
        this.Size = new System.Drawing.Size(234, 313);
        this.Load += new System.EventHandler(this.PositionControl_Load);
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
