using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Shows an object of the grid (a style, a format, a filter bar setting) in a property grid as an
    /// expandable list of its own properties.
    /// </summary>
    internal class FpExpandableObjectConverter : ExpandableObjectConverter
    {
    }
}
