using System;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class ImportModelSpecificationsForm : Form
    {
		/// <summary>
		/// Gets the import file.
		/// </summary>
		/// <value>The import file.</value>
		public string ImportFile
		{
			// Holds whatever name the browser currently shows; it is meaningful to callers only
			// after the dialog closes with OK.
			get { return this.browserModelsFile.FileName; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportModelSpecificationsForm"/> class.
		/// </summary>
		public ImportModelSpecificationsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Handles the Click event of the btImport control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btImport_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Handles the Click event of the btCancel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}


		/// <summary>
		/// Handles the Tick event of the timerCheck control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void timerCheck_Tick(object sender, EventArgs e)
		{
			// The designer starts Import disabled, and this one-second timer re-enables it only
			// while the browser reports a valid existing file, so the button can trail typing by
			// up to a second.
			this.btImport.Enabled = this.browserModelsFile.IsValid;
		}
    }
}
