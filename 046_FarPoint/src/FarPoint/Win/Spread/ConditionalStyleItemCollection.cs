/*
 * Holds conditional style items and records, through each item's Owner, which ConditionalStyleInfo
 * holds it. Insert and replace refuse null items and items that already have an owner, then stamp
 * the owner. Remove, replace and clear reset the displaced items' owner to null, so an item can
 * join another list only after it leaves this one. The Add overloads build new items with
 * ignoreCase false.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    [Editor(typeof(ConditionalStyleItemEditor), typeof(UITypeEditor))]
    [System.ComponentModel.ListBindableAttribute(false)]
    public sealed class ConditionalStyleItemCollection : Collection<ConditionalStyleItem>
    {
        /// <summary>
        /// The owner stamped onto items as this collection accepts them.
        /// </summary>
        private ConditionalStyleInfo _dataObj;

        internal ConditionalStyleItemCollection(ConditionalStyleInfo dataObj)
        {
            _dataObj = dataObj;
        }

        public void Add(AppearanceStyleInfo cellStyle, ConditionalStyleOperator op)
        {
            Add(cellStyle, op, null, null);
        }

        public void Add(AppearanceStyleInfo cellStyle, ConditionalStyleOperator op, object value1)
        {
            Add(cellStyle, op, value1, null);
        }

        public void Add(AppearanceStyleInfo cellStyle, ConditionalStyleOperator op, object value1, object value2)
        {
            Add(new ConditionalStyleItem(cellStyle, op, value1, value2));
        }

        protected override void InsertItem(int index, ConditionalStyleItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // Adding the same instance twice fails here on the second attempt, because the first
            // attempt set its Owner.
            if (item.Owner != null)
                throw new ArgumentException("item");
            base.InsertItem(index, item);
            item.Owner = _dataObj;
        }

        protected override void RemoveItem(int index)
        {
            // The item is fetched before removal because afterwards the index no longer refers to
            // it.
            ConditionalStyleItem item = this[index];
            base.RemoveItem(index);
            item.Owner = null;
        }

        protected override void ClearItems()
        {
            if (Count == 0)
                return;
            // The items are copied first because base.ClearItems empties the list, and their
            // owners are then reset from the copy.
            ConditionalStyleItem[] arr = new ConditionalStyleItem[Count];
            CopyTo(arr, 0);
            base.ClearItems();
            foreach (ConditionalStyleItem item in arr)
            {
                item.Owner = null;
            }
        }

        protected override void SetItem(int index, ConditionalStyleItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // Putting an item back into its own slot throws as well, because it already carries
            // this collection's owner.
            if (item.Owner != null)
                throw new ArgumentException("item");
            ConditionalStyleItem prevContent = this[index];
            base.SetItem(index, item);
            item.Owner = _dataObj;
            prevContent.Owner = null;
        }

        /// <summary>
        /// Every item is checked before any is added, so a null or owned element leaves the
        /// collection unchanged. Items.Add skips InsertItem, so the owner is set here. An instance
        /// listed twice passes the check and is added twice.
        /// </summary>
        public void AddRange(IEnumerable<ConditionalStyleItem> items)
        {
            foreach (ConditionalStyleItem item in items)
            {
                if (item == null) throw new ArgumentNullException("items");
                if (item.Owner != null)
                    throw new ArgumentException("items");
            }
            foreach (ConditionalStyleItem item in items)
            {
                Items.Add(item);
                item.Owner = _dataObj;
            }
        }
        internal ConditionalStyleItem[] ToItemArray()
        {
            // Returns a snapshot, so changes to the array do not change the collection.
            ConditionalStyleItem[] arr = new ConditionalStyleItem[Count];
            CopyTo(arr, 0);
            return arr;
        }
    }
}
