using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the Changing event of a sheet span model.
    /// </summary>
    [Serializable]
    public delegate void SheetSpanModelChangingEventHandler(object sender, SheetSpanModelChangingEventArgs e);
}
