/*
 * Wraps a property table in its record header. On read, the header's recInstance becomes the
 * table's entry count and recLen its byte size, and only then does the table parse itself from the
 * same stream or buffer. Write stamps the record type, then writes header and table, but leaves
 * recInstance and recLen as they are, so a caller that changes the table must bring them into line
 * first. Clone copies the table deeply.
 */
using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class OfficeArtFOPT:  IOfficeDrawingStructure,  IBiff8Structure , ICloneable, IBiff8StructureOptimizedSupport
    {
        private OfficeArtRecordHeader _rh;
        private OfficeArtRGFOPTE _fopt;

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
		/// An array of property definitions and their values.
		/// see " fopt " topic.
		/// </summary>
        public OfficeArtRGFOPTE PropertyTable
        {
            get
            {
                return _fopt;
            }
            set
            {
                _fopt = value;
            }
        }

		/// <summary>
		/// Return Type of OfficeArt.
		/// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.ShapeProperties;
            }
        }

		public void Read( BinaryReader reader)
		{
			Header = new OfficeArtRecordHeader();
			Header.Read( reader );
            PropertyTable = new OfficeArtRGFOPTE();
			// PropertyCount and PropertyTableSize must be set before PropertyTable.Read, which
			// uses them to know how many 6-byte entries and how many trailing bytes to take.
			PropertyTable.PropertyCount = Header.recInstance;
			PropertyTable.PropertyTableSize = Header.recLen;
			PropertyTable.Read( reader );
		}

		public int Read( byte[] buffer, int offset )
		{
			Header = new OfficeArtRecordHeader();
			offset = Header.Read( buffer, offset );
            PropertyTable = new OfficeArtRGFOPTE();
			PropertyTable.PropertyCount = Header.recInstance;
			PropertyTable.PropertyTableSize = Header.recLen;
			offset = PropertyTable.Read( buffer, offset );
            return offset;
		}

        /// <summary>
        /// Buffer output is not supported; writing goes through the BinaryWriter overload.
        /// </summary>
        public int Write( byte[] buffer, int offset )
        {
			throw new NotSupportedException();
        }

        public void Write( BinaryWriter writer )
        {
            Header.recType = OfficeDrawingType;
			Header.Write(writer);
			PropertyTable.Write(writer);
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
				// 8 header bytes plus the table's own size; PropertyTable must be non-null.
				return 8 + PropertyTable.Size;
            }
        }

		public object Clone()
		{
			// MemberwiseClone leaves the Header object shared by clone and original; only
			// PropertyTable is replaced with a copy.
			OfficeArtFOPT clone = (OfficeArtFOPT)this.MemberwiseClone();
			if( PropertyTable != null )
			{
				clone.PropertyTable = (OfficeArtRGFOPTE)PropertyTable.Clone();
			}
			return clone;
		}

	}
}
