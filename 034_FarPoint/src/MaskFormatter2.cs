/*
 * Checks and merges typed or pasted text against a position-by-position mask held as two parallel
 * arrays: maskTypes gives each position's rule and maskLiterals its fixed or placeholder
 * character. The editing calls (CharInput, ChangeText) and the conversions (FormatValue,
 * ParseInput, ValueToText) route characters through MergeInput or IsCharAllowed, which test each
 * position's rule and may change a character's case. Positions whose type is below HiraganaMask
 * are literals that input skips, and GetNextInputPos finds the caret stops between them.
 * StripLiterals turns a full masked string back into its bare input characters.
 */
using System;
using System.Text;
using System.Globalization;
using FarPoint.Win.SuperEdit;

/// <summary>
/// Input processor and data conversion for masked text.
/// </summary>
internal class MaskFormatter2 : MaskFormatterBase, IManageFmtInput
{
	// masks

	protected const char EscapeChar = '\\';

	protected const int LiteralMask = 00;
	protected const int HiraganaMask = 06;
	protected const int HiraganaMaskAlt = 06;
	protected const int HalfKatakanaMask = 07;
	protected const int SpaceMask = 08;
	protected const int AsciiMask = 09;
	protected const int DigitMask = 10;			// numbers (0-9) 
	protected const int LetterMask = 11;			// alphabet (a-z, A-Z) 
	protected const int HexMask = 12;			// hexadecimal (0-9, A-F) 
	protected const int LowerLetterMask = 13;
	protected const int LetterDigitMask = 14;
	protected const int UpperLetterMask = 15;
	protected const int AnyCharMask = 16;
	protected const int MixedAlnumLowerMask = 17;
	protected const int AlnumMask = 18;
	protected const int UserMask0 = 19;
	protected const int UserMask1 = 20;
	protected const int UserMask2 = 21;
	protected const int UserMask3 = 22;
	protected const int UserMask4 = 23;
	protected const int UserMask5 = 24;
	protected const int UserMask6 = 25;
	protected const int UserMask7 = 26;
	protected const int UserMask8 = 27;
	protected const int UserMask9 = 28;

	/// <summary>
	/// Parallel to maskLiterals: entry i is the rule code for position i, and any code below
	/// HiraganaMask marks a literal.
	/// </summary>
	protected int[] maskTypes;
	protected string maskLiterals;

	public event CustomMaskEventHandler CustomMask;
	protected char promptChar = ' ';

	public MaskFormatter2(int[] mask, string maskString)
	{
		// With a missing array or mismatched lengths both fields stay null, and IsCharAllowed then
		// accepts every character.
		if (mask == null || maskString == null || mask.Length != maskString.Length)
			return;
		this.maskTypes = mask;
		this.maskLiterals = maskString;
	}

	public virtual char PromptChar
	{
		get { return promptChar; }
		set { promptChar = value; }
	}

	public bool IsNegative(string str)
	{
		return false;
	}

	public override object ParseText(string str) 
	{
		return StripLiterals(str);
	}

	public override string FormatValue(object obj) 
	{
		// A non-string value is refused with null; a null value merges nothing, so MergeInput
		// reports no accepted character and the result is also null.
		if (obj != null && !(obj is string))
			return null;
		string res;
		int pos;
		int initpos = 0;
		string str = GetInitialText();
		// Merging starts at the first input position of the initial text, so leading literals are
		// kept.
		if ( str != null && str.Length > 0 )
			initpos = GetInitialInputPos(str);
		
		if(MergeInput(null, initpos, (string)obj, out res, out pos) == false)
			return null;
		return res;
	}

	public override object ParseInput(string str)
	{
		string res;
		int pos;
		if(MergeInput(null, 0, str, out res, out pos) == false)
			return null;
		// The merge fits the input to the mask before the literals are removed, e.g. on mask ##-##
		// the input "12a34" gives "12-34" and then "1234".
		return StripLiterals(res);
	}

	public override string ValueToText(object obj)
	{
		if (obj != null && !(obj is string))
			return null;
		if (obj == null)
			return "";
		string res;
		int pos;
		if(MergeInput(null, 0, (string)obj, out res, out pos) == false)
			return null;
		return StripLiterals(res);			
	}

	// <--- IManageInput members --->
	public virtual bool CharInput(
		int style, char inChar, string oldtxt, int oldpos, 
		int updateelm, out string newtxt, out int newpos, bool autodot)
	{
		// Empty text starts from the mask's literal text with the caret at its first input
		// position.
		if (oldtxt == null || oldtxt.Length == 0)
		{
			oldtxt = GetInitialText();
			oldpos = GetInitialInputPos(oldtxt);
		}

		int oldtxtlen = oldtxt == null ? 0 : oldtxt.Length;

		newtxt = oldtxtlen == 0 ? "" : string.Copy(oldtxt);
		newpos = oldpos;

		// A caret on a literal moves forward to the next input position; -1 means none is left and
		// the character is refused.
		if (IsInputAllowedAtPos(newtxt, newpos) == false)
		{
			int p = newpos;
			newpos = GetNextInputPos(newtxt, p, 1);
		}
		// この位置で入力できるか?

		if (newpos == -1)
			return false;

		
		// 入力文字が正当か?
		bool res = IsCharAllowed(ref inChar, newpos, null);
		if(! res)
			return false;

		// 文字挿入
		StringBuilder builder = new StringBuilder(oldtxt);
		
		// The character overwrites the one at the caret rather than shifting the rest, which keeps
		// the text aligned to the mask.
		if(newpos < builder.Length)
			builder[newpos] = inChar;
		else
			builder.Append(inChar);
		newtxt = builder.ToString();

		// 位置を更新
		newpos = GetNextInputPos(newtxt, newpos, 1);
		if(newpos < 0)
			newpos = newtxt.Length;

		return true;
	}

	public virtual bool ChangeText(string str, out string result)
	{
		int pos;
		return ChangeText(null, 0, 0, str, out result, out pos, false);
	}

	public virtual bool ChangeText(string str, int pos, int dellen, string ins, out string result, out int newpos, bool autodot)
	{
		bool res		= false;
		result		= "";
		newpos			= 0;
		// Deletion first restores the mask literals over the removed range, and the insertion then
		// merges into that cleared text.
		if (dellen > 0)
		{
			// 文字列の削除
			res = ClearSegment(str, pos, dellen, out result, out newpos);
			if(res && ins != null && ins.Length > 0)
				str = result;
		}
		if(ins != null && ins.Length > 0)
			// 文字列の挿入
			res = MergeInput(str, pos, ins, out result, out newpos);
		else if (dellen == 0)
		{
			// With nothing to insert and nothing to delete, the text resets to the mask's initial
			// text.
			result = GetInitialText();
			newpos = GetInitialInputPos(result);
			return true;
		}

		if (res && str != null && newpos == str.Length)
			return res;
		// (挿入開始位置に) 入力の可能なキャレットが無い場合、次の入力可能な場所へキャレットを移す。
		if(IsInputAllowedAtPos(result, newpos) == false)
		{
			int p = newpos;
			// この先に入力可能な位置があるか?
			if((newpos = GetNextInputPos(result,p,1)) == -1)
				// 前に入力可能な位置があるか?
				if((newpos = GetNextInputPos(result, p, -1)) == -1)
					// 入力可能な場所が全く無い場合、先頭の入力可能な場所へ移す。
					newpos = GetInitialInputPos(result);
		}			
		return res;
	}

	public virtual int GetInitialInputPos(string str)
	{
		return GetNextInputPos(str, -1, 1);
	}

	public virtual bool IsInputAllowedAtPos(string str, int pos)
	{ 
		// Depends only on the mask, not on str: true for any position inside the mask whose type
		// is not a literal.
		return pos >= 0 && pos < maskTypes.Length &&
			!(maskTypes[pos] < HiraganaMask);
	}

	public virtual int GetLastPosInputIsAllowed(string str)	
	{ 
		return GetNextInputPos(str, maskTypes.Length, -1);
	}

	public virtual int GetNextInputPos(string str, int pos, int dir)
	{
		int len = maskTypes.Length - 1;
		if (len < 0 || dir == 0)
			return -1;
		dir = dir > 0 ? 1 : - 1;
		
		// The scan begins at the neighbour of pos, never at pos itself; e.g. with mask ##-## and
		// pos 1, dir 1 tests 2 (a literal) and then returns 3.
		pos += dir;
		for (; pos >= 0 && pos <= len; pos+=dir)
		{
			if(IsInputAllowedAtPos(str,pos))
				return pos;
		}
		return -1;
	}

	public virtual InputPosType GetCaretTypeAtPos(string str, int pos)
	{
		if(IsInputAllowedAtPos(str, pos) == false)
			return InputPosType.LiteralPos;
		return InputPosType.FixedFldPos;
	}

	public virtual bool IncrementValue(string str, int pos, object value,
		bool isincrement, object minmax, out string result, out int newpos)

	{
		result = "";
		newpos = 0;
		return false;
	}
	// <----

	protected virtual bool ClearSegment(string str, int pos, int n, out string result, out int newpos)			
	{
		StringBuilder builder = null;;
		result = "";
		newpos = 0;
		// Returns false when there is no text, nothing to delete, or a start at or past the end.
		if (str == null || n < 1 || pos >= str.Length)
			return false;

		
		// The range is clipped to the end of the text, e.g. pos 3 and n 5 on five characters
		// clears two.
		if(pos+n > str.Length)
			n = str.Length - pos;

		builder = new StringBuilder(str);
		// Removing a span and reinserting the same span of literal text keeps the length and the
		// positions aligned with the mask, e.g. on literals "  -  " clearing two from 0 turns
		// "12-34" into "  -34".
		builder.Remove(pos,n);
		// maskLiteralsの切り出し範囲を補償する。
		if (pos < this.maskLiterals.Length && pos + n < this.maskLiterals.Length)
			builder.Insert(pos, this.maskLiterals.Substring(pos, n));
		else if (pos < this.maskLiterals.Length)
			builder.Insert(pos, this.maskLiterals.Substring(pos, Math.Min(n, this.maskLiterals.Length)));
		newpos = pos;			
		result = builder.ToString();
			
		return true;
	}

	/// <summary>
	/// Writes ins over the input positions from pos onward, skipping literal positions and the
	/// characters of ins that are rejected; positions past the end of ins keep the existing
	/// characters. Example: mask "##-##", ins "1a23" gives "12-3" plus the old fifth character.
	/// </summary>
	protected virtual bool MergeInput(
		string str, int pos, string ins,
		out string result, out int newpos)
	{
		bool res = false;
		int elm = -1, next = -1;
		int masklen = maskTypes.Length;
		int inslen	= ins != null ? ins.Length :0;
		char ch;
		int i = pos, inspos = 0, 
			strlen = str == null ? 0 : str.Length;

		result			= null;
		newpos			= 0;

		// The base text is padded with mask literals up to the mask length, so every position has
		// a character to copy.
		if (strlen == 0)
			str = maskLiterals;
		else if (strlen < masklen)
			str += maskLiterals.Substring(strlen);
		
		StringBuilder builder = new StringBuilder(str.Substring(0, pos));

		for (; i < masklen; i++)
		{
			if (inspos >= inslen)
			{
				builder.Append(str[i]);
				continue;
			}

			// Literal positions always take their character from maskLiterals, even if the base
			// text holds something else there, and they use up no input.
			if(this.maskTypes[i] < HiraganaMask) // リテラルキャラクタなら挿入しない。
			{
				builder.Append(this.maskLiterals[i]);
				continue;
			}

			ch = ins[inspos];
			res = IsCharAllowed(ref ch, i, null);
			// The prompt character is written even where the mask rejects it, but it does not
			// count as accepted input.
			if(res == false && ch != promptChar)
			{
				// Skip the rejected input character and retry this mask position with the next one.
				inspos++;
				i--;
				continue;
			}
			if(res != false)
			{
				elm = i;
				if(next == -1)
					next = inspos;
			}
			builder.Append(ch);
			inspos++;
		}

		// Returns false when no character of ins was accepted, even if prompt characters were
		// written.
		if(next == -1)
			return false;

		result			= builder.ToString();
		// The caret lands just after the last accepted character.
		newpos			= elm + 1;
		
		return true;
	}

	protected virtual string StripLiterals(string str)
	{
		int masklen = maskTypes.Length;
		int len = str != null ? str.Length : 0;
		StringBuilder builder = new StringBuilder();
		if(len == 0)
			return null;

		for (int i = 0; i < masklen && i < len; i++) 
		{
			if(maskTypes[i] < HiraganaMask) // リテラルキャラクタなら挿入しない。
				continue;
			builder.Append(str[i]);
		}

		if(builder.Length < 1)
			return null;
		char[] charArray = new char[1] {' '};
		// Only trailing spaces are trimmed, so leading or inner blanks remain; a text that held
		// only literals already returned null above.
		return builder.ToString().TrimEnd(charArray);
	}

	public virtual string GetFormatStringAtPos(string str, int pos)
	{
		if(pos >= maskTypes.Length || pos < 0)
			return "";
		string res;
		int m = maskTypes[pos];
		switch(m)
		{
			case 0:
				// A literal is given back escaped, e.g. a '-' literal gives "\-"; literal types 1
				// to 5 fall to the default and give an empty string.
				res = "\\" + maskLiterals[pos];
				break;
			case HiraganaMask:
				res = "J";
				break;
			case HalfKatakanaMask:
				res = "K";
				break;
			case SpaceMask:
				res = "F";
				break;
			case AsciiMask:
				res = "&";
				break;
			case DigitMask:
				res = "#";
				break;
			case LetterMask:
				res = "A";
				break;
			case HexMask:
				res = "H";
				break;
			case LowerLetterMask:
				res = "L";
				break;
			case LetterDigitMask:
				res = "N";
				break;
			case AlnumMask:
				res = "W";
				break;
			case MixedAlnumLowerMask:
				res = "M";
				break;
			case UpperLetterMask:
				res = "U"; break;
			case AnyCharMask:
				res = "X"; break;
			case UserMask0:
				res = "0"; break;
			case UserMask1:
				res = "1"; break;
			case UserMask2:
				res = "2"; break;
			case UserMask3:
				res = "3"; break;
			case UserMask4:
				res = "4"; break;
			case UserMask5:
				res = "5"; break;
			case UserMask6:
				res = "6"; break;
			case UserMask7:
				res = "7"; break;
			case UserMask8:
				res = "8"; break;
			case UserMask9:
				res = "9"; break;
			default:
				res = ""; break;
				
		}
		return res;
	}

	public virtual object MinimumValue { get{return null;} set {} }
	public virtual object MaximumValue { get{return null;} set {} }
	public virtual object InitialValue { get{return null;} set {} }

	public virtual string GetInitialText()
	{
		if (this.maskLiterals == null)
		{
			return "";
		}
		return this.maskLiterals;
	}

	protected virtual void OnCustomMask(CustomMaskEventArgs e)
	{
		// Without a handler, every character at a user mask position is accepted; with one, the
		// handler's Valid value decides, and it starts false.
		if (this.CustomMask != null)
		{
			this.CustomMask( this, e);
		}
		else
		{
			e.Valid = true;
		}
	}

	public bool IsCharAllowed(ref char inChar, int pos, object style)
	{
		bool result = false;
		int i = Convert.ToInt32(inChar);

		if (this.maskTypes == null)
			return true;

		if (pos >= this.maskTypes.Length || this.maskTypes[pos] < HiraganaMask) 
			return false;
		
		int mask = this.maskTypes[pos];
		char ch = inChar;

		switch(mask)
		{
			case HiraganaMask:
				result = i == 8 || i == 32 || i == 12288 || i == 12540 || 12353 <= i && i <= 12446;
				break;
			case HalfKatakanaMask:
				result = i == 8 || i == 32 || 65382 <= i && i <= 65439;
				break;
			case SpaceMask:
				result = i == 8 || i == 32 || i == 12288 || i == 12443 || i == 12444 || 12449 <= i && i <= 12542;
				break;
			case AsciiMask:
				result = (33 > i || i > 126) && (65377 > i || i > 65439);
				break;
			case DigitMask:
				// char.IsDigit alone also accepts digits from other scripts; the code range
				// narrows it to ASCII '0' to '9'.
				if(char.IsDigit(ch) && 48 <= i && i <= 57) 
					result = true;
				break;
			case LetterMask:
				if(char.IsLetter(ch) && (65 <= i && i <= 90 || 97 <= i && i <= 122))
					result = true;
				break;
			case HexMask:
				// Only the local copy is uppercased, so inChar keeps the case the user typed.
				ch = Char.ToUpper(ch, System.Globalization.CultureInfo.InvariantCulture);
				if(ch >= '0' && ch <= '9' || ch >= 'A' && ch <= 'F')
					result = true;				
				break;
			case LetterDigitMask:
				if(char.IsLetterOrDigit(ch) && 
					(48 <= i && i <= 57 || 65 <= i && i <= 90 || 97 <= i && i <= 122))
					result = true;
				break;
			case LowerLetterMask:
			case UpperLetterMask:
				if(char.IsLetter(ch) && (65 <= i && i <= 90 || 97 <= i && i <= 122))
				{
					result = true;
					// The accepted letter is written back through inChar, in lowercase for L and
					// in uppercase for U.
					inChar = mask == LowerLetterMask
						? char.ToLower(ch, System.Globalization.CultureInfo.InvariantCulture)
						: Char.ToUpper(ch, System.Globalization.CultureInfo.InvariantCulture);
				}
				break;
			case MixedAlnumLowerMask:
			case AlnumMask:
				if(char.IsLetterOrDigit(ch) && 
					(48 <= i && i <= 57 || 65 <= i && i <= 90 || 97 <= i && i <= 122))
				{
					result = true;
					inChar = mask == MixedAlnumLowerMask
						? char.ToLower(ch, System.Globalization.CultureInfo.InvariantCulture)
						: Char.ToUpper(ch, System.Globalization.CultureInfo.InvariantCulture);
				}
				break;
			case AnyCharMask:
				if(!char.IsControl(ch))
					result = true;
				break;
			case UserMask0:
			case UserMask1:
			case UserMask2:
			case UserMask3:
			case UserMask4:
			case UserMask5:
			case UserMask6:
			case UserMask7:
			case UserMask8:
			case UserMask9:
				CustomMaskEventArgs myEvent = 
					new CustomMaskEventArgs(mask, ch);
				OnCustomMask(myEvent);
				result = myEvent.Valid;
				break;
		}
		return result;
	}
}
