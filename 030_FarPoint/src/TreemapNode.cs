/*
 * Per-item treemap layout record: TreemapLayout fills scaledValue, trial strip dimensions, then
 * final position and size.
 */
using FarPoint.Win.Chart;

internal class TreemapNode
{
    internal int pointIndex;
    internal double totalValue;
    internal double x;
    internal double y;
    internal double width;
    internal double height;
    internal double stripSize;
    internal double stripThickness;
    internal double scaledValue;
}
