/*
 * Checks that a bar series bound to plain lists writes through: setting a value or a category name
 * by index changes the bound list itself, and reading the series back gives the written value.
 */
using System.Collections.Generic;
using FarPoint.Win.Chart;
using Xunit;

public class BoundValueTests
{
    [Fact]
    public void ValuesAndNamesWrittenToASeriesBoundToPlainListsReachTheLists()
    {
        List<double> values = new List<double> { 1, 2, 3 };
        List<string> names = new List<string> { "Q1", "Q2", "Q3" };
        BarSeries series = new BarSeries();
        series.Values.DataSource = values;
        series.CategoryNames.DataSource = names;

        series.Values[1] = 5;
        series.CategoryNames[2] = "Q4";

        Assert.Equal(5, values[1]);
        Assert.Equal(5, series.Values[1]);
        Assert.Equal("Q4", names[2]);
        Assert.Equal("Q4", series.CategoryNames[2]);
    }
}
