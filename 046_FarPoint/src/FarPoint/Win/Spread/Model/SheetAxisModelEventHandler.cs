using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the events of the sheet axis model.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetAxisModelEventArgs that contains the event data.</param>
    [Serializable]
    public delegate void SheetAxisModelEventHandler(object sender, SheetAxisModelEventArgs e);
}
