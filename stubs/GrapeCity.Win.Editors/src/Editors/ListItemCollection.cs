// Stand-in for the vendor's GrapeCity.Win.Editors.ListItemCollection: the rows of a combo box's list, kept in step
// with the standard ComboBox's items so selection works as usual.
using System.Collections.Generic;

namespace GrapeCity.Win.Editors
{
    public class ListItemCollection
    {
        private readonly GcComboBox _owner;
        private readonly List<ListItem> _items = new List<ListItem>();

        internal ListItemCollection(GcComboBox owner)
        {
            _owner = owner;
        }

        public int Count => _items.Count;

        public ListItem this[int index] => _items[index];

        public int Add(ListItem item)
        {
            item.Owner = _owner;
            _items.Add(item);
            return _owner.BaseItems.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
            _owner.BaseItems.Clear();
        }

        internal int IndexOf(ListItem item)
        {
            return _items.IndexOf(item);
        }
    }
}
