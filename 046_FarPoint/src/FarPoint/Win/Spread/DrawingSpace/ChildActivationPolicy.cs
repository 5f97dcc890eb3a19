namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Specifies how an embedded control on the sheet becomes active.
    /// </summary>
    public enum ChildActivationPolicy
    {
        /// <summary>The control is never activated by the mouse.</summary>
        None,
        /// <summary>A single click activates the control.</summary>
        Click,
        /// <summary>A double click activates the control.</summary>
        DoubleClick
    }
}
