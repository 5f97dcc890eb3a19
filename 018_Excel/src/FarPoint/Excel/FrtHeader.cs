using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FrtHeader

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a Future Record Type record header.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FrtHeader : IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		#region Field

		private ushort _rt;
		private FrtFlags _grbitFrt;
		private double _reserved;

		#endregion


		#region Property

		/// <summary>
		/// An unsigned integer that specifies the record type. This value must match the value in the record BIFF header.
		/// </summary>
		public ushort rt
		{
			get
			{
				return this._rt;
			}
			set
			{
				this._rt = value;
			}
		}

		/// <summary>
		/// A FrtFlags that specifies flags that can be present on any FRT record.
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

		/// <summary>
		/// A 64-bit double-precision floating-point number that MUST be 0x0000000000000000 when written and MUST be ignored when read.
		/// </summary>
		public double reserved
		{
			get
			{
				return this._reserved;
			}
			set
			{
				this._reserved = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FrtHeader"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._rt = reader.ReadUInt16();
			this._grbitFrt = new FrtFlags();
			this._grbitFrt.Read( reader );
			// The reserved double is kept as read and written back as is, so a non-zero value read
			// from a file survives a round trip.
			this._reserved = reader.ReadDouble();
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FrtHeader"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this._rt );
			this._grbitFrt.Write( writer );
			writer.Write( this._reserved );
		}
		#endregion
		
		#region IBiff8StructureOptimizedSupport member

		/// <summary>
		/// Reads the same 12 bytes as the stream version, straight from a buffer, and returns the
		/// offset just past them.
		/// </summary>
		public int Read( byte[] buffer, int offset )
		{
			// BitConverter uses the machine's byte order, so this matches the little-endian stream
			// form only on little-endian hosts.
			this._rt = BitConverter.ToUInt16( buffer, offset );
			offset += 2;
			this._grbitFrt = new FrtFlags();
			offset = this._grbitFrt.ReadFromBuffer( buffer, offset );
			this._reserved = System.BitConverter.ToDouble( buffer, offset );
			offset += 8;
			return offset;
		}

		public int Write( byte[] buffer, int offset )
		{
			// Writing to a buffer is not supported; only the stream form can be written.
			throw new NotSupportedException();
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
				// 2 for rt, plus 2 for the flags, plus 8 for the reserved double.
				return 12;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
