/*
 * Modal dialog that asks for one whole count between 1 and 100000. Title sets the caption and
 * Prompt sets the label. The caller shows it and reads Value when OK was pressed.
 */
namespace FarPoint.Web.Spread.Design4.Editor
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for a count (of rows or columns to add, insert or remove) under a prompt.
    /// </summary>
    internal class MiniForm : Form
    {
        private readonly Label _prompt = new Label();
        private readonly NumericUpDown _value = new NumericUpDown();

        public MiniForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 80);
            _prompt.Location = new Point(12, 14);
            _prompt.Size = new Size(120, 20);
            _value.Location = new Point(136, 12);
            _value.Size = new Size(112, 20);
            // With a lower bound of 1, a count of zero or less can never be returned.
            _value.Minimum = 1;
            _value.Maximum = 100000;
            // Starts at 1 so the default count lies inside the range.
            _value.Value = 1;
            _value.Name = "countUpDown";
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(92, 46) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(173, 46) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { _prompt, _value, ok, cancel });
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Prompt
        {
            get { return _prompt.Text; }
            set { _prompt.Text = value; }
        }

        public int Value
        {
            // Casts the decimal to int; the bounds 1 to 100000 fit easily in an int.
            get { return (int)_value.Value; }
            // Setting a value outside 1 to 100000 makes NumericUpDown throw
            // ArgumentOutOfRangeException.
            set { _value.Value = value; }
        }
    }
}
