/*
 * Applies one keystroke to a short date, time or list field and reports the edited text. The
 * caller sets InputChar, CurrentText and CaretPosition, then calls one TryEnter or TryMatch
 * method. That method reads those values, builds the new text in ResultText and the caret in
 * NextCaretPosition, and may set IsComplete. It returns 1 when it accepts the key, and 0 or 2 when
 * it rejects it, depending on the method. Most methods also cut CurrentText down in place, so it
 * can differ after the call. The static prefix helpers are what TryMatchListItem uses to
 * autocomplete against a list of names.
 */
using System;
using System.Globalization;
using System.Text;

internal class DateFieldEditor {
	private char	_keyVal;
	/// <summary>
	/// Text before the keystroke; the digit methods cut it to two chars (maxLength in
	/// TryEnterDigitAt) and store the cut value back here.
	/// </summary>
	private string	_origData;
	/// <summary>
	/// 0 means the key lands on the first char of the field, 1 on the second.
	/// </summary>
	private int		_currPos;
	private string	_newData;
	private int		_newPos;
	/// <summary>
	/// Backs IsComplete; the methods here only ever set it to true, so it stays true until reset
	/// through the property.
	/// </summary>
	private bool	_incPos;
	/// <summary>
	/// Backs ZeroEntered; TryEnterDay and TryEnterDaySecondDigit set it when '0' is typed at caret
	/// 0, and a later key at caret 0 then takes their short single-digit branch.
	/// </summary>
	private bool	_allowIncomplete;

	public char InputChar {
		get { return _keyVal; }
		set { _keyVal = value; }
	}
	public string CurrentText {
		get { return _origData; }
		set { _origData = value; }
	}
	public int CaretPosition {
		get { return _currPos; }
		set { _currPos = value; }
	}
	public string ResultText {
		get { return _newData; }
		set { _newData = value; }
	}
	public int NextCaretPosition {
		get { return _newPos; }
		set { _newPos = value; }
	}
	public bool IsComplete {
		get { return _incPos; }
		set { _incPos = value; }
	}
	public bool ZeroEntered {
		get { return _allowIncomplete; }
		set { _allowIncomplete = value; }
	}
	/// <summary>
	/// Returns the 1-based index of the first item that agrees with text up to the shorter length,
	/// with matchCount set to how many items agree; returns 0 for no match or a null, empty or
	/// empty-first-item list. E.g. "ma" against {"Jan","Feb","Mar","May"} gives count 2 and returns
	/// 3.
	/// </summary>
	public static int FindPrefixMatch(string text, string[] items, out int matchCount, bool truncate) {
		int index;
		int firstMatch = 0;
		int count = 0;
		matchCount = 0;
		if (items == null) {
			return 0;
		}
		if (items.Length == 0) {
			return 0;
		}
		if (items[0].Length == 0) {
			return 0;
		}
		string testText = text;
		// With truncate, text is first cut to the length of items[0], so longer typed text can
		// still match.
		if (truncate) {
			int itemLength = items[0].Length;
			if (text.Length > itemLength) {
				testText = text.Substring(0, itemLength);
			}
		}
		int itemCount = items.Length;
		index = 0;
		while (index < itemCount) {
			if (DateFieldEditor.CompareIgnoreCasePrefix(testText, items[index]) == 0) {
				count++;
				if (count == 1) {
					firstMatch = index;
				}
			}
			index++;
		}
		matchCount = count;
		if (count == 0) {
			return 0;
		}
		return firstMatch + 1;
	}
	// End of method [FindPrefixMatch]

	// Compares the strings case-insensitively up to the shorter length; 0 when one is a prefix of the other.
	public static int CompareIgnoreCasePrefix(string firstString, string secondString) {
		// A null string counts as length 0.
		int x = firstString != null ? firstString.Length : 0;
		int y = secondString != null ? secondString.Length : 0;
		int i = 0;

		// An empty string matches only another empty one, since x - y is then 0; otherwise "JAN"
		// against "january" compares three chars and returns 0.
		if (x == 0 || y == 0)
			return x - y;
		while (i < x && i < y) {
			int val = char.ToUpper(firstString[i], CultureInfo.InvariantCulture) - char.ToUpper(secondString[i], CultureInfo.InvariantCulture);
			if (val != 0)
				return val;
			i++;
		}

		return 0;
	}
	// End of method [CompareIgnoreCasePrefix]
	public static int MatchesEitherName(string text, string firstName, string secondName, out int matchCount) {
		int index = -1;
		int count = 0;
		if (firstName == null || secondName == null) {
			matchCount = 0;
			return -1;
		}
		if (firstName.Length == 0 || secondName.Length == 0) {
			matchCount = 0;
			return -1;
		}
		if (DateFieldEditor.CompareIgnoreCasePrefix(text, firstName) == 0) {
			count++;
			index = 0;
		}
		if (DateFieldEditor.CompareIgnoreCasePrefix(text, secondName) == 0) {
			count++;
			if (index == -1) {
				index = 1;
			}
		}
		matchCount = count;
		return index;
	}
	public int TryEnterMonth(bool extendedRange) {
		// extendedRange lets a leading '1' take '3' as its second digit, allowing "13"; otherwise
		// the top is "12".
		char maxSecondDigit = extendedRange ? '3' : '2';
		if (this.CurrentText != null && this.CurrentText.Length > 2) {
			this.CurrentText = this.CurrentText.Substring(0, 2);
		}
		StringBuilder builder = new StringBuilder(this.CurrentText);
		// At caret 0 a key above '1' cannot start a two-digit month, so it becomes "0" plus the
		// key and the field is done.
		if (this.CaretPosition == 0) {
			if (this.InputChar > '1') {
				if (builder.Length < 2) {
					builder.Length = 2;
				}
				builder[0] = '0';
				builder[1] = this.InputChar;
				this.NextCaretPosition = 2;
				this.IsComplete = true;
			} else {
				if (builder.Length < 1) {
					builder.Length = 1;
				}
				builder[0] = this.InputChar;
				this.NextCaretPosition = 1;
				// An existing second digit is kept but repaired: "00" becomes "01", and "1x" with
				// x above the limit is clamped, e.g. "19" with limit '2' becomes "12".
				if (this.CurrentText != null && this.CurrentText.Length == 2) {
					if (this.InputChar == '0' && builder[1] == '0') {
						builder[1] = '1';
					} else if (this.InputChar == '1' && builder[1] > maxSecondDigit) {
						builder[1] = maxSecondDigit;
					}
				}
			}
		} else {
			// At caret 1, rejects a first digit above '1', "00", and "1" followed by a digit above
			// the limit; returns 0.
			if (builder[0] > '1' || (builder[0] == '0' && this.InputChar == '0') || (builder[0] == '1' && this.InputChar > maxSecondDigit)) {
				return 0;
			}
			if (builder.Length < 2) {
				builder.Length = 2;
			}
			builder[1] = this.InputChar;
			this.NextCaretPosition = 2;
			this.IsComplete = true;
		}
		this.ResultText = builder.ToString();
		return 1;
	}
	// End of method [TryEnterMonth]

	public int TryEnterDay(bool fourDigit) {
		// fourDigit picks '3' or '2' as the largest digit accepted after a leading '1'.
		char lastChar = fourDigit ? '3' : '2';

		// The field is two chars wide, so a caret at 2 or beyond rejects with 2.
		if (this._currPos >= 2)
			return 2;

		if (this._origData != null && (this._origData.Length > 2))
			this._origData = this._origData.Substring(0, 2);
		StringBuilder newDataBuilder = new StringBuilder(this._origData);
		int currDataLength = newDataBuilder.Length;

		if (this._currPos == 0) {
			if (this._keyVal >= '2') {
				newDataBuilder.Length = 1;
				newDataBuilder[0] = this._keyVal;
				this._newPos = 1;
				this._incPos = true;
			} else if (this._keyVal == '0') {
				if (currDataLength == 0) {
					newDataBuilder.Append('1');
					this._newPos = 0;
				} else if (currDataLength == 2) {
					newDataBuilder.Remove(0, 1);
					if (newDataBuilder[0] == '0') {
						newDataBuilder[0] = '1';
					}
					this._newPos = 0;
				}
				this._allowIncomplete = true;
			} else if (this._allowIncomplete) {
				newDataBuilder.Length = 1;
				newDataBuilder[0] = this._keyVal;
				this._newPos = 1;
				this._incPos = true;
			} else if (currDataLength == 0) {
				newDataBuilder.Append('1');
				this._newPos = 1;
			} else if (currDataLength == 1) {
				if (newDataBuilder[0] > lastChar) {
					newDataBuilder[0] = '1';
				} else {
					newDataBuilder.Insert(0, '1');
				}
				this._newPos = 1;
			} else {
				newDataBuilder[0] = this._keyVal;
				this._newPos = 1;
			}
		} else {
			if (currDataLength == 1) {
				// A single existing char only accepts a second digit when it is '0' or '1' and the
				// key is within lastChar.
				if (newDataBuilder[0] > '1' || this._keyVal > lastChar)
					return 2; // error
				else {
					newDataBuilder.Append(this._keyVal);
					this._newPos = 2;
					this._incPos = true;
				}
			} else if (this._keyVal > lastChar) {
				return 2; // error
			} else {
				newDataBuilder[1] = this._keyVal;
				this._newPos = 2;
				this._incPos = true;
			}
		}

		this._newData = newDataBuilder.ToString();
		return 1;
	}
	// End of method [TryEnterDay]

	public int TryEnterDayFirstDigit() {
		if (this._origData != null && (this._origData.Length > 2))
			this._origData= this._origData.Substring(0, 2);
		StringBuilder newData = new StringBuilder(this._origData);

		if (this._currPos == 0) {
			if (this._keyVal > '3') {        //4-9 converted to 04-09
				if (newData.Length < 2)
					newData.Length = 2;
				newData[0] = '0';
				newData[1] = this._keyVal;
				this._newPos = 2;
				this._incPos = true;
			} else {                        //0-3 retained and allowed range from 00-03
				if (newData.Length < 1)
					newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;

				// A kept second digit is repaired: "00" becomes "01", and "3x" with x above '1'
				// becomes "31".
				if (this._origData != null && this._origData.Length == 2) {
					if (this._keyVal == '0') {
						if (newData[1] == '0')
							newData[1] = '1';
					}
					else if (this._keyVal == '3') {
						if (newData[1] > '1')
							newData[1] = '1';
					}
				}
			}
		} else {
            // Rejects (returns 0) a first digit above '3', "00", and "3" followed by anything
            // above '1'.
            if (newData[0] > '3' || (newData[0] == '0' && this._keyVal == '0') || (newData[0] == '3' && this._keyVal > '1')) {
				return 0;//error
			}
            if (newData.Length < 2)
                newData.Length = 2;
			newData[1] = this._keyVal;
			this._newPos = 2;
			this._incPos = true;
		}

        this._newData = newData.ToString();
		return 1;
	}
	// End of method [TryEnterDayFirstDigit]

	public int TryEnterDaySecondDigit() {
		if (this._currPos >= 2)
			return 2;
		if (this._origData != null && (this._origData.Length > 2))
			this._origData = this._origData.Substring(0, 2);
		StringBuilder newData = new StringBuilder(this._origData);
        int currDataLength = newData.Length;

        if (this._currPos == 0) {
            if (this._keyVal >= '4') {
				newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;
				this._incPos = true;
			} else if (this._keyVal == '0') {
				if (currDataLength == 0) {
					newData.Append('1');
					this._newPos = 0;
				} else if (currDataLength == 2) {
					newData.Remove(0, 1);
					if (newData[0] == '0') {
						newData[0] = '1';
					}
					this._newPos = 0;
				}
				this._allowIncomplete = true;
			} else if (this._allowIncomplete) {
				newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;
				this._incPos = true;
			} else if (currDataLength == 0) {
				newData.Append(this._keyVal);
				this._newPos = 1;
			} else {
                // Inserting in front turns an existing single digit into the units digit, e.g. "5"
                // then '2' gives "25".
                if (currDataLength == 1)             //1-3 retained and allowed range from 01-31,01-30 etc
                    newData.Insert(0, this._keyVal);
				else
					newData[0] = this._keyVal;
                // A leading '3' cannot keep a second digit above '1', so "39" is cut back to "3".
                if (this._keyVal == '3' && newData[1] > '1')
					newData.Length = 1;
				this._newPos = 1;
			}
		} else {
            // At caret 1, rejects a first digit of 4 or more and "3" followed by '2' or more.
            if (newData[0] >= '4' || (newData[0] == '3' && this._keyVal >= '2')) {
				return 2;//error
			}
            if (currDataLength == 1)
                newData.Append(this._keyVal);
            else
                newData[1] = this._keyVal;
			this._newPos = 2;
			this._incPos = true;
		}
        this._newData = newData.ToString();
		return 1;
	}
	// End of method [TryEnterDaySecondDigit]

	public int TryEnterHourFirstDigit() {
		if (this._origData != null && (this._origData.Length > 2))
			this._origData= this._origData.Substring(0, 2);
		StringBuilder newData = new StringBuilder(this._origData);

		if (this._currPos == 0) {    
			if (this._keyVal > '2') {        // 3-9 converted to 03-09
				if (newData.Length < 2)
					newData.Length = 2;
				newData[0] = '0';
				newData[1] = this._keyVal;
				this._newPos = 2;
				this._incPos = true;
			} else { //0-2
				if (newData.Length < 1)
					newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;
				if (this._origData != null && this._origData.Length == 2 && this._keyVal == '2' && newData[1] > '3')
					newData[1] = '3';
			}
		} else {
			// Rejects (returns 0) a first digit above '2' and "2" followed by anything above '3'.
			if (newData[0] > '2' || (newData[0] == '2' && this._keyVal > '3')) {
				return 0;//error
			}

			if (newData.Length < 2)
				newData.Length = 2;
			newData[1] = this._keyVal;
			this._newPos = 2;
			this._incPos = true;
		}

        this._newData = newData.ToString();
		return 1;
	}
	// End of method [TryEnterHourFirstDigit]

	public int TryEnterHourSecondDigit() {
		if (this._currPos >= 2)
			return 2;
		if (this._origData != null && (this._origData.Length > 2))
			this._origData = this._origData.Substring(0, 2);
		StringBuilder newData = new StringBuilder(this._origData);
        int currDataLength = newData.Length;

        if (this._currPos == 0) {
            if (this._keyVal >= '3') {
				newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;
				this._incPos = true;
			} else if (this._keyVal == '0') {
				if (currDataLength == 0) {
					newData.Append('0');
					this._newPos = 1;
				} else if (currDataLength == 2) {
					newData.Remove(0, 1);
					this._newPos = 1;
				}
			} else {     //1-2 retained and allowed range from 01-29 etc..
                if (currDataLength == 0) {
                    newData.Append(this._keyVal);
                    this._newPos = 1;
                }
                else {
                    if (currDataLength == 1)
                        newData.Insert(0, this._keyVal);
                    else
                        newData[0] = this._keyVal;
                    // A leading '2' cannot keep a second digit above '3', so the second char is
                    // dropped.
                    if (this._keyVal == '2' && newData[1] > '3')
                        newData.Length = 1;
                    this._newPos = 1;
                }
			}
		} else {
            if (newData[0] >= '3' || (newData[0] == '2' && this._keyVal >= '4')) {
				return 2;//error
			}
            if (currDataLength == 1)
                newData.Append(this._keyVal);
            else
                newData[1] = this._keyVal;
			this._newPos = 2;
			this._incPos = true;
		}

        this._newData = newData.ToString();
		return 1;
	}

	/// <summary>
	/// Minute as 00-59: keys 6-9 at caret 0 become "06".."09". At caret 1 only a first digit above
	/// '5' is rejected, since any units digit fits.
	/// </summary>
	public int TryEnterMinuteFirstDigit() {
		if (this._origData != null && (this._origData.Length > 2))
			this._origData = this._origData.Substring(0, 2);
		StringBuilder newData = new StringBuilder(this._origData);

		if (this._currPos == 0) {
			if (this._keyVal > '5') {        //6-9 converted to 06-09
				if (newData.Length < 2)
					newData.Length = 2;
				newData[0] = '0';
				newData[1] = this._keyVal;
				this._newPos = 2;
				this._incPos = true;

			} else {                        //0-5 retained and allowed range from 00-05
				if (newData.Length < 1)
					newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;
			}
		} else {
			if (newData[0] > '5') {
				return 0;//error
			}

			if (newData.Length < 2)
				newData.Length = 2;
			newData[1] = this._keyVal;
			this._newPos = 2;
			this._incPos = true;
		}

        this._newData = newData.ToString();
		return 1;
	}

	/// <summary>
	/// Minute counterpart of TryEnterHourSecondDigit: keys 6-9 at caret 0 are complete single
	/// digits. No truncation is needed after a 1-5 key, because any second digit stays under 60.
	/// </summary>
	public int TryEnterMinuteSecondDigit() {
		if (this._currPos >= 2)
			return 2;
		if (this._origData != null && (this._origData.Length > 2))
			this._origData = this._origData.Substring(0, 2);
		StringBuilder newData = new StringBuilder(this._origData);
        int currDataLength = newData.Length;

        if (this._currPos == 0) {
            if (this._keyVal >= '6') {
				newData.Length = 1;
				newData[0] = this._keyVal;
				this._newPos = 1;
				this._incPos = true;
			} else if (this._keyVal == '0') {
				if (currDataLength == 0) {
					newData.Append('0');
					this._newPos = 1;
				} else if (currDataLength == 2) {
					newData.Remove(0, 1);
					this._newPos = 1;
				}
			} else {     //1-5 retained and allowed range from 01-05
                if (currDataLength == 0) {
                    newData.Append(this._keyVal);
                    this._newPos = 1;
                }
                else {
                    if (currDataLength == 1)
                        newData.Insert(0, this._keyVal);
                    else
                        newData[0] = this._keyVal;
                    this._newPos = 1;
                }
			}
		} else {
            if (newData[0] >= '6') {
				return 2;//error
			}
            if (currDataLength == 1)
                newData.Append(this._keyVal);
            else
                newData[1] = this._keyVal;
			this._newPos = 2;
			this._incPos = true;
		}

        this._newData = newData.ToString();
		return 1;
	}

	/// <summary>
	/// Writes the key at the caret in a field of maxLength chars; a caret whose next position would
	/// pass maxLength is rejected with 0.
	/// </summary>
	public int TryEnterDigitAt(int maxLength) {
		if (this._currPos + 1 > maxLength)
			return 0; // error

		if (this._origData != null && (this._origData.Length > maxLength))
			this._origData = this._origData.Substring(0, maxLength);
		StringBuilder newData = new StringBuilder(this._origData);

		// Growing a StringBuilder pads with '\0', so writing at caret 3 of a one-char text leaves
		// two '\0' chars between.
		if (newData.Length <= this._currPos)
			newData.Length = this._currPos + 1;
		newData[this._currPos] = this._keyVal;

		this._newData = newData.ToString();
		this._newPos = this._currPos + 1;
		// E.g. maxLength 4 and caret 3 give NextCaretPosition 4, which marks the field complete.
		if (this._newPos >= maxLength)
			this._incPos = true;

		return 1;
	}
	// End of method [TryEnterDigitAt]

	public int TryMatchListItem(string[] items, out int index) {
		int currPos = this._currPos;
		int matchCount, retIndex;
		int localNewPos = this._currPos;

		StringBuilder newData = new StringBuilder(this._origData);
		index = -1;
        if (newData.Length <= this._currPos)
            newData.Length = currPos + 1;
        newData[currPos] = this._keyVal;
		int matchLength = currPos + 1;
		// Only the first caret+1 chars are compared; text after the caret is ignored.
		string testData = newData.ToString(0, matchLength);
		retIndex = FindPrefixMatch(testData, items, out matchCount, false);
		// No item fits: at caret 0 it rejects with 0; later it returns 2 when the old text still
		// matches an item, and 0 when it does not.
		if (retIndex == 0) {
			if (currPos == 0) {
				return 0;
			} else {
				retIndex = FindPrefixMatch(this._origData, items, out matchCount, false);
				if (retIndex == 0) {
					return 0;
				} else {
					return 2;
				}
			}
		}
		// Returns 2 when the only match already equals the whole old text and the caret sits at
		// its end.
		if (matchCount == 1 && this._origData != null && this._origData.Length > 0 && this._origData.Length == currPos) {
            if (string.Compare(this._origData, items[retIndex - 1], true, CultureInfo.InvariantCulture) == 0)
				return 2;
		}

		index = retIndex; // Returns as UserIndex, which is 1 based
		this._newData = items[retIndex - 1];
		// A unique match puts the caret after the completed item and marks the field complete.
		if (matchCount == 1) {
			localNewPos = this._newData.Length;
			this._incPos = true;
		} else {
			// With several matches at caret 0, the caret jumps to 2 when the item's first two
			// chars match just as many items. E.g. 'm' over "March","May" gives 2 both ways, so
			// the caret is 2; 'j' over "January","June","July" gives 3 against 1, so it is 1.
			if (currPos == 0) {
				int matchThisTime = 0;
				string testItem = items[retIndex - 1]; // Extract this item from list
				if (testItem.Length > 2) {
					FindPrefixMatch(testItem.Substring(0, 2), items, out matchThisTime, false);
				}
				if (matchThisTime == matchCount) {
					localNewPos = 2;
				} else {
					localNewPos = 1;
				}
			} else {
				localNewPos = currPos + 1;
			}
		}
		this._newPos = localNewPos;
		return 1;
	}
	// End of method [TryMatchListItem]

	public int TryMatchPair(string firstString, string secondString) {
		string[] items = new string[2];
		if (firstString == null || firstString.Length == 0 || secondString == null || secondString.Length == 0) {
			return 0;
		}

		items[0] = firstString;
		items[1] = secondString;
		int retIndex;

        return TryMatchListItem(items, out retIndex);
	}
	// End of method [TryMatchPair]
} // End of class [DateFieldEditor]

/// <summary>
/// Holds only event declarations, with no members that raise them.
/// </summary>
internal class EditorEvents {
    internal event EventHandler Changed;
    internal event EventHandler Completed;
    internal event EventHandler Invalidated;
    internal event EventHandler Accepted;
    internal event EventHandler Rejected;
    internal event EventHandler Cleared;
    internal event EventHandler Focused;
    internal event EventHandler Blurred;
    internal event EventHandler Edited;
    internal event EventHandler Reset;
} // End of class [EditorEvents]
