namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Specifies the logical palette to be selected into the playback device context.
	/// </summary>
	internal class EMR_SELECTPALETTE : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the index for an object definition in the EMF object table
		/// that corresponds to the logical palette to select.
		/// <para>If the value is zero or less than zero, then the default palette it selected.</para>
		/// </summary>
		public uint ihPal;
	}
}
