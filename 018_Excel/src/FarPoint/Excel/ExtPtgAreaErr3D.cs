using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The formula of an external name when it is a 3-D area reference that is no longer valid:
    /// the first and last sheet of the supporting workbook and eight unused bytes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExtPtgAreaErr3D : IBiff8Structure
    {
        public short itabFirst { get; set; }

        public short itabLast { get; set; }

        public void Read(BinaryReader reader)
        {
            itabFirst = reader.ReadInt16();
            itabLast = reader.ReadInt16();
            reader.ReadInt64();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(itabFirst);
            writer.Write(itabLast);
            writer.Write(0L);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 12; }
        }
    }
}
