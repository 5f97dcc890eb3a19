namespace BRASATEC.Desktop.WinForms.HbReg.Utilities
{
	partial class ExportFileForm
	{
		#region Windows Form Designer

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

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.lblAvailableFiles = new System.Windows.Forms.Label();
			this.lbFiles = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(226, 241);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(307, 241);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// lblAvailableFiles
			// 
			this.lblAvailableFiles.AutoSize = true;
			this.lblAvailableFiles.Location = new System.Drawing.Point(12, 9);
			this.lblAvailableFiles.Name = "lblAvailableFiles";
			this.lblAvailableFiles.Size = new System.Drawing.Size(71, 13);
			this.lblAvailableFiles.TabIndex = 2;
			this.lblAvailableFiles.Text = "Available files";
			// 
			// lbFiles
			// 
			this.lbFiles.FormattingEnabled = true;
			this.lbFiles.IntegralHeight = false;
			this.lbFiles.Location = new System.Drawing.Point(12, 25);
			this.lbFiles.Name = "lbFiles";
			this.lbFiles.Size = new System.Drawing.Size(370, 210);
			this.lbFiles.TabIndex = 3;
			this.lbFiles.SelectedIndexChanged += new System.EventHandler(this.Files_SelectedIndexChanged);
			this.lbFiles.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Files_MouseDoubleClick);
			// 
			// ExportFileForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(394, 276);
			this.Controls.Add(this.lbFiles);
			this.Controls.Add(this.lblAvailableFiles);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ExportFileForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export Utility Data";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label lblAvailableFiles;
		private System.Windows.Forms.ListBox lbFiles;

		#endregion
	}
}
