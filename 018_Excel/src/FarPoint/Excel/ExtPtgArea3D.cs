using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The formula of an external name when it is a 3-D area reference: the first and last sheet of the
    /// supporting workbook and the area on them.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExtPtgArea3D : IBiff8Structure
    {
        public short itabFirst { get; set; }

        public short itabLast { get; set; }

        public RgceArea area { get; set; }

        public void Read(BinaryReader reader)
        {
            itabFirst = reader.ReadInt16();
            itabLast = reader.ReadInt16();
            area = new RgceArea();
            area.Read(reader);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(itabFirst);
            writer.Write(itabLast);
            area.Write(writer);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 4 + 8; }
        }
    }
}
