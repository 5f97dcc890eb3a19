using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles the Changing event of a row/column.
    /// </summary>
    [Serializable]
    public delegate void SheetAxisModelChangingEventHandler(object sender, SheetAxisModelChangingEventArgs e);
}
