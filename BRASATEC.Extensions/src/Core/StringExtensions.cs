namespace BRASATEC.Extensions.Core
{
    using System.Globalization;

    public static class StringExtensions
    {
        /// <summary>
        /// Replaces each line break with one space, so "a\r\nb" becomes "a b" and not "a  b"; the
        /// "\r\n" pair must be replaced before the lone characters.
        /// </summary>
        public static string StripReturns(this string str)
        {
            var result = str.Replace("\r\n", " ");
            result = result.Replace("\r", " ");
            result = result.Replace("\n", " ");
            return result;
        }

        /// <summary>
        /// Whether the text is a number in the culture ("1.5" in English, "1,5" in German);
        /// thousands separators are accepted unless switched off.
        /// </summary>
        public static bool IsNumber(this string text, CultureInfo culture, bool allowThousands = true)
        {
            NumberStyles styles = NumberStyles.Float | (allowThousands ? NumberStyles.AllowThousands : NumberStyles.None);
            return double.TryParse(text, styles, culture, out _);
        }
    }
}
