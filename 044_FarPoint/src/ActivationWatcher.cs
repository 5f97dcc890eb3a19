using System;
using System.Windows.Forms;
using System.Security.Permissions;
using FarPoint.Win.Spread;

/// <summary>
/// Floating window that hides itself while the application is deactivated
/// and shows again when the application is reactivated.
/// </summary>
internal class ActivationWatcher : FloatingWindowBase
{
	bool m_focused;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="c"></param>
	public ActivationWatcher(Control c) : base(c, true)
	{
	}

	private void HandleKeyDown(Object sender, KeyEventArgs e)
	{
		e.Handled = true;
	}

	private void HandlePreviewKeyDown(Object sender, PreviewKeyDownEventArgs e)
	{
	}

	/// <summary>
	/// The base handler runs first; this method then only reacts to two messages.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		base.WndProc(ref m);
		int msg = m.Msg;
		if (msg != 0x1c)
		{
			// When this message arrives with WParam equal to 1, it is forwarded with the same
			// WParam to the window in LParam.
			if ((msg == 0x86) && (((int)m.WParam) == 1))
			{
				IntPtr hwnd = m.LParam;
				if (hwnd != IntPtr.Zero)
				{
					TextBoxNativeHelpers.SendMessage(hwnd, 0x86, 1, IntPtr.Zero);
				}
			}
		}
		else if (m.WParam == IntPtr.Zero)
		{
			// Only a visible window is hidden, and the flag records that it must be shown again
			// later.
			if (base.Visible)
			{
				HideFloating();
				this.m_focused = true;
			}
		}
		else if (this.m_focused)
		{
			this.m_focused = false;
			ShowFloating(null);
		}
	}
}
