// Stand-in for the vendor's DevExpress.XtraEditors.ProgressBarControl, on a standard ProgressBar (0 to 100);
// setting Text or EditValue to a number moves the bar there, and ShowTitle writes the percentage beside it.
using System;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ProgressBarControl : BaseEdit
    {
        private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Fill, Minimum = 0, Maximum = 100 };
        private readonly Label _title = new Label { Dock = DockStyle.Right, Width = 40, TextAlign = System.Drawing.ContentAlignment.MiddleRight, Visible = false };

        public ProgressBarControl()
        {
            Controls.Add(_bar);
            Controls.Add(_title);
            Properties.Changed += (sender, e) => _title.Visible = Properties.ShowTitle;
        }

        public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();

        public override string Text
        {
            get => _bar.Value.ToString(CultureInfo.InvariantCulture);
            set
            {
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int position))
                {
                    _bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, position));
                    _title.Text = _bar.Value + "%";
                }
            }
        }
    }
}
