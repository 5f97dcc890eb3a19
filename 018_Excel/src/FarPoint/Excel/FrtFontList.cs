namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;


    /// <summary>
    /// The FrtFontList record specifies the mapping between font indexes and font types used for character encoding when the character encoding is FFF_NONE. 
    /// The mapping specifies the type of text font used for each font. Two mappings are possible.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class FrtFontList : IBiff8Structure
    {
        /// <summary>
        /// Created fresh on Read; Size assumes a default FrtHeaderOld has the same length as the
        /// one read.
        /// </summary>
        private FrtHeaderOld _frtHeaderOld;
        private byte _verExcel;
        private byte _reserved;
        private ushort _cFont;
        private FontInFo[] _rgFontInfo;

        /// <summary>
        /// Gets or sets past records contain a common Rt and a rt specific to each past record. FrtHeader structure that specifies the option flags for the record.
        /// </summary>
        public FrtHeaderOld frtHeaderOld { get { return _frtHeaderOld; } set { _frtHeaderOld = value; } }

        /// <summary>
        /// Gets or sets A value that specifies the version number of Excel that wrote the file.
        /// </summary>
        public byte verExcel { get { return _verExcel; } set { _verExcel = value; } }

        /// <summary>
        /// Gets or sets Undefined and must be ignored.
        /// </summary>
        public byte reserved { get { return _reserved; } set { _reserved = value; } }

        /// <summary>
        /// Gets or sets Count of FontInfo structures to follow. When this value is not 4, the file is corrupted.
        /// </summary>
        public ushort cFont { get { return _cFont; } set { _cFont = value; } }

        /// <summary>
        /// Gets or sets A FontInfo structure that specifies a font used when encoding characters.
        /// </summary>
        public FontInFo[] rgFontInfo { get { return _rgFontInfo; } set { _rgFontInfo = value; } }

        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            // Fields are read in stored order: header, version byte, reserved byte, count, then
            // the font entries.
            _frtHeaderOld = new FrtHeaderOld();
            _frtHeaderOld.Read(reader);
            _verExcel = reader.ReadByte();
            _reserved = reader.ReadByte();
            _cFont = reader.ReadUInt16();
            // The array length comes straight from the stored count, so a count of 0 gives an
            // empty array and no entries are read.
            _rgFontInfo = new FontInFo[_cFont];

            // Each FontInFo is read in sequence, so a wrong count shifts every later read in the
            // stream.
            for (int i = 0; i < _cFont; i++)
            {
                _rgFontInfo[i] = new FontInFo();
                _rgFontInfo[i].Read(reader);
            }
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            // A null header is skipped, leaving the body unprefixed while Size still counts a
            // header.
            if (_frtHeaderOld != null)
            {
                _frtHeaderOld.Write(writer);
            }
            writer.Write(_verExcel);
            writer.Write(_reserved);
            // The stored count is written as held and is not reconciled with the array; if they
            // differ the written record cannot be read back consistently.
            writer.Write(_cFont);
            // Throws when rgFontInfo is null, so a record built by hand must set the array before
            // writing.
            foreach (FontInFo info in _rgFontInfo)
            {
                info.Write(writer);
            }
        }

        #region Method

        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.FRTFONTLIST; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get
            {
                // Header plus 1 + 1 + 2 bytes, plus one fixed-size FontInFo per entry; with 4
                // entries that is header size + 4 + 4 × entry size.
                return new FrtHeaderOld().Size +
                    1 +
                    1 +
                    2 +
                    _rgFontInfo.Length * new FontInFo().Size;
            }
        }
        #endregion
    }
}
