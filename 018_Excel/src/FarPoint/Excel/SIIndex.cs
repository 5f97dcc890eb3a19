using System;
using System.IO;


namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record SiIndex.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class SIIndex : IBiff8Structure
	{
		#region Fields

		/// <summary>
		/// The record is a single unsigned 16-bit count, so it ranges from 0 to 65535.
		/// </summary>
		private ushort _numIndex;

		#endregion Fields

		#region Properties
		/// <summary>
		/// An Unsigned Short explaining how many items to index in the Shared String Table
		/// </summary>
		public ushort numIndex
		{
			get { return this._numIndex; }
			set { this._numIndex = value; }
		}
	

		#endregion Properties

		#region IBiff8Structure Methods
		/// <summary>
		/// Reads SiIndex from a stream.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// The value is read unsigned, so counts above 32767 stay positive.
			this._numIndex = reader.ReadUInt16();
		}

		/// <summary>
		/// Writes SiIndex to a stream.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(this._numIndex);
		}
	
		/// <summary>
		/// Returns BiffRec.SIINDEX
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.SIINDEX; }	
		}

		/// <summary>
		/// Returns the length of the structure.
		/// </summary>
		public int Size
		{
			get 
			{
				// Fixed at 2 bytes: one ushort with no reserved data.
				return 2;
			}
		}
		#endregion IBiff8Structure Methods		
		
	}
}
