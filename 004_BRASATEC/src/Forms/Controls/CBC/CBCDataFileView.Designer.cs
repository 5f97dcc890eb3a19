namespace BRASATEC.Forms.Controls.CBC
{
    partial class CBCDataFileView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rdLegacyCho = new System.Windows.Forms.RadioButton();
            this.rdSingleCSV = new System.Windows.Forms.RadioButton();
            this.rdDualCSV = new System.Windows.Forms.RadioButton();
            this.lblLayout = new System.Windows.Forms.Label();
            this.menuData = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.menuDataBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDataEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDataSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDataExtract = new System.Windows.Forms.ToolStripMenuItem();
            this.lblDataFile = new System.Windows.Forms.Label();
            this.lblResponseFile = new System.Windows.Forms.Label();
            this.menuResponse = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.menuResponseBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuResponseEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.groupResponseInfo = new BRASATEC.Forms.Controls.GroupPanel();
            this.groupResponseType = new BRASATEC.Forms.Controls.GroupBox();
            this.ckDualResponseNone = new System.Windows.Forms.CheckBox();
            this.rdConstantSum = new System.Windows.Forms.RadioButton();
            this.rdChoice = new System.Windows.Forms.RadioButton();
            this.browserDataFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.browserResponseFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.groupNoneInfo = new BRASATEC.Forms.Controls.GroupPanel();
            this.groupNoneType = new BRASATEC.Forms.Controls.GroupBox();
            this.rdNone = new System.Windows.Forms.RadioButton();
            this.rdNoNone = new System.Windows.Forms.RadioButton();
            this.menuData.SuspendLayout();
            this.menuResponse.SuspendLayout();
            this.groupResponseInfo.SuspendLayout();
            this.groupResponseType.SuspendLayout();
            this.groupNoneInfo.SuspendLayout();
            this.groupNoneType.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdLegacyCho
            // 
            this.rdLegacyCho.AutoSize = true;
            this.rdLegacyCho.Location = new System.Drawing.Point( 6, 16 );
            this.rdLegacyCho.Margin = new System.Windows.Forms.Padding( 15, 3, 15, 0 );
            this.rdLegacyCho.Name = "rdLegacyCho";
            this.rdLegacyCho.Size = new System.Drawing.Size( 154, 17 );
            this.rdLegacyCho.TabIndex = 0;
            this.rdLegacyCho.TabStop = true;
            this.rdLegacyCho.Text = "Northwind CHO/CHS layout";
            this.rdLegacyCho.UseVisualStyleBackColor = true;
            this.rdLegacyCho.CheckedChanged += new System.EventHandler( this.rdLegacyCho_CheckedChanged );
            // 
            // rdSingleCSV
            // 
            this.rdSingleCSV.AutoSize = true;
            this.rdSingleCSV.Location = new System.Drawing.Point( 6, 36 );
            this.rdSingleCSV.Margin = new System.Windows.Forms.Padding( 3, 3, 15, 0 );
            this.rdSingleCSV.Name = "rdSingleCSV";
            this.rdSingleCSV.Size = new System.Drawing.Size( 129, 17 );
            this.rdSingleCSV.TabIndex = 1;
            this.rdSingleCSV.TabStop = true;
            this.rdSingleCSV.Text = "CSV layout (single file)";
            this.rdSingleCSV.UseVisualStyleBackColor = true;
            this.rdSingleCSV.CheckedChanged += new System.EventHandler( this.rdSingleCSV_CheckedChanged );
            // 
            // rdDualCSV
            // 
            this.rdDualCSV.AutoSize = true;
            this.rdDualCSV.Location = new System.Drawing.Point( 6, 56 );
            this.rdDualCSV.Name = "rdDualCSV";
            this.rdDualCSV.Size = new System.Drawing.Size( 193, 17 );
            this.rdDualCSV.TabIndex = 2;
            this.rdDualCSV.TabStop = true;
            this.rdDualCSV.Text = "CSV layout (design & response files)";
            this.rdDualCSV.UseMnemonic = false;
            this.rdDualCSV.UseVisualStyleBackColor = true;
            this.rdDualCSV.CheckedChanged += new System.EventHandler( this.rdDualCSV_CheckedChanged );
            // 
            // lblLayout
            // 
            this.lblLayout.AutoSize = true;
            this.lblLayout.Location = new System.Drawing.Point( 0, 0 );
            this.lblLayout.Name = "lblLayout";
            this.lblLayout.Size = new System.Drawing.Size( 65, 13 );
            this.lblLayout.TabIndex = 3;
            this.lblLayout.Text = "Data format:";
            // 
            // menuData
            // 
            this.menuData.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.menuDataBrowse,
            this.menuDataEdit,
            this.menuDataSummary,
            this.menuDataExtract} );
            this.menuData.Name = "menuData";
            this.menuData.Size = new System.Drawing.Size( 237, 92 );
            // 
            // menuDataBrowse
            // 
            this.menuDataBrowse.Name = "menuDataBrowse";
            this.menuDataBrowse.Size = new System.Drawing.Size( 236, 22 );
            this.menuDataBrowse.Text = "&Browse...";
            this.menuDataBrowse.Click += new System.EventHandler( this.menuDataBrowse_Click );
            // 
            // menuDataEdit
            // 
            this.menuDataEdit.Name = "menuDataEdit";
            this.menuDataEdit.Size = new System.Drawing.Size( 236, 22 );
            this.menuDataEdit.Text = "&View/Edit...";
            this.menuDataEdit.Click += new System.EventHandler( this.menuDataEdit_Click );
            // 
            // menuDataSummary
            // 
            this.menuDataSummary.Name = "menuDataSummary";
            this.menuDataSummary.Size = new System.Drawing.Size( 236, 22 );
            this.menuDataSummary.Text = "&Summary...";
            this.menuDataSummary.Click += new System.EventHandler( this.menuDataSummary_Click );
            // 
            // menuDataExtract
            // 
            this.menuDataExtract.Name = "menuDataExtract";
            this.menuDataExtract.Size = new System.Drawing.Size( 236, 22 );
            this.menuDataExtract.Text = "&Extract Demographics to CSV...";
            this.menuDataExtract.Click += new System.EventHandler( this.menuDataExtract_Click );
            // 
            // lblDataFile
            // 
            this.lblDataFile.AutoSize = true;
            this.lblDataFile.Location = new System.Drawing.Point( 0, 83 );
            this.lblDataFile.Name = "lblDataFile";
            this.lblDataFile.Size = new System.Drawing.Size( 46, 13 );
            this.lblDataFile.TabIndex = 5;
            this.lblDataFile.Text = "Data file";
            // 
            // lblResponseFile
            // 
            this.lblResponseFile.AutoSize = true;
            this.lblResponseFile.Location = new System.Drawing.Point( 0, 122 );
            this.lblResponseFile.Name = "lblResponseFile";
            this.lblResponseFile.Size = new System.Drawing.Size( 71, 13 );
            this.lblResponseFile.TabIndex = 7;
            this.lblResponseFile.Text = "Response file";
            // 
            // menuResponse
            // 
            this.menuResponse.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.menuResponseBrowse,
            this.menuResponseEdit} );
            this.menuResponse.Name = "menuAction";
            this.menuResponse.Size = new System.Drawing.Size( 134, 48 );
            // 
            // menuResponseBrowse
            // 
            this.menuResponseBrowse.Name = "menuResponseBrowse";
            this.menuResponseBrowse.Size = new System.Drawing.Size( 133, 22 );
            this.menuResponseBrowse.Text = "&Browse...";
            this.menuResponseBrowse.Click += new System.EventHandler( this.menuResponseBrowse_Click );
            // 
            // menuResponseEdit
            // 
            this.menuResponseEdit.Name = "menuResponseEdit";
            this.menuResponseEdit.Size = new System.Drawing.Size( 133, 22 );
            this.menuResponseEdit.Text = "&View/Edit...";
            this.menuResponseEdit.Click += new System.EventHandler( this.menuResponseEdit_Click );
            // 
            // groupResponseInfo
            // 
            this.groupResponseInfo.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.groupResponseInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupResponseInfo.Controls.Add( this.groupResponseType );
            this.groupResponseInfo.EndColor = System.Drawing.SystemColors.Window;
            this.groupResponseInfo.Location = new System.Drawing.Point( 0, 165 );
            this.groupResponseInfo.Name = "groupResponseInfo";
            this.groupResponseInfo.Size = new System.Drawing.Size( 600, 105 );
            this.groupResponseInfo.StartColor = System.Drawing.SystemColors.Window;
            this.groupResponseInfo.TabIndex = 9;
            this.groupResponseInfo.TabStop = false;
            this.groupResponseInfo.Text = "Additional data file information";
            this.groupResponseInfo.HeightChanged += new BRASATEC.Forms.HeightChangedHandler( this.groupResponseInfo_HeightChanged );
            // 
            // groupResponseType
            // 
            this.groupResponseType.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.groupResponseType.Controls.Add( this.ckDualResponseNone );
            this.groupResponseType.Controls.Add( this.rdConstantSum );
            this.groupResponseType.Controls.Add( this.rdChoice );
            this.groupResponseType.DrawBox = false;
            this.groupResponseType.Location = new System.Drawing.Point( 3, 23 );
            this.groupResponseType.Name = "groupResponseType";
            this.groupResponseType.Size = new System.Drawing.Size( 322, 82 );
            this.groupResponseType.TabIndex = 6;
            this.groupResponseType.TabStop = false;
            this.groupResponseType.Text = "Response Type";
            // 
            // ckDualResponseNone
            // 
            this.ckDualResponseNone.AutoSize = true;
            this.ckDualResponseNone.Location = new System.Drawing.Point( 34, 40 );
            this.ckDualResponseNone.Name = "ckDualResponseNone";
            this.ckDualResponseNone.Size = new System.Drawing.Size( 233, 17 );
            this.ckDualResponseNone.TabIndex = 2;
            this.ckDualResponseNone.Text = "Response file contains \'dual response none\'";
            this.ckDualResponseNone.UseVisualStyleBackColor = true;
            this.ckDualResponseNone.CheckedChanged += new System.EventHandler( this.ckDualResponseNone_CheckedChanged );
            // 
            // rdConstantSum
            // 
            this.rdConstantSum.AutoSize = true;
            this.rdConstantSum.Location = new System.Drawing.Point( 14, 61 );
            this.rdConstantSum.Name = "rdConstantSum";
            this.rdConstantSum.Size = new System.Drawing.Size( 230, 17 );
            this.rdConstantSum.TabIndex = 1;
            this.rdConstantSum.Text = "Chip allocation (response for each concept)";
            this.rdConstantSum.UseVisualStyleBackColor = true;
            this.rdConstantSum.CheckedChanged += new System.EventHandler( this.rdConstantSum_CheckedChanged );
            // 
            // rdChoice
            // 
            this.rdChoice.AutoSize = true;
            this.rdChoice.Checked = true;
            this.rdChoice.Location = new System.Drawing.Point( 14, 19 );
            this.rdChoice.Name = "rdChoice";
            this.rdChoice.Size = new System.Drawing.Size( 222, 17 );
            this.rdChoice.TabIndex = 0;
            this.rdChoice.TabStop = true;
            this.rdChoice.Text = "Discrete choice (single response per task)";
            this.rdChoice.UseVisualStyleBackColor = true;
            this.rdChoice.CheckedChanged += new System.EventHandler( this.rdChoice_CheckedChanged );
            // 
            // browserDataFile
            // 
            this.browserDataFile.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.browserDataFile.BrowseButtonText = "Browse...";
            this.browserDataFile.BrowseDialogTitle = "Select data file";
            this.browserDataFile.ContextMenuStrip = this.menuData;
            this.browserDataFile.DefaultFolder = "";
            this.browserDataFile.ErrorColor = System.Drawing.Color.Red;
            this.browserDataFile.FileFilter = "";
            this.browserDataFile.FileMustExist = true;
            this.browserDataFile.FileName = "";
            this.browserDataFile.FileNotFoundText = "The file does not exist.";
            this.browserDataFile.GlobalizationTag = "tagFileBrowser";
            this.browserDataFile.InvalidCharactersText = "The filename has invalid characters (.";
            this.browserDataFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDataFile.Location = new System.Drawing.Point( 0, 96 );
            this.browserDataFile.Margin = new System.Windows.Forms.Padding( 0 );
            this.browserDataFile.Name = "browserDataFile";
            this.browserDataFile.ShowContextMenuSplit = true;
            this.browserDataFile.Size = new System.Drawing.Size( 600, 20 );
            this.browserDataFile.TabIndex = 4;
            this.browserDataFile.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserDataFile.FileNameChanged += new BRASATEC.Application.FileOperationHandler( this.browserDataFile_FileNameChanged );
            // 
            // browserResponseFile
            // 
            this.browserResponseFile.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.browserResponseFile.BrowseButtonText = "Browse...";
            this.browserResponseFile.BrowseDialogTitle = "Select response file";
            this.browserResponseFile.ContextMenuStrip = this.menuResponse;
            this.browserResponseFile.DefaultFolder = "";
            this.browserResponseFile.ErrorColor = System.Drawing.Color.Red;
            this.browserResponseFile.FileFilter = "CSV Files (*.csv)|*.csv";
            this.browserResponseFile.FileMustExist = true;
            this.browserResponseFile.FileName = "";
            this.browserResponseFile.FileNotFoundText = "The file does not exist.";
            this.browserResponseFile.GlobalizationTag = "tagFileBrowser";
            this.browserResponseFile.InvalidCharactersText = "The filename has invalid characters (.";
            this.browserResponseFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserResponseFile.Location = new System.Drawing.Point( 0, 138 );
            this.browserResponseFile.Name = "browserResponseFile";
            this.browserResponseFile.ShowContextMenuSplit = true;
            this.browserResponseFile.Size = new System.Drawing.Size( 600, 20 );
            this.browserResponseFile.TabIndex = 6;
            this.browserResponseFile.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserResponseFile.FileNameChanged += new BRASATEC.Application.FileOperationHandler( this.browserResponseFile_FileNameChanged );
            // 
            // groupNoneInfo
            // 
            this.groupNoneInfo.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.groupNoneInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupNoneInfo.Controls.Add( this.groupNoneType );
            this.groupNoneInfo.EndColor = System.Drawing.SystemColors.Window;
            this.groupNoneInfo.Location = new System.Drawing.Point( 0, 122 );
            this.groupNoneInfo.Name = "groupNoneInfo";
            this.groupNoneInfo.Size = new System.Drawing.Size( 600, 93 );
            this.groupNoneInfo.StartColor = System.Drawing.SystemColors.Window;
            this.groupNoneInfo.TabIndex = 10;
            this.groupNoneInfo.TabStop = false;
            this.groupNoneInfo.Text = "Additional data file information";
            this.groupNoneInfo.HeightChanged += new BRASATEC.Forms.HeightChangedHandler( this.groupNoneInfo_HeightChanged );
            // 
            // groupNoneType
            // 
            this.groupNoneType.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.groupNoneType.Controls.Add( this.rdNone );
            this.groupNoneType.Controls.Add( this.rdNoNone );
            this.groupNoneType.DrawBox = false;
            this.groupNoneType.Location = new System.Drawing.Point( 3, 23 );
            this.groupNoneType.Name = "groupNoneType";
            this.groupNoneType.Size = new System.Drawing.Size( 322, 70 );
            this.groupNoneType.TabIndex = 5;
            this.groupNoneType.TabStop = false;
            this.groupNoneType.Text = "None Option";
            // 
            // rdNone
            // 
            this.rdNone.AutoSize = true;
            this.rdNone.Location = new System.Drawing.Point( 14, 42 );
            this.rdNone.Name = "rdNone";
            this.rdNone.Size = new System.Drawing.Size( 131, 17 );
            this.rdNone.TabIndex = 1;
            this.rdNone.Text = "None option is present";
            this.rdNone.UseVisualStyleBackColor = true;
            this.rdNone.CheckedChanged += new System.EventHandler( this.rdNone_CheckedChanged );
            // 
            // rdNoNone
            // 
            this.rdNoNone.AutoSize = true;
            this.rdNoNone.Checked = true;
            this.rdNoNone.Location = new System.Drawing.Point( 14, 19 );
            this.rdNoNone.Name = "rdNoNone";
            this.rdNoNone.Size = new System.Drawing.Size( 136, 17 );
            this.rdNoNone.TabIndex = 0;
            this.rdNoNone.TabStop = true;
            this.rdNoNone.Text = "No none option present";
            this.rdNoNone.UseVisualStyleBackColor = true;
            this.rdNoNone.CheckedChanged += new System.EventHandler( this.rdNoNone_CheckedChanged );
            // 
            // CBCDataFileView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this.groupNoneInfo );
            this.Controls.Add( this.browserDataFile );
            this.Controls.Add( this.lblResponseFile );
            this.Controls.Add( this.groupResponseInfo );
            this.Controls.Add( this.browserResponseFile );
            this.Controls.Add( this.lblDataFile );
            this.Controls.Add( this.lblLayout );
            this.Controls.Add( this.rdDualCSV );
            this.Controls.Add( this.rdSingleCSV );
            this.Controls.Add( this.rdLegacyCho );
            this.Name = "CBCDataFileView";
            this.Size = new System.Drawing.Size( 600, 270 );
            this.menuData.ResumeLayout( false );
            this.menuResponse.ResumeLayout( false );
            this.groupResponseInfo.ResumeLayout( false );
            this.groupResponseType.ResumeLayout( false );
            this.groupResponseType.PerformLayout();
            this.groupNoneInfo.ResumeLayout( false );
            this.groupNoneType.ResumeLayout( false );
            this.groupNoneType.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rdLegacyCho;
        private System.Windows.Forms.RadioButton rdSingleCSV;
        private System.Windows.Forms.RadioButton rdDualCSV;
        private System.Windows.Forms.Label lblLayout;
        private FileBrowser browserDataFile;
        private System.Windows.Forms.Label lblDataFile;
        private System.Windows.Forms.Label lblResponseFile;
        private FileBrowser browserResponseFile;
        private System.Windows.Forms.ContextMenuStrip menuData;
        private System.Windows.Forms.ToolStripMenuItem menuDataBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuDataEdit;
        private System.Windows.Forms.ToolStripMenuItem menuDataSummary;
        private System.Windows.Forms.ContextMenuStrip menuResponse;
        private System.Windows.Forms.ToolStripMenuItem menuResponseBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuResponseEdit;
        private BRASATEC.Forms.Controls.GroupPanel groupResponseInfo;
        private System.Windows.Forms.ToolStripMenuItem menuDataExtract;
        private BRASATEC.Forms.Controls.GroupBox groupResponseType;
        private System.Windows.Forms.RadioButton rdConstantSum;
        private System.Windows.Forms.RadioButton rdChoice;
        private System.Windows.Forms.CheckBox ckDualResponseNone;
        private BRASATEC.Forms.Controls.GroupPanel groupNoneInfo;
        private BRASATEC.Forms.Controls.GroupBox groupNoneType;
        private System.Windows.Forms.RadioButton rdNone;
        private System.Windows.Forms.RadioButton rdNoNone;
    }
}
