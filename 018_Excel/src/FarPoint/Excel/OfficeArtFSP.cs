using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtFSP : IOfficeDrawingStructure, IBiff8Structure
    {
        /// <summary>
        /// Header shared with the stream. Write overwrites its instance, type and length but never
        /// creates it, so rh must be assigned (normally by Read) before Write is called.
        /// </summary>
        private OfficeArtRecordHeader _rh;
        /// <summary>
        /// Gets or sets the rh value.
        /// </summary>
        public OfficeArtRecordHeader rh
        {
            get { return _rh; }
            set { _rh = value; }
        }
        private uint _spid;
        /// <summary>
        /// Gets or sets the spid value.
        /// </summary>
        public uint spid
        {
            get { return _spid; }
            set { _spid = value; }
        }

        private bool _fGroup;
        /// <summary>
        /// Gets or sets the fGroup value.
        /// </summary>
        public bool fGroup
        {
            get { return _fGroup; }
            set { _fGroup = value; }
        }

        private bool _fChild;
        /// <summary>
        /// Gets or sets the fChild value.
        /// </summary>
        public bool fChild
        {
            get { return _fChild; }
            set { _fChild = value; }
        }

        private bool _fPatriarch;
        /// <summary>
        /// Gets or sets the fPatriarch value.
        /// </summary>
        public bool fPatriarch
        {
            get { return _fPatriarch; }
            set { _fPatriarch = value; }
        }

        private bool _fDeleted;
        /// <summary>
        /// Gets or sets the fDeleted value.
        /// </summary>
        public bool fDeleted
        {
            get { return _fDeleted; }
            set { _fDeleted = value; }
        }

        private bool _fOleShape;
        /// <summary>
        /// Gets or sets the fOleShape value.
        /// </summary>
        public bool fOleShape
        {
            get { return _fOleShape; }
            set { _fOleShape = value; }
        }

        private bool _fHaveMaster;
        /// <summary>
        /// Gets or sets the fHaveMaster value.
        /// </summary>
        public bool fHaveMaster
        {
            get { return _fHaveMaster; }
            set { _fHaveMaster = value; }
        }

        private bool _fFlipH;
        /// <summary>
        /// Gets or sets the fFlipH value.
        /// </summary>
        public bool fFlipH
        {
            get { return _fFlipH; }
            set { _fFlipH = value; }
        }

        private bool _fFlipV;
        /// <summary>
        /// Gets or sets the fFlipV value.
        /// </summary>
        public bool fFlipV
        {
            get { return _fFlipV; }
            set { _fFlipV = value; }
        }

        private bool _fConnector;
        /// <summary>
        /// Gets or sets the fConnector value.
        /// </summary>
        public bool fConnector
        {
            get { return _fConnector; }
            set { _fConnector = value; }
        }

        private bool _fHaveAnchor;
        /// <summary>
        /// Gets or sets the fHaveAnchor value.
        /// </summary>
        public bool fHaveAnchor
        {
            get { return _fHaveAnchor; }
            set { _fHaveAnchor = value; }
        }

        private bool _fBackground;
        /// <summary>
        /// Gets or sets the fBackground value.
        /// </summary>
        public bool fBackground
        {
            get { return _fBackground; }
            set { _fBackground = value; }
        }

        private bool _fHaveSpt;
        /// <summary>
        /// Gets or sets the fHaveSpt value.
        /// </summary>
        public bool fHaveSpt
        {
            get { return _fHaveSpt; }
            set { _fHaveSpt = value; }
        }

        private ShapeType _shapeType;
        /// <summary>
        /// Gets or sets the Shape value.
        /// </summary>
        public ShapeType ShapeType
        {
            get { return _shapeType; }
            set { _shapeType = value; }
        }
        /// <summary>
        /// Gets the OfficeDrawingStructureType value.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.Shape; }
        }

        #region IBiff8 members

        /// <summary>
        /// Read function.
        /// </summary>
        /// <param name="reader">This is an instance that formats the format of the data from the specifiled stream.</param>
        public void Read(BinaryReader reader)
        {
            rh = new OfficeArtRecordHeader();
            rh.Read(reader);

            // The shape type travels in the header's instance field, not in the body, so it is
            // only known after the header has been read.
            ShapeType = (ShapeType)rh.recInstance;
            // Body layout after the 8-byte header: spid (4 bytes), flag word (2 bytes), then 2
            // bytes that are skipped. That is 8 bytes, matching Size 16 minus the header.
            spid = reader.ReadUInt32();
            // Each flag is one bit of this little-endian word, from bit 0 (fGroup) up to bit 11
            // (fHaveSpt). Bits 12 to 15 are dropped, so they are not kept through a read and write
            // round trip.
            ushort grbit = reader.ReadUInt16();
            // Each test compares the masked value with the mask itself. For example, grbit 0x0205
            // sets fGroup, fPatriarch and fHaveAnchor.
            fGroup = (grbit & 0x0001) == 1;
            fChild = (grbit & 0x0002) == 2;
            fPatriarch = (grbit & 0x0004) == 4;
            fDeleted = (grbit & 0x0008) == 8;
            fOleShape = (grbit & 0x0010) == 16;
            fHaveMaster = (grbit & 0x0020) == 32;
            fFlipH = (grbit & 0x0040) == 64;
            fFlipV = (grbit & 0x0080) == 128;
            fConnector = (grbit & 0x0100) == 256;
            fHaveAnchor = (grbit & 0x0200) == 512;
            fBackground = (grbit & 0x0400) == 1024;
            fHaveSpt = (grbit & 0x0800) == 2048;

            // The trailing two bytes are consumed only to keep the stream aligned with the next
            // record. Their value is discarded.
            reader.ReadUInt16();
        }

        /// <summary>
        /// Read function.
        /// </summary>
        /// <param name="recordPayload">For internal use only; data payload.</param>
        /// <param name="offset">For internal use only; offset in payload.</param>
        /// <returns>The new offset within the payload.</returns>
        internal int ReadFromBuffer(byte[] recordPayload, int offset)
        {
            rh = new OfficeArtRecordHeader();
            offset = rh.Read(recordPayload, offset);

            ShapeType = (ShapeType)rh.recInstance;
            // Little-endian spid. The top byte is cast to uint before the shift so that a byte of
            // 0x80 or more does not pass through a negative int. For example, bytes 01 00 00 80
            // give 0x80000001.
            spid = (uint)(recordPayload[offset++] | (recordPayload[offset++] << 8) | (recordPayload[offset++] << 16)) | ((uint)recordPayload[offset++] << 24);
            ushort grbit = (ushort)(recordPayload[offset++] | (recordPayload[offset++] << 8));
            fGroup = (grbit & 0x0001) == 1;
            fChild = (grbit & 0x0002) == 2;
            fPatriarch = (grbit & 0x0004) == 4;
            fDeleted = (grbit & 0x0008) == 8;
            fOleShape = (grbit & 0x0010) == 16;
            fHaveMaster = (grbit & 0x0020) == 32;
            fFlipH = (grbit & 0x0040) == 64;
            fFlipV = (grbit & 0x0080) == 128;
            fConnector = (grbit & 0x0100) == 256;
            fHaveAnchor = (grbit & 0x0200) == 512;
            fBackground = (grbit & 0x0400) == 1024;
            fHaveSpt = (grbit & 0x0800) == 2048;

            // Skips the same 2 trailing bytes that Read(BinaryReader) discards, keeping both
            // readers in step.
            offset += sizeof(ushort);

            return offset;
        }

        /// <summary>
        /// Write function.
        /// </summary>
        /// <param name="writer">Writer in charge of writing data.</param>
        public void Write(BinaryWriter writer)
        {
            // The header is refreshed from the properties on every write, so a changed ShapeType
            // or Size is always reflected in the output.
            rh.recInstance = (ushort)ShapeType;
            rh.recType = OfficeDrawingType;
            // Body length excludes the 8-byte header: 16 - 8 = 8.
            rh.recLen = (uint)(Size - 8);
            rh.Write(writer);

            writer.Write(spid);
            // Rebuilt from the booleans alone. Only bits 0 to 11 can ever be set, and each bit
            // must match its mask in Read.
            ushort grbit = 0;
            if (fGroup)
            {
                grbit |= 0x0001;
            }
            if (fChild)
            {
                grbit |= 0x0002;
            }
            if (fPatriarch)
            {
                grbit |= 0x0004;
            }
            if (fDeleted)
            {
                grbit |= 0x0008;
            }
            if (fOleShape)
            {
                grbit |= 0x0010;
            }
            if (fHaveMaster)
            {
                grbit |= 0x0020;
            }
            if (fFlipH)
            {
                grbit |= 0x0040;
            }
            if (fFlipV)
            {
                grbit |= 0x0080;
            }
            if (fConnector)
            {
                grbit |= 0x0100;
            }
            if (fHaveAnchor)
            {
                grbit |= 0x0200;
            }
            if (fBackground)
            {
                grbit |= 0x0400;
            }
            if (fHaveSpt)
            {
                grbit |= 0x0800;
            }
            writer.Write(grbit);

            // Two zero bytes fill the slot that both readers skip, keeping the body at 8 bytes.
            writer.Write(ushort.MinValue);
        }
        /// <summary>
        /// Gets the BIFF data type.
        /// </summary>
        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        /// <summary>
        /// Gets the biff data size.
        /// </summary>
        public int Size
        {
            get
            {
                // Fixed size: 8-byte header plus 8-byte body. Write derives recLen from this
                // value, so changing the body requires changing this number.
                return 16;
            }
        }

        #endregion
    }
}
