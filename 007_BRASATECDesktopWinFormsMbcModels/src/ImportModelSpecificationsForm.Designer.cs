namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
	partial class ImportModelSpecificationsForm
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportModelSpecificationsForm));
			this.browserModelsFile = new BRASATEC.Desktop.WinForms.Application.FileBrowser();
			this.lblIntro = new System.Windows.Forms.Label();
			this.btImport = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.timerCheck = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// browserModelsFile
			// 
			this.browserModelsFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.browserModelsFile.BrowseButtonText = "Browse...";
			this.browserModelsFile.BrowseDialogTitle = "";
			this.browserModelsFile.DefaultFolder = "";
			this.browserModelsFile.ErrorColor = System.Drawing.Color.Red;
			this.browserModelsFile.FileFilter = "";
			this.browserModelsFile.FileMustExist = true;
			this.browserModelsFile.FileName = "";
			this.browserModelsFile.FileNotFoundText = "The file does not exist.";
			this.browserModelsFile.InvalidCharactersText = "The filename has invalid characters.";
			this.browserModelsFile.InvalidExtensionText = "The file does not have a correct extension.";
			this.browserModelsFile.Location = new System.Drawing.Point(12, 75);
			this.browserModelsFile.Name = "browserModelsFile";
			this.browserModelsFile.Size = new System.Drawing.Size(470, 20);
			this.browserModelsFile.TabIndex = 2;
			this.browserModelsFile.TextColor = System.Drawing.SystemColors.WindowText;
			// 
			// lblIntro
			// 
			this.lblIntro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblIntro.Location = new System.Drawing.Point(12, 9);
			this.lblIntro.Name = "lblIntro";
			this.lblIntro.Size = new System.Drawing.Size(470, 63);
			this.lblIntro.TabIndex = 3;
			this.lblIntro.Text = resources.GetString("lblIntro.Text");
			// 
			// btImport
			// 
			this.btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btImport.Enabled = false;
			this.btImport.Location = new System.Drawing.Point(318, 116);
			this.btImport.Name = "btImport";
			this.btImport.Size = new System.Drawing.Size(75, 23);
			this.btImport.TabIndex = 4;
			this.btImport.Text = "Import";
			this.btImport.UseVisualStyleBackColor = true;
			this.btImport.Click += new System.EventHandler(this.btImport_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(399, 116);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// timerCheck
			// 
			this.timerCheck.Enabled = true;
			this.timerCheck.Interval = 1000;
			this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
			// 
			// ImportModelSpecificationsForm
			// 
			this.AcceptButton = this.btImport;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(494, 151);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btImport);
			this.Controls.Add(this.lblIntro);
			this.Controls.Add(this.browserModelsFile);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportModelSpecificationsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Model Information";
			this.ResumeLayout(false);

		}

		#endregion

		private WinForms.Application.FileBrowser browserModelsFile;
		private System.Windows.Forms.Label lblIntro;
		private System.Windows.Forms.Button btImport;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Timer timerCheck;
    }
}
