/*
 * Holds a web-publishing record: a FrtRefHeaderU, source and destination type bytes, an option bit
 * field, style and count integers, four WebStrings, an optional 32-bit value and a trailing run of
 * raw bytes. The record length is supplied to the constructor, and Read uses it to work out how
 * many raw bytes remain after the variable-length strings. Write rebuilds the option bits from the
 * two Boolean flags and writes zeros in place of the reserved and trailing fields.
 */
#region Using Directives

using System;
using System.IO;


#endregion

namespace FarPoint.Excel
{
  #region WebPub

  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class WebPub : IBiff8Structure
  {
    #region Properties
    /// <summary>
    /// Record length from the constructor. Size returns it as is and can overwrite it, and it is
    /// not recomputed when fields change.
    /// </summary>
    private int _size;
    private FrtRefHeaderU _frtRefHeader;
    private byte _tws;
    private byte _twd;
    private Boolean _fAutoRepublish;
    private Boolean _fMhtml;
    private int _nStyleID;
    private int _cb;
    private WebString _srcName;
    private WebString _stFileDest;
    private WebString _stDivId;
    private WebString _stTitle;
    private int _crtid;
    /// <summary>
    /// Bytes between the last parsed field and the trailing 16-bit value, kept as read and written
    /// back unchanged.
    /// </summary>
    private byte[] _frtRgb;

    /// <summary>
    /// get/set
    /// </summary>
    public FrtRefHeaderU frtRefHeaderU
    {
      get
      {
        return this._frtRefHeader;
      }
      set
      {
        this._frtRefHeader = value;
      }
    }

    /// <summary>
    ///An unsigned integer that specifies the worksheet or defined name source type;
    /// </summary>
    public byte tws
    {
      get
      {
        return this._tws;
      }
      set
      {
        this._tws = value;
      }
    }

    /// <summary>
    ///An unsigned integer that specifies the worksheet destination type;
    /// see WebPublishObject in BIFF8 Specification
    /// </summary>
    public byte twd
    {
      get
      {
        return this._twd;
      }
      set
      {
        this._twd = value;
      }
    }

    /// <summary>
    ///Boolean that specifies whether to auto republish a page.
    /// </summary>
    public Boolean fAutoRepublish
    {
      get
      {
        return this._fAutoRepublish;
      }
      set
      {
        this._fAutoRepublish = value;
      }
    }


    /// <summary>
    ///Boolean that specifies whether to save as a single MIME file. 
    /// </summary>
    public Boolean fMhtml
    {
      get
      {
        return this._fMhtml;
      }
      set
      {
        this._fMhtml = value;
      }
    }

    /// <summary>
    /// get/set
    /// </summary>
    public int nStyleId
    {
      get
      {
        return this._nStyleID;
      }
      set
      {
        this._nStyleID = value;
      }
    }

    public int cb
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

    public WebString srcName
    {
      get
      {
        return this._srcName;
      }
      set
      {
        this._srcName = value;
      }
    }

    public WebString stFileDest
    {
      get
      {
        return this._stFileDest;
      }
      set
      {
        this._stFileDest = value;
      }
    }

    public WebString stDivId
    {
      get
      {
        return this._stDivId;
      }
      set
      {
        this._stDivId = value;
      }
    }

    public WebString stTitle
    {
      get
      {
        return this._stTitle;
      }
      set
      {
        this._stTitle = value;
      }
    }


    /// <summary>
    /// 0x0000000 if the grfCrt flags of the WEBPUB.grbitOption field is equal to 0x0001, 
    /// this value MUST be 0x0000000.
    /// </summary>
    public int crtID
    {
      get
      {
        return this._crtid;
      }
      set
      {
        this._crtid = value;
      }
    }

    public byte[] frtRgb
    {
      get
      {
        return this._frtRgb;
      }
      set
      {
        this._frtRgb = value;
      }
    }

    #endregion

    public WebPub(int size)
    {
      this._size = size;
    }

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._frtRefHeader = new FrtRefHeaderU();
      this._frtRefHeader.Read(reader);

      this._tws = reader.ReadByte();
      this._twd = reader.ReadByte();
      // Only bits 0x0002 and 0x0008 are kept; any other option bits are dropped, so Write emits
      // them as zero.
      Int16 grbitOptions = reader.ReadInt16();

      this._fAutoRepublish = (grbitOptions & 0x0002) == 0x0002;
      this._fMhtml = (grbitOptions & 0x0008) == 0x0008;
      // The reserved 32-bit value is read only to advance the stream and is then discarded.
      Int32 reserved = reader.ReadInt32();

      this._nStyleID = reader.ReadInt32();
      this._cb = reader.ReadInt32();

      this._srcName = new WebString();
      this._srcName.Read(reader);

      this._stFileDest = new WebString();
      this._stFileDest.Read(reader);

      this._stDivId = new WebString();
      this._stDivId.Read(reader);

      this._stTitle = new WebString();
      this._stTitle.Read(reader);

      // The extra 32-bit field is present only when tws is 0x05, and Write applies the same test.
      if (this._tws == 0x05)
        this._crtid = reader.ReadInt32();

      // Example: _size 100, four strings of 4 bytes each and tws not 0x05 give 100 - (30 + 16 + 0
      // + 2) = 52 bytes for frtRgb. A negative result makes ReadBytes throw
      // ArgumentOutOfRangeException.
      int byteCount = _size - (30 + this._srcName.Size + this._stFileDest.Size + this._stDivId.Size + this._stTitle.Size + ((this._tws == 0x05) ? 4 : 0) + 2 );
      this._frtRgb = reader.ReadBytes(byteCount);
      // The trailing 16-bit value is consumed and discarded; Write always emits zero here.
      reader.ReadInt16();

    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      if (this._frtRefHeader != null)
        this._frtRefHeader.Write(writer);

      writer.Write(this._tws);
      writer.Write(this._twd);
     
     // Starts from zero, so only the two flags this class tracks can be set.
     Int16  _grbitOptions = 0x0000;
      if (this._fAutoRepublish)
         _grbitOptions |= 0x0002;

       if (this._fMhtml)
          _grbitOptions |= 0x0008;
      
      writer.Write(_grbitOptions);
      // The literal is an int, so four zero bytes are written, matching the reserved Int32 that
      // Read skips.
      writer.Write(0x0000);

      writer.Write(this._nStyleID);
      writer.Write(this._cb);

      if (this._srcName != null)
        this._srcName.Write(writer);

      if (this._stFileDest != null)
        this._stFileDest.Write(writer);

      if (this._stDivId != null)
        this._stDivId.Write(writer);

      if (this._stTitle != null)
        this._stTitle.Write(writer);

      if (this._tws == 0x05)
        writer.Write(this._crtid);

      // A null or empty frtRgb writes nothing, which places the trailing zero directly after the
      // last field.
      if (this._frtRgb != null && this._frtRgb.Length != 0)
        writer.Write(this._frtRgb);

      writer.Write((Int16)0x0000);

    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.WEBPUB; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get { return _size; }
      set { _size = value; }
    }
    #endregion
  }

  #endregion
}
