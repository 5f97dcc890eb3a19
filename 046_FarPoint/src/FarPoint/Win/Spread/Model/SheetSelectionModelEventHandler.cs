using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the SheetSelectionModel events.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetSelectionModelEventArgs that contains the event data.</param>
    [Serializable]
    public delegate void SheetSelectionModelEventHandler(object sender, SheetSelectionModelEventArgs e);

}
