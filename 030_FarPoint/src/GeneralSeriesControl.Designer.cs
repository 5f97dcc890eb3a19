#region "Imports"

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion "Imports"

internal partial class GeneralSeriesControl : UserControl
{

    #region "Attributes" 
    private System.Windows.Forms.Label labelHeader;
    #endregion "Attributes"

    // Overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    //Required by the Windows Form Designer
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
        this.labelHeader = new System.Windows.Forms.Label();
        this.checkBoxShowConnectorLines = new System.Windows.Forms.CheckBox();
        this.checkBoxSetAsTotal = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // labelHeader
        // 
        this.labelHeader.AutoSize = true;
        this.labelHeader.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.labelHeader.Location = new System.Drawing.Point(2, 1);
        this.labelHeader.Name = "labelHeader";
        this.labelHeader.Size = new System.Drawing.Size(67, 18);
        this.labelHeader.TabIndex = 100;
        this.labelHeader.Text = "General";
        // 
        // checkBoxShowConnectorLines
        // 
        this.checkBoxShowConnectorLines.AutoSize = true;
        this.checkBoxShowConnectorLines.Location = new System.Drawing.Point(4, 32);
        this.checkBoxShowConnectorLines.Name = "checkBoxShowConnectorLines";
        this.checkBoxShowConnectorLines.Size = new System.Drawing.Size(128, 17);
        this.checkBoxShowConnectorLines.TabIndex = 1;
        this.checkBoxShowConnectorLines.Text = "&Show connector lines";
        this.checkBoxShowConnectorLines.UseVisualStyleBackColor = true;
        this.checkBoxShowConnectorLines.CheckedChanged += new System.EventHandler(this._OnAppearanceChanged);
        // 
        // checkBoxSetAsTotal
        // 
        this.checkBoxSetAsTotal.AutoSize = true;
        this.checkBoxSetAsTotal.Location = new System.Drawing.Point(4, 52);
        this.checkBoxSetAsTotal.Name = "checkBoxSetAsTotal";
        this.checkBoxSetAsTotal.Size = new System.Drawing.Size(79, 17);
        this.checkBoxSetAsTotal.TabIndex = 0;
        this.checkBoxSetAsTotal.Text = "Set as &total";
        this.checkBoxSetAsTotal.UseVisualStyleBackColor = true;
        this.checkBoxSetAsTotal.CheckedChanged += new System.EventHandler(this._OnAppearanceChanged);
        // 
        // GeneralDataPointControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.checkBoxSetAsTotal);
        this.Controls.Add(this.checkBoxShowConnectorLines);
        this.Controls.Add(this.labelHeader);
        this.Name = "GeneralDataPointControl";
        this.Size = new System.Drawing.Size(252, 576);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    private System.Windows.Forms.CheckBox checkBoxShowConnectorLines;
    private System.Windows.Forms.CheckBox checkBoxSetAsTotal;
}
