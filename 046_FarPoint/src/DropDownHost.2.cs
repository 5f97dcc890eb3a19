/*
 * Hides this anchored floating window when the application is deactivated, and shows it again at
 * its anchor on reactivation, but only if the deactivation hid it. When its own frame is
 * activated, it sends that activation to the window whose handle arrives in LParam and then pumps
 * pending messages.
 */
using System;
using System.Windows.Forms;

class DropDownHost : AnchoredFloatingForm
{
	/// <summary>
	/// Records that the deactivation branch did the hiding, so a window that was already hidden at
	/// deactivation stays hidden on reactivation.
	/// </summary>
	private bool _hiddenOnDeactivate;
	public DropDownHost(Control c) : base(c, true)
	{
	}
	void SuppressKeyDown(object obj, KeyEventArgs e)
	{
		e.Handled = true;
	}
	void IgnorePreviewKeyDown(object obj, PreviewKeyDownEventArgs e)
	{
	}
    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);

		const int WM_ACTIVATEAPP = 0x1C;
        const Int32 WM_NCACTIVATE = 0x86;
        const int WA_INACTIVE = 0;
        const int WA_ACTIVE = 1;
        switch (m.Msg)
        {
			case WM_ACTIVATEAPP:
				if (m.WParam == (IntPtr)WA_INACTIVE)
				{
					if (this.Visible)
					{
                        HideWindow();
						_hiddenOnDeactivate = true;
					}
				}
				else
				{
                    if (_hiddenOnDeactivate)
					{
						_hiddenOnDeactivate = false;
						ShowAnchored(null);
					}
				}
				break;
            case WM_NCACTIVATE:
                {
                    if ((int)m.WParam == WA_ACTIVE)
                    {
                        IntPtr ptr = m.LParam;
                        if (ptr != IntPtr.Zero)
                        {
                            NativeMethods.SendMessage(ptr, WM_NCACTIVATE, WA_ACTIVE, (IntPtr)0);
                            Application.DoEvents();
                        }
                    }
                    break;
                }
        }
    }
}
