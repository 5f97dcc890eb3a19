using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region PictFmlaKey

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Contains information about a PictFmla structure.
	/// </summary>
	[CLSCompliant(false),EditorBrowsable( EditorBrowsableState.Never )]
	public class PictFmlaKey : IBiff8Structure
	{
		#region Field

		private uint _cbKey;
		private byte[] _keyBuf;
		private ObjFmla _fmlaLinkedCell;
		private ObjFmla _fmlaListFillRange;

		#endregion


		#region Property

		/// <summary>
		/// Gets or sets the length, in bytes, of the keyBuf field.
		/// </summary>
		public System.UInt32 cbKey
		{
			get
			{
				return this._cbKey;
			}
			set
			{
				this._cbKey = value;
			}
		}

		/// <summary>
		/// Gets or sets an opaque data block that uniquely identifies the control in all workbooks.
		/// </summary>
		public byte[] keyBuf
		{
			get
			{
				return this._keyBuf;
			}
			set
			{
				this._keyBuf = value;
			}
		}

		/// <summary>
		/// Gets or sets an ObjFmla structure that specifies a formula that links the property value for the control to a single cell.
		/// </summary>
		public ObjFmla fmlaLinkedCell
		{
			get
			{
				return this._fmlaLinkedCell;
			}
			set
			{
				this._fmlaLinkedCell = value;
			}
		}

		/// <summary>
		/// Gets or sets an ObjFmla structure that specifies a formula that links the property value for the control to a range of cells.
		/// </summary>
		public ObjFmla fmlaListFillRange
		{
			get
			{
				return this._fmlaListFillRange;
			}
			set
			{
				this._fmlaListFillRange = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="PictFmlaKey"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this.cbKey = reader.ReadUInt32();
			// cbKey is read as unsigned and cast to int before being used as a byte count for
			// keyBuf.
			this.keyBuf = reader.ReadBytes( (int)this.cbKey );
			// Both formulas are always present after keyBuf and are read as parts of a FtPictFmla,
			// so each may carry embed info.
			this.fmlaLinkedCell = new ObjFmla( true );
			this.fmlaLinkedCell.Read( reader );
			this.fmlaListFillRange = new ObjFmla( true );
			this.fmlaListFillRange.Read( reader );
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="PictFmlaKey"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// cbKey is written as stored and is not recomputed, so it must equal keyBuf.Length or
			// the key cannot be read back.
			writer.Write( this.cbKey );
			writer.Write( this.keyBuf );
			this.fmlaLinkedCell.Write( writer );
			this.fmlaListFillRange.Write( writer );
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
		public System.Int32 Size
		{
			get
			{
				// 4 counts the cbKey field; keyBuf and both formulas must be non-null.
				return 4 + this.keyBuf.Length + this.fmlaLinkedCell.Size + this.fmlaListFillRange.Size;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
