/*
 * Checks CalcHelper.TryToDate on worksheet serials: 1 is 1 Jan 1900, 0 is 1 Jan 1904 in the 1904
 * system, a fraction adds the time of day, and a negative or very large serial fails.
 */
using System;
using GrapeCity.CalcEngine;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Worksheet serial dates as the pivot filter dialogs read them.</summary>
    public class CalcHelperRules
    {
        [Fact]
        public void SerialsCountFromTheWorksheetEpochs()
        {
            Assert.True(CalcHelper.TryToDate(1, false, false, out var first));
            Assert.Equal(new DateTime(1900, 1, 1), first);
            // Serial 61 lands on 1 March 1900, and .5 adds twelve hours.
            Assert.True(CalcHelper.TryToDate(61.5, false, false, out var march));
            Assert.Equal(new DateTime(1900, 3, 1, 12, 0, 0), march);
            Assert.True(CalcHelper.TryToDate(0, true, false, out var epoch1904));
            Assert.Equal(new DateTime(1904, 1, 1), epoch1904);
            Assert.False(CalcHelper.TryToDate(-1, false, false, out _));
            Assert.False(CalcHelper.TryToDate(3e6, false, false, out _));
        }
    }
}
