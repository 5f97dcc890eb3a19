#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using FarPoint.Win.Chart;

#endregion //Using Directives

namespace FarPoint.Win.Chart
{
	#region DoubleCollection

	/// <summary>
	/// Represents the collection of double values.
	/// </summary>
	[Serializable()]
    [Editor("FarPoint.Win.Chart.Design.DoubleCollectionEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("GrapeCity.Win.Chart.Design.Surface.Core.CustomizedCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeDescriptionProvider(typeof(DoubleCollectionTypeDescriptionProvider))]
    public class DoubleCollection : ICollection, ICollection<double>, IEnumerable, IEnumerable<double>, IList, IList<double>, ICloneable,
        IDataSourceHolder
	{

		#region Fields

		/// <summary>
		/// Exactly one storage mode applies at a time. A non-null data source takes precedence over
		/// the local list, and most list mutators then throw NotSupportedException.
		/// </summary>
		object _dataSource;
		string _dataField;
		List<double> _values;

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleCollection"/> class.
		/// </summary>
		public DoubleCollection()
		{
			_dataSource = null;
			_dataField = "";
			// The local list is created lazily on first write, so an empty collection holds no
			// list.
			_values = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleCollection"/> class.
		/// </summary>
		/// <param name="collection">The collection.</param>
		public DoubleCollection(DoubleCollection collection)
		{
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            _dataSource = collection._dataSource;
			_dataField = collection._dataField;
			// The list is copied, but the data source object is shared with the source collection.
			_values = ChartHelpers.CopyDoubleList(collection._values);
            AddHandler();
		}

		#endregion //Constructors

		#region Public Methods

		/// <summary>
		/// Returns a copy of the object.
		/// </summary>
		/// <returns></returns>
		public Object Clone()
		{
			return new DoubleCollection(this);
		}

        /// <summary>
		/// Gets or sets an IList or IListSource that is used to fill the values.
		/// </summary>
		/// <value>The data source.</value>
		[Browsable(false)]
		public object DataSource
		{
			get
			{
				return _dataSource;
			}
			set
			{
				// Changing the source moves the ListChanged subscription. It is detached from the
				// old source before the field is overwritten, otherwise the old list would keep
				// raising Changed here. Local values are discarded.
				if (_dataSource != value)
				{
                    RemoveHandler();
                    _dataSource = value;
                    _values = null;
                    AddHandler();
					OnChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a string that specifies a property or column from which to retrieve values.
		/// </summary>
		/// <value>The data field.</value>
		[Browsable(false)]
		public string DataField
		{
			get
			{
				return _dataField;
			}
			set
			{
				if (_dataField != value)
				{
                    // The check sits inside the inequality test, so assigning null when the field
                    // is already null does not throw.
                    if (value == null) throw new ArgumentNullException("value");
                    _dataField = value;
					OnChanged(EventArgs.Empty);
				}
			}
		}

        private void AddHandler()
        {
            // Only sources that expose an IBindingList can push change notifications. Other
            // sources are read on demand and never raise Changed by themselves.
            IBindingList bindingList = ChartHelpers.AsBindingList(_dataSource);
            if (bindingList != null)
            {
                bindingList.ListChanged += new ListChangedEventHandler(OnBindingListChanged);
            }
        }

        private void RemoveHandler()
        {
            IBindingList bindingList = ChartHelpers.AsBindingList(_dataSource);
            if (bindingList != null)
            {
                bindingList.ListChanged -= new ListChangedEventHandler(OnBindingListChanged);
            }
        }

        private void OnBindingListChanged(object sender, ListChangedEventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }
        #endregion //Public Methods
        #region Collection

        #region Count

        /// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		/// <value>The count.</value>
		[Browsable(false)]
		public int Count
		{
			get
			{
				if (_dataSource != null)
				{
					// For a bound source the count is whatever the source reports at the time of
					// the call. It is not cached.
					return ChartHelpers.GetListCount(_dataSource);
				}
				if (_values != null)
				{
					return _values.Count;
				}
				return 0;
			}
		}

		#endregion

		#region IsFixed
		/// <summary>
		/// Gets a value indicating whether the IList has a fixed size.
		/// </summary>
		/// <value></value>
		/// <returns>true if the IList has a fixed size; otherwise, false.</returns>
		bool IList.IsFixedSize
		{
			get { return false; }
		}

		#endregion

		#region IsReadOnly

		/// <summary>
		/// Gets a value indicating whether the ICollection is read only.
		/// </summary>
		/// <value></value>
		/// <returns>true if the ICollection is read only; otherwise, false.</returns>
		bool System.Collections.Generic.ICollection<double>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the IList is read only.
		/// </summary>
		/// <value></value>
		/// <returns>true if the IList is read only; otherwise, false.</returns>
		bool IList.IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region IsSynchronized

		/// <summary>
		/// Gets a value indicating whether access to the ICollection is synchronized (thread safe).
		/// </summary>
		/// <value></value>
		/// <returns>true if access to the ICollection is synchronized (thread safe); otherwise, false.</returns>
		bool ICollection.IsSynchronized
		{
			get { return ((ICollection)_values).IsSynchronized; }
		}
		#endregion

		#region SyncRoot

		/// <summary>
		/// Gets an object that can be used to synchronize access to the ICollection.
		/// </summary>
		/// <value></value>
		/// <returns>An object that can be used to synchronize access to the ICollection.</returns>
		object ICollection.SyncRoot
		{
			get { return ((ICollection)_values).SyncRoot; }
		}

		#endregion

        #region GetValueAt
        internal virtual double GetValueAt(int index)
        {
            if (_dataSource != null)
            {
                return ChartHelpers.GetDoubleValueByProperty(_dataSource, index, _dataField);
            }
            else if (_values != null)
            {
                return _values[index];
            }
            // With no source and no local list every index reads as NaN, which is the same value
            // used to pad gaps on write.
            return double.NaN;
        }
        #endregion

        #region Index

        /// <summary>
		/// Gets or sets a value to and from the collection.
		/// </summary>
		/// <value></value>
        public double this[int index]
		{
			get
			{
                return GetValueAt(index);
			}
            set
            {
                if (_dataSource != null)
                {
                    // Writes to a bound source go straight to the source. No Changed event is
                    // raised here; a binding list raises its own notification.
                    ChartHelpers.SetDoubleValueByProperty(_dataSource, index, _dataField, value);
                    return;
                }
                if (_values == null)
                {
                    _values = new List<double>();
                }
                // Writing beyond the end pads the gap with NaN. For example, setting index 4 on 2
                // items yields [a, b, NaN, NaN, v].
                while (_values.Count <= index)
                {
                    _values.Add(double.NaN);
                }
                // Assigning an equal value raises no event. A NaN never compares equal, so writing
                // NaN always raises Changed.
                if (_values[index] != value)
                {
                    _values[index] = value;
                    OnChanged(new ItemIndexEventArgs(index));
                }
            }
		}

		/// <summary>
		/// Gets or sets a value to and from the collection.
		/// </summary>
		/// <value></value>
		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (double)value; }
		}

		#endregion

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(double item)
        {
            if (_dataSource != null)
            {
                throw new NotSupportedException();
            }
            if (_values == null)
            {
                _values = new List<double>();
            }
            _values.Add(item);
            OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Adds the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		int IList.Add(object item)
		{
			Add((double)item);
			// Add has already created the list, so the new item's index is Count - 1.
			return _values.Count - 1;
		}

		/// <summary>
		/// Adds a set of values to the end of the collection.
		/// </summary>
		/// <param name="items">An array of values to be added to the end of the collection.</param>
		public void AddRange(double[] items)
		{
            if (_dataSource != null)
            {
                throw new NotSupportedException();
            }
            if (_values == null)
            {
                _values = new List<double>();
            }
            _values.AddRange(items);
            OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Inserts the item.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		public void Insert(int index, double item)
		{
            if (_dataSource != null)
            {
                throw new NotSupportedException();
            }
            if (_values == null)
            {
                _values = new List<double>();
            }
            _values.Insert(index, item);
            OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Inserts the item.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		void IList.Insert(int index, object item)
		{
			Insert(index, (double)item);
		}

		/// <summary>
		/// Inserts array items.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="items">The items.</param>
		public void InsertRange(int index, double[] items)
		{
            if (_dataSource != null)
            {
                throw new NotSupportedException();
            }
            if (_values == null)
            {
                _values = new List<double>();
            }
            _values.InsertRange(index, items);
            OnChanged(EventArgs.Empty);
        }

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
            // For a bound collection, Clear detaches the source and field rather than emptying the
            // source. The local list, if any, is then used again.
            if (_dataSource != null)
            {
                RemoveHandler();
                _dataSource = null;
                _dataField = "";
                OnChanged(EventArgs.Empty);
            }
            else if (_values != null)
            {
                _values.Clear();
                OnChanged(EventArgs.Empty);
            }
        }

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public bool Remove(double item)
		{
            if (_dataSource != null)
            {
                throw new NotSupportedException();
            }
            if (_values != null)
            {
                int index = _values.IndexOf(item);
                if (index != -1)
                {
                    _values.RemoveAt(index);
                    OnChanged(EventArgs.Empty);
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		void IList.Remove(object item)
		{
			Remove((double)item);
		}

		/// <summary>
		/// Removes at.
		/// </summary>
		/// <param name="index">The index.</param>
		public void RemoveAt(int index)
		{
            if (_dataSource != null)
            {
                throw new NotSupportedException();
            }
            if (_values != null)
            {
                _values.RemoveAt(index);
                OnChanged(EventArgs.Empty);
                return;
            }
            // With no local list there is nothing to remove, so every index is out of range.
            throw new ArgumentOutOfRangeException("index");
        }

        #region Methods

        #region GetEnumerator

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.IEnumerator<double> GetEnumerator()
		{
			// Enumeration, search and copying work only on local values. A bound collection throws
			// and must be read by index.
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			if (_values != null)
			{
				return _values.GetEnumerator();
			}
			return new List<double>().GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			if (_values != null)
			{
				return _values.GetEnumerator();
			}
			return new List<double>().GetEnumerator();
		}

		#endregion

		#region Contains

		/// <summary>
		/// Gets value indicating whether the collection contains a value.
		/// </summary>
		/// <param name="item">The value to locate.</param>
		/// <returns></returns>
		public bool Contains(double item)
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			return _values != null && _values.Contains(item);
		}

		/// <summary>
		/// Gets value indicating whether the collection contains a value.
		/// </summary>
		/// <param name="item">The value to locate.</param>
		/// <returns></returns>
		bool IList.Contains(object item)
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			return _values != null && ((IList)_values).Contains(item);
		}

		#endregion

		#region IndexOf

		/// <summary>
		/// Indexes the of.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		public int IndexOf(double item)
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			if (_values != null)
			{
				return _values.IndexOf(item);
			}
			return -1;
		}

		/// <summary>
		/// Indexes the of.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		int IList.IndexOf(object item)
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			if (_values != null)
			{
				return ((IList)_values).IndexOf(item);
			}
			return -1;
		}

		#endregion

		#region CopyTo

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		public void CopyTo(double[] array, int arrayIndex)
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			if (_values != null)
			{
				_values.CopyTo(array, arrayIndex);
			}
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			if (_dataSource != null)
			{
				throw new NotSupportedException();
			}
			if (_values != null)
			{
				((ICollection)_values).CopyTo(array, arrayIndex);
			}
		}

        #endregion

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>
        /// Raises the <see cref="E:Changed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // Listeners include ChartTreeData, which marks its hierarchy dirty on every raise.
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        #endregion
    }
    #endregion
}
