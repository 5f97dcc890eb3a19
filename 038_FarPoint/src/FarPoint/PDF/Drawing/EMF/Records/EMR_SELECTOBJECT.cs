namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// This records specifies a graphics object to use during a playback operation.
	/// </summary>
	internal class EMR_SELECTOBJECT : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the index for an object definition in the EMF object table.
		/// </summary>
		public uint ihObject;
	}
}
