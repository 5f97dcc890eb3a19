/*
 * Numeric data source contract: minimum, maximum, per-index doubles, a double sequence and
 * date-time checks.
 */
using System.Collections.Generic;

namespace FarPoint.Win.Chart
{
    public interface IChartSupportDataSource
    {
        bool CanConvertToDateTime();

        bool ContainsDateTimeOnly();

        double GetMinValue();

        double GetMaxValue();

        IEnumerable<double> GetDoubleEnumerable();

        double GetDoubleValue(int index);
    }
}
