/*
 * Holds a fixed-length block-start record: a FrtHeaderOld followed by an ObjectKind, a context
 * value and two instance values, all 16-bit. Read parses them in that order and Write emits them
 * in the same order, so the two stay symmetric. Size is computed from a fresh FrtHeaderOld plus
 * eight bytes and does not depend on the instance's own fields.
 */
#region Using Directives

using System;
using System.IO;

#endregion

namespace FarPoint.Excel
{
  #region StartBlock

  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class StartBlock : IBiff8Structure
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

    public UInt16 iObjectInstance1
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

    public UInt16 iObjectInstance2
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
      // Read always builds its own header, replacing any header assigned through the frtHeaderOld
      // property.
      this._frtHeaderOld = new FrtHeaderOld();
      this._frtHeaderOld.Read(reader);

      // Passing the value through short first means values above 32767 become negative ObjectKind
      // values; Write's ushort cast restores the original bits.
      this._iObjectKind = (ObjectKind)((short)reader.ReadUInt16());
      this._iObjectContext = reader.ReadUInt16();
      this._iObjectInstance1 = reader.ReadUInt16();
      this._iObjectInstance2 = reader.ReadUInt16();
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      // Without a header, the output begins directly with the kind value.
      if (this._frtHeaderOld != null)
        this._frtHeaderOld.Write(writer);

      writer.Write((ushort)this._iObjectKind);
      writer.Write(this._iObjectContext);
      writer.Write(this._iObjectInstance1);
      writer.Write(this._iObjectInstance2);
    }

    /// <summary>
    /// Gets the type of the record.
    /// </summary>
    public BiffRec Type
    {
      get { return BiffRec.STARTBLOCK; }
    }

    /// <summary>
    /// Size in the data returned by Read.
    /// </summary>
    public int Size
    {
      get
      {
        // The eight bytes cover the four 16-bit fields that follow the header.
        return (new FrtHeaderOld().Size) + 2 + 2 + 2+ 2;
      }
    }
    #endregion
  }

  #endregion
}
