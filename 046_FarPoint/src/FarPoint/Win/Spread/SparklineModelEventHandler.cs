/*
 * Serializable handler signature for sparkline model updates, used by ISparklineContainer.Changed.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public delegate void SparklineModelEventHandler(object sender, SparklineModelUpdateEventArgs e);
}
