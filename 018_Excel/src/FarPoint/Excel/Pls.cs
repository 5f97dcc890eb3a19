#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region Pls

  /// <summary>
  /// Printer settings: a 2-byte environment word followed by raw bytes that are kept opaque.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class Pls : IBiff8Structure
  {
    #region Properties
    private int _size;
    private byte[] _rgb;

    public byte[] rgb
    {
      get
      {
        return this._rgb;
      }
      set
      {
        this._rgb = value;
      }
    }

    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      Int16 env = reader.ReadInt16();
      // The raw bytes fill the rest of the record, which is its size minus the 2-byte word.
      this._rgb = reader.ReadBytes(this._size - sizeof(short));
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      // The environment word is always written as 0, whatever value was read.
      writer.Write((Int16)0);

      if (this._rgb != null)
        writer.Write(this._rgb);
    }

    public Pls(int size)
    {
      this._size = size;
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.PLS; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get{return this._size;}
    }
    #endregion

  }
  #endregion
}
