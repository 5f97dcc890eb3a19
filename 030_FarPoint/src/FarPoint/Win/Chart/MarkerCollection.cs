/*
 * Maintains an ordered, editable list of Marker entries whose List<Marker> backing store is
 * allocated only on the first write or SyncRoot read. Before that, reads behave as for an empty
 * list: Count is 0, the getter yields null, Contains is false and IndexOf is -1. Add, AddRange,
 * Insert, InsertRange, Clear, Remove and RemoveAt raise Changed after updating the list, and the
 * indexer setter raises it only when the stored value actually differs. The IList members cast to
 * Marker and delegate to the typed members, so allocation and notification logic sit in one place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// The design-time serializer and collection editor are referenced by assembly-qualified
    /// strings and resolved only when a designer needs them.
    /// </summary>
    [ Serializable ]
    [ DesignerSerializer( "GrapeCity.Win.Chart.Design.Surface.Core.NullItemMarkerCollectionCodeDomSerializer, GrapeCity.Win.Chart.Design.Surface.Core, Version=" + "19.1.20264.0" + ", Culture=neutral, PublicKeyToken=" + "327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" ) ]
    [ Editor( "FarPoint.Win.Chart.Design.MarkerCollectionEditor, FarPoint.Win.Chart.Design, Version=" + "19.1.20264.0" + ", Culture=neutral, PublicKeyToken=" + "327c3516b1b18457", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" ) ]
    public class MarkerCollection : ICollection, IEnumerable, ICollection<Marker>, IEnumerable<Marker>, IList, IList<Marker>, ICloneable
    {
        /// <summary>
        /// Stays null for an unused collection; once allocated, only the constructors ever assign
        /// it.
        /// </summary>
        private List<Marker> _items = null;

        public MarkerCollection()
        {
            _items = null;
        }

        /// <summary>
        /// Clone uses this. A null source throws ArgumentNullException; otherwise the list comes
        /// from ChartHelpers.CopyMarkerList applied to the source's list, which is null if the
        /// source was never written to.
        /// </summary>
        public MarkerCollection( MarkerCollection collection )
        {
            if ( collection == null )
            {
                throw new ArgumentNullException( "collection" );
            }
            _items = global::ChartHelpers.CopyMarkerList( collection._items );
        }

        /// <summary>
        /// The clone has no Changed handlers, since the copy constructor does not copy subscribers.
        /// </summary>
        public object Clone()
        {
            return new MarkerCollection( this );
        }


        public int Count
        {
            get
            {
                if ( _items != null )
                {
                    return _items.Count;
                }

                return 0;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool ICollection<Marker>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                // A list that was never created is treated as an unsynchronized empty list.
                return ( _items != null ) && ((ICollection)_items).IsSynchronized;
            }
        }

        /// <summary>
        /// Allocates the list so a lock object can be handed out; as the list is kept afterwards,
        /// the same root comes back on every later read.
        /// </summary>
        object ICollection.SyncRoot
        {
            get
            {
                if ( _items == null )
                {
                    _items = new List<Marker>();
                }
                return ((ICollection)_items).SyncRoot;
            }
        }

        /// <summary>
        /// Before the list exists, the getter returns null for every index, negative ones included;
        /// afterwards an invalid index throws from List&lt;T&gt;.
        /// </summary>
        public Marker this[int index]
        {
            get
            {
                if ( _items != null )
                {
                    return _items[ index ];
                }

                return null;
            }
            // The setter pads with nulls until the index fits. For example, setting index 1 on an
            // empty collection adds two nulls (Count goes from 0 to 2), then stores the value at
            // index 1, leaving index 0 null.
            set
            {
                if ( _items == null )
                {
                    _items = new List<Marker>();
                }
                while ( _items.Count <= index )
                {
                    _items.Add( null );
                }
                // When the entry already equals value, no write and no Changed occur, even though
                // padding may have grown the list.
                if ( this[ index ] != value )
                {
                    _items[ index ] = value;
                    OnChanged( EventArgs.Empty );
                }
            }
        }
        /// <summary>
        /// Delegates to the indexer setter, so padding and the change check apply.
        /// </summary>
        public void SetMarker( int index, Marker marker )
        {
            this[ index ] = marker;
        }


        object IList.this[ int index ]
        {
            get
            {
                return this[index];
            }
            set
            {
                // A non-Marker value throws InvalidCastException; null is stored as a null entry.
                this[ index ] = ( Marker )value;
            }
        }

        public void Add( Marker item )
        {
            if ( _items == null )
            {
                _items = new List<Marker>();
            }
            _items.Add( item );
            OnChanged( EventArgs.Empty );
        }

        /// <summary>
        /// Add appends at the end, so Count - 1 is the new item's index.
        /// </summary>
        int IList.Add( Object value )
        {
            Add( ( Marker )value );
            return ( _items.Count - 1 );
        }

        /// <summary>
        /// Only one Changed event is raised for the whole array.
        /// </summary>
        public void AddRange( Marker[] items )
        {
            if ( _items == null )
            {
                _items = new List<Marker>();
            }
            _items.AddRange( items );
            OnChanged( EventArgs.Empty );
        }

        /// <summary>
        /// Accepts indexes from 0 to Count; List&lt;T&gt; throws beyond that, and then no event
        /// fires.
        /// </summary>
        public void Insert( int index, Marker item )
        {
            if ( _items == null )
            {
                _items = new List<Marker>();
            }
            _items.Insert( index, item );
            OnChanged( EventArgs.Empty );
        }

        void IList.Insert( int index, Object value )
        {
            Insert( index, ( Marker )value );
        }

        public void InsertRange( int index, Marker[] items )
        {
            if ( _items == null )
            {
                _items = new List<Marker>();
            }
            _items.InsertRange( index, items );
            OnChanged( EventArgs.Empty );
        }

        /// <summary>
        /// A list that was never created is left as is with no event; a created but empty list
        /// still raises Changed.
        /// </summary>
        public void Clear()
        {
            if ( _items != null )
            {
                _items.Clear();
                OnChanged( EventArgs.Empty );
            }
        }

        /// <summary>
        /// Only the first match located by IndexOf is removed; a miss or a missing list returns
        /// false and raises nothing.
        /// </summary>
        public bool Remove( Marker item )
        {
            if ( _items != null )
            {
                int index = _items.IndexOf( item );
                if ( index != -1 )
                {
                    _items.RemoveAt( index );
                    OnChanged( EventArgs.Empty );
                    return true;
                }
            }

            return false;
        }

        void IList.Remove( object value )
        {
            Remove( ( Marker )value );
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when there is no list, which matches
        /// List&lt;T&gt;.RemoveAt on an empty list.
        /// </summary>
        public void RemoveAt( int index )
        {
            if ( _items != null )
            {
                _items.RemoveAt( index );
                OnChanged( EventArgs.Empty );
            }
            else
            {
                throw new ArgumentOutOfRangeException( "index" );
            }
        }

        /// <summary>
        /// When no list exists, a fresh empty list provides the enumerator so foreach works;
        /// changing the collection mid-enumeration makes List&lt;T&gt;'s enumerator throw.
        /// </summary>
        public IEnumerator<Marker> GetEnumerator()
        {
            if ( _items != null )
            {
                return _items.GetEnumerator();
            }
            return new List<Marker>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            if ( _items != null )
            {
                return _items.GetEnumerator();
            }
            return new List<Marker>().GetEnumerator();
        }

        public bool Contains( Marker item )
        {
            return ( ( _items != null ) && _items.Contains( item ) );
        }

        bool IList.Contains( object value )
        {
            return ( ( _items != null ) && ( ( IList )_items ).Contains( value ) );
        }

        public int IndexOf( Marker item )
        {
            if ( _items != null )
            {
                return _items.IndexOf( item );
            }
            return -1;
        }

        int IList.IndexOf( object value )
        {
            if ( _items != null )
            {
                return ( ( IList )_items ).IndexOf( value );
            }
            return -1;
        }

        /// <summary>
        /// When the list was never created, array is left untouched.
        /// </summary>
        public void CopyTo( Marker[] array, int arrayIndex )
        {
            if ( _items != null )
            {
                _items.CopyTo( array, arrayIndex );
            }
        }

        void ICollection.CopyTo( Array array, int index )
        {
            if ( this._items != null )
            {
                ( ( ICollection )this._items ).CopyTo( array, index );
            }
        }


        /// <summary>
        /// The NonSerialized field keeps subscribers out of serialized output.
        /// </summary>
        [ field: NonSerialized ]
        public event EventHandler Changed;

        /// <summary>
        /// Invoked synchronously after the list has changed; derived classes may override it to
        /// intercept notifications.
        /// </summary>
        protected virtual void OnChanged( EventArgs e )
        {
            if ( Changed != null )
            {
                Changed( this, e );
            }
        }
    }
}
