/*
 * Reads and writes a length-prefixed block of formula tokens: a 16-bit header whose low 15 bits
 * give the byte count of the token data, four unused bytes, then the token bytes. Read keeps the
 * raw bytes in RgceVar and also parses them into rgce through PtgSerializer. Write emits only
 * RgceVar, so rgce is not consulted when writing. Size is 6 plus RgceVar's length, and Write
 * derives the count from it.
 */
using System;
using System.IO;
using FarPoint.Excel;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a rgceVar structure.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), CLSCompliant(false)]
    public class ObjectParsedFormula : IBiff8Structure
    {
        private IPtgStructure[] _rgce;
        private byte[] _rgcevar;

        public IPtgStructure[] rgce
        {
            get { return this._rgce; }
            set { this._rgce = value; }
        }

        public byte[] RgceVar
        {
            get { return this._rgcevar; }
            set { this._rgcevar = value; }
        }

        #region IRecStructure Members

        public void Read(BinaryReader reader)
        {
            // The top bit is masked off, so a header of 0x8005 gives 5 token bytes.
            int cce = reader.ReadUInt16() & 0x7FFF;
            reader.ReadUInt32();

            this.RgceVar = reader.ReadBytes(cce);
            // Tokens are parsed from a separate stream over the copied bytes, so stopping at an
            // unknown token cannot shift the outer reader.
            BinaryReader rgceReader = new BinaryReader(new MemoryStream(RgceVar));
            this.rgce = PtgSerializer.ReadPtgArray(rgceReader, false, cce);
        }

        public void Write(BinaryWriter writer)
        {
            // Removes the 6 header bytes; with 5 token bytes Size is 11 and cce is 5.
            int cce = this.Size - 6;
            writer.Write((UInt16)(cce & 0x7FFF));
            writer.Write((UInt32)0);
            writer.Write(this.RgceVar);
        }
        #endregion

        #region IBiff8Structure Members
        /// <summary>
        /// Gets the type of the record for this instance.
        /// </summary>
        /// <value>One of  <see cref="BiffRec"/> enumeration values.</value>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Gets the record size in bytes.
        /// </summary>
        /// <value>The size of this record.</value>
        public int Size
        {
            get
            {
                int size = 6;

                // With no token bytes the size stays at the 6-byte header.
                if (this.RgceVar != null)
                {
                    size += this.RgceVar.Length;
                }

                return size;
            }
        }
        #endregion
    }
}
