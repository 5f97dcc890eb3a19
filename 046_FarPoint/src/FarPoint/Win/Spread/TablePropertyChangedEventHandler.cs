using System;
using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines a method used to handle a table property changed event.
    /// </summary>
    [Serializable()]
    public delegate void TablePropertyChangedEventHandler(object sender, TablePropertyChangedEventArgs e);
}
