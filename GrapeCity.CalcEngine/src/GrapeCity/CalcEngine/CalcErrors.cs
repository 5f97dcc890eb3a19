using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Text forms of the error values, both ways.
    /// </summary>
    public static class CalcErrors
    {
        private static readonly string[] texts = { "", "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A", "#GETTING_DATA", "#SPILL!", "#CALC!" };

        public static string ToText(CalcError error)
        {
            int i = (int)error;
            return i >= 0 && i < texts.Length ? texts[i] : string.Empty;
        }

        /// <summary>Parses an error literal such as "#DIV/0!" (case-insensitive); false for any other text.</summary>
        public static bool TryParse(string text, out CalcError error)
        {
            error = CalcError.None;
            if (string.IsNullOrEmpty(text) || text[0] != '#')
                return false;
            for (int i = 1; i < texts.Length; i++)
            {
                if (string.Equals(texts[i], text.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    error = (CalcError)i;
                    return true;
                }
            }
            return false;
        }
    }
}
