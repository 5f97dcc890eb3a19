/*
 * Dialog that edits two outline settings of the active sheet: whether range-group summary rows sit
 * below the detail and summary columns to its right.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;

internal class OutlineSettingsForm : System.Windows.Forms.Form
{
    private RalraNo spread;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.GroupBox groupBox;
    private System.Windows.Forms.CheckBox chkBelow;
    private System.Windows.Forms.CheckBox chkRight;

    public OutlineSettingsForm(RalraNo fp)
    {
        InitializeComponent();
        btnOK.Click += new System.EventHandler(OnOkClick);

        // The check boxes start from the sheet's current values, replacing their designer default
        // of checked.
        this.spread = fp;
        SheetView ss = spread.ActiveSheet;
        chkBelow.Checked = ss.RangeGroupSummaryRowBelow;
        chkRight.Checked = ss.RangeGroupSummaryColumnRight;
    }
    /// <summary>
    /// Writes both values to whichever sheet is active at click time; Cancel closes without writing
    /// anything.
    /// </summary>
    private void OnOkClick(object sender, System.EventArgs e)
    {
        SheetView ss = spread.ActiveSheet;

        ss.RangeGroupSummaryRowBelow = chkBelow.Checked;
        ss.RangeGroupSummaryColumnRight = chkRight.Checked;

        Close();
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



    private void InitializeComponent()
    {
        this.groupBox = new System.Windows.Forms.GroupBox();
        this.chkRight = new System.Windows.Forms.CheckBox();
        this.chkBelow = new System.Windows.Forms.CheckBox();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutlineSettingsForm));
        this.groupBox.SuspendLayout();
        this.SuspendLayout();
        // 
        // GroupBox
        // 
        this.groupBox.Controls.Add(this.chkRight);
        this.groupBox.Controls.Add(this.chkBelow);
        this.groupBox.Location = new System.Drawing.Point(12, 12);
        this.groupBox.Name = "GroupBox";
        this.groupBox.Size = new System.Drawing.Size(280, 66);
        this.groupBox.TabIndex = 0;
        this.groupBox.TabStop = false;
        this.groupBox.Text = "Direction";
        resources.ApplyResources(this.groupBox, "GroupBox");
        // 
        // chkRight
        // 
        this.chkRight.AutoSize = true;
        this.chkRight.Checked = true;

        this.chkRight.CheckState = System.Windows.Forms.CheckState.Checked;
        this.chkRight.Location = new System.Drawing.Point(6, 42);
        this.chkRight.Name = "chkRight";
        this.chkRight.Size = new System.Drawing.Size(186, 17);
        this.chkRight.TabIndex = 1;
        this.chkRight.Text = "Summary columns to &right of detail";
        this.chkRight.UseVisualStyleBackColor = true;

        resources.ApplyResources(this.chkRight, "chkRight");
        // 
        // chkBelow
        // 
        this.chkBelow.AutoSize = true;
        this.chkBelow.Checked = true;
        this.chkBelow.CheckState = System.Windows.Forms.CheckState.Checked;
        this.chkBelow.Location = new System.Drawing.Point(6, 19);
        this.chkBelow.Name = "chkBelow";
        this.chkBelow.Size = new System.Drawing.Size(153, 17);
        this.chkBelow.TabIndex = 0;
        this.chkBelow.Text = "Summary rows &below detail";
        this.chkBelow.UseVisualStyleBackColor = true;

        resources.ApplyResources(this.chkBelow, "chkBelow");
        // 
        // btnOK
        // 
        this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOK.Location = new System.Drawing.Point(136, 84);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 26);
        this.btnOK.TabIndex = 1;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;


        resources.ApplyResources(this.btnOK, "btnOK");
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(217, 84);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 26);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;

        resources.ApplyResources(this.btnCancel, "btnCancel");
        // 
        // OutlineSetting
        // 
        this.AcceptButton = this.btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(304, 118);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.groupBox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "OutlineSetting";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = resources.GetString("Title");
        this.groupBox.ResumeLayout(false);
        this.groupBox.PerformLayout();
        this.ResumeLayout(false);

    }
}
