#region Using Directives

using System;
using System.IO;


#endregion

namespace FarPoint.Excel
{
  /// <summary>
  /// A cell reference: zero-based row, zero-based column and a format index, each stored as 2
  /// bytes, for 6 bytes in all.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class Cell : IBiff8Structure
  {
    #region Properties
    private UInt16 _rw;
    private UInt16 _col;
    private UInt16 _ixfe;
    /// <summary>
    /// An unsigned integer that specifies the zero-based row number
    /// </summary>
    public UInt16 Row
    {
      get
      {
        return _rw;
      }
      set
      {
        _rw = value;
      }
    }
    /// <summary>
    /// An unsigned integer that specifies the zero-based index of the column
    /// </summary>
    public UInt16 Column
    {
      get
      {
        return _col;
      }
      set
      {
        _col = value;
      }
    }

    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {

      this._rw = reader.ReadUInt16();
      this._col = reader.ReadUInt16();
      // The format index is read and written to keep the 6-byte layout, but no property exposes
      // it.
      this._ixfe = reader.ReadUInt16();
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      writer.Write(this._rw);
      writer.Write(this._col);
      writer.Write(this._ixfe);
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
        return 6;
      }
    }
    #endregion
  }
}
