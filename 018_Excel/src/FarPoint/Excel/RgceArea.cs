using System.IO;

namespace FarPoint.Excel
{
  /// <summary>
  /// The area of a parsed formula token: first row, last row, first column and last column, each a
  /// little-endian 16-bit value; the column words carry the relative-row and relative-column bits.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class RgceArea : IBiff8Structure
  {
    public ushort rowFirst { get; set; }

    public ushort rowLast { get; set; }

    public ushort columnFirst { get; set; }

    public ushort columnLast { get; set; }

    public void Read(BinaryReader reader)
    {
      rowFirst = reader.ReadUInt16();
      rowLast = reader.ReadUInt16();
      columnFirst = reader.ReadUInt16();
      columnLast = reader.ReadUInt16();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write(rowFirst);
      writer.Write(rowLast);
      writer.Write(columnFirst);
      writer.Write(columnLast);
    }

    public BiffRec Type
    {
      get { return BiffRec.NOTAVAILABLE; }
    }

    public int Size
    {
      get { return 8; }
    }
  }
}
