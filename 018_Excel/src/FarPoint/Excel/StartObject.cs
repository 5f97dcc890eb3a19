/*
 * Holds an object-start record: a FrtHeaderOld, an ObjectKind, a context value and two instance
 * values. It can be parsed from a BinaryReader or directly from a byte array at a given offset,
 * and both paths fill the same fields in the same order. Only the BinaryWriter path can write the
 * record back, because the array Write throws. Size is fixed at a fresh header's size plus eight
 * bytes.
 */
#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region StartObject

  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class StartObject : IBiff8Structure, IBiff8StructureOptimizedSupport
  {
    #region Properties

    private FrtHeaderOld _frtHeaderOld;
    private ObjectKind _iObjectKind;
    private UInt16 _iObjectContext;
    private UInt16 _iObjectInstance1;
    private UInt16 _iObjectInstance2;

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

    public UInt16 iObjectContext
    {
      get
      {
        return this._iObjectContext;
      }
      set
      {
        this._iObjectContext = value;
      }
    }

    /// <summary>
    /// Named iObjectInstanced1 but backed by _iObjectInstance1, which both Read methods fill with
    /// the first instance value.
    /// </summary>
    public UInt16 iObjectInstanced1
    {
      get
      {
        return this._iObjectInstance1;
      }
      set
      {
        this._iObjectInstance1 = value;
      }
    }

    public UInt16 iObjectInstanced2
    {
      get
      {
        return this._iObjectInstance2;
      }
      set
      {
        this._iObjectInstance2 = value;
      }
    }


    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._frtHeaderOld = new FrtHeaderOld();
      this._frtHeaderOld.Read(reader);

      this._iObjectKind = (ObjectKind)(short)reader.ReadUInt16();
      this._iObjectContext = reader.ReadUInt16();
      this._iObjectInstance1 = reader.ReadUInt16();
      this._iObjectInstance2 = reader.ReadUInt16();
    }

    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      if (this._frtHeaderOld != null)
        this._frtHeaderOld.Write(writer);

      writer.Write((ushort)this._iObjectKind);
      writer.Write(this._iObjectContext);
      writer.Write(this._iObjectInstance1);
      writer.Write(this._iObjectInstance2);
    }

    public int Read(byte[] buffer, int offset)
    {
      // The header parses itself and returns the offset where its bytes end, and the reads below
      // continue from that offset.
      this._frtHeaderOld = new FrtHeaderOld();
      offset = this._frtHeaderOld.ReadFromBuffer(buffer, offset);
      // Each 16-bit value is assembled low byte first; for example, bytes 0x34, 0x12 give 0x1234.
      this._iObjectKind = (ObjectKind)((short)((ushort)(buffer[offset++] | buffer[offset++] << 8)));
      this._iObjectContext = (ushort)(buffer[offset++] | buffer[offset++] << 8);
      this._iObjectInstance1 = (ushort)(buffer[offset++] | buffer[offset++] << 8);
      this._iObjectInstance2 = (ushort)(buffer[offset++] | buffer[offset++] << 8);
      // The returned offset is eight bytes past the end of the header, ready for whatever follows
      // in the buffer.
      return offset;
    }

    /// <summary>
    /// Always throws NotSupportedException, so callers must serialize through Write(BinaryWriter).
    /// </summary>
    public int Write(byte[] buffer, int offset)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.STARTOBJECT; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
        return (new FrtHeaderOld().Size) + 2 + 2 + 2 + 2;
      }
    }
    #endregion
  }

  #endregion
}
