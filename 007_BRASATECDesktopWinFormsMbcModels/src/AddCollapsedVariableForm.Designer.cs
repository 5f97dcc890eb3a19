using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Mbc.Models {
  partial class AddCollapsedVariableForm {
    private System.ComponentModel.IContainer components = null;
    private Label label1;
    private TextBox txtVariable;
    private Button btOK;
    private Button btCancel;
    private WinForms.Core.TextBoxExtender extenderLabel;
    private ListView lvVariableSpecs;
    private ColumnHeader colSubmodels;
    private Label lblError;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent() {
      this.label1 = new System.Windows.Forms.Label();
      this.txtVariable = new System.Windows.Forms.TextBox();
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.extenderLabel = new WinForms.Core.TextBoxExtender();
      this.lvVariableSpecs = new System.Windows.Forms.ListView();
      this.colSubmodels = new System.Windows.Forms.ColumnHeader();
      this.lblError = new System.Windows.Forms.Label();
      this.SuspendLayout();

      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(123, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Collapsed Variable Label";

      this.txtVariable.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
      this.extenderLabel.SetEnabled(this.txtVariable, true);
      this.extenderLabel.SetErrorColor(this.txtVariable, System.Drawing.Color.Red);
      this.extenderLabel.SetHandler(this.txtVariable, null);
      this.txtVariable.Location = new System.Drawing.Point(12, 25);
      this.txtVariable.Name = "txtVariable";
      this.txtVariable.Size = new System.Drawing.Size(460, 20);
      this.txtVariable.TabIndex = 1;

      this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOK.Location = new System.Drawing.Point(306, 377);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(75, 23);
      this.btOK.TabIndex = 2;
      this.btOK.Text = "OK";
      this.btOK.UseVisualStyleBackColor = true;
      this.btOK.Click += new System.EventHandler(this.btOK_Click);

      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(387, 377);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 3;
      this.btCancel.Text = "Cancel";
      this.btCancel.UseVisualStyleBackColor = true;

      this.lvVariableSpecs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvVariableSpecs.CheckBoxes = true;
      this.lvVariableSpecs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colSubmodels});
      this.lvVariableSpecs.Location = new System.Drawing.Point(12, 60);
      this.lvVariableSpecs.Name = "lvVariableSpecs";
      this.lvVariableSpecs.Size = new System.Drawing.Size(460, 311);
      this.lvVariableSpecs.TabIndex = 6;
      this.lvVariableSpecs.UseCompatibleStateImageBehavior = false;
      this.lvVariableSpecs.View = System.Windows.Forms.View.Details;
      this.lvVariableSpecs.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvVariables_ItemChecked);

      this.colSubmodels.Text = "Available Variables";
      this.colSubmodels.Width = 300;

      this.lblError.Anchor = ((System.Windows.Forms.AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
      this.lblError.Location = new System.Drawing.Point(12, 377);
      this.lblError.Name = "lblError";
      this.lblError.Size = new System.Drawing.Size(288, 35);
      this.lblError.ForeColor = System.Drawing.Color.Red;
      this.lblError.TabIndex = 7;
      this.lblError.Text = "Error";
      this.AcceptButton = this.btOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(484, 412);
      this.Controls.Add(this.lblError);
      this.Controls.Add(this.lvVariableSpecs);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.txtVariable);
      this.Controls.Add(this.label1);
      this.MinimizeBox = false;
      this.Name = "AddCollapsedVariableForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Collapse & Group Variables";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }

}
