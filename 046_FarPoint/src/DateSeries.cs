/*
 * Produces date and time fill values from seed cells. Each constructor reduces the seeds to a step
 * and to a base value one step past the seeds, and GetCellValue returns the base plus position
 * times the step. options.Unit picks the unit: hours, OA days, days, months, the last day of each
 * month, or years, and in the TimeSpan constructor, time spans. Adjust runs inside the
 * constructors after the step is known. For a backward fill it negates the step and rebases on the
 * first seed. Results are a DateTime when px is true and an OA date double otherwise.
 */
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class DateSeries : FillSeriesBase
{
	DateTime _lastDateTime = DateTime.MaxValue;
	TimeSpan _difference = TimeSpan.MinValue;
	TimeSpan _currentPoint = TimeSpan.MinValue;
	/// <summary>
	/// Step per position. GetCellValue truncates it to int for every DateTime unit except Stage6,
	/// so only Stage6 keeps fractional steps.
	/// </summary>
	double _init = double.NaN; 
	bool _returnTime;

	public DateSeries(SheetView sheet, List<DateTime> seeds, List<Point> selReg, SeriesOptions opt, bool px, bool isForm) 
		: base(sheet, selReg, isForm, opt)
	{
		options = opt;
		_returnTime = px;

		DateTime tempDateTime = DateTime.MaxValue;
		_lastDateTime = seeds[seeds.Count-1];
		tempDateTime =  seeds.Count > 1 ? seeds[seeds.Count-2] : DateTime.MaxValue;

		Stage t = opt.Unit;
		switch (t)
		{
			// Example with seeds at 08:00 and 10:00: a forward fill gets a step of 2 and a base of
			// 12:00, so positions 0 and 1 give 12:00 and 14:00. A backward fill gets a step of -2
			// and a base of 08:00 moved to 06:00, so position 1 gives 04:00.
			case Stage.Stage7 :
				_init = seeds.Count > 1 ? _lastDateTime.Hour - tempDateTime.Hour : 1;
				Adjust(seeds[0], opt.IsForward, px);
				_lastDateTime = _lastDateTime.AddHours((int)_init);
				break;

			case Stage.Stage6 :
				_init = seeds.Count > 1 ?  _lastDateTime.ToOADate() - tempDateTime.ToOADate() : 1;
				Adjust(seeds[0], opt.IsForward, px);
				// The OA value is read after Adjust, so a backward fill starts from the first
				// seed. The step is a fraction of days: seeds 1.5 days apart give a step of 1.5.
				double oa = _lastDateTime.ToOADate() + _init;
				_lastDateTime = new DateTime(_lastDateTime.Year, _lastDateTime.Month, _lastDateTime.Day, seeds[0].Hour, seeds[0].Minute, seeds[0].Second, seeds[0].Millisecond);
				_lastDateTime = DateTime.FromOADate(oa);
				break;


			case Stage.Stage8:
				// The day branch always subtracts tempDateTime, so it needs two or more seeds; the
				// month and year branches use a step of 1 for a single seed.
				_init = _lastDateTime.Day - tempDateTime.Day;
				Adjust(seeds[0], opt.IsForward, px);
				_lastDateTime = _lastDateTime.AddDays((int)_init);
				_lastDateTime = new DateTime(_lastDateTime.Year, _lastDateTime.Month, _lastDateTime.Day, seeds[0].Hour, seeds[0].Minute, seeds[0].Second, seeds[0].Millisecond);
				break;

			case Stage.Stage9:
				_init = seeds.Count > 1 ? _lastDateTime.Month - tempDateTime.Month + (12 * (_lastDateTime.Year - tempDateTime.Year)) : 1;
				Adjust(seeds[0], opt.IsForward, px);
				_lastDateTime = new DateTime(_lastDateTime.Year, _lastDateTime.Month, _lastDateTime.Day, seeds[0].Hour, seeds[0].Minute, seeds[0].Second, seeds[0].Millisecond);
				_lastDateTime = _lastDateTime.AddMonths((int)_init);
				break;

			case Stage.Stage12:
				_init = _lastDateTime.Month - tempDateTime.Month + (12 * (_lastDateTime.Year - tempDateTime.Year));
				Adjust(seeds[0], opt.IsForward, px);
				// Pinning the base to day 1 keeps AddMonths from clamping a late day, so
				// GetCellValue can add the months and then step back to the month's last day.
				_lastDateTime = new DateTime(_lastDateTime.Year, _lastDateTime.Month, 1, seeds[0].Hour, seeds[0].Minute, seeds[0].Second, seeds[0].Millisecond);
				_lastDateTime = _lastDateTime.AddMonths((int)_init);
				break;

			case Stage.Stage10:
				_init = seeds.Count > 1 ? _lastDateTime.Year - tempDateTime.Year : 1;
				Adjust(seeds[0], opt.IsForward, px);
				_lastDateTime = new DateTime(_lastDateTime.Year, _lastDateTime.Month, _lastDateTime.Day, seeds[0].Hour, seeds[0].Minute, seeds[0].Second, seeds[0].Millisecond);
				_lastDateTime = _lastDateTime.AddYears((int)_init);
				break;

			default:
				break;
		}
	}

	public DateSeries(SheetView sheet, List<TimeSpan> seeds, List<Point> selReg, SeriesOptions opt, bool isForm) 
		: base(sheet, selReg, isForm, opt)
	{
		options = opt;
		Stage t = opt.Unit;
		switch (t)
		{
			case Stage.Stage11:
				_currentPoint = seeds[seeds.Count - 1];
				TimeSpan tempTS1 = seeds.Count > 1 ? seeds[seeds.Count - 2] : TimeSpan.MinValue;
				// Without a second seed the step is one hour. Seeds 01:00 and 01:30 give a
				// 30-minute step and a base of 02:00.
				_difference = seeds.Count > 1 ? _currentPoint - tempTS1 : new TimeSpan(1, 0, 0);
				Adjust(seeds[0], opt.IsForward, _returnTime);
				_currentPoint = _currentPoint.Add(_difference);
				break;

			default :
				break;
		}
	}
		
	/// <summary>
	/// The reverse argument carries opt.IsForward. When it is true nothing changes. When it is
	/// false, the step is negated and the base moves to dt, the first seed, which must be a
	/// DateTime or, for Stage11, a TimeSpan.
	/// </summary>
	private void Adjust(object dt, bool reverse, bool px)
	{
		if (!reverse)
		{
			if (options.Unit != Stage.Stage11)
			{
				_init = - _init;
				_lastDateTime = (DateTime)dt;
			}
			else
			{
				_difference = - _difference;
				_currentPoint = (TimeSpan)dt;
			}
		}
	}
	public override object GetCellValue(int position)
	{
		double iTime = position * _init;

		Stage t = options.Unit;
		switch (t)
		{
			case Stage.Stage7 :
				return CheckReturn(_lastDateTime.AddHours((int)iTime));

			case Stage.Stage8:
				return CheckReturn(_lastDateTime.AddDays((int)iTime));

			case Stage.Stage9:
				return CheckReturn(_lastDateTime.AddMonths((int)iTime));

			case Stage.Stage12:
				DateTime newDate = _lastDateTime.AddMonths((int)iTime);
				newDate = newDate.AddMonths(1).AddDays(-1);//Move to Next month first date and then go back 1 date. Get Last date of current month.
				return CheckReturn(newDate);

			case Stage.Stage10:
				return CheckReturn(_lastDateTime.AddYears((int)iTime));

			case Stage.Stage6:
				double iMin = _lastDateTime.ToOADate() + iTime;
				return CheckReturn(DateTime.FromOADate(iMin));

			case Stage.Stage11:
				// Span results skip CheckReturn and always come back as TimeSpan.
				TimeSpan t2 = TimeSpan.FromTicks(_difference.Ticks * position);
				return _currentPoint.Add(t2);

			default:
				return base.GetCellValue(position);
		}
	}

	private object CheckReturn(DateTime dt)
	{
		if (_returnTime)
			return dt;
		else
			return dt.ToOADate();
	}
}
