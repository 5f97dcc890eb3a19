/*
 * A dialog that collects the path of a file to import; the caller reads ImportFile after
 * ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Desktop.WinForms.Application;

namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    public partial class ImportCategoryDataForm : Form
    {
        public string ImportFile { get { return browserValuesFile.FileName; } }

        public ImportCategoryDataForm()
        {
            InitializeComponent();
        }

        private void btImport_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Polled every 1000 ms: Import is enabled only while the file browser reports a valid
        /// file, so a change can take up to a second to show.
        /// </summary>
        private void timerCheck_Tick(object sender, EventArgs e)
        {
            btImport.Enabled = browserValuesFile.IsValid;
        }
    }
}
