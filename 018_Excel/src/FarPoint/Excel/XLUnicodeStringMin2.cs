#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{

  #region XLUnicodeStringMin2
  /// <summary>
  /// A 2-byte count followed by that many strings with no per-string length prefix.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class XLUnicodeStringMin2 : IBiff8Structure
  {
    #region Properties
    private UInt16 _cch;
    private XLUnicodeStringNoCch[] _st;

    /// <summary>
    /// An unsigned integer that specifies the number of strings in Strings.
    /// </summary>
    public UInt16 CharCount
    {
      get
      {
        return this._cch;
      }
      set
      {
        this._cch = value;
      }
    }

    /// <summary>
    /// An array of XLUnicodeStringNoCch structures.
    /// </summary>
    public XLUnicodeStringNoCch[] Strings
    {
      get
      {
        return this._st;
      }
      set
      {
        this._st = value;
      }
    }
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._cch = reader.ReadUInt16();
      // A count of zero yields an empty array, and Write then emits only the count.
      this._st = new XLUnicodeStringNoCch[this._cch];
      XLUnicodeStringNoCch xlString;
      for (int i = 0; i < this._cch; i++)
      {
        xlString = new XLUnicodeStringNoCch();
        xlString.Read(reader);
        this._st[i] = xlString;
      }
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      // The count comes from CharCount, not from Strings.Length, so the two must be kept in step
      // when setting either one.
      writer.Write(this._cch);
      foreach (XLUnicodeStringNoCch item in this._st)
        item.Write(writer);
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
        // Size sums the sizes of the strings held in Strings.
        int size = 2;
        foreach (XLUnicodeStringNoCch item in this.Strings)
          size += item.Size;
        return size;
      }
    }
    #endregion
  }

  #endregion

}
