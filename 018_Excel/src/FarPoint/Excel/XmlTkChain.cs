#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;

#endregion

namespace FarPoint.Excel
{
  #region XmlTkChain

  /// <summary>
  /// Holds one chain record: a version byte, a reserved byte and a parent id, followed either by
  /// one parsed overlay structure or by the raw remaining payload bytes.
  /// </summary>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  [CLSCompliant(false)]
  public class XmlTkChain : IBiff8Structure
  {
    #region Properties

    private int _size;
    private byte _recVer;
    private ushort _xmltkParent;
    private byte[] _chain;
    List<IBiff8Structure> _chainStructureRecords;

    /// <summary>
    /// Specifies the version of the UNKNOWNChain record. This value MUST be 0x00.
    /// </summary>
    public byte recordVersion
    {
      get { return this._recVer; }
      set { this._recVer = value; }
    }

    /// <summary>
    /// An unsigned integer that specifies the xmltkParent record ID.
    /// </summary>
    public ushort xmltkParent
    {
      get { return this._xmltkParent; }
      set { this._xmltkParent = value; }
    }

    /// <summary>
    /// Variable-length data. Undefined and MUST be ignored.
    /// </summary>
    public byte[] chainRecords
    {
      get { return this._chain; }
      set { this._chain = value; }
    }

    public List<IBiff8Structure> ChainStructureRecords
    {
      get { return this._chainStructureRecords; }
    }

    #endregion

    #region ctor

    /// <summary>
    /// ctor
    /// </summary>
    public XmlTkChain(int size)
    {
      this._size = size;
      this._chainStructureRecords = new List<IBiff8Structure>();
    }

    #endregion

    #region Biff8StructureObject implementation

    /// <summary>
    /// Read from a BinaryReader.
    /// </summary>
    public void Read(BinaryReader reader)
    {
      this._recVer = reader.ReadByte();
      byte reserved = reader.ReadByte();
      this._xmltkParent = reader.ReadUInt16();

      // The size passed to the constructor covers the 4 header bytes just read, so for example a
      // size of 10 leaves a payload of 6 bytes.
      int paySz = this._size - 4;
      // Only a 6-byte payload under parent 25 or 15 is parsed as an overlay; every other payload
      // is kept as opaque bytes in chainRecords.
      bool isOverlay = paySz == 6 && (_xmltkParent == 25 || _xmltkParent == 15);
      if (isOverlay)
      {
        XmlTkOverlay overlay = new XmlTkOverlay();
        overlay.Read(reader);
        this._chainStructureRecords.Add(overlay);       
      }
      else
        chainRecords = reader.ReadBytes(paySz);
    }
    /// <summary>
    /// Write to a BinaryWriter.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
      // Version and reserved bytes are always written as zero, whatever recordVersion holds.
      writer.Write((byte)0);
      writer.Write((byte)0);
      writer.Write(this._xmltkParent);

      // Only parsed child structures are written, so raw chainRecords bytes read from a file are
      // not written back.
      int recCount = this._chainStructureRecords.Count;

      if (recCount > 0)
      {
        for (int i = 0; i < recCount; i++)
          this._chainStructureRecords[i].Write(writer);
      }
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
        // Size is 4 plus the child sizes, so a record whose payload was kept only as raw bytes
        // reports a size of 4.
        int sum = 0;
        foreach (IBiff8Structure structure in _chainStructureRecords)
          sum += structure.Size;

        return 4 + sum;
      }
    }
    #endregion
  }

  #endregion
}
