namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;

    /// <summary>
    /// The Gelframe record specifies the fill and border properties of a chart. The Gelframe record is stored in one or two Escher records: a OfficeArtFOPT that contains one fill effect and a OfficeArtTertiaryFOPT that contains zero or one fill effects.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class GelFrame : IBiff8Structure
    {
        /// <summary>
        /// The second property table is optional and is present only when the record holds more
        /// bytes than the first.
        /// </summary>
        private OfficeArtFOPT _opt1;
        private OfficeArtTertiaryFOPT _opt2;
        private int _size;

        /// <summary>
        /// Gets or sets OfficeArtFOPT record structure that specifies an array of properties.(2 byte)
        /// </summary>
        public OfficeArtFOPT OPT1 { get { return _opt1; } set { _opt1 = value; } }

        /// <summary>
        /// Gets or sets OfficeArtTertiaryFOPT record structure that specifies an array of properties. If the cb field of the OfficeArtRecordHeader that is part of OPT1 is less than 0x0012, then OPT2 MUST NOT be present.(4 byte)
        /// </summary>
        public OfficeArtTertiaryFOPT OPT2 { get { return _opt2; } set { _opt2 = value; } }
        /// <summary>
        /// constructor
        /// </summary>
        public GelFrame()
        {
        }
        /// <summary>
        /// constructor
        /// </summary>
        public GelFrame(int size)
        {
            // Total body length from the record header; Read compares it against the first table
            // to decide whether a second one follows.
            _size = size;
        }
        public void Read(BinaryReader reader)
        {
            _opt1 = new OfficeArtFOPT();
            _opt1.Read(reader);
            // Reads the tertiary table only when the primary table does not fill the record.
            if (_opt1.Size < _size)
            {
                _opt2 = new OfficeArtTertiaryFOPT();
                _opt2.Read(reader);
            }
        }
        public void Write(BinaryWriter writer)
        {
            if (_opt1 != null) { _opt1.Write(writer); }
            // Each table is written only if present, so a record without OPT2 writes back just the
            // primary table.
            if (_opt2 != null) { _opt2.Write(writer); }
        }
        public BiffRec Type
        {
            get { return BiffRec.GELFRAME; }
        }
        public int Size
        {
            // Reports the stored length rather than summing the tables; it is 0 when the
            // parameterless constructor was used.
            get { return _size; }
            set { _size = value; }
        }
    }

    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class GelFrame_Continue : IBiff8Structure
    {
        private int _size;
        private byte[] _cb;

        /// <summary>
        /// The size is the payload length of the CONTINUE record that carries the rest of the
        /// GelFrame data.
        /// </summary>
        public GelFrame_Continue(int size)
        {
            _size = size;
        }

        public byte[] cb
        {
            get { return _cb; }
            set { _cb = value; }
        }

        public void Read(BinaryReader reader)
        {
            _cb = reader.ReadBytes(_size);
        }

        public void Write(BinaryWriter writer)
        {
            // Unlike the other raw-byte records there is no null check, so writing before Read or
            // before setting cb throws.
            writer.Write(_cb);
        }

        public BiffRec Type
        {
            get { return BiffRec.CONTINUE; }
        }

        public int Size
        {
            get { return _size; }
        }
    }
}
