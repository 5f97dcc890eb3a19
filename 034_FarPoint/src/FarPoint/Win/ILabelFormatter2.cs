using System;

namespace FarPoint.Win
{
	/// <summary>
	/// A label formatter that can also read label text back, reporting the format provider and
	/// format string that match the text.
	/// </summary>
	public interface ILabelFormatter2 : ILabelFormatter
	{
		/// <summary>
		/// The value of the text; formatInfo and formatString receive the settings the text was
		/// recognised with. Throws FormatException when the text is not recognised.
		/// </summary>
		object Parse(string s, ref IFormatProvider formatInfo, ref string formatString);
	}
}
