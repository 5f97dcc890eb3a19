namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines the mapping mode in the playback device context.
	/// </summary>
	internal class EMR_SETMAPMODE : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the mapping mode.
		/// </summary>
		public uint iMode;
	}
}
