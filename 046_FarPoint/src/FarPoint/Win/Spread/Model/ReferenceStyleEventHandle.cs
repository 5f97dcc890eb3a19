using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handles a reference style change event.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A EventArgs that contains the event data.</param>
    public delegate void ReferenceStyleEventHandle( object sender, EventArgs e );
}
