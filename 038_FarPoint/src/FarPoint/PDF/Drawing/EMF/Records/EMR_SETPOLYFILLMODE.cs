namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Defines the polygon fill mode for GDI fill operations.
	/// </summary>
	internal class EMR_SETPOLYFILLMODE : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the mode.
		/// </summary>
		public uint iMode;
	}
}
