/*
 * Stores ListItem objects in an ArrayList, appending through Add and reading by position through
 * the indexer, which casts each element back.
 */
using System.Collections;

internal class ItemCollection {

#region Field

    ArrayList _items;
#endregion

#region Constructor

    public ItemCollection() {
      _items = new ArrayList();
    }
#endregion

#region Property

    public ListItem this[int index] {
      get {
        return (ListItem)_items[index];
      }
    }

    public int Count {
      get {
        return _items.Count;
      }
    }
#endregion

#region Method

    public void Add(ListItem item) {
      _items.Add(item);
    }
#endregion
}
