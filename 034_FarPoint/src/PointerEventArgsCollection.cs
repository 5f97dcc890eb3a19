/*
 * Keeps pointer event args in a list and finds them by ID with linear scans. The id indexer
 * returns null for an unknown id.
 */
using FarPoint.Win.Touch;
using System;
using System.Collections.Generic;

internal class PointerEventArgsCollection
{
  private List<PointerEventArgs> items = new List<PointerEventArgs>();

  public PointerEventArgs this[uint id]
  {
    get
    {
      for (int index = 0; index < items.Count; ++index)
      {
        if (items[index].ID == id)
          return items[index];
      }
      return null;
    }
    // Rejects null with ArgumentNullException, then replaces the first entry with this id or
    // appends the value if none has it.
    set
    {
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      for (int index = 0; index < items.Count; ++index)
      {
        if (items[index].ID == id)
        {
          items[index] = value;
          return;
        }
      }
      items.Add(value);
    }
  }

  public PointerEventArgs this[int index] => items[index];

  /// <summary>
  /// Removes only the first entry with this ID and does nothing if none matches.
  /// </summary>
  public void RemoveById(uint id)
  {
    for (int index = 0; index < items.Count; ++index)
    {
      if (items[index].ID == id)
      {
        items.RemoveAt(index);
        break;
      }
    }
  }

  public void Clear() => items.Clear();

  public int Count => items.Count;
}
