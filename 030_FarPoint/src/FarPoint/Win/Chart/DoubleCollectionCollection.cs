using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;

/*! \cond NODOC */ // Excluding undocumented classes from API documentation.

namespace FarPoint.Win.Chart {

	/// <exclude/>
	[Serializable()]
	[Editor( "FarPoint.Win.Chart.Design.DoubleCollectionCollectionEditor, FarPoint.Win.Chart.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	[DesignerSerializer( "GrapeCity.Win.Chart.Design.Surface.Core.DoubleCollectionCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public class DoubleCollectionCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.ICollection<DoubleCollection>, System.Collections.Generic.IEnumerable<DoubleCollection>, System.Collections.IList, System.Collections.Generic.IList<DoubleCollection>, IDataSourceHolder {
		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		private List<DoubleCollection> collections;

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		 /// Initializes a new instance of the <see cref="DoubleCollectionCollection" /> class.
		 /// </summary>
		public DoubleCollectionCollection()
			: base() {
			this.collections = new List<DoubleCollection>();
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		internal DoubleCollectionCollection( DoubleCollectionCollection collection )
			: base() {
			if ( collection == null )
				throw new ArgumentNullException( "collection" );
			this.collections = new List<DoubleCollection>();
			// Each inner collection is cloned through the DoubleCollection copy constructor, so
			// the copy does not share number lists with the source. Only the copy's own items are
			// subscribed to.
			for ( int i = 0 ; i < collection.Count ; ++i ) {
				var item = new DoubleCollection( collection[ i ] );
				this.collections.Add( item );
				item.Changed += OnItemChanged;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Gets the number of elements actually contained in the <see cref="DoubleCollectionCollection" />.
		/// </summary>
		/// <value>The number of elements actually contained in the <see cref="DoubleCollectionCollection" />.</value>
		public int Count {
			get {
				return collections.Count;
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		bool System.Collections.IList.IsFixedSize {
			get {
				return false;
			}
		}

		bool System.Collections.Generic.ICollection<DoubleCollection>.IsReadOnly {
			get {
				return false;
			}
		}

		bool System.Collections.IList.IsReadOnly {
			get {
				return false;
			}
		}

		bool System.Collections.ICollection.IsSynchronized {
			get {
				return ( (System.Collections.ICollection) this.collections ).IsSynchronized;
			}
		}

		object System.Collections.ICollection.SyncRoot {
			get {
				return ( (System.Collections.ICollection) this.collections ).SyncRoot;
			}
		}

		object IDataSourceHolder.DataSource {
			get {
				// Unlike the string collections, the data source reported here is an enumerator
				// over the inner lists, and it is created fresh on each read.
				return this.collections.GetEnumerator();
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		 /// Gets or sets the <see cref="T:DoubleCollection" /> at the specified index.
		 /// </summary>
		 /// <exception cref="T:System.ArgumentNullException">
		 /// value is a null reference (Nothing in Visual Basic).
		 /// </exception>
		 /// <exception cref="T:System.ArgumentOutOfRangeException">
		 /// index is not a valid index in the <see cref="DoubleCollectionCollection" />
		 /// .
		 /// </exception>
		public DoubleCollection this[ int index ] {
			get {
				return this.collections[ index ];
			}
			set {
				// Assigning the same instance does nothing. The null check comes after this
				// comparison, so assigning null to a slot that already holds null is impossible,
				// because slots never hold null.
				if ( ! ReferenceEquals( this.collections[ index ], value ) ) {
					if ( value == null )
						throw new ArgumentNullException( "value" );
					// The handler is moved from the old item to the new one, so a replaced item no
					// longer raises this collection's Changed event.
					this.collections[ index ].Changed -= OnItemChanged;
					this.collections[ index ] = value;
					this.collections[ index ].Changed += OnItemChanged;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		object System.Collections.IList.this[ int index ] {
			get {
				return this[ index ];
			}
			set {
				this[ index ] = (DoubleCollection) value;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Adds a <see cref="DoubleCollection" /> to the end of the <see cref="DoubleCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="item">The collection to add to the end of the <see cref="DoubleCollectionCollection" />.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// item is a null reference (Nothing in Visual Basic).
		/// </exception>
		public void Add( DoubleCollection item ) {
			if ( item == null ) {
				throw new ArgumentNullException( "item" );
			}
			this.collections.Add( item );
			// Each held item is subscribed so that edits inside it bubble up as this collection's
			// Changed event.
			item.Changed += OnItemChanged;
			OnChanged( EventArgs.Empty );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		int System.Collections.IList.Add( object value ) {
			this.Add( (DoubleCollection) value );
			return this.collections.Count - 1;
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Adds the elements of a <see cref="DoubleCollection" /> array to the end of the <see cref="DoubleCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="items">The array whose elements should be added to the end of the <see cref="DoubleCollectionCollection" />.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// collection is null or one of its elements is null.
		/// </exception>
		public void AddRange( DoubleCollection[] items ) {
			if ( items == null ) {
				throw new ArgumentNullException( "items" );
			}
			if ( items.Length == 0 ) {
				return;
			}
			// Validation runs over the whole array first, so a null leaves the collection
			// unchanged.
			for ( int i = 0 ; i < items.Length ; ++i ) {
				if ( items[ i ] == null ) {
					throw new ArgumentNullException( "items" );
				}
			}
			for ( int i = 0 ; i < items.Length ; ++i ) {
				this.collections.Add( items[ i ] );
				items[ i ].Changed += OnItemChanged;
			}
			// A single Changed event is raised for the whole range.
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Inserts an element into the <see cref="DoubleCollectionCollection" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item" /> should be inserted.</param>
		/// <param name="item">The <see cref="DoubleCollection" /> to insert.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="DoubleCollectionCollection" />.
		/// </exception>
		public void Insert( int index, DoubleCollection item ) {
			// items is always set by both constructors, so this only guards against a list that is
			// null.
			if ( this.collections == null ) {
				this.collections = new List<DoubleCollection>();
			}
			this.collections.Insert( index, item );
			// A null item throws here after it has already been inserted into the list.
			item.Changed += OnItemChanged;
			OnChanged( EventArgs.Empty );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.IList.Insert( int index, object value ) {
			this.Insert( index, ( (DoubleCollection) value ) );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Inserts the elements of a <see cref="DoubleCollection" /> array into the <see cref="DoubleCollectionCollection" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the new elements should be inserted.</param>
		/// <param name="items">
		/// The <see cref="DoubleCollection" />
		/// array whose elements should be inserted into the <see cref="DoubleCollectionCollection" />.
		/// </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="DoubleCollectionCollection" />.
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// collection is null or one of its elements is null.
		/// </exception>
		public void InsertRange( int index, DoubleCollection[] items ) {
			if ( items == null ) {
				throw new ArgumentNullException( "items" );
			}
			if ( items.Length == 0 ) {
				return;
			}
			for ( int i = 0 ; i < items.Length ; ++i ) {
				if ( items[ i ] == null ) {
					throw new ArgumentNullException( "items" );
				}
			}
			for ( int i = 0 ; i < items.Length ; ++i ) {
				this.collections.Insert( ( index + i ), items[ i ] );
				items[ i ].Changed += OnItemChanged;
			}
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Removes all elements from the <see cref="DoubleCollectionCollection" />.
		/// </summary>
		public void Clear() {
			// Handlers are removed before the list is cleared. Otherwise the dropped items would
			// keep raising Changed here.
			for ( int i = 0 ; i < this.collections.Count ; ++i ) {
				this.collections[ i ].Changed -= OnItemChanged;
			}
			this.collections.Clear();
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="DoubleCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="item">
		/// The <see cref="DoubleCollection" />
		/// to remove from the <see cref="DoubleCollectionCollection" />.
		/// </param>
		public bool Remove( DoubleCollection item ) {
			int index = this.collections.IndexOf( item );
			if ( index != -1 ) {
				// The handler is detached only when the item was found. Removing an unknown item
				// raises nothing and returns false.
				item.Changed -= OnItemChanged;
				this.collections.RemoveAt( index );
				OnChanged( EventArgs.Empty );
				return true;
			} else
				return false;
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.IList.Remove( object value ) {
			this.Remove( (DoubleCollection) value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Removes the element at the specified index of the <see cref="DoubleCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="DoubleCollectionCollection" />.
		/// </exception>
		public void RemoveAt( int index ) {
			// The handler is detached before removal, while the index still refers to the item.
			this.collections[ index ].Changed -= OnItemChanged;
			this.collections.RemoveAt( index );
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="DoubleCollectionCollection" />
		/// .
		/// </summary>
		public IEnumerator<DoubleCollection> GetEnumerator() {
			return this.collections.GetEnumerator();
		}

		#region System.Collections.IEnumerable

		/// <exclude/>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.collections.GetEnumerator();
		}
		#endregion

		/// <summary>
		 /// Determines whether the <see cref="DoubleCollectionCollection" />
		 /// contains a specific element.
		 /// </summary>
		 /// <returns>true if the <see cref="DoubleCollectionCollection" /> contains the  <see cref="DoubleCollection" />
		 /// ; otherwise, false.</returns>
		 /// <param name="item">
		 /// The <see cref="DoubleCollection" />
		 /// to locate in the <see cref="DoubleCollectionCollection" />.
		 /// </param>
		public bool Contains( DoubleCollection item ) {
			return this.collections.Contains( item );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		bool System.Collections.IList.Contains( object value ) {
			return ( (System.Collections.IList) this.collections ).Contains( value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Searches for the specified <see cref="DoubleCollection" />
		/// and returns the zero-based index of the first occurrence
		/// within the <see cref="DoubleCollectionCollection" />.
		/// </summary>
		/// <returns>
		/// The zero-based index of the first occurrence of <paramref name="item" /> within the <see cref="DoubleCollectionCollection" />, if found; otherwise, -1.
		/// </returns>
		/// <param name="item">
		/// The <see cref="DoubleCollection" />
		/// to locate in the <see cref="DoubleCollectionCollection" />.
		/// </param>
		public int IndexOf( DoubleCollection item ) {
			return this.collections.IndexOf( item );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		int System.Collections.IList.IndexOf( object value ) {
			return ( (System.Collections.IList) this.collections ).IndexOf( value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Copies the <see cref="DoubleCollectionCollection" />
		/// or a portion of it to a one-dimensional array.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional array that is the destination of the elements copied from the <see cref="DoubleCollectionCollection" />.
		/// </param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public void CopyTo( DoubleCollection[] array, int arrayIndex ) {
			this.collections.CopyTo( array, arrayIndex );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.ICollection.CopyTo( System.Array array, int index ) {
			( (System.Collections.ICollection) this.collections ).CopyTo( array, index );
		}

		#region Changed

		/// <summary>
		 /// Raises when a <c>Changed</c> occurs.
		 /// </summary>
		[field: NonSerialized]
		public event EventHandler Changed;

		/// <exclude/>
		protected virtual void OnChanged( EventArgs e ) {
			// Handlers are not serialized because of the NonSerialized attribute, so a
			// deserialized instance starts with no listeners.
			if ( this.Changed != null ) {
				this.Changed( this, e );
			}
		}

		/// <summary>
		/// This re-raises with this collection as the sender. Listeners cannot tell which inner
		/// item changed.
		/// </summary>
		private void OnItemChanged( object sender, EventArgs e ) {
			OnChanged( EventArgs.Empty );
		}
		#endregion

		/*! \endcond */ // Excluding undocumented members from API documentation.
	}



	/// <exclude/>
	[Editor( "FarPoint.Win.Chart.Design.StringCollectionItemEditor, FarPoint.Win.Chart.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public class StringCollectionItem : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.ICollection<string>, System.Collections.Generic.IEnumerable<string>, System.Collections.IList, System.Collections.Generic.IList<string> {
		/// <summary>
		/// This stays null until the first write. Every reader treats null as empty, so an item
		/// that was never written costs no list.
		/// </summary>
		private List<string> values;

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		 /// Initializes a new instance of the <see cref="StringCollectionItem" /> class.
		 /// </summary>
		public StringCollectionItem()
			: base() {
			// The list is created lazily by the first Add, Insert or indexer set.
			this.values = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StringCollectionItem"/> class from an existing item.
		/// </summary>
		/// <param name="stringCollectionItem">The <see cref="StringCollectionItem"/> instance from which the new item is to be initialized.</param>
		public StringCollectionItem( StringCollectionItem stringCollectionItem )
			: base() {
			if ( stringCollectionItem == null ) {
				throw new ArgumentNullException( "collection" );
			}
			// ChartHelpers.CopyStringList copies the source list, so later edits to either item do
			// not affect the other.
			this.values = ChartHelpers.CopyStringList( stringCollectionItem.values );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		internal List<string> Items {
			get {
				return this.values;
			}
			set {
				// This is used to fill generated items directly. Replacing the list here raises no
				// Changed event.
				if ( ! ReferenceEquals( this.values, value ) ) {
					this.values = value;
				}
			}
		}

		/// <summary>
		/// Creates a shallow copy of this instance.
		/// </summary>
		public object Clone() {
			return new StringCollectionItem( this );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		 /// Gets the number of elements actually contained in the <see cref="StringCollectionItem"/>
		 /// .
		 /// </summary>
		 /// <value>The number of elements actually contained in the <see cref="StringCollectionItem"/>.</value>
		public int Count {
			get {
				if ( this.values != null ) {
					return this.values.Count;
				} else {
					return 0;
				}
			}
		}

		bool System.Collections.IList.IsFixedSize {
			get {
				return false;
			}
		}

		bool System.Collections.Generic.ICollection<string>.IsReadOnly {
			get {
				return false;
			}
		}

		bool System.Collections.IList.IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		/// These interface members read values directly, so they fail while the item has never been
		/// written.
		/// </summary>
		bool System.Collections.ICollection.IsSynchronized {
			get {
				return ( (System.Collections.ICollection) this.values ).IsSynchronized;
			}
		}

		object System.Collections.ICollection.SyncRoot {
			get {
				return ( (System.Collections.ICollection) this.values ).SyncRoot;
			}
		}

		/// <summary>
		 /// Gets or sets the <see cref="System.String" /> at the specified index.
		 /// </summary>
		 /// <exception cref="T:System.ArgumentOutOfRangeException">
		 /// index is not a valid index in the <see cref="StringCollectionItem" />
		 /// .
		 /// </exception>
		public virtual string this[ int index ] {
			get {
				// While the list is null, any index returns null instead of throwing. Once a list
				// exists, an out-of-range index throws.
				if ( this.values != null ) {
					return this.values[ index ];
				} else {
					return null;
				}
			}
			set {
				if ( this.values == null ) {
					this.values = new List<string>();
				}
				// Setting past the end pads with nulls first. For example, setting index 3 on an
				// empty item leaves 4 entries, with entries 0 to 2 null.
				while ( this.values.Count <= index ) {
					this.values.Add( null );
				}
				// String inequality compares by value, so assigning an equal string raises no
				// Changed event. The padding above does not raise one on its own either.
				if ( this.values[ index ] != value ) {
					this.values[ index ] = value;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		object System.Collections.IList.this[ int index ] {
			get {
				return this[ index ];
			}
			set {
				this[ index ] = (string) value;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Adds a <see cref="System.String" /> to the end of the <see cref="StringCollectionItem" />
		/// .
		/// </summary>
		/// <param name="item">The item to add to the end of the <see cref="StringCollectionItem" />.</param>
		public void Add( string item ) {
			if ( this.values == null ) {
				this.values = new List<string>();
			}
			this.values.Add( item );
			OnChanged( EventArgs.Empty );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		int System.Collections.IList.Add( object value ) {
			this.Add( (string) value );
			// This returns the index of the appended string, which is always the last one.
			return this.values.Count - 1;
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Adds the elements of a <see cref="System.String" /> array to the end of the <see cref="StringCollectionItem" />
		/// .
		/// </summary>
		/// <param name="items">The array whose elements should be added to the end of the <see cref="StringCollectionItem" />.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// items is a null reference (Nothing in Visual Basic).
		/// </exception>
		public void AddRange( string[] items ) {
			if ( this.values == null ) {
				this.values = new List<string>();
			}
			// A null array makes List.AddRange throw. By then an empty list may already have been
			// created, but no event has been raised.
			this.values.AddRange( items );
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Inserts an element into the <see cref="StringCollectionItem" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item" /> should be inserted.</param>
		/// <param name="item">The <see cref="System.String" /> to insert.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="StringCollectionItem" />.
		/// </exception>
		public void Insert( int index, string item ) {
			if ( this.values == null ) {
				this.values = new List<string>();
			}
			this.values.Insert( index, item );
			OnChanged( EventArgs.Empty );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.IList.Insert( int index, object value ) {
			this.Insert( index, (string) value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Inserts the elements of a <see cref="System.String" /> array into the <see cref="StringCollectionItem" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the new elements should be inserted.</param>
		/// <param name="items">
		/// The <see cref="System.String" />
		/// array whose elements should be inserted into the <see cref="StringCollectionItem" />.
		/// </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="StringCollectionItem" />.
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// items is a null reference (Nothing in Visual Basic).
		/// </exception>
		public void InsertRange( int index, string[] items ) {
			if ( this.values == null ) {
				this.values = new List<string>();
			}
			this.values.InsertRange( index, items );
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Removes all elements from the <see cref="StringCollectionItem" />.
		/// </summary>
		public void Clear() {
			// Clearing an item that was never written raises no Changed event.
			if ( this.values != null ) {
				this.values.Clear();
				OnChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="StringCollectionItem" />
		/// .
		/// </summary>
		/// <param name="item">
		/// The <see cref="System.String" />
		/// to remove from the <see cref="StringCollectionItem" />.
		/// </param>
		public bool Remove( string item ) {
			if ( this.values != null ) {
				int index = this.values.IndexOf( item );
				if ( index != -1 ) {
					this.values.RemoveAt( index );
					OnChanged( EventArgs.Empty );
					return true;
				}
			}
			return false;
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.IList.Remove( object value ) {
			this.Remove( (string) value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Removes the element at the specified index of the <see cref="StringCollectionItem" />
		/// .
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="StringCollectionItem" />.
		/// </exception>
		public void RemoveAt( int index ) {
			if ( this.values != null ) {
				this.values.RemoveAt( index );
				OnChanged( EventArgs.Empty );
			} else {
				// A never-written item has no valid index, so this is reported the same way List
				// would report it.
				throw new ArgumentOutOfRangeException( "index" );
			}
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="StringCollectionItem" />
		/// .
		/// </summary>
		public IEnumerator<string> GetEnumerator() {
			// A never-written item enumerates as empty.
			if ( this.values != null ) {
				return this.values.GetEnumerator();
			} else {
				return new List<string>().GetEnumerator();
			}
		}

		#region System.Collections.IEnumerable

		/// <exclude/>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			if ( this.values != null ) {
				return this.values.GetEnumerator();
			} else {
				return new List<string>().GetEnumerator();
			}
		}
		#endregion

		/// <summary>
		 /// Determines whether the <see cref="StringCollectionItem" />
		 /// contains a specific element.
		 /// </summary>
		 /// <returns>true if the <see cref="StringCollectionItem" /> contains the  <see cref="System.String" />
		 /// ; otherwise, false.</returns>
		 /// <param name="item">
		 /// The <see cref="System.String" />
		 /// to locate in the <see cref="StringCollectionItem" />.
		 /// </param>
		public bool Contains( string item ) {
			if ( this.values != null ) {
				return this.values.Contains( item );
			} else {
				return false;
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		bool System.Collections.IList.Contains( object value ) {
			if ( this.values != null ) {
				return ( (System.Collections.IList) this.values ).Contains( value );
			} else {
				return false;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Searches for the specified <see cref="System.String" />
		/// and returns the zero-based index of the first occurrence
		/// within the <see cref="StringCollectionItem" />.
		/// </summary>
		/// <returns>
		/// The zero-based index of the first occurrence of <paramref name="item" /> within the <see cref="StringCollectionItem" />, if found; otherwise, -1.
		/// </returns>
		/// <param name="item">
		/// The <see cref="System.String" />
		/// to locate in the <see cref="StringCollectionItem" />.
		/// </param>
		public int IndexOf( string item ) {
			if ( this.values != null ) {
				return this.values.IndexOf( item );
			} else {
				return -1;
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		int System.Collections.IList.IndexOf( object value ) {
			if ( this.values != null ) {
				return ( (System.Collections.IList) this.values ).IndexOf( value );
			} else {
				return -1;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Copies the <see cref="StringCollectionItem" />
		/// or a portion of it to a one-dimensional array.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional array that is the destination of the elements copied from the <see cref="StringCollectionItem" />.
		/// </param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public void CopyTo( string[] array, int arrayIndex ) {
			// With no list, nothing is copied and the target array is left untouched.
			if ( this.values != null ) {
				this.values.CopyTo( array, arrayIndex );
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.ICollection.CopyTo( System.Array array, int index ) {
			if ( this.values != null ) {
				( (System.Collections.ICollection) this.values ).CopyTo( array, index );
			}
		}

		#region Changed

		/// <summary>
		 /// Raises when a <c>Changed</c> occurs.
		 /// </summary>
		[field: NonSerialized]
		public event EventHandler Changed;

		/// <exclude/>
		protected virtual void OnChanged( EventArgs e ) {
			if ( this.Changed != null ) {
				this.Changed( this, e );
			}
		}
		#endregion

		/*! \endcond */ // Excluding undocumented members from API documentation.
	}
}

/// <exclude/>
internal class ReadOnlyStringCollectionItem : FarPoint.Win.Chart.StringCollectionItem {
	/// <exclude/>
	public ReadOnlyStringCollectionItem()
		: base() {
	}

	/// <exclude/>
	public override string this[ int index ] {
		get {
			// This reads through Items, not the base indexer, because the setter is overridden and
			// the getter is kept consistent with it.
			if ( this.Items != null ) {
				return this.Items[ index ];
			}
			return null;
		}
		// Items generated from a matrix are immutable through the indexer. Changes must go through
		// the data source.
		set {
			throw new NotSupportedException();
		}
	}
}

namespace FarPoint.Win.Chart {

	/// <exclude/>
	[Serializable()]
	[Editor( "FarPoint.Win.Chart.Design.StringCollectionCollectionEditor, FarPoint.Win.Chart.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	[DesignerSerializer( "GrapeCity.Win.Chart.Design.Surface.Core.StringCollectionCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" )]
	public class StringCollectionCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Collections.Generic.ICollection<StringCollectionItem>, System.Collections.Generic.IEnumerable<StringCollectionItem>, System.Collections.IList, System.Collections.Generic.IList<StringCollectionItem>, IDataSourceHolder, System.Runtime.Serialization.ISerializable {
		/// <summary>
		/// When non-null, this is either IMatrixData, which generates the items, or something
		/// ChartHelpers.AsBindingList recognises, which only triggers notifications.
		/// </summary>
		private object dataSource;
		private List<StringCollectionItem> items;
		private bool needsRefresh;
		/// <summary>
		/// This is the largest string count among the items, not the number of items. With a matrix
		/// source it equals the matrix RowCount.
		/// </summary>
		private int maxColumnCount;

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		 /// Initializes a new instance of <see cref="StringCollectionCollection" />.
		 /// </summary>
		public StringCollectionCollection()
			: base() {
			this.items = new List<StringCollectionItem>();
			// This starts stale so that the first read after a data source is set builds the
			// items.
			this.needsRefresh = true;
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		internal StringCollectionCollection( StringCollectionCollection collection )
			: base() {
			// The strings are copied into new items, but the data source is shared. The copy
			// subscribes to the same binding list as the original.
			if ( collection == null ) {
				throw new ArgumentNullException( "collection" );
			}
			// The copy's maxColumnCount is recomputed from the copied items rather than taken from
			// the source collection.
			this.maxColumnCount = 0;
			this.items = new List<StringCollectionItem>();
			for ( int i = 0 ; i < collection.Count ; ++i ) {
				StringCollectionItem item = new StringCollectionItem( collection[ i ] );
				this.items.Add( item );
				if ( item.Count > this.maxColumnCount ) {
					this.maxColumnCount = item.Count;
				}
				item.Changed += OnItemChanged;
			}
			this.dataSource = collection.dataSource;
			this.needsRefresh = true;
			// This subscribes the copy to the shared binding list, so list changes notify both the
			// original and the copy.
			AttachBindingList();
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <remarks>
		 /// The string data can be replaced by setting a data source.
		 /// If a data source implements IMatrixData, all data from the <see cref="IMatrixData" />
		 /// will be converted to strings and placed into a StringCollectionCollection object.
		 /// The resulting StringCollectionCollection object will expose this new data.
		 /// Note that changes made to the replaced data will not be reflected by changes to the individual strings
		 /// that a data source replaces.
		 /// Also, note that changing the underlying <see cref="IMatrixData" />
		 /// will not be reflected in the StringCollectionCollection object automatically and that calling
		 /// OnChanged will be required if you want the StringCollectionCollection object to be updated.
		 /// If a data source implements <see cref="System.ComponentModel.IBindingList" />
		 /// and OnChanged is called then the individual <see cref="StringCollectionItem" />
		 /// instances will be updated dynamically. Setting the DataSource to null will cause the <see cref="StringCollectionItem" />
		 /// instance to revert to having manual strings and will clear its data.
		 /// </remarks>
		/// <value>Any object whose type derives from <see cref="FarPoint.Win.Chart.IMatrixData"/> or <see cref="System.ComponentModel.IBindingList"/>.</value>
		public object DataSource {
			get {
				return this.dataSource;
			}
			set {
				// The order matters. The handler must be detached while dataSource still refers to
				// the old list, otherwise the old list would keep raising Changed here. The
				// handler is attached only after the new source is stored.
				if ( !ReferenceEquals( this.dataSource, value ) ) {
					DetachBindingList();
					this.dataSource = value;
					// Setting the source to null drops all strings, including any that were
					// generated from the previous source. The collection is empty afterwards
					// rather than restored to earlier manual content.
					if ( this.dataSource == null ) {
						this.items = new List<StringCollectionItem>();
					}
					// needsRefresh is still true from construction or from the last change, so
					// this builds the items from the new source immediately.
					RefreshItems();
					AttachBindingList();
					// OnChanged sets needsRefresh again. The items just built are therefore
					// rebuilt once more on the next read.
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		internal void RefreshItems() {
			// Rebuilding is skipped when there is no data source, so manually added items are
			// never overwritten. It is also skipped while nothing has changed since the last
			// build.
			if ( this.dataSource == null || !this.needsRefresh ) {
				return;
			}
			// The list is rebuilt as a new instance, not cleared in place. Items from the previous
			// build are dropped without their Changed handlers being detached.
			this.items = new List<StringCollectionItem>();
			this.maxColumnCount = 0;
			// Each matrix column becomes one read-only item, and each row becomes one string in
			// it. For example, a 3-row by 2-column matrix gives 2 items of 3 strings each, and
			// maxColumnCount becomes 3. So maxColumnCount counts strings per item here, not items.
			if ( this.dataSource is FarPoint.Win.Chart.IMatrixData ) {
				IMatrixData matrixData = this.dataSource as FarPoint.Win.Chart.IMatrixData;
				if ( matrixData != null ) {
					this.maxColumnCount = matrixData.RowCount;
					for ( int columnIndex = 0 ; columnIndex < matrixData.ColumnCount ; columnIndex++ ) {
						ReadOnlyStringCollectionItem aColumnData = new ReadOnlyStringCollectionItem();
						aColumnData.Items = new List<string>();
						for ( int rowIndex = 0 ; rowIndex < matrixData.RowCount ; rowIndex++ ) {
							object value = matrixData.GetValue( rowIndex, columnIndex );
							// A null cell becomes an empty string rather than null, so every
							// generated item has exactly RowCount entries.
							aColumnData.Items.Add( ( value != null ) ? value.ToString() : string.Empty );
						}
						this.items.Add( aColumnData );
					}
				}
			} else {
				this.items = null;
				this.maxColumnCount = 0;
			}
			this.needsRefresh = false;
		}

		private void AttachBindingList() {
			// ChartHelpers.AsBindingList decides which sources count as binding lists. Only those
			// get a ListChanged subscription. A plain IMatrixData is refreshed only through
			// OnChanged, as the DataSource remarks describe.
			IBindingList bindingList = ChartHelpers.AsBindingList( this.dataSource );
			if ( bindingList != null ) {
				bindingList.ListChanged += OnBindingListChanged;
			}
		}

		private void DetachBindingList() {
			IBindingList bindingList = ChartHelpers.AsBindingList( this.dataSource );
			if ( bindingList != null ) {
				bindingList.ListChanged -= OnBindingListChanged;
			}
		}

		/// <summary>
		/// A list change does not rebuild anything immediately. It only raises Changed, and through
		/// needsRefresh the next read picks up the new data.
		/// </summary>
		private void OnBindingListChanged( object sender, ListChangedEventArgs e ) {
			OnChanged( EventArgs.Empty );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		 /// Gets the number of elements actually contained in the <see cref="StringCollectionCollection" />
		 /// .
		 /// </summary>
		 /// <value>The number of elements actually contained in the <see cref="StringCollectionCollection" />.</value>
		public int Count {
			get {
				this.RefreshItems();
				// items is null when the data source is neither null nor IMatrixData.
				if ( this.items == null ) {
					return 0;
				} else {
					return this.items.Count;
				}
			}
		}

		internal int MaxColumnCount {
			get {
				this.RefreshItems();
				return this.maxColumnCount;
			}
		}

		bool System.Collections.IList.IsFixedSize {
			get {
				return false;
			}
		}

		bool System.Collections.Generic.ICollection<StringCollectionItem>.IsReadOnly {
			get {
				return false;
			}
		}

		bool System.Collections.IList.IsReadOnly {
			get {
				return false;
			}
		}

		bool System.Collections.ICollection.IsSynchronized {
			get {
				return ( (System.Collections.ICollection) this.items ).IsSynchronized;
			}
		}

		object System.Collections.ICollection.SyncRoot {
			get {
				return ( (System.Collections.ICollection) this.items ).SyncRoot;
			}
		}

		/// <summary>
		 /// Gets or sets the <see cref="StringCollectionItem" /> at the specified index.
		 /// </summary>
		 /// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		 /// <exception cref="T:System.ArgumentNullException">
		 /// value is a null reference (Nothing in Visual Basic).
		 /// </exception>
		 /// <exception cref="T:System.ArgumentOutOfRangeException">
		 /// index is not a valid index in the <see cref="StringCollectionCollection" />
		 /// .
		 /// </exception>
		public StringCollectionItem this[ int index ] {
			get {
				this.RefreshItems();
				return this.items[ index ];
			}
			set {
				// While a data source is set, the items are generated and this collection refuses
				// writes. Reads are served from the generated list.
				if ( this.dataSource != null ) {
					throw new NotSupportedException();
				}
				if ( ! ReferenceEquals( this.items[ index ], value ) ) {
					if ( value == null )
						throw new ArgumentNullException( "value" );
					this.items[ index ].Changed -= OnItemChanged;
					this.items[ index ] = value;
					this.items[ index ].Changed += OnItemChanged;
					OnChanged( EventArgs.Empty );
				}
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		object System.Collections.IList.this[ int index ] {
			get {
				return this[ index ];
			}
			set {
				this[ index ] = (StringCollectionItem) value;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Adds a <see cref="StringCollectionItem" /> to the end of the <see cref="StringCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="item">The item to add to the end of the <see cref="StringCollectionCollection" />.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// item is a null reference (Nothing in Visual Basic).
		/// </exception>
		public void Add( StringCollectionItem item ) {
			// The data source check comes before the null check. With a source set, a null
			// argument reports NotSupportedException rather than ArgumentNullException.
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( item == null ) {
				throw new ArgumentNullException( "item" );
			}
			this.items.Add( item );
			// maxColumnCount only grows on insertion. It tracks the longest item at the time of
			// adding, and later edits to an item's strings do not update it.
			if ( item.Count > this.maxColumnCount ) {
				this.maxColumnCount = item.Count;
			}
			item.Changed += OnItemChanged;
			OnChanged( EventArgs.Empty );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		int System.Collections.IList.Add( object value ) {
			this.Add( (StringCollectionItem) value );
			return this.items.Count - 1;
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Adds the elements of a <see cref="StringCollectionItem" /> array to the end of the <see cref="StringCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="items">The array whose elements should be added to the end of the <see cref="StringCollectionCollection" />.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// collection is null
		/// or one of its elements is null.
		/// </exception>
		public void AddRange( StringCollectionItem[] items ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( items == null ) {
				throw new ArgumentNullException( "items" );
			}
			if ( items.Length == 0 ) {
				return;
			}
			// All elements are validated before any is added. A null anywhere in the array leaves
			// the collection unchanged, and no Changed event is raised.
			for ( int i = 0 ; i < items.Length ; ++i ) {
				if ( items[ i ] == null ) {
					throw new ArgumentNullException( "items" );
				}
			}
			// A single Changed event is raised for the whole range, not one per element.
			for ( int i = 0 ; i < items.Length ; ++i ) {
				this.items.Add( items[ i ] );
				if ( items[ i ].Count > this.maxColumnCount ) {
					this.maxColumnCount = items[ i ].Count;
				}
				items[ i ].Changed += OnItemChanged;
			}
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Inserts an element into the <see cref="StringCollectionCollection" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item" /> should be inserted.</param>
		/// <param name="item">The <see cref="StringCollectionItem" /> to insert.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="StringCollectionCollection" />.
		/// </exception>
		public void Insert( int index, StringCollectionItem item ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items == null ) {
				this.items = new List<StringCollectionItem>();
			}
			this.items.Insert( index, item );
			if ( item.Count > this.maxColumnCount ) {
				this.maxColumnCount = item.Count;
			}
			item.Changed += OnItemChanged;
			OnChanged( EventArgs.Empty );
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.IList.Insert( int index, object value ) {
			this.Insert( index, ( (StringCollectionItem) value ) );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Inserts the elements of a <see cref="StringCollectionItem" /> array into the <see cref="StringCollectionCollection" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the new elements should be inserted.</param>
		/// <param name="items">
		/// The <see cref="StringCollectionItem" />
		/// array whose elements should be inserted into the <see cref="StringCollectionCollection" />.
		/// </param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="StringCollectionCollection" />.
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// collection is null or one of its elements is null.
		/// </exception>
		public void InsertRange( int index, StringCollectionItem[] items ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( items == null ) {
				throw new ArgumentNullException( "items" );
			}
			if ( items.Length == 0 ) {
				return;
			}
			for ( int i = 0 ; i < items.Length ; ++i ) {
				if ( items[ i ] == null ) {
					throw new ArgumentNullException( "items" );
				}
			}
			for ( int i = 0 ; i < items.Length ; ++i ) {
				// Each element goes to index + i, so the array keeps its order at the insertion
				// point. For example, inserting [a, b] at 1 into [x, y] gives [x, a, b, y].
				this.items.Insert( ( index + i ), items[ i ] );
				if ( items[ i ].Count > this.maxColumnCount ) {
					this.maxColumnCount = items[ i ].Count;
				}
				items[ i ].Changed += OnItemChanged;
			}
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Removes all elements from the <see cref="StringCollectionCollection" />.
		/// </summary>
		public void Clear() {
			// With a data source set, Clear detaches and drops the source and discards the
			// generated items, leaving an empty writable list.
			if ( this.dataSource != null ) {
				DetachBindingList();
				this.dataSource = null;
				this.items = new List<StringCollectionItem>();
				this.maxColumnCount = 0;
				OnChanged( EventArgs.Empty );
				return;
			}
			for ( int i = 0 ; i < this.items.Count ; ++i ) {
				this.items[ i ].Changed -= OnItemChanged;
			}
			this.items.Clear();
			// After removing everything, the widest item is 0 strings.
			this.maxColumnCount = 0;
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="StringCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="item">
		/// The <see cref="StringCollectionItem" />
		/// to remove from the <see cref="StringCollectionCollection" />.
		/// </param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		public bool Remove( StringCollectionItem item ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			int index = this.items.IndexOf( item );
			if ( index != -1 ) {
				item.Changed -= OnItemChanged;
				// The maximum is rescanned only when the removed item had the widest count; a
				// narrower item cannot lower it. The scan runs after RemoveAt, so the removed
				// item is no longer in the list during the scan.
				this.items.RemoveAt( index );
				if ( item.Count == this.maxColumnCount ) {
					this.maxColumnCount = 0;
					foreach ( StringCollectionItem aItem in this.items ) {
						if ( aItem.Count > this.maxColumnCount ) {
							this.maxColumnCount = aItem.Count;
						}
					}
				}
				OnChanged( EventArgs.Empty );
				return true;
			} else
				return false;
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.IList.Remove( object value ) {
			this.Remove( (StringCollectionItem) value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Removes the element at the specified index of the <see cref="StringCollectionCollection" />
		/// .
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="StringCollectionCollection" /> is read-only.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// <paramref name="index" /> is not a valid index in the <see cref="StringCollectionCollection" />.
		/// </exception>
		public void RemoveAt( int index ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			StringCollectionItem removed = this.items[ index ];
			removed.Changed -= OnItemChanged;
			this.items.RemoveAt( index );
			// This uses the same rule as Remove: a rescan happens only when the item being removed
			// was the widest.
			if ( removed.Count == this.maxColumnCount ) {
				this.maxColumnCount = 0;
				foreach ( StringCollectionItem aItem in this.items ) {
					if ( aItem.Count > this.maxColumnCount ) {
						this.maxColumnCount = aItem.Count;
					}
				}
			}
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="StringCollectionCollection" />
		/// .
		/// </summary>
		public IEnumerator<StringCollectionItem> GetEnumerator() {
			// Enumeration is refused while a data source is set, even though the indexer and Count
			// still work. Callers that bind data must iterate by index.
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				return this.items.GetEnumerator();
			} else {
				return new List<StringCollectionItem>().GetEnumerator();
			}
		}

		#region System.Collections.IEnumerable

		/// <exclude/>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				return this.items.GetEnumerator();
			} else {
				return new List<StringCollectionItem>().GetEnumerator();
			}
		}
		#endregion

		/// <summary>
		 /// Determines whether the <see cref="StringCollectionCollection" />
		 /// contains a specific element.
		 /// </summary>
		 /// <returns>true if the <see cref="StringCollectionCollection" /> contains the  <see cref="StringCollectionItem" />
		 /// ; otherwise, false.</returns>
		 /// <param name="item">
		 /// The <see cref="StringCollectionItem" />
		 /// to locate in the <see cref="StringCollectionCollection" />.
		 /// </param>
		public bool Contains( StringCollectionItem item ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				return this.items.Contains( item );
			} else {
				return false;
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		bool System.Collections.IList.Contains( object value ) {
			// Unlike the typed Contains, this neither checks the data source nor guards against a
			// null items list.
			return ( (System.Collections.IList) this.items ).Contains( value );
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Searches for the specified <see cref="StringCollectionItem" />
		/// and returns the zero-based index of the first occurrence
		/// within the <see cref="StringCollectionCollection" />.
		/// </summary>
		/// <returns>The zero-based index of the first occurrence of <paramref name="item" /> within the <see cref="StringCollectionCollection" />, if found; otherwise, -1.</returns>
		/// <param name="item">
		/// The <see cref="StringCollectionItem" />
		/// to locate in the <see cref="StringCollectionCollection" />.
		/// </param>
		public int IndexOf( StringCollectionItem item ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				return this.items.IndexOf( item );
			} else {
				return -1;
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		int System.Collections.IList.IndexOf( object value ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				return ( (System.Collections.IList) this.items ).IndexOf( value );
			} else {
				return -1;
			}
		}

		/*! \endcond */ // Excluding undocumented members from API documentation.

		/// <summary>
		/// Copies the <see cref="StringCollectionCollection" />
		/// or a portion of it to a one-dimensional array.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional array that is the destination of the elements copied from the <see cref="StringCollectionCollection" />.
		/// </param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public void CopyTo( StringCollectionItem[] array, int arrayIndex ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				this.items.CopyTo( array, arrayIndex );
			}
		}

		/*! \cond NODOC */ // Excluding undocumented members from API documentation.

		void System.Collections.ICollection.CopyTo( System.Array array, int index ) {
			if ( this.dataSource != null ) {
				throw new NotSupportedException();
			}
			if ( this.items != null ) {
				( (System.Collections.ICollection) this.items ).CopyTo( array, index );
			}
		}

		/// <summary>
		/// The sender becomes this collection. The changed item is not reported, and needsRefresh
		/// is set as for any other change.
		/// </summary>
		private void OnItemChanged( object sender, EventArgs e ) {
			OnChanged( EventArgs.Empty );
		}

		#region Changed

		/// <summary>
		 /// Raises when a <c>Changed</c> occurs.
		 /// </summary>
		[field: NonSerialized]
		public event EventHandler Changed;

		/// <exclude/>
		protected virtual void OnChanged( EventArgs e ) {
			// Every change marks the cached rows stale, so the next Count, MaxColumnCount or
			// indexer read rebuilds them from the data source. With no data source the flag has no
			// effect, because RefreshItems returns at once when the source is null.
			this.needsRefresh = true;
			if ( this.Changed != null ) {
				this.Changed( this, e );
			}
		}
		#endregion

		#region ISerializable Implementation

		/// <exclude/>
		protected StringCollectionCollection( SerializationInfo info, StreamingContext context ) {
			// This goes through the DataSource property, so a non-null source is attached and its
			// items are built at once. When the stored source is null, the setter sees no change
			// and does nothing, because dataSource is still null at this point.
			this.DataSource = info.GetValue("DataSource", typeof(object));
			if ( this.dataSource == null ) {
				// "StringCollections" is present only when GetObjectData found no data source. The
				// two methods must keep this condition the same, or deserialization will look for
				// a value that was never written.
				string[][] lists = ( string[][] ) info.GetValue( "StringCollections", typeof( string[][] ) );
				this.items = new List<StringCollectionItem>();
				// Each stored array becomes a plain writable item. maxColumnCount ends up as the
				// length of the longest array; for example, arrays of length 2, 5 and 3 give 5.
				// The items are not subscribed to with OnItemChanged here.
				for ( int i = 0 ; i < lists.Length ; ++i ) {
					StringCollectionItem item = new StringCollectionItem();
					item.AddRange( lists[ i ] );
					this.items.Add( item );
					if ( this.maxColumnCount < item.Count ) {
						this.maxColumnCount = item.Count;
					}
				}
			}
			this.needsRefresh = true;
		}

		/// <exclude/>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context ) {
			// Only the data source is stored when one is set. Its generated strings are not
			// written, since they are rebuilt from the source after loading.
			info.AddValue( "DataSource", this.dataSource );
			if ( this.dataSource == null ) {
				string[][] lists = new string[ this.items.Count ][];
				for ( int i = 0 ; i < this.items.Count ; ++i ) {
					// Each item is flattened to a jagged string array. Null entries produced by
					// index padding are kept as nulls.
					lists[ i ] = new string[ this.items[ i ].Count ];
					this.items[ i ].CopyTo( lists[ i ], 0 );
				}
				info.AddValue( "StringCollections", lists );
			}
		}
		#endregion

		/*! \endcond */ // Excluding undocumented members from API documentation.
	}
}

/*! \endcond */ // Excluding undocumented classes from API documentation.
