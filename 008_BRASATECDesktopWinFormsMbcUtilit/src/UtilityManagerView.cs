/*
 * Lists the utility-run archives held by an IUtilityManager, shows the selected run's settings as
 * HTML in an embedded WebView2, and lets the user refresh, rename, delete and export runs as CSV.
 * Initialize must be called with a manager before the list can fill. After that, the manager's
 * UtilitiesChanged event reloads the list unless a label edit is in progress. Each selection
 * change sets the toolbar state and the browser page, whose HTML comes from the ViewSettings
 * handler. The bEditingLabel flag is shared by label editing, the Delete key shortcut and the
 * reload handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Files.Archive;
using System.IO;
using BRASATEC.Files.Csv.CultureConverter;
using System.Globalization;
using Microsoft.Web.WebView2.WinForms;

namespace BRASATEC.Desktop.WinForms.Mbc.Utilities
{
    [ExcludeFromCodeCoverage]
    public class UtilityManagerView : UserControl
    {
        /// <summary>
        /// Receives the selected run's name and returns the HTML to display; with no handler
        /// attached, a single selection leaves the browser content unchanged.
        /// </summary>
        public event Func<string, string> ViewSettings;

        private IUtilityManager _utilityManager;
        /// <summary>
        /// Used to format the Created column and as the target culture for CSV export; it holds the
        /// current culture until Initialize replaces it.
        /// </summary>
        private CultureInfo _locale = CultureInfo.CurrentCulture;
        /// <summary>
        /// True from BeforeLabelEdit until AfterLabelEdit finishes; while set, the Delete key is
        /// not turned into a delete and reloads are skipped, since a reload clears the items,
        /// including the one being edited.
        /// </summary>
        private bool bEditingLabel;

        private IContainer components;
        private SortableListView lvRuns;
        private ImageList listIcons;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private SplitContainer splitContainer1;
        private WebView2 browserReport;
        private ToolStrip toolbar;
        private ToolStripButton tsbtRefresh;
        private ToolStripButton tsbtRename;
        private ToolStripButton tsbtDelete;
        private ToolStripButton tsbtExportLogit;
        private ToolStripDropDownButton tsbtExportHB;
        private ToolStripMenuItem menuItemExportDraws;
        private ToolStripMenuItem menuItemExportPointEstimates;

        public UtilityManagerView()
        {
            InitializeComponent();
            // This async void call is not awaited, so the constructor returns before the browser
            // is ready; CoreWebView2 stays null until then, which is why the selection handler
            // checks it.
            InitializeBrowserAsync();

            // must set sort type separately from columns
            lvRuns[1] = SortableListView.ColumnType.DateTime;
        }

        private async void InitializeBrowserAsync()
        {
            var props = new Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties();
            props.UserDataFolder = Path.Combine(Path.GetTempPath(), "BRASATECWebView2UserData");
            browserReport.CreationProperties = props;

            // initialize the WebView2 runtime
            await browserReport.EnsureCoreWebView2Async();

            // show the content for the current selection now that the browser is ready
            lvRuns_SelectedIndexChanged(this, EventArgs.Empty);
        }

        public void Initialize(IUtilityManager manager, CultureInfo locale)
        {
            _utilityManager = manager;
            // Each call adds another subscription, so calling Initialize twice makes every change
            // reload the list twice.
            _utilityManager.UtilitiesChanged += UtilityManager_UtilitiesChanged;
            _locale = locale;

            LoadRuns();
        }

        private void LoadRuns()
        {
            lvRuns.Items.Clear();

            foreach (string sArchive in _utilityManager.ArchiveList)
            {
                UtilityArchiveInfo info = _utilityManager.GetArchiveInfo(sArchive);
                // Archives whose info comes back null are left out of the list.
                if (info != null)
                {
                    // Image index 0 is logit.ico and 1 is hb.ico in listIcons; any generator other
                    // than "Logit" gets the hb icon.
                    ListViewItem listItem = new ListViewItem(sArchive, info.Generator == "Logit" ? 0 : 1);
                    listItem.SubItems.Add(info.Created.ToString("g", _locale));

                    lvRuns.Items.Add(listItem);
                }
            }

            // Makes sure the toolbar and browser match the freshly cleared list, which has no
            // selection.
            lvRuns_SelectedIndexChanged(this, EventArgs.Empty);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Delete is passed on to base processing as well; while a label is being edited it is
            // left for the edit box.
            if (keyData == Keys.Delete && !bEditingLabel)
            {
                tsbtDelete.PerformClick();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void UtilityManager_UtilitiesChanged(object sender, EventArgs e)
        {
            // Invoke runs the reload on the UI thread and blocks the thread that raised the event
            // until the reload finishes.
            this.Invoke((MethodInvoker)(() =>
            {
                if (!bEditingLabel)
                    LoadRuns();
            }));
        }

        private void lvRuns_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rename needs exactly one selected run, Delete needs at least one.
            tsbtRename.Enabled = lvRuns.SelectedItems.Count == 1;
            tsbtDelete.Enabled = (lvRuns.SelectedItems.Count > 0);

            if (lvRuns.SelectedItems.Count == 1)
            {
                if (ViewSettings != null && browserReport.CoreWebView2 != null)
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        browserReport.NavigateToString(ViewSettings(lvRuns.SelectedItems[0].Text));
                    }));
                }

                // Logit runs export through the single Export Utilities button; every other
                // generator gets the drop-down with Draws and Point Estimates.
                bool bIsLogit = (_utilityManager.GetArchiveInfo(lvRuns.SelectedItems[0].Text).Generator == "Logit");
                tsbtExportLogit.Visible = bIsLogit;
                tsbtExportLogit.Enabled = bIsLogit;
                tsbtExportHB.Visible = !bIsLogit;
                tsbtExportHB.Enabled = !bIsLogit;
            }
            else
            {
                // With zero or several runs selected, the Logit button stays visible but disabled,
                // and the drop-down is hidden.
                tsbtExportHB.Visible = false;
                tsbtExportLogit.Visible = true;
                tsbtExportLogit.Enabled = false;
                if (browserReport.CoreWebView2 != null)
                    browserReport.NavigateToString("<html><body><p style='font-family:arial'>Select a run to view settings</p></body></html>");
            }
        }

        private void tsbtRename_Click(object sender, EventArgs e)
        {
            if (lvRuns.SelectedItems.Count == 1)
            {
                lvRuns.SelectedItems[0].BeginEdit();
            }
        }

        private void tsbtDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to delete the selected utility runs?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            try
            {
                // The first failing removal ends the loop; runs removed before it stay removed.
                foreach (var item in lvRuns.SelectedItems)
                {
                    string name = ((ListViewItem)item).Text;
                    _utilityManager.RemoveArchive(name);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Delete", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void tsbtExportLogit_Click(object sender, EventArgs e)
        {
            // Logit export and Draws export read the same archive file and differ only in the
            // suggested file name.
            ExportFile(_utilityManager.DefaultUtilitiesFile, "Logit Utilities.csv");
        }

        private void menuItemExportDraws_Click(object sender, EventArgs e)
        {
            ExportFile(_utilityManager.DefaultUtilitiesFile, "Draws.csv");
        }

        private void menuItemExportPointEstimates_Click(object sender, EventArgs e)
        {
            // Point estimates come from "points.csv" inside the archive's working path.
            ExportFile("points.csv", "Point Estimates.csv");
        }

        private void tsbtRefresh_Click(object sender, EventArgs e)
        {
            // The click already runs on the UI thread, so Invoke runs LoadRuns synchronously.
            this.Invoke((MethodInvoker)(() =>
            {
                LoadRuns();
            }));
        }

        private void lvRuns_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            bEditingLabel = true;
        }

        private void lvRuns_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            try
            {
                // The old name is read before the rename, because the manager is addressed by
                // name.
                string sOldName = lvRuns.Items[e.Item].Text;
                // A null label means the edit produced no new text. The comparison is
                // culture-sensitive and case-sensitive, so a rename that only changes case still
                // goes through.
                if ((e.Label != null) && (String.Compare(sOldName, e.Label) != 0))
                {
                    // empty string
                    if (e.Label.Trim().Length == 0)
                        throw new Exception("The label cannot be empty.");

                    // invalid file characters
                    int iCount = e.Label.Where(c => Path.GetInvalidFileNameChars().Contains(c) || Path.GetInvalidPathChars().Contains(c)).Count();
                    // For example, "a/b" contains '/', an invalid file name character, so the
                    // label is rejected before the manager is asked.
                    if (iCount > 0)
                    {
                        List<char> lic = new List<char>();
                        lic.AddRange(Path.GetInvalidFileNameChars());
                        lic.AddRange(Path.GetInvalidPathChars());

                        // The message lists every invalid character, not only the ones found in
                        // the label.
                        throw new Exception($"The label cannot contain any of the following characters:\n   {String.Join(" ", lic)}\n\nLabels follow the same naming rules as files.");
                    }

                    // A false result from RenameArchive is reported as a name clash.
                    if (!_utilityManager.RenameArchive(sOldName, e.Label))
                    {
                        throw new Exception("A utility run with this label already exists in the utilities folder.");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Rename", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Any exception cancels the edit, so the item keeps its old text.
                e.CancelEdit = true;
            }
            finally
            {
                // Cleared in finally so that later reloads and the Delete key work again; any
                // UtilitiesChanged raised during the rename was skipped, so the item shows the
                // edited label without a reload.
                bEditingLabel = false;
            }
        }

        private void lvRuns_Resize(object sender, EventArgs e)
        {
            // The Title column takes the remaining width; with a list 500 wide and Created at 150,
            // Title becomes 500 - 150 - 20 = 330.
            lvRuns.Columns[0].Width = lvRuns.Width - lvRuns.Columns[1].Width - 20;
        }

        private void ExportFile(string strSource, string strDest)
        {
            // Export does nothing unless exactly one run is selected.
            if (lvRuns.SelectedItems.Count == 1)
            {
                try
                {
                    string sSelected = lvRuns.SelectedItems[0].Text;
                    // The archive stays open while the dialog is shown and the file is converted,
                    // and it is disposed afterwards.
                    using (BRASATECArchive archive = _utilityManager.OpenArchive(sSelected))
                    {
                        SaveFileDialog saveFileDialog = new SaveFileDialog();
                        saveFileDialog.Filter = "Comma-separated values (*.csv)|*.csv";
                        saveFileDialog.DefaultExt = ".csv";
                        saveFileDialog.OverwritePrompt = true;
                        saveFileDialog.Title = "Save Utilities";
                        saveFileDialog.FileName = strDest;

                        // set initial directory to the parent of the working folder
                        saveFileDialog.InitialDirectory = Directory.GetParent(_utilityManager.WorkingFolder.TrimEnd(Path.DirectorySeparatorChar)).FullName;

                        // open file
                        if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            this.Cursor = Cursors.WaitCursor;
                            // The archive CSV is read as invariant culture and written in the
                            // user's locale, so number and date formats match the locale's
                            // conventions.
                            CsvFileCultureConverter.Convert(archive.GetWorkingPath(strSource), CultureInfo.InvariantCulture,
                                                            saveFileDialog.FileName, _locale);
                            this.Cursor = Cursors.Default;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a toolbar across the top and, below it, a split container with the
        /// run list in the fixed left panel and the browser filling the right panel. It also wires
        /// the list and toolbar events used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UtilityManagerView));
            this.lvRuns = new BRASATEC.Desktop.WinForms.Core.SortableListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.listIcons = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.browserReport = new Microsoft.Web.WebView2.WinForms.WebView2();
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
            ((System.ComponentModel.ISupportInitialize)(this.browserReport)).BeginInit();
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
            this.browserReport.CreationProperties = null;
            this.browserReport.DefaultBackgroundColor = System.Drawing.Color.White;
            this.browserReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserReport.Location = new System.Drawing.Point(0, 0);
            this.browserReport.MinimumSize = new System.Drawing.Size(20, 20);
            this.browserReport.Name = "browserReport";
            this.browserReport.Size = new System.Drawing.Size(196, 475);
            this.browserReport.TabIndex = 1;
            this.browserReport.ZoomFactor = 1D;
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
            this.tsbtExportLogit.Size = new System.Drawing.Size(112, 22);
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
            this.tsbtExportHB.Size = new System.Drawing.Size(112, 22);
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
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolbar);
            this.Name = "UtilityManagerView";
            this.Size = new System.Drawing.Size(700, 500);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.browserReport)).EndInit();
            this.toolbar.ResumeLayout(false);
            this.toolbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
