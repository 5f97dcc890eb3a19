/*
 * Keeps CellLayout items in an ArrayList in insertion order. Add appends an item, Count reports
 * the size, and the indexer casts an item back to CellLayout.
 */
using System.Collections;
internal class CellLayoutCollection
{
	public CellLayoutCollection()
	{
		this.list = new ArrayList();
	}

	public CellLayout this[int index]
	{
		get
		{
			return (CellLayout)this.list[index];
		}
	}

	public int Count
	{
		get
		{
			return this.list.Count;
		}
	}

	public void Add(CellLayout layout)
	{
		this.list.Add(layout);
	}

    private ArrayList list;
}
