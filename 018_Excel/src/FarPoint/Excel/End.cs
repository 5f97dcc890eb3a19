#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region End

  /// <summary>
  /// Marker record with no payload that closes the group opened by a Begin record.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class End : IBiff8Structure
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
      get { return BiffRec.END; }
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
