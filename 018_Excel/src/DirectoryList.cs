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

	public DirectoryEntry CreateEntry(string a)
	{
		DirectoryEntry item = new DirectoryEntry();
		item.Name = a;
		if (this.entries == null)
		{
			this.entries = new List<DirectoryEntry>();
		}
		// A new entry (the blank padding of a saved directory) follows the others: the root
		// entry stays first.
		this.entries.Add(item);
		return item;
	}

	public void Add(DirectoryEntry a)
	{
		// A deleted entry (the blank padding of a loaded directory, copied by Clone) keeps its
		// place too: the indexes of the tree links must not move.
		this.entries.Add(a);
	}

	public void Clear()
	{
		this.entries.Clear();
	}

	public int FindIndex(string a)
	{
		for (int i = 0; i < this.entries.Count; i++)
		{
			// The match ignores case and compares the whole name with the trimmed query, and the
			// first hit wins. For example, "Work" does not find "Workbook".
			if (this.entries[i].Name.ToUpper() == a.Trim().ToUpper())
			{
				return i;
			}
		}
		return -1;
	}

	public bool ContainsName(string a)
	{
		return this.FindIndex(a) >= 0;
	}

	public bool RemoveByName(string a)
	{
		bool result = false;
		int num = 0;
		// Every exact name match is removed. The index stays put after a removal because the next
		// entry shifts into it. The query is not trimmed here.
		while (num < this.entries.Count)
		{
			if (this.entries[num].Name.ToUpper() == a.ToUpper())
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
	/// Reads b records and appends them after any existing entries.
	/// </summary>
	public void ReadEntries(System.IO.BinaryReader a, int b)
	{
		for (int i = 0; i < b; i++)
		{
			DirectoryEntry obj = new DirectoryEntry();
			obj.Read(a);
			this.entries.Add(obj);
		}
	}

	public void WriteEntries(System.IO.BinaryWriter a, int b, int c)
	{
		// Writes c entries starting at index b. b + c must not exceed Count.
		for (int i = b; i < b + c; i++)
		{
			this.entries[i].Write(a);
		}
	}

	public bool Contains(DirectoryEntry a)
	{
		return this.entries.Contains(a);
	}

	public void CopyTo(DirectoryEntry[] a, int b)
	{
		this.entries.CopyTo(a, b);
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public bool Remove(DirectoryEntry a)
	{
		return this.entries.Remove(a);
	}

	public void RemoveAt(int a)
	{
		this.entries.RemoveAt(a);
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
