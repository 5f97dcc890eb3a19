using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines a delegate that is used to handle the Changed event for a SheetSpanModel object.
    /// </summary>
    [Serializable]
    public delegate void SheetSpanModelEventHandler(object sender, SheetSpanModelEventArgs e);
}
