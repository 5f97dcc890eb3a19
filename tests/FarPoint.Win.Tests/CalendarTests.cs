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
        calendar.DateMax = new DateTime(2024, 6, 30);

        calendar.Select(new DateTime(2024, 7, 1), true);
        Assert.Equal(new DateTime(2024, 5, 17), calendar.CurrentDate);

        calendar.DaySelected += (s, e) => e.Cancel = true;
        calendar.Select(new DateTime(2024, 5, 20), true);
        Assert.Equal(new DateTime(2024, 5, 17), calendar.CurrentDate);
    }
}
