using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Represents a collection of light source which may be added to a <see cref="Scene"/>.
	/// </summary>
	[Serializable]
	[Editor("FarPoint.Win.Chart.Design.LightEditor, FarPoint.Win.Chart.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] // Unlocalizable
	[DesignerSerializerAttribute("GrapeCity.Win.Chart.Design.Surface.Core.LightCollectionCodeDomSerializer", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class LightCollection : ICollection, IList, IList<Light>, IXmlSerializable
	{
		/// <summary>
		/// Every light held here has item_Changed subscribed exactly once per position; each add,
		/// replace and remove path keeps that pairing.
		/// </summary>
		private List<Light> inner;

		[NonSerialized]
		private EventHandler _Changed;

		/// <summary>
		/// Construction is internal, so only the chart code creates collections; the copy
		/// constructor is the only way to get a detached copy.
		/// </summary>
		internal LightCollection()
		{
			this.inner = new List<Light>();
		}

		/// <summary>
		/// Copying raises no Changed event, and the new collection starts with no subscribers of
		/// its own.
		/// </summary>
		internal LightCollection( LightCollection collection )
		{
			if ( collection == null )
			{
				throw new ArgumentNullException( "collection" ); // Unlocalized
			}

			this.inner = new List<Light>();

			for ( int i = 0; i < collection.inner.Count; ++i )
			{
				// Each light is cast to ICloneable and cloned, so every Light subtype placed in a
				// collection must implement ICloneable or copying throws InvalidCastException.
				Light l = (Light)((ICloneable)collection.inner[ i ]).Clone();
				inner.Add( l );
				// Subscription goes on the clone, not the source item, so edits to the copy's
				// lights notify only the copy.
				l.Changed += new EventHandler( item_Changed );
			}
		}

		#region ICollection

		/// <summary>
		/// Returns the number of <see cref="Light"/> objects in the <see cref="LightCollection"/>.
		/// </summary>
		/// <returns>
		/// The number of <see cref="Light"/> objects in the <see cref="LightCollection"/>.
		/// </returns>
		[Browsable( false )]
		public int Count
		{
			get
			{
				return inner.Count;
			}
		}

		#endregion // ICollection

		#region IList

		/// <summary>
		/// Gets a value indicating whether the <see cref="LightCollection"/> has a fixed size.
		/// </summary>
		/// <returns>
		/// true if the <see cref="LightCollection"/> has a fixed size; otherwise, false. 
		/// </returns>
		bool IList.IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="LightCollection"/> is read-only.
		/// </summary>
		/// <returns>
		/// true if the <see cref="LightCollection"/> is read-only; otherwise, false. 
		/// </returns>
		bool ICollection<Light>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="LightCollection"/> is read-only.
		/// </summary>
		/// <returns>
		/// true if the collection is read-only; otherwise, false. The default is false.
		/// </returns>
		bool IList.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether access to the <see cref="LightCollection"/> is synchronized (thread safe).
		/// </summary>
		/// <returns>
		/// true if access to the <see cref="LightCollection"/> is synchronized (thread safe); otherwise, false.
		/// </returns>
		bool ICollection.IsSynchronized
		{
			get
			{
				return ( (ICollection)inner ).IsSynchronized;
			}
		}

		/// <summary>
		/// Gets a value that can be used to synchronize access to the <see cref="LightCollection"/>.
		/// </summary>
		/// <returns>
		///  An object that can be used to synchronize access to the <see cref="LightCollection"/>.
		/// </returns>
		object ICollection.SyncRoot
		{
			get
			{
				return ( (ICollection)inner ).SyncRoot;
			}
		}

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to get or set.
        /// </param>
        /// <returns>
        /// The element at the specified index.
        /// </returns>
        /// <remarks>
        /// Replacing an item raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p><i>index</i> is less than zero.</p>
        /// <p>-or-</p>
        /// <p><i>index</i> is equal to or greater than <see cref="Count"/>.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p><i>value</i> is null.</p>
        /// </exception>
		public Light this[ int index ]
		{
			get
			{
				return inner[index];
			}
			set
			{
				// Assigning the same instance is a no-op, and the reference check runs before the
				// null check, so assigning null to a slot throws only after the index has been
				// validated by the list.
				if ( inner[ index ] != value )
				{
					if ( value == null )
					{
						throw new ArgumentNullException( "value" );
					}
					// Unsubscribe from the outgoing light first so it stops forwarding changes
					// into this collection after replacement.
					inner[ index ].Changed -= new EventHandler( item_Changed );
					inner[ index ] = value;
					inner[ index ].Changed += new EventHandler( item_Changed );
					OnChanged( EventArgs.Empty );
				}
			}
		}

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to get or set.
        /// </param>
        /// <returns>
        /// The element at the specified index.
        /// </returns>
        /// <remarks>
        /// Replacing an item raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p><i>index</i> is less than zero.</p>
        /// <p>-or-</p>
        /// <p><i>index</i> is equal to or greater than <see cref="Count"/>.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p><i>value</i> is null.</p>
        /// </exception>
		object IList.this[int index]
		{
			get
			{
				return this[ index ];
			}
			set
			{
				// A non-Light value throws InvalidCastException from the cast before any null
				// check.
				this[ index ] = (Light)value;
			}
		}

        /// <summary>
        /// Adds an item to the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="item">
        /// The object to add to the <see cref="LightCollection"/>. 
        /// </param>
        /// <remarks>
        /// Adding an item raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// <p><i>item</i> is null.</p>
        /// </exception>
		public void Add( Light item )
		{
			if ( item == null )
			{
				throw new ArgumentNullException( "item" );
			}

			inner.Add( item );
			item.Changed += new EventHandler( item_Changed );
			OnChanged( EventArgs.Empty );
		}

        /// <summary>
        /// Adds an item to the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="value">
        /// The object to add to the <see cref="LightCollection"/>. 
        /// </param>
        /// <returns>
        /// The position into which the new element was inserted.
        /// </returns>
        /// <remarks>
        /// Adding an item raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// <p><i>value</i> is null.</p>
        /// </exception>
		int IList.Add(object value)
		{
			Add( (Light)value );
			// The new item always goes at the end, so its index is Count minus one.
			return ( this.Count - 1 );
		}

        /// <summary>
        /// Adds the items to the <see cref="LightCollection"/>.
        /// </summary>
        /// <exception cref="ArgumentNullException">
		/// <p><i>items</i> is null.</p>
		/// <p>-or-</p>
        /// <p>One or more items within <i>items</i> are null.</p>
        /// </exception>
		public void AddRange( Light[] items )
		{
			if ( items == null )
			{
				throw new ArgumentNullException( "items" );
			}

			if ( items.Length != 0 )
			{
				// All items are checked for null before any are added, so a bad array leaves the
				// collection unchanged.
				for ( int i = 0; i < items.Length; ++i )
				{
					if ( items[ i ] == null )
					{
						throw new ArgumentNullException( "items" );
					}
				}

				for ( int i = 0; i < items.Length; ++i )
				{
					inner.Add( items[ i ] );
					items[ i ].Changed += new EventHandler( item_Changed );
				}

				// A single Changed event covers the whole range; an empty array raises none.
				OnChanged( EventArgs.Empty );
			}
		}

        /// <summary>
        /// Inserts an item to the <see cref="LightCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <i>item</i> should be inserted.
        /// </param>
        /// <param name="item">
        /// The object to insert into the <see cref="LightCollection"/>. 
        /// </param>
        /// <remarks>
        /// Inserting an item raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p><i>index</i> is less than zero.</p>
        /// <p>-or-</p>
        /// <p><i>index</i> is greater than <see cref="Count"/>.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p><i>item</i> is null.</p>
        /// </exception>
		public void Insert( int index, Light item )
		{
			if ( item == null )
			{
				throw new ArgumentNullException( "item" );
			}

			// The list validates the index before the handler is attached, so a bad index leaves
			// nothing subscribed.
			inner.Insert( index, item );
			item.Changed += new EventHandler( item_Changed );
			OnChanged( EventArgs.Empty );
		}

        /// <summary>
        /// Inserts an item to the <see cref="LightCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <i>value</i> should be inserted.
        /// </param>
        /// <param name="value">
        /// The object to insert into the <see cref="LightCollection"/>. 
        /// </param>
        /// <remarks>
        /// Inserting an item raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p><i>index</i> is less than zero.</p>
        /// <p>-or-</p>
        /// <p><i>index</i> is greater than <see cref="Count"/>.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <p><i>value</i> is null.</p>
        /// </exception>
		void IList.Insert(int index, object value)
		{
			Insert( index, (Light)value );
		}

        /// <summary>
        /// Inserts a range of items to the <see cref="LightCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which <i>item</i> should be inserted.
        /// </param>
        /// <param name="items">
        /// The objects to insert into the <see cref="LightCollection"/>. 
        /// </param>
        /// <remarks>
        /// Inserting items raises the <see cref="Changed"/> event.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <p><i>index</i> is less than zero.</p>
        /// <p>-or-</p>
        /// <p><i>index</i> is greater than <see cref="Count"/>.</p>
        /// </exception>
        /// <exception cref="ArgumentNullException">
		/// <p><i>items</i> is null.</p>
		/// <p>-or-</p>
        /// <p>One or more items within <i>items</i> are null.</p>
        /// </exception>
		public void InsertRange( int index, Light[] items )
		{
			if ( items == null )
			{
				throw new ArgumentNullException( "items" );
			}

			if ( items.Length != 0 )
			{
				for ( int i = 0; i < items.Length; ++i )
				{
					if ( items[ i ] == null )
					{
						throw new ArgumentNullException( "items" );
					}
				}

				for ( int i = 0; i < items.Length; ++i )
				{
					// Items are inserted one at a time at index plus offset, keeping their array
					// order; a bad index throws on the first insert before anything changes.
					inner.Insert( index + i, items[ i ] );
					items[ i ].Changed += new EventHandler( item_Changed );
				}

				// One Changed event for the whole range; an empty array raises none.
				OnChanged( EventArgs.Empty );
			}
		}
		
        /// <summary>
        /// Removes all items from the <see cref="LightCollection"/>.
        /// </summary>
		public void Clear()
		{
			// Handlers are detached before clearing so removed lights stop forwarding their
			// changes here.
			for ( int i = 0; i < inner.Count; ++i )
			{
				inner[ i ].Changed -= new EventHandler( item_Changed );
			}

			inner.Clear();
			// Changed fires even when the collection was already empty.
			OnChanged( EventArgs.Empty );
		}

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="item">
        /// The object to remove from the <see cref="LightCollection"/>. 
        /// </param>
        /// <returns>
        /// true if <i>item</i> was successfully removed from the <see cref="LightCollection"/>; 
        /// otherwise, false. This method also returns false if <i>item</i> is not found 
        /// in the original <see cref="LightCollection"/>. 
        /// </returns>
		public bool Remove( Light item )
		{
			// The handler is removed before the list lookup, so a null item throws here, and a
			// light not in the list still raises Changed even though result is false.
			item.Changed -= new EventHandler( item_Changed );
			// When the same light sits in the list more than once only the first is removed, yet
			// its only subscription was just detached, so later copies stop reporting changes.
			bool result = inner.Remove( item );
			OnChanged( EventArgs.Empty );
			return result;
		}

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="value">
        /// The object to remove from the <see cref="LightCollection"/>. 
        /// </param>
		void IList.Remove(object value)
		{
			Remove( (Light)value );
		}

        /// <summary>
        /// Removes the <see cref="LightCollection"/> item at the specified index.
        /// </summary>
		public void RemoveAt( int index )
		{
			// Indexing first both validates the index and finds the light to unsubscribe before it
			// leaves the list.
			inner[ index ].Changed -= new EventHandler( item_Changed );
			inner.RemoveAt( index );
			OnChanged( EventArgs.Empty );
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="LightCollection"/>.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator"/> that can be used to iterate through collection.
		/// </returns>
		public IEnumerator<Light> GetEnumerator()
		{
			return inner.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the <see cref="LightCollection"/>.
		/// </summary>
		/// <returns>
		/// An <see cref="IEnumerator"/> that can be used to iterate through collection.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return inner.GetEnumerator();
	    }

        /// <summary>
        /// Determines whether an element is in the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="item">
        /// The <see cref="Light"/> to locate in the <see cref="LightCollection"/>. 
        /// </param>
        /// <returns>
        /// true if <i>item</i> is found in the <see cref="LightCollection"/>; otherwise, false.
        /// </returns>
		public bool Contains( Light item )
		{
			return inner.Contains( item );
		}

        /// <summary>
        /// Determines whether an element is in the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="value">
        /// The <see cref="Light"/> to locate in the <see cref="LightCollection"/>. 
        /// </param>
        /// <returns>
        /// true if <i>value</i> is found in the <see cref="LightCollection"/>; otherwise, false.
        /// </returns>
		bool IList.Contains( object value )
		{
			// The untyped lookup goes through the inner list, so a value of another type returns
			// false rather than throwing.
			return ( (IList)inner ).Contains( value );
		}

        /// <summary>
        /// Determines the index of a specific <see cref="Light"/> in the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="item">
        /// The <see cref="Light"/> object to locate in the <see cref="LightCollection"/>.
        /// </param>
        /// <returns>
        /// The index of item if found in the list; otherwise, -1. 
        /// </returns>
		public int IndexOf( Light item )
		{
			return inner.IndexOf( item );
		}

        /// <summary>
        /// Determines the index of a specific <see cref="Light"/> in the <see cref="LightCollection"/>.
        /// </summary>
        /// <param name="value">
        /// The <see cref="Light"/> object to locate in the <see cref="LightCollection"/>.
        /// </param>
        /// <returns>
        /// The index of item if found in the list; otherwise, -1. 
        /// </returns>
		int IList.IndexOf( object value )
		{
			return ( (IList)inner ).IndexOf( value );
		}

        /// <summary>
        /// Copies the elements of the <see cref="LightCollection"/> to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional Array that is the destination of the items copied from <see cref="LightCollection"/>. 
        /// The Array must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in array at which copying begins.
        /// </param>
		public void CopyTo( Light[] array, int arrayIndex )
		{
			inner.CopyTo( array, arrayIndex );
		}

        /// <summary>
        /// Copies the elements of the <see cref="LightCollection"/> to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional Array that is the destination of the items copied from <see cref="LightCollection"/>. 
        /// The Array must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">
        /// The zero-based index in array at which copying begins.
        /// </param>
		void ICollection.CopyTo( Array array, int arrayIndex )
		{
			( (ICollection)inner ).CopyTo( array, arrayIndex );
		}

		#endregion // IList

		#region Public Events

		/// <summary>
		/// Occurs when the value of one of <see cref="LightCollection"/> objects contained in the collection changes or the collection changes.
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
				// Same lock-free retry as Light.Changed: build the combined delegate, swap it in
				// only if the field is unchanged, otherwise retry.
				EventHandler current = _Changed;
				EventHandler existing;

				do
				{
					existing = current; 

					EventHandler next = (EventHandler) Delegate.Combine( existing, value );

					current = Interlocked.CompareExchange( ref _Changed, next, existing );

				} while ( !object.ReferenceEquals( current, existing ) );
			}

			// Removal mirrors add, retrying until the swap succeeds against the current list.
			remove
			{
				EventHandler current = _Changed;
				EventHandler existing;

				do
				{
					existing = current; 

					EventHandler next = (EventHandler) Delegate.Remove( existing, value );

					current = Interlocked.CompareExchange( ref _Changed, next, existing );

				} while ( !object.ReferenceEquals( current, existing ) );
			}
		}

		#endregion // Public Events

		#region Protected Methods

		/// <summary>
		/// Raises the <see cref="Changed"/> event.
		/// </summary>
		/// <param name="e">
		/// A <see cref="EventArgs"/> that contains the event data.
		/// </param>
		/// <remarks>
		/// <b>OnChanged</b> is called by all objects that inherit <see cref="LightCollection"/> 
		/// when the object changes. To implement the <see cref="Changed"/> event for 
		/// a custom light, override <b>OnChanged</b> in the derived class. Always 
		/// call the OnChanged method on the base class to ensure that the 
		/// <see cref="Changed"/> delegate is invoked.
		/// </remarks>
		protected virtual void OnChanged( EventArgs e )
		{
			if ( _Changed != null )
			{
				_Changed( this, e );
			}
		}

		#endregion // Protected Methods

		#region Private Methods

		/// <summary>
		/// Any change to a contained light is reported as a change of the collection itself, with
		/// this collection as sender and empty event data.
		/// </summary>
		private void item_Changed(object sender, EventArgs e)
		{
			OnChanged( EventArgs.Empty );
		}

		#endregion // Private Methods

		#region IXmlSerializable

		/// <summary>
		///	This method is reserved and should not be used.
		/// </summary>
		/// <seealso cref="XmlSchema" />
		/// <remarks>
		///	When you implement <see cref="IXmlSerializable"/>, you should return null (Nothing in Visual Basic) 
		///	from this method, and instead, if specifying a custom schema is required, apply the 
		///	<see cref="XmlSchemaProviderAttribute"/> to the class.
		/// </remarks>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the <see cref="LightCollection"/> from xml.
		/// </summary>
		/// <param name="reader">
		/// A <see cref="XmlReader"/> that reads the serialized object.
		/// </param>
		/// <remarks>
		///	 In your <see cref="IXmlSerializable"/> implementation,
		///	 <see cref="ReadXml(XmlReader)"/> should reconstitute your object using the data that 
		///	 was written by <see cref="WriteXml(XmlWriter)"/>, for example, by reading the attributes 
		///  and elements that were written by your implementation of the WriteXml.
		/// </remarks>
		public void ReadXml(XmlReader reader)
		{
			// An empty element has no end tag to search for, so reading would run past this
			// element; existing lights are kept since nothing is cleared first.
			if ( reader.IsEmptyElement ) return;

			// The reader walks forward node by node, and lights found are appended to whatever the
			// collection already holds.
			while ( reader.Read() )
			{
				// Only start tags create lights; the check on EndElement stops a closing tag with
				// the same name from adding a second light.
				if ( ( reader.Name == "DirectionalLight" ) && ( reader.NodeType != XmlNodeType.EndElement ) )
				{
					DirectionalLight light = new DirectionalLight();
					light.ReadXml( reader );
					// Add raises Changed for each light loaded, so listeners see one event per
					// light.
					this.Add( light );
				}
				else if ( ( reader.Name == "PositionalLight" ) && ( reader.NodeType != XmlNodeType.EndElement ) )
				{
					PositionalLight light = new PositionalLight();
					light.ReadXml( reader );
					Add( light );
				}
				else if ( ( reader.Name == "Lights" ) && ( reader.NodeType == XmlNodeType.EndElement ) )
				{
					// exit the loop at the correct closing tag
					break;
				}
			}
		}

		/// <summary>
		/// Writes the <see cref="LightCollection"/> to an xml stream.
		/// </summary>
		/// <param name="writer">
		///	The <see cref="XmlWriter"/> stream to which the object is serialized.
		///	This writer handles the nesting of the xml that this object may appear in.
		/// </param>
		/// <remarks>
		///	 Implement <see cref="WriteXml(XmlWriter)"/> to 
		///	 convert your object into an XML representation. The WriteXml method writes the 
		///	 inner XML of the object; the framework takes care of writing the start and 
		///	 end tags.
		///	 <p/>Implement <see cref="WriteXml(XmlWriter)"/> to specify how your object
		///	 is serialized using XML serialization. This method is called by the Xml serializer 
		///	 when the containing class attempts to serialize your data.
		/// </remarks>
		public void WriteXml(XmlWriter writer)
		{
			// The Lights wrapper is what ReadXml looks for to stop, so both sides must keep the
			// same name.
			writer.WriteStartElement( "Lights" );

			for ( int i = 0; i < inner.Count; ++i )
			{
				Light light = inner[i];
				// Each light writes its own element named after its type, which ReadXml uses to
				// choose the class to create.
				light.WriteXml( writer );
			}

			writer.WriteEndElement();
		}

		#endregion // IXmlSerializable
	}

}
