namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A structure that reads itself from EMF record data, so Record.Read can fill fields of its
	/// type.
	/// </summary>
	internal interface IRecordField
	{
		/// <summary>
		/// Reads the structure at pos and returns the count of bytes read.
		/// </summary>
		int Read(byte[] buf, int pos, int len);
	}
}
