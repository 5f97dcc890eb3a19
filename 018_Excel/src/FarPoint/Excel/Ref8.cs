using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region Ref8

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a reference to a rectangular area of cells, expressed as RwU and ColU structures. This record supports unsigned, 16-bit columns.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class Ref8 : IBiff8Structure
	{
		#region Field

		/// <summary>
		/// The four ushort fields are laid out on disk in the order rwFirst, rwLast, colFirst,
		/// colLast, 8 bytes in total.
		/// </summary>
		private ushort _rwFirst;
		private ushort _rwLast;
		private ushort _colFirst;
		private ushort _colLast;

		#endregion


		#region Property

		/// <summary>
		/// An unsigned integer that specifies the zero-based index of the first row in the range.
		/// </summary>
		public ushort rwFirst
		{
			get
			{
				return this._rwFirst;
			}
			set
			{
				this._rwFirst = value;
			}
		}

		/// <summary>
		/// An unsigned integer that specifies the zero-based index of the last row in the range.
		/// </summary>
		public ushort rwLast
		{
			get
			{
				return this._rwLast;
			}
			set
			{
				this._rwLast = value;
			}
		}

		/// <summary>
		/// An unsigned integer that specifies the zero-based index of the first column in the range.
		/// </summary>
		public ushort colFirst
		{
			get
			{
				return this._colFirst;
			}
			set
			{
				this._colFirst = value;
			}
		}

		/// <summary>
		/// An unsigned integer that specifies the zero-based index of the last column in the range.
		/// </summary>
		public ushort colLast
		{
			get
			{
				return this._colLast;
			}
			set
			{
				this._colLast = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="Ref8"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// The read order must match the write order below.
			this._rwFirst = reader.ReadUInt16();
			this._rwLast = reader.ReadUInt16();
			this._colFirst = reader.ReadUInt16();
			this._colLast = reader.ReadUInt16();
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="Ref8"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this._rwFirst );
			writer.Write( this._rwLast );
			writer.Write( this._colFirst );
			writer.Write( this._colLast );
		}

		#endregion


		#region IBiffStructure Implementation

		/// <summary>
		/// Gets the structure data in XLS format.
		/// </summary>
		public BiffRec Type
		{
			get
			{
				return( BiffRec.NOTAVAILABLE );
			}
		}

		/// <summary>
		/// Gets the size in bytes of the structure.
		/// </summary>
		public int Size
		{
			get
			{
				return 8;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
