/*
 * Returns the composite StyleInfo for a cell at a given level, optionally inheriting.
 */
using FarPoint.Win.Spread;

internal interface IStyleComposer
{
    StyleInfo GetCompositeInfo(int row, int column, int level, StyleInfo info, bool inherit);
}
