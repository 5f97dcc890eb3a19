namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// The pages of a tab strip in tab order; adding a page places it in the strip.
    /// </summary>
    public class TabStripItemCollection : Collection<TabStripItem>
    {
        private readonly TabStrip _owner;

        internal TabStripItemCollection(TabStrip owner)
        {
            _owner = owner;
        }

        public void AddRange(TabStripItem[] items)
        {
            foreach (TabStripItem item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, TabStripItem item)
        {
            base.InsertItem(index, item);
            _owner.OnItemAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            TabStripItem item = this[index];
            base.RemoveItem(index);
            _owner.OnItemRemoved(item);
        }
    }
}
