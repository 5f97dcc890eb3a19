using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// Represents a PtgMemFunc structure.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), CLSCompliant(false)]
    public class PtgMemFunc : IPtgStructure
    {
        private PtgDataType _dataType;
        private ushort _size;
        private Ptg _ptg;

        /// <summary>
        /// Gets or sets the type for this Ptg.
        /// </summary>
        /// <value>One of <see cref="PtgDataType"/> enumeration values.</value>
        public PtgDataType DataType
        {
            get { return this._dataType; }
            set { this._dataType = value; }
        }

        /// <summary>
        /// Gets or sets the data size.
        /// </summary>
        /// <value>The data size.</value>
        public ushort cce
        {
            get { return this._size; }
            set { this._size = value; }
        }

        /// <summary>
        /// Gets or sets the Ptg of this stucture.
        /// </summary>
        /// <value>The Ptg of this stucture.</value>
        public Ptg Ptg
        {
            get { return this._ptg; }
            set { this._ptg = value; }
        }

        #region IRecStructure Members

        public void Read(BinaryReader reader)
        {
            byte ptg = reader.ReadByte();
            // The full token byte is kept, type bits included, so Write can emit it unchanged.
            this.Ptg = (Ptg)ptg;

            // copy out bit 5 and 6
            DataType = (PtgDataType)((ptg & 0x60) >> 5);

            this.cce = reader.ReadUInt16();
        }

        public void Write(BinaryWriter writer)
        {
            // DataType is not merged back into this byte, so changing only DataType leaves the
            // written output unchanged.
            writer.Write((byte)this.Ptg);
            writer.Write(this.cce);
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
            // This is one token byte plus the two-byte cce. Nothing that cce counts is consumed by
            // this structure.
            get { return 3; }
        }
        #endregion
    }
}
