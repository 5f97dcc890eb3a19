/*
 * Holds one CMYK JPEG picture record: a record header, one or two 16-byte identifiers, a one-byte
 * tag and the raw picture bytes. Both Read overloads follow the same path. They read the header,
 * use its recInstance to decide whether a second identifier follows, and take recLen minus the
 * fixed fields as the picture length. CheckedDataSize checks that length before the bytes are
 * copied. Write goes the other way and recomputes recLen from Size, so whether rgbUid2 is null has
 * to agree with recInstance for the record to read back the same way.
 */
using System;

namespace FarPoint.Excel
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class OfficeArtBlipCMYKJPEG : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		/// <summary>
		/// Set by either Read overload. Write needs it to be non-null, because it changes recType
		/// and recLen on the existing object rather than creating a new one.
		/// </summary>
		private OfficeArtRecordHeader _rh;
		private byte[] _rgbUid1;
		/// <summary>
		/// Null unless the record carries a second identifier. Size and Write test this null to
		/// choose between the 25-byte and 41-byte fixed layout.
		/// </summary>
		private byte[] _rgbUid2;
		private byte _tag;
		private byte[] _BLIPFileData;

		#region Constructor

		/// <summary>
		/// default constructor
		/// </summary>
		public OfficeArtBlipCMYKJPEG()
		{
		}

		#endregion

		#region Property

		/// <summary>
		/// record header
		/// </summary>
		public OfficeArtRecordHeader RecordHeader
		{
			get {return this._rh;}
			set {this._rh = value;}
		}

		/// <summary>
		/// MD4 key
		/// </summary>
		public byte[] rgbUid1
		{
			get {return this._rgbUid1;}
			set {this._rgbUid1 = value;}
		}

		/// <summary>
		/// MD4 key
		/// </summary>
		public byte[] rgbUid2
		{
			get {return this._rgbUid2;}
			set {this._rgbUid2 = value;}
		}
		
		/// <summary>
		/// tag
		/// </summary>
		public byte tag
		{
			get {return this._tag;}
			set {this._tag = value;}
		}
		public byte[] BLIPFileData
		{
			get {return this._BLIPFileData;}
			set {this._BLIPFileData = value;}
		}

		#endregion

		#region IOfficeDrawingStructure Members

		public OfficeArtRecordType OfficeDrawingType
		{
			get {return OfficeArtRecordType.BlipCMYKJPEG;}
		}

		/// <summary>
		/// read from stream
		/// </summary>
		/// <param name="reader">BinaryReader object contained stream data</param>
		public void Read( System.IO.BinaryReader reader )
		{
			uint dataLen = 0;
			RecordHeader = new OfficeArtRecordHeader();
			RecordHeader.Read( reader );

			// recInstance 0x6E2 means one identifier and 0x6E3 means two; any other value throws.
			// With recLen 117 and one identifier, dataLen is 117 - 16 - 1 = 100.
			if( RecordHeader.recInstance == 0x6E2 )
			{
				rgbUid1 = reader.ReadBytes( 16 );
				dataLen = RecordHeader.recLen - 16 - 1;
			}
			else if( RecordHeader.recInstance == 0x6E3 )
			{
				rgbUid1 = reader.ReadBytes( 16 );
				rgbUid2 = reader.ReadBytes( 16 );
				dataLen = RecordHeader.recLen - 32 - 1;
			}
			else
			{
				throw ( new Exception());
			}

			// The tag sits between the identifiers and the picture bytes, so it must be read
			// before the picture.
			tag = reader.ReadByte();

			System.IO.Stream stream = reader.BaseStream;
			// On a seekable stream the remaining byte count caps the picture length. Otherwise
			// only the int range caps it, and ReadBytes may return fewer bytes than asked for at
			// end of stream.
			long available = stream.CanSeek ? stream.Length - stream.Position : int.MaxValue;
			BLIPFileData = reader.ReadBytes( CheckedDataSize( RecordHeader.recLen, dataLen, available ) );
		}

		/// <summary>
		/// Does the same parse over a byte array from index. It returns the index just past the
		/// picture bytes so the caller can go on to the next record.
		/// </summary>
		int IBiff8StructureOptimizedSupport.Read( byte[] data, int index )
		{
			uint dataLen = 0;
			RecordHeader = new OfficeArtRecordHeader();
			index = RecordHeader.Read(data, index);

			if( RecordHeader.recInstance == 0x6E2 )
			{
				rgbUid1 = new byte[16];
				Array.Copy(data,index,rgbUid1,0,16);
				index += 16;
				dataLen = RecordHeader.recLen - 16 - 1;
			}
			else if( RecordHeader.recInstance == 0x6E3 )
			{
				rgbUid1 = new byte[16];
				Array.Copy(data,index,rgbUid1,0,16);
				index += 16;
				rgbUid2 = new byte[16];
				Array.Copy(data,index,rgbUid2,0,16);
				index += 16;
				dataLen = RecordHeader.recLen - 32 - 1;
			}
			else
			{
				throw ( new Exception());
			}

			tag = data[index++];

			int size = CheckedDataSize( RecordHeader.recLen, dataLen, data.Length - index );
			BLIPFileData = new byte[size];
			Array.Copy(data,index,BLIPFileData,0,size);
			index += size;

			return index;
		}

		/// <summary>
		/// Writing into a byte array is not supported by this record; only the stream Write
		/// serializes it.
		/// </summary>
		int IBiff8StructureOptimizedSupport.Write( byte[] data, int index )
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Rejects a length above recLen or above the bytes available. dataLen is unsigned, so a
		/// recLen smaller than the fixed part (say 10 with one identifier) wraps to a huge value,
		/// which the first test catches. The int cast is therefore only reached for values that
		/// fit.
		/// </summary>
		private static int CheckedDataSize( uint recLen, uint dataLen, long available )
		{
			if( dataLen > recLen || dataLen > Math.Min( available, int.MaxValue ) )
				throw ( new Exception());
			return (int)dataLen;
		}

		/// <summary>
		/// write to stream
		/// </summary>
		/// <param name="writer">BinaryWriter object for write</param>
		public void Write( System.IO.BinaryWriter writer )
		{
			RecordHeader.recType = OfficeDrawingType;
			// recLen counts everything after the 8-byte header. With 100 picture bytes and one
			// identifier, Size is 125 and recLen is 117. recInstance is left as it was read or
			// set.
			RecordHeader.recLen = (uint)(this.Size - 8);
			RecordHeader.Write( writer );

			writer.Write( this.rgbUid1 );
			if( rgbUid2 != null )
				writer.Write( this.rgbUid2 );

			writer.Write( this.tag );
			writer.Write(this.BLIPFileData );
		}

		#endregion

		#region IBiff8Structure Members

		/// <summary>
		/// Gets structure of this object type.
		/// </summary>
		public BiffRec Type
		{
			get {return BiffRec.NOTAVAILABLE;}
		}

		/// <summary>
		/// optimize size
		/// </summary>
		public int Size
		{
			// Adds 8 header bytes, 16 for one identifier and 1 tag byte to get 25, and 16 more
			// when rgbUid2 is present. BLIPFileData must be set or the Length access fails.
			get
			{
				// 2+2+4+16+1+length
				if( rgbUid2 == null )
					return 25+this.BLIPFileData.Length;
				else
					return (41+this.BLIPFileData.Length);
			}
		}

		#endregion
	}
}
