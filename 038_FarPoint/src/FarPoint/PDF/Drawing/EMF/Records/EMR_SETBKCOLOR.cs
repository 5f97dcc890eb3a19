namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines the background color in the playback device context.
	/// </summary>
	internal class EMR_SETBKCOLOR : Record
	{
		/// <summary>
		/// A COLORREF that defines the values.
		/// </summary>
		public uint crColor;
	}
}
