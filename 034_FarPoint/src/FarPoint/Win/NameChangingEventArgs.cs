using System;

namespace FarPoint.Win
{
	/// <summary>
	/// Data of the event raised before an element takes a new name; the old name is still the
	/// element's own while handlers run.
	/// </summary>
	public class NameChangingEventArgs : EventArgs
	{
		private readonly string newName;

		public NameChangingEventArgs(string newName)
		{
			this.newName = newName;
		}

		public string NewName
		{
			get { return newName; }
		}
	}
}
