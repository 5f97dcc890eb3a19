using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Handle synchronization events
    /// </summary>
    [Serializable]
    public delegate void MapperUpdatingEventHandler(IMapper sender, MapperUpdatingEventArgs e);

    /// <summary>
    /// Represents the enumerated list of code that defines the mapper event types.
    /// </summary>
    public enum MapperUpdatingEventType
    {
        /// <summary>
        /// The specified cell values are updated in the source.
        /// </summary>
        TargetCellsUpdated,
        /// <summary>
        /// Rows are added in the source.
        /// </summary>
        TargetRowsAdded,
        /// <summary>
        /// Rows are removed in the source.
        /// </summary>
        TargetRowsRemoved,
        /// <summary>
        /// Columns are added in the source.
        /// </summary>
        TargetColumnsAdded,
        /// <summary>
        /// Columns are removed in the source.
        /// </summary>
        TargetColumnsRemoved,
        /// <summary>
        /// The source is updated.
        /// </summary>
        TargetUpdated
    }
}
