#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region TopMargin

  /// <summary>
  /// Top margin stored as an 8-byte double, in inches.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class TopMargin : IBiff8Structure
  {
    #region Properties

    private double _num;
    /// <summary>
    /// get/set
    /// </summary>
    public double Inches
    {
      get
      {
        return this._num;
      }
      set
      {
        this._num = value;
      }
    }
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      // The value is taken as read, with no range check.
      this._num = reader.ReadDouble();
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
       writer.Write(this._num);
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.TOPMARGIN; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
       get
      {
          return 8;
      }
    }
    #endregion
  }

  #endregion
}
