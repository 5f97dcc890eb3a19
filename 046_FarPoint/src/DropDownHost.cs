/*
 * Hides this anchored floating window on message 28 with a zero WParam, and on a later nonzero one
 * reshows it at its anchor only if that hid it. On message 134 with WParam 1, it resends the
 * message to the handle in LParam and pumps pending messages.
 */
using System;
using System.Windows.Forms;

internal class DropDownHost : AnchoredFloatingForm
{
	private bool _hiddenOnDeactivate;

	public DropDownHost(Control owner)
		: base(owner, true)
	{
	}

	private void SuppressKeyDown(object sender, KeyEventArgs e)
	{
		e.Handled = true;
	}

	private void IgnorePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
	{
	}

	protected override void WndProc(ref Message m)
	{
		base.WndProc(ref m);
		switch (m.Msg)
		{
		case 28:
		{
			if (m.WParam == IntPtr.Zero)
			{
				if (base.Visible)
				{
					HideWindow();
					this._hiddenOnDeactivate = true;
				}
			}
			else if (this._hiddenOnDeactivate)
			{
				this._hiddenOnDeactivate = false;
				ShowAnchored(null);
			}
			break;
		}
		case 134:
		{
			if ((int)m.WParam == 1)
			{
				IntPtr intPtr = m.LParam;
				if (intPtr != IntPtr.Zero)
				{
					NativeMethods.SendMessage(intPtr, 134, 1, IntPtr.Zero);
					Application.DoEvents();
				}
			}
			break;
		}
		}
	}
}
