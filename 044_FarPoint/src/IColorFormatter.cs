/*
 * Formatter that returns text and can replace the caller's Color through the ref parameter.
 */
using FarPoint.Win.Spread.CellType;
using System.Drawing;

internal interface IColorFormatter : IFormatter
{
    string Format(object value, ref Color color);
}
