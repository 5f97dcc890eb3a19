using System;
using System.IO;
using FarPoint.Excel;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExtPtgErr : IBiff8Structure
    {
        private BErr _err;

        public BErr err
        {
            get { return this._err; }
            set { this._err = value; }
        }

        #region IRecStructure Members

        public void Read(BinaryReader reader)
        {
            // The error code occupies a single byte, so BErr values must lie in 0 to 255 to
            // round-trip.
            this.err = (BErr)reader.ReadByte();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)this.err);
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
            // This matches the single byte consumed by Read and emitted by Write.
            get { return 1; }
        }
        #endregion
    }
}
