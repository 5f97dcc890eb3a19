using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// 2.4.102 EOF
	/// Terminates either a substream or the global portion of the Workbook stream.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class EOF : IBiff8Structure 
	{
		#region IBiff8Structure Members

		/// <summary>
		/// EOF does not have a specific payload to read. So it is an empty method.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{//Read
			//just terminates something
		}

		/// <summary>
		/// EOF does not have a specific payload to save. So it is an empty method.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{//Write
			//just terminates something
		}

		/// <summary>
		/// Type of EOF record.
		/// </summary>
		public BiffRec Type
		{
			// Only the record type matters; it carries no payload.
			get { return BiffRec.EOF; }
		}

		/// <summary>
		/// Gets the size of the EOF. 
		/// </summary>
		public Int32 Size
		{
			// Zero-length body, matching the empty Read and Write.
			get { return 0; }
		}

		#endregion

	}
}
