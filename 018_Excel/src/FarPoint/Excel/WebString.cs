#region Using Directives

using System;
using System.IO;


#endregion

namespace FarPoint.Excel
{

  /// <summary>
  /// A length-prefixed string padded to an even byte count.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class WebString : IBiff8Structure
  {

    #region Properties

    private Int16 _cch;
    private XLUnicodeStringNoCch _str;
    private byte _buffer;
    /// <summary>
    /// An integer that specifies the count of characters in str.
    /// </summary>
    public Int16 cch
    {
      get { return this._cch; }
      set { this._cch = value; }
    }

    /// <summary>
    /// An XLUnicodeStringNoCch that specifies a string
    /// </summary>
    public XLUnicodeStringNoCch str
    {
      get { return this._str; }
      set { this._str = value; }
    }

    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {

      this._cch = reader.ReadInt16();
      this._str = new XLUnicodeStringNoCch();
      this._str.Read(reader);


      // One pad byte is consumed after an odd-sized string so the next field starts on a 2-byte
      // boundary; for example a 5-byte string is followed by 1 pad byte.
      if (((this._str.Size) % 2) == 1)
        this._buffer = reader.ReadByte();

    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      writer.Write(this._cch);

      if (this._str != null)
        this._str.Write(writer);

      // Writing mirrors the read padding, and Size adds the same byte, so 2 + 5 + 1 = 8.
      if ((this._str.Size) % 2 == 1)
        writer.Write((byte)0x0);
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.NOTAVAILABLE; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
        return 2 + this._str.Size + (this._str.Size % 2);
      }
    }
    #endregion
  }
}
