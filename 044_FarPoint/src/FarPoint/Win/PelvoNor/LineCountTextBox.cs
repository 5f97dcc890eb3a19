/*
 * A WinForms text box that asks the native edit control for its line count after each text change
 * and raises LineCountChanged only when that count differs from the last one seen. It also treats
 * Ctrl+Enter as handled.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FarPoint.Win.PelvoNor;

internal class LineCountTextBox : TextBox
{
	private EventHandler lineCountChanged;

	/// <summary>
	/// Starts at 0, so the first text change raises the event whenever the control reports any
	/// other count.
	/// </summary>
	private int lastLineCount;

	private const uint EM_GETLINECOUNT = 186u;

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

	public event EventHandler LineCountChanged
	{
		add
		{
			// Lock-free subscribe: the combine is retried until the field still holds the delegate
			// it was read from.
			EventHandler current = this.lineCountChanged;
			EventHandler eventHandler;
			do
			{
				eventHandler = current;
				EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler, value);
				current = global::System.Threading.Interlocked.CompareExchange(ref this.lineCountChanged, value2, eventHandler);
			}
			while ((object)current != eventHandler);
		}
		remove
		{
			EventHandler current = this.lineCountChanged;
			EventHandler eventHandler;
			do
			{
				eventHandler = current;
				EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler, value);
				current = global::System.Threading.Interlocked.CompareExchange(ref this.lineCountChanged, value2, eventHandler);
			}
			while ((object)current != eventHandler);
		}
	}

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		bool result = base.ProcessCmdKey(ref msg, keyData);
		// Returns true even when the base class did not handle Ctrl+Enter, so the key goes no
		// further.
		if (keyData.HasFlag(Keys.Control) && keyData.HasFlag(Keys.Return))
		{
			return true;
		}
		return result;
	}

	protected override void OnTextChanged(EventArgs e)
	{
		base.OnTextChanged(e);
		int num;
		if ((num = this.GetLineCount()) != this.lastLineCount)
		{
			this.lastLineCount = num;
			this.lineCountChanged?.Invoke(this, e);
		}
	}

	internal int GetLineCount()
	{
		// EM_GETLINECOUNT makes the native edit control report its line count, and an empty box
		// reports 1.
		return SendMessage(this.Handle, EM_GETLINECOUNT, IntPtr.Zero, IntPtr.Zero).ToInt32();
	}
}
