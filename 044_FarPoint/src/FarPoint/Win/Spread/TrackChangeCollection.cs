using System;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Contains data associated with the PropertyChanged event.
    /// </summary>
    public class PropertyTrackChangedEventArgs
    {
        /// <summary>
        /// Values are stored as given. Null and equal old and new values are allowed.
        /// </summary>
        string _propertyName;
        object _oldValue;
        object _newValue;

        /// <summary>
        /// Gets the name of the property being changed.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// Gets the old value for the specified property.
        /// </summary>
        public object OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// Gets the current value of the property specified in the PropertyName property.
        /// </summary>
        public object Newvalue
        {
            get { return _newValue;  }
        }

        /// <summary>
        /// Initializes a new instance of the PropertyTrackChangedEventArgs class. 
        /// </summary>
        /// <param name="propertyName">The name of the property being changed.</param>
        /// <param name="oldValue">The old value for the specified property.</param>
        /// <param name="newValue">The new value for the specified property.</param>
        public PropertyTrackChangedEventArgs(string propertyName, object oldValue, object newValue)
        {
            this._propertyName = propertyName;
            this._oldValue = oldValue;
            this._newValue = newValue;
        }
    }

    /// <summary>
    /// The ItemEventArgs stores data for the ItemChanged event.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        /// <summary>
        /// The item may be null; it is stored without checks.
        /// </summary>
        public ItemEventArgs(object item)
        {
            _item = item;
        }

        private object _item;

        /// <summary>
        /// Gets an object that represents an item.
        /// </summary>
        public object Item
        {
            get { return _item; }
        }
    }
}
