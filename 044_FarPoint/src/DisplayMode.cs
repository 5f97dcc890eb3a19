/*
 * Two display modes: Normal, which is the zero default, and Compact.
 */
using System.ComponentModel.Design;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal enum DisplayMode
{
	Normal = 0,
	Compact = 1
}
