using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The SUPBOOK record: a supporting workbook. cch 0x0401 marks this workbook's own sheets,
    /// 0x3A01 an add-in; otherwise virtPath holds the path of an external workbook and rgst the
    /// names of its ctab sheets.
    /// </summary>
    [CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SupBookBiff8Structure : IBiff8Structure
    {
        public ushort ctab { get; set; }

        public ushort cch { get; set; }

        public XLUnicodeStringNoCch virtPath { get; set; }

        public XLUnicodeString[] rgst { get; set; }

        private bool HasPath
        {
            get { return cch != 0x0401 && cch != 0x3A01; }
        }

        public void Read(BinaryReader reader)
        {
            ctab = reader.ReadUInt16();
            cch = reader.ReadUInt16();
            if (HasPath)
            {
                virtPath = new XLUnicodeStringNoCch();
                virtPath.cch = cch;
                virtPath.Read(reader);
                rgst = new XLUnicodeString[ctab];
                for (int i = 0; i < ctab; i++)
                {
                    rgst[i] = new XLUnicodeString();
                    rgst[i].Read(reader);
                }
            }
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(ctab);
            writer.Write(cch);
            if (HasPath)
            {
                if (virtPath != null)
                    virtPath.Write(writer);
                for (int i = 0; rgst != null && i < rgst.Length; i++)
                    rgst[i].Write(writer);
            }
        }

        public BiffRec Type
        {
            get { return BiffRec.SUPBOOK; }
        }

        public int Size
        {
            get
            {
                int size = 4;
                if (HasPath)
                {
                    if (virtPath != null)
                        size += virtPath.Size;
                    for (int i = 0; rgst != null && i < rgst.Length; i++)
                        size += rgst[i].Size;
                }
                return size;
            }
        }

        /// <summary>
        /// Two supporting books are equal when they name the same book and sheets (a SUPBOOK of the
        /// cached workbook is written once, beside an equal one of the workbook written).
        /// </summary>
        public override bool Equals(object obj)
        {
            SupBookBiff8Structure other = obj as SupBookBiff8Structure;
            if (other == null || ctab != other.ctab || cch != other.cch || virtPath != other.virtPath)
                return false;
            int count = rgst == null ? 0 : rgst.Length;
            if (count != (other.rgst == null ? 0 : other.rgst.Length))
                return false;
            for (int i = 0; i < count; i++)
            {
                if (rgst[i].Text != other.rgst[i].Text)
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return (ctab << 16) ^ cch;
        }
    }
}
