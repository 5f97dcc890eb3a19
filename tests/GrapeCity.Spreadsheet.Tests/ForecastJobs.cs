using System.Globalization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Create Forecast Sheet as its dialog runs it, and the FORECAST.ETS functions its sheet is written with.</summary>
    public class ForecastJobs
    {
        private static readonly double[] pattern = { 5, -1, -5, 1 };

        // A rising series with a season of four points.
        private static double Sales(int t) => 10 + 2 * t + pattern[(t - 1) % 4];

        private static Worksheet SeasonalSheet()
        {
            var sheet = new WorkbookSet(CultureInfo.InvariantCulture).Workbooks.Add().Worksheets[0];
            sheet.SetValue(0, 0, "Month");
            sheet.SetValue(0, 1, "Sales");
            for (int t = 1; t <= 12; t++)
            {
                sheet.SetValue(t, 0, (double)t);
                sheet.SetValue(t, 1, Sales(t));
            }
            return sheet;
        }

        [Fact]
        public void ForecastSheetContinuesASeasonalSeries()
        {
            var sheet = SeasonalSheet();
            var book = sheet.Workbook;
            // As the dialog's Create: start at the last point, end four points later, season detected, bounds and statistics.
            var command = new CreateForecastSheetCommand(book, CalcHelper.ToDate(12, false, false), CalcHelper.ToDate(16, false, false),
                new WorksheetReference(sheet, 0, 1, 12, 1), new WorksheetReference(sheet, 0, 0, 12, 0), 1, true, AggregateFunction.Average, 0.95, true, true);
            Assert.True(command.Execute().Success);
            var forecast = book.ActiveSheet;
            Assert.NotSame(sheet, forecast);
            Assert.Equal("Forecast(Sales)", forecast.GetValue(0, 2));
            Assert.Equal(Sales(12), forecast.GetValue(12, 2));
            for (int t = 13; t <= 16; t++)
            {
                Assert.Equal((double)t, forecast.GetValue(t, 0));
                Assert.StartsWith("=FORECAST.ETS(", forecast.GetFormula(t, 2));
                double f = (double)forecast.GetValue(t, 2);
                Assert.Equal(Sales(t), f, 6);
                Assert.InRange(f, (double)forecast.GetValue(t, 3), (double)forecast.GetValue(t, 4));
            }
            Assert.Equal("Alpha", forecast.GetValue(1, 6));
            Assert.IsType<double>(forecast.GetValue(1, 7));

            command.Undo();
            Assert.Same(sheet, book.ActiveSheet);
            Assert.Equal(1, book.Worksheets.Count);
        }

        [Fact]
        public void EtsFunctionsReadTheTimelineAsTheyAreDefined()
        {
            var sheet = SeasonalSheet();
            string data = "B2:B13,A2:A13";
            string[] formulas =
            {
                "FORECAST.ETS.SEASONALITY(" + data + ")",
                "FORECAST.ETS.STAT(" + data + ",8)",
                "FORECAST.ETS(14," + data + ",4)",
                "FORECAST.ETS(14," + data + ",0)",
                "FORECAST.ETS.CONFINT(14,B2:B12,A2:A12,0.9)",
                "FORECAST.ETS(14,B2:B13,A2:A12)",
                "FORECAST.ETS(5," + data + ")",
                "FORECAST.ETS(14," + data + ",1,1,8)",
            };
            for (int i = 0; i < formulas.Length; i++)
                sheet.SetFormula(i, 4, formulas[i]);
            Assert.Equal(4.0, sheet.GetValue(0, 4));
            Assert.Equal(1.0, sheet.GetValue(1, 4));
            Assert.Equal(Sales(14), (double)sheet.GetValue(2, 4), 6);
            // Without a season the forecast misses the season's deviation.
            Assert.NotEqual(Sales(14), (double)sheet.GetValue(3, 4), 1);
            Assert.True((double)sheet.GetValue(4, 4) >= 0);
            // Values and timeline of different sizes; a target before the end; an aggregation out of range.
            Assert.Equal(CalcError.NotAvailable, sheet.GetValue(5, 4));
            Assert.Equal(CalcError.Number, sheet.GetValue(6, 4));
            Assert.Equal(CalcError.Number, sheet.GetValue(7, 4));

            // Values of one time are aggregated (average), a missing time is completed; an uneven step has no forecast.
            sheet.SetValue(3, 1, Sales(3) - 2);
            sheet.SetValue(14, 0, 3.0);
            sheet.SetValue(14, 1, Sales(3) + 2);
            sheet.SetFormula(8, 4, "FORECAST.ETS(14,B2:B15,A2:A15,4)");
            Assert.Equal(Sales(14), (double)sheet.GetValue(8, 4), 6);
            sheet.SetValue(5, 0, null);
            Assert.IsType<double>(sheet.GetValue(8, 4));
            sheet.SetValue(3, 0, 2.5);
            Assert.Equal(CalcError.Number, sheet.GetValue(8, 4));
        }
    }
}
