/*
 * Holds a fixed-length block-end record: a FrtHeaderOld, an ObjectKind and three 16-bit fields
 * that are passed through without interpretation. Read fills the fields in stream order and Write
 * emits them in that same order. Size does not look at the instance; it measures a freshly built
 * FrtHeaderOld and adds eight bytes for the four 16-bit fields.
 */
#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region EndBlock

  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class EndBlock : IBiff8Structure
  {

    #region Properties

    private FrtHeaderOld _frtHeaderOld;
    private ObjectKind _iObjectKind;
    private UInt16 _unused1;
    private UInt16 _unused2;
    private UInt16 _unused3;
    

    public FrtHeaderOld frtHeaderOld
    {
      get
      {
        return this._frtHeaderOld;
      }
      set
      {
        this._frtHeaderOld = value;
      }
    }

    public ObjectKind iObjectKind
    {
      get
      {
        return this._iObjectKind;
      }
      set
      {
        this._iObjectKind = value;
      }
    }

    public UInt16 unused1
    {
      get
      {
        return this._unused1;
      }
      set
      {
        this._unused1 = value;
      }
    }

    public UInt16 unused2
    {
      get
      {
        return this._unused2;
      }
      set
      {
        this._unused2 = value;
      }
    }

    public UInt16 unused3
    {
      get
      {
        return this._unused3;
      }
      set
      {
        this._unused3 = value;
      }
    }


    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      // Read always replaces any header assigned earlier with one parsed from the stream.
      this._frtHeaderOld = new FrtHeaderOld();
      this._frtHeaderOld.Read(reader);

      // The raw 16-bit value goes through short before the enum cast, so a stored value above
      // 32767 becomes a negative ObjectKind; Write's ushort cast turns it back into the same two
      // bytes.
      this._iObjectKind = (ObjectKind)((short)reader.ReadUInt16());

      this._unused1 = reader.ReadUInt16();
      this._unused2 = reader.ReadUInt16();
      this._unused3 = reader.ReadUInt16();
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      // When no header is set, nothing is written for it and the output starts with the kind
      // value.
      if (this._frtHeaderOld != null)
        this._frtHeaderOld.Write(writer);

      writer.Write((ushort)this._iObjectKind);

      writer.Write(this._unused1);
      writer.Write(this._unused2);
      writer.Write(this._unused3);
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.ENDBLOCK; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
        return (new FrtHeaderOld().Size) + 2 + 2 + 2+ 2;
      }
    }
    #endregion
  }

  #endregion
}
