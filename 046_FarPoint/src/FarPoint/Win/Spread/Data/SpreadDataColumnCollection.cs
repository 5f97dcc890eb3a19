using System.Collections.ObjectModel;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Data
{
    /// <summary>
    /// The columns of a data view, in order; each column's Ordinal is its position here.
    /// </summary>
    public class SpreadDataColumnCollection : Collection<SpreadDataColumn>
    {
        /// <summary>
        /// The property descriptors of the columns, in column order, as the bound rows expose them.
        /// </summary>
        public PropertyDescriptorCollection DataColumnPropertyDescriptors
        {
            get
            {
                PropertyDescriptor[] descriptors = new PropertyDescriptor[Count];
                for (int i = 0; i < Count; i++)
                    descriptors[i] = this[i].Descriptor;
                return new PropertyDescriptorCollection(descriptors);
            }
        }

        /// <summary>
        /// The position of the column whose property has the name, or -1.
        /// </summary>
        public int IndexOf(string propertyName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Descriptor.Name == propertyName)
                    return i;
            }
            return -1;
        }

        protected override void InsertItem(int index, SpreadDataColumn item)
        {
            base.InsertItem(index, item);
            Renumber(index);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Renumber(index);
        }

        protected override void SetItem(int index, SpreadDataColumn item)
        {
            base.SetItem(index, item);
            Renumber(index);
        }

        private void Renumber(int from)
        {
            for (int i = from; i < Count; i++)
                this[i].Ordinal = i;
        }
    }
}
