using System;
using FarPoint.Win.Spread;

/// <summary>
/// A worksheet filter that stands for a filter item of the grid.
/// </summary>
internal interface IFilterItemProvider
{
    /// <summary>
    /// Gets the filter item the filter stands for.
    /// </summary>
    IFilterItem FilterItem { get; }
}
