using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// This delegate is not supported anymore.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">A RequestRowVisibleStatesEventArgs that contains the event data.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [Obsolete("This delegate is not supported anymore.", false)]
    public delegate void RequestRowVisibleStatesEventHandler(object sender, RequestRowVisibleStatesEventArgs e);
}
