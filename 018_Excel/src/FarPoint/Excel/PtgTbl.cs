/*
 * Reads and writes a table token: one token byte followed by a 16-bit row and a 16-bit column,
 * five bytes as Size gives. No data-type bits are separated out; Ptg keeps the whole byte, and
 * Write sends back its low eight bits.
 */
using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class PtgTbl : IPtgStructure, IBiff8Structure
    {
        #region fields

        Ptg _Ptg;
        ushort _row;
        ushort _col;

        #endregion

        #region IPtgStructure members

        public Ptg Ptg
        {
            get { return _Ptg; }
            set { _Ptg = value; }
        }

        public ushort row
        {
            get { return _row; }
            set { _row = value; }
        }

        public ushort col
        {
            get { return _col; }
            set { _col = value; }
        }
        #endregion
        #region IBiff8Structure Members

        public void Read(BinaryReader reader)
        {
            // The single byte widens into a ushort before the cast, so Ptg holds values from 0 to
            // 255 only.
            ushort ptgVal = reader.ReadByte();
            this.Ptg = (Ptg)ptgVal;
            row = reader.ReadUInt16();
            col = reader.ReadUInt16();
        }
        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)(ushort)Ptg);
            writer.Write(row);
            writer.Write(col);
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
