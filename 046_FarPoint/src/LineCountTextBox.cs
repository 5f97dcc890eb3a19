/*
 * A text box that asks the native edit control for its line count after each text change and
 * raises LineCountChanged only when that count differs from the last one stored.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class LineCountTextBox : TextBox
{
	public event EventHandler LineCountChanged;

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, ExactSpelling = false)]
	private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Ctrl+Enter is reported as handled after base processing, whatever the base returned.
		bool flag = base.ProcessCmdKey(ref msg, keyData);
		if (keyData.HasFlag(Keys.Control) && keyData.HasFlag(Keys.Return))
		{
			return true;
		}
		return flag;
	}

	protected override void OnTextChanged(EventArgs e)
	{
		base.OnTextChanged(e);
		int num;
		// lineCount starts at zero, so the first change that yields a nonzero count raises the
		// event.
		if ((num = this.GetLineCount()) != this.lineCount)
		{
			this.lineCount = num;
			this.LineCountChanged?.Invoke(this, e);
		}
	}

	internal int GetLineCount()
	{
		return LineCountTextBox.SendMessage(base.Handle, LineCountTextBox.EM_GETLINECOUNT, IntPtr.Zero, IntPtr.Zero).ToInt32();
	}

	private int lineCount;

	private const uint EM_GETLINECOUNT = 186U;
}
