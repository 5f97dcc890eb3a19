using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FrtHeaderOld

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a Future Record Type record header for a pre-BIFF8 file.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FrtHeaderOld : IBiff8Structure
	{
		#region Field

		private ushort _rt;
		private FrtFlags _grbitFrt;

		#endregion


		#region Property

		/// <summary>
		/// Gets or sets an unsigned integer that specifies the record type. This value must match the value in the record BIFF header.
		/// </summary>
		public ushort rt
		{
			get
			{
				return this._rt;
			}
			set
			{
				// A ushort can never fail this check, so the setter never throws.
				if(value < 0 || value>65535)
					throw new System.ArgumentOutOfRangeException( "FrtHeaderOld-rt" );
				
				this._rt = value;
			}
		}

		/// <summary>
		/// Gets or sets a FrtFlags that specifies flags that can be present on any FRT record.
		/// </summary>
		public FrtFlags grbitFrt
		{
			get
			{
				return this._grbitFrt;
			}
			set
			{
				this._grbitFrt = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FrtHeaderOld"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._rt = reader.ReadUInt16();
			this._grbitFrt = new FrtFlags();
			this._grbitFrt.Read( reader );
		}

		internal int ReadFromBuffer( byte[] buffer, int offset )
		{
			// The two bytes are joined as little-endian, low byte first, no matter which machine
			// runs it.
			this._rt = (ushort ) ( buffer[ offset++ ] | buffer[ offset++ ] << 8 );
			this._grbitFrt = new FrtFlags();
			return this._grbitFrt.ReadFromBuffer( buffer, offset );
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FrtHeaderOld"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this._rt );
			if ( this._grbitFrt != null )
			{
				this._grbitFrt.Write( writer );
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
				// The size is fixed at 4 and does not depend on whether grbitFrt is set.
				return 2 + new FrtFlags().Size;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
