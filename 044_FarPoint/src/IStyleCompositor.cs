/*
 * Returns a StyleInfo for a row, column and index, starting from an input StyleInfo.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UI;

internal interface IStyleCompositor
{
    StyleInfo GetCompositeInfo(int row, int column, int index, StyleInfo style, bool option);
}
