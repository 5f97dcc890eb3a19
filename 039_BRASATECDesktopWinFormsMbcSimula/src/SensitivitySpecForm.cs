/*
 * Shows SensitivitySpecView in a modal dialog with OK and Cancel. Unlike the item dialog, OK
 * closes at once with no check, and Enter and Esc act as the two buttons. Initialize hands the
 * tables and settings to the view, and Tables reads back whatever the view holds.
 */
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.WinForms.Application;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    /// <summary>
    /// The dialog editing the sensitivity tables of a scenario; Tables holds the edited set.
    /// </summary>
    public class SensitivitySpecForm : Form
    {
        private readonly SensitivitySpecView _view = new SensitivitySpecView { Dock = DockStyle.Fill };

        public SensitivitySpecForm()
        {
            Text = "Sensitivity Analysis";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(640, 480);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_view);
            Controls.Add(buttons);
        }

        /// <summary>
        /// The getter does not look at DialogResult, so the caller must check it before using the
        /// tables.
        /// </summary>
        public SensitivityTableSet Tables => _view.Tables;

        public void Initialize(SensitivityTableSet tables, IVariableInfo varinfo, INettedVariableInfo netinfo, IWinFormsApplicationSettings appsettings)
        {
            _view.Initialize(tables, varinfo, netinfo, appsettings);
        }
    }
}
