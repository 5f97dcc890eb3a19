/*
 * A single-use dialog that converts a chosen .cho file into a CSV file beside it. It runs
 * ChoToCSVConverter with the form itself as the progress meter, so the status strip shows the
 * progress bar and the Begin and Cancel links. The Begin link is enabled only while the file
 * browser holds a valid name. After a run, the success or error text goes to ReportToUser and the
 * form closes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;

using BRASATEC.Application;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.CBC
{
    public class ChoToCSVConverterForm : Form, IProgressMeter
    {
        #region Constructors and Destructors

        /// <summary>
        /// The browser starts in the process's current directory. CurrentCulture supplies the CSV
        /// list separator and can be replaced before Begin is clicked.
        /// </summary>
        public ChoToCSVConverterForm()
        {
            InitializeComponent();

            DefaultFolder = Directory.GetCurrentDirectory();
            CurrentCulture = CultureInfo.CurrentCulture;
            browserCho.FileFilter = LegacyChoFile.ChoFileFilter;
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region WindowsFormsDesigner generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChoToCSVConverterForm));
            this.lblDescription = new System.Windows.Forms.Label();
            this.groupSource = new BRASATEC.Forms.Controls.GroupPanel();
            this.browserCho = new BRASATEC.Forms.Controls.FileBrowser();
            this.status = new System.Windows.Forms.StatusStrip();
            this.toolStripProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripLabelCancel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLabelBegin = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupSource.SuspendLayout();
            this.status.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(570, 59);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // groupSource
            // 
            this.groupSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupSource.BackColor = System.Drawing.SystemColors.Window;
            this.groupSource.Controls.Add(this.browserCho);
            this.groupSource.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupSource.Location = new System.Drawing.Point(12, 71);
            this.groupSource.Name = "groupSource";
            this.groupSource.ShowClose = false;
            this.groupSource.Size = new System.Drawing.Size(570, 50);
            this.groupSource.StartColor = System.Drawing.SystemColors.Control;
            this.groupSource.TabIndex = 1;
            this.groupSource.TabStop = false;
            this.groupSource.Text = "Source File (*.cho)";
            // 
            // browserCho
            // 
            this.browserCho.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserCho.BrowseButtonText = "Browse...";
            this.browserCho.BrowseDialogTitle = "";
            this.browserCho.DefaultFolder = "";
            this.browserCho.ErrorColor = System.Drawing.Color.Red;
            this.browserCho.FileFilter = "";
            this.browserCho.FileMustExist = true;
            this.browserCho.FileName = "";
            this.browserCho.FileNotFoundText = "The file does not exist.";
            this.browserCho.GlobalizationTag = "tagFileBrowser";
            this.browserCho.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserCho.Location = new System.Drawing.Point(3, 23);
            this.browserCho.Name = "browserCho";
            this.browserCho.Size = new System.Drawing.Size(564, 20);
            this.browserCho.TabIndex = 0;
            this.browserCho.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserCho.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browser_FileNameChanged);
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgress,
            this.toolStripLabelCancel,
            this.toolStripLabelBegin});
            this.status.Location = new System.Drawing.Point(0, 134);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(594, 22);
            this.status.SizingGrip = false;
            this.status.TabIndex = 12;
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
            this.toolStripLabelCancel.Size = new System.Drawing.Size(289, 17);
            this.toolStripLabelCancel.Spring = true;
            this.toolStripLabelCancel.Text = "Cancel";
            this.toolStripLabelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelCancel.Visible = false;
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
            // ChoToCSVConverterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(594, 156);
            this.Controls.Add(this.status);
            this.Controls.Add(this.groupSource);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "ChoToCSVConverterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Convert .cho to .csv";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ChoToCSVConverterForm_KeyUp);
            this.groupSource.ResumeLayout(false);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void browser_FileNameChanged(string strFileName)
        {
            toolStripLabelBegin.Enabled = !string.IsNullOrEmpty(browserCho.FileName) && browserCho.IsValid;
        }

        private void toolStripLabelBegin_Click(object sender, EventArgs e)
        {
            var strResult = string.Empty;
            try
            {
                var strCho = browserCho.FileName;
                // The output sits beside the source with the CSV extension: study.cho becomes
                // study plus CSVFile.FileExtension, overwriting any existing file.
                var strCsv = Path.ChangeExtension(strCho, BRASATEC.Data.IO.CSVFile.FileExtension);

                browserCho.Enabled = false;
                // Convert itself calls EnableCancel(true) and Begin again, so the Cancel link
                // appears once conversion starts; its End restores the Begin link.
                EnableCancel(false);
                EnableVisualProgress(false);
                Begin();
                if (!ChoToCSVConverter.Convert(strCsv, strCho, CurrentCulture, this, ref strResult))
                {
                    // Rethrown so that a converter failure and any other exception share the
                    // message format in the catch.
                    throw new Exception(strResult);
                }
                strResult = string.Format("The file '{0}' has been written successfully.", strCsv);
            }
            catch (Exception ex)
            {
                strResult = string.Format("The following error occurred: {0}", ex.Message);
            }
            finally
            {
                if (ReportToUser != null)
                {
                    ReportToUser(strResult);
                }
                // The form closes after every attempt, successful or not; without a ReportToUser
                // handler the result text is dropped.
                Close();
            }
        }

        #endregion

        #region Events

        public event TextReportHandler ReportToUser;

        public event EventHandler OnlineHelpRequested;

        #endregion

        #region Properties

        public string DefaultFolder { set { browserCho.DefaultFolder = value; } }

        public CultureInfo CurrentCulture { get; set; }

        #endregion

        #region Data

        /// <summary>
        /// Read by Begin to decide whether the Cancel link shows.
        /// </summary>
        protected bool bCancelEnabled = true;
        private IContainer components;
        private BRASATEC.Forms.Controls.GroupPanel groupSource;
        private BRASATEC.Forms.Controls.FileBrowser browserCho;
        private Label lblDescription;
        private StatusStrip status;
        private ToolStripProgressBar toolStripProgress;
        private ToolStripStatusLabel toolStripLabelCancel;
        private ToolStripStatusLabel toolStripLabelBegin;

        #endregion

        public delegate void TextReportHandler(string strReport);

        #region IProgressMeter Members

        /// <summary>
        /// Swaps the Begin link for the progress bar and, if enabled, the Cancel link; End reverses
        /// this.
        /// </summary>
        public void Begin()
        {
            toolStripProgress.Visible = true;
            toolStripLabelBegin.Visible = false;
            toolStripLabelCancel.Visible = bCancelEnabled;
        }

        public void End()
        {
            toolStripProgress.Visible = false;
            toolStripLabelBegin.Visible = true;
            toolStripLabelCancel.Visible = false;
        }

        /// <summary>
        /// false selects Marquee, an animated bar with no position; true selects Continuous.
        /// </summary>
        public void EnableVisualProgress(bool bEnable)
        {
            if (bEnable)
            {
                toolStripProgress.Style = ProgressBarStyle.Continuous;
            }
            else
            {
                toolStripProgress.Style = ProgressBarStyle.Marquee;
            }
        }

        /// <summary>
        /// Returns the previous setting. While the bar is hidden, the change takes effect only at
        /// the next Begin.
        /// </summary>
        public bool EnableCancel(bool bEnable)
        {
            var bPrevious = bCancelEnabled;
            bCancelEnabled = bEnable;
            if (toolStripProgress.Visible)
            {
                toolStripLabelCancel.Visible = bCancelEnabled;
            }
            return bPrevious;
        }

        /// <summary>
        /// SetPosition values must lie between these bounds, since ToolStripProgressBar rejects a
        /// Value outside Minimum to Maximum.
        /// </summary>
        public void SetParameters(int iMin, int iMax, int iIncrement = 1)
        {
            toolStripProgress.Minimum = iMin;
            toolStripProgress.Maximum = iMax;
            toolStripProgress.Step = iIncrement;
        }

        public void SetPosition(int iPosition, string strMsg = "")
        {
            toolStripProgress.Value = iPosition;
            // DoEvents pumps pending window messages so the bar repaints and clicks are handled
            // while the conversion runs on the UI thread.
            System.Windows.Forms.Application.DoEvents();
        }

        public void IncrementPosition(string strMsg = "")
        {
            toolStripProgress.PerformStep();
            System.Windows.Forms.Application.DoEvents();
        }

        public bool CheckForCancel()
        {
            System.Windows.Forms.Application.DoEvents();
            return bCanceled;
        }

        protected bool bCanceled;

        #endregion
        
        private void ChoToCSVConverterForm_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see F1 before child controls. The key is marked handled
            // even when there is no subscriber.
            if (e.KeyCode == Keys.F1)
            {
                if (OnlineHelpRequested != null)
                {
                    OnlineHelpRequested(this, EventArgs.Empty);
                }
                e.Handled = true;
            }
        }
    }
}
