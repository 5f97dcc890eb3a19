namespace BRASATEC.Forms
{
    partial class InteractionForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLayout = new System.Windows.Forms.TableLayoutPanel();
            this.lblAtt1 = new System.Windows.Forms.Label();
            this.lblAtt2 = new System.Windows.Forms.Label();
            this.lbAtt1 = new System.Windows.Forms.ListBox();
            this.lbAtt2 = new System.Windows.Forms.ListBox();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.lblSummary = new System.Windows.Forms.Label();
            this.panelLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLayout
            // 
            this.panelLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelLayout.ColumnCount = 2;
            this.panelLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panelLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panelLayout.Controls.Add(this.lblAtt1, 0, 0);
            this.panelLayout.Controls.Add(this.lblAtt2, 1, 0);
            this.panelLayout.Controls.Add(this.lbAtt1, 0, 1);
            this.panelLayout.Controls.Add(this.lbAtt2, 1, 1);
            this.panelLayout.Location = new System.Drawing.Point(12, 12);
            this.panelLayout.Name = "panelLayout";
            this.panelLayout.RowCount = 2;
            this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
            this.panelLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panelLayout.Size = new System.Drawing.Size(460, 218);
            this.panelLayout.TabIndex = 0;
            // 
            // lblAtt1
            // 
            this.lblAtt1.AutoSize = true;
            this.lblAtt1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAtt1.Location = new System.Drawing.Point(3, 0);
            this.lblAtt1.Name = "lblAtt1";
            this.lblAtt1.Size = new System.Drawing.Size(224, 17);
            this.lblAtt1.TabIndex = 0;
            this.lblAtt1.Text = "Attribute";
            this.lblAtt1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAtt2
            // 
            this.lblAtt2.AutoSize = true;
            this.lblAtt2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAtt2.Location = new System.Drawing.Point(233, 0);
            this.lblAtt2.Name = "lblAtt2";
            this.lblAtt2.Size = new System.Drawing.Size(224, 17);
            this.lblAtt2.TabIndex = 1;
            this.lblAtt2.Text = "Interacting Attribute";
            this.lblAtt2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbAtt1
            // 
            this.lbAtt1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbAtt1.FormattingEnabled = true;
            this.lbAtt1.Location = new System.Drawing.Point(0, 17);
            this.lbAtt1.Margin = new System.Windows.Forms.Padding(0);
            this.lbAtt1.Name = "lbAtt1";
            this.lbAtt1.Size = new System.Drawing.Size(230, 199);
            this.lbAtt1.TabIndex = 2;
            this.lbAtt1.SelectedIndexChanged += new System.EventHandler(this.lbAtts_SelectedIndexChanged);
            // 
            // lbAtt2
            // 
            this.lbAtt2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbAtt2.FormattingEnabled = true;
            this.lbAtt2.Location = new System.Drawing.Point(230, 17);
            this.lbAtt2.Margin = new System.Windows.Forms.Padding(0);
            this.lbAtt2.Name = "lbAtt2";
            this.lbAtt2.Size = new System.Drawing.Size(230, 199);
            this.lbAtt2.TabIndex = 3;
            this.lbAtt2.SelectedIndexChanged += new System.EventHandler(this.lbAtts_SelectedIndexChanged);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(307, 236);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(388, 236);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblSummary.Location = new System.Drawing.Point(12, 233);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(289, 32);
            this.lblSummary.TabIndex = 6;
            this.lblSummary.Text = "The resulting interaction (x levels x y levels) will create xy interaction term(s" +
                ").";
            // 
            // InteractionForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(484, 266);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.panelLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "InteractionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add/Edit Interaction";
            this.panelLayout.ResumeLayout(false);
            this.panelLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
