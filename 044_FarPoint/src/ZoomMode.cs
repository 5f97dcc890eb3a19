/*
 * Zoom modes Fit, Actual, Percent and Custom, with Fit as the zero default.
 */
using GrapeCity.Spreadsheet;

using FarPoint.Win.Spread;

internal enum ZoomMode
{
	Fit = 0,
	Actual = 1,
	Percent = 2,
	Custom = 3
}
