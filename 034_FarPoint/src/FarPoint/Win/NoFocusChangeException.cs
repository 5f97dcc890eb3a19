using System;

namespace FarPoint.Win
{
	/// <summary>
	/// Thrown while focus is being moved to refuse the change; focus handlers absorb it and the
	/// focus stays where it was.
	/// </summary>
	[Serializable]
	public class NoFocusChangeException : Exception
	{
		public NoFocusChangeException()
		{
		}

		public NoFocusChangeException(string message) : base(message)
		{
		}
	}
}
