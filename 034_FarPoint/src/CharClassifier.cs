using System.Globalization;

/// <summary>
/// Character classes the text layout splits words and decides directions by.
/// </summary>
internal static class CharClassifier
{
	/// <summary>
	/// Decimal digit.
	/// </summary>
	internal static bool IsDigit(char c)
	{
		return char.IsDigit(c);
	}

	/// <summary>
	/// Strong left-to-right character: a letter of a script written left to right.
	/// </summary>
	internal static bool IsStrongLeftToRight(char c)
	{
		return char.IsLetter(c) && !IsStrongRightToLeft(c);
	}

	/// <summary>
	/// Arabic script character (letters, Arabic-Indic digits and marks).
	/// </summary>
	internal static bool IsArabic(char c)
	{
		return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
	}

	/// <summary>
	/// Strong right-to-left character: Hebrew, Arabic, Syriac, Thaana and their presentation
	/// forms.
	/// </summary>
	internal static bool IsStrongRightToLeft(char c)
	{
		return (c >= '\u0590' && c <= '\u07BF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
	}

	/// <summary>
	/// Wide character: East Asian ideographs, kana, Hangul and full-width forms.
	/// </summary>
	internal static bool IsWide(char c)
	{
		return (c >= '\u1100' && c <= '\u115F') || (c >= '\u2E80' && c <= '\uA4CF') || (c >= '\uAC00' && c <= '\uD7A3')
			|| (c >= '\uF900' && c <= '\uFAFF') || (c >= '\uFE30' && c <= '\uFE4F') || (c >= '\uFF00' && c <= '\uFF60') || (c >= '\uFFE0' && c <= '\uFFE6');
	}

	/// <summary>
	/// Symbol (math, currency, modifier and other symbols).
	/// </summary>
	internal static bool IsSymbol(char c)
	{
		return char.IsSymbol(c);
	}
}
