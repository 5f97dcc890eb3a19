using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a collection of <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> objects in a <see cref="FarPoint.Win.Spread.Model.Table">Table</see>.
    /// </summary>
    [Serializable]
    internal class TableColumnCollection : ISerializeSupport
    {
        /// <summary>
        /// Items are kept in table column order, so index 0 is the table's leftmost column.
        /// </summary>
        private List<ITableDataColumn> _columns = new List<ITableDataColumn>();

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumnCollection">TableColumnCollection</see> class.
        /// </summary>
        internal TableColumnCollection()
            : base()
        {
        }
        #endregion
        #region methods
        /// <summary>
        /// Determines whether a <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> is in the collection.
        /// </summary>
        /// <param name="column">The TableColumn to locate in the collection.</param>
        /// <returns>
        /// true if the specified <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> exists in the collection; otherwise, false.
        /// </returns>
        public bool Contains(ITableDataColumn column)
        {
            return _columns.Contains(column);
        }
        /// <summary>
        /// Returns the zero-based index of the specified <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see>.
        /// </summary>
        /// <param name="column">The TableColumn to locate in the collection.</param>
        /// <returns>
        /// The zero-based index of the specified TableColumn, if it is in the collection; otherwise, -1.
        /// </returns>
        public int IndexOf(ITableDataColumn column)
        {
            return _columns.IndexOf(column);
        }

        /// <summary>
        /// This does not check the index; List.Insert throws when it is past Count.
        /// </summary>
        internal void InternalInsert(int index, ITableDataColumn column)
        {
            _columns.Insert(index, column);
        }

        /// <summary>
        /// The range must lie inside the list, or List.RemoveRange throws.
        /// </summary>
        internal void internalRemoveRange(int index, int count)
        {
            _columns.RemoveRange(index, count);
        }

        /// <summary>
        /// Removes the specified column.
        /// </summary>
        /// <param name="tc">The <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see>.</param>
        internal void InternalRemoveAt(ITableDataColumn tc)
        {
            // Removes by reference. If the column is absent, nothing changes and no error is
            // raised.
            _columns.Remove(tc);
        }

        /// <summary>
        /// Removes the specified column.
        /// </summary>
        /// <param name="index">The zero-based index of <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> column.</param>
        internal void InternalRemoveAt(int index)
        {
            _columns.RemoveAt(index);
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets the number of columns.
        /// </summary>
        public int Count { get { return _columns.Count; } }
        /// <summary>
        /// Gets or sets the <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> with the specified column index.
        /// </summary>
        /// <param name="index">The zero-based column index.</param>
        /// <returns>
        /// The <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> at the specified index.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">index is less than 0 or greater than Count - 1.</exception>
        public TableColumn this[int index]
        {
            get
            {
                // The check runs before the cast, so a bad index throws
                // ArgumentOutOfRangeException with the resource message rather than the list's own
                // error.
                if (index < 0 || Count <= index)
                {
                    throw new ArgumentOutOfRangeException("index", global::SpreadResources.ResourceStrings2.GetString("Table.ColumnOutOfRangeIndex"));
                }
                // Items are stored as ITableDataColumn, so the cast throws if an item of another
                // implementing type was inserted.
                return (TableColumn)_columns[index];
            }
            internal set
            {
                _columns[index] = value as ITableDataColumn;
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> with the specified name.
        /// </summary>
        /// <param name="name">The name of column to wanted.</param>
        /// <returns>
        /// The <see cref="FarPoint.Win.Spread.Model.TableColumn">TableColumn</see> of the specified name.
        /// If no column matched the specified name, return null.
        /// </returns>
        public TableColumn this[string name]
        {
            get
            {
                // The match is case-insensitive and the first one wins. For example, "Sales" finds
                // a column named "SALES".
                foreach (var column in _columns)
                {
                    if (string.Compare(column.Name, name, true) == 0) return (TableColumn)column;
                }

                return null;
            }
        }
        #endregion

        #region serializable
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            // Each column is written as its own TableColumn element, in index order, so reading
            // them back in order keeps the column positions.
            for (int i = 0, count = _columns.Count; i < count; i++) Serializer.SerializeObject(_columns[i], "TableColumn", w, Assembly.GetExecutingAssembly());
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            // bCallRead is false after a nested deserialize, because that call leaves the reader
            // on the next node already. Skipping one Read keeps that node from being lost.
            bool bCallRead = true;
            // When bCallRead is false, the assignment resets it to true and keeps the
            // loop going without calling Read.
            while (bCallRead ? r.Read() : (bCallRead = true))
            {
                XmlNodeType n = r.NodeType;
                if (n == XmlNodeType.Element)
                {
                    // Any element other than TableColumn makes the whole read fail with false, and
                    // the columns read so far are kept.
                    if (r.Name.Equals("TableColumn")) _columns.Add((Serializer.CreateObjectInstanceAndDeserialize(r, typeof(TableColumn))) as TableColumn);
                    else return false;
                    bCallRead = false;
                }
            }
            return true;
        }
        #endregion
    }
}
