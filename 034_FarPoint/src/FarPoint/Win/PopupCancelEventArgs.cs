using System;

namespace FarPoint.Win
{
	/// <summary>
	/// Data of the event raised when a pop-up window is about to close; setting Cancel keeps it
	/// open.
	/// </summary>
	public class PopupCancelEventArgs : EventArgs
	{
		private bool cancel;

		public PopupCancelEventArgs()
		{
		}

		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
