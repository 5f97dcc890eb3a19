using System;
using System.Globalization;

/// <summary>
/// The calendar a date mask reads and writes its era, year, month and day fields in (_calendar), with
/// the eras it knows (_eras).
/// </summary>
internal class CalendarInfo
{
	internal readonly Calendar _calendar;
	internal readonly int[] _eras;

	public CalendarInfo(Calendar calendar, int[] eras)
	{
		_calendar = calendar;
		_eras = eras ?? new int[0];
	}

	/// <summary>
	/// Whether date falls in era of this calendar.
	/// </summary>
	internal bool IsInEra(DateTime date, int era)
	{
		if (!IsSupported(_calendar, date))
		{
			return false;
		}
		return _calendar.GetEra(date) == era;
	}

	/// <summary>
	/// The date of the given era, year, month and day in info's calendar; without a calendar
	/// the year is a Gregorian year.
	/// </summary>
	internal static DateTime ToDateTime(CalendarInfo info, int era, int year, int month, int day)
	{
		if (info == null || info._calendar == null)
		{
			return new DateTime(year, month, day);
		}
		if (era < 1)
		{
			era = Calendar.CurrentEra;
		}
		return info._calendar.ToDateTime(year, month, day, 0, 0, 0, 0, era);
	}

	/// <summary>
	/// Splits date into era, year, month and day of info's calendar. False, leaving the parts
	/// as they were, when there is no calendar or date lies outside it.
	/// </summary>
	internal static bool TrySplitDate(CalendarInfo info, DateTime date, ref int era, ref int year, ref int month, ref int day)
	{
		if (info == null || info._calendar == null || !IsSupported(info._calendar, date))
		{
			return false;
		}
		Calendar calendar = info._calendar;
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
