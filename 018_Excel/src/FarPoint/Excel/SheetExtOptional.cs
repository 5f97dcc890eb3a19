#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region SheetExtOptional

  /// <summary>
  /// Optional tail of the sheet extension record: a packed 32-bit word of flags followed by a
  /// colour structure.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class SheetExtOptional : IBiff8Structure
  {
    #region Properties

    private byte _icvPlain12;
    private byte _fCondFmtCalc;
    private byte _fNotPublished;
    private CFColor _cfColor;

    /// <summary>
    /// An unsigned integer that specifies the index to the color for sheet
    /// </summary>
    public byte icvPlain12
    {
      get
      {
        return this._icvPlain12;
      }
      set
      {
        this._icvPlain12 = value;
      }
    }

    /// <summary>
    ///Boolean that specifies whether or not the containing worksheet's conditional formatting calculations have been evaluated.
    /// </summary>
    public byte fCondFmtCalc
    {
      get
      {
        return this._fCondFmtCalc;
      }
      set
      {
        this._fCondFmtCalc = value;
      }
    }

    /// <summary>
    /// Boolean that specifies whether or not the containing worksheet has been published as a Web page.
    /// </summary>
    public byte fNotPublished
    {
      get
      {
        return this._fNotPublished;
      }
      set
      {
        this._fNotPublished = value;
      }
    }

    /// <summary>
    /// color structure
    /// </summary>
    public CFColor cfColor
    {
      get
      {
        return this._cfColor;
      }
      set
      {
        this._cfColor = value;
      }
    }
    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      int reserved1 = reader.ReadInt32();
      // Low 7 bits hold the colour index, so values range from 0 to 127.
      this._icvPlain12 = (byte)(reserved1 & 0x7F);
      // Bit 7 carries fCondFmtCalc and bit 8 fNotPublished; bits above 8 are
      // discarded on read.
      this._fCondFmtCalc = (byte)((reserved1 >> 7) & 0x01);
      this._fNotPublished = (byte)((reserved1 >> 8) & 0x01);
      _cfColor = new CFColor();
      _cfColor.Read(reader);

    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      int reserved = 0;
      // icvPlain12 is OR'd in without masking, so a value above 127 spills into the neighbouring
      // bits.
      reserved |= _icvPlain12;
      reserved |= _fCondFmtCalc << 7;
      reserved |= _fNotPublished << 8;
      writer.Write(reserved);

      // With no colour set, only the 4-byte word is written, though Size still dereferences the
      // colour.
      if (this._cfColor != null)
        this._cfColor.Write(writer);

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
        return 4 + this._cfColor.Size;
      }
    }
    #endregion
  }

  #endregion
}
