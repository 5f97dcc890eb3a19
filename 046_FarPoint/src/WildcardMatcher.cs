using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The wildcard patterns of the grid's filters and text rules, as Excel writes them: * any run of
/// characters, ? any one character, ~ before *, ? or ~ makes it plain. Matching ignores case.
/// </summary>
/// <remarks>
/// In the global namespace, it is the WildcardMatcher the grid's files see (before the worksheet
/// one of GrapeCity.Spreadsheet, which matches a text against a pattern text).
/// </remarks>
internal static class WildcardMatcher
{
    /// <summary>True when a text has a wildcard that is not made plain by ~.</summary>
    internal static bool IsPattern(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '~' && i + 1 < text.Length && IsSpecial(text[i + 1]))
                i++;
            else if (c == '*' || c == '?')
                return true;
        }
        return false;
    }

    private static bool IsSpecial(char c)
    {
        return c == '*' || c == '?' || c == '~';
    }

    /// <summary>The pieces of a pattern text (none for null).</summary>
    internal static SearchFilter[] ToFilters(string pattern)
    {
        var pieces = new List<SearchFilter>();
        if (pattern == null)
            return pieces.ToArray();
        var text = new StringBuilder();
        for (int i = 0; i < pattern.Length; i++)
        {
            char c = pattern[i];
            if (c == '~' && i + 1 < pattern.Length && IsSpecial(pattern[i + 1]))
            {
                text.Append(pattern[++i]);
                continue;
            }
            if (c != '*' && c != '?')
            {
                text.Append(c);
                continue;
            }
            if (text.Length > 0)
            {
                pieces.Add(new SearchFilter(SearchFilter.PieceKind.Text, text.ToString()));
                text.Length = 0;
            }
            pieces.Add(new SearchFilter(c == '*' ? SearchFilter.PieceKind.AnyRun : SearchFilter.PieceKind.AnyChar, null));
        }
        if (text.Length > 0)
            pieces.Add(new SearchFilter(SearchFilter.PieceKind.Text, text.ToString()));
        return pieces.ToArray();
    }

    /// <summary>The pattern text of pieces (plain *, ? and ~ written with ~ before them).</summary>
    internal static string ToPattern(SearchFilter[] pieces)
    {
        var text = new StringBuilder();
        if (pieces != null)
            foreach (SearchFilter piece in pieces)
            {
                if (piece.Kind == SearchFilter.PieceKind.AnyRun)
                    text.Append('*');
                else if (piece.Kind == SearchFilter.PieceKind.AnyChar)
                    text.Append('?');
                else
                    text.Append(Escape(piece.Text));
            }
        return text.ToString();
    }

    /// <summary>
    /// The text of pieces with the wildcards as plain characters (for a pattern whose wildcards
    /// were all made plain, the text it stands for).
    /// </summary>
    internal static string ToText(SearchFilter[] pieces)
    {
        var text = new StringBuilder();
        if (pieces != null)
            foreach (SearchFilter piece in pieces)
            {
                if (piece.Kind == SearchFilter.PieceKind.AnyRun)
                    text.Append('*');
                else if (piece.Kind == SearchFilter.PieceKind.AnyChar)
                    text.Append('?');
                else
                    text.Append(piece.Text);
            }
        return text.ToString();
    }

    /// <summary>True when a whole text matches the pieces (case ignored); no pieces match only an empty text.</summary>
    internal static bool IsMatch(SearchFilter[] pieces, string text)
    {
        if (text == null)
            text = string.Empty;
        if (pieces == null || pieces.Length == 0)
            return text.Length == 0;
        var regex = new StringBuilder("^");
        foreach (SearchFilter piece in pieces)
        {
            if (piece.Kind == SearchFilter.PieceKind.AnyRun)
                regex.Append(".*");
            else if (piece.Kind == SearchFilter.PieceKind.AnyChar)
                regex.Append('.');
            else
                regex.Append(Regex.Escape(piece.Text));
        }
        regex.Append('$');
        return Regex.IsMatch(text, regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
    }

    /// <summary>A plain text as a pattern that matches only it (~ before *, ? and ~).</summary>
    internal static string Escape(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        var result = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            if (IsSpecial(c))
                result.Append('~');
            result.Append(c);
        }
        return result.ToString();
    }

    /// <summary>The plain text a pattern with no live wildcards stands for (the ~ marks removed).</summary>
    internal static string Unescape(string pattern)
    {
        if (string.IsNullOrEmpty(pattern))
            return pattern;
        var result = new StringBuilder(pattern.Length);
        for (int i = 0; i < pattern.Length; i++)
        {
            if (pattern[i] == '~' && i + 1 < pattern.Length && IsSpecial(pattern[i + 1]))
                i++;
            result.Append(pattern[i]);
        }
        return result.ToString();
    }
}
