#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region WriteProtect

  /// <summary>
  /// Marker record with no payload; its presence alone carries the meaning.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class WriteProtect : IBiff8Structure
  {
    #region Properties
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
    }

    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.WRITEPROT; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get { return 0; }
    }
    #endregion
  }

  #endregion
}
