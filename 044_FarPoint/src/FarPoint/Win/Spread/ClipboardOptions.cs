/*
 * Header flags: AllHeaders (3) joins both headers, and AllHeadersAndFilterBar (7) adds FilterBar
 * (4).
 */
using System;

namespace FarPoint.Win.Spread
{
	[Flags]
	public enum ClipboardOptions
	{
		NoHeaders = 0,
		RowHeaders = 1,
		ColumnHeaders = 2,
		AllHeaders = 3,
		FilterBar = 4,
		AllHeadersAndFilterBar = 7
	}
}
