using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A row filter that can stop applying itself automatically when the data changes.
    /// </summary>
    public interface IManualRowFilterSupport
    {
        /// <summary>
        /// Gets or sets whether the filter is applied only when asked (not on every change).
        /// </summary>
        bool IsManual { get; set; }
    }
}
