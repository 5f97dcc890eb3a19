using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a part of all drawing structures.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class OfficeArtFPSPL : IOfficeDrawingStructure, IBiff8Structure
    {
        /// <summary>
        /// Header for a deleted-shape entry. As in the other records, Write reuses this object and
        /// requires it to be assigned first.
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

        private bool _fLast;
        /// <summary>
        /// Gets or sets the fLast value.
        /// </summary>
        public bool fLast
        {
            get { return _fLast; }
            set { _fLast = value; }
        }
        /// <summary>
        /// Gets the OfficeDrawingStructureType value.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.DeletedShape; }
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

            uint tempSpid = reader.ReadUInt32();
            // Masking keeps spid within 0 to 0x7FFFFFFF. For example, 0x80000005 gives spid 5 with
            // fLast true.
            spid = tempSpid & 0x7FFFFFFF;
            fLast = (tempSpid & 0x80000000) == 0x80000000;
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

            // The top byte is cast to uint before the shift so that bit 31 survives as the fLast
            // flag instead of going through a negative int.
            uint tempSpid = (uint)(recordPayload[offset++] | (recordPayload[offset++] << 8) | (recordPayload[offset++] << 16)) | ((uint)recordPayload[offset++] << 24);
            spid = tempSpid & 0x7FFFFFFF;
            fLast = (tempSpid & 0x80000000) == 0x80000000;

            return offset;
        }

        /// <summary>
        /// Write function.
        /// </summary>
        /// <param name="writer">Writer in charge of writing data.</param>
        public void Write(BinaryWriter writer)
        {
            rh.recType = OfficeDrawingType;
            // Body length is fixed at 4 bytes, which agrees with Size 12 minus the 8-byte header.
            rh.recLen = 4;
            rh.Write(writer);

            // If spid has bit 31 set while fLast is false, that bit is still written, and the next
            // read will report fLast as true.
            uint tempSpid = spid;
            if (fLast)
            {
                tempSpid |= 0x80000000;
            }
            writer.Write(tempSpid);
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
                // 8-byte header plus the 4-byte combined spid and flag value.
                return 12;
            }
        }

        #endregion
    }
}
