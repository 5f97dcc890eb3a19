/*
 * Holds one 6-byte property entry: a 16-bit word packing a 14-bit id and two flag bits, followed
 * by a signed 32-bit operand, both little-endian. Read and ReadFromBuffer split the word into
 * OptionId, IsBlip and fComplex, and Write merges them back. When fComplex is set,
 * OfficeArtRGFOPTE treats the operand as the length of this entry's bytes in its complexData
 * block.
 */
using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class OfficeArtFOPTE:  IOfficeDrawingStructure, IBiff8Structure , ICloneable
    {
        private ushort _opid;
        private bool _fBid;
		private bool _fComplex;
		private int _op;

        /// <summary>
        /// see " opid " property.
		/// </summary>
        public ushort OptionId
        {
            get
            {
                return _opid;
            }
            set
            {
                _opid = value;
            }
        }
		/// <summary>
        /// see " fBid " property.
		/// </summary>
        public bool IsBlip
        {
            get
            {
                return _fBid;
            }
            set
            {
                _fBid = value;
            }
        }
		/// <summary>
        /// see " fComplex " property.
		/// </summary>
        public bool fComplex
        {
            get
            {
                return _fComplex;
            }
            set
            {
                _fComplex = value;
            }
        }
		/// <summary>
        /// see " op " property.
		/// </summary>
        public int OperandValue
        {
            get
            {
                return _op;
            }
            set
            {
                _op = value;
            }
        }

		/// <summary>
		/// Return Type of OfficeArt.
		/// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.Unknown;
            }
        }

		public void Read( BinaryReader reader)
		{
            short tmp = reader.ReadInt16();
			// Low 14 bits are the id, bit 14 is IsBlip and bit 15 is fComplex; e.g. a word of
			// 0x8145 gives id 0x145, IsBlip false, fComplex true.
			this.OptionId = (ushort)( tmp & 0x3fff );
			this.IsBlip = ( tmp & 0x4000 ) == 0x4000 ;
			this.fComplex = ( tmp & 0x8000 ) == 0x8000;
			this.OperandValue = reader.ReadInt32();
		}

		internal int ReadFromBuffer( byte[] buffer, int offset )
		{
            // Bytes are combined low byte first; C# evaluates operands left to right, so the first
            // offset++ reads the low byte.
            int tmp = buffer[offset++] | buffer[offset++] << 8;
			this.OptionId = (ushort)( tmp & 0x3fff );
			this.IsBlip = ( tmp & 0x4000 ) == 0x4000 ;
			this.fComplex = ( tmp & 0x8000 ) == 0x8000;
            // The top byte shifted by 24 lands in the sign bit, so 0xFF there gives a negative
            // value, the same as ReadInt32.
            this.OperandValue = buffer[offset++] | buffer[offset++] << 8 | buffer[offset++] << 16 | buffer[offset++] << 24;
            return offset;
		}

        public void Write( BinaryWriter writer )
        {
			// Flags are ORed in without masking the id, so OptionId must stay below 0x4000 or it
			// would change the flag bits.
			ushort tmp = this.OptionId;
			if( IsBlip )
			{
				tmp |= 0x4000;
			}
			if( fComplex )
			{
				tmp |= 0x8000;
			}
            writer.Write( tmp );
            writer.Write( OperandValue );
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
				// A 2-byte word plus a 4-byte operand.
				return 6;
            }
        }

		public object Clone()
		{
			// All four fields are value types, so this shallow copy shares nothing with the
			// original.
			return this.MemberwiseClone();
		}

	}
}
