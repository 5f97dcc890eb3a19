namespace FarPoint.Win.Spread.Chart
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using FarPoint.Win.Spread.Model;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.ComponentModel.Design;

    /// <summary>Represents the collection of SeriesDataField objects.</summary>
    [Serializable]
    public class SeriesDataFieldCollection : IEnumerable<SeriesDataField>
    {
        /// <summary>
        /// Backing list, created by every constructor; only Add and Insert re-create it when it is
        /// null, so AddAll, AddRange, _RemoveAt, Count and the indexers assume it exists.
        /// </summary>
        private List<SeriesDataField> dataFields;

        /// <summary>
        /// Creates an empty collection of SeriesDataField objects.
        /// </summary>
        public SeriesDataFieldCollection()
        {
            this.dataFields = new List<SeriesDataField>();
        }

        /// <summary>
        /// Appends without a duplicate or null check, so the same field or a null entry can appear
        /// more than once.
        /// </summary>
        internal void Add(SeriesDataField dataField)
        {
            if (this.dataFields == null)
            {
                this.dataFields = new List<SeriesDataField>();
            }
            this.dataFields.Add(dataField);
        }

        /// <summary>
        /// Takes the whole sequence in enumeration order; a null range throws from List.AddRange.
        /// </summary>
        internal void AddAll(IEnumerable<SeriesDataField> range)
        {
            this.dataFields.AddRange(range);
        }

        /// <summary>
        /// Index must be between 0 and Count inclusive; inserting at Count appends.
        /// </summary>
        internal void Insert(int index, SeriesDataField dataField)
        {
            if (this.dataFields == null)
            {
                this.dataFields = new List<SeriesDataField>();
            }
            this.dataFields.Insert(index, dataField);
        }

        /// <summary>
        /// Removes an <see cref="SeriesDataField"/> object from the collection at the specified location.
        /// </summary>
        /// <param name="index">The index location of the DataField to remove.</param>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public void _RemoveAt(int index)
        {
            // Shifts every later field down by one, so indices held elsewhere go stale.
            this.dataFields.RemoveAt(index);
        }

        /// <summary>Adds the given data fields to the end of this collection.</summary>
        /// <param name="data">The data fields to add.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddRange(SeriesDataField[] data)
        {
            this.dataFields.AddRange(data);
        }

        /// <summary>
        /// Gets the number of SeriesDataField objects in the collection.
        /// </summary>
        public int Count
        {
            get { return this.dataFields.Count; }
        }

        /// <summary>
        /// Gets the SeriesDataField refernences by its data field name.
        /// </summary>
        public SeriesDataField this[string fieldName]
        {
            get
            {
                // Returns the first match in list order, or null when no name matches, so
                // duplicate names hide each other.
                return this.dataFields.Find(delegate(SeriesDataField target)
                {
                    // The name comparison ignores case, so "Sales" and "SALES" find the same
                    // field; a field with a null FieldName throws here.
                    return target.FieldName.Equals(fieldName, StringComparison.OrdinalIgnoreCase);
                });
            }
        }
        /// <summary>
        /// Gets or sets the SeriesDataField refernences by its index position in the collection.
        /// </summary>
        public SeriesDataField this[int index]
        {
            get { return this.dataFields[index]; }
            internal set
            {
                // Replaces in place without touching DataSetting or Spread on the new field.
                this.dataFields[index] = value;
            }
        }

        #region IEnumerable<SeriesDataField> Members

        IEnumerator<SeriesDataField> IEnumerable<SeriesDataField>.GetEnumerator()
        {
            return this.dataFields.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.dataFields.GetEnumerator();
        }

        #endregion
    }
}
