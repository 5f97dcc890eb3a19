using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>What protecting a chart sheet locks: the chart itself, and the drawing objects on it.</summary>
    [Flags]
    public enum ChartLocks
    {
        None = 0,

        /// <summary>The chart: its data, parts and format.</summary>
        All = 1,

        /// <summary>The shapes and pictures on the chart sheet.</summary>
        Objects = 2,
    }
}
