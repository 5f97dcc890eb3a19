using System;

namespace FarPoint.Win
{
	/// <summary>
	/// Formats values into label text (chart axis and data labels, number format panels).
	/// </summary>
	public interface ILabelFormatter
	{
		/// <summary>
		/// Raised when the format settings change, so labels shown with it are redone.
		/// </summary>
		event EventHandler Changed;

		/// <summary>
		/// The format string the values are formatted with (shown and edited in the number
		/// format panels).
		/// </summary>
		string FormatString { get; }

		/// <summary>
		/// The label text of the value.
		/// </summary>
		string Format(object value);
	}
}
