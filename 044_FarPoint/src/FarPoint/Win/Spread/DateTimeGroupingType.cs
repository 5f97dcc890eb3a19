/*
 * Date-time flags. Date (7) is Year, Month and Day combined, and All (0x3F) sets all six bits.
 */
using System;

namespace FarPoint.Win.Spread
{
	[Flags]
	public enum DateTimeGroupingType
	{
		Day = 4,
		Hour = 8,
		Minute = 0x10,
		Month = 2,
		Second = 0x20,
		Year = 1,
		All = 0x3F,
		Date = 0x7
	}
}
