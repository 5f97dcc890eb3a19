using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handels events related to changing properties.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A PropertyChangingEventArgs that contains the event data.</param>
    [Serializable]
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);
}
