/*
 * Produces the values of a date or time fill series from seed cells. A constructor derives a step
 * from the last two seeds, or, in most units, a default of one unit (one hour for times) when
 * there is a single seed. It then moves _lastDate or _lastTime one step past the last seed, so
 * that field holds the value for index 0. For a backward fill, ApplyDirection negates the step and
 * restarts from the first seed. GetSeriesValue adds index times the step in the chosen unit and
 * returns dates as DateTime or as OLE Automation doubles, and times as TimeSpan.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Drawing;

class DateSeriesFiller : SeriesFillBase
{
    /// <summary>
    /// Chooses what ToResult returns: a DateTime when true, an OLE Automation double when false.
    /// </summary>
    private bool _useDateTime;

    /// <summary>
    /// Step in the fill unit. It holds whole numbers, except for DateUnit.Date, where it is a day
    /// count that can carry a fraction from the time of day.
    /// </summary>
    private double _step = double.NaN;

    private TimeSpan _timeStep = TimeSpan.MinValue;

    /// <summary>
    /// Holds the value returned for index 0 once a constructor has run.
    /// </summary>
    private DateTime _lastDate = DateTime.MaxValue;

    private TimeSpan _lastTime = TimeSpan.MinValue;

    public DateSeriesFiller(FarPoint.Win.Spread.SheetView sheet, System.Collections.Generic.List<System.DateTime> dates, System.Collections.Generic.List<System.Drawing.Point> cells, FillOptions options, bool useDateTime, bool flag) : base(sheet, cells, flag, options)
    {
        _options = options;
        _useDateTime = useDateTime;
        var previousDate = DateTime.MaxValue;
        // The last seed is the base for forward fills, so dates must hold at least one entry or
        // this indexing throws.
        _lastDate = (dates)[(dates).Count - 1];
        previousDate = dates.Count > 1 ? (dates)[(dates).Count - 2] : DateTime.MaxValue;
        var unit = options.Unit;
        switch (unit)
        {
            case DateUnit.Hour:
                // Uses only the hour-of-day difference: seeds at 9 and 11 o'clock give a step of
                // 2.
                _step = dates.Count > 1 ? _lastDate.Hour - previousDate.Hour : 1;
                ApplyDirection((object)(dates)[0], options.IsForward, useDateTime);
                _lastDate = _lastDate.AddHours((int)_step);
                break;
            case DateUnit.Date:
                // Difference of OLE Automation serials, so seeds six hours apart give a step of
                // 0.25.
                _step = dates.Count > 1 ? _lastDate.ToOADate() - previousDate.ToOADate() : 1;
                ApplyDirection((object)(dates)[0], options.IsForward, useDateTime);
                var nextValue = _lastDate.ToOADate() + _step;
                _lastDate = new DateTime(_lastDate.Year, _lastDate.Month, _lastDate.Day, (dates)[0].Hour, (dates)[0].Minute, (dates)[0].Second, (dates)[0].Millisecond);
                _lastDate = DateTime.FromOADate(nextValue);
                break;
            case DateUnit.Day:
                // With a single date, steps by one day; otherwise uses the whole-day distance
                // between the two dates.
                _step = dates.Count > 1 ? (_lastDate.Date - previousDate.Date).Days : 1;
                ApplyDirection((object)(dates)[0], options.IsForward, useDateTime);
                _lastDate = _lastDate.AddDays((int)_step);
                // Gives every generated day the time of day of the first seed.
                _lastDate = new DateTime(_lastDate.Year, _lastDate.Month, _lastDate.Day, (dates)[0].Hour, (dates)[0].Minute, (dates)[0].Second, (dates)[0].Millisecond);
                break;
            case DateUnit.Month:
                // Counts calendar months across years: a November seed followed by a February one
                // gives 2 - 11 + 12 * 1 = 3.
                _step = dates.Count > 1 ? (_lastDate.Month - previousDate.Month + 12 * (_lastDate.Year - previousDate.Year)) : 1;
                ApplyDirection((object)(dates)[0], options.IsForward, useDateTime);
                _lastDate = new DateTime(_lastDate.Year, _lastDate.Month, _lastDate.Day, (dates)[0].Hour, (dates)[0].Minute, (dates)[0].Second, (dates)[0].Millisecond);
                _lastDate = _lastDate.AddMonths((int)_step);
                break;
            case DateUnit.MonthEnd:
                _step = (_lastDate.Month - previousDate.Month + 12 * (_lastDate.Year - previousDate.Year));
                ApplyDirection((object)(dates)[0], options.IsForward, useDateTime);
                // Anchors to the first of the month; GetSeriesValue later turns each value into
                // that month's last day.
                _lastDate = new DateTime(_lastDate.Year, _lastDate.Month, 1, (dates)[0].Hour, (dates)[0].Minute, (dates)[0].Second, (dates)[0].Millisecond);
                _lastDate = _lastDate.AddMonths((int)_step);
                break;
            case DateUnit.Year:
                _step = dates.Count > 1 ? (_lastDate.Year - previousDate.Year) : 1;
                ApplyDirection((object)(dates)[0], options.IsForward, useDateTime);
                _lastDate = new DateTime(_lastDate.Year, _lastDate.Month, _lastDate.Day, (dates)[0].Hour, (dates)[0].Minute, (dates)[0].Second, (dates)[0].Millisecond);
                _lastDate = _lastDate.AddYears((int)_step);
                break;
            case DateUnit.Time:
                break;
        }
    }

    public DateSeriesFiller(FarPoint.Win.Spread.SheetView sheet, System.Collections.Generic.List<System.TimeSpan> times, System.Collections.Generic.List<System.Drawing.Point> cells, FillOptions options, bool flag) : base(sheet, cells, flag, options)
    {
        _options = options;
        var unit = options.Unit;
        if (unit == DateUnit.Time)
        {
            _lastTime = (times)[(times).Count - 1];
            TimeSpan previousTime = times.Count > 1 ? (times)[(times).Count - 2] : TimeSpan.MinValue;
            // Difference of the last two times, or one hour when there is a single seed.
            _timeStep = times.Count > 1 ? _lastTime - previousTime : new TimeSpan(1, 0, 0);
            ApplyDirection((object)(times)[0], options.IsForward, _useDateTime);
            _lastTime = _lastTime.Add(_timeStep);
        }
    }

    /// <summary>
    /// Acts only on backward fills. It flips the step's sign and makes the first seed the base,
    /// which the caller then steps once more, so the series starts just before the first seed.
    /// </summary>
    private void ApplyDirection(object first, bool forward, bool asDateTime)
    {
        if (!forward)
        {
            if (_options.Unit != DateUnit.Time)
            {
                _step = -_step;
                _lastDate = (DateTime)first;
            }
            else
            {
                _timeStep = -_timeStep;
                _lastTime = (TimeSpan)first;
            }
        }
    }

    public override object GetSeriesValue(int index)
    {
        // Offset in the fill unit. The calendar units below cast it to int, which drops any
        // fraction, while DateUnit.Date uses it whole.
        var offset = index * _step;
        var unit = _options.Unit;
        switch (unit)
        {
            case DateUnit.Hour:
                var date = _lastDate.AddHours((int)offset);
                return ToResult(date);
            case DateUnit.Day:
                date = _lastDate.AddDays((int)offset);
                return ToResult(date);
            case DateUnit.Month:
                date = _lastDate.AddMonths((int)offset);
                return ToResult(date);
            case DateUnit.MonthEnd:
                date = _lastDate.AddMonths((int)offset);
                // The first of a month plus one month minus one day is that month's last day: a
                // March anchor gives the 31st.
                date = date.AddMonths(1).AddDays(-1);
                return ToResult(date);
            case DateUnit.Year:
                date = _lastDate.AddYears((int)offset);
                return ToResult(date);
            case DateUnit.Date:
                var oaDate = _lastDate.ToOADate() + offset;
                date = DateTime.FromOADate(oaDate);
                return ToResult(date);
            case DateUnit.Time:
                // Scales the step in ticks: index 2 with a 30-minute step adds one hour.
                var timeOffset = TimeSpan.FromTicks(_timeStep.Ticks * index);
                var time = _lastTime.Add(timeOffset);
                return time;
        }
        // Units not handled above defer to the base class.
        return base.GetSeriesValue(index);
    }

    /// <summary>
    /// When _useDateTime is false, returns the OLE Automation double, so noon on a day becomes that
    /// day's serial plus 0.5.
    /// </summary>
    private object ToResult(DateTime value)
    {
        if (!_useDateTime)
        {
            return value.ToOADate();
        }
        return value;
    }
}
