using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A collection of sparkline groups for a sheet.
    /// </summary>
    public interface ISparklineContainer : ICollection<ISparklineGroup>, IEnumerable<ISparklineGroup>, IEnumerable, ISerializeSupport, ISerializable
    {
        /// <summary>
        /// Get the sparkline that is in the cell.
        /// </summary>
        /// <param name="sparklineGroup">SparklineGroup</param>
        /// <param name="sparkline">Sparkline</param>
        bool GetSparkline(int row, int column, out ISparklineGroup sparklineGroup, out ISparkline sparkline);

        /// <summary>
        /// Get the sparkline that is in the cell.
        /// </summary>
        /// <returns>Sparkline</returns>
        FarPoint.Win.Spread.Sparkline GetSparkline(int row, int column);

        /// <summary>
        /// Raised when any group or sparkline in the container changes.
        /// </summary>
        event SparklineModelEventHandler Changed;
        SheetView Owner { get; set; }
        bool AddSparklineToGroup(ISparkline sparkline, ISparklineGroup sparklineGroup);
        /// <summary>
        /// Returns false when no sparkline is found at that cell.
        /// </summary>
        bool RemoveSparkline(int row, int column);
        bool IsEmpty { get; }
        ISparklineGroup this[int index] { get; }
    }
}
