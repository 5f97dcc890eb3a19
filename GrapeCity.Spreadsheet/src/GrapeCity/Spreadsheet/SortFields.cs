/*
 * Keeps a sort's keys in the order added. Sort compares by the first key and moves on to the next
 * only on a tie, so this order is the keys' priority.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The keys of a <see cref="Sort"/>.</summary>
    public class SortFields : ISortFields, IEnumerable<SortField>
    {
        private readonly List<SortField> items = new List<SortField>();

        public int Count => items.Count;

        public SortField this[int index] => items[index];

        ISortField ISortFields.this[int index] => items[index];

        /// <summary>
        /// This is where fields are made, since their constructor is internal. A repeated index is
        /// not checked, so adding one column twice gives two keys.
        /// </summary>
        public SortField Add(int index, SortOn sortOn, SortOrder order, SortDataOption dataOption)
        {
            var f = new SortField(index, sortOn, order, dataOption);
            items.Add(f);
            return f;
        }

        ISortField ISortFields.Add(int index, SortOn sortOn, SortOrder order, SortDataOption dataOption) => Add(index, sortOn, order, dataOption);

        /// <summary>
        /// Removes by reference. A field that is not in the list leaves it unchanged.
        /// </summary>
        public void Remove(SortField field) => items.Remove(field);

        public void Clear() => items.Clear();

        public IEnumerator<SortField> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
