/// <summary>
/// Fixed ten-slot circular buffer that keeps the newest items. When it is full, Push drops the
/// oldest first: with head 0 and count 10, head becomes 1 and the new item lands at (1 + 9) % 10 =
/// 0. Indexes count from the oldest item, and Clear only zeroes count.
/// </summary>
internal class RingBuffer<T>
{
  internal const int Capacity = 10;
  private int head = 0;
  private int count = 0;
  private System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>(10);

  public RingBuffer()
  {
    items.AddRange(new T[10]);
  }

  public virtual void Push(T item)
  {
    if (count == 10)
      RemoveFirst();
    ++count;
    items[this.GetIndex(count - 1)] = item;
  }

  public virtual void RemoveFirst()
  {
    if (count == 0)
      throw new System.Exception();
    ++head;
    if (head == 10)
      head = 0;
    --count;
  }

  public T this[int index] => items[this.GetIndex(index)];

  public int Count => count;

  public T Last => this[Count - 1];

  private int GetIndex(int index)
  {
    if (index < 0 || index >= count)
      throw new System.Exception();
    return (head + index) % 10;
  }

  internal void Clear() => count = 0;
}
