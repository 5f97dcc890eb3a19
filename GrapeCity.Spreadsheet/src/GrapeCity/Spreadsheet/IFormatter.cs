namespace GrapeCity.Spreadsheet
{
    /// <summary>Turns cell values into the text a number format shows, and typed text back into values.</summary>
    public interface IFormatter
    {
        string FormatString { get; }

        /// <summary>The value as shown (numbers and dates by the format, text as it is, errors as #...!).</summary>
        string Format(object value);

        /// <summary>The value typed text stands for: a number, percentage, date, TRUE/FALSE, an error, or the text itself.</summary>
        object Parse(string text);

        bool IsGeneral();
    }
}
