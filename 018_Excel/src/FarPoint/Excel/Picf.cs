namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Picf record specifies the format and size of a picture that is linked to a chart or embedded in a chart.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Picf : IBiff8Structure
    {
        /// <summary>
        /// Layout: format, 2 reserved bytes, a flag word, then an 8-byte scale, giving the 14 bytes
        /// in Size.
        /// </summary>
        private ushort _ptyp;
        private byte _fTopBottom;
        private byte _fBackFront;
        private byte _fSide;
        private double _numScale;

        /// <summary>
        /// Gets or sets A value that specifies the data format of cached image.
        /// </summary>
        public ushort ptyp { get { return _ptyp; } set { _ptyp = value; } }

        ///<summary>Specifies whether the picture has corrected top-bottom.</summary>
        public byte fTopBottom
        {
            get { return _fTopBottom; }
            set { _fTopBottom = value; }
        }
        ///<summary>Specifies whether the picture has corrected back-front.</summary>
        public byte fBackFront
        {
            get { return _fBackFront; }
            set { _fBackFront = value; }
        }
        ///<summary>Specifies whether the picture has corrected side.</summary>
        public byte fSide
        {
            get { return _fSide; }
            set { _fSide = value; }
        }

        /// <summary>
        /// Gets or sets the scaling value of the picture.
        /// </summary>
        public double numScale { get { return _numScale; } set { _numScale = value; } }

        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _ptyp = reader.ReadUInt16();
            // This 16-bit field is read and discarded; Write emits 0 in its place.
            short tmp = reader.ReadInt16();
            short tmp2 = reader.ReadInt16();
            // Bits 9, 10 and 11 of the flag word each become a 0 or 1 value; 0x0600 gives
            // fTopBottom 1 and fBackFront 1.
            _fTopBottom = (byte)((tmp2 & 512) >> 9);
            _fBackFront = (byte)((tmp2 & 1024) >> 10);
            _fSide = (byte)((tmp2 & 2048) >> 11);

            _numScale = reader.ReadDouble();
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            writer.Write(_ptyp);
            writer.Write((short)0);
            int tmp = 0;
            // Values above 1 spill into the next bits, because each byte is shifted without
            // masking.
            tmp = _fTopBottom << 9 | _fBackFront << 10 | _fSide << 11;
            // Other bits of the original flag word are not kept.
            writer.Write((short)tmp);

            writer.Write(_numScale);
        }

        /// <summary>
        /// Gets type of this record.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.PICF; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get { return 14; }
        }
    }
}
