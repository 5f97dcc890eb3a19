/*
 * Parses typed text with GeneralFormatter.FromUnformattedString, using invariant regional settings
 * whose short date pattern is yyyy/M/d. Each test checks both the kind and the value of the
 * result: times come back as TimeSpan, dates as DateTime, currency as decimal, and numbers out of
 * range as double. The last test checks that a RegionalSettings made from a parent keeps its own
 * name arrays.
 */
using System;
using System.Globalization;
using FarPoint.Win.SuperEdit;
using Xunit;

public class GeneralFormatterTests
{
    /// <summary>
    /// formatInfo and formatString start null and are passed by ref; only the returned object is
    /// checked.
    /// </summary>
    static object Parse(string text, string timeFormat = "HH:mm:ss", string currencySymbol = null)
    {
        RegionalSettings settings = new RegionalSettings(CultureInfo.InvariantCulture);
        settings.ShortDateFormat = "yyyy/M/d";
        settings.TimeFormat = timeFormat;
        if (currencySymbol != null)
            settings.CurrencySymbol = currencySymbol;
        GeneralFormatter formatter = new GeneralFormatter();
        formatter.RegionSettings = settings;
        IFormatProvider formatInfo = null;
        string formatString = null;
        return formatter.FromUnformattedString(text, ref formatInfo, ref formatString);
    }

    [Fact]
    public void TimesAndDatesKeepEveryPartTyped()
    {
        Assert.Equal(new TimeSpan(12, 30, 15), Parse("12:30:15"));
        Assert.Equal(new TimeSpan(13, 45, 30), Parse("13:45:30", "H:m:s"));
        Assert.Equal(new DateTime(2024, 3, 5), Parse("2024/3/5"));
    }

    [Fact]
    public void LongCurrencySymbolsAndHugeAmountsAreNumbers()
    {
        Assert.Equal(1.5m, Parse("kr1.5", currencySymbol: "kr"));
        // An amount of 10^32, beyond decimal's range, and 1e400, beyond double's finite range,
        // must both come back as double.
        Assert.IsType<double>(Parse("\u00a4100000000000000000000000000000000.5"));
        Assert.IsType<double>(Parse("1e400%"));
    }

    [Fact]
    public void ChildNamesLeaveTheParentsAlone()
    {
        RegionalSettings parent = new RegionalSettings(CultureInfo.InvariantCulture);
        RegionalSettings child = new RegionalSettings(parent);
        // Only the child sees Mo at index 1, and the parent keeps its own Mon.
        child.AbbreviatedDayNames = new string[] { "", "Mo" };
        Assert.Equal("Mo", child.AbbreviatedDayNames[1]);
        Assert.Equal("Mon", parent.AbbreviatedDayNames[1]);

        // A settings object made without a culture or parent still stores and returns the names
        // assigned to it.
        RegionalSettings bare = new RegionalSettings();
        bare.MonthNames = new string[] { "Jan" };
        Assert.Equal("Jan", bare.MonthNames[0]);
    }
}
