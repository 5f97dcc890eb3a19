using System;
using System.Collections;
using System.Diagnostics;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides actions key map.
	/// </summary>
	public class ActionMap
	{
		/// <summary>
		/// Keys that are not found here are looked up in the parent chain.
		/// </summary>
		private ActionMap _parent;
		private ArrayList _keys = new ArrayList();

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ActionMap()
		{
		}
		#endregion

		#region Property
		/// <summary>
		/// Parent
		/// </summary>
		public ActionMap Parent
		{
			get
			{
				return this._parent;
			}
			set
			{
				this._parent = value;
			}
		}

		/// <summary>
		/// The number of bindings in the map.
		/// </summary>
		public int Size
		{
			get
			{
				return _keys.Count;
			}
		}
		#endregion

		#region Methods
		/// <summary> 
		/// Returns an array of all the keys for the bindings defined in this map and returns the keys as an array.
		/// </summary>
		/// <returns>All keys</returns>
		/// <remarks>
		/// If there aren't any defined bindings, an empty array is returned.
		/// </remarks>
		public object[] AllKeys()
		{
			object[] keys = null;
			
			int count = 0;
			ActionMap map = this;
			// The first pass counts the keys in this map and every ancestor so the array can be
			// sized once. Keys repeated in a parent appear more than once.
			while( map != null )
			{
				count += map._keys.Count;
				map = map.Parent;
			}

			keys = new object[count];
			int i = 0;
			map = this;
			while( map != null )
			{
				ArrayList list = map._keys;
				for( int c = 0; c < list.Count; ++c )
				{
					keys[i++] = ( (ActionMapEntry) list[c] ).Key;
				}

				map = map.Parent;
			}

			return keys;
		}

		/// <summary>
		/// All the keys created in this particular ActionMap, returns an array containing the array of keys, or an empty array.
		/// </summary>
		/// <returns>Current keys</returns>
		public object[] Keys()
		{
			object[] keys = new object[this._keys.Count];
			for( int i = 0; i < this._keys.Count; ++i )
			{
				keys[i] = ( (ActionMapEntry) this._keys[i] ).Key;
			}

			return keys;
		}

		/// <summary>
		/// Empties out this ActionMap.
		/// </summary>
		public void Clear()
		{
			this._keys.Clear();
		}

		/// <summary>
		/// Returns the action for a particular key.
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>Action</returns>
		/// <remarks>
		/// If this ActionMap doesn't have an action for the key, the parent action will be checked if it isn't null.
		/// </remarks>
		public Action Get( object key )
		{
			for( int i = 0; i < _keys.Count; ++i )
			{
				ActionMapEntry keyValue = (ActionMapEntry) _keys[i];
				// Get matches keys with Equals, as Put and Remove do, so an equal but separate key
				// object matches the same binding.
				if( key == keyValue.Key || ( key != null && key.Equals( keyValue.Key ) ) )
				{
					// Cloneable actions are handed out as fresh copies so callers cannot change
					// the stored instance.
					ICloneable cloneable = keyValue.Value as ICloneable;
					if( cloneable != null )
					{
						return (Action) cloneable.Clone();
					}

					return keyValue.Value;
				}
			}

			if( _parent == null )
			{
				return null;
			}

			return _parent.Get( key );
		}

		/// <summary>
		/// Adds a new key/Action binding to this ActionMap.
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="action">Action</param>
		public void Put( object key, Action action )
		{
			for( int i = 0; i < _keys.Count; ++i )
			{
				ActionMapEntry keyValue = (ActionMapEntry) _keys[i];
				// Putting a null action removes an existing binding; a null action for a new key
				// adds nothing.
				if( key == keyValue.Key || ( key != null && key.Equals( keyValue.Key ) ) )
				{
					if( action != null )
					{
						keyValue.Value = action;
					}
					else
					{
						_keys.RemoveAt( i );
					}

					return;
				}
			}

			if( action != null )
			{
				_keys.Add( new ActionMapEntry( key, action ) );
			}
		}

		/// <summary>
		/// Removes the part of the ActionMap that contains the specified key.
		/// </summary>
		/// <param name="key">Key</param>
		public void Remove( object key )
		{
			for( int i = 0; i < _keys.Count; ++i )
			{
				ActionMapEntry keyValue = (ActionMapEntry) _keys[i];
				if( key == keyValue.Key || ( key != null && key.Equals( keyValue.Key ) ) )
				{
					_keys.RemoveAt( i );
					return;
				}
			}
		}
		#endregion

		[DebuggerDisplay("{key,nq}")]
		private class ActionMapEntry
		{
			private object _key;
			private Action _action;

			public ActionMapEntry( object key, Action action )
			{
				_key = key;
				_action = action;
			}

			public object Key
			{
				get
				{
					return _key;
				}
			}

			public Action Value
			{
				get
				{
					return _action;
				}
				set
				{
					_action = value;
				}
			}
		}
	}
}
