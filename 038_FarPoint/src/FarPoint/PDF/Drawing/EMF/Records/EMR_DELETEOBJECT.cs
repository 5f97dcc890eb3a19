namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Deletes a graphics object from the EMF object table.
	/// </summary>
	internal class EMR_DELETEOBJECT : Record
	{
		/// <summary>
		/// A 32-bit unsigned integer that defines the index of the object to be deleted.
		/// </summary>
		public uint ihObject;
	}
}
