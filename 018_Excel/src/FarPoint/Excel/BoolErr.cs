using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record BoolErr.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class BoolErr : IBiff8Structure
	{
		#region Fields

		private Cell _cellField;

		private Bes _bes;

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

		/// <summary>
		/// 
		/// </summary>
		public Bes BoolOrError
		{
			get { return this._bes; }
			set { this._bes = value; }
		}	

		#endregion Properties

		#region IBiff8Structure Methods
		/// <summary>
		/// Reads BoolErr form a stream.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// A fresh Cell and Bes are created on every read, replacing any values set earlier.
			this._cellField = new Cell();
			this._cellField.Read(reader);
			this.BoolOrError = new Bes();
			this.BoolOrError.Read(reader);
		}

		/// <summary>
		/// Writes BoolErr to a stream.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// Null parts are skipped when writing, so the written length can then fall below Size.
			if (this._cellField != null)
			{
				this._cellField.Write(writer);
			}
			if (this.BoolOrError != null)
			{
				this.BoolOrError.Write(writer);
			}
		}
	
		/// <summary>
		/// Returns BiffRec.BOOLERR
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.BOOLERR; }	
		}

		/// <summary>
		/// Returns the length of the structure.
		/// </summary>
		public int Size
		{
			get 
			{
				// Throws if either part is null; call this only after Read or after both
				// properties are set.
				return this._cellField.Size + this.BoolOrError.Size;
			}
		}
		#endregion IBiff8Structure Methods
	}
}
