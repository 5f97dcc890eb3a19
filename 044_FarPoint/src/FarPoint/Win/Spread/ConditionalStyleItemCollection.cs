using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The custom collection class representing a collection of ConditionalStyleItem objects. 
	/// </summary>
	[ListBindable(false)]
    [Editor(typeof(ConditionalStyleItemEditor), typeof(UITypeEditor))]
    public sealed class ConditionalStyleItemCollection : Collection<ConditionalStyleItem>
	{
        private ConditionalStyleInfo _owner;

        /// <summary>
        /// Creates a instance of ConditionalStyleItemCollection.
        /// </summary>
        /// <param name="owner">The conditional style that owns the items.</param>
        internal ConditionalStyleItemCollection(ConditionalStyleInfo owner)
		{
			_owner = owner;
		}

        /// <summary>
        /// Adds the specified cell style. The condition value1 depends on operator, and value2 defaults to null.
        /// </summary>
        /// <param name="cellStyle">The cell style to be added.</param>
        /// <param name="op">Condition operator.</param>
        public void Add(AppearanceStyleInfo cellStyle, ConditionalStyleOperator op)
		{
			Add(cellStyle,op,null);
		}

        /// <summary>
        /// Adds the specified cell style. The condition value2 defaults to null.
        /// </summary>
        /// <param name="cellStyle">The cell style to be added.</param>
        /// <param name="op">Condition operator.</param>
        /// <param name="value1">First argument for most of the operators.</param>
        public void Add(AppearanceStyleInfo cellStyle, ConditionalStyleOperator op, object value1)
		{
			Add(cellStyle, op, value1, null);
		}

        /// <summary>
        /// Adds the specified cell style under the given condition.
        /// </summary>
        /// <param name="cellStyle">The cell style to be added.</param>
        /// <param name="op">Condition operator.</param>
        /// <param name="value1">First argument for most of the operators.</param>
        /// <param name="value2">Second argument for Between and NotBetween operator; Contains and NotContains for RichText operator.</param>
        public void Add( AppearanceStyleInfo cellStyle, ConditionalStyleOperator op, object value1, object value2 )
		{
			// All Add overloads end up here, so the null and ownership checks in InsertItem apply
			// to each of them.
			Add( new ConditionalStyleItem( cellStyle, op, value1, value2 ) );
		}

        /// <summary>
        /// Inserts an ConditionalStyleItem into this collection.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///       <paramref name="item" /> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        ///     <para>
        ///       <paramref name="item" /> belongs to a collection.</para>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <para>
        ///       <paramref name="index" /> must be zero or greater and cannot exceed the number of elements in
        ///        the collection.</para>
        /// </exception>
        protected override void InsertItem( int index, ConditionalStyleItem item )
		{
			if ( item == null )
				throw new ArgumentNullException( "item" );
			// An item may belong to only one owner at a time. To move it, remove it from its
			// current collection first, which resets its Owner to null.
			if ( item.Owner != null )
				throw new ArgumentException( "item" );

            // Owner is set only after the base insert succeeds, so an out-of-range index leaves
            // the item unowned and reusable.
            base.InsertItem(index, item);
            item.Owner = _owner;
        }

        /// <summary>
        /// Removes the item at the specified index from this collection.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <para>
        ///       <paramref name="index" /> must be zero or greater and cannot exceed the number of elements in
        ///        the collection.</para>
        /// </exception>
        protected override void RemoveItem( int index )
		{
			// The item is fetched before removal because afterwards the index no longer refers to
			// it. Its ownership is released once it is out of the list.
			ConditionalStyleItem item = this[ index ];
			base.RemoveItem( index );
			item.Owner = null;
		}

        /// <summary>
        /// Removes all items from this collection.
        /// </summary>
        protected override void ClearItems( )
		{
            if (Count != 0)
            {
                // Items are copied out before the base clear, since after clearing there is
                // nothing left to walk to release ownership. With zero items the whole step is
                // skipped.
                ConditionalStyleItem[] items = new ConditionalStyleItem[Count];
                CopyTo(items, 0);

                base.ClearItems( );

                foreach (ConditionalStyleItem item in items)
                    item.Owner = null;
            }
		}

        /// <summary>
        /// Sets the item at the specified index.
        /// </summary>
        /// <param name="index">The index of the item to replace.</param>
        /// <param name="item">The new item.</param>
        /// <exception cref="ArgumentNullException">
        ///     <para>
        ///       <paramref name="item" /> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        ///     <para>
        ///       <paramref name="item" /> belongs to a collection.</para>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <para>
        ///       <paramref name="index" /> must be zero or greater and cannot exceed the number of elements in
        ///        the collection.</para>
        /// </exception>
        protected override void SetItem( int index, ConditionalStyleItem item )
		{
			if ( item == null )
				throw new ArgumentNullException( "item" );
			// Passing in the item already stored at this index still throws, because it is already
			// owned.
			if ( item.Owner != null )
				throw new ArgumentException( "item" );

			// The outgoing item is captured before the swap. The new item gets the owner before
			// the old one loses it, and only after the base call has accepted the index.
			ConditionalStyleItem old = this[index];
			base.SetItem( index, item );
            item.Owner = _owner;
			old.Owner = null;
		}

        /// <summary>
        /// Add a range of items to the collection.
        /// </summary>
        /// <param name="items">The collection of ConditionalStyleItem.</param>
        public void AddRange( IEnumerable<ConditionalStyleItem> items )
        {
            foreach(ConditionalStyleItem item in items)
            {
                if ( item == null )
				    throw new ArgumentNullException( "items" );
			    if ( item.Owner != null )
				    throw new ArgumentException( "items" );
            }
            // Validation runs over the whole sequence before anything is added, so a null or owned
            // item makes the call throw with the collection unchanged. The sequence is enumerated
            // twice, so it must yield the same items both times.
            foreach (ConditionalStyleItem item in items)
            {
                // Items.Add writes to the inner list directly and bypasses InsertItem, which is
                // why ownership is set here by hand. Duplicates within the same sequence both pass
                // the check above, because neither is owned yet.
                Items.Add(item);
                item.Owner = _owner;
            }
               
        }

        internal ConditionalStyleItem[] ToArray()
        {
            // Gives a snapshot that later changes to the collection do not affect. The items
            // themselves are shared, not copied, and an empty collection gives an empty array.
            ConditionalStyleItem[] clone = new ConditionalStyleItem[Count];
            this.CopyTo(clone, 0);
            return clone;
        }
    }

}
