using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides data for the QueryAccessibleObjectValue event.
    /// </summary>
    public class QueryAccessibleObjectValueEventArgs : EventArgs
    {
        AccessibleObject _value;

        /// <summary>
        /// A handler may replace the accessible object returned for the query.
        /// </summary>
        internal QueryAccessibleObjectValueEventArgs( AccessibleObject value )
        {
            Value = value;
        }

        /// <summary>
        /// Gets or sets the value which is an AccessibleObject.
        /// </summary>
        public AccessibleObject Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
