#region "Imports"

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

#endregion "Imports"

internal partial class PieDetachmentControl : System.Windows.Forms.UserControl
{
    #region "Field"
    // Components
    private System.Windows.Forms.TrackBar trackBarDetachment;
    private System.Windows.Forms.Label labelDetachment;
    private PercentNumericUpDown fpNumericUpDownDetachment;
    private System.Windows.Forms.Label labelHeader;
    #endregion


    #region "Properties"
    // Overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
        if (disposing & (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    // Required by the Windows Form Designer
    private System.ComponentModel.Container components;

    private void InitializeComponent()
    {
        this.trackBarDetachment = new System.Windows.Forms.TrackBar();
        this.labelDetachment = new System.Windows.Forms.Label();
        this.labelHeader = new System.Windows.Forms.Label();
        this.fpNumericUpDownDetachment = new PercentNumericUpDown();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarDetachment)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownDetachment)).BeginInit();
        this.SuspendLayout();
        // 
        // trackBarDetachment
        // 
        this.trackBarDetachment.AutoSize = false;
        this.trackBarDetachment.Location = new System.Drawing.Point(81, 24);
        this.trackBarDetachment.Maximum = 4000;
        this.trackBarDetachment.Name = "trackBarDetachment";
        this.trackBarDetachment.Size = new System.Drawing.Size(80, 30);
        this.trackBarDetachment.TabIndex = 1;
        this.trackBarDetachment.TickStyle = System.Windows.Forms.TickStyle.None;
        this.trackBarDetachment.ValueChanged += new System.EventHandler(this.trackBarDetachment_ValueChanged);
        // 
        // labelDetachment
        // 
        this.labelDetachment.AutoSize = true;
        this.labelDetachment.Location = new System.Drawing.Point(2, 25);
        this.labelDetachment.Name = "labelDetachment";
        this.labelDetachment.Size = new System.Drawing.Size(68, 13);
        this.labelDetachment.TabIndex = 0;
        this.labelDetachment.Text = "&Detachment:";
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelHeader.Location = new System.Drawing.Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(97, 18);
        this.labelHeader.TabIndex = 86;
        this.labelHeader.Text = "Detachment";
        // 
        // fpNumericUpDownDetachment
        // 
        this.fpNumericUpDownDetachment.DecimalPlaces = 3;
        this.fpNumericUpDownDetachment.Increment = new decimal(new int[] {
        1,
        0,
        0,
        196608});
        this.fpNumericUpDownDetachment.Location = new System.Drawing.Point(177, 23);
        this.fpNumericUpDownDetachment.Maximum = new decimal(new int[] {
        4,
        0,
        0,
        0});
        this.fpNumericUpDownDetachment.Name = "fpNumericUpDownDetachment";
        this.fpNumericUpDownDetachment.Size = new System.Drawing.Size(58, 20);
        this.fpNumericUpDownDetachment.TabIndex = 2;
        this.fpNumericUpDownDetachment.ShowPercent = false;
        this.fpNumericUpDownDetachment.ValueChanged += new System.EventHandler(this.fpNumericUpDownDetachment_ValueChanged);
        // 
        // PieDetachmentControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.fpNumericUpDownDetachment);
        this.Controls.Add(this.trackBarDetachment);
        this.Controls.Add(this.labelDetachment);
        this.Controls.Add(this.labelHeader);
        this.DoubleBuffered = true;
        this.Name = "PieDetachmentControl";
        this.Size = new System.Drawing.Size(287, 274);
        ((System.ComponentModel.ISupportInitialize)(this.trackBarDetachment)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.fpNumericUpDownDetachment)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
