/*
 * Exposes a series built from other series as a list.
 */
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
    public interface ICompositeSeries
    {
        IList<Series> Series { get; }
    }
}
