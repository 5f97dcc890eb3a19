namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// How a block is filled from its source, numbered as the grid passes them (its drag-fill menu: 1 copy, 2 series,
    /// 3 formatting only, 4 without formatting, 12 series without formatting) and the Fill Series dialog.
    /// </summary>
    public enum AutoFillType
    {
        /// <summary>Series of numbers (two or more), dates and numbered texts; copies of the rest; formats copied.</summary>
        AutoFill = 0,
        /// <summary>The source repeated: values, formulas and formats.</summary>
        FillCopy = 1,
        /// <summary>Series of numbers (a single one counts on by 1), dates and numbered texts; formats copied.</summary>
        Series = 2,
        /// <summary>Only the formats of the source repeated.</summary>
        FillFormats = 3,
        /// <summary>Values and formulas of the source repeated, without formats.</summary>
        FillValues = 4,
        FillDays = 5,
        FillWeekdays = 6,
        FillMonths = 7,
        FillYears = 8,
        LinearTrend = 9,
        GrowthTrend = 10,
        /// <summary>A series (as <see cref="Series"/>) without formats.</summary>
        SeriesValues = 12,
    }
}
