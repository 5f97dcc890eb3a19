namespace BRASATEC.Desktop.WinForms.Mbc.App
{
    partial class ApplicationSettingsView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupProjectFolder = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.folderProject = new BRASATEC.Desktop.WinForms.Application.FolderBrowser();
            this.lblProjectFolder = new System.Windows.Forms.Label();
            this.groupFont = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.lblDataEditorFont = new System.Windows.Forms.Label();
            this.btChangeFont = new System.Windows.Forms.Button();
            this.groupLocale = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.pickLocale = new BRASATEC.Desktop.WinForms.Application.Csv.CsvCulturePicker();
            this.lblCSVData = new System.Windows.Forms.Label();
            this.groupStartup = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.viewUpdateCheckOption = new BRASATEC.Desktop.WinForms.Application.VersionUpdateOptionView();
            this.label1 = new System.Windows.Forms.Label();
            this.cbStartupOption = new System.Windows.Forms.ComboBox();
            this.groupOutput = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.ckLOG = new System.Windows.Forms.CheckBox();
            this.ckPRC = new System.Windows.Forms.CheckBox();
            this.ckALP = new System.Windows.Forms.CheckBox();
            this.lblOutputFiles = new System.Windows.Forms.Label();
            this.groupGraph = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.rdGraphExpAverages = new System.Windows.Forms.RadioButton();
            this.rdGraphNormal = new System.Windows.Forms.RadioButton();
            this.dlgDataEditorFont = new System.Windows.Forms.FontDialog();
            this.groupProjectFolder.SuspendLayout();
            this.groupFont.SuspendLayout();
            this.groupLocale.SuspendLayout();
            this.groupStartup.SuspendLayout();
            this.groupOutput.SuspendLayout();
            this.groupGraph.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupProjectFolder
            // 
            this.groupProjectFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupProjectFolder.BackColor = System.Drawing.SystemColors.Window;
            this.groupProjectFolder.Controls.Add(this.folderProject);
            this.groupProjectFolder.Controls.Add(this.lblProjectFolder);
            this.groupProjectFolder.Location = new System.Drawing.Point(0, 0);
            this.groupProjectFolder.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupProjectFolder.Name = "groupProjectFolder";
            this.groupProjectFolder.ShowClose = false;
            this.groupProjectFolder.Size = new System.Drawing.Size(500, 65);
            this.groupProjectFolder.TabIndex = 0;
            this.groupProjectFolder.TabStop = false;
            this.groupProjectFolder.Text = "Project Folder";
            // 
            // folderProject
            // 
            this.folderProject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.folderProject.BrowseButtonText = "Browse...";
            this.folderProject.BrowseDialogTitle = "Select default project folder";
            this.folderProject.DefaultFolder = "";
            this.folderProject.Folder = "";
            this.folderProject.Location = new System.Drawing.Point(8, 39);
            this.folderProject.Name = "folderProject";
            this.folderProject.Size = new System.Drawing.Size(489, 20);
            this.folderProject.TabIndex = 1;
            // 
            // lblProjectFolder
            // 
            this.lblProjectFolder.Location = new System.Drawing.Point(0, 20);
            this.lblProjectFolder.Name = "lblProjectFolder";
            this.lblProjectFolder.Size = new System.Drawing.Size(288, 16);
            this.lblProjectFolder.TabIndex = 0;
            this.lblProjectFolder.Text = "Use this folder as the default for new projects:";
            // 
            // groupFont
            // 
            this.groupFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupFont.BackColor = System.Drawing.SystemColors.Window;
            this.groupFont.Controls.Add(this.lblDataEditorFont);
            this.groupFont.Controls.Add(this.btChangeFont);
            this.groupFont.Location = new System.Drawing.Point(0, 440);
            this.groupFont.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupFont.Name = "groupFont";
            this.groupFont.ShowClose = false;
            this.groupFont.Size = new System.Drawing.Size(500, 60);
            this.groupFont.TabIndex = 5;
            this.groupFont.TabStop = false;
            this.groupFont.Text = "Text Window Font";
            // 
            // lblDataEditorFont
            // 
            this.lblDataEditorFont.Location = new System.Drawing.Point(112, 20);
            this.lblDataEditorFont.Name = "lblDataEditorFont";
            this.lblDataEditorFont.Size = new System.Drawing.Size(324, 39);
            this.lblDataEditorFont.TabIndex = 1;
            this.lblDataEditorFont.Text = "Courier New, 12 pt";
            this.lblDataEditorFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btChangeFont
            // 
            this.btChangeFont.BackColor = System.Drawing.SystemColors.Control;
            this.btChangeFont.Location = new System.Drawing.Point(8, 28);
            this.btChangeFont.Name = "btChangeFont";
            this.btChangeFont.Size = new System.Drawing.Size(96, 23);
            this.btChangeFont.TabIndex = 0;
            this.btChangeFont.Text = "Change Font...";
            this.btChangeFont.UseVisualStyleBackColor = true;
            this.btChangeFont.Click += new System.EventHandler(this.ChangeFont_Click);
            // 
            // groupLocale
            // 
            this.groupLocale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupLocale.BackColor = System.Drawing.SystemColors.Window;
            this.groupLocale.Controls.Add(this.pickLocale);
            this.groupLocale.Controls.Add(this.lblCSVData);
            this.groupLocale.Location = new System.Drawing.Point(0, 185);
            this.groupLocale.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupLocale.Name = "groupLocale";
            this.groupLocale.ShowClose = false;
            this.groupLocale.Size = new System.Drawing.Size(500, 100);
            this.groupLocale.TabIndex = 2;
            this.groupLocale.TabStop = false;
            this.groupLocale.Text = "CSV Data Format";
            // 
            // pickLocale
            // 
            this.pickLocale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pickLocale.CurrentCulture = null;
            this.pickLocale.Location = new System.Drawing.Point(8, 36);
            this.pickLocale.Name = "pickLocale";
            this.pickLocale.Size = new System.Drawing.Size(489, 60);
            this.pickLocale.TabIndex = 1;
            // 
            // lblCSVData
            // 
            this.lblCSVData.AutoSize = true;
            this.lblCSVData.Location = new System.Drawing.Point(0, 20);
            this.lblCSVData.Name = "lblCSVData";
            this.lblCSVData.Size = new System.Drawing.Size(405, 13);
            this.lblCSVData.TabIndex = 0;
            this.lblCSVData.Text = "Read/write CSV data using this locale (See Windows Control Panel for regional info):";
            // 
            // groupStartup
            // 
            this.groupStartup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupStartup.BackColor = System.Drawing.SystemColors.Window;
            this.groupStartup.Controls.Add(this.viewUpdateCheckOption);
            this.groupStartup.Controls.Add(this.label1);
            this.groupStartup.Controls.Add(this.cbStartupOption);
            this.groupStartup.Location = new System.Drawing.Point(0, 360);
            this.groupStartup.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupStartup.Name = "groupStartup";
            this.groupStartup.ShowClose = false;
            this.groupStartup.Size = new System.Drawing.Size(500, 75);
            this.groupStartup.TabIndex = 4;
            this.groupStartup.TabStop = false;
            this.groupStartup.Text = "Startup Options";
            // 
            // viewUpdateCheckOption
            // 
            this.viewUpdateCheckOption.Location = new System.Drawing.Point(8, 50);
            this.viewUpdateCheckOption.Name = "viewUpdateCheckOption";
            this.viewUpdateCheckOption.Size = new System.Drawing.Size(281, 21);
            this.viewUpdateCheckOption.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "When the software starts,";
            // 
            // cbStartupOption
            // 
            this.cbStartupOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStartupOption.FormattingEnabled = true;
            this.cbStartupOption.Location = new System.Drawing.Point(139, 23);
            this.cbStartupOption.Name = "cbStartupOption";
            this.cbStartupOption.Size = new System.Drawing.Size(247, 21);
            this.cbStartupOption.TabIndex = 2;
            // 
            // groupOutput
            // 
            this.groupOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupOutput.BackColor = System.Drawing.SystemColors.Window;
            this.groupOutput.Controls.Add(this.ckLOG);
            this.groupOutput.Controls.Add(this.ckPRC);
            this.groupOutput.Controls.Add(this.ckALP);
            this.groupOutput.Controls.Add(this.lblOutputFiles);
            this.groupOutput.Location = new System.Drawing.Point(0, 70);
            this.groupOutput.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupOutput.Name = "groupOutput";
            this.groupOutput.ShowClose = false;
            this.groupOutput.Size = new System.Drawing.Size(500, 110);
            this.groupOutput.TabIndex = 1;
            this.groupOutput.TabStop = false;
            this.groupOutput.Text = "Estimation Output Files";
            // 
            // ckLOG
            // 
            this.ckLOG.AutoSize = true;
            this.ckLOG.Location = new System.Drawing.Point(8, 85);
            this.ckLOG.Name = "ckLOG";
            this.ckLOG.Size = new System.Drawing.Size(91, 17);
            this.ckLOG.TabIndex = 10;
            this.ckLOG.Text = "Estimation log";
            // 
            // ckPRC
            // 
            this.ckPRC.AutoSize = true;
            this.ckPRC.Location = new System.Drawing.Point(8, 62);
            this.ckPRC.Name = "ckPRC";
            this.ckPRC.Size = new System.Drawing.Size(133, 17);
            this.ckPRC.TabIndex = 9;
            this.ckPRC.Text = "Prior covariance matrix";
            // 
            // ckALP
            // 
            this.ckALP.AutoSize = true;
            this.ckALP.Location = new System.Drawing.Point(8, 39);
            this.ckALP.Name = "ckALP";
            this.ckALP.Size = new System.Drawing.Size(169, 17);
            this.ckALP.TabIndex = 5;
            this.ckALP.Text = "Successive estimates of alpha";
            // 
            // lblOutputFiles
            // 
            this.lblOutputFiles.Location = new System.Drawing.Point(0, 20);
            this.lblOutputFiles.Name = "lblOutputFiles";
            this.lblOutputFiles.Size = new System.Drawing.Size(428, 16);
            this.lblOutputFiles.TabIndex = 0;
            this.lblOutputFiles.Text = "Create the following files during/after estimation:";
            // 
            // groupGraph
            // 
            this.groupGraph.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupGraph.BackColor = System.Drawing.SystemColors.Window;
            this.groupGraph.Controls.Add(this.rdGraphExpAverages);
            this.groupGraph.Controls.Add(this.rdGraphNormal);
            this.groupGraph.Location = new System.Drawing.Point(0, 290);
            this.groupGraph.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupGraph.Name = "groupGraph";
            this.groupGraph.ShowClose = false;
            this.groupGraph.Size = new System.Drawing.Size(500, 65);
            this.groupGraph.TabIndex = 3;
            this.groupGraph.TabStop = false;
            this.groupGraph.Text = "Estimation Display";
            // 
            // rdGraphExpAverages
            // 
            this.rdGraphExpAverages.AutoSize = true;
            this.rdGraphExpAverages.Location = new System.Drawing.Point(8, 42);
            this.rdGraphExpAverages.Name = "rdGraphExpAverages";
            this.rdGraphExpAverages.Size = new System.Drawing.Size(247, 17);
            this.rdGraphExpAverages.TabIndex = 1;
            this.rdGraphExpAverages.Text = "Graph population exponential moving averages";
            // 
            // rdGraphNormal
            // 
            this.rdGraphNormal.AutoSize = true;
            this.rdGraphNormal.Location = new System.Drawing.Point(8, 23);
            this.rdGraphNormal.Name = "rdGraphNormal";
            this.rdGraphNormal.Size = new System.Drawing.Size(153, 17);
            this.rdGraphNormal.TabIndex = 0;
            this.rdGraphNormal.Text = "Graph population averages";
            // 
            // dlgDataEditorFont
            // 
            this.dlgDataEditorFont.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dlgDataEditorFont.FontMustExist = true;
            this.dlgDataEditorFont.ShowEffects = false;
            // 
            // ApplicationSettingsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupGraph);
            this.Controls.Add(this.groupOutput);
            this.Controls.Add(this.groupStartup);
            this.Controls.Add(this.groupLocale);
            this.Controls.Add(this.groupFont);
            this.Controls.Add(this.groupProjectFolder);
            this.Name = "ApplicationSettingsView";
            this.Size = new System.Drawing.Size(500, 500);
            this.Load += new System.EventHandler(this.ApplicationSettingsView_Load);
            this.groupProjectFolder.ResumeLayout(false);
            this.groupFont.ResumeLayout(false);
            this.groupLocale.ResumeLayout(false);
            this.groupLocale.PerformLayout();
            this.groupStartup.ResumeLayout(false);
            this.groupStartup.PerformLayout();
            this.groupOutput.ResumeLayout(false);
            this.groupOutput.PerformLayout();
            this.groupGraph.ResumeLayout(false);
            this.groupGraph.PerformLayout();
            this.ResumeLayout(false);
        }

        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupProjectFolder;
        private System.Windows.Forms.Label lblProjectFolder;
        private BRASATEC.Desktop.WinForms.Application.FolderBrowser folderProject;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupFont;
        private System.Windows.Forms.Label lblDataEditorFont;
        private System.Windows.Forms.Button btChangeFont;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupLocale;
        private BRASATEC.Desktop.WinForms.Application.Csv.CsvCulturePicker pickLocale;
        private System.Windows.Forms.Label lblCSVData;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupStartup;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupOutput;
        private System.Windows.Forms.CheckBox ckLOG;
        private System.Windows.Forms.CheckBox ckPRC;
        private System.Windows.Forms.CheckBox ckALP;
        private System.Windows.Forms.Label lblOutputFiles;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel groupGraph;
        private System.Windows.Forms.RadioButton rdGraphExpAverages;
        private System.Windows.Forms.RadioButton rdGraphNormal;
        private System.Windows.Forms.FontDialog dlgDataEditorFont;
        private System.Windows.Forms.ComboBox cbStartupOption;
        private System.Windows.Forms.Label label1;
        private BRASATEC.Desktop.WinForms.Application.VersionUpdateOptionView viewUpdateCheckOption;
    }
}
