/*
 * Reads and writes a container record whose body is a run of MSOCR entries, with the entry count
 * held in the header's recInstance rather than derived from recLen. Both Read overloads parse the
 * header first and size the array from recInstance before reading each entry in turn. Write
 * reverses this, setting recInstance from the array length and recLen from Size before writing the
 * header and then every entry in order.
 */
using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class OfficeArtColorMRUContainer:  IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport 
    {
        private OfficeArtRecordHeader _rh;
        private MSOCR[] _rgmsocr;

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
		/// Variable-sized.array of recLen items. See " rgmsocr " topic.
		/// </summary>
        public MSOCR[] rgmsocr
        {
            get
            {
                return _rgmsocr;
            }
            set
            {
                _rgmsocr = value;
            }
        }

		/// <summary>
		/// Return Type of OfficeArt.
		/// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.ColorMru;
            }
        }

		public void Read( BinaryReader reader)
		{
			Header = new OfficeArtRecordHeader();
			Header.Read( reader );
		    // A recInstance of 0 gives an empty array and reads no entries.
		    this.rgmsocr = new MSOCR[ Header.recInstance ];
			for( int i = 0 ; i < this.rgmsocr.Length ; i++ )
			{
                 this.rgmsocr[ i ] = new MSOCR();
				 this.rgmsocr[ i ].Read( reader );
			}
		}

		public int Read( byte[] buffer, int offset )
		{
			Header = new OfficeArtRecordHeader();
			offset = Header.Read( buffer, offset );
		    this.rgmsocr = new MSOCR[ Header.recInstance ];
			MSOCR msocr;
			for( int i = 0 , cnt = this.rgmsocr.Length; i < cnt  ; i++ )
			{
                msocr = new MSOCR();
				// Each entry's Read returns the offset after its bytes, which becomes the start of
				// the next entry.
				offset = msocr.Read( buffer, offset );
				this.rgmsocr[ i ] = msocr;
			}
            return offset;
		}

        /// <summary>
        /// Buffer output is not supported; only the BinaryWriter overload writes.
        /// </summary>
        public int Write( byte[] buffer, int offset )
        {
			throw new NotSupportedException();
        }

        public void Write( BinaryWriter writer )
        {
			// The ushort cast keeps only the low 16 bits of the array length.
			Header.recInstance = (ushort) rgmsocr.Length;
			Header.recLen = (uint)(this.Size - 8);
            Header.Write( writer );
			for( int i = 0 ; i < this.rgmsocr.Length ; i++ )
			{
				this.rgmsocr[ i ].Write( writer );
			}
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
				// Each entry counts 4 bytes after the 8-byte header: three entries give 20, so
				// Write sets recLen to 12.
				return 8 + 4 * this.rgmsocr.Length;
            }
        }
	}
}
