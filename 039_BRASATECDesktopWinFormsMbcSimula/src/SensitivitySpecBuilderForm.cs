/*
 * Hosts SensitivitySpecBuilderView in a modal dialog and makes OK depend on it. The OK handler
 * asks the view's Check for a problem text and closes with OK only when that text is null or
 * empty; otherwise it shows the text and the dialog stays open. Item and Initialize pass straight
 * through to the view.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    /// <summary>
    /// The dialog building one item of a sensitivity table; OK is taken only when the item is
    /// complete, otherwise the problem is shown.
    /// </summary>
    public class SensitivitySpecBuilderForm : Form
    {
        private readonly SensitivitySpecBuilderView _view = new SensitivitySpecBuilderView { Dock = DockStyle.Fill };

        public SensitivitySpecBuilderForm()
        {
            Text = "Sensitivity Table Item";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new Size(640, 480);
            var ok = new Button { Text = "OK" };
            // Cancel closes through its own DialogResult and also answers the Esc key. There is no
            // AcceptButton, so Enter never runs the check.
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            CancelButton = cancel;
            // The filling view is added before the bottom panel, so the panel is docked first and
            // the view takes the space that is left.
            Controls.Add(_view);
            Controls.Add(buttons);
            ok.Click += (o, e) =>
            {
                string problem = _view.Check();
                if (string.IsNullOrEmpty(problem))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show(this, problem, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            };
        }

        public SensitivityTableItem Item
        {
            get { return _view.Item; }
            set { _view.Item = value; }
        }

        public void Initialize(IVariableInfo varinfo, INettedVariableInfo netinfo, CultureInfo locale)
        {
            _view.Initialize(varinfo, netinfo, locale);
        }
    }
}
