using System;
using System.Windows.Forms;

namespace FarPoint.Win
{
	/// <summary>
	/// Data of the event raised after a pop-up window has closed.
	/// </summary>
	public class PopupClosedEventArgs : EventArgs
	{
		private readonly Form popup;

		public PopupClosedEventArgs(Form popup)
		{
			this.popup = popup;
		}

		/// <summary>
		/// The pop-up form that closed.
		/// </summary>
		public Form Popup
		{
			get { return popup; }
		}
	}
}
