/*
 * Converts between dates and years counted inside eras. Date lookups find the era with
 * FindEraByDate and count from that era's start year, while year and era arguments become a
 * Gregorian year through GregorianYear before the shared GregorianCalendar answers. Months, days,
 * weekdays and leap rules are all Gregorian. The supported range runs from the first era's start
 * to the last era's end in EraInfos.
 */
using System;
using System.Globalization;
using FarPoint.Win.SuperEdit;

/// <summary>
/// A calendar that counts years within the eras of its table (year 1 is the year an era
/// starts) and takes months and days from the Gregorian calendar. Without a table it uses the
/// modern Japanese eras.
/// </summary>
internal class JapaneseEraCalendar : EraCalendarBase
{
	private static readonly GregorianCalendar Gregorian = new GregorianCalendar();

	/// <summary>
	/// Each era ends one tick before the next starts, so the ranges touch without overlapping; the
	/// last era stays open up to DateTime.MaxValue.
	/// </summary>
	private static readonly EraInfo[] ModernEras = new EraInfo[]
	{
		new EraInfo(1, new DateTime(1868, 9, 8), new DateTime(1912, 7, 30).AddTicks(-1), "明治", "明", "Meiji", "M"),
		new EraInfo(2, new DateTime(1912, 7, 30), new DateTime(1926, 12, 25).AddTicks(-1), "大正", "大", "Taisho", "T"),
		new EraInfo(3, new DateTime(1926, 12, 25), new DateTime(1989, 1, 8).AddTicks(-1), "昭和", "昭", "Showa", "S"),
		new EraInfo(4, new DateTime(1989, 1, 8), new DateTime(2019, 5, 1).AddTicks(-1), "平成", "平", "Heisei", "H"),
		new EraInfo(5, new DateTime(2019, 5, 1), DateTime.MaxValue, "令和", "令", "Reiwa", "R")
	};

	public JapaneseEraCalendar()
	{
	}

	internal JapaneseEraCalendar(EraInfo[] eraInfos) : base(eraInfos)
	{
	}

	internal override EraInfo[] DefaultEraInfos
	{
		get { return ModernEras; }
	}

	public override DateTime MinSupportedDateTime
	{
		// Reads the first and last table entries, so EraInfos must be ordered oldest first and
		// must not be empty.
		get { return EraInfos[0].StartTime; }
	}

	public override DateTime MaxSupportedDateTime
	{
		get { return EraInfos[EraInfos.Length - 1].EndTime; }
	}

	/// <summary>
	/// All the year and era overloads below convert through here, so they share ToGregorianYear's
	/// handling of the era.
	/// </summary>
	private int GregorianYear(int year, int era)
	{
		return ToGregorianYear(year, era, true);
	}

	public override DateTime AddMonths(DateTime time, int months)
	{
		return Gregorian.AddMonths(time, months);
	}

	public override DateTime AddYears(DateTime time, int years)
	{
		return Gregorian.AddYears(time, years);
	}

	public override int GetDayOfMonth(DateTime time)
	{
		return Gregorian.GetDayOfMonth(time);
	}

	public override DayOfWeek GetDayOfWeek(DateTime time)
	{
		return Gregorian.GetDayOfWeek(time);
	}

	public override int GetDayOfYear(DateTime time)
	{
		return Gregorian.GetDayOfYear(time);
	}

	public override int GetDaysInMonth(int year, int month, int era)
	{
		return Gregorian.GetDaysInMonth(GregorianYear(year, era), month);
	}

	public override int GetDaysInYear(int year, int era)
	{
		return Gregorian.GetDaysInYear(GregorianYear(year, era));
	}

	/// <summary>
	/// The number of the era time falls in.
	/// </summary>
	public override int GetEra(DateTime time)
	{
		EraInfo info = FindEraByDate(time);
		// No era found means time lies outside every range in the table.
		if (info == null)
		{
			throw new ArgumentOutOfRangeException("time");
		}
		return info.Era;
	}

	public override int GetMonth(DateTime time)
	{
		return Gregorian.GetMonth(time);
	}

	public override int GetMonthsInYear(int year, int era)
	{
		return Gregorian.GetMonthsInYear(GregorianYear(year, era));
	}

	/// <summary>
	/// The year of time counted within its era.
	/// </summary>
	public override int GetYear(DateTime time)
	{
		EraInfo info = FindEraByDate(time);
		if (info == null)
		{
			throw new ArgumentOutOfRangeException("time");
		}
		// Year 1 is the era's starting calendar year: 2019-06-01 in the era starting 2019 gives
		// 2019 - 2019 + 1 = 1, and a 2020 date gives 2.
		return time.Year - info.StartTime.Year + 1;
	}

	public override bool IsLeapDay(int year, int month, int day, int era)
	{
		return Gregorian.IsLeapDay(GregorianYear(year, era), month, day);
	}

	public override bool IsLeapMonth(int year, int month, int era)
	{
		return Gregorian.IsLeapMonth(GregorianYear(year, era), month);
	}

	public override bool IsLeapYear(int year, int era)
	{
		return Gregorian.IsLeapYear(GregorianYear(year, era));
	}

	public override DateTime ToDateTime(int year, int month, int day, int hour, int minute, int second, int millisecond, int era)
	{
		// Only the year is converted; the DateTime constructor rejects a month or day that is not
		// valid in that Gregorian year.
		return new DateTime(GregorianYear(year, era), month, day, hour, minute, second, millisecond);
	}
}
