using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FrtFlags

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies flags that can be present on any Future Record Type record.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FrtFlags : IBiff8Structure
	{
		#region Field

		private bool	_fFrtRef;
		private bool	_fFrtAlert;

		#endregion


		#region Property

		/// <summary>
		/// A bit that specifies whether this FRT record is a reference. If this bit is 1, then the record is a reference, otherwise the record is not a reference.
		/// </summary>
		public bool fFrtRef
		{
			get
			{
				return this._fFrtRef;
			}
			set
			{
				this._fFrtRef = value;
			}
		}

		/// <summary>
		/// A bit that specifies whether this FRT record SHOULD prompt the user to recalculate formulas on the sheet when updating the references in this record. A value of 1 provides the prompt. A value of 0 specifies that no prompt occurs.
		/// </summary>
		public bool fFrtAlert
		{
			get
			{
				return this._fFrtAlert;
			}
			set
			{
				this._fFrtAlert = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FrtFlags"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			ushort word = reader.ReadUInt16();
			// Bit 15 sits at the top of a ushort, so shifting right by 15 leaves only that bit,
			// and no mask is needed.
			this._fFrtRef = ( ( word >> 15 ) == 1 );
			// Bit 14 must be masked after the shift because bit 15 may also be set. Every other
			// bit is dropped on read.
			this._fFrtAlert = ( ( ( word >> 14 ) & 0x0001 ) == 1 );
		}

		internal int ReadFromBuffer( byte[] buffer, int offset )
		{
			// The word is little-endian; the returned offset points past its 2 bytes.
			ushort word = (ushort )( buffer[ offset++ ] | buffer[ offset++ ] << 8 );
			this._fFrtRef = ( ( word >> 15 ) == 1 );
			this._fFrtAlert = ( ( ( word >> 14 ) & 0x0001 ) == 1 );
			return offset;
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FrtFlags"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// Only bits 15 and 14 are written; all other bits are always zero.
			ushort word = (ushort)( ( this._fFrtRef == true ? 0x1 : 0x0 ) << 15 );
			word = (ushort)( word | ( ( this._fFrtAlert == true ? 0x1 : 0x0 ) << 14 ) );
			writer.Write( word );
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
				return( 2 );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
