using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record Blank.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class Blank : IBiff8Structure
	{
		#region Fields

		private Cell _cellField;

		#endregion Fields

		#region Properties
		/// <summary>
		/// 
		/// </summary>
		public Cell CellField
		{
			get { return this._cellField; }
			set { this._cellField = value; }
		}
	

		#endregion Properties

		#region IBiff8Structure Methods
		/// <summary>
		/// Reads Blank from a stream.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// The record is only the cell header, with no value bytes after it.
			this._cellField = new Cell();
			this._cellField.Read(reader);
		}

		/// <summary>
		/// Writes Blank to a stream.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// A null cell writes nothing at all.
			if (this._cellField != null)
			{
				this._cellField.Write(writer);
			}
		}
	
		/// <summary>
		/// Returns BiffRec.BLANK
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.BLANK; }	
		}

		/// <summary>
		/// Returns the length of the structure.
		/// </summary>
		public int Size
		{
			get 
			{
				// Throws when CellField is null.
				return this._cellField.Size;
			}
		}
		#endregion IBiff8Structure Methods	
	}
}
