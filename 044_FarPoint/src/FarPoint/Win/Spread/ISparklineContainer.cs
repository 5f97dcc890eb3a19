using System.Collections.Generic;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines <see cref="ISparklineGroup" /> objects in a sheet.
    /// </summary>
    public interface ISparklineContainer
        : ICollection<ISparklineGroup>
        , System.Collections.Generic.IEnumerable<ISparklineGroup>
        , System.Collections.IEnumerable , ISerializeSupport, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Gets the sparkline group containing the sparkline spcified by the position of the cell containing the sparkline.
        /// </summary>
        /// <param name="row">The row of cell containing the sparkline.</param>
        /// <param name="column">The column of cell containing the sparkline.</param>
        /// <param name="sparklineGroup">The sparkline group found.</param>
        /// <param name="sparkline">The sparkline found.</param>
        /// <returns>True if at least on sparkline object is found, otherwise false.</returns>
        /// <remarks>If there are more than 1 sparkline objects, any one is returned. User shoud not take care about which one is found.</remarks>
        bool GetSparkline(int row, int column, out ISparklineGroup sparklineGroup, out ISparkline sparkline);
        /// <summary>
        /// Gets the first sparkline specified by the position of the cell containing the sparkline.
        /// </summary>
        /// <param name="row">The row of cell containing the sparkline.</param>
        /// <param name="column">The column of cell containing the sparkline.</param>
        /// <returns>The first sparkline found.</returns>
        Sparkline GetSparkline(int row, int column);
        /// <summary>
        /// Get/set the Sheet Onwer of the model.
        /// </summary>
        SheetView Owner { get; set; }
        /// <summary>
        /// Adds a sparkline to specific sparkline group.
        /// </summary>
        /// <param name="sparkline">The sparkline object to be added.</param>
        /// <param name="sparklineGroup">The sparkline group to which the sparkline object added.</param>
        /// <returns>True if success, otherwise false</returns>
        bool AddSparklineToGroup(ISparkline sparkline, ISparklineGroup sparklineGroup);
        /// <summary>
        /// Removes all sparkline objects specified by the position of the cell.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <returns>True if removed any sparkline object, otherwise false.</returns>
        bool RemoveSparkline(int row, int column);
        /// <summary>
        /// Gets a vlaue indicating the container contains any sparkline group.
        /// </summary>
        bool IsEmpty { get; }
        /// <summary>
        /// Gets the sparkline group by its zero-based index.
        /// </summary>
        /// <param name="index">The zero-based index.</param>
        /// <returns>The sparkline group specified by the zero-based index.</returns>
        ISparklineGroup this[int index] { get; }
        /// <summary>
        /// Occurred when any sparkline group in sparkline container is changed.
        /// </summary>
        event SparklineModelEventHandler Changed;
    }
}
