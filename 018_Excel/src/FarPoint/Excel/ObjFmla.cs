using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region ObjFmla

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Represents the structure to specify a formula.
	/// </summary>
	[CLSCompliant(false),EditorBrowsable( EditorBrowsableState.Never )]
	public class ObjFmla : IBiff8Structure
	{

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjFmla"/> class.
		/// </summary>
		/// <param name="isPartOfFtPictFmla">Indicates whether this structure is embeded in a FtPictFmla structure.</param>
		public ObjFmla( System.Boolean isPartOfFtPictFmla )
		{
			IsPartOfFtPictFmla = isPartOfFtPictFmla;
		}


		#endregion


		#region Field

		private bool _isPartOfFtPictFmla;
		private ushort _cbFmla;
		private ObjectParsedFormula _fmla;
		private PictFmlaEmbedInfo _embedInfo;

		#endregion


		#region Property

		/// <summary>
		/// Indicates whether this structure is embeded in a FtPictFmla structure.
		/// </summary>
		public System.Boolean IsPartOfFtPictFmla
		{
			get
			{
				return this._isPartOfFtPictFmla;
			}
			private set
			{
				this._isPartOfFtPictFmla = value;
			}
		}

		/// <summary>
		/// Gets or sets the length, in bytes, of the rgce array plus the length, in bytes, of the embedInfo field.
		/// </summary>
		public System.UInt16 cbFmla
		{
			get
			{
				return this._cbFmla;
			}
			set
			{
				this._cbFmla = value;
			}
		}

		/// <summary>
		/// Gets or sets a ParsedFormula structure that specifies a formula.
		/// </summary>
		public ObjectParsedFormula fmla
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
		/// Gets or sets a PictFmlaEmbedInfo structure that specifies embedded file information. This field is only present if the value of the last Ptg in the rgce array is PtgTbl and the value of fmla.cce is greater than 0.
		/// </summary>
		public PictFmlaEmbedInfo embedInfo
		{
			get
			{
				return this._embedInfo;
			}
			set
			{
				this._embedInfo = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="ObjFmla"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// cbFmla counts the bytes that follow it, so a value of zero means no formula and no
			// embed info are read.
			this.cbFmla = reader.ReadUInt16();
			int pos = 0;
			if ( this.cbFmla > 0 )
			{
				this.fmla = new ObjectParsedFormula();
				this.fmla.Read( reader );
				pos += fmla.Size;
			}

			// The embed info is read only when this instance sits inside a FtPictFmla and the
			// first parsed token of the formula is a PtgTbl; a plain ObjFmla never reads it.
			if (this.IsPartOfFtPictFmla && this.fmla != null && this.fmla.rgce != null && this.fmla.rgce.Length > 0 && this.fmla.rgce[ 0 ] is PtgTbl )
			{
				this.embedInfo = new PictFmlaEmbedInfo();
				this.embedInfo.Read( reader );
				pos += this.embedInfo.Size;
			}

			// Any bytes that cbFmla declares beyond the formula and embed info are skipped, so the
			// reader ends exactly at the end of the structure.
			if ( this.cbFmla > pos )
			{
				reader.ReadBytes( this.cbFmla - pos );
			}
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="ObjFmla"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// cbFmla is recomputed from Size on every write, so a value set by the caller is
			// overwritten; it excludes the 2-byte count itself.
			this.cbFmla = (ushort)( this.Size - 2 );
			writer.Write( this.cbFmla );
			int pos = 0;
			if ( this.fmla != null )
			{
				this.fmla.Write( writer );
				pos += fmla.Size;
			}
			if ( this.embedInfo != null )
			{
				this.embedInfo.Write( writer );
				pos += this.embedInfo.Size;
			}

			// Zero bytes are written for the padding that Size adds, so the bytes written always
			// equal Size.
			if ( pos < cbFmla ) writer.Write( new byte[ cbFmla - pos ] );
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
			// Example: a 2-byte count plus a 7-byte formula gives 9, which is padded to 10 so the
			// structure always has an even length.
			get
			{
				int size = 2; //cbFmla
				if ( this.fmla != null ) size += this.fmla.Size;
				if ( this.embedInfo != null ) size += this.embedInfo.Size;
				if ( size % 2 == 1 ) size++;
				return size;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
