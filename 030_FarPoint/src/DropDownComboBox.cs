/*
 * Owner-drawn combo box that paints each item's text at the top-left of its bounds. It sends
 * CB_SHOWDROPDOWN through SendMessage to change the drop-down state, and calls CloseList when
 * Space is pressed.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class DropDownComboBox : ComboBox {
	private const int CB_SHOWDROPDOWN = 0x014F;

	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

	protected override void OnDrawItem(DrawItemEventArgs e) {
		base.OnDrawItem(e);

		e.DrawBackground();

		var index = e.Index;

		// Index is -1 when no item is being drawn, for example an empty selection. Only the
		// background is painted in that case.
		if (index > -1 && index < Items.Count && Items.Count > 0) {
			string str = this.GetItemText(this.Items[index]);

			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(e.ForeColor);

			e.Graphics.DrawString(str, e.Font, brush, new System.Drawing.PointF(e.Bounds.X, e.Bounds.Y));

			brush.Dispose();
		}
	}

	internal void OpenList() {
		SendMessage(this.Handle, CB_SHOWDROPDOWN, (IntPtr)0, IntPtr.Zero);
	}

	internal void CloseList() {
		SendMessage(this.Handle, CB_SHOWDROPDOWN, (IntPtr)1, IntPtr.Zero);
	}

	/// <summary>
	/// CloseList runs before the base class handles the key, and the key is still passed on.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
		if (keyData == Keys.Space) {
			this.CloseList();
		}

		return base.ProcessCmdKey(ref msg, keyData);
	}
}
