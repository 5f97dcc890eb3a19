using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FontInFo

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Work with a record that identify a font record. 
	/// Specifies an unsigned integer that specifies the base font used for rendering the associated object.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FontInFo : IBiff8Structure
	{
		#region Field

		private byte _fScaled;
		private FontIndex _ifnt;

		#endregion


		#region Property

		/// <summary>
		/// When set, the font MUST be scaled with the height of the embedded object's parent window.
		/// </summary>
		public byte fScaled
		{
			get{ return _fScaled; }
			set{ _fScaled = value; }
		}

		/// <summary>
		/// Index of FONT record.
		/// </summary>
		public FontIndex ifnt
		{
			get{ return _ifnt; }
			set{ _ifnt = value; }
		}

		#endregion


		#region IBiff8Structure Implementation
		
		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FontInFo"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// Only bit 0 of the first word is kept; the other 15 bits are dropped and written back
			// as zero.
			this._fScaled = (byte)( reader.ReadUInt16() & 0x0001 );
			this._ifnt = new FontIndex();
			this._ifnt.Read( reader );
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FontInFo"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( (ushort)this._fScaled );
			// When ifnt is null its bytes are left out, but Size still counts them.
			if ( this._ifnt != null )
			{
				this._ifnt.Write( writer );
			}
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
				return( 2 + new FontIndex().Size );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
