/*
 * Modal prompt with a single text box. The caller sets Prompt and an optional starting Value,
 * shows the form, and reads Value when the result is OK. Enter and Esc act as OK and Cancel
 * through AcceptButton and CancelButton.
 */
namespace FarPoint.Web.Spread.Design4.Editor
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for one line of text under a prompt; OK keeps what was typed in Value.
    /// </summary>
    internal class InputBox : Form
    {
        private readonly Label _prompt = new Label();
        private readonly TextBox _value = new TextBox();

        public InputBox()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);
            _prompt.Location = new Point(12, 9);
            // Two lines high so a longer prompt can wrap above the text box.
            _prompt.Size = new Size(336, 30);
            _prompt.Name = "promptLabel";
            _value.Location = new Point(12, 42);
            _value.Size = new Size(336, 20);
            _value.Name = "valueTextBox";
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 76) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 76) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { _prompt, _value, ok, cancel });
        }

        public string Prompt
        {
            get { return _prompt.Text; }
            set { _prompt.Text = value; }
        }

        public string Value
        {
            get { return _value.Text; }
            // Value keeps whatever the box contains even after Cancel, so callers must check the
            // dialog result before using it.
            set { _value.Text = value; }
        }
    }
}
