/*
 * Holds a chart layout record made of a header, a checksum, one flag bit, a top-left and
 * bottom-right pair of 16-bit coordinates, four layout modes and four doubles. It can be loaded
 * from a BinaryReader or from a byte array at an offset, and both read paths take the same 56
 * bytes after the header, in the same order. Only the stream form can be written back, because the
 * byte-array Write always throws. Size reads the header's length, so the header must be set before
 * Size is used.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record CrtLayout12A.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class CrtLayout12A : IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		#region Fields
		/// <summary>
		/// Created afresh on every read. Write skips it when it is null, but Size needs it to be
		/// set.
		/// </summary>
		private FrtHeader _frtHeader;

		private int _dwCheckSum;

		/// <summary>
		/// Only bit 0 of the 16-bit flags word is kept. The other 15 bits are dropped on read and
		/// written back as zero.
		/// </summary>
		private byte _fLayoutTargetInner; //int _fLayoutTargetInner:1

		private short _xTL;

		private short _yTL;

		private short _xBR;

		private short _yBR;

		/// <summary>
		/// The four mode fields are cast from raw 16-bit values, so a value the enum does not name
		/// is still stored and written back unchanged.
		/// </summary>
		private CrtLayout12Mode _wXMode;

		private CrtLayout12Mode _wYMode;

		private CrtLayout12Mode _wWidthMode;

		private CrtLayout12Mode _wHeightMode;

		private double _x;

		private double _y;

		private double _dx;

		private double _dy;
		#endregion

		#region Public Properties
		/// <summary>
		/// FrtHeader
		/// </summary>
		public FrtHeader frtHeader
		{
			get { return this._frtHeader; }
			set { this._frtHeader = value; }
		}

		/// <summary>
		/// dwCheckSum
		/// </summary>
		public int dwCheckSum
		{
			get { return this._dwCheckSum; }
			set { this._dwCheckSum = value; }
		}

		/// <summary>
		/// fLayoutTargetInner
		/// </summary>
		public byte fLayoutTargetInner
		{
			get { return this._fLayoutTargetInner; }
			set { this._fLayoutTargetInner = value; }
		}

		/// <summary>
		/// xTL
		/// </summary>
		public short xTL
		{
			get { return this._xTL; }
			set { this._xTL = value; }
		}

		/// <summary>
		/// yTL
		/// </summary>
		public short yTL
		{
			get { return this._yTL; }
			set { this._yTL = value; }
		}

		/// <summary>
		/// xBR
		/// </summary>
		public short xBR
		{
			get { return this._xBR; }
			set { this._xBR = value; }
		}

		/// <summary>
		/// yBR
		/// </summary>
		public short yBR
		{
			get { return this._yBR; }
			set { this._yBR = value; }
		}

		/// <summary>
		/// wXMode
		/// </summary>
		public CrtLayout12Mode wXMode
		{
			get { return this._wXMode; }
			set { this._wXMode = value; }
		}

		/// <summary>
		/// wYMode
		/// </summary>
		public CrtLayout12Mode wYMode
		{
			get { return this._wYMode; }
			set { this._wYMode = value; }
		}

		/// <summary>
		/// wWidthMode
		/// </summary>
		public CrtLayout12Mode wWidthMode
		{
			get { return this._wWidthMode; }
			set { this._wWidthMode = value; }
		}

		/// <summary>
		/// wHeightMode
		/// </summary>
		public CrtLayout12Mode wHeightMode
		{
			get { return this._wHeightMode; }
			set { this._wHeightMode = value; }
		}

		/// <summary>
		/// x
		/// </summary>
		public double x
		{
			get { return this._x; }
			set { this._x = value; }
		}

		/// <summary>
		/// y
		/// </summary>
		public double y
		{
			get { return this._y; }
			set { this._y = value; }
		}

		/// <summary>
		/// dx
		/// </summary>
		public double dx
		{
			get { return this._dx; }
			set { this._dx = value; }
		}

		/// <summary>
		/// dy
		/// </summary>
		public double dy
		{
			get { return this._dy; }
			set { this._dy = value; }
		}


		#endregion

		#region IBiff8Structure Methods
		/// <summary>
		/// Reads a CrtLayout12A Structure from the stream.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			this._frtHeader = new FrtHeader();
			this._frtHeader.Read(reader);
			this._dwCheckSum = reader.ReadInt32();
			// The flags word is read whole and then masked to bit 0, so 0x0003 gives 1.
			short s = reader.ReadInt16();
			this._fLayoutTargetInner = (byte)(s & 0x0001);
			this._xTL = reader.ReadInt16();
			this._yTL = reader.ReadInt16();
			this._xBR = reader.ReadInt16();
			this._yBR = reader.ReadInt16();
			this._wXMode = (CrtLayout12Mode)(reader.ReadInt16());
			this._wYMode = (CrtLayout12Mode)(reader.ReadInt16());
			this._wWidthMode = (CrtLayout12Mode)(reader.ReadInt16());
			this._wHeightMode = (CrtLayout12Mode)(reader.ReadInt16());
			this._x = reader.ReadDouble();	
			this._y = reader.ReadDouble();
            this._dx = reader.ReadDouble();
            // dy is the last value. The reserved short after it is read and thrown away so that
            // the stream ends at the end of the record.
            this._dy = reader.ReadDouble();
			//Reserved
			reader.ReadInt16();
		}

		/// <summary>
		/// Writes a CrtLayout12A Structure to the stream.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// A null header writes nothing, so the output then starts with the checksum.
			if (this._frtHeader != null)
			{
				this._frtHeader.Write(writer);
			}
			writer.Write(this._dwCheckSum);
			// The one-byte flag is widened to a 16-bit word to match the two bytes that Read
			// takes.
			writer.Write((short)this._fLayoutTargetInner);
			writer.Write(this._xTL);
			writer.Write(this._yTL);
			writer.Write(this._xBR);
			writer.Write(this._yBR);
			writer.Write((short)this._wXMode);
			writer.Write((short)this._wYMode);
			writer.Write((short)this._wWidthMode);
			writer.Write((short)this._wHeightMode);
			writer.Write(this._x);
			writer.Write(this._y);
			writer.Write(this._dx);
			// dy is followed by a zero reserved short, which matches the two bytes that Read
			// skips.
			writer.Write(this._dy);
			//Reserved
			writer.Write((short)0);
		}

		/// <summary>
		/// Reads CrtLayout12A from a byte array.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		public int Read(byte[] buffer, int offset)
		{
			this._frtHeader = new FrtHeader();
			offset = this._frtHeader.Read(buffer, offset);
			// The 32-bit value is built low byte first, so bytes 0x78, 0x56, 0x34, 0x12 give
			// 0x12345678. Each offset++ advances one byte, so the checksum moves the offset by 4
			// and each short below moves it by 2.
			this._dwCheckSum = ((buffer[offset++]) | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
			// Shorts are built low byte first and then cast, so bytes 0xFF, 0xFF give -1, the same
			// result as ReadInt16.
			short s = (short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._fLayoutTargetInner = (byte)(s & 0x0001);
			this._xTL = (short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._yTL = (short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._xBR = (short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._yBR = (short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._wXMode = (CrtLayout12Mode)(short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._wYMode = (CrtLayout12Mode)(short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._wWidthMode = (CrtLayout12Mode)(short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._wHeightMode = (CrtLayout12Mode)(short)(((buffer[offset++])) + ((buffer[offset++]) << 8));
			this._x = BitConverter.ToDouble(buffer, offset);
			offset += 8;
			this._y = BitConverter.ToDouble(buffer, offset);
			offset += 8;
			this._dx = BitConverter.ToDouble(buffer, offset);
			offset += 8;
			// dy is read without advancing. The step after it adds 10, which is dy's 8 bytes plus
			// the 2 reserved bytes, so the returned offset lands just past the record.
			this._dy = BitConverter.ToDouble(buffer, offset);
			//Skip To Next
			offset += 10;
			return offset;
		}

		/// <summary>
		/// Writes CrtLayout12A to a byte array.
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		/// <exception cref="NotSupportedException">Should not use this method.</exception>
		public int Write(byte[] buffer, int offset)
		{
			// Only the stream Write serializes this record. A caller that writes into a byte array
			// gets NotSupportedException.
			throw new NotSupportedException();
		}
	
		/// <summary>
		/// Returns BiffRec.CRTLAYOUT12A
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.CRTLAYOUT12A; }	
		}

		/// <summary>
		/// Returns the length of the structure.
		/// </summary>
		public int Size
		{
			get 
			{
				// This is the header length plus 56: 4 for the checksum, 18 for nine 2-byte fields
				// (flags, four coordinates and four modes), 32 for four doubles, and 2 reserved
				// bytes. It dereferences the header, so it needs a prior Read or an assigned
				// header.
				return this._frtHeader.Size + 4 + 2 + 2 + 2 + 2 + 2 + 2 + 2 + 2 + 2 + (sizeof(double) * 4) + 2;
			}
		}
		#endregion
	}
}
