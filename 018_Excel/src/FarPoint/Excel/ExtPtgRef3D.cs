using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The formula of an external name when it is a 3-D cell reference: the first and last sheet of the
    /// supporting workbook and the loc on them.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExtPtgRef3D : IBiff8Structure
    {
        public short itabFirst { get; set; }

        public short itabLast { get; set; }

        public RgceLoc loc { get; set; }

        public void Read(BinaryReader reader)
        {
            itabFirst = reader.ReadInt16();
            itabLast = reader.ReadInt16();
            loc = new RgceLoc();
            loc.Read(reader);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(itabFirst);
            writer.Write(itabLast);
            loc.Write(writer);
        }

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            get { return 4 + 4; }
        }
    }
}
