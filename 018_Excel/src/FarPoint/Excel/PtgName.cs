/*
 * Reads and writes a formula token that refers to a defined name: one token byte followed by a
 * 32-bit name index, five bytes in all as Size reports.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class PtgName : IPtgStructure, IBiff8Structure
    {
        #region fields

        Ptg _Ptg;
        PtgDataType _dataType;
        uint _nameIndex;
        #endregion

        #region IPtgStructure members

        public Ptg Ptg
        {
            get { return _Ptg; }
            set { _Ptg = value; }
        }

        public PtgDataType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }


        public uint nameIndex
        {
            get { return _nameIndex; }
            set { _nameIndex = value; }
        }
        #endregion

        #region IBiff8Structure Members

        public void Read(BinaryReader reader)
        {
            byte ptgVal = reader.ReadByte();
            this.Ptg = (Ptg)ptgVal;
            // Bits 5-6 of the token byte give the data type, e.g. 0x43 gives 2; the bits also stay
            // in Ptg.
            this.DataType = (PtgDataType)(byte)((ptgVal & 0x60) >> 5);
            this.nameIndex = reader.ReadUInt32();
        }

        public void Write(BinaryWriter writer)
        {
            // Only Ptg's low byte is written and DataType is not, so the type written back is the
            // one held in Ptg.
            writer.Write((byte)(ushort)Ptg);
            writer.Write(nameIndex);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 5; }
        }

        #endregion
    }
}
