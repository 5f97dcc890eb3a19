#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region Begin

  /// <summary>
  /// Marker record with no payload that opens a nested record group; it reads and writes nothing.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class Begin : IBiff8Structure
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
      get { return BiffRec.BEGIN; }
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
