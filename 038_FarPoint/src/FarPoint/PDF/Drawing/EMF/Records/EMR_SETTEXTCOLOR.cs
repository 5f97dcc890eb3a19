namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines the text foreground color in the playback device context.
	/// </summary>
	internal class EMR_SETTEXTCOLOR : Record
	{
		/// <summary>
		/// A COLORREF that defines the values.
		/// </summary>
		public uint crColor;
	}
}
