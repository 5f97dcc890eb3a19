namespace BRASATEC.Forms.Controls.CBC
{
    partial class TaskFilterView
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
            this.lblTaskListInfo = new System.Windows.Forms.Label();
            this.linkRefresh = new System.Windows.Forms.LinkLabel();
            this.gridTaskList = new BRASATEC.Forms.Controls.DataGridView();
            this.colInclude = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridTaskList)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTaskListInfo
            // 
            this.lblTaskListInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblTaskListInfo.Location = new System.Drawing.Point(0, 0);
            this.lblTaskListInfo.Name = "lblTaskListInfo";
            this.lblTaskListInfo.Size = new System.Drawing.Size(509, 28);
            this.lblTaskListInfo.TabIndex = 6;
            this.lblTaskListInfo.Text = "This list contains information about the choice tasks available in the study.  Un" +
                "check any tasks that should not be used in analysis.  Holdout tasks are not inclu" +
                "ded by default.";
            // 
            // linkRefresh
            // 
            this.linkRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkRefresh.Location = new System.Drawing.Point(515, 0);
            this.linkRefresh.Name = "linkRefresh";
            this.linkRefresh.Padding = new System.Windows.Forms.Padding(3);
            this.linkRefresh.Size = new System.Drawing.Size(85, 28);
            this.linkRefresh.TabIndex = 7;
            this.linkRefresh.TabStop = true;
            this.linkRefresh.Text = "Refresh List";
            this.linkRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRefresh_LinkClicked);
            // 
            // gridTaskList
            // 
            this.gridTaskList.AllowUserToAddRows = false;
            this.gridTaskList.AllowUserToDeleteRows = false;
            this.gridTaskList.AllowUserToResizeRows = false;
            this.gridTaskList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridTaskList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridTaskList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTaskList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colInclude,
            this.colLabel,
            this.colType});
            this.gridTaskList.GridColor = System.Drawing.SystemColors.Control;
            this.gridTaskList.Location = new System.Drawing.Point(0, 31);
            this.gridTaskList.Name = "gridTaskList";
            this.gridTaskList.RowHeadersVisible = false;
            this.gridTaskList.ShowRowNumbers = false;
            this.gridTaskList.Size = new System.Drawing.Size(600, 369);
            this.gridTaskList.TabIndex = 8;
            this.gridTaskList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridTaskList_CellValueChanged);
            this.gridTaskList.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridTaskList_CurrentCellDirtyStateChanged);
            // 
            // colInclude
            // 
            this.colInclude.HeaderText = "Include";
            this.colInclude.Name = "colInclude";
            this.colInclude.Width = 50;
            // 
            // colLabel
            // 
            this.colLabel.HeaderText = "Label";
            this.colLabel.Name = "colLabel";
            this.colLabel.Width = 200;
            // 
            // colType
            // 
            this.colType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colType.HeaderText = "Type";
            this.colType.Items.AddRange(new object[] {
            "Random",
            "Fixed"});
            this.colType.Name = "colType";
            // 
            // TaskFilterView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.gridTaskList);
            this.Controls.Add(this.linkRefresh);
            this.Controls.Add(this.lblTaskListInfo);
            this.Name = "TaskFilterView";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridTaskList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTaskListInfo;
        private System.Windows.Forms.LinkLabel linkRefresh;
        private BRASATEC.Forms.Controls.DataGridView gridTaskList;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colInclude;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLabel;
        private System.Windows.Forms.DataGridViewComboBoxColumn colType;

     }
}
