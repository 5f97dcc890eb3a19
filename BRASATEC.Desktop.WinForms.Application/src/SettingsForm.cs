/*
 * Wraps a settings page control in a dialog. The page fills the form above a bottom strip holding
 * OK and Cancel. OK has the page save when it is an IWinFormsAppSettingsView.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The settings dialog: the program's settings page with OK and Cancel; OK has the page save
    /// the settings.
    /// </summary>
    public class SettingsForm : Form
    {
        public SettingsForm(Control page)
        {
            Text = "Settings";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;

            // With right-to-left flow the first button added, Cancel, sits at the far right and OK
            // to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            page.Dock = DockStyle.Fill;
            Controls.Add(page);
            // The strip is added after the page so docking places it at the bottom first and the
            // page fills what is left.
            Controls.Add(buttons);
            ClientSize = new Size(page.Width + 16, page.Height + buttons.Height + 16);

            ok.Click += (o, e) => (page as IWinFormsAppSettingsView)?.Save();
        }
    }
}
