/*
 * Export scopes from Selection (0, the default) through Sheet, Workbook and Range.
 */
using System;
using System.Xml.Serialization;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal enum ExportScope
{
	Selection = 0,
	Sheet = 1,
	Workbook = 2,
	Range = 3
}
