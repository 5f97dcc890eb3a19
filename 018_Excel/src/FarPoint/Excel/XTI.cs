using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// One entry of EXTERNSHEET: the supporting book and the first and last sheet it refers to
    /// (-2 for the book itself, -1 for a deleted sheet).
    /// </summary>
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class XTI : IBiff8Structure
    {
        public ushort iSupBook { get; set; }

        public short itabFirst { get; set; }

        public short itabLast { get; set; }

        public void Read(BinaryReader reader)
        {
            iSupBook = reader.ReadUInt16();
            itabFirst = reader.ReadInt16();
            itabLast = reader.ReadInt16();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(iSupBook);
            writer.Write(itabFirst);
            writer.Write(itabLast);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 6; }
        }
    }
}
