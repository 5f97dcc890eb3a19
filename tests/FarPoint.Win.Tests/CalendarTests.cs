/*
 * Tests for the VelnoRex calendar and its month, weekday and year elements. The calendar tests
 * pick days through Select or CurrentDate, then check CurrentDate, SelectedDates and the
 * DaySelected event, including a date past DateMax and a handler that cancels. The element tests
 * check that Clone keeps custom month names, the first day of week and the registered listeners,
 * and that month listeners see the previous month or, by returning 1, keep the old one.
 */
using System;
using FarPoint.PluginCalendar.WinForms;
using Xunit;

/// <summary>
/// Needs a display: run under xvfb-run -a.
/// </summary>
public class CalendarTests
{
    [Fact]
    public void SelectingADayShowsItsMonthAndRaisesDaySelected()
    {
        VelnoRex calendar = new VelnoRex();
        DateTime reported = DateTime.MinValue;
        calendar.DaySelected += (s, e) => reported = e.SelectedDate;

        calendar.Select(new DateTime(2024, 5, 17), true);

        Assert.Equal(new DateTime(2024, 5, 17), calendar.CurrentDate);
        Assert.Equal(new DateTime(2024, 5, 17), reported);
        Assert.Contains(new DateTime(2024, 5, 17), calendar.SelectedDates.ToArray());
    }

    [Fact]
    public void DaysOutsideTheRangeOrVetoedAreNotSelected()
    {
        VelnoRex calendar = new VelnoRex();
        calendar.Select(new DateTime(2024, 5, 17), true);
        // DateMax is set after May 17 is already selected, so that date stays current and July 1
        // falls one day past the limit.
        calendar.DateMax = new DateTime(2024, 6, 30);

        calendar.Select(new DateTime(2024, 7, 1), true);
        Assert.Equal(new DateTime(2024, 5, 17), calendar.CurrentDate);

        // A handler that sets Cancel vetoes the selection, so CurrentDate keeps May 17.
        calendar.DaySelected += (s, e) => e.Cancel = true;
        calendar.Select(new DateTime(2024, 5, 20), true);
        Assert.Equal(new DateTime(2024, 5, 17), calendar.CurrentDate);
    }

    [Fact]
    public void SettingTheCurrentDateInMultiSelectAddsItToTheSelection()
    {
        VelnoRex calendar = new VelnoRex();
        calendar.MultiSelect = true;

        calendar.CurrentDate = new DateTime(2024, 5, 17);

        Assert.Contains(new DateTime(2024, 5, 17), calendar.SelectedDates.ToArray());
    }

    [Fact]
    public void CopiesOfCalendarElementsKeepTheirSettings()
    {
        MonthElement month = new MonthElement();
        // This wraps within 1 to 12 and always differs from the current month: 5 gives 6, and 12
        // gives 1.
        int other = month.Month % 12 + 1;
        month.SetMonthName(other, "Custom");
        month.Month = other;
        MonthElement monthCopy = (MonthElement)month.Clone();
        Assert.Equal("Custom", monthCopy.Text);
        // Changing the copy's name must leave the original's table untouched, which shows the
        // clone does not share it.
        monthCopy.SetMonthName(other, "Changed");
        Assert.Equal("Custom", month.GetMonthName(other));

        WeekdaysElement weekdays = new WeekdaysElement();
        // Adding 3 modulo 7 moves off the default day, such as Sunday (0) to Wednesday (3), so the
        // clone check is not passing on defaults.
        weekdays.FirstDayOfWeek = (DayOfWeek)(((int)weekdays.FirstDayOfWeek + 3) % 7);
        Assert.Equal(weekdays.FirstDayOfWeek, ((WeekdaysElement)weekdays.Clone()).FirstDayOfWeek);

        YearElement year = new YearElement();
        year.AddYearChangingNotify(new Listener());
        year.AddYearChangingNotify(new Listener());
        Assert.Equal(2, ((YearElement)year.Clone()).YearChangingNotifyList.Count);
    }

    [Fact]
    public void MonthChangeReportsThePreviousMonthAndAVetoPutsItBack()
    {
        MonthElement month = new MonthElement();
        int start = month.Month;
        Listener listener = new Listener();
        month.AddMonthChangingNotify(listener);
        month.AddMonthChangedNotify(listener);

        month.Month = start % 12 + 1;
        Assert.Equal(start, listener.PreviousMonth);

        MonthElement vetoed = new MonthElement();
        // A listener that returns 1 from MonthChangingNotify blocks the change.
        vetoed.AddMonthChangingNotify(new Listener { Veto = true });
        vetoed.Month = start % 12 + 1;
        Assert.Equal(start, vetoed.Month);
    }

    /// <summary>
    /// The Veto flag sets what MonthChangingNotify returns, and PreviousMonth records what
    /// MonthChangedNotify was given.
    /// </summary>
    private sealed class Listener : IMonthChangingNotify, IMonthChangedNotify, IYearChangingNotify
    {
        public bool Veto;
        public int PreviousMonth;

        public int MonthChangingNotify(object o, int newMonth, int previousMonth)
        {
            return Veto ? 1 : 0;
        }

        public void MonthChangedNotify(object o, int newMonth, int previousMonth)
        {
            PreviousMonth = previousMonth;
        }

        public int YearChangingNotify(object o, int newYear, int previousYear)
        {
            return 0;
        }
    }
}
