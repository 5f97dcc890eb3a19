/*
 * Reads and writes the fixed-layout formula tokens of a cell or area reference, plus the
 * single-byte tokens for an error, parenthesis and union, through BinaryReader and BinaryWriter.
 * Each token class reads its leading byte, decodes the data-type bits from that byte, and then
 * reads its operands in a fixed order. Write emits the same layout in the same order. The Err
 * variants skip their location bytes on Read and write zeros in their place. Size reports the byte
 * count each layout takes, and Type reports NOTAVAILABLE for every class here.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
  /// <summary>
  /// A two-byte token: the token byte followed by one byte of error code, each read and written as
  /// a single raw byte.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgErr : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private BErr _err;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public BErr err
    {
      get
      {
        return _err;
      }
      set
      {
        _err = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(BinaryReader reader)
    {
      // The token byte comes first and the error byte second; Write keeps the same order, so a
      // token read here writes back the same two bytes.
      byte ptg = reader.ReadByte();
      Ptg = (Ptg)ptg;
      err = (BErr)reader.ReadByte();
    }

    public void Write(BinaryWriter writer)
    {
      // The double cast keeps only the low eight bits of the Ptg value, so any value above 255
      // loses its high byte when written.
      writer.Write((byte)(ushort)Ptg);
      writer.Write((byte)err);
    }

    #endregion

    #region IBiff8Struct Members
    
    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One byte for the token plus one byte for the error code.
        return 2;
      }
    }

    #endregion
  }

  /// <summary>
  /// A cell location as two 16-bit values, which Read and Write handle in row-then-column order;
  /// the reference tokens below embed it.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class RgceLoc : IBiff8Structure
  {
    #region Fields

    private ushort _row;
    private ushort _column;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the first row in a reference.
    /// </summary>
    public ushort row
    {
      get
      {
        return _row;
      }
      set
      {
        _row = value;
      }
    }

    /// <summary>
    /// Gets or sets the first column in a reference.
    /// </summary>
    public ushort column
    {
      get
      {
        return _column;
      }
      set
      {
        _column = value;
      }
    }

    #endregion

    #region IBiff8Structure Members

    public void Read(System.IO.BinaryReader reader)
    {
      // BinaryReader reads little-endian, so the row comes from the first two bytes and the column
      // from the next two; Write must keep this order for a read and a write to round-trip.
      row = reader.ReadUInt16();
      column = reader.ReadUInt16();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write(row);
      writer.Write(column);
    }

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // Two ushorts of two bytes each; PtgRef and PtgRef3d count these four bytes in their own
        // Size.
        return 4;
      }
    }

    #endregion
  }

  /// <summary>
  /// A single-cell reference token: the token byte followed by an RgceLoc, five bytes in all.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgRef : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;
    private RgceLoc _loc;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    public RgceLoc loc
    {
      get
      {
        return _loc;
      }
      set
      {
        _loc = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      // Ptg keeps the whole byte, data-type bits included, so Write reproduces those bits from Ptg
      // alone and never consults DataType.
      Ptg = (Ptg)PtgAndDataType;
      // Bits 5 and 6 hold the data type; for example a byte of 0x6A gives 0x6A & 0x60 = 0x60, and
      // 0x60 >> 5 = 3.
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      // Each Read builds a fresh RgceLoc, so a location assigned before the call is replaced, not
      // filled in.
      loc = new RgceLoc();
      loc.Read(reader);
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      // loc must be set before Write, or the call throws NullReferenceException; an object filled
      // by Read always has one.
      loc.Write(writer);
    }

    #endregion

    #region IBiff8Struct Members

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte plus the four bytes of RgceLoc.
        return 5;
      }
    }

    #endregion
  }

  /// <summary>
  /// A reference token whose four location bytes are kept neither on Read nor on Write; only the
  /// token byte and the decoded data type remain.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgRefErr : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      // The four location bytes are read only to advance the stream past them; their value is
      // dropped.
      reader.ReadUInt32();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      writer.Write((UInt32)0); // go for nil all the way
    }

    #endregion

    #region IBiff8Struct Members
    
    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte plus the four skipped location bytes, matching what Read consumes and
        // Write emits.
        return 5;
      }
    }

    #endregion
  }

  /// <summary>
  /// A reference token with a 16-bit ixti value placed between the token byte and the location; the
  /// constructor flag picks which location type is read and written.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgRef3d : IPtgStructure, IBiff8Structure
  {
    #region ctor

    /// <summary>
    /// The flag is fixed here, because its setter is private, so one instance always uses the same
    /// location layout for both Read and Write.
    /// </summary>
    public PtgRef3d(bool isPartOfNameParsedFormula)
    {
      IsPartOfNameParsedFormula = isPartOfNameParsedFormula;
    }

    #endregion

    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;
    private ushort _ixti;
    private ushort? _ixti_bak;
    private RgceLoc _loc;
    private RgceLocRel _locRel;
    private bool _IsPartOfNameParsedFormula;
    
    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    public ushort ixti
    {
      get
      {
        return _ixti;
      }
      set
      {
        _ixti = value;
      }
    }

    public ushort? ixti_bak
    {
      get
      {
        return _ixti_bak;
      }
      set
      {
        _ixti_bak = value;
      }
    }

    public RgceLoc loc
    {
      get
      {
        return _loc;
      }
      set
      {
        _loc = value;
      }
    }

    public RgceLocRel locRel
    {
      get
      {
        return _locRel;
      }
      set
      {
        _locRel = value;
      }
    }

    public bool IsPartOfNameParsedFormula
    {
      get
      {
        return _IsPartOfNameParsedFormula;
      }
      private set
      {
        _IsPartOfNameParsedFormula = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      // ixti must be read before the location, because the layout puts it directly after the token
      // byte.
      ixti = reader.ReadUInt16();
      // When the flag is set, the location goes into locRel and loc stays as it was; otherwise the
      // reverse, so only one of the two is filled by a Read.
      if (IsPartOfNameParsedFormula)
      {
        locRel = new RgceLocRel();
        locRel.Read(reader);
      }
      else
      {
        loc = new RgceLoc();
        loc.Read(reader);
      }
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      writer.Write(ixti);
      // Write picks the same branch as Read, so the location field that matches the flag must be
      // non-null or the call throws NullReferenceException.
      if (IsPartOfNameParsedFormula)
      {
        locRel.Write(writer);
      }
      else
      {
        loc.Write(writer);
      }
    }

    #endregion

    #region IBiff8Struct Members

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte, two for ixti and four for the location; this count holds for the loc
        // branch, where RgceLoc's Size is 4.
        return 7;
      }
    }

    #endregion
  }

  /// <summary>
  /// The three-dimensional form of PtgRefErr: ixti is kept, but the four location bytes after it
  /// are skipped on Read and written as zeros.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgRefErr3d : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;
    private ushort _ixti;
    private ushort? _ixti_bak;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    public ushort ixti
    {
      get
      {
        return _ixti;
      }
      set
      {
        _ixti = value;
      }
    }

    public ushort? ixti_bak
    {
      get
      {
        return _ixti_bak;
      }
      set
      {
        _ixti_bak = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      ixti = reader.ReadUInt16();
      // Only advances past the location; whatever it held is lost, and Write later puts zeros in
      // its place.
      reader.ReadUInt32();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      writer.Write(ixti);
      writer.Write((UInt32)0); // go for nil all the way
    }

    #endregion

    #region IBiff8Struct Members

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte, two for ixti and four skipped location bytes.
        return 7;
      }
    }

    #endregion
  }

  /// <summary>
  /// An area token: the token byte followed by an RgceArea; this Read and Write handle no ixti
  /// bytes, even though the class declares the field.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgArea : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;
    private ushort _ixti;
    private ushort? _ixti_bak;
    private RgceArea _area;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    public ushort ixti
    {
      get
      {
        return _ixti;
      }
      set
      {
        _ixti = value;
      }
    }

    public ushort? ixti_bak
    {
      get
      {
        return _ixti_bak;
      }
      set
      {
        _ixti_bak = value;
      }
    }

    public RgceArea area
    {
      get
      {
        return _area;
      }
      set
      {
        _area = value;
      }
    }

    #endregion

    #region IBiff8Struct Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      
      // A new RgceArea is created on every Read, so Write needs area set, either by Read or by the
      // caller, before it is called.
      area = new RgceArea();
      area.Read(reader);
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      area.Write(writer);
    }

    #endregion
    
    #region IBiff8Structure Members

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte, leaving eight bytes for RgceArea in this count.
        return 9;
      }
    }

    #endregion
  }

  /// <summary>
  /// An area token whose eight area bytes are skipped on Read as two 32-bit reads and written back
  /// as two zero UInt32 values.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgAreaErr : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    #endregion

    #region IBiff8Struct Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      // The two reads together skip the eight area bytes and keep nothing of them.
      reader.ReadUInt32();
      reader.ReadUInt32();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      writer.Write((UInt32)0);
      writer.Write((UInt32)0); // go for nil all the way
    }

    #endregion
    
    #region IBiff8Structure Members

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte plus the eight skipped bytes, the same size as PtgArea.
        return 9;
      }
    }

    #endregion
  }

  /// <summary>
  /// An area token with a 16-bit ixti between the token byte and the RgceArea, read and written in
  /// that order.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgArea3d : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;
    private ushort _ixti;
    private ushort? _ixti_bak;
    private RgceArea _area;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    public ushort ixti
    {
      get
      {
        return _ixti;
      }
      set
      {
        _ixti = value;
      }
    }

    public ushort? ixti_bak
    {
      get
      {
        return _ixti_bak;
      }
      set
      {
        _ixti_bak = value;
      }
    }

    public RgceArea area
    {
      get
      {
        return _area;
      }
      set
      {
        _area = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      // ixti comes before the area in the stream, so these two steps cannot be swapped without
      // breaking the layout for both Read and Write.
      ixti = reader.ReadUInt16();
      area = new RgceArea();
      area.Read(reader);
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      writer.Write(ixti);
      area.Write(writer);
    }

    #endregion

    #region IBiff8Struct Members
    
    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte, two for ixti and eight for the area.
        return 11;
      }
    }

    #endregion
  }

  /// <summary>
  /// The three-dimensional form of PtgAreaErr: ixti is kept, and the eight area bytes are skipped
  /// on Read and written as zeros.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgAreaErr3d : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;
    private PtgDataType _dataType;
    private ushort _ixti;
    private ushort? _ixti_bak;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    public PtgDataType DataType
    {
      get
      {
        return _dataType;
      }
      set
      {
        _dataType = value;
      }
    }

    public ushort ixti
    {
      get
      {
        return _ixti;
      }
      set
      {
        _ixti = value;
      }
    }

    public ushort? ixti_bak
    {
      get
      {
        return _ixti_bak;
      }
      set
      {
        _ixti_bak = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte PtgAndDataType = reader.ReadByte(); // read the ptg and find the datatype
      Ptg = (Ptg)PtgAndDataType;
      DataType = (PtgDataType)((PtgAndDataType & 0x60) >> 5);
      ixti = reader.ReadUInt16();
      // These two reads skip the eight area bytes that follow ixti and keep nothing of them.
      reader.ReadUInt32();
      reader.ReadUInt32();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
      writer.Write(ixti);
      writer.Write((UInt32)0); // go for nil all the way
      writer.Write((UInt32)0); // same here
    }

    #endregion

    #region IBiff8Struct Members

    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // One token byte, two for ixti and eight skipped bytes, the same size as PtgArea3d.
        return 11;
      }
    }

    #endregion
  }

  /// <summary>
  /// A one-byte token with no operands; unlike the reference tokens, no data type is decoded from
  /// it.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgParen : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }

    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte ptg = reader.ReadByte();
      // Masking with 0x7F clears only the top bit, so Ptg here still holds bits 5 and 6; for
      // example 0x95 becomes 0x15, and Write later emits that masked value.
      Ptg = (Ptg)(ushort)(ptg & 0x7F);
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
    }

    #endregion

    #region IBiff8Struct Members
    
    public BiffRec Type
    {
      get
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get
      {
        // The token has no operands, so it is a single byte.
        return 1;
      }
    }

    #endregion
  }

  /// <summary>
  /// A one-byte operand-free token, read and written exactly like PtgParen.
  /// </summary>
  [System.CLSCompliant(false)]
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class PtgUnion : IPtgStructure, IBiff8Structure
  {
    #region Fields

    private Ptg _ptg;

    #endregion

    #region Properties

    public Ptg Ptg
    {
      get
      {
        return _ptg;
      }
      set
      {
        _ptg = value;
      }
    }
    #endregion

    #region IPtgStructure Members

    public void Read(System.IO.BinaryReader reader)
    {
      byte ptg = reader.ReadByte();
      // The same 0x7F mask as in PtgParen: only the high bit is dropped before the byte is stored
      // as Ptg.
      Ptg = (Ptg)(ushort)(ptg & 0x7F);
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((byte)(ushort)Ptg);
    }

    #endregion

    #region IBiff8Structure Members

    public BiffRec Type
    {
      get 
      {
        return BiffRec.NOTAVAILABLE;
      }
    }

    public int Size
    {
      get 
      {
        // A single token byte with nothing after it.
        return 1;
      }
    }

    #endregion
  }
}
