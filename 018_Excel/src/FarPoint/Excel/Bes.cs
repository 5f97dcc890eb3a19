#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region Bes

  /// <summary>
  /// A 2-byte Boolean-or-error value: the value byte comes first, then the flag byte that says how
  /// to interpret it.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class Bes : IBiff8Structure
  {
    #region Properties

    private byte _bBoolErr;
    /// <summary>
    /// A byte that specifies a Boolean or an error value (depending on fError).
    /// </summary>
    public byte bBoolErr
    {
      get
      {
        return this._bBoolErr;
      }
      set
      {
        this._bBoolErr = value;
      }
    }

    private byte _fError;

    /// <summary>
    /// A byte that specifies whether bBoolErr contains a Boolean (true or false), or an error value (section 2.5.6).
    /// </summary>
    public byte fError
    {
      get
      {
        return this._fError;
      }
      set
      {
        this._fError = value;
      }
    }

    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      // Field order on disk is value then flag; swapping these reads misinterprets every value.
      this._bBoolErr = reader.ReadByte();
      this._fError = reader.ReadByte();
    }

    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      writer.Write(this._bBoolErr);
      writer.Write(this._fError);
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
      get { return 2; }
    }
    #endregion
  }

  #endregion
}
