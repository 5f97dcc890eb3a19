/*
 * Fixed ten-slot circular buffer: logical index 0 is the oldest item, head marks its slot, and Add
 * on a full buffer drops the oldest first.
 */
using System;
using System.Collections.Generic;

internal class RingBuffer<T>
{
    public RingBuffer()
    {
        // The list is pre-filled with ten defaults so that slots can be assigned by index; a
        // capacity alone creates no slots.
        this.items.AddRange(new T[10]);
    }
    public T this[int index]
    {
        get
        {
            return this.items[this.GetIndex(index)];
        }
    }

    public T Last
    {
        get
        {
            return this[this.Count - 1];
        }
    }

    public virtual void Add(T item)
    {
        if (this.count == 10)
        {
            this.RemoveOldest();
        }
        this.count++;
        this.items[this.GetIndex(this.count - 1)] = item;
    }

    public virtual void RemoveOldest()
    {
        if (this.count == 0)
        {
            // Removing from an empty buffer throws.
            throw new Exception();
        }
        this.head++;
        if (this.head == 10)
        {
            this.head = 0;
        }
        this.count--;
    }

    public int Count
    {
        get
        {
            return this.count;
        }
    }

    private int GetIndex(int index)
    {
        // Last on an empty buffer lands here with index -1 and throws.
        if (index < 0 || index >= this.count)
        {
            throw new Exception();
        }
        // Head 8 and logical index 3 map to slot (8 + 3) % 10 = 1.
        return (this.head + index) % 10;
    }

    internal void Clear()
    {
        // Only the count resets; head stays where it is, and the old items stay in their slots
        // until they are overwritten.
        this.count = 0;
    }

    internal const int Capacity = 10;
    private int head;
    private int count;
    private List<T> items = new List<T>(10);
}
