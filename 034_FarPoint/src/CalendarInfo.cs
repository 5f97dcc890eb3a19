using System;
using System.Globalization;

/// <summary>
/// The calendar a date mask reads and writes its era, year, month and day fields in (_a), with
/// the eras it knows (_b).
/// </summary>
internal class CalendarInfo
{
	internal readonly Calendar _a;
	internal readonly int[] _b;

	public CalendarInfo(Calendar calendar, int[] eras)
	{
		_a = calendar;
		_b = eras ?? new int[0];
	}

	/// <summary>
	/// Whether date falls in era of this calendar.
	/// </summary>
	internal bool m_a(DateTime date, int era)
	{
		if (!IsSupported(_a, date))
		{
			return false;
		}
		return _a.GetEra(date) == era;
	}

	/// <summary>
	/// The date of the given era, year, month and day in info's calendar; without a calendar
	/// the year is a Gregorian year.
	/// </summary>
	internal static DateTime m_b(CalendarInfo info, int era, int year, int month, int day)
	{
		if (info == null || info._a == null)
		{
			return new DateTime(year, month, day);
		}
		if (era < 1)
		{
			era = Calendar.CurrentEra;
		}
		return info._a.ToDateTime(year, month, day, 0, 0, 0, 0, era);
	}

	/// <summary>
	/// Splits date into era, year, month and day of info's calendar. False, leaving the parts
	/// as they were, when there is no calendar or date lies outside it.
	/// </summary>
	internal static bool m_c(CalendarInfo info, DateTime date, ref int era, ref int year, ref int month, ref int day)
	{
		if (info == null || info._a == null || !IsSupported(info._a, date))
		{
			return false;
		}
		Calendar calendar = info._a;
		era = calendar.GetEra(date);
		year = calendar.GetYear(date);
		month = calendar.GetMonth(date);
		day = calendar.GetDayOfMonth(date);
		return true;
	}

	private static bool IsSupported(Calendar calendar, DateTime date)
	{
		return date >= calendar.MinSupportedDateTime && date <= calendar.MaxSupportedDateTime;
	}
}
