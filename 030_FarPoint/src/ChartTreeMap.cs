using System.Collections.Generic;


/// <summary>
/// Tree layout with entries found by integer key.
/// </summary>
internal class ChartTreeMap : ErrorBarHolder
{
	private TreeEntry root;
	private Dictionary<int, TreeEntry> entries;
	public TreeEntry GetEntry(int key)
	{
		// Throws KeyNotFoundException for an unknown key.
		return entries[key];
	}

	internal void AddEntry(int key, TreeEntry entry)
	{
		// Throws if the key is already present.
		entries.Add(key, entry);
	}

	public ChartTreeMap()
	{
		entries = new Dictionary<int, TreeEntry>();
	}

	public TreeEntry Root
	{
		get
		{
			return root;
		}
		set
		{
			root = value;
		}
	}
}
