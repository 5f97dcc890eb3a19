using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A collection that tells when an item was added, removed or changed.
    /// </summary>
    public interface INotifyItemChanged
    {
        event ItemEventHandler ItemAdded;

        event ItemEventHandler ItemRemoved;

        event ItemEventHandler ItemUpdated;
    }
}
