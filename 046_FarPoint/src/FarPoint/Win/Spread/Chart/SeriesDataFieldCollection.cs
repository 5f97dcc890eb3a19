using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Permissions;

namespace FarPoint.Win.Spread.Chart {
	/// <summary>
	/// Represents a serialized collection of series data filed.
	/// </summary>
	[Serializable]
	public class SeriesDataFieldCollection : IEnumerable<SeriesDataField> {

		#region MEMBERS
		/// <summary>
		/// The internal list
		/// </summary>
		private List<SeriesDataField> m_list;
		#endregion

		#region METHODS
		/// <summary>
		/// Lazily creates the list because instances restored by binary serialization skip the
		/// constructor and may arrive without one.
		/// </summary>
		internal void Add(SeriesDataField item) {
			if (m_list == null) {
				m_list = new List<SeriesDataField>();
			}
			m_list.Add(item);
		}

		/// <summary>
		/// Index follows List.Insert rules: 0 through Count is allowed, anything else throws.
		/// </summary>
		internal void InsertAt(int index, SeriesDataField item) {
			if (m_list == null) {
				m_list = new List<SeriesDataField>();
			}
			m_list.Insert(index, item);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void _RemoveAt(int index) {
			// Unlike Add and InsertAt this assumes the list exists; an out-of-range index throws.
			m_list.RemoveAt(index);
		}
		#endregion

		#region CTOR
		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesDataFieldCollection"/> class.
		/// </summary>
		public SeriesDataFieldCollection(){
			m_list = new List<SeriesDataField>();
		}

		#endregion

		/// <summary>
		/// Null entries in items are kept, so callers that iterate the collection must expect null
		/// fields.
		/// </summary>
		internal void AppendRange(IEnumerable<SeriesDataField> items) {
			m_list.AddRange(items);
		}
        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void AddRange(SeriesDataField[] data)
        {
            m_list.AddRange (data);
        }

        #region PROPERTIES

        /// <summary>
		/// Gets the number of elements contained in the series data field collection.
		/// </summary>
		public int Count {
			get { return m_list.Count; }
		}

		/// <summary>
		/// Gets the <see cref="SeriesDataField"/> at the specified index.
		/// </summary>
		public SeriesDataField this[int index] { 
			get { return m_list[index]; }
			internal set { m_list[index] = value; }
		}
		/// <summary>
		/// Gets the <see cref="SeriesDataField"/> with the specified field name.
		/// </summary>
		public SeriesDataField this[string fieldName] {
			get {
				// Match is case-insensitive and ordinal, so the first field whose name differs
				// only in case is returned; null when nothing matches. A field with a null
				// FieldName makes this throw.
				return m_list.Find(delegate(SeriesDataField item) { return item.FieldName.Equals(fieldName, StringComparison.OrdinalIgnoreCase); });
			}
		}

		#region FOR INTERNAL USE

		IEnumerator<SeriesDataField> IEnumerable<SeriesDataField>.GetEnumerator() {
			return m_list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return m_list.GetEnumerator();
		}

		#endregion
		#endregion
	}
}
