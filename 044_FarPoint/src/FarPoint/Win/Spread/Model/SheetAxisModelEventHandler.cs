using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines a delegate that is used to handle the Changed event for a SheetAxisModel object.
    /// </summary>
    [Serializable]
    public delegate void SheetAxisModelEventHandler(object sender, SheetAxisModelEventArgs e);
}
