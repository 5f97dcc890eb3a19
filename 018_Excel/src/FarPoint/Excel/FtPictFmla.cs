using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FtPictFmla

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a formula for a linked object.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FtPictFmla : IBiff8Structure
	{

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FtPictFmla"/> class.
		/// </summary>
		/// <param name="fPrstm">Indicates whether FtPictFmla.cbBufInCtlStm is omitted and the data is stored in the Contents stream after all top-level objects. If this object is not an embedded document, the value of this field is FALSE.</param>
		/// <param name="fCtl">Indicates whether all other Obj records in this sequence are omitted. If this object is not an embedded control, the value of this field is FALSE.</param>
		public FtPictFmla( bool fPrstm, bool fCtl )
		{
			this.fPrstm = fPrstm;
			this.fCtl = fCtl;
		}

		#endregion


		#region Field

		private ushort _cb;
		private ObjFmla _fmla;
		private uint _lPosInCtlStm;
		private uint _cbBufInCtlStm;
		private PictFmlaKey _key;
		private bool _fPrstm;
		private bool _fCtl;

		#endregion


		#region Property

		/// <summary>
		/// Gets or Sets the size, in bytes, of the fmla, lPosInCtlStm, lPosInCtlStm, cbBufInCtlStm, and key fields. This value MUST be greater than or equal to 0x0009.
		/// </summary>
		public System.UInt16 cb
		{
			get
			{
				return this._cb;
			}
			set
			{
				this._cb = value;
			}
		}

		/// <summary>
		/// Gets or Sets the formula that specifies the string or Boolean value (or both) for the linked object.
		/// </summary>
		public ObjFmla fmla
		{
			get
			{
				return this._fmla;
			}
			set
			{
				this._fmla = value;
			}
		}

		/// <summary>
		/// Gets or Sets the position within the Contents stream of the ctlStm stream for the control specified by this object.
		/// </summary>
		public System.UInt32 lPosInCtlStm
		{
			get
			{
				return this._lPosInCtlStm;
			}
			set
			{
				this._lPosInCtlStm = value;
			}
		}

		/// <summary>
		/// Gets or Sets the length, in bytes, of the data in the Contents stream for the object specified by this object.
		/// </summary>
		public System.UInt32 cbBufInCtlStm
		{
			get
			{
				return this._cbBufInCtlStm;
			}
			set
			{
				this._cbBufInCtlStm = value;
			}
		}

		/// <summary>
		/// Gets or Sets a PictFmlaKey structure that specifies a unique identifier for this object.
		/// </summary>
		public PictFmlaKey key
		{
			get
			{
				return this._key;
			}
			set
			{
				this._key = value;
			}
		}

		/// <summary>
		/// Gets the value that indicates whether FtPictFmla.cbBufInCtlStm is omitted and the data is stored in the Contents stream after all top-level objects. If this object is not an embedded document, the value of this field is FALSE.
		/// </summary>
		public System.Boolean fPrstm
		{
			get
			{
				return this._fPrstm;
			}
			private set
			{
				this._fPrstm = value;
			}
		}

		/// <summary>
		/// Gets the value that indicates whether all other Obj records in this sequence are omitted. If this object is not an embedded control, the value of this field is FALSE.
		/// </summary>
		public System.Boolean fCtl
		{
			get
			{
				return this._fCtl;
			}
			private set
			{
				this._fCtl = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FtPictFmla"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// The ft value is read only to move past it; Write always emits 0x0009 in its place.
			ushort ft = reader.ReadUInt16();
			this.cb = reader.ReadUInt16();
			int pos = 0;
			if ( cb > pos )
			{
				// The nested ObjFmla is built as part of a FtPictFmla, so it may also read embed
				// info.
				this.fmla = new ObjFmla( true );
				this.fmla.Read( reader );
				// The 2 is the cbFmla field itself, which its own count does not include.
				pos += this.fmla.cbFmla + 2;
			}

			// lPosInCtlStm is present only when the formula starts with a PtgTbl or its first
			// RgceVar byte is 0x02, and only while cb still has bytes left.
			if ( this.cb > pos && this.fmla != null && this.fmla.fmla != null
				&& ( ( this.fmla.fmla.rgce != null && this.fmla.fmla.rgce.Length > 0 && this.fmla.fmla.rgce[ 0 ] is PtgTbl )
					  || ( this.fmla.fmla.RgceVar != null && this.fmla.fmla.RgceVar.Length > 0 && this.fmla.fmla.RgceVar[ 0 ] == 0x02 ) ) )
			{
				this.lPosInCtlStm = reader.ReadUInt32();
				pos += 4;
			}

			// The fPrstm and fCtl flags come from the constructor, not from the stream, so the
			// caller must pass the same values for reading and for writing.
			if ( this.cb > pos && fPrstm )
			{
				this.cbBufInCtlStm = reader.ReadUInt32();
				pos += 4;
			}

			if ( this.cb > pos && fCtl )
			{
				this.key = new PictFmlaKey();
				this.key.Read( reader );
				pos += this.key.Size;
			}
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FtPictFmla"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// The ft value is always 0x0009, whatever was read.
			writer.Write( (ushort)0x0009 );
			// cb excludes the 4 bytes of ft and cb, so it must be taken from Size before any field
			// is written.
			this.cb = (ushort)( this.Size - 4 );
			writer.Write( this.cb );
			if ( this.fmla != null ) this.fmla.Write( writer );

			// This condition must stay the same as the ones in Read and Size, or the cb that is
			// written will not match the bytes that follow it.
			if ( this.fmla != null && this.fmla.fmla != null
				&& ( ( this.fmla.fmla.rgce != null && this.fmla.fmla.rgce.Length > 0 && this.fmla.fmla.rgce[ 0 ] is PtgTbl )
					  || ( this.fmla.fmla.RgceVar != null && this.fmla.fmla.RgceVar.Length > 0 && this.fmla.fmla.RgceVar[ 0 ] == 0x02 ) ) )
			{
				writer.Write( this.lPosInCtlStm );
			}

			if ( fPrstm ) writer.Write( this.cbBufInCtlStm );
			// When fCtl is true, key must already be set, or writing fails.
			if ( fCtl ) key.Write( writer );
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
				return BiffRec.NOTAVAILABLE;
			}
		}

		/// <summary>
		/// Gets the size in bytes of the structure.
		/// </summary>
		public System.Int32 Size
		{
			get
			{
				// The 4 bytes here cover ft and cb.
				int size = 4;
				if ( this.fmla != null )
				{
					size += this.fmla.Size;
					if ( this.fmla.fmla != null
						&& ( ( this.fmla.fmla.rgce != null && this.fmla.fmla.rgce.Length > 0 && this.fmla.fmla.rgce[ 0 ] is PtgTbl )
								|| ( this.fmla.fmla.RgceVar != null && this.fmla.fmla.RgceVar.Length > 0 && this.fmla.fmla.RgceVar[ 0 ] == 0x02 ) ) )
					{
						size += 4;
					}
				}
				if ( fPrstm ) size += 4;
				if ( fCtl ) size += key.Size;
				return size;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
