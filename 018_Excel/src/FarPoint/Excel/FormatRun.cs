#region Using Directives

using System;
using System.IO;


#endregion

namespace FarPoint.Excel
{
  /// <summary>
  /// One formatting run: the character position where it starts, followed by the font that applies
  /// from there.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class FormatRun : IBiff8Structure
  {
    #region Properties

    private UInt16 _ich;
    private FontIndex _ifnt;

    /// <summary>
    /// An unsigned integer that specifies the character position of the beginning for a particular formatting run
    /// </summary>
    public UInt16 CharIndex
    {
      get
      {
        return _ich;
      }
      set
      {
        _ich = value;
      }
    }

    /// <summary>
    /// An unsigned integer that specifies the FONT record that applies to the formatting run.
    /// </summary>
    public FontIndex Font
    {
      get
      {
        return _ifnt;
      }
      set
      {
        _ifnt = value;
      }
    }
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._ich = reader.ReadUInt16();
      // Read always creates a fresh FontIndex, so Size is only valid after Read or after Font has
      // been set.
      this._ifnt = new FontIndex();
      this._ifnt.Read(reader);
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      writer.Write(this._ich);
      // With no font set, only the 2-byte position is written, yet Size still dereferences the
      // font.
      if (this._ifnt != null)
        this._ifnt.Write(writer);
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
        return 2 + this._ifnt.Size;
      }
    }
    #endregion    
  }
}
