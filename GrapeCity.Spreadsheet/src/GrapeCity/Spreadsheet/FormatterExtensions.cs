namespace GrapeCity.Spreadsheet
{
    /// <summary>The short forms callers use on any <see cref="IFormatter"/>.</summary>
    public static class FormatterExtensions
    {
        /// <summary>The text of a value formatted without options.</summary>
        public static string Format(this IFormatter formatter, object value) => formatter.Format(value, FormatOptions.None).Text;

        /// <summary>The value typed text stands for.</summary>
        public static object Parse(this IFormatter formatter, string text) => formatter.ParseText(text);
    }
}
