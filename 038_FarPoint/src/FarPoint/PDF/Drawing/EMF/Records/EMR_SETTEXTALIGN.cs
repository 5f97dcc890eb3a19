namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines text alignment in the playback device context. 
	/// </summary>
	/// <remarks>
	/// <para>
	/// The defined text alignment values are used by functions that display text strings.
	/// </para>
	/// </remarks>
	internal class EMR_SETTEXTALIGN : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines modes for horizontal alignment.
		/// </summary>
		public uint iMode;
	}
}
