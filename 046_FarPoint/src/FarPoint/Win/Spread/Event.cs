/*
 * Event argument types: one carries a property name with its old and new values, the other carries
 * a single item. Both are set once in the constructor and expose read-only getters.
 */
using System;

namespace FarPoint.Win.Spread
{
	public class PropertyTrackChangedEventArgs
	{
		private string _propertyName;
		private object _oldValue;
		private object _newValue;

		public string PropertyName
		{
			get { return _propertyName; }
		}
		public object OldValue
		{
			get { return _oldValue; }
		}
		public object Newvalue
		{
			get { return _newValue; }
		}

		public PropertyTrackChangedEventArgs(string propertyName, object oldValue, object newValue)
		{
			_propertyName = propertyName;
			_oldValue = oldValue;
			_newValue = newValue;
		}
	}


	public class ItemEventArgs : EventArgs
	{
		private object _item;

		/// <summary>
		/// Initializes a new instance of the ItemEventArgs class.
		/// </summary>
		public ItemEventArgs(object item)
		{
			_item = item;
		}

		public object Item
		{
			get { return _item; }
		}

		
	}
}
