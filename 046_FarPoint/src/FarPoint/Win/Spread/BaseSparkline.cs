using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The base of a sparkline: the cell it is drawn in and the notices of its changes; the data
    /// it draws comes from the derived class.
    /// </summary>
    [Serializable]
    public abstract class BaseSparkline : ISparkline
    {
        private int row;
        private int column;

        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        [NonSerialized]
        private EventHandler updated;

        protected BaseSparkline()
        {
        }

        /// <summary>
        /// Creates a sparkline drawn in the cell (row, column).
        /// </summary>
        protected BaseSparkline(int row, int column)
        {
            this.row = row;
            this.column = column;
        }

        /// <summary>
        /// Gets or sets the row of the cell the sparkline is drawn in.
        /// </summary>
        public virtual int Row
        {
            get { return row; }
            set
            {
                if (row != value)
                {
                    int oldValue = row;
                    row = value;
                    FirePropertyChanged("Row", oldValue.ToString(), value.ToString());
                }
            }
        }

        /// <summary>
        /// Gets or sets the column of the cell the sparkline is drawn in.
        /// </summary>
        public virtual int Column
        {
            get { return column; }
            set
            {
                if (column != value)
                {
                    int oldValue = column;
                    column = value;
                    FirePropertyChanged("Column", oldValue.ToString(), value.ToString());
                }
            }
        }

        /// <summary>
        /// Gets the data the sparkline draws.
        /// </summary>
        public abstract object GetSparkLineData();

        /// <summary>
        /// Occurs when a property of the sparkline changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        /// <summary>
        /// Occurs when the sparkline changed and must be drawn again.
        /// </summary>
        public event EventHandler Updated
        {
            add { updated += value; }
            remove { updated -= value; }
        }

        /// <summary>
        /// Tells that the property changed from the old value to the new one, and that the
        /// sparkline must be drawn again.
        /// </summary>
        protected internal virtual void FirePropertyChanged(string propertyName, string oldValue, string newValue)
        {
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            if (updated != null)
                updated(this, EventArgs.Empty);
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("row", row);
            info.AddValue("column", column);
        }
    }
}
