using System;
using System.Collections;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the sort criteria for a spreadsheet range.
    /// </summary>
    /// <example>
    /// This code example sorts data in the first 12 columns of the spreadsheet by the first 
    /// column in descending order.
    /// <code language="CS">
    /// ralraNo1.ActiveSheet.SortRows(0, ralraNo1.ActiveSheet.RowCount, new FarPoint.Win.Spread.SortInfo[]{new FarPoint.Win.Spread.SortInfo(0, true)});
    /// </code>
    /// </example>
    [Serializable]
    public class SortInfo : ISerializable
    {
        /// <summary>
        /// Ordering key: index, direction, and an optional comparer where null means the default
        /// comparison.
        /// </summary>
        private int index;
        private bool ascending;
        private IComparer comparer;

        internal SortInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SortInfo"/> class.
        /// </summary>
        /// <param name="index">The zero-based column index for a list that is the 
        /// primary key. This value is used to sort the spreadsheet.</param>
        /// <param name="ascending"><c>true</c> if the sort sorts in ascending order; <c>false</c> to sort in descending order.</param>
        public SortInfo(int index, bool ascending)
        {
            this.index = index;
            this.ascending = ascending;
            comparer = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SortInfo"/> class with the specified comparer.
        /// </summary>
        /// <param name="index">The zero-based column index for a list that is the 
        /// primary key. This value is used to sort the spreadsheet.</param>
        /// <param name="ascending"><c>true</c> if the sort sorts in ascending order; <c>false</c> to sort in descending order.</param>
        /// <param name="comparer">The <see cref="System.Collections.IComparer"/> to use when comparing elements.</param>
        public SortInfo(int index, bool ascending, IComparer comparer)
        {
            this.index = index;
            this.ascending = ascending;
            this.comparer = comparer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SortInfo"/> class.
        /// </summary>
        /// <param name="info">An object that holds all the data needed to serialize or deserialize an object.</param>
        /// <param name="context">Describes the source and destination of a given serialized stream.</param>
        protected SortInfo(SerializationInfo info, StreamingContext context)
        {
            try
            {
                // Current data carries a version number. Streams without it throw, which sends
                // them to the fallback below that reads the short or qualified field names.
                int ver = info.GetInt32("SortInfo_saveVersion");
                // Versions below 2 are read without error but leave every field at its default.
                if (ver >= 2)
                {
                    ascending = info.GetBoolean("ascending");
                    comparer = (IComparer)info.GetValue("comparer", typeof(IComparer));
                    index = info.GetInt32("index");
                }
            }
            catch (SerializationException)
            {
                if (info.ObjectType == typeof(SortInfo))
                {
                    ascending = info.GetBoolean("b");
                    comparer = (IComparer)info.GetValue("c", typeof(IComparer));
                    index = info.GetInt32("a");
                }
                else
                {
                    try
                    {
                        ascending = info.GetBoolean("FarPoint.Win.Spread.SortInfo+b");
                        comparer = (IComparer)info.GetValue("FarPoint.Win.Spread.SortInfo+c", typeof(IComparer));
                        index = info.GetInt32("FarPoint.Win.Spread.SortInfo+a");
                    }
                    catch (SerializationException)
                    {
                        ascending = info.GetBoolean("SortInfo+b");
                        comparer = (IComparer)info.GetValue("SortInfo+c", typeof(IComparer));
                        index = info.GetInt32("SortInfo+a");
                    }
                }
            }
        }
        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see <see cref="System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
        /// <filterpriority>2</filterpriority>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Version 2 with full field names; the constructor above depends on these exact keys.
            info.AddValue("SortInfo_saveVersion", 2);
            info.AddValue("ascending", ascending);
            // The comparer is stored as well, so a custom comparer has to be serializable or the
            // save fails.
            info.AddValue("comparer", comparer);
            info.AddValue("index", index);
        }


        /// <summary>
        /// Gets or sets the zero-based index number of a column or row.
        /// </summary>
        /// <value>A zero-based index number of a column or row.</value>.
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the sort is ascending or descending.
        /// </summary>
        /// <value><c>true</c> indicates ascending; <c>false</c> indicates descending.</value>.
        public bool Ascending
        {
            get { return ascending; }
            set { ascending = value; }
        }

        /// <summary>
        /// Gets or sets the comparer to use when sorting the column or row.
        /// </summary>
        /// <value>An <see cref="System.Collections.IComparer"/> that you can use to provide a comparer other than the default.</value>
        public virtual IComparer Comparer
        {
            get { return comparer; }
            set { comparer = value; }
        }
    }
}
