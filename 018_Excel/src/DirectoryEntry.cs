/*
 * Models one fixed-size record of a compound file directory: a padded name, type and color bytes,
 * three entry links, class and state words, two FILETIME stamps, the Capacity and Sequence values
 * and the entry's content stream. Read and Write move the fields in the same order, so a record
 * read and then written comes out unchanged. The sector counters and IsMiniStream sort the
 * attached stream by CompoundFile.MiniStreamCutoff into regular or mini storage.
 */
using System;
using System.IO;
using System.Text;

internal class DirectoryEntry
{
	/// <summary>
	/// Always 32 slots. Read and the Name setter replace the array rather than filling it in place,
	/// so clones that share the array never see each other's later name changes.
	/// </summary>
	private char[] nameChars = new char[32];
	private short nameLength;
	private EntryType kind;
	private NodeColor flags;
	private int id;
	private int parentId;
	private int index;
	private int classId1;
	private int classId2;
	private int classId3;
	private int classId4;
	private int stateBits;
	private long createdTime;
	private long modifiedTime;
	private int capacity;
	private int sequence;
	private int reserved;
	private Stream stream;

	/// <summary>
	/// With a two-byte character encoding, the record takes 128 bytes: 64 for the name and 64 for
	/// the other fields, which matches StandardSize.
	/// </summary>
	public static int StandardSize;
	public static int NoIndex;

	static DirectoryEntry()
	{
		StandardSize = 128;
		NoIndex = -1;
	}

	/// <summary>
	/// A new entry has no links, because all three are set to NoIndex, and Capacity is set to
	/// CompoundFile.EndOfChainMarker.
	/// </summary>
	public DirectoryEntry()
	{
		this.flags = NodeColor.Black;
		this.id = DirectoryEntry.NoIndex;
		this.parentId = DirectoryEntry.NoIndex;
		this.index = DirectoryEntry.NoIndex;
		this.capacity = CompoundFile.EndOfChainMarker;
	}

	public string Name
	{
		get
		{
			// Trailing NUL slots are stripped first, then surrounding whitespace is trimmed. NULs
			// inside the name stay.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(this.nameChars);
			while (stringBuilder.Length > 0)
			{
				if (stringBuilder[stringBuilder.Length - 1] != '\0')
				{
					break;
				}
				stringBuilder.Remove(stringBuilder.Length - 1, 1);
			}
			return stringBuilder.ToString().Trim();
		}
		set
		{
			// A new zeroed array clears any longer previous name. Characters past the 32nd are
			// dropped.
			this.nameChars = new char[this.nameChars.Length];
			int num = 0;
			while (num < this.nameChars.Length && num < value.Length)
			{
				this.nameChars[num] = value[num];
				num++;
			}
			// The stored length counts two bytes per character plus a terminator, capped at 64.
			// For example, "Workbook" gives (8 + 1) * 2 = 18, while a 40-character name is cut to
			// 32 characters and gives 64.
			this.nameLength = (short)Math.Min(this.nameChars.Length * 2, (value.Length + 1) * 2);
		}
	}

	/// <summary>
	/// Stored as FILETIME ticks. FromFileTime returns local time, and ToFileTime throws for dates
	/// before the FILETIME epoch.
	/// </summary>
	public DateTime CreatedTime
	{
		get
		{
			return DateTime.FromFileTime(this.createdTime);
		}
		set
		{
			this.createdTime = value.ToFileTime();
		}
	}

	public DateTime ModifiedTime
	{
		get
		{
			return DateTime.FromFileTime(this.modifiedTime);
		}
		set
		{
			this.modifiedTime = value.ToFileTime();
		}
	}

	public NodeColor Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public EntryType Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	public int ParentId
	{
		get
		{
			return this.parentId;
		}
		set
		{
			this.parentId = value;
		}
	}

	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	public int Capacity
	{
		get
		{
			return this.capacity;
		}
		set
		{
			this.capacity = value;
		}
	}

	public int Sequence
	{
		get
		{
			return this.sequence;
		}
		set
		{
			this.sequence = value;
		}
	}

	public Stream Stream
	{
		get
		{
			// Each read rewinds a seekable stream to the start, so callers begin at offset 0. A
			// non-seekable stream keeps its position.
			if (this.stream != null && this.stream.CanSeek)
			{
				this.stream.Seek(0, SeekOrigin.Begin);
			}
			return this.stream;
		}
		// Replacing the stream closes the old one, so the entry owns it. Clones share the same
		// stream object, so setting Stream on a clone closes the stream the source still holds.
		// Assigning the same stream again does nothing.
		set
		{
			if (value != this.stream)
			{
				if (this.stream != null)
				{
					this.stream.Close();
				}
				this.stream = value;
			}
		}
	}

	public bool IsDeleted
	{
		get
		{
			return this.kind == EntryType.Deleted;
		}
	}

	/// <summary>
	/// The field order here mirrors Write exactly. Changing one without the other shifts every
	/// later field of every following record.
	/// </summary>
	public void Read(BinaryReader reader)
	{
		this.nameChars = reader.ReadChars(this.nameChars.Length);
		this.nameLength = reader.ReadInt16();
		this.kind = (EntryType)reader.ReadByte();
		this.flags = (NodeColor)reader.ReadByte();
		this.id = reader.ReadInt32();
		this.parentId = reader.ReadInt32();
		this.index = reader.ReadInt32();
		this.classId1 = reader.ReadInt32();
		this.classId2 = reader.ReadInt32();
		this.classId3 = reader.ReadInt32();
		this.classId4 = reader.ReadInt32();
		this.stateBits = reader.ReadInt32();
		this.createdTime = reader.ReadInt64();
		this.modifiedTime = reader.ReadInt64();
		this.capacity = reader.ReadInt32();
		this.sequence = reader.ReadInt32();
		this.reserved = reader.ReadInt32();
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(this.nameChars);
		writer.Write(this.nameLength);
		writer.Write((byte)this.kind);
		writer.Write((byte)this.flags);
		writer.Write(this.id);
		writer.Write(this.parentId);
		writer.Write(this.index);
		writer.Write(this.classId1);
		writer.Write(this.classId2);
		writer.Write(this.classId3);
		writer.Write(this.classId4);
		writer.Write(this.stateBits);
		writer.Write(this.createdTime);
		writer.Write(this.modifiedTime);
		writer.Write(this.capacity);
		writer.Write(this.sequence);
		writer.Write(this.reserved);
	}

	public int CountRegularSectors()
	{
		if (this.IsDeleted)
		{
			return 0;
		}
		if (this.stream == null)
		{
			return 0;
		}
		// Regular and mini counts are complementary: a live entry with a stream is counted by
		// exactly one of the two methods, depending on whether its length reaches
		// MiniStreamCutoff. A length of SectorSize + 1 rounds up to 2 sectors.
		if (this.stream.Length >= CompoundFile.MiniStreamCutoff)
		{
			return (int)Math.Ceiling(this.stream.Length / (double)CompoundFile.SectorSize);
		}
		return 0;
	}

	public int CountMiniSectors()
	{
		if (this.IsDeleted)
		{
			return 0;
		}
		if (this.stream == null)
		{
			return 0;
		}
		if (this.stream.Length < CompoundFile.MiniStreamCutoff)
		{
			return (int)Math.Ceiling(this.stream.Length / (double)CompoundFile.MiniSectorSize);
		}
		return 0;
	}

	/// <summary>
	/// This is true for a live entry whose stream is shorter than MiniStreamCutoff, the same test
	/// CountMiniSectors applies.
	/// </summary>
	public bool IsMiniStream()
	{
		if (this.IsDeleted)
		{
			return false;
		}
		if (!(this.stream != null) || !(this.stream.Length < CompoundFile.MiniStreamCutoff))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// This is a shallow copy: the name array and the stream are shared with the source until
	/// either one is replaced.
	/// </summary>
	public DirectoryEntry Clone()
	{
		return base.MemberwiseClone() as DirectoryEntry;
	}
}
