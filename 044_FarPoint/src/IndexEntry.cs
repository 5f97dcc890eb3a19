/*
 * Pairs a value with its X and Y bounds and orders entries by MinX alone, which is what the sorted
 * bucket lists and their binary searches rely on.
 */
using System;

internal class IndexEntry<T> : IComparable
{
  private T value;
  private int minY;
  private int maxY;
  private int minX;
  private int maxX;

  public int MinX
  {
    get
    {
      return this.minX;
    }
  }

  public int MaxX
  {
    get
    {
      return this.maxX;
    }
  }

  public int MinY
  {
    get
    {
      return this.minY;
    }
  }

  public int MaxY
  {
    get
    {
      return this.maxY;
    }
  }

  public T Value
  {
    get
    {
      return this.value;
    }
  }

  public IndexEntry(T value, int minX, int maxX, int minY, int maxY)
  {
    this.value = value;
    this.minX = minX;
    this.maxX = maxX;
    this.minY = minY;
    this.maxY = maxY;
  }

  /// <summary>
  /// Entries with the same MinX compare equal whatever their other bounds or value; comparing with
  /// any other type throws ArgumentException.
  /// </summary>
  int IComparable.CompareTo(object other)
  {
    if (!(other is IndexEntry<T>))
    {
      throw new ArgumentException("Cannot compare objects");
    }
    return this.minX.CompareTo(((IndexEntry<T>) other).MinX);
  }
}
