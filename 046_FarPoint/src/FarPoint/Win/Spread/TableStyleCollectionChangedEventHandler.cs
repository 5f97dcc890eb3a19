using System;
using System.Runtime.CompilerServices;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines a method used to handle a TableStyleCollection collection changed event.
    /// </summary>
    [Serializable()]
    public delegate void TableStyleCollectionChangedEventHandler(object sender, TableStyleCollectionChangedEventArgs e);
}
