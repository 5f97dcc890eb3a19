/*
 * Keeps a growable list of sector table entries, each holding the index of the next sector in a
 * chain or a CompoundFile marker value. GetChain follows these links from a start sector, Allocate
 * appends new entries and returns the first new index, and ReadEntries and WriteEntries move
 * entries to and from binary streams.
 */
using System.Collections.Generic;
using System.IO;


internal class SectorTable
{
    private List<int> entries = new List<int>();

    public int this[int index]
    {
        get
        {
            return this.entries[index];
        }
    }

    public int Count
    {
        get
        {
            return this.entries.Count;
        }
    }

    public List<int> GetChain(int startSector)
    {
        var ints = new List<int>();
        int sector = startSector;
        // The walk continues for any value above EndOfChainMarker or at or below
        // ReservedSectorMarker and stops on values between them.
        while (sector > CompoundFile.EndOfChainMarker || sector <= CompoundFile.ReservedSectorMarker)
        {
            // A chain longer than the table must revisit a sector, so this ends a cyclic chain
            // with InvalidDataException instead of looping forever.
            if (ints.Count >= this.entries.Count)
                throw new InvalidDataException();
            ints.Add(sector);
            sector = this.entries[sector];
        }
        return ints;
    }

    public int Allocate(int count, AllocationType allocationType)
    {
        // Zero sectors appends nothing and returns FreeSectorMarker instead of an index.
        if (count == 0)
            return CompoundFile.FreeSectorMarker;
        int start = this.entries.Count;
        if (allocationType == AllocationType.Chain)
        {
            // Each new entry links to the one after it: with 5 existing entries and count 3,
            // entries 5 and 6 get 6 and 7, entry 7 gets the closing marker, and 5 is returned.
            for (int index = 0; index < count - 1; ++index)
                this.entries.Add(this.entries.Count + 1);
            this.entries.Add(CompoundFile.FreeSectorMarker);
        }
        else if (allocationType == AllocationType.Difat)
        {
            for (int index = 0; index < count; ++index)
                this.entries.Add(CompoundFile.DifatSectorMarker);
        }
        else if (allocationType == AllocationType.Fat)
        {
            for (int index = 0; index < count; ++index)
                this.entries.Add(CompoundFile.FatSectorMarker);
        }
        return start;
    }

    public void AddRange(IEnumerable<int> values)
    {
        this.entries.AddRange(values);
    }

    public void RemoveRange(int index, int count)
    {
        this.entries.RemoveRange(index, count);
    }

    public int[] ToArray()
    {
        return this.entries.ToArray();
    }

    public void Append(int value)
    {
        this.entries.Add(value);
    }

    public void ReadEntries(BinaryReader reader, int count)
    {
        for (int index = 0; index < count; ++index)
            this.entries.Add(reader.ReadInt32());
    }

    /// <summary>
    /// Writes exactly count values: with 3 entries, start 1 and count 4 it writes entries 1 and 2,
    /// then two EndOfChainMarker values; a negative start writes only markers.
    /// </summary>
    public void WriteEntries(BinaryWriter writer, int start, int count)
    {
        for (int index = 0; index < count; ++index)
        {
            if (start >= 0 && start < this.entries.Count)
            {
                writer.Write(this.entries[start]);
                ++start;
            }
            else
            {
                for (int index1 = index; index1 < count; ++index1)
                    writer.Write(CompoundFile.EndOfChainMarker);
                break;
            }
        }
    }

    /// <summary>
    /// Copies the values into a new list, so changes to the clone leave this table unchanged.
    /// </summary>
    public SectorTable Clone()
    {
        SectorTable table = new SectorTable();
        var ints = new List<int>();
        foreach (int num in this.entries)
            ints.Add(num);
        table.entries = ints;
        return table;
    }
}
