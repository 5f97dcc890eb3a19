using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The settings (colors, markers, axes) of a sparkline group.
    /// </summary>
    public interface ISparklineSetting
    {
    }
}
