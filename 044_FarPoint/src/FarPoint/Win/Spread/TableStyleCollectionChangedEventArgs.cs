/*
 * Event data that carries the name of the table style affected by a collection change, along with
 * the kind of change. Both values are set once in the constructor and are read-only after that.
 */
using System;

namespace FarPoint.Win.Spread
{
    public class TableStyleCollectionChangedEventArgs : EventArgs
    {
        string _name;
        TableStyleCollectionChangedType _changeType;
        public string ItemName
        {
            get
            {
                return _name;
            }
        }
        public TableStyleCollectionChangedType ChangeType
        {
            get
            {
                return _changeType;
            }
        }
        public TableStyleCollectionChangedEventArgs(string name, TableStyleCollectionChangedType changeType)
        {
            _name = name;
            _changeType = changeType;
        }
    }
}
