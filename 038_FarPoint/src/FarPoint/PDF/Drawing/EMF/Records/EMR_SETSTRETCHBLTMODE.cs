namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines bitmap stretching mode in the playback device context. 
	/// </summary>
	internal class EMR_SETSTRETCHBLTMODE : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the bitmap stretching mode.
		/// </summary>
		public uint iMode;
	}
}
