/*
 * Applies one typed character (PendingChar) to a short masked field and works out the field's new
 * text. The field can be a two-digit month, day, hour, minute or second, a fixed-length run of
 * digits, or a word picked from a list of options. The caller sets PendingChar, Text and Position,
 * calls one TryEnter, TryAutoComplete or TryMatchPair method, then reads Result, FilledLength and
 * IsComplete. A return of 1 means Result was written; 0 or 2 means it was not, though Text may
 * already have been cut to the field width. The static helpers do the case-insensitive prefix
 * matching that the list methods rely on.
 */
using System.Globalization;
using System.Text;

internal class MaskedEntryParser
{
	/// <summary>
	/// The keystroke being applied; the digit rules compare it as a char, so '0' to '9' order by
	/// character code.
	/// </summary>
	private char pendingChar;

	private string text;

	/// <summary>
	/// Caret index in Text; the two-digit methods treat 0 as the first digit and any other value as
	/// the second, and the WithZero, second and digit-run methods give up at or beyond the field
	/// width.
	/// </summary>
	private int position;

	private string result;

	/// <summary>
	/// Characters counted as typed after an accepted key; it can be 0 when a '0' only left a
	/// placeholder digit, and it can be shorter than Result when a list entry is shown in full.
	/// </summary>
	private int filledLength;

	/// <summary>
	/// The methods here only ever set this to true, so the flag carries over when one instance
	/// handles several keys.
	/// </summary>
	private bool isComplete;

	/// <summary>
	/// Set when '0' is typed first in a month or day WithZero field; the next non-zero first digit
	/// then ends the field as a single digit.
	/// </summary>
	private bool leadingZero;

	public char PendingChar
	{
		get
		{
			return this.pendingChar;
		}
		set
		{
			this.pendingChar = value;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	public int Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}

	public string Result
	{
		get
		{
			return this.result;
		}
		set
		{
			this.result = value;
		}
	}

	public int FilledLength
	{
		get
		{
			return this.filledLength;
		}
		set
		{
			this.filledLength = value;
		}
	}

	public bool IsComplete
	{
		get
		{
			return this.isComplete;
		}
		set
		{
			this.isComplete = value;
		}
	}

	public bool LeadingZero
	{
		get
		{
			return this.leadingZero;
		}
		set
		{
			this.leadingZero = value;
		}
	}

	/// <summary>
	/// Returns the 1-based index of the first option that prefix-matches value, or 0 when none
	/// does; matchCount receives how many options matched in all.
	/// </summary>
	public static int FindFirstMatch(string value, string[] options, out int matchCount, bool truncate)
	{
		int index;
		int result = 0;
		int matches = 0;
		matchCount = 0;
		// An empty first option also stops the search, because its length would be the truncation
		// width.
		if (options == null || options.Length == 0 || options[0].Length == 0)
		{
			return 0;
		}
		string text = value;
		if (truncate)
		{
			// Truncation limits value to the first option's width, so with options {"ab", "abcd"}
			// the value "abxx" becomes "ab" and matches both.
			int length = options[0].Length;
			if (value.Length > length)
			{
				text = value.Substring(0, length);
			}
		}
		int count = options.Length;
		for (index = 0; index < count; index++)
		{
			if (MaskedEntryParser.ComparePrefix(text, options[index]) == 0)
			{
				matches++;
				if (matches == 1)
				{
					result = index;
				}
			}
		}
		matchCount = matches;
		if (matches == 0)
		{
			return 0;
		}
		// The index is 1-based so that 0 can mean no match; for {"Jan", "Jun", "Jul"} and "ju",
		// matchCount is 2 and the result is 2.
		return result + 1;
	}

	/// <summary>
	/// Compares case-insensitively over the shorter length only, so 0 means one string is a prefix
	/// of the other; "ma" against "March" gives 0, and "mb" gives 'B' - 'A' = 1.
	/// </summary>
	public static int ComparePrefix(string first, string second)
	{
		int firstLength = ((first != null) ? first.Length : 0);
		int secondLength = ((second != null) ? second.Length : 0);
		int index = 0;
		// When either string is null or empty, the result is the length difference, so an empty
		// value never matches a non-empty option and two empty strings are equal.
		if (firstLength == 0 || secondLength == 0)
		{
			return firstLength - secondLength;
		}
		while (index < firstLength && index < secondLength)
		{
			int difference = char.ToUpper(first[index], CultureInfo.InvariantCulture) - char.ToUpper(second[index], CultureInfo.InvariantCulture);
			if (difference != 0)
			{
				return difference;
			}
			index++;
		}
		return 0;
	}

	/// <summary>
	/// Returns 0 if first matches, else 1 if second does, else -1; when both match, first wins and
	/// matchCount is 2.
	/// </summary>
	public static int MatchEitherOption(string value, string first, string second, out int matchCount)
	{
		int index = -1;
		int matches = 0;
		if (first == null || second == null || first.Length == 0 || second.Length == 0)
		{
			matchCount = 0;
			return -1;
		}
		if (MaskedEntryParser.ComparePrefix(value, first) == 0)
		{
			matches++;
			index = 0;
		}
		if (MaskedEntryParser.ComparePrefix(value, second) == 0)
		{
			matches++;
			if (index == -1)
			{
				index = 1;
			}
		}
		matchCount = matches;
		return index;
	}

	/// <summary>
	/// Two-digit month with the second digit capped at maxSecondDigit (12, or 13 when allowed);
	/// returns 1 with Result set, or 0 when the second digit can't follow the first.
	/// </summary>
	public int TryEnterMonth(bool allowThirteen)
	{
		char maxSecondDigit = (allowThirteen ? '3' : '2');
		if (this.text != null && this.text.Length > 2)
		{
			// This cut is stored back into Text, so it stays even when the method returns 0.
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		if (this.position == 0)
		{
			// A digit above '1' can't start a two-digit month, so it is written as "0d" and ends
			// the field; '5' gives "05".
			if (this.pendingChar > '1')
			{
				if (stringBuilder.Length < 2)
				{
					// Growing a StringBuilder's Length pads it with '\0' characters.
					stringBuilder.Length = 2;
				}
				stringBuilder[0] = '0';
				stringBuilder[1] = this.pendingChar;
				this.filledLength = 2;
				this.isComplete = true;
			}
			else
			{
				if (stringBuilder.Length < 1)
				{
					stringBuilder.Length = 1;
				}
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				// Keeps an existing second digit valid after the first one changes: "00" turns
				// into "01", and "1x" is capped at the maximum. A null text has no second digit
				// to keep.
				if (this.text != null && this.text.Length == 2)
				{
					if (this.pendingChar == '0' && stringBuilder[1] == '0')
					{
						stringBuilder[1] = '1';
					}
					else if (this.pendingChar == '1' && stringBuilder[1] > maxSecondDigit)
					{
						stringBuilder[1] = maxSecondDigit;
					}
				}
			}
		}
		else
		{
			// Rejects a first digit above '1', "00" and, for example, "13" unless allowThirteen is
			// set.
			if (stringBuilder[0] > '1' || (stringBuilder[0] == '0' && this.pendingChar == '0') || (stringBuilder[0] == '1' && this.pendingChar > maxSecondDigit))
			{
				return 0;
			}
			if (stringBuilder.Length < 2)
			{
				stringBuilder.Length = 2;
			}
			stringBuilder[1] = this.pendingChar;
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Month entry that also allows a single-digit month; returns 1 with Result set, or 2 when the
	/// caret is past the field or the second digit is out of range.
	/// </summary>
	public int TryEnterMonthWithZero(bool allowThirteen)
	{
		char maxSecondDigit = (allowThirteen ? '3' : '2');
		if (this.position >= 2)
		{
			return 2;
		}
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		int length = stringBuilder.Length;
		if (this.position == 0)
		{
			// '2' to '9' alone is already a whole month, so Text shrinks to that one digit.
			if (this.pendingChar >= '2')
			{
				stringBuilder.Length = 1;
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				this.isComplete = true;
			}
			else if (this.pendingChar == '0')
			{
				// A leading '0' leaves a placeholder with FilledLength 0: empty text becomes "1",
				// "12" becomes "2" and "10" becomes "0" and then "1". A one-character text stays
				// as it is.
				if (length == 0)
				{
					stringBuilder.Append('1');
					this.filledLength = 0;
				}
				else if (length == 2)
				{
					stringBuilder.Remove(0, 1);
					if (stringBuilder[0] == '0')
					{
						stringBuilder[0] = '1';
					}
					this.filledLength = 0;
				}
				this.leadingZero = true;
			}
			else if (this.leadingZero)
			{
				stringBuilder.Length = 1;
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				this.isComplete = true;
			}
			else if (length == 0)
			{
				stringBuilder.Append('1');
				this.filledLength = 1;
			}
			else if (length == 1)
			{
				// An existing single digit becomes the second digit when it fits: "2" becomes "12"
				// and "5" becomes "1".
				if (stringBuilder[0] > maxSecondDigit)
				{
					stringBuilder[0] = '1';
				}
				else
				{
					stringBuilder.Insert(0, '1');
				}
				this.filledLength = 1;
			}
			else
			{
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
			}
		}
		else if (length == 1)
		{
			// With one digit present, the caret beyond it may only add a second digit after a '0'
			// or '1'.
			if (stringBuilder[0] > '1' || this.pendingChar > maxSecondDigit)
			{
				return 2;
			}
			stringBuilder.Append(this.pendingChar);
			this.filledLength = 2;
			this.isComplete = true;
		}
		else
		{
			// With two digits present, only the new second digit is checked.
			if (this.pendingChar > maxSecondDigit)
			{
				return 2;
			}
			stringBuilder[1] = this.pendingChar;
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Two-digit day up to 31, built the same way as TryEnterMonth; '4' becomes "04", "00" turns
	/// into "01" and "3x" is capped to "31".
	/// </summary>
	public int TryEnterDay()
	{
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		if (this.position == 0)
		{
			if (this.pendingChar > '3')
			{
				if (stringBuilder.Length < 2)
				{
					stringBuilder.Length = 2;
				}
				stringBuilder[0] = '0';
				stringBuilder[1] = this.pendingChar;
				this.filledLength = 2;
				this.isComplete = true;
			}
			else
			{
				if (stringBuilder.Length < 1)
				{
					stringBuilder.Length = 1;
				}
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				if (this.text != null && this.text.Length == 2)
				{
					if (this.pendingChar == '0' && stringBuilder[1] == '0')
					{
						stringBuilder[1] = '1';
					}
					else if (this.pendingChar == '3' && stringBuilder[1] > '1')
					{
						stringBuilder[1] = '1';
					}
				}
			}
		}
		else
		{
			// Rejects a first digit above '3', "00" and "32" to "39".
			if (stringBuilder[0] > '3' || (stringBuilder[0] == '0' && this.pendingChar == '0') || (stringBuilder[0] == '3' && this.pendingChar > '1'))
			{
				return 0;
			}
			if (stringBuilder.Length < 2)
			{
				stringBuilder.Length = 2;
			}
			stringBuilder[1] = this.pendingChar;
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Day entry that allows a single digit, with the same 1 and 2 return codes and '0' handling as
	/// TryEnterMonthWithZero.
	/// </summary>
	public int TryEnterDayWithZero()
	{
		if (this.position >= 2)
		{
			return 2;
		}
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		int length = stringBuilder.Length;
		if (this.position == 0)
		{
			// '4' to '9' cannot start a two-digit day, so it ends the field alone.
			if (this.pendingChar >= '4')
			{
				stringBuilder.Length = 1;
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				this.isComplete = true;
			}
			else if (this.pendingChar == '0')
			{
				if (length == 0)
				{
					stringBuilder.Append('1');
					this.filledLength = 0;
				}
				else if (length == 2)
				{
					stringBuilder.Remove(0, 1);
					if (stringBuilder[0] == '0')
					{
						stringBuilder[0] = '1';
					}
					this.filledLength = 0;
				}
				this.leadingZero = true;
			}
			else if (this.leadingZero)
			{
				stringBuilder.Length = 1;
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				this.isComplete = true;
			}
			else if (length == 0)
			{
				stringBuilder.Append(this.pendingChar);
				this.filledLength = 1;
			}
			else
			{
				if (length == 1)
				{
					// The typed digit goes in front of an existing single digit; if the result
					// passes 31 it is cut back, so "7" with '3' gives "37" and then "3".
					stringBuilder.Insert(0, this.pendingChar);
				}
				else
				{
					stringBuilder[0] = this.pendingChar;
				}
				if (this.pendingChar == '3' && stringBuilder[1] > '1')
				{
					stringBuilder.Length = 1;
				}
				this.filledLength = 1;
			}
		}
		else
		{
			// Rejects a second digit after a first digit of '4' or more, and "32" to "39".
			if (stringBuilder[0] >= '4' || (stringBuilder[0] == '3' && this.pendingChar >= '2'))
			{
				return 2;
			}
			if (length == 1)
			{
				stringBuilder.Append(this.pendingChar);
			}
			else
			{
				stringBuilder[1] = this.pendingChar;
			}
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Two-digit hour from 00 to 23; '3' becomes "03". When '2' replaces the first digit of "19",
	/// the second digit is capped to give "23".
	/// </summary>
	public int TryEnterHour()
	{
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		if (this.position == 0)
		{
			if (this.pendingChar > '2')
			{
				if (stringBuilder.Length < 2)
				{
					stringBuilder.Length = 2;
				}
				stringBuilder[0] = '0';
				stringBuilder[1] = this.pendingChar;
				this.filledLength = 2;
				this.isComplete = true;
			}
			else
			{
				if (stringBuilder.Length < 1)
				{
					stringBuilder.Length = 1;
				}
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				if (this.text != null && this.text.Length == 2 && this.pendingChar == '2' && stringBuilder[1] > '3')
				{
					stringBuilder[1] = '3';
				}
			}
		}
		else
		{
			// Rejects a first digit above '2' and "24" to "29".
			if (stringBuilder[0] > '2' || (stringBuilder[0] == '2' && this.pendingChar > '3'))
			{
				return 0;
			}
			if (stringBuilder.Length < 2)
			{
				stringBuilder.Length = 2;
			}
			stringBuilder[1] = this.pendingChar;
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Hour entry that allows a single digit. Unlike the month and day versions, a leading '0'
	/// keeps a real "0" with FilledLength 1 and does not set LeadingZero.
	/// </summary>
	public int TryEnterHourWithZero()
	{
		if (this.position >= 2)
		{
			return 2;
		}
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		int length = stringBuilder.Length;
		if (this.position == 0)
		{
			if (this.pendingChar >= '3')
			{
				stringBuilder.Length = 1;
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				this.isComplete = true;
			}
			else if (this.pendingChar == '0')
			{
				// Empty text becomes "0", and two digits lose their first one, so "15" becomes
				// "5"; a single digit is left as it is.
				if (length == 0)
				{
					stringBuilder.Append('0');
					this.filledLength = 1;
				}
				else if (length == 2)
				{
					stringBuilder.Remove(0, 1);
					this.filledLength = 1;
				}
			}
			else if (length == 0)
			{
				stringBuilder.Append(this.pendingChar);
				this.filledLength = 1;
			}
			else
			{
				if (length == 1)
				{
					stringBuilder.Insert(0, this.pendingChar);
				}
				else
				{
					stringBuilder[0] = this.pendingChar;
				}
				// Hours above 23 are cut back, so "7" with '2' gives "27" and then "2".
				if (this.pendingChar == '2' && stringBuilder[1] > '3')
				{
					stringBuilder.Length = 1;
				}
				this.filledLength = 1;
			}
		}
		else
		{
			if (stringBuilder[0] >= '3' || (stringBuilder[0] == '2' && this.pendingChar >= '4'))
			{
				return 2;
			}
			if (length == 1)
			{
				stringBuilder.Append(this.pendingChar);
			}
			else
			{
				stringBuilder[1] = this.pendingChar;
			}
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Two-digit minute; '6' to '9' first becomes "0d". The second digit itself is never
	/// range-checked, only the first digit before it.
	/// </summary>
	public int TryEnterMinute()
	{
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		if (this.position == 0)
		{
			if (this.pendingChar > '5')
			{
				if (stringBuilder.Length < 2)
				{
					stringBuilder.Length = 2;
				}
				stringBuilder[0] = '0';
				stringBuilder[1] = this.pendingChar;
				this.filledLength = 2;
				this.isComplete = true;
			}
			else
			{
				if (stringBuilder.Length < 1)
				{
					stringBuilder.Length = 1;
				}
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
			}
		}
		else
		{
			if (stringBuilder[0] > '5')
			{
				return 0;
			}
			if (stringBuilder.Length < 2)
			{
				stringBuilder.Length = 2;
			}
			stringBuilder[1] = this.pendingChar;
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Second entry that allows a single digit, like TryEnterHourWithZero with a first-digit limit
	/// of '5'; '6' to '9' alone ends the field.
	/// </summary>
	public int TryEnterSecond()
	{
		if (this.position >= 2)
		{
			return 2;
		}
		if (this.text != null && this.text.Length > 2)
		{
			this.text = this.text.Substring(0, 2);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		int length = stringBuilder.Length;
		if (this.position == 0)
		{
			if (this.pendingChar >= '6')
			{
				stringBuilder.Length = 1;
				stringBuilder[0] = this.pendingChar;
				this.filledLength = 1;
				this.isComplete = true;
			}
			else if (this.pendingChar == '0')
			{
				if (length == 0)
				{
					stringBuilder.Append('0');
					this.filledLength = 1;
				}
				else if (length == 2)
				{
					stringBuilder.Remove(0, 1);
					this.filledLength = 1;
				}
			}
			else if (length == 0)
			{
				stringBuilder.Append(this.pendingChar);
				this.filledLength = 1;
			}
			else
			{
				if (length == 1)
				{
					stringBuilder.Insert(0, this.pendingChar);
				}
				else
				{
					stringBuilder[0] = this.pendingChar;
				}
				this.filledLength = 1;
			}
		}
		else
		{
			// Only the existing first digit is checked here; any second digit is accepted.
			if (stringBuilder[0] >= '6')
			{
				return 2;
			}
			if (length == 1)
			{
				stringBuilder.Append(this.pendingChar);
			}
			else
			{
				stringBuilder[1] = this.pendingChar;
			}
			this.filledLength = 2;
			this.isComplete = true;
		}
		this.result = stringBuilder.ToString();
		return 1;
	}

	/// <summary>
	/// Writes the key at Position in a field of maxLength characters; returns 0 when the caret is
	/// at or past the end.
	/// </summary>
	public int TryEnterDigitAt(int maxLength)
	{
		if (this.position + 1 > maxLength)
		{
			return 0;
		}
		if (this.text != null && this.text.Length > maxLength)
		{
			this.text = this.text.Substring(0, maxLength);
		}
		StringBuilder stringBuilder = new StringBuilder(this.text);
		if (stringBuilder.Length <= this.position)
		{
			// Gaps before the caret are filled with '\0' characters.
			stringBuilder.Length = this.position + 1;
		}
		stringBuilder[this.position] = this.pendingChar;
		this.result = stringBuilder.ToString();
		this.filledLength = this.position + 1;
		// The field completes when the caret reaches the last cell; with maxLength 4, Position 3
		// gives FilledLength 4.
		if (this.filledLength >= maxLength)
		{
			this.isComplete = true;
		}
		return 1;
	}

	/// <summary>
	/// Matches the text typed so far plus the new key against options. On a match it returns 1,
	/// fills Result with the whole first matching option and sets matchIndex (1-based). It returns
	/// 0 for no match, or 2 when the key is refused but the text already matches.
	/// </summary>
	public int TryAutoComplete(string[] options, out int matchIndex)
	{
		int start = this.position;
		int filled = this.position;
		StringBuilder stringBuilder = new StringBuilder(this.text);
		matchIndex = -1;
		if (stringBuilder.Length <= this.position)
		{
			stringBuilder.Length = start + 1;
		}
		stringBuilder[start] = this.pendingChar;
		int typedLength = start + 1;
		// Only the characters up to and including the caret count as typed; anything after the
		// caret in Text is ignored.
		string typed = stringBuilder.ToString(0, typedLength);
		int matchCount;
		int found = MaskedEntryParser.FindFirstMatch(typed, options, out matchCount, false);
		if (found == 0)
		{
			if (start == 0)
			{
				return 0;
			}
			// Past the first character, a key that breaks the match returns 2 if Text on its own
			// still matches an option, so the earlier entry can stay.
			if (MaskedEntryParser.FindFirstMatch(this.text, options, out matchCount, false) == 0)
			{
				return 0;
			}
			return 2;
		}
		// The single matching option is already typed in full, with the caret at its end, so the
		// extra key is refused with 2.
		if (matchCount == 1 && this.text != null && this.text.Length > 0 && this.text.Length == start && string.Compare(this.text, options[found - 1], ignoreCase: true, CultureInfo.InvariantCulture) == 0)
		{
			return 2;
		}
		matchIndex = found;
		this.result = options[found - 1];
		if (matchCount == 1)
		{
			filled = this.result.Length;
			this.isComplete = true;
		}
		else if (start == 0)
		{
			// When several options share the first letter, two characters count as filled if every
			// one of them also shares the second; with {"Mar", "May"} and 'm' that gives 2, and
			// with {"Jan", "Jun"} and 'j' it gives 1.
			int prefixMatches = 0;
			string option = options[found - 1];
			if (option.Length > 2)
			{
				MaskedEntryParser.FindFirstMatch(option.Substring(0, 2), options, out prefixMatches, false);
			}
			filled = ((prefixMatches != matchCount) ? 1 : 2);
		}
		else
		{
			// Later keys with several matches count only what has been typed.
			filled = start + 1;
		}
		this.filledLength = filled;
		return 1;
	}

	/// <summary>
	/// Runs TryAutoComplete over exactly two options and drops the match index; returns 0 if either
	/// option is null or empty.
	/// </summary>
	public int TryMatchPair(string first, string second)
	{
		string[] options = new string[2];
		if (first == null || first.Length == 0 || second == null || second.Length == 0)
		{
			return 0;
		}
		options[0] = first;
		options[1] = second;
		int matchIndex;
		return TryAutoComplete(options, out matchIndex);
	}
}
