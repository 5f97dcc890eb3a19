/*
 * Turns a wildcard pattern into an anchored, case-insensitive regular expression and tests text
 * against it; IsPattern tells whether a pattern holds wildcards at all.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Matches text against spreadsheet wildcards: * any run, ? any one character, ~ escapes the next; case is ignored.</summary>
    public static class WildcardMatcher
    {
        /// <summary>True when the pattern holds an unescaped * or ?.</summary>
        public static bool IsPattern(string pattern)
        {
            if (pattern == null) return false;
            for (int i = 0; i < pattern.Length; i++)
            {
                // A tilde skips the character after it, so "~*" alone is not a pattern.
                if (pattern[i] == '~') { i++; continue; }
                if (pattern[i] == '*' || pattern[i] == '?') return true;
            }
            return false;
        }

        /// <summary>
        /// Null text is matched as empty, and a new regex is built on each call.
        /// </summary>
        public static bool IsMatch(string text, string pattern) => ToRegex(pattern).IsMatch(text ?? string.Empty);

        internal static Regex ToRegex(string pattern)
        {
            var sb = new StringBuilder("^");
            pattern = pattern ?? string.Empty;
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                // A tilde escapes only when a character follows it; a trailing tilde is kept as a
                // literal. For example, "a~*b?" becomes ^a\*b.$
                if (c == '~' && i + 1 < pattern.Length) sb.Append(Regex.Escape(pattern[++i].ToString()));
                else if (c == '*') sb.Append(".*");
                else if (c == '?') sb.Append('.');
                else sb.Append(Regex.Escape(c.ToString()));
            }
            sb.Append('$');
            // Singleline lets * and ? match line breaks; ^ and $ make the match cover the whole
            // text.
            return new Regex(sb.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }
    }
}
