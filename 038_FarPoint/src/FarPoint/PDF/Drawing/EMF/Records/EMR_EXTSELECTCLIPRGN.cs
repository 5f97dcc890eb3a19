namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Specifies a clipping region for the playback device context.
	/// </summary>
	internal class EMR_EXTSELECTCLIPRGN : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the number of bytes in the RgnData buffer.
		/// <para>This value MUST be 0x00000000 if the iMode value is RGN_COPY.</para>
		/// </summary>
		public uint cbRgnData;
		/// <summary>
		/// A 32-bit unsigned integer that specifies the clipping mode.
		/// </summary>
		public int iMode;
		/// <summary>
		/// Optionally, defines a clipping region consisting of the combined rectangles.
		/// <para>If cbRgnData is zero or iMode is RGN_COPY, this member will not be present in the record. 
		/// Otherwise, it is required.</para>
		/// </summary>
		public RGNDATA rgnData;
	}
}
