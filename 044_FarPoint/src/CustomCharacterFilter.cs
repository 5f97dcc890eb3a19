/*
 * Extends the flag-based text filter so that any character in the filter string that is not a
 * reserved letter, a caret, a backslash or a space is accepted as itself. ParseFormat first moves
 * these literals, and backslash-escaped reserved letters, into the Matching list, then hands what
 * is left to the base parser. MatchAt checks that list before the base rules. When the string
 * holds literals and at most a caret besides, the base rules are skipped and only the listed
 * characters match.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Text filter that also accepts the literal characters written in the filter string.
/// </summary>
internal class CustomCharacterFilter : TextFilter
{
    /// <summary>
    /// The characters that have a meaning in the filter string.
    /// </summary>
    protected static List<char> ReservedChars = new List<char>(new char[] { 'Ａ', 'A', 'ａ', 'a', 'Ｋ', 'K', '９', '9', '＃', '#', '＠', '@', 'Ｂ', 'B', 'Ｘ', 'X', 'Ｊ', 'Ｚ', 'H', 'Ｎ', 'N', 'Ｇ', 'Ｔ' });

    /// <summary>
    /// Created on first read of Matching and cleared at the start of every parse, so literals never
    /// carry over from one filter string to the next.
    /// </summary>
    private List<char> customChars;
    private bool onlyCustomChars;

    /// <summary>
    /// Gets the literal characters that are always accepted.
    /// </summary>
    public new List<char> Matching
    {
        get
        {
            if (this.customChars == null)
            {
                this.customChars = new List<char>();
            }
            return this.customChars;
        }
    }

    protected override void ParseFormat(string format)
    {
        this.onlyCustomChars = false;
        this.Matching.Clear();
        // Example: "9\A-" leaves Matching holding 'A' and '-' and returns "9", which the base
        // parser turns into a narrow digit rule.
        string remaining = this.ExtractCustomChars(format);
        if (this.Matching.Count != 0)
        {
            if (string.IsNullOrEmpty(remaining) || remaining == '^'.ToString())
            {
                // Returning here skips the base parser, so the base flags keep their earlier
                // state; MatchAt never reaches them while this is true.
                this.onlyCustomChars = true;
                return;
            }
        }
        base.ParseFormat(remaining);
    }

    public override bool MatchAt(string inputString, int startIndex, out int frontIndex)
    {
        // A listed literal always matches as one character, even when the base rules would reject
        // it.
        if (this.Matching.Contains(inputString[startIndex]))
        {
            frontIndex = 1;
            return true;
        }
        if (this.onlyCustomChars)
        {
            frontIndex = 1;
            return false;
        }
        return base.MatchAt(inputString, startIndex, out frontIndex);
    }

    /// <summary>
    /// Collects the literal characters of the filter string and returns the remaining filter string.
    /// </summary>
    /// <param name="format">The filter string.</param>
    /// <returns>The filter string without the literal characters.</returns>
    protected virtual string ExtractCustomChars(string format)
    {
        if (string.IsNullOrEmpty(format))
        {
            return format;
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < format.Length; i++)
        {
            char ch = format[i];
            if (ch == '\\')
            {
                if (i == format.Length - 1)
                {
                    throw new System.ArgumentException(SpreadResources.Strings.GetString("Exception.TextFilter.Format.Invalid"));
                }
                // Only a reserved letter may follow a backslash; escaping any other literal, a
                // caret, a backslash, a space or an ideographic space throws.
                if (IsLiteralChar(format[i + 1]) || format[i + 1] == '\u3000' || format[i + 1] == ' ')
                {
                    throw new System.ArgumentException(SpreadResources.Strings.GetString("Exception.TextFilter.Format.Invalid"));
                }
                if (!this.Matching.Contains(format[i + 1]))
                {
                    this.Matching.Add(format[i + 1]);
                }
                // Skips the escaped character so the loop does not examine it again as a reserved
                // letter.
                i++;
            }
            else if (IsLiteralChar(ch))
            {
                if (!this.Matching.Contains(ch))
                {
                    this.Matching.Add(ch);
                }
            }
            else
            {
                builder.Append(ch);
            }
        }
        return builder.ToString();
    }

    private static bool IsLiteralChar(char ch)
    {
        switch (ch)
        {
            case '\\':
            case '^':
            case ' ':
            case '\u3000':
                return false;
        }
        for (int i = 0; i < ReservedChars.Count; i++)
        {
            if (ch == ReservedChars[i])
            {
                return false;
            }
        }
        return true;
    }
}
