/*
 * Holds an object-end record made of a FrtHeaderOld, an ObjectKind and three trailing 16-bit
 * fields. It can be parsed from a BinaryReader or straight from a byte array. In both paths the
 * record length passed to the constructor decides whether the trailing fields are read: at six
 * bytes or fewer, only the header and kind are consumed. Writing works only through the
 * BinaryWriter path, which always emits all three trailing fields.
 */
#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region EndObject

  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class EndObject : IBiff8Structure, IBiff8StructureOptimizedSupport
  {
    #region Properties

    private FrtHeaderOld _frtHeaderOld;
    private ObjectKind _iObjectKind;
    private UInt16 _unused1;
    private UInt16 _unused2;
    private UInt16 _unused3;
    /// <summary>
    /// Record length from the constructor; the parameterless constructor leaves it at 0, so both
    /// Read methods then skip the trailing fields.
    /// </summary>
    private int _size;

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

    public EndObject(int size)
    {
      this._size = size;
    }

    public EndObject()
    {
    }

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._frtHeaderOld = new FrtHeaderOld();
      this._frtHeaderOld.Read(reader);
      this._iObjectKind = (ObjectKind)((short)reader.ReadUInt16());

      // Example: a size of 6 consumes only the header and kind and leaves unused1 to unused3 at
      // their previous values, while a size of 12 reads all three.
      if (this._size > 6)
      {
        this._unused1 = reader.ReadUInt16();
        this._unused2 = reader.ReadUInt16();
        this._unused3 = reader.ReadUInt16();
      }
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      if (this._frtHeaderOld != null)
        this._frtHeaderOld.Write(writer);

      writer.Write((ushort)this._iObjectKind);

      writer.Write(this._unused1);
      writer.Write(this._unused2);
      writer.Write(this._unused3);
    }

    public int Read(byte[] buffer, int offset)
    {
      this._frtHeaderOld = new FrtHeaderOld();
      offset = this._frtHeaderOld.ReadFromBuffer(buffer, offset);
      // Bytes are combined low byte first, and the operands are evaluated left to right, so bytes
      // 0x05, 0x00 give 5.
      this._iObjectKind = (ObjectKind)((short)((ushort)(buffer[offset++] | buffer[offset++] << 8)));
      if (this._size > 6)
      {
        this._unused1 = (ushort)(buffer[offset++] | buffer[offset++] << 8);
        this._unused2 = (ushort)(buffer[offset++] | buffer[offset++] << 8);
        this._unused3 = (ushort)(buffer[offset++] | buffer[offset++] << 8);
      }
      // Returns the offset just past the last byte consumed, so a caller can continue parsing from
      // there.
      return offset;
    }

    public int Write(byte[] buffer, int offset)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.ENDOBJECT; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
        // Size ignores _size and always counts the three trailing fields.
        return new FrtHeaderOld().Size + 2 + 2 + 2 + 2;
      }
    }
    #endregion
  }

  #endregion
}
