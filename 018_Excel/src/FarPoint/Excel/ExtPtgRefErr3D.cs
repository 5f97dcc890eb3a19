using System;
using System.IO;
using FarPoint.Excel;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a ExtPtgRefErr3D structure.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExtPtgRefErr3D : IBiff8Structure
    {
        private short _start;
        private short _end;

        /// <summary>
        /// Gets or sets the specified the first 3D.
        /// </summary>
        /// <value>The specified the first 3D.</value>
        public short itabFirst
        {
            get { return this._start; }
            set { this._start = value; }
        }

        /// <summary>
        /// Gets or sets the specified the last 3D.
        /// </summary>
        /// <value>The specified the last 3D.</value>
        public short itabLast
        {
            get { return this._end; }
            set { this._end = value; }
        }

        #region IRecStructure Members

        public void Read(BinaryReader reader)
        {
            this.itabFirst = reader.ReadInt16();
            this.itabLast = reader.ReadInt16();
            // Four trailing bytes are skipped so the reader stays aligned with the 8 bytes
            // reported by Size.
            reader.ReadInt32();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(this.itabFirst);
            writer.Write(this.itabLast);
            // The literal 0 is an int, so this writes four zero bytes. A narrower type would break
            // the 8-byte size.
            writer.Write(0);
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
            // The layout is two 16-bit values plus four unused bytes: 2 + 2 + 4.
            get { return 8; }
        }
        #endregion
    }
}
