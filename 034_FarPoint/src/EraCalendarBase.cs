using FarPoint.Win.SuperEdit;
using System;
using System.Globalization;

/// <summary>
/// Base for era calendars; an explicit era table overrides DefaultEraInfos, and a null table falls
/// back to it.
/// </summary>
internal abstract class EraCalendarBase:Calendar
{
	#region [Declarations]
	EraInfo[] _eraInfos;

	internal abstract EraInfo[] DefaultEraInfos
	{
		get;
	}
	#endregion [Declarations]

	#region [Constructors]
	/// <summary>
	/// Initializes a new instance of the <see cref="EraCalendarBase"/> class.
	/// </summary>
	public EraCalendarBase() : this(null)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="EraCalendarBase"/> class.
	/// </summary>
	/// <param name="era">New era.</param>
	internal EraCalendarBase(EraInfo[] era)
	{
	   this._eraInfos = era;
	}
	#endregion [Constructors]

	#region [Property]
	internal virtual EraInfo[] EraInfos
	{
		get
		{
			if (this._eraInfos == null)
				return this.DefaultEraInfos;
			return this._eraInfos;
		}
	}

	/// <summary>
	/// Gets the eras.
	/// </summary>
	public override int[] Eras
	{
		get
		{
			int[] intArray = new int[this.EraInfos.Length];
			for (int i = 0; i < this.EraInfos.Length; i++)
			{
				intArray[i] = this.EraInfos[i].Era;
			}
			return intArray;
		}
	}
	#endregion [Property]

	#region [Method]
	internal virtual EraInfo FindEraByNumber(int era)
	{
		foreach (EraInfo info in this.EraInfos)
		{
			if (info.Era == era)
				return info;
		}
		return null;
	}

	internal virtual EraInfo FindEraByDate(DateTime time)
	{
		foreach (EraInfo info in this.EraInfos)
		{
			if (info.IsValid(time))
				return info;
		}
		return null;
	}

	/// <summary>
	/// Era 0 means the era of today's date. With v true, an out-of-range year or unknown era
	/// throws; otherwise an unknown era returns the year unchanged. Year 1 of an era starting in
	/// 1989 gives 1989.
	/// </summary>
	internal virtual int ToGregorianYear(int year, int era, bool v)
	{
		if (era == 0)
		{
			era = this.GetEra(DateTime.Now);
		}
		EraInfo info = this.FindEraByNumber(era);
		if (info != null)
		{
			if (v && ((year < this.GetEraMinYear(era)) || (year > this.GetEraYearCount(era))))
			{
				throw new ArgumentOutOfRangeException("year");
			}
			return (info.StartTime.Year + year) - 1;
		}
		if (v)
		{
			throw new ArgumentOutOfRangeException("era");
		}
		return year;
	}

	internal int ToGregorianYearLenient(int year, int era)
	{
		return this.ToGregorianYear(year, era, false);
	}

	/// <summary>
	/// Compares the given year against Gregorian start and end years, not era-relative years.
	/// </summary>
	internal virtual bool IsValidYear(int year, int era)
	{
		if (year < 0)
		{
			return false;
		}
		EraInfo info = this.FindEraByNumber(era);
		if (info == null)
		{
			return false;
		}
		if ((year < info.StartTime.Year) || (year > info.EndTime.Year))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Era 0 is ignored; returns 0 when no other era exists.
	/// </summary>
	public virtual int GetMaxEra()
	{
		int num = -2147483648;
		foreach (EraInfo info in this.EraInfos)
		{
			if (((info.Era != 0) && (info.Era > num)))
			{
				num = info.Era;
			}
		}
		if (num != -2147483648)
		{
			return num;
		}
		return 0;
	}

	public virtual int GetMinEra()
	{
		int num = 0x7fffffff;
		foreach (EraInfo info in this.EraInfos)
		{
			if (((info.Era != 0) && (info.Era < num)))
			{
				num = info.Era;
			}
		}
		if (num != 0x7fffffff)
		{
			return num;
		}
		return 0;
	}

	/// <summary>
	/// Gets the max year length in era.
	/// </summary>
	/// <param name="era">The era.</param>
	/// <returns>The max year length in era.</returns>
	public virtual int GetEraYearCount(int era)
	{
		// Era 0 is treated as era 1. The count includes both partial boundary years, so an era
		// from 1926 to 1989 has 64.
		if (era == 0)
			era = 1;

		EraInfo entity = FindEraByNumber(era);

		if (entity == null)
			throw new ArgumentOutOfRangeException("era");

		return entity.EndTime.Year - entity.StartTime.Year + 1;
	}

	/// <summary>
	/// Gets the year of first era date.
	/// </summary>
	/// <param name="era">The era.</param>
	public virtual int GetEraMinYear(int era)
	{
		if (era == 0)
			era = 1;

		EraInfo entity = FindEraByNumber(era);

		if (entity == null)
			throw new ArgumentOutOfRangeException("era");

		// Defaulted to 1 - An era must have a start date.
		return 1;
	}


	public virtual int GetEraMinYear(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);

		if (entity == null || entity.Era == 0)
			throw new ArgumentOutOfRangeException("eraInfo");

		// Defaulted to 1 - An era must have a start date.
		return 1;
	}

	public virtual int GetEraYearCount(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);

		if (entity == null || entity.Era == 0)
			throw new ArgumentOutOfRangeException("eraInfo");

		return entity.EndTime.Year - entity.StartTime.Year + 1;
	}

	public virtual int GetEraEndYear(DateTime dateTime)
	{
		EraInfo entity = FindEraByDate(dateTime);
		if (entity == null)
			throw new ArgumentOutOfRangeException("dateTime");

		return entity.EndTime.Year;
	}

	public virtual int GetEraStartYear(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);
		if (entity == null)
			throw new ArgumentOutOfRangeException("dateTime");

		return entity.StartTime.Year;
	}

	public virtual int GetEraEndMonth(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);
		if (entity == null)
			throw new ArgumentOutOfRangeException("dateTime");

		//The max era year of the End Time is the same as time, 
		//so need to compare the month.
		if (entity.EndTime.Year == time.Year)
			return entity.EndTime.Month;

		// Returns 12 unless the date falls in the era's final year.
		return DateTime.MaxValue.Month;
	}

	public virtual int GetEraStartMonth(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);
		if (entity == null)
			throw new ArgumentOutOfRangeException("dateTime");

		//The min era year of the start time is the same as time, 
		//so need to compare the month.
		if (entity.StartTime.Year == time.Year)
			return entity.StartTime.Month;

		return DateTime.MinValue.Month;
	}

	public virtual int GetEraEndDay(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);
		if (entity == null)
			throw new ArgumentOutOfRangeException("dateTime");

		//The max era year of the End Time is the same as time and the max era month
		//is the same as time too.
		if (entity.EndTime.Year == time.Year)
		{
			if (entity.EndTime.Month == time.Month)
				return entity.EndTime.Day;
		}

		// Days in the month come from this calendar's GetDaysInMonth override.
		return GetDaysInMonth(time.Year, time.Month);
	}

	public virtual int GetEraStartDay(DateTime time)
	{
		EraInfo entity = FindEraByDate(time);
		if (entity == null)
			throw new ArgumentOutOfRangeException("dateTime");

		//The min era year of the start time is the same as time and the min era month
		//is the same as time too, so need to compare the day.
		if (entity.StartTime.Year == time.Year)
		{
			if (entity.StartTime.Month == time.Month)
				return entity.StartTime.Day;
		}

		return DateTime.MinValue.Day;
	}

	///<summary>Get the four-digit year.</summary>
	///<param name="year">The year value which may be two-digit year or four-digit year.</param>
	///<param name="context">The contextual four-digit year..</param>
	///<returns>The four-digit year.</returns>
	public virtual int ExpandTwoDigitYear(int year, int context)
	{
		if (year < 0)
			throw new Exception();

		if (context < 99 || context > 9999)
			throw new Exception();

		if (year < 100)
		{
			return (context / 100 - ((year > context % 100) ? 1 : 0)) * 100 + year;
		}

		return year;
	}
	#endregion [Method]
}
