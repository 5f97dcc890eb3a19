/*
 * Subclasses an existing window by its handle and intercepts three messages for one handler.
 * Activation and move messages are first handled normally and then reported; a move passes the new
 * position as the low and high words of lParam.
 */
using System;

using System.Windows.Forms;

/// Forwards activation, move and key-down messages of a window to a handler.
internal class MessageWindow : NativeWindow
{
	const int WM_MOVE = 0x0003;
	const int WM_ACTIVATE = 0x0006;
	const int WM_KEYDOWN = 0x0100;

	IKeyMessageHandler _handler;
	IntPtr _handle = IntPtr.Zero;

	public MessageWindow(IntPtr handle, IKeyMessageHandler autocompleteWindow)
	{
		this.AssignHandle(handle);
		this._handler = autocompleteWindow;
		this._handle = handle;
	}

	public IntPtr WindowHandle
	{
		get
		{
			return this._handle;
		}
	}


	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case WM_ACTIVATE:
				base.WndProc(ref m);
				var autoComplete = this._handler;
				if (autoComplete != null)
				{
					autoComplete.HandleWindowMessage((NativeMethods2.MouseActivateResult)m.WParam.ToInt32(), m.LParam);
				}
				break;

			case WM_MOVE:
				base.WndProc(ref m);

				var giveMeName = this._handler;
				if (giveMeName != null)
				{
					IntPtr val = m.LParam;
					giveMeName.HandleScrollEvent(NativeMethods2.ImageResources.LowWord(val), NativeMethods2.ImageResources.HighWord(val));
				}
				break;

			case WM_KEYDOWN:
				// Key-down messages are never handed to the default window procedure, so with no
				// handler the key is dropped.
				this._handler?.OnKeyDown(ref m);
				break;
			default:
				base.WndProc(ref m);
				break;
		}
	}
}
