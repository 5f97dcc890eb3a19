/*
 * A combo box that paints each item's text itself at the item's top-left corner and lets code open
 * or close its list by sending CB_SHOWDROPDOWN to its own handle, with wParam 1 to show and 0 to
 * hide; Space also opens the list.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace FarPoint.Win.Spread
{
	class NameStyleComboBox:ComboBox 
	{
		private const int CB_SHOWDROPDOWN = 0x014F;
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(
				 IntPtr hWnd,      // handle to destination window
				 uint uMsg,       // message
				 IntPtr wParam,  // first message parameter
				 IntPtr lParam   // second message parameter
				 );
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem(e);
			e.DrawBackground();

			int index = e.Index;
			// Index is -1 when there is no item to draw, so only the background is painted then.
			if (index > -1 && index < this.Items.Count && this.Items.Count > 0)
			{
				string text = this.GetItemText(this.Items[index]);
				SolidBrush sb = new SolidBrush(e.ForeColor);
				e.Graphics.DrawString(text, e.Font, sb, new PointF(e.Bounds.X, e.Bounds.Y));
				sb.Dispose();
			}
		}

		internal void HideDropDown()
		{
			SendMessage(this.Handle, CB_SHOWDROPDOWN, (IntPtr)0, IntPtr.Zero);
		}

		internal void ShowDropDown()
		{
			SendMessage(this.Handle, CB_SHOWDROPDOWN, (IntPtr)1, IntPtr.Zero);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Space)
			{
				this.ShowDropDown();
			}
		
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
