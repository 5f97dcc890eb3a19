namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
    partial class GeneralModelSettingsView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        private void InitializeComponent()
        {
            this.groupASC = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.ckpIncludeASC = new BRASATEC.Desktop.WinForms.Core.CheckBoxPanel();
            this.groupConstraints = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.ckpUseConstraints = new BRASATEC.Desktop.WinForms.Core.CheckBoxPanel();
            this.viewConstraints = new BRASATEC.Desktop.WinForms.Mbc.Data.ConstraintView();
            this.groupASC.SuspendLayout();
            this.groupConstraints.SuspendLayout();
            this.ckpUseConstraints.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupASC
            // 
            this.groupASC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupASC.BackColor = System.Drawing.SystemColors.Window;
            this.groupASC.Controls.Add(this.ckpIncludeASC);
            this.groupASC.Location = new System.Drawing.Point(0, 0);
            this.groupASC.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupASC.Name = "groupASC";
            this.groupASC.ShowClose = false;
            this.groupASC.Size = new System.Drawing.Size(500, 50);
            this.groupASC.TabIndex = 0;
            this.groupASC.TabStop = false;
            this.groupASC.Text = "Alternative Specific Constant";
            // 
            // ckpIncludeASC
            // 
            this.ckpIncludeASC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ckpIncludeASC.BackColor = System.Drawing.SystemColors.Window;
            this.ckpIncludeASC.IndentedHeader = true;
            this.ckpIncludeASC.Location = new System.Drawing.Point(0, 23);
            this.ckpIncludeASC.Name = "ckpIncludeASC";
            this.ckpIncludeASC.ShowClose = false;
            this.ckpIncludeASC.Size = new System.Drawing.Size(500, 20);
            this.ckpIncludeASC.TabIndex = 0;
            this.ckpIncludeASC.TabStop = false;
            this.ckpIncludeASC.Text = "Include alternative-specific constants";
            this.ckpIncludeASC.CheckedChanged += new System.EventHandler(this.ckpIncludeASC_CheckedChanged);
            // 
            // groupConstraints
            // 
            this.groupConstraints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupConstraints.BackColor = System.Drawing.SystemColors.Window;
            this.groupConstraints.Controls.Add(this.ckpUseConstraints);
            this.groupConstraints.Location = new System.Drawing.Point(0, 55);
            this.groupConstraints.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupConstraints.Name = "groupConstraints";
            this.groupConstraints.ShowClose = false;
            this.groupConstraints.Size = new System.Drawing.Size(500, 300);
            this.groupConstraints.TabIndex = 1;
            this.groupConstraints.TabStop = false;
            this.groupConstraints.Text = "Constraints";
            // 
            // ckpUseConstraints
            // 
            this.ckpUseConstraints.BackColor = System.Drawing.SystemColors.Window;
            this.ckpUseConstraints.Controls.Add(this.viewConstraints);
            this.ckpUseConstraints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ckpUseConstraints.IndentedHeader = true;
            this.ckpUseConstraints.Location = new System.Drawing.Point(0, 20);
            this.ckpUseConstraints.Margin = new System.Windows.Forms.Padding(0);
            this.ckpUseConstraints.Name = "ckpUseConstraints";
            this.ckpUseConstraints.ShowClose = false;
            this.ckpUseConstraints.Size = new System.Drawing.Size(500, 280);
            this.ckpUseConstraints.TabIndex = 0;
            this.ckpUseConstraints.TabStop = false;
            this.ckpUseConstraints.Text = "Use constraints";
            this.ckpUseConstraints.CheckedChanged += new System.EventHandler(this.ckpUseConstraints_CheckedChanged);
            // 
            // viewConstraints
            // 
            this.viewConstraints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewConstraints.Location = new System.Drawing.Point(3, 23);
            this.viewConstraints.Name = "viewConstraints";
            this.viewConstraints.Size = new System.Drawing.Size(494, 254);
            this.viewConstraints.TabIndex = 0;
            // 
            // GeneralModelSettingsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupConstraints);
            this.Controls.Add(this.groupASC);
            this.Name = "GeneralModelSettingsView";
            this.Size = new System.Drawing.Size(500, 355);
            this.groupASC.ResumeLayout(false);
            this.groupConstraints.ResumeLayout(false);
            this.ckpUseConstraints.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupASC;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupConstraints;
        private BRASATEC.Desktop.WinForms.Core.CheckBoxPanel ckpUseConstraints;
        private Data.ConstraintView viewConstraints;
        private BRASATEC.Desktop.WinForms.Core.CheckBoxPanel ckpIncludeASC;
    }
}
