/*
 * Holds the EXTERNSHEET table of XTI entries, which 3-D tokens address by their position in it.
 * The array stays null until an entry is read or added, and Write and Size treat null as zero
 * entries. AddXti appends at the end, so the positions of existing entries do not change. Read
 * replaces the whole array with exactly the count it reads.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The EXTERNSHEET record: the table of sheet references that 3-D formula tokens index by ixti.
    /// </summary>
    [CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ExternSheet : IBiff8Structure
    {
        /// <summary>The entries; null while the table is empty.</summary>
        public XTI[] rgXTI { get; set; }

        public void AddXti(XTI xti)
        {
            // Each call copies the whole array into one a single slot longer.
            XTI[] list = new XTI[rgXTI == null ? 1 : rgXTI.Length + 1];
            if (rgXTI != null)
                Array.Copy(rgXTI, list, rgXTI.Length);
            list[list.Length - 1] = xti;
            rgXTI = list;
        }

        public void Read(BinaryReader reader)
        {
            ushort cXTI = reader.ReadUInt16();
            rgXTI = new XTI[cXTI];
            for (int i = 0; i < cXTI; i++)
            {
                rgXTI[i] = new XTI();
                rgXTI[i].Read(reader);
            }
        }

        public void Write(BinaryWriter writer)
        {
            int count = rgXTI == null ? 0 : rgXTI.Length;
            writer.Write((ushort)count);
            for (int i = 0; i < count; i++)
                rgXTI[i].Write(writer);
        }

        public BiffRec Type
        {
            get { return BiffRec.EXTERNSHEET; }
        }

        public int Size
        {
            // Each XTI counts as 6 bytes after the 2-byte count; e.g. 3 entries give 2 + 18 = 20.
            get { return 2 + 6 * (rgXTI == null ? 0 : rgXTI.Length); }
        }
    }
}
