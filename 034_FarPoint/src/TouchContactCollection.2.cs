/*
 * Ordered list of touch contacts with unique IDs, found by linear scan. ManipulationProcessor
 * reads it both by id and by position, so index 0 is always the earliest contact still present.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class TouchContactCollection : IEnumerable<TouchContact>, IEnumerable
{
  private List<TouchContact> contacts = new List<TouchContact>();

  public bool ContainsId(uint id)
  {
    foreach (TouchContact contact in contacts)
    {
      if (contact.ID == id)
        return true;
    }
    return false;
  }

  public void Add(TouchContact contact)
  {
    // Throws InvalidOperationException on an existing ID, which keeps IDs unique.
    if (ContainsId(contact.ID))
      throw new InvalidOperationException("不允许加已经存在的ID");
    contacts.Add(contact);
  }

  /// <summary>
  /// Removes the matching contact if present and does nothing otherwise.
  /// </summary>
  public void RemoveById(uint id)
  {
    for (int index = 0; index < contacts.Count; ++index)
    {
      if (contacts[index].ID == id)
      {
        contacts.RemoveAt(index);
        break;
      }
    }
  }

  public int Count => contacts.Count;

  /// <summary>
  /// Returns null for an unknown id, so ManipulationProcessor checks ContainsId before using it.
  /// </summary>
  public TouchContact this[uint id]
  {
    get
    {
      foreach (TouchContact contact in contacts)
      {
        if (contact.ID == id)
          return contact;
      }
      return null;
    }
  }

  public TouchContact GetAt(int index) => contacts[index];

  public IEnumerator<TouchContact> GetEnumerator() => contacts.GetEnumerator();

  IEnumerator IEnumerable.GetEnumerator() => contacts.GetEnumerator();

  internal void Clear() => contacts.Clear();
}
