/*
 * Shows a report in a read-only, unwrapped, monospace text box that fills a 700 by 500 client
 * area. Text is rerouted to the box's contents, while Title carries the window caption.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows a text report read-only in a fixed-width font; Title is the window caption and Text
    /// the report.
    /// </summary>
    public class TextReportForm : Form
    {
        /// <summary>
        /// No wrapping and both scroll bars keep each report line on one row, so columns of
        /// fixed-width text stay aligned.
        /// </summary>
        private readonly TextBox _report = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Dock = DockStyle.Fill,
            BackColor = SystemColors.Window,
            Font = new Font(FontFamily.GenericMonospace, 9f)
        };

        public TextReportForm()
        {
            Controls.Add(_report);
            ClientSize = new Size(700, 500);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        public string Title
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Whenever the report box exists, Text reads and writes it, so setting Text on this form
        /// fills the report rather than the caption.
        /// </summary>
        public override string Text
        {
            get { return _report == null ? base.Text : _report.Text; }
            set
            {
                if (_report == null)
                {
                    base.Text = value;
                }
                else
                {
                    _report.Text = value;
                }
            }
        }

        public Font ReportFont
        {
            get { return _report.Font; }
            set
            {
                // A null font is ignored and the current one stays.
                if (value != null)
                {
                    _report.Font = value;
                }
            }
        }
    }
}
