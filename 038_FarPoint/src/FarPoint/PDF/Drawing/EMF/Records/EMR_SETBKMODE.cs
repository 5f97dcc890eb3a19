namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines the background mix mode in the playback device context.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The background mix mode is used with text, hatched brushes, 
	/// and pen styles that are not solid lines.
	/// </para>
	/// </remarks>
	internal class EMR_SETBKMODE : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the background mode.
		/// </summary>
		public uint iMode;
	}
}
