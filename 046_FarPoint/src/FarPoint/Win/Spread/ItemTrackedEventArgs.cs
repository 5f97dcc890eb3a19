namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the ItemTracked event.
    /// </summary>
    public class ItemTrackedEventArgs:ItemEventArgs
    {
        /// <summary>
        /// Old and new values are object and may be null; the event only reports the change and
        /// cannot alter it.
        /// </summary>
        private string _name;
        private object _oldvalue;
        private object _newvalue;

        /// <summary>
        /// Gets the name of the property changed.
        /// </summary>
        public string PropertyName
        {
            get { return this._name; }
        }

        /// <summary>
        /// Gets the old value
        /// </summary>
        public object OldValue
        {
            get { return this._oldvalue; }
        }
        
        /// <summary>
        /// Gets the new value.
        /// </summary>
        public object Newvalue
        {
            get { return this._newvalue; }
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        /// <param name="item">Changed item such as data model.</param>
        /// <param name="propertyName">Name of the property to be Changed</param>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        public ItemTrackedEventArgs(object item, string propertyName, object oldValue, object newValue) : base(item)
        {
            this._name = propertyName;
            this._oldvalue = oldValue;
            this._newvalue = newValue;
        }
    }
}
