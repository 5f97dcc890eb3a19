/*
 * Holds the pointer events that are currently down, in arrival order, and finds them by pointer ID
 * with a linear scan. The ID setter replaces an entry with the same ID, so IDs stored through it
 * appear at most once.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Touch;

internal class PointerEventList
{
	#region Indexer
	public PointerEventArgs this[UInt32 id]
	{
		get
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (this.items[i].ID == id) return this.items[i];
			}
			// An unknown ID gives null instead of throwing.
			return null;
		}
		set
		{
			if (value == null) throw new ArgumentNullException("value");
			for (int i = 0; i < this.items.Count; i++)
			{
				if (this.items[i].ID == id)
				{
					this.items[i] = value;
					return;
				}
			}
			// No entry matched, so the event is appended at the end.
			this.items.Add(value);
		}
	}
	public PointerEventArgs this[Int32 index] { get { return this.items[index]; } }
	#endregion

	#region Callback=False

	public void RemoveById(UInt32 id)
	{
		for (int i = 0; i < this.items.Count; i++)
		{
			if (this.items[i].ID == id)
			{
				this.items.RemoveAt(i);
				return;
			}
		}
	}

	public void Clear()
	{
		this.items.Clear();
	}

	public int Count { get { return this.items.Count; } }

	#endregion
	private List<PointerEventArgs> items = new List<PointerEventArgs>();
}
