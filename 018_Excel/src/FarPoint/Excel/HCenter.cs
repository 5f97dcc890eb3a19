#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region HCenter

  /// <summary>
  /// A 2-byte flag for horizontal centring on the printed page.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class HCenter : IBiff8Structure
  {
    #region Properties

    private bool _isHCenter;

    /// <summary>
    /// Specifies whether the sheet is to be centered between the horizontal margins when it is printed.
    /// </summary>
    public bool hcenter
    {
      get
      {
        return this._isHCenter;
      }
      set
      {
        this._isHCenter = value;
      }
    }
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      // Only a value of exactly 1 means true; any other value reads as false.
      this._isHCenter = reader.ReadInt16() == 0x0001 ? true : false;
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      if (this._isHCenter)
        writer.Write((short)0x0001);
      else
        writer.Write((short)0x0000);
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.HCENTER; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
          return 2;
      }
    }
    #endregion
  }
  #endregion
}
