/*
 * Shows string options as check boxes under a header; OK and Cancel close the dialog with their
 * DialogResult, and the caller reads SelectedOptions after ShowDialog returns OK.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Asks which of a list of options (scenarios, models...) a setting is to be applied to; the
    /// ones checked when OK is clicked are SelectedOptions.
    /// </summary>
    public class ApplyToSelectedForm : Form
    {
        private readonly Label _header = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly CheckedListBox _options = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public ApplyToSelectedForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(360, 300);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            // In a right-to-left flow the first control added sits at the right edge, so Cancel
            // ends up right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            // Docking is laid out from the last control added back to the first, so the buttons
            // take the bottom, the header the top, and the list fills the space left.
            Controls.Add(_options);
            Controls.Add(_header);
            Controls.Add(buttons);
        }

        public string OptionHeader
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] Options
        {
            // The cast holds because the setter adds only strings.
            get { return _options.Items.Cast<string>().ToArray(); }
            set
            {
                _options.Items.Clear();
                // Null clears the list.
                _options.Items.AddRange(value ?? new string[0]);
            }
        }

        [Browsable(false)]
        public string[] SelectedOptions => _options.CheckedItems.Cast<string>().ToArray();
    }
}
