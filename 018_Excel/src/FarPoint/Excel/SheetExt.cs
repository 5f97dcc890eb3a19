#region Using Directives

using System;
using System.IO;
using System.Drawing;

#endregion

namespace FarPoint.Excel
{
  #region SheetExt

  /// <summary>
  /// Sheet extension carrying the tab colour, with an optional tail when cb is 40.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class SheetExt : IBiff8Structure
  {

    #region Properties
    private FrtHeader _frtHeader;
    private UInt32 _cb;
    private int _xclrType;
    private SheetExtOptional _sheetExtOptional;

    /// <summary>
    /// 8-byte FrtHeader structure that specifies an extession to a file format record
    /// </summary>
    public FrtHeader frtHeader
    {
      get
      {
        return this._frtHeader;
      }
      set
      {
        this._frtHeader = value;
      }
    }

    /// <summary>
    /// An unsigned integer that specifies the size in bytes
    /// </summary>
    public UInt32 cb
    {
      get
      {
        return this._cb;
      }
      set
      {
        this._cb = value;
      }
    }

    /// <summary>
    ///  A color
    /// </summary>
    public Color TabColor
    {
      get
      {
        // When the optional tail is present its colour takes precedence over _xclrType.
        if (this._sheetExtOptional != null)
          return this._sheetExtOptional.cfColor.Color;

        return ColorPalette.ConvertSystemColor(this._xclrType);
      }
      set
      {

        // The setter updates _xclrType and, while an optional tail exists, the tail's colour too,
        // as an untinted RGB colour (the only kind CFColor.Color can be given).
        this._xclrType = ColorPalette.ConvertColorFPToXLS(value,0x7F);
        if (this._sheetExtOptional != null)
        {
          this._sheetExtOptional.cfColor.xclrType = XColorType.XCLRRGB;
          this._sheetExtOptional.cfColor.numTint = 0;
          this._sheetExtOptional.cfColor.Color = value;
        }
      }
    }

    ///<summary>
    ///Optional SheetExtOptional
    /// </summary>

    public SheetExtOptional sheetExtOptional
    {
        get
        {
            return this._sheetExtOptional;
        }
        set
        {
            this._sheetExtOptional = value;
        }
    }

    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._frtHeader = new FrtHeader();
      this._frtHeader.Read(reader);

      this._cb = reader.ReadUInt32();
      this._xclrType = reader.ReadInt32();

      // Only a cb of exactly 40 signals the optional tail; any other value stops after the colour
      // type.
      if (this._cb == 40)
      {
        this._sheetExtOptional = new SheetExtOptional();
        this._sheetExtOptional.Read(reader);
      }
    }
    
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      if (this._frtHeader != null)
        this._frtHeader.Write(writer);
      else
      {
        this._frtHeader = new FrtHeader();
        // A missing header is created with record type 0x0862 and kept, so later calls reuse it.
        this._frtHeader.rt = 0x0862;
        this._frtHeader.Write(writer);
      }
      writer.Write(this._cb);
      writer.Write(this._xclrType);
      // cb is written even when the tail is null, in which case the written bytes and the declared
      // cb disagree.
      if (this._cb == 40 && _sheetExtOptional!=null)
        this._sheetExtOptional.Write(writer);
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.SHEETEXT; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {    
        // Size requires both the header and, when cb is 40, the tail; it throws if either is null.
        return this._frtHeader.Size + 4 + 4+ (this._cb == 40 ? this._sheetExtOptional.Size : 0);       
      }
    }
    #endregion
  }

  #endregion
}
