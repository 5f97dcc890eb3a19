/*
 * Lets the user pick a part worths file and a random draws file, then runs the tie draws
 * computation by calling BRASATEC.Data.CBC.TieDraws.DoTieDraws with itself as the progress window.
 * Choosing the HBU file fills in a matching DRA path when that box is empty, and Begin is enabled
 * only while both browsers hold valid names. While the run blocks the UI thread, the library calls
 * the IProgressWindow methods below, which swap Begin for a progress bar and a Cancel link and
 * pump messages so a Cancel click can set bCanceled. ConstraintInfo is read during the run
 * whenever the constraints box is checked, which it is by default.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Forms.Controls;
using CoTieDrawsLib;
using BRASATEC.Data.Legacy;
using BRASATEC.Data.CBC;
using System.IO;
using BRASATEC.Data;
using System.ComponentModel;

namespace BRASATEC.Forms.CBC
{
    /// <summary>
    /// A Dialog to run a TieDraws analysis.
    /// </summary>
    public class TieDrawsForm : Form, CoTieDrawsLib.IProgressWindow
    {
        // Custom Events
        #region Custom Events

        /// <summary>
        /// An event for when the report data is entered.
        /// </summary>
        public event TextReportHandler ReportToUser;

        /// <summary>
        /// The class level property to handle if a request was made to open online Help.
        /// </summary>
        public event EventHandler OnlineHelpRequested;

        #endregion
        #region Delegates

        /// <summary>
        /// An object that handles an message in the user report. 
        /// </summary>
        /// <param name="strReport">the user report</param>
        public delegate void TextReportHandler(string strReport);

        /// <summary>
        /// A flag to signify if the analysis was canceled.
        /// </summary>
        protected bool bCanceled;

        /// <summary>
        /// A determinal variable if pressing the Cancel can happen.
        /// </summary>
        protected bool bCancelEnabled = true;

        #endregion
        #region Instance Variables

        private IContainer components;
        private Label lblDescription;
        private GroupPanel groupHbu;
        private FileBrowser browserHbu;
        private GroupPanel groupDra;
        private FileBrowser browserDra;
        private CheckBox ckUseConstraints;
        private StatusStrip status;
        private ToolStripProgressBar toolStripProgress;
        private ToolStripStatusLabel toolStripLabelCancel;
        private ToolStripStatusLabel toolStripLabelBegin;

        #endregion

        // Constructors
        #region Constructors

        /// <summary>
        /// Public Constructor.
        /// </summary>
        public TieDrawsForm()
        {
            // This must run before the filters are assigned, because it creates the browsers and
            // sets their FileFilter to an empty string.
            InitializeComponent();

            // Assign File Filters
            browserHbu.FileFilter = LegacyUtilityFile.FileFilter;
            browserDra.FileFilter = LegacyUtilityFile.DrawFileFilter;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TieDrawsForm));
            this.lblDescription = new System.Windows.Forms.Label();
            this.groupHbu = new BRASATEC.Forms.Controls.GroupPanel();
            this.browserHbu = new BRASATEC.Forms.Controls.FileBrowser();
            this.groupDra = new BRASATEC.Forms.Controls.GroupPanel();
            this.browserDra = new BRASATEC.Forms.Controls.FileBrowser();
            this.ckUseConstraints = new System.Windows.Forms.CheckBox();
            this.status = new System.Windows.Forms.StatusStrip();
            this.toolStripProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripLabelCancel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLabelBegin = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupHbu.SuspendLayout();
            this.groupDra.SuspendLayout();
            this.status.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(570, 151);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // groupHbu
            // 
            this.groupHbu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupHbu.BackColor = System.Drawing.SystemColors.Window;
            this.groupHbu.Controls.Add(this.browserHbu);
            this.groupHbu.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupHbu.Location = new System.Drawing.Point(12, 129);
            this.groupHbu.Name = "groupHbu";
            this.groupHbu.ShowClose = false;
            this.groupHbu.Size = new System.Drawing.Size(570, 50);
            this.groupHbu.StartColor = System.Drawing.SystemColors.Control;
            this.groupHbu.TabIndex = 1;
            this.groupHbu.TabStop = false;
            this.groupHbu.Text = "Part Worths File (*.hbu)";
            // 
            // browserHbu
            // 
            this.browserHbu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserHbu.BrowseButtonText = "Browse...";
            this.browserHbu.BrowseDialogTitle = "";
            this.browserHbu.DefaultFolder = "";
            this.browserHbu.ErrorColor = System.Drawing.Color.Red;
            this.browserHbu.FileFilter = "";
            this.browserHbu.FileMustExist = true;
            this.browserHbu.FileName = "";
            this.browserHbu.FileNotFoundText = "The file does not exist.";
            this.browserHbu.GlobalizationTag = "tagFileBrowser";
            this.browserHbu.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserHbu.Location = new System.Drawing.Point(3, 23);
            this.browserHbu.Name = "browserHbu";
            this.browserHbu.Size = new System.Drawing.Size(564, 20);
            this.browserHbu.TabIndex = 0;
            this.browserHbu.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserHbu.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browserHbu_FileNameChanged);
            // 
            // groupDra
            // 
            this.groupDra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDra.BackColor = System.Drawing.SystemColors.Window;
            this.groupDra.Controls.Add(this.browserDra);
            this.groupDra.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupDra.Location = new System.Drawing.Point(12, 185);
            this.groupDra.Name = "groupDra";
            this.groupDra.ShowClose = false;
            this.groupDra.Size = new System.Drawing.Size(570, 50);
            this.groupDra.StartColor = System.Drawing.SystemColors.Control;
            this.groupDra.TabIndex = 2;
            this.groupDra.TabStop = false;
            this.groupDra.Text = "Random Draws File (*.dra)";
            // 
            // browserDra
            // 
            this.browserDra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserDra.BrowseButtonText = "Browse...";
            this.browserDra.BrowseDialogTitle = "";
            this.browserDra.DefaultFolder = "";
            this.browserDra.ErrorColor = System.Drawing.Color.Red;
            this.browserDra.FileFilter = "";
            this.browserDra.FileMustExist = true;
            this.browserDra.FileName = "";
            this.browserDra.FileNotFoundText = "The file does not exist.";
            this.browserDra.GlobalizationTag = "tagFileBrowser";
            this.browserDra.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDra.Location = new System.Drawing.Point(3, 23);
            this.browserDra.Name = "browserDra";
            this.browserDra.Size = new System.Drawing.Size(564, 20);
            this.browserDra.TabIndex = 0;
            this.browserDra.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserDra.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browserDra_FileNameChanged);
            // 
            // ckUseConstraints
            // 
            this.ckUseConstraints.AutoSize = true;
            this.ckUseConstraints.Checked = true;
            this.ckUseConstraints.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckUseConstraints.Location = new System.Drawing.Point(12, 241);
            this.ckUseConstraints.Name = "ckUseConstraints";
            this.ckUseConstraints.Size = new System.Drawing.Size(211, 17);
            this.ckUseConstraints.TabIndex = 8;
            this.ckUseConstraints.Text = "Use the constraints found in the project";
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgress,
            this.toolStripLabelCancel,
            this.toolStripLabelBegin});
            this.status.Location = new System.Drawing.Point(0, 274);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(594, 22);
            this.status.SizingGrip = false;
            this.status.TabIndex = 11;
            this.status.Text = "statusStrip1";
            // 
            // toolStripProgress
            // 
            this.toolStripProgress.Name = "toolStripProgress";
            this.toolStripProgress.Size = new System.Drawing.Size(350, 16);
            this.toolStripProgress.Step = 1;
            this.toolStripProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgress.Visible = false;
            // 
            // toolStripLabelCancel
            // 
            this.toolStripLabelCancel.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelCancel.IsLink = true;
            this.toolStripLabelCancel.Name = "toolStripLabelCancel";
            this.toolStripLabelCancel.Size = new System.Drawing.Size(239, 17);
            this.toolStripLabelCancel.Spring = true;
            this.toolStripLabelCancel.Text = "Cancel";
            this.toolStripLabelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelCancel.Visible = false;
            this.toolStripLabelCancel.Click += new System.EventHandler(this.toolStripLabelCancel_Click);
            // 
            // toolStripLabelBegin
            // 
            this.toolStripLabelBegin.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelBegin.Enabled = false;
            this.toolStripLabelBegin.IsLink = true;
            this.toolStripLabelBegin.Name = "toolStripLabelBegin";
            this.toolStripLabelBegin.Size = new System.Drawing.Size(579, 17);
            this.toolStripLabelBegin.Spring = true;
            this.toolStripLabelBegin.Text = "Begin";
            this.toolStripLabelBegin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelBegin.Click += new System.EventHandler(this.toolStripLabelBegin_Click);
            // 
            // TieDrawsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(594, 296);
            this.Controls.Add(this.status);
            this.Controls.Add(this.ckUseConstraints);
            this.Controls.Add(this.groupDra);
            this.Controls.Add(this.groupHbu);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormTieDraws_KeyUp);
            this.Name = "TieDrawsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tie Draws";
            this.groupHbu.ResumeLayout(false);
            this.groupDra.ResumeLayout(false);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        // Private Events
        #region Private Events

        private void browserHbu_FileNameChanged(string strFileName)
        {
            // update the associated DRA file

            if (string.IsNullOrEmpty(browserDra.FileName) &&
                !string.IsNullOrEmpty(browserHbu.FileName) &&
                browserHbu.IsValid)
            {
                // The DRA path is only filled in while that box is empty, so a draws file the user
                // already chose is kept; for example, study\run.hbu becomes study\run with the
                // draws file extension.
                browserDra.FileName = Path.ChangeExtension(browserHbu.FileName, LegacyUtilityFile.DrawFileExtension);
            }

            // Evaluated after the DRA autofill so that a newly derived draws path counts toward
            // enabling Begin.
            toolStripLabelBegin.Enabled = (!string.IsNullOrEmpty(browserHbu.FileName) && browserHbu.IsValid &&
                                        !string.IsNullOrEmpty(browserDra.FileName) && browserDra.IsValid);
        }

        /// <summary>
        /// Applies the same rule as the HBU handler, so Begin tracks whichever browser changed
        /// last.
        /// </summary>
        private void browserDra_FileNameChanged(string strFileName)
        {
            toolStripLabelBegin.Enabled = (!string.IsNullOrEmpty(browserHbu.FileName) && browserHbu.IsValid &&
                                        !string.IsNullOrEmpty(browserDra.FileName) && browserDra.IsValid);
        }

        private void toolStripLabelBegin_Click(object sender, EventArgs e)
        {
            // begin the tie draws analysis

            string strHbu = browserHbu.FileName;
            string strDra = browserDra.FileName;
            // Receives either the analysis report or, when adding a constraint fails, the
            // exception message.
            string strResults = string.Empty;

            // disable the controls
            browserHbu.Enabled = false;
            browserDra.Enabled = false;
            ckUseConstraints.Enabled = false;
            // Resets the flag so a Cancel click from an earlier run does not stop this one at
            // once.
            this.bCanceled = false;

            // Runs synchronously on the UI thread. On false the inputs are re-enabled and the form
            // stays open, and strResults is not shown to the user.
            if (!BRASATEC.Data.CBC.TieDraws.DoTieDraws(strHbu,strDra,ckUseConstraints.Checked,this.ConstraintInfo,this,ref strResults))
            {
                // re-enable the controls
                browserHbu.Enabled = true;
                browserDra.Enabled = true;
                ckUseConstraints.Enabled = true;
                return;
            }

            // give the report to the user
            if (this.ReportToUser != null)
            {
                // Raised only after a successful run, and only when someone has subscribed.
                this.ReportToUser(strResults);
            }

            // close the window
            this.Close();
        }

        private void toolStripLabelCancel_Click(object sender, EventArgs e)
        {
            // Only sets the flag; the running analysis sees it the next time it calls
            // PumpCheckIsCanceled.
            this.bCanceled = true;
        }

        private void FormTieDraws_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F1 reaches the form even when a child control has focus.
            if (e.KeyCode == Keys.F1)
            {
                // handle a notification that a request was made to open the online help
                if (this.OnlineHelpRequested != null)
                {
                    OnlineHelpRequested(this, EventArgs.Empty);
                }

                e.Handled = true;
            }
        }

        #endregion

        // Custom Properties
        #region Custom Properties

        /// <summary>
        /// A class representation of the constraint information.
        /// </summary>
        /// <value>A <see cref="ICBCConstraintInfo"/></value>
        public ICBCConstraintInfo ConstraintInfo { get; set; }

        /// <summary>
        /// The project file path.
        /// </summary>
        public string ProjectPath { get; set; }
        #endregion

        // IProgressWindow - Methods
        #region IProgressWindow - Methods

        public void SetParentWindow(int hWnd)
        {
            // no parent window needed
        }

        /// <summary>
        /// Hides Begin for the length of the run, and shows Cancel only when bCancelEnabled allows
        /// it.
        /// </summary>
        public void ShowProgress(string bstrTitle)
        {
            toolStripProgress.Visible = true;
            toolStripLabelBegin.Visible = false;
            toolStripLabelCancel.Visible = bCancelEnabled;
        }

        public void AddMessage(string bstrText, double dProgress)
        {
            // Expects a fraction from 0 to 1, scaled to the bar's default 0–100 range, so 0.37
            // becomes 37.
            toolStripProgress.Value = Convert.ToInt32(dProgress*100);
            // Pumping here repaints the bar and handles Cancel clicks, because the run occupies
            // the UI thread.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Every query is answered with false.
        /// </summary>
        public bool UserQuery(string bstrText)
        {
            // no pop-up queries to handle.
            return false;
        }

        public bool PumpCheckIsCanceled()
        {
            // Messages are pumped first so that a pending Cancel click is processed before the
            // flag is read.
            System.Windows.Forms.Application.DoEvents();
            return this.bCanceled;
        }

        public void PumpUntilClose()
        {
            // pump and wait
            while (!PumpCheckIsCanceled())
            {
                // Keeps the window responsive until the user clicks Cancel.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        public void HideProgress()
        {
            // Undoes ShowProgress so Begin is visible again.
            toolStripProgress.Visible = false;
            toolStripLabelBegin.Visible = true;
            toolStripLabelCancel.Visible = false;
        }

        public void SetFinalReport(string bstrReport)
        {
            // no final report implemented for this app
        }

        #endregion
    }
}
