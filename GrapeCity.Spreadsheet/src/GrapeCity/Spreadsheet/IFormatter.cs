using System;
using System.Globalization;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Turns cell values into the text a number format shows, reads typed text back, and tells what the format contains.</summary>
    public interface IFormatter
    {
        string FormatCode { get; }

        CultureInfo Culture { get; }

        /// <summary>The number of sections (positive;negative;zero;text) of the format.</summary>
        int SectionCount { get; }

        FormatResult Format(object value, FormatOptions options);

        FormatResult Format(double value, FormatOptions options);

        FormatResult Format(string value, FormatOptions options);

        FormatResult Format(bool value, FormatOptions options);

        FormatResult Format(DateTime value, FormatOptions options);

        FormatResult Format(TimeSpan value, FormatOptions options);

        /// <summary>Reads <paramref name="input"/> as the value it stands for (number, date, TRUE/FALSE, error, or the text itself).</summary>
        object ParseText(string input);

        /// <summary>True when <paramref name="input"/> can be read as a value under <paramref name="mode"/>.</summary>
        bool Parse(string input, NumberFormatConvertMode mode);

        bool ContainsCurrencyFormat(int section);

        bool ContainsGroupSeparator(int section);

        bool ContainsNumberFormat(int section);

        bool ContainsPercentage(int section);

        bool ContainsScientificFormat(int section);

        int GetDecimalPartLength(int section);

        bool ContainsDateFormat();

        bool ContainsTimeFormat();

        bool ContainsDateTimeFormat();

        bool ContainsFraction();

        bool IsDateGeneral();

        /// <summary>True when the format is "General" (or empty).</summary>
        bool IsGeneral();

        bool IsExportCustomizable();

        bool IsFormattedAsNumeric(double value);

        bool IsFormattedAsText(double value);

        bool IsFormattedAsText(object value);

        bool IsFormattedColorForNegativeValues();

        bool IsFormattedWithDBNum();

        bool IsFormattedWithParenthesesForPositiveValues();
    }
}
