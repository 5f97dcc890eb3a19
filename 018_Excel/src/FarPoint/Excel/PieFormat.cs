/*
 * Holds one signed 16-bit value and reads or writes it as the whole 2-byte body.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for PieFormat.
	/// </summary>
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class PieFormat : IBiff8Structure
	{
		/// <summary>
		/// Copied to and from the stream unchanged, with no range check.
		/// </summary>
		short pcExplode_;
		#region Properties
		public short pcExplode {
			get { return pcExplode_; }
			set { pcExplode_ = value; }
		}
		#endregion

		#region methods
		public void Read(BinaryReader reader)
		{
			pcExplode_ = reader.ReadInt16();
		}
		public void Write(BinaryWriter writer)
		{
			writer.Write(pcExplode_);
		}
		#endregion
		#region IBiff8Structure Members

		public BiffRec Type
		{
			get { return BiffRec.PIEFORMAT ; }
		}

		public int Size
		{
			get { return 2; }
		}

		#endregion
	}
}
