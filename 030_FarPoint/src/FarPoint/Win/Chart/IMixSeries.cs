/*
 * Exposes the list of series that a mixed series holds.
 */
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
    public interface IMixSeries
    {
        IList<Series> Series { get; }
    }
}
