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
        private OfficeArtFOPT _a;
        private OfficeArtTertiaryFOPT _b;
        private int _c;

        /// <summary>
        /// Gets or sets OfficeArtFOPT record structure that specifies an array of properties.(2 byte)
        /// </summary>
        public OfficeArtFOPT OPT1 { get { return _a; } set { _a = value; } }

        /// <summary>
        /// Gets or sets OfficeArtTertiaryFOPT record structure that specifies an array of properties. If the cb field of the OfficeArtRecordHeader that is part of OPT1 is less than 0x0012, then OPT2 MUST NOT be present.(4 byte)
        /// </summary>
        public OfficeArtTertiaryFOPT OPT2 { get { return _b; } set { _b = value; } }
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
            _c = size;
        }
        public void Read(BinaryReader reader)
        {
            _a = new OfficeArtFOPT();
            _a.Read(reader);
            // Reads the tertiary table only when the primary table does not fill the record.
            if (_a.Size < _c)
            {
                _b = new OfficeArtTertiaryFOPT();
                _b.Read(reader);
            }
        }
        public void Write(BinaryWriter writer)
        {
            if (_a != null) { _a.Write(writer); }
            // Each table is written only if present, so a record without OPT2 writes back just the
            // primary table.
            if (_b != null) { _b.Write(writer); }
        }
        public BiffRec Type
        {
            get { return BiffRec.GELFRAME; }
        }
        public int Size
        {
            // Reports the stored length rather than summing the tables; it is 0 when the
            // parameterless constructor was used.
            get { return _c; }
            set { _c = value; }
        }
    }

    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class GelFrame_Continue : IBiff8Structure
    {
        private int _a;
        private byte[] _b;

        /// <summary>
        /// The size is the payload length of the CONTINUE record that carries the rest of the
        /// GelFrame data.
        /// </summary>
        public GelFrame_Continue(int size)
        {
            _a = size;
        }

        public byte[] cb
        {
            get { return _b; }
            set { _b = value; }
        }

        public void Read(BinaryReader reader)
        {
            _b = reader.ReadBytes(_a);
        }

        public void Write(BinaryWriter writer)
        {
            // Unlike the other raw-byte records there is no null check, so writing before Read or
            // before setting cb throws.
            writer.Write(_b);
        }

        public BiffRec Type
        {
            get { return BiffRec.CONTINUE; }
        }

        public int Size
        {
            get { return _a; }
        }
    }
}
