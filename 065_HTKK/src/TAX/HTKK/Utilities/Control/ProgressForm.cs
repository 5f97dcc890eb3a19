using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TAX.HTKK.Utilities.Control
{
    /// <summary>
    /// A small "please wait" window that runs its DoWork handler once it is on screen and closes
    /// when the handler returns. The work runs on the window's own thread, so it may touch the
    /// program's controls.
    /// </summary>
    public class ProgressForm : Form
    {
        public delegate void DoWorkEventHandler(ProgressForm sender, DoWorkEventArgs e);

        public event DoWorkEventHandler DoWork;

        /// <summary>Passed to the handler as DoWorkEventArgs.Argument.</summary>
        public object Argument { get; set; }
        /// <summary>What the handler left in DoWorkEventArgs.Result.</summary>
        public object Result { get; private set; }
        /// <summary>The exception the handler ended with, if any.</summary>
        public Exception Error { get; private set; }

        private readonly Label lblText = new Label();

        public ProgressForm(string text)
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 50);
            lblText.Dock = DockStyle.Fill;
            lblText.TextAlign = ContentAlignment.MiddleCenter;
            lblText.Text = text;
            Controls.Add(lblText);
            Shown += ProgressForm_Shown;
        }

        private void ProgressForm_Shown(object sender, EventArgs e)
        {
            Refresh();
            DoWorkEventArgs args = new DoWorkEventArgs(Argument);
            try
            {
                if (DoWork != null)
                    DoWork(this, args);
                Result = args.Result;
            }
            catch (Exception ex)
            {
                Error = ex;
                TAX.HTKK.Utilities.Core.HTKKFile.Log("ProgressForm", ex);
            }
            Close();
        }
    }
}
