using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles the events of changing the sheet axis model.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A SheetAxisModelChangingEventArgs that contains the event data.</param>
	[Serializable]
    public delegate void SheetAxisModelChangingEventHandler(object sender, SheetAxisModelChangingEventArgs e);
}
