using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines a delegate that is used to handle the Changed event.
    /// </summary>
    [Serializable]
    public delegate void SheetSelectionModelEventHandler(object sender, SheetSelectionModelEventArgs e);
}
