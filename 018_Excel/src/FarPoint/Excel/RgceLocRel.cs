using System.IO;

namespace FarPoint.Excel
{
  /// <summary>
  /// A cell location inside a defined-name formula: the row and the column word (with its
  /// relative-row and relative-column bits), each a little-endian 16-bit value.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class RgceLocRel : IBiff8Structure
  {
    public ushort row { get; set; }

    public ushort column { get; set; }

    public void Read(BinaryReader reader)
    {
      row = reader.ReadUInt16();
      column = reader.ReadUInt16();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write(row);
      writer.Write(column);
    }

    public BiffRec Type
    {
      get { return BiffRec.NOTAVAILABLE; }
    }

    public int Size
    {
      get { return 4; }
    }
  }
}
