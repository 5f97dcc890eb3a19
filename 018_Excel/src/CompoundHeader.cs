/*
 * Holds the fixed header of a compound file and moves it to and from a stream as a flat run of
 * little-endian fields. Read and Write walk the fields in the same order with the same widths, so
 * the two must change together or written files will not read back. The field defaults describe a
 * new file: version 3, 512-byte sectors, 64-byte mini sectors and a 4096-byte mini stream cutoff.
 * The header itself holds at most 109 FAT sector indices, kept in FatSectorIndices.
 */
using System;
using System.IO;
using FarPoint.Excel;


internal class CompoundHeader
{
    public static int DefaultSectorSize = 512;
    /// <summary>
    /// Number of FAT sector index slots inside the header; Read stops at this many and Write always
    /// emits exactly this many.
    /// </summary>
    public static int HeaderDifatSlots = 109;
    private ulong signature = CompoundFile.Signature;
    private int classId1;
    private int classId2;
    private int classId3;
    private int classId4;
    private ushort minorVersion = 62;
    private ushort majorVersion = 3;
    private ushort byteOrder = 65534;
    /// <summary>
    /// Sector sizes are stored as power-of-two exponents: shift 9 gives 512 bytes, and
    /// miniSectorShift 6 gives 64.
    /// </summary>
    private short sectorShift = 9;
    /// <summary>
    /// Written as four bytes while sectorShift takes two; each field's C# type sets its width in
    /// the layout, so retyping one shifts every later field.
    /// </summary>
    private int miniSectorShift = 6;
    private int reserved1;
    private short reserved2;
    private short reserved3;
    private int fatSectorCount;
    private int firstDirectorySector;
    private int transactionSignature;
    private int miniStreamCutoff = 4096;
    private int firstMiniFatSector = CompoundFile.FreeSectorMarker;
    private int miniFatSectorCount;
    private int firstDifatSector = CompoundFile.FreeSectorMarker;
    public int DifatCount;
    public int[] FatSectorIndices = new int[0];

    public int SectorSize
    {
        get
        {
            // Math.Pow works in double and Convert.ToInt32 rounds back to int, e.g. a read shift
            // of 12 gives 4096.
            return Convert.ToInt32(Math.Pow(2.0, this.sectorShift));
        }
    }

    public int MiniSectorSize
    {
        get
        {
            return Convert.ToInt32(Math.Pow(2.0, this.miniSectorShift));
        }
    }

    public int FatSectorCount
    {
        get
        {
            return this.fatSectorCount;
        }
        set
        {
            this.fatSectorCount = value;
        }
    }

    public int FirstDirectorySector
    {
        get
        {
            return this.firstDirectorySector;
        }
        set
        {
            this.firstDirectorySector = value;
        }
    }

    public int MiniStreamCutoff
    {
        get
        {
            return this.miniStreamCutoff;
        }
    }

    public int FirstMiniFatSector
    {
        get
        {
            return this.firstMiniFatSector;
        }
        set
        {
            this.firstMiniFatSector = value;
        }
    }

    public int MiniFatSectorCount
    {
        get
        {
            return this.miniFatSectorCount;
        }
        set
        {
            this.miniFatSectorCount = value;
        }
    }

    public int FirstDifatSector
    {
        get
        {
            return this.firstDifatSector;
        }
        set
        {
            this.firstDifatSector = value;
        }
    }

    /// <summary>
    /// Write-only alias for DifatCount.
    /// </summary>
    public int DifatSectorCount
    {
        set
        {
            this.DifatCount = value;
        }
    }

    public int[] FatSectors
    {
        get
        {
            return this.FatSectorIndices;
        }
        set
        {
            this.FatSectorIndices = value;
        }
    }

    public void Read(BinaryReader reader)
    {
        this.signature = reader.ReadUInt64();
        this.classId1 = reader.ReadInt32();
        this.classId2 = reader.ReadInt32();
        this.classId3 = reader.ReadInt32();
        this.classId4 = reader.ReadInt32();
        this.minorVersion = reader.ReadUInt16();
        this.majorVersion = reader.ReadUInt16();
        // The check runs right after the version fields, so on failure only the first 28 bytes
        // have been consumed.
        if (this.majorVersion > 3)
            throw new Exception(string.Format(PriraLioResource.resourceManager.GetString("PriraLio.CompressionVersionNotSupported"), this.majorVersion));
        this.byteOrder = reader.ReadUInt16();
        this.sectorShift = reader.ReadInt16();
        this.miniSectorShift = reader.ReadInt32();
        this.reserved1 = reader.ReadInt32();
        this.reserved2 = reader.ReadInt16();
        this.reserved3 = reader.ReadInt16();
        this.fatSectorCount = reader.ReadInt32();
        this.firstDirectorySector = reader.ReadInt32();
        this.transactionSignature = reader.ReadInt32();
        this.miniStreamCutoff = reader.ReadInt32();
        this.firstMiniFatSector = reader.ReadInt32();
        this.miniFatSectorCount = reader.ReadInt32();
        this.firstDifatSector = reader.ReadInt32();
        this.DifatCount = reader.ReadInt32();
        // Reads min(fatSectorCount, 109) slots: fatSectorCount 3 reads 3 ints and leaves the other
        // 106 slots in the stream, while 200 reads all 109. The reader's position afterwards
        // therefore varies with fatSectorCount.
        int length = Math.Min(this.fatSectorCount, CompoundHeader.HeaderDifatSlots);
        this.FatSectorIndices = new int[length];
        for (int index = 0; index < length; ++index)
            this.FatSectorIndices[index] = reader.ReadInt32();
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(this.signature);
        writer.Write(this.classId1);
        writer.Write(this.classId2);
        writer.Write(this.classId3);
        writer.Write(this.classId4);
        writer.Write(this.minorVersion);
        writer.Write(this.majorVersion);
        writer.Write(this.byteOrder);
        writer.Write(this.sectorShift);
        writer.Write(this.miniSectorShift);
        writer.Write(this.reserved1);
        writer.Write(this.reserved2);
        writer.Write(this.reserved3);
        writer.Write(this.fatSectorCount);
        writer.Write(this.firstDirectorySector);
        writer.Write(this.transactionSignature);
        writer.Write(this.miniStreamCutoff);
        writer.Write(this.firstMiniFatSector);
        writer.Write(this.miniFatSectorCount);
        writer.Write(this.firstDifatSector);
        writer.Write(this.DifatCount);
        // Always writes 109 slots, padding past the array with -1; with the 76 bytes of fields
        // before it this gives 76 + 109 * 4 = 512 bytes, one default sector.
        for (int index = 0; index < CompoundHeader.HeaderDifatSlots; ++index)
        {
            if (index < this.FatSectorIndices.Length)
                writer.Write(this.FatSectorIndices[index]);
            else
                writer.Write(-1);
        }
    }

    /// <summary>
    /// MemberwiseClone is shallow: both headers share the FatSectorIndices array, so changing its
    /// elements affects both, while assigning a new array through FatSectors affects only one.
    /// </summary>
    public CompoundHeader Clone()
    {
        return this.MemberwiseClone() as CompoundHeader;
    }
}
