/*
 * Shows the utility runs an IUtilityManager lists for the current project in a sortable list
 * beside an HTML settings pane, and lets the user refresh, rename, delete and export them.
 * Initialize must run before anything else: it stores the manager, subscribes to UtilitiesChanged
 * and fills the list, and every later reload goes through LoadRuns. Selection changes drive the
 * rest: they enable toolbar buttons, show either the Logit export button or the export drop-down
 * according to the run's Generator, and ask the ViewSettings handler for the page to display. A
 * scroll offset is saved per run when the page is replaced and restored once the new page has
 * loaded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

using BRASATEC.MBC.Utilities;
using BRASATEC.Data;
using BRASATEC.Data.IO;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class UtilityManagerView : UserControl
    {
        /// <summary>
        /// Receives a run label and returns the HTML shown in browserReport; with no handler
        /// attached, a single selection leaves the pane showing its previous page.
        /// </summary>
        public delegate string ViewSettingsHandler(string strArchive);
        public event ViewSettingsHandler ViewSettings;

        private IUtilityManager UtilityManager { get; set; }
        /// <summary>
        /// Formats the Created column and is the target culture of exported CSV files; Initialize
        /// replaces it.
        /// </summary>
        private CultureInfo locale = System.Globalization.CultureInfo.CurrentCulture;
        
        /// <summary>
        /// True from BeforeLabelEdit until AfterLabelEdit finishes; while set, the Delete key edits
        /// label text instead of deleting runs, and change notifications do not reload the list,
        /// which would clear the item being edited.
        /// </summary>
        private bool bEditingLabel = false;
        /// <summary>
        /// Label whose settings page is on screen, or empty when the placeholder is shown; its key
        /// is where the current scroll offset is saved before the page is replaced.
        /// </summary>
        private string strLastSelected = string.Empty;
        /// <summary>
        /// Scroll offsets by run label; this class only adds or overwrites entries.
        /// </summary>
        private Dictionary<string, int> dicScrollPositions = new Dictionary<string, int>();

        public UtilityManagerView()
        {
            InitializeComponent();

            // Registers column index 1, Created, as a DateTime column of lvRuns; the designer
            // makes it the ascending sort column.
            lvRuns[1] = SortableListView.ColumnType.DateTime;
        }

        public void Initialize(IUtilityManager manager, System.Globalization.CultureInfo locale)
        {
            UtilityManager = manager;
            // The handler wraps its reload in Invoke, so a raise from another thread still touches
            // the controls on the UI thread.
            UtilityManager.UtilitiesChanged += new EventHandler(UtilityManager_UtilitiesChanged);

            this.locale = locale;

            LoadRuns();
        }

        private void LoadRuns()
        {
            // Rebuilds the list from scratch, so any selection is lost on every reload.
            lvRuns.Items.Clear();

            foreach (string strArchive in UtilityManager.ArchiveList)
            {
                UtilityArchiveInfo info = UtilityManager.GetArchiveInfo(strArchive);
                // Runs whose metadata cannot be read come back as null and are left out of the
                // list.
                if (info != null)
                {
                    // Image index 0 is logit.ico and 1 is hb.ico in listIcons; any Generator other
                    // than "Logit" gets index 1.
                    ListViewItem item = new ListViewItem(strArchive, (info.Generator == "Logit" ? 0 : 1));
                    // "g" is the general short date plus short time pattern of the chosen locale.
                    item.SubItems.Add(info.Created.ToString("g", locale));
                    lvRuns.Items.Add(item);
                }
            }

            // Called directly so the buttons and pane match the now empty selection: Rename and
            // Delete disabled, the Logit button visible but disabled, and the placeholder page
            // shown.
            lvRuns_SelectedIndexChanged(this, EventArgs.Empty);
        }


        /// <summary>
        /// The Delete key is caught at command-key level, and the base call still runs so other
        /// shortcuts keep working.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Delete:
                    if (!bEditingLabel)
                    {
                        // Goes through the same confirmation prompt as the toolbar button.
                        tsbtDelete.PerformClick();
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void UtilityManager_UtilitiesChanged(object sender, EventArgs e)
        {
            // Invoke waits until the UI thread has run the delegate.
            this.Invoke((MethodInvoker) delegate(){
                // During a rename, RenameArchive raises UtilitiesChanged while this flag is still
                // set, so the list is not reloaded and the item keeps its edited text.
                if (!bEditingLabel)
                {
                    LoadRuns();
                }
            });
        }

        private void lvRuns_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rename needs exactly one selected run; Delete works on one or more.
            tsbtRename.Enabled = (lvRuns.SelectedItems.Count == 1);
            tsbtDelete.Enabled = (lvRuns.SelectedItems.Count > 0);

            if (!string.IsNullOrEmpty(strLastSelected))
            {
                // Saves the scroll offset of the page about to be replaced under the previously
                // shown label.
                dicScrollPositions[strLastSelected] = browserReport.Document.Body.ScrollTop;
            }

            if (lvRuns.SelectedItems.Count == 1)
            {
                if (ViewSettings != null)
                {
                    this.Invoke((MethodInvoker)delegate()
                    {
                        // DocumentText loads asynchronously; browserReport_DocumentCompleted
                        // restores the saved offset afterwards.
                        browserReport.DocumentText = ViewSettings(lvRuns.SelectedItems[0].Text);
                        strLastSelected = lvRuns.SelectedItems[0].Text;
                    });
                }

                UtilityArchiveInfo info = UtilityManager.GetArchiveInfo(lvRuns.SelectedItems[0].Text);
                // Generators other than "Logit" get the drop-down offering Draws and Point
                // Estimates instead.
                bool bLogit = (info.Generator == "Logit");

                
                tsbtExportLogit.Visible = bLogit;
                tsbtExportLogit.Enabled = bLogit;

                tsbtExportHB.Visible = !bLogit;
                tsbtExportHB.Enabled = !bLogit;
            }
            else
            {
                
                // With none or several selected, no export is possible: the drop-down is hidden
                // and the Logit button shows disabled.
                tsbtExportHB.Visible = false;
                tsbtExportLogit.Visible = true;
                tsbtExportLogit.Enabled = false;

                browserReport.DocumentText = "<html><body><p style='font-family:arial'>Select a run to view settings</p></body></html>";
                strLastSelected = string.Empty;
            }
        }

        /// <summary>
        /// Runs after each page load; the offset is restored only for a single selection that has
        /// one saved, so the placeholder page is left at the top.
        /// </summary>
        private void browserReport_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // scroll to last position
            if (lvRuns.SelectedItems.Count == 1 && dicScrollPositions.ContainsKey(lvRuns.SelectedItems[0].Text))
            {
                browserReport.Document.Body.ScrollTop = dicScrollPositions[lvRuns.SelectedItems[0].Text];
            }
        }

        private void tsbtRename_Click(object sender, EventArgs e)
        {
            if (lvRuns.SelectedItems.Count == 1)
            {
                // LabelEdit is enabled in the designer, so this starts the same in-place edit and
                // BeforeLabelEdit/AfterLabelEdit pair as a click on the label.
                lvRuns.SelectedItems[0].BeginEdit();
            }
        }

        private void tsbtDelete_Click(object sender, EventArgs e)
        {
            // With YesNo buttons, only Yes continues.
            if (MessageBox.Show("Are you sure you want to delete the selected utility runs?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // The first failing removal ends the loop and shows its message; runs removed before
            // it stay removed.
            try
            {
                foreach (ListViewItem item in lvRuns.SelectedItems)
                {
                    string strArchive = item.Text;
                    UtilityManager.RemoveArchive(strArchive);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Delete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void tsbtExportLogit_Click(object sender, EventArgs e)
        {
            // Logit runs and HB draws both export the archive's default utilities entry, differing
            // only in the suggested file name.
            ExportFile(UtilityManager.DefaultUtilitiesFile, "Logit Utilities.csv");
        }

        private void menuItemExportDraws_Click(object sender, EventArgs e)
        {
            ExportFile(UtilityManager.DefaultUtilitiesFile, "Draws.csv");
        }

        private void menuItemExportPointEstimates_Click(object sender, EventArgs e)
        {
            // Point estimates come from the archive entry "points.csv".
            ExportFile("points.csv", "Point Estimates.csv");
        }

        private void tsbtRefresh_Click(object sender, EventArgs e)
        {
            // Already on the UI thread, so the delegate runs immediately.
            this.Invoke((MethodInvoker)delegate()
            {
                LoadRuns();
            });
        }

        private void lvRuns_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            bEditingLabel = true;
        }

        private void lvRuns_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            try
            {
                try
                {
                    string strOldLabel = lvRuns.Items[e.Item].Text;
                    // A null label means the edit was cancelled; the comparison is case-sensitive,
                    // so a case-only change still goes on to validation and RenameArchive.
                    if (e.Label != null && string.Compare(strOldLabel, e.Label) != 0)
                    {
                        if (e.Label.Trim().Length == 0)
                        {
                            throw new Exception("The label cannot be empty.");
                        }
                        else if ((from c in e.Label where Path.GetInvalidFileNameChars().Contains(c) || Path.GetInvalidPathChars().Contains(c) select c).Count() > 0)
                        {
                            List<char> temp = new List<char>();
                            temp.AddRange(Path.GetInvalidFileNameChars());
                            temp.AddRange(Path.GetInvalidPathChars());

                            string strMessage = string.Format("The label cannot contain any of the following characters:\n   {0}\n\nLabels follow the same naming rules as files.",
                                string.Join(" ", temp));
                            throw new Exception(strMessage);
                        }
                        else if (!UtilityManager.RenameArchive(strOldLabel, e.Label))
                        {
                            throw new Exception("A utility run with this label already exists in the utilities folder.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Rename", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Cancelling puts the old text back on the list item.
                    e.CancelEdit = true;
                }
            }
            finally
            {
                // Reset in finally so the flag clears whether the rename succeeded, was rejected
                // or was cancelled.
                bEditingLabel = false;
            }
        }

        private void lvRuns_Resize(object sender, EventArgs e)
        {
            // Title fills what Created leaves, less 20 pixels; at a width of 500 with Created at
            // 150, Title gets 330.
            lvRuns.Columns[0].Width = lvRuns.Width - lvRuns.Columns[1].Width - 20;
        }

        /// <summary>
        /// strSource is an entry name inside the selected run's archive; strDest is only the file
        /// name suggested in the save dialog.
        /// </summary>
        private void ExportFile(string strSource, string strDest)
        {
            if (lvRuns.SelectedItems.Count == 1)
            {
                try
                {
                    string strArchive = lvRuns.SelectedItems[0].Text;
                    // The archive stays open through the dialog and conversion and is disposed
                    // afterwards.
                    using (var archive = UtilityManager.OpenArchive(strArchive))
                    {
                        SaveFileDialog dialog = new SaveFileDialog();
                        dialog.Filter = CSVFile.FileFilter;
                        dialog.DefaultExt = CSVFile.FileExtension;
                        dialog.OverwritePrompt = true;
                        dialog.Title = "Save Utilities";
                        dialog.FileName = strDest;
                        // Trimming a trailing separator makes GetParent step out of Utilities:
                        // "C:\P\Utilities\" becomes "C:\P\Utilities" and its parent "C:\P".
                        dialog.InitialDirectory = Directory.GetParent(UtilityManager.WorkingFolder.TrimEnd(Path.DirectorySeparatorChar)).FullName;

                        if (dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {

                            this.Cursor = Cursors.WaitCursor;

                            // Reads the entry's working copy as invariant-culture CSV and writes
                            // the chosen file with the view's locale.
                            CSVCultureConverter.Convert(archive.GetWorkingPath(strSource), CultureInfo.InvariantCulture, dialog.FileName, locale);

                            this.Cursor = Cursors.Default;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Export", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
    }
}
