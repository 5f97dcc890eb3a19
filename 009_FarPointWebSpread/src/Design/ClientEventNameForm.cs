using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Web.Spread.Design
{
	/// <summary>
	/// Asks for the name of a new client-side event handler function.
	/// </summary>
	internal class ClientEventNameForm : Form
	{
		private TextBox nameBox = new TextBox();

		public ClientEventNameForm()
		{
			Text = "Event Handler Name";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 90);

			Label label = new Label();
			label.Text = "Function name:";
			label.SetBounds(10, 12, 300, 16);
			nameBox.SetBounds(10, 30, 300, 20);

			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(154, 58, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(235, 58, 75, 23);

			Controls.AddRange(new Control[] { label, nameBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The name typed in, without the argument list.
		/// </summary>
		public string FunctionName
		{
			get { return nameBox.Text; }
			set { nameBox.Text = value; }
		}
	}
}
