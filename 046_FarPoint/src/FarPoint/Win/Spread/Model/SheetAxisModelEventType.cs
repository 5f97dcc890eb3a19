namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the enumerated list of code that defines the axis model event types.
    /// </summary>
    public enum SheetAxisModelEventType
    {
        /// <summary>
        /// Layout items are updated.
        /// </summary>
        LayoutItemsUpdated,
        /// <summary>
        /// Appearance items are updated.
        /// </summary>
        AppearanceItemsUpdated,
        /// <summary>
        /// Items are added.
        /// </summary>
        ItemsAdded,
        /// <summary>
        /// Items are removed.
        /// </summary>
        ItemsRemoved,
        /// <summary>
        /// The sheet axis model is updated.
        /// </summary>
        ModelUpdated,
    }
}
