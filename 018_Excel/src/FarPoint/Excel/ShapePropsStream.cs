namespace FarPoint.Excel
{
    using GrapeCity.Spreadsheet.Data;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Text;

    /// <summary>
    /// The ShapePropsStream record specifies information about the shape host for an embedded object.
    /// </summary>
    [CLSCompliant(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class ShapePropsStream : IBiff8Structure
    {
        private FrtHeader _frtHeader;
        private ushort _wObjContext;
        private uint _dwChecksum;
        /// <summary>
        /// Byte length of the text; it must match the buffer length, since both are written and
        /// Read uses it to size the buffer.
        /// </summary>
        private int _cb = 0;
        private byte[] _rgb;

        /// <summary>
        /// Gets or sets FrtHeader structure that specifies the option flags for this record.
        /// </summary>
        public FrtHeader frtHeader { get { return _frtHeader; } set { _frtHeader = value; } }

        /// <summary>
        /// Gets or sets Undefined and must be ignored.
        /// </summary>
        public ushort wObjContext { get { return _wObjContext; } set { _wObjContext = value; } }

        /// <summary>
        /// Gets or sets Undefined and must be ignored.
        /// </summary>
        public uint dwChecksum { get { return _dwChecksum; } set { _dwChecksum = value; } }

        /// <summary>
        /// Gets or sets Undefined and must be ignored.
        /// </summary>
        public string Text
        {
            get
            {
                if (_rgb == null) { return null; }

                bool unicode = false;
                for (int i = 0; i < _rgb.Length; i++)
                {
                    // Any byte above 0x7F makes the whole buffer decode as UTF-16, otherwise as
                    // ASCII; pure-ASCII UTF-16 still contains zero bytes, but none above 0x7F, so
                    // it decodes as ASCII with embedded NULs.
                    if (_rgb[i] > 0x7F)
                    {   // 0x7F = 0111 1111

                        unicode = true;
                        break;
                    }
                }

                char[] udata = null;
                if (unicode)
                {
                    // UTF-16 decoding of an odd byte count drops or replaces the trailing byte.
                    udata = Encoding.Unicode.GetChars(_rgb, 0, _cb);
                }
                else
                {
                    udata = Encoding.ASCII.GetChars(_rgb, 0, _cb);
                }

                return new string(udata);
            }

            set
            {
                // Setting encodes as ASCII, so non-ASCII characters become '?', and _cb is kept
                // equal to the byte count.
                _rgb = Encoding.ASCII.GetBytes(value);
                _cb = _rgb.Length;
            }
        }


        /// <summary>
        /// Reads the data for a BIFF8 structure from the specified System.IO.BinaryReader.
        /// </summary>
        /// <param name="reader">The BinaryReader object to read with.  The BinaryReader must be initialized 
        /// with an Stream object containing BIFF data.</param>
        public void Read(BinaryReader reader)
        {
            _frtHeader = new FrtHeader();
            _frtHeader.Read(reader);
            _wObjContext = reader.ReadUInt16();
            // Two reserved bytes are skipped; Write emits zero for them.
            reader.ReadInt16();
            _dwChecksum = reader.ReadUInt32();
            // The length prefix comes before the text bytes and must be read first to size the
            // buffer.
            _cb = reader.ReadInt32();
            _rgb = reader.ReadBytes(_cb);
        }


        /// <summary>
        /// Writes the BIFF8 structure to the specified BinaryWriter object.
        /// </summary>
        /// <param name="writer">The BinaryWriter object to write with.  The BinaryWriter must be initialized 
        /// with an Stream object.</param>
        public void Write(BinaryWriter writer)
        {
            if (_frtHeader != null)
            {
                _frtHeader.Write(writer);
            }
            writer.Write(_wObjContext);
            writer.Write((short)0);
            writer.Write(_dwChecksum);
            writer.Write(_cb);
            writer.Write(_rgb);
        }
        /// <summary>
        /// Gets type of this structure.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.SHAPEPROPSSTREAM; }
        }
        /// <summary>
        /// Returns current size of this structure.
        /// </summary>
        public int Size
        {
            get
            {
                // Header, two 16-bit fields, the checksum, the length prefix and the text; this
                // throws when the header or text is null.
                return _frtHeader.Size + 2 + 2 + 4 + 4 + _rgb.Length;
            }
        }
    }
}
