/*
 * Event arguments that pair a recent-item category, fixed when the object is built, with an array
 * of items of type T that any holder can read or replace.
 */
using System;

namespace FarPoint.Win.Spread
{
    public class RecentItemsEventArgs<T> : EventArgs
    {
        RecentItemType _type;
        T[] _recentItems;

        internal RecentItemsEventArgs(RecentItemType type)
        {
            this.Type = type;
        }

        public RecentItemType Type
        {
            get
            {
                return _type;
            }
            private set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Starts as null because the constructor sets only Type, so readers should check it before
        /// use.
        /// </summary>
        public T[] RecentItems
        {
            get
            {
                return _recentItems;
            }
            set
            {
                _recentItems = value;
            }
        }
    }
}
