using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region ExtNameParsedFormula

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies an ExtNameParsedFormula structure.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class ExtNameParsedFormula : IBiff8Structure
	{
		#region Field

		private ushort _cb;
		private byte _extPtg;
		private IBiff8Structure _val;

		#endregion


		#region Property

		/// <summary>
		/// Gets or sets the length, in bytes, of this ExtNameParsedFormula. This value MUST be either 0x0000 or 0x0005. If value is 0x0000, then structure have nothing else than cb.
		/// </summary>
		public ushort cb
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
		/// Gets or sets the subtype of this structure.
		/// </summary>
		public byte extPtg
		{
			get
			{
				return this._extPtg;
			}
			set
			{
				this._extPtg = value;
			}
		}

		/// <summary>
		/// Gets or sets the structure which is described by extPtg.
		/// </summary>
		public IBiff8Structure val
		{
			get
			{
				return this._val;
			}
			set
			{
				this._val = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="ExtNameParsedFormula"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			cb = reader.ReadUInt16();
			// A cb of zero means the structure is only the 2-byte length, and nothing more is
			// read.
			if ( cb > 0 )
			{
				extPtg = reader.ReadByte();
				// An extPtg value that is not listed leaves val unset from this read, so val.Read
				// below then uses whatever val already held.
				switch ( extPtg )
				{
					case 0x3A:
						val = new ExtPtgRef3D();
						break;
					case 0x3B:
						val = new ExtPtgArea3D();
						break;
					case 0x3C:
						val = new ExtPtgRefErr3D();
						break;
					case 0x3D:
						val = new ExtPtgAreaErr3D();
						break;
					case 0x1C:
						val = new ExtPtgErr();
						break;
				}
				val.Read( reader );
			}
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="ExtNameParsedFormula"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this.cb );
			// Writing relies on cb, not on val, so a zero cb drops any val that has been set.
			if ( this.cb > 0 )
			{
				writer.Write( this.extPtg );
				this.val.Write( writer );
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
				if ( cb == 0 ) return 2; // Only cb
				// The 3 bytes are the 2-byte cb and the 1-byte extPtg.
				return 3 + val.Size; // cb + extPtg
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
