using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines a delegate that is used for the NameChanging event.
    /// </summary>
    [Serializable]
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
