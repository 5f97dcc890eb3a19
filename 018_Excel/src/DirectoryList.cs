using System.Windows.Forms;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Entries in directory order; each entry added or created is appended.
/// </summary>
internal class DirectoryList : System.Collections.Generic.ICollection<DirectoryEntry>, System.Collections.Generic.IEnumerable<DirectoryEntry>, System.Collections.IEnumerable
{
	private List<DirectoryEntry> entries = new List<DirectoryEntry>();

	public int Count
	{
		get
		{
			return this.entries.Count;
		}
	}

	[System.Runtime.CompilerServices.IndexerName("Item")]
	public DirectoryEntry this[int index]
	{
		get
		{
			return this.entries[index];
		}
	}

	[System.Runtime.CompilerServices.IndexerName("Item")]
	public DirectoryEntry this[string name]
	{
		get
		{
			int num = this.FindIndex(name);
			if (num != -1)
			{
				return this[num];
			}
			return null;
		}
	}

	public DirectoryList()
	{
	}

	public DirectoryEntry CreateEntry(string name)
	{
		DirectoryEntry item = new DirectoryEntry();
		item.Name = name;
		if (this.entries == null)
		{
			this.entries = new List<DirectoryEntry>();
		}
		// A new entry (the blank padding of a saved directory) follows the others: the root
		// entry stays first.
		this.entries.Add(item);
		return item;
	}

	public void Add(DirectoryEntry entry)
	{
		// A deleted entry (the blank padding of a loaded directory, copied by Clone) keeps its
		// place too: the indexes of the tree links must not move.
		this.entries.Add(entry);
	}

	public void Clear()
	{
		this.entries.Clear();
	}

	public int FindIndex(string name)
	{
		for (int i = 0; i < this.entries.Count; i++)
		{
			// The match ignores case and compares the whole name with the trimmed query, and the
			// first hit wins. For example, "Work" does not find "Workbook".
			if (this.entries[i].Name.ToUpper() == name.Trim().ToUpper())
			{
				return i;
			}
		}
		return -1;
	}

	public bool ContainsName(string name)
	{
		return this.FindIndex(name) >= 0;
	}

	public bool RemoveByName(string name)
	{
		bool result = false;
		int num = 0;
		// Every exact name match is removed. The index stays put after a removal because the next
		// entry shifts into it. The query is not trimmed here.
		while (num < this.entries.Count)
		{
			if (this.entries[num].Name.ToUpper() == name.ToUpper())
			{
				this.entries.RemoveAt(num);
				result = true;
			}
			else
			{
				num++;
			}
		}
		return result;
	}

	public DirectoryList Clone()
	{
		DirectoryList obj = new DirectoryList();
		obj.entries = new List<DirectoryEntry>();
		foreach (DirectoryEntry item in this.entries)
		{
			// Entries keep their order. Clones share streams with the source.
			obj.Add(item.Clone());
		}
		return obj;
	}

	/// <summary>
	/// Reads count records and appends them after any existing entries.
	/// </summary>
	public void ReadEntries(System.IO.BinaryReader reader, int count)
	{
		for (int i = 0; i < count; i++)
		{
			DirectoryEntry obj = new DirectoryEntry();
			obj.Read(reader);
			this.entries.Add(obj);
		}
	}

	public void WriteEntries(System.IO.BinaryWriter writer, int startIndex, int count)
	{
		// Writes count entries starting at startIndex. startIndex + count must not exceed Count.
		for (int i = startIndex; i < startIndex + count; i++)
		{
			this.entries[i].Write(writer);
		}
	}

	public bool Contains(DirectoryEntry entry)
	{
		return this.entries.Contains(entry);
	}

	public void CopyTo(DirectoryEntry[] array, int arrayIndex)
	{
		this.entries.CopyTo(array, arrayIndex);
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public bool Remove(DirectoryEntry entry)
	{
		return this.entries.Remove(entry);
	}

	public void RemoveAt(int index)
	{
		this.entries.RemoveAt(index);
	}

	public System.Collections.Generic.IEnumerator<DirectoryEntry> GetEnumerator()
	{
		return this.entries.GetEnumerator();
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)this.entries).GetEnumerator();
	}
}
