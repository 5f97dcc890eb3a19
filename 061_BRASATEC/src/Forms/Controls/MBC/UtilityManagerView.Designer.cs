namespace BRASATEC.Forms.Controls.MBC
{
    partial class UtilityManagerView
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UtilityManagerView));
            this.lvRuns = new SortableListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.listIcons = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.browserReport = new System.Windows.Forms.WebBrowser();
            this.toolbar = new System.Windows.Forms.ToolStrip();
            this.tsbtRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbtRename = new System.Windows.Forms.ToolStripButton();
            this.tsbtDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbtExportLogit = new System.Windows.Forms.ToolStripButton();
            this.tsbtExportHB = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuItemExportDraws = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExportPointEstimates = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvRuns
            // 
            this.lvRuns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvRuns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvRuns.FullRowSelect = true;
            this.lvRuns.HideSelection = false;
            this.lvRuns.LabelEdit = true;
            this.lvRuns.LargeImageList = this.listIcons;
            this.lvRuns.Location = new System.Drawing.Point(0, 0);
            this.lvRuns.Name = "lvRuns";
            this.lvRuns.OwnerDraw = true;
            this.lvRuns.Size = new System.Drawing.Size(500, 475);
            this.lvRuns.SmallImageList = this.listIcons;
            this.lvRuns.SortColumn = 1;
            this.lvRuns.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvRuns.TabIndex = 0;
            this.lvRuns.TileSize = new System.Drawing.Size(300, 50);
            this.lvRuns.UseCompatibleStateImageBehavior = false;
            this.lvRuns.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvRuns_AfterLabelEdit);
            this.lvRuns.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvRuns_BeforeLabelEdit);
            this.lvRuns.SelectedIndexChanged += new System.EventHandler(this.lvRuns_SelectedIndexChanged);
            this.lvRuns.Resize += new System.EventHandler(this.lvRuns_Resize);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Title";
            this.columnHeader1.Width = 300;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Created";
            this.columnHeader2.Width = 150;
            // 
            // listIcons
            // 
            this.listIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("listIcons.ImageStream")));
            this.listIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.listIcons.Images.SetKeyName(0, "logit.ico");
            this.listIcons.Images.SetKeyName(1, "hb.ico");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lvRuns);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.browserReport);
            this.splitContainer1.Size = new System.Drawing.Size(700, 475);
            this.splitContainer1.SplitterDistance = 500;
            this.splitContainer1.TabIndex = 5;
            // 
            // browserReport
            // 
            this.browserReport.AllowWebBrowserDrop = false;
            this.browserReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserReport.IsWebBrowserContextMenuEnabled = false;
            this.browserReport.Location = new System.Drawing.Point(0, 0);
            this.browserReport.MinimumSize = new System.Drawing.Size(20, 20);
            this.browserReport.Name = "browserReport";
            this.browserReport.Size = new System.Drawing.Size(196, 475);
            this.browserReport.TabIndex = 1;
            this.browserReport.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.browserReport_DocumentCompleted);
            // 
            // toolbar
            // 
            this.toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtRefresh,
            this.tsbtRename,
            this.tsbtDelete,
            this.tsbtExportLogit,
            this.tsbtExportHB});
            this.toolbar.Location = new System.Drawing.Point(0, 0);
            this.toolbar.Name = "toolbar";
            this.toolbar.Size = new System.Drawing.Size(700, 25);
            this.toolbar.TabIndex = 6;
            this.toolbar.Text = "toolStrip1";
            // 
            // tsbtRefresh
            // 
            this.tsbtRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRefresh.Image")));
            this.tsbtRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRefresh.Name = "tsbtRefresh";
            this.tsbtRefresh.Size = new System.Drawing.Size(84, 22);
            this.tsbtRefresh.Text = "Refresh list";
            this.tsbtRefresh.Click += new System.EventHandler(this.tsbtRefresh_Click);
            // 
            // tsbtRename
            // 
            this.tsbtRename.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRename.Image")));
            this.tsbtRename.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRename.Name = "tsbtRename";
            this.tsbtRename.Size = new System.Drawing.Size(70, 22);
            this.tsbtRename.Text = "Rename";
            this.tsbtRename.Click += new System.EventHandler(this.tsbtRename_Click);
            // 
            // tsbtDelete
            // 
            this.tsbtDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbtDelete.Image")));
            this.tsbtDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtDelete.Name = "tsbtDelete";
            this.tsbtDelete.Size = new System.Drawing.Size(69, 22);
            this.tsbtDelete.Text = "Delete...";
            this.tsbtDelete.Click += new System.EventHandler(this.tsbtDelete_Click);
            // 
            // tsbtExportLogit
            // 
            this.tsbtExportLogit.Image = ((System.Drawing.Image)(resources.GetObject("tsbtExportLogit.Image")));
            this.tsbtExportLogit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtExportLogit.Name = "tsbtExportLogit";
            this.tsbtExportLogit.Size = new System.Drawing.Size(111, 22);
            this.tsbtExportLogit.Text = "Export Utilities...";
            this.tsbtExportLogit.Click += new System.EventHandler(this.tsbtExportLogit_Click);
            // 
            // tsbtExportHB
            // 
            this.tsbtExportHB.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemExportDraws,
            this.menuItemExportPointEstimates});
            this.tsbtExportHB.Image = ((System.Drawing.Image)(resources.GetObject("tsbtExportHB.Image")));
            this.tsbtExportHB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtExportHB.Name = "tsbtExportHB";
            this.tsbtExportHB.Size = new System.Drawing.Size(111, 22);
            this.tsbtExportHB.Text = "Export Utilities";
            // 
            // menuItemExportDraws
            // 
            this.menuItemExportDraws.Name = "menuItemExportDraws";
            this.menuItemExportDraws.Size = new System.Drawing.Size(164, 22);
            this.menuItemExportDraws.Text = "Draws...";
            this.menuItemExportDraws.Click += new System.EventHandler(this.menuItemExportDraws_Click);
            // 
            // menuItemExportPointEstimates
            // 
            this.menuItemExportPointEstimates.Name = "menuItemExportPointEstimates";
            this.menuItemExportPointEstimates.Size = new System.Drawing.Size(164, 22);
            this.menuItemExportPointEstimates.Text = "Point Estimates...";
            this.menuItemExportPointEstimates.Click += new System.EventHandler(this.menuItemExportPointEstimates_Click);
            // 
            // UtilityManagerView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolbar);
            this.Name = "UtilityManagerView";
            this.Size = new System.Drawing.Size(700, 500);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolbar.ResumeLayout(false);
            this.toolbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private SortableListView lvRuns;
        private System.Windows.Forms.ImageList listIcons;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.WebBrowser browserReport;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ToolStrip toolbar;
        private System.Windows.Forms.ToolStripButton tsbtRename;
        private System.Windows.Forms.ToolStripButton tsbtDelete;
        private System.Windows.Forms.ToolStripButton tsbtExportLogit;
        private System.Windows.Forms.ToolStripButton tsbtRefresh;
        private System.Windows.Forms.ToolStripDropDownButton tsbtExportHB;
        private System.Windows.Forms.ToolStripMenuItem menuItemExportDraws;
        private System.Windows.Forms.ToolStripMenuItem menuItemExportPointEstimates;
    }
}
