using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace FarPoint.Win
{
	/// <summary>
	/// Provides data for the <b>InvalidHyperlink</b> event.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class InvalidHyperLinkEventArgs : EventArgs
	{
		private bool cancel;

		/// <summary>
		/// Initializes a new instance of the InvalidHyperLinkEventArgs class.
		/// </summary>
		public InvalidHyperLinkEventArgs()
		{
			// Cancel starts false, so a handler has to set it explicitly to cancel.
			cancel = false;
		}

		/// <summary>
		/// Gets or sets whether to cancel the event.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}

			set
			{
				cancel = value;
			}
		}
	}
}
