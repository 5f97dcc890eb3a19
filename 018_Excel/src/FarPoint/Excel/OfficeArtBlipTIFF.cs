/*
 * Reads and writes one record carrying an opaque byte block: an 8-byte header, one or two 16-byte
 * digests, a tag byte and the data. Reading starts with the header, whose recInstance picks the
 * one- or two-digest layout, and whose recLen minus the fixed bytes gives the data length. For
 * writing, Size adds up what is present, and Write puts recType and recLen = Size - 8 into the
 * existing Header before writing everything out. A null rgbUid2 selects the shorter layout in Size
 * and Write alike.
 */
using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class OfficeArtBlipTIFF:  IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport 
    {
        private OfficeArtRecordHeader _rh;
        private byte[] _rgbUid1;
        /// <summary>
        /// Stays null for the single-digest layout; a non-null value adds 16 bytes to Size and is
        /// written after rgbUid1.
        /// </summary>
        private byte[] _rgbUid2;
        private byte _tag;
        private byte[] _bLIPFileData;

        /// <summary>
		/// Record header, see " OfficeArtRecordHeader " topic.
		/// </summary>
        public OfficeArtRecordHeader Header
        {
            get
            {
                return _rh;
            }
            set
            {
                _rh = value;
            }
        }
		/// <summary>
		/// An MD4 message digest of the BLIP. See " rgbUid1 " topic.
		/// </summary>
        public byte[] rgbUid1
        {
            get
            {
                return _rgbUid1;
            }
            set
            {
                _rgbUid1 = value;
            }
        }
		/// <summary>
		/// An optional MD4 message digest of the primary BLIP. 
		/// If this field is present in the file, the value MUST be 0x00000000 0x00000000 0x00000000 0x00000000.
		/// See " rgbUid2 " topic.
		/// </summary>
        public byte[] rgbUid2
        {
            get
            {
                return _rgbUid2;
            }
            set
            {
                _rgbUid2 = value;
            }
        }
		/// <summary>
		/// An undefined 1-byte value, it MUST be ingored on read and MUST be preserved.
		/// see " tag " topic.
		/// </summary>
        public byte Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
		/// <summary>
		/// An array of bytes that specifies the BLIP data.
		/// see " BLIPFileData " topic.
		/// </summary>
        public byte[] BLIPFileData
        {
            get
            {
                return _bLIPFileData;
            }
            set
            {
                _bLIPFileData = value;
            }
        }

		/// <summary>
		/// Return Type of OfficeArt.
		/// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.BlipTIFF;
            }
        }


		/// <summary>
		/// Stream path: reads header, digest(s), tag, then data; if the stream ends early,
		/// BLIPFileData is simply shorter.
		/// </summary>
		public void Read( BinaryReader reader)
		{
			Header = new OfficeArtRecordHeader();
			Header.Read( reader );
			uint binaryLength = 0;
			// Two recInstance values are accepted, one for each layout; any other value throws.
			if( Header.recInstance == 0x6E4 )
			{
				rgbUid1 = reader.ReadBytes( 16 );
				if( Header.recLen < 17 )
				{
					throw new Exception();
				}
				// Subtracts the 16-byte digest and the tag byte: recLen 50 gives 33 data bytes.
				binaryLength = Header.recLen - 17;
			}
			else if( Header.recInstance == 0x6E5 )
			{
				rgbUid1 = reader.ReadBytes( 16 );
				rgbUid2 = reader.ReadBytes( 16 );
				if( Header.recLen < 33 )
				{
					throw new Exception();
				}
				// Subtracts two digests and the tag: recLen 50 gives 17 data bytes.
				binaryLength = Header.recLen - 33;
			}
			else
			{
				throw new Exception();
			}
			Tag = reader.ReadByte();
			int fileDataLength = (int)binaryLength;
			// Only seekable streams can report what remains; there the data length is capped to
			// it, so a header implying 33 bytes over a 20-byte tail reads 20.
			if( reader.BaseStream.CanSeek )
			{
				long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
				if( binaryLength > remaining )
				{
					fileDataLength = (int)Math.Max( 0, remaining );
				}
			}
			BLIPFileData = reader.ReadBytes( fileDataLength );
		}

		/// <summary>
		/// Buffer path, same layout as the stream Read; returns the offset after the record for the
		/// next read.
		/// </summary>
		int IBiff8StructureOptimizedSupport.Read( byte[] buffer, int offset )
		{
			Header = new OfficeArtRecordHeader();
			offset = Header.Read( buffer, offset );
			uint binaryLength = 0;
			if( Header.recInstance == 0x6E4 )
			{
				rgbUid1 = new byte[16]; 
				Array.Copy(buffer,offset,rgbUid1,0,16);
				offset+=16;
				if( Header.recLen < 17 )
				{
					throw new Exception();
				}
				binaryLength = Header.recLen - 17;
			}
			else if( Header.recInstance == 0x6E5 )
			{
				rgbUid1 = new byte[16];
				Array.Copy(buffer,offset,rgbUid1,0,16);
				offset+=16;
				
				rgbUid2 = new byte[16];
				Array.Copy(buffer,offset,rgbUid2,0,16);
				offset+=16;
				if( Header.recLen < 33 )
				{
					throw new Exception();
				}
				binaryLength = Header.recLen - 33;
			}
			else
			{
				throw new Exception();
			}
			Tag = buffer[offset++];
			// Here an overrun throws, whereas the stream overload truncates.
			if( binaryLength > buffer.Length - offset )
			{
				throw new Exception();
			}
			int fileDataLength = (int)binaryLength;
			BLIPFileData = new byte[fileDataLength]; 
			Array.Copy(buffer,offset,BLIPFileData,0,fileDataLength);
			offset+=fileDataLength;
			return offset;
		}

        /// <summary>
        /// Buffer output is not supported; use the BinaryWriter overload.
        /// </summary>
        int IBiff8StructureOptimizedSupport.Write( byte[] buffer, int offset )
        {
			throw new NotSupportedException();
        }

        public void Write( BinaryWriter writer )
        {
            Header.recType = OfficeDrawingType;
			// Header length is derived from the current fields: Size minus the 8 header bytes.
			Header.recLen = (uint)(this.Size - 8);
            Header.Write( writer );
            writer.Write( rgbUid1 );
			// Writes the second digest only when present, in step with the fixed count used by
			// Size.
			if( rgbUid2 != null )
			{
				writer.Write( rgbUid2 );
			}
            writer.Write( Tag );
            writer.Write( BLIPFileData );
        }

		public BiffRec Type
		{
			get {	return BiffRec.NOTAVAILABLE;	}
		}

		/// <summary>
		/// Get the size.
		/// </summary>
        public int Size
        {
            get
            {
				// 25 fixed bytes are header 8, digest 16 and tag 1; the two-digest form is 41.
				// BLIPFileData must not be null.
				if( rgbUid2 == null )
				{
					return 25 + BLIPFileData.Length;
				}
				return 41 + BLIPFileData.Length;
            }
        }
	}
}
