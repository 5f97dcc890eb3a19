using System.Runtime.CompilerServices;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines a method used to handle a table property changing event.
    /// </summary>
    public delegate void TablePropertyChangingEventHandler(object sender, TablePropertyChangingEventArgs e);
}
