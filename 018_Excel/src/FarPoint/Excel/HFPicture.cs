#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region HFPicture

  /// <summary>
  /// Header and footer picture record; reading, writing and Size all throw.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class HFPicture : IBiff8Structure
  {
    #region Properties

    
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      throw new System.Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }

    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      throw new System.Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.HFPICTURE; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
        throw new System.Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
      }
    }

    #endregion


  }
  #endregion
}
