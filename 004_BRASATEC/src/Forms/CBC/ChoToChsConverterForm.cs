/*
 * Dialog that takes a .cho source file and a .csv response file, runs ChoToChsConverter to write a
 * .chs file beside the source, and reports the outcome through ReportToUser. It implements
 * IProgressMeter with its status strip, where Begin and End swap the progress bar for the Begin
 * link. The form closes itself after a single run, whether that run succeeds or fails. Pressing F1
 * raises OnlineHelpRequested.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using BRASATEC.Application;
using BRASATEC.Data.CBC;
using BRASATEC.Forms.Controls;

namespace BRASATEC.Forms.CBC
{
    public partial class ChoToChsConverterForm : Form, IProgressMeter
    {
        public ChoToChsConverterForm()
        {
            InitializeComponent();

            // The browsers start in the process's current directory until a caller sets
            // DefaultFolder.
            DefaultFolder = System.IO.Directory.GetCurrentDirectory();
            
            CurrentCulture = CultureInfo.CurrentCulture;

            browserCho.FileFilter = BRASATEC.Data.CBC.LegacyChoFile.ChoFileFilter;
            browserResponse.FileFilter = BRASATEC.Data.IO.CSVFile.FileFilter;
        }

        // set the default folder for input browse controls
        public string DefaultFolder
        {
            set
            {
                browserCho.DefaultFolder = value;
                browserResponse.DefaultFolder = value;
            }
        }

        // localization
        public CultureInfo CurrentCulture { get; set; }

        public delegate void TextReportHandler(string strReport);
        public event TextReportHandler ReportToUser;

        public event EventHandler OnlineHelpRequested;


        /// <summary>
        /// Both browsers share this handler. Begin is enabled only while both file names are
        /// non-empty and valid.
        /// </summary>
        private void browser_FileNameChanged(string strFileName)
        {
            toolStripLabelBegin.Enabled =
                !string.IsNullOrEmpty(browserCho.FileName) && browserCho.IsValid &&
                !string.IsNullOrEmpty(browserResponse.FileName) && browserResponse.IsValid;
        }

        private void toolStripLabelBegin_Click(object sender, EventArgs e)
        {
            string strError = string.Empty;

            try
            {
                string strCho = browserCho.FileName;
                // The output path is the source path with only its extension changed, so it lands
                // in the source folder.
                string strChs = System.IO.Path.ChangeExtension(strCho, BRASATEC.Data.CBC.LegacyChoFile.ChsFileExtension);
                string strResponse = browserResponse.FileName;

                // disable to prevent user from messing with GUI
                browserCho.Enabled = false;
                browserResponse.Enabled = false;

                // turn off the cancel button
                EnableCancel(false);
                EnableVisualProgress(false);
                Begin();

                // A false return is rethrown as an exception, so the reported text gets the same
                // error prefix as any other exception.
                if (!ChoToChsConverter.Convert(strChs, strCho, strResponse, CurrentCulture, ref strError))
                {
                    throw new Exception(strError);
                }

                strError = string.Format("The file '{0}' has been written successfully.", strChs);
            }
            catch (Exception ex)
            {
                strError = string.Format("The following error occurred: {0}", ex.Message);
            }
            finally
            {
                if (ReportToUser != null) ReportToUser(strError);

                // The form closes after reporting in both the success case and the failure case.
                Close();
            }
        }

        private void ChoToChsConverterForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                if (OnlineHelpRequested != null) OnlineHelpRequested(this, EventArgs.Empty);
                e.Handled = true;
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

        protected bool bCanceled;
        protected bool bCancelEnabled = true;

        #region IProgressMeter Members

        public void Begin()
        {
            toolStripProgress.Visible = true;
            toolStripLabelBegin.Visible = false;
            // The Cancel link is shown only if EnableCancel last allowed it.
            toolStripLabelCancel.Visible = bCancelEnabled;
        }
        public void End()
        {
            toolStripProgress.Visible = false;
            toolStripLabelBegin.Visible = true;
            toolStripLabelCancel.Visible = false;
        }

        public void EnableVisualProgress(bool bEnable)
        {
            toolStripProgress.Style = bEnable ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
        }

        public bool EnableCancel(bool bEnable)
        {
            bool bPreviousCancelState = bCancelEnabled;
            bCancelEnabled = bEnable;

            // When no run is in progress, only the flag changes and the next Begin applies it. The
            // previous setting is returned so the caller can restore it.
            if (toolStripProgress.Visible)
                toolStripLabelCancel.Visible = bCancelEnabled;

            return bPreviousCancelState;
        }

        public void SetParameters(int iMin, int iMax, int iIncrement = 1)
        {
            toolStripProgress.Minimum = iMin;
            toolStripProgress.Maximum = iMax;
            toolStripProgress.Step = iIncrement;
        }
        public void SetPosition(int iPosition, string strMsg = "")
        {
            toolStripProgress.Value = iPosition;
            // Lets the form repaint during long work on the UI thread. The message argument is not
            // shown.
            System.Windows.Forms.Application.DoEvents();
        }
        public void IncrementPosition(string strMsg = "")
        {
            toolStripProgress.PerformStep();

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Processes pending UI messages before reading bCanceled, so state changed by those
        /// messages is seen.
        /// </summary>
        public bool CheckForCancel()
        {
            System.Windows.Forms.Application.DoEvents();
            return bCanceled;
        }

        #endregion
    }
}
