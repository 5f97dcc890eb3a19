/*
 * Compiles a mask string for date, time or numeric input into a MaskFormatter. CompileMask resets
 * the working state, feeds the mask one character at a time to ParseChar, then calls BuildMask and
 * releases the state. ParseChar sorts each character into a field kind or into literal text. A
 * field kind's run length is counted in FieldCounts, and its first appearance is appended to
 * FieldOrder. Literal text goes into LiteralText, with the three segment lists recording each
 * literal run and the field position it follows. BuildMask turns each field run into a token with
 * GetFieldToken, pairs tokens with the literal text around them, checks numeric neighbours and
 * sets formatter options.
 */
using System;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;

/// <summary>
/// Its working collections are recreated at the start of CompileMask and set to null after a
/// successful build, so the query methods work only while a compile is in progress.
/// </summary>
internal class MaskParser : MaskParserBase
{
	/// <summary>
	/// Throws ArgumentException for a None or PicMask type, for an empty or null mask, and for any
	/// mask error found while parsing or building.
	/// </summary>
	public override CompiledMask CompileMask(string strMask, MaskType type)
	{
		int i;
		int l;
		char ch0;
		bool f;

		int iPre = NoField;

		ch0 = '\0';
		f = true;

		wz = -1;

		this.maskType = MaskType.None;
		// One counter per field kind: a nonzero entry means the kind has been seen and holds the
		// length of its current run.
		this.FieldCounts = new int[FieldKindCount];
		for (i = 0; i < FieldKindCount; i++)
			this.FieldCounts[i] = 0;

		this.FieldOrder = new System.Collections.ArrayList();
		LiteralText = new System.Text.StringBuilder();
		SegmentStarts = new System.Collections.ArrayList();
		SegmentLengths = new System.Collections.ArrayList();
		SegmentFieldIndexes = new System.Collections.ArrayList();

		// The check runs after the reset, so maskType is None if this throws.
		if (type == MaskType.None
			|| type == MaskType.PicMask
			|| strMask == null || strMask.Length == 0)
		{
			throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidOrNullMask"));
		}

		this.maskType = type;

		l = strMask.Length;
		i = 0;
		// Each call consumes one character, or two for an escape. ch0 carries the
		// previous-character marker and iPre the previous field kind from one call to the next.
		while (i < l && f)
		{
			f = ParseChar(strMask, l, ref i, ref ch0, ref iPre);
		}

		if (!f)
		{
			return null;
		}

		MaskFormatter mo = BuildMask();


		// The formatter already holds arrays built from these, so the working state is dropped.
		this.FieldCounts = null;
		this.FieldOrder = null;
		this.LiteralText = null;
		this.SegmentStarts = null;
		this.SegmentLengths = null;
		this.SegmentFieldIndexes = null;

		return mo;

	}
	/// <summary>
	/// Records s[i] either as one more character of a field run or as literal text, then advances
	/// i. p is the previous character, rewritten to 'w' or 'i' for integer-part digits, or
	/// EscapeChar when that character was literal.
	/// </summary>
	protected bool ParseChar(string s, int c, ref int i, ref char p, ref int riPre)
	{
		// t is the field kind found (-1 for none) and n the literal character to emit (0 for
		// none).
		int t = -1;
		char n = (char)0;
		char ct = s[i];
		// o keeps the original character because ClassifyDigit may rewrite ct.
		char o = ct;
		bool rc = false;
		bool bCount = true;

		switch (ct)
		{
			// A backslash at the very end stays as a literal backslash; otherwise the next
			// character is taken literally and skipped.
			case EscapeChar:
				if (i + 1 == c)
				{
					n = ct;
				}
				else
				{
					n = s[i + 1];
					i++;
				}
				break;
			// Date and time letters are fields only in non-numeric masks; numeric masks treat them
			// as literal text.
			case 'y':
				if (!IsNumericMask())
				{
					t = YearField;
				}
				else
				{
					n = ct;
				}
				break;
			case 'M':
				if (!IsNumericMask())
				{
					t = MonthField;
				}
				else
				{
					n = ct;
				}
				break;
			case 'd':
				if (!IsNumericMask())
				{
					// A 'd' that starts a run is a day field, or a day-name field if a day field
					// already exists. Within a run, the third 'd' moves the day count and the last
					// FieldOrder entry over to DayNameField: "dd" gives DayField 2, while "ddd"
					// gives DayNameField 3. Once a day-name field exists, a further 'd' extends
					// the previous character's kind.
					if (p != 'd')
					{
						if (FieldCounts[DayField] < 1)
							t = DayField;
						else
							t = DayNameField;
					}
					else
					{
						if (FieldCounts[DayNameField] == 0)
						{
							if (FieldCounts[DayField] < 2)
							{
								t = DayField;
							}
							else
							{
								FieldCounts[DayNameField] = FieldCounts[DayField];
								FieldCounts[DayField] = 0;
								t = DayNameField;
								FieldOrder[FieldOrder.Count - 1] = DayNameField;
							}
						}
						else
						{
							t = riPre;
						}
					}
				}
				else
					n = ct;

				break;
			case 'g':
				if (!IsNumericMask())
				{
					t = EraField;
				}
				else
				{
					n = ct;
				}
				break;
			case 'H':
				if (!IsNumericMask())
				{
					t = Hour24Field;
				}
				else
				{
					n = ct;
				}
				break;
			case 'h':
				if (!IsNumericMask())
				{
					t = Hour12Field;
				}
				else
				{
					n = ct;
				}
				break;
			case 'm':
				if (!IsNumericMask())
				{
					t = MinuteField;
				}
				else
				{
					n = ct;
				}
				break;
			case 's':
				if (!IsNumericMask())
				{
					t = SecondField;
				}
				else
				{
					n = ct;
				}
				break;
			case 't':
				if (!IsNumericMask())
				{
					t = AmPmField;
				}
				else
				{
					n = ct;
				}
				break;
			// Outside a fraction, digits form one integer-part run with ct rewritten, so "999" is
			// one run of 3. After '.', '0' and '9' are counted as ZeroDigit and Digit9.
			case '0':
			case '9':
				if (IsNumericMask())
				{
					t = ClassifyDigit(p, ref ct);
					if (t == ZeroDigit)
					{
						// A '0' after some '9's folds the 9 count into the zero count: ".90" ends
						// as ZeroDigit 2. p becomes '0' so the run check below passes.
						if (FieldCounts[Digit9] > 0)
						{
							FlushDigitCounts();
							p = ct;
						}
					}
					else if (t == Digit9)
					{
						// A '9' after '0's is counted but gets no FieldOrder entry of its own:
						// ".09" gives one position with ZeroDigit 1 and Digit9 1.
						if (FieldCounts[ZeroDigit] > 0)
						{
							bCount = false;
						}
					}
					else
					{
						// The latest integer-part digit decides LeadingZero.
						LeadingZero = (o == '0');
					}

				}
				else
					n = ct;
				break;
			case ',':
				t = ClassifyComma(p, ref ct, out rc);
				if (t == -1 && !rc)
					n = ct;
				break;
			case '.':
				// '.' is the decimal point only directly after a 'w' run, so in Integer masks it
				// stays literal.
				if (p == 'w')
				{
					t = DecimalPoint;
				}
				else
				{
					n = ct;
				}
				break;
			case '/':
				if (!IsNumericMask())
				{
					t = DateSeparator;
					// Resetting the count makes every separator a new field position, so repeated
					// separators pass the duplicate check.
					this.FieldCounts[t] = 0;
				}
				else
				{
					n = ct;
				}
				break;
			case ':':
				if (!IsNumericMask())
				{
					t = TimeSeparator;
					this.FieldCounts[t] = 0;
				}
				else
				{
					n = ct;
				}
				break;
			case '$':
				if (IsNumericMask())
				{
					t = CurrencySymbol;
				}
				else
				{
					n = ct;
				}
				break;
			case '%':
				if (IsNumericMask())
				{
					t = PercentSymbol;
				}
				else
				{
					n = ct;
				}
				break;
			default:
				n = ct;
				break;
		}

		// A dropped comma leaves p and riPre unchanged, so the text around it parses as if it were
		// absent.
		if (rc)
		{
			i++;
			return true;
		}

		if (t != -1)
		{

			// A kind already seen may only extend a run directly, and only up to GetMaxFieldCount.
			// "y/y" fails as a duplicate, and "yyyyy" fails on the fifth y because 4 has already
			// been reached.
			int i1 = this.FieldCounts[t];
			if (i1 > 0)
			{
				if (p != ct)
					throw new System.ArgumentException(string.Format(FpWinResource._b.GetString("FpWin.DuplicatedChar"), ct.ToString()));

				if (i1 == this.GetMaxFieldCount(t))
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.TooManyFormat"));

				this.FieldCounts[t]++;
			}
			else
			{
				this.FieldCounts[t] = 1;
				if (bCount)
				{
					FieldOrder.Add(t);
				}
			}
		}
		else if (n != 0)
		{
			// Consecutive literal characters share one segment, so "ab" is one segment of length
			// 2.
			if (p == EscapeChar)
			{
				if (SegmentStarts.Count == 0)
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.ZeroCount"));
				SegmentLengths[SegmentLengths.Count - 1] = (int)SegmentLengths[SegmentLengths.Count - 1] + 1;

			}
			else
			{
				if (SegmentStarts.Count == 21)
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.TooManySegment"));

				// A new segment stores its offset in LiteralText and the FieldOrder index it
				// follows, which is -1 before any field.
				SegmentStarts.Add(this.LiteralText.Length);
				SegmentLengths.Add(1);
				SegmentFieldIndexes.Add(FieldOrder.Count - 1);
			}

			LiteralText.Append(n);
		}

		// EscapeChar in p marks that the last character produced literal text.
		p = (n != 0) ? EscapeChar : ct;
		riPre = t;
		i++;
		return true;
	}
	/// <summary>
	/// Merges the Digit9 count into ZeroDigit. If no zero had been counted yet, the last FieldOrder
	/// entry is relabelled ZeroDigit.
	/// </summary>
	protected void FlushDigitCounts()
	{
		if (this.FieldCounts[Digit9] > 0)
		{
			if (this.FieldCounts[ZeroDigit] == 0)
				FieldOrder[FieldOrder.Count - 1] = ZeroDigit;

			this.FieldCounts[ZeroDigit] += this.FieldCounts[Digit9];
			this.FieldCounts[Digit9] = 0;
		}
	}
	/// <summary>
	/// After '.', '9' or '0', the digit is a fraction digit of its own kind. Otherwise cN becomes
	/// 'w' for Float, Double, Decimal, Percent and Currency masks or 'i' for other masks, so p
	/// stays equal across the whole integer run.
	/// </summary>
	protected int ClassifyDigit(char cP, ref char cN)
	{
		switch (cP)
		{
			case '.':
				if (cN != '0')
					return Digit9;
				else
					return ZeroDigit;
			case '9':
				if (cN != '0')
					return Digit9;
				else
					return ZeroDigit;
			case '0':
				if (cN != '0')
					return Digit9;
				else
					return ZeroDigit;
		}

		if (this.maskType == MaskType.Float
			|| this.maskType == MaskType.Double
			|| this.maskType == MaskType.Decimal
			|| this.maskType == MaskType.Percent
			|| this.maskType == MaskType.Currency)
		{
			cN = 'w';
			return NumericDigit;
		}
		else
		{
			cN = 'i';
			return IntegerDigit;
		}
	}
	/// <summary>
	/// Returning -1 with rc false leaves the comma as literal text. rc true drops it silently:
	/// either it is a second comma, or it comes after integer digits without directly following
	/// them. Directly after a run, cN takes the run's marker so later digits continue it: "9,999"
	/// is one run of 4 plus one GroupSeparator.
	/// </summary>
	protected int ClassifyComma(char cP, ref char cN, out bool rc)
	{
		rc = false;

		if (IsNumericMask())
		{

			if (this.FieldCounts[GroupSeparator] == 0)
			{
				if ((this.FieldCounts[NumericDigit] != 0 || this.FieldCounts[IntegerDigit] != 0)
					&& (cP != 'w' && cP != 'i'))
					rc = true;
				else
				{
					if (cP == 'w' || cP == 'i')
						cN = cP;

					return GroupSeparator;
				}
			}
			else
				rc = true;
		}

		return -1;
	}
	/// <summary>
	/// Largest run allowed per field kind; kinds out of range return 0.
	/// </summary>
	private int GetMaxFieldCount(int i)
	{
		if (i < 0 || i >= FieldKindCount)
			return 0;

		switch (i)
		{
			case 0:
				return 4;//"y"
			case 1:
				return 4;//"M"
			case 2:
				return 2;//"d"
			case 3:
				return 4;//"dddd"
			case 4:
				return 4;//"g"
			case 5:
				return 2;//"h"
			case 6:
				return 2;//"H"
			case 7:
				return 2;//"m"
			case 8:
				return 2;//"s"
			case 9:
				return 2;//"t"
			case 10:
				return 11;//"i"
			case 11://'w'
				if (IsMonetaryMask())
					return 29;
				else
					return 16;
			case 12://'0'
			case 13://'9'
				if (IsMonetaryMask())
					return 29;
				else
					return 16;
			case 15:
				return 1;//"."
			case 14:
			case 16:
			case 17:
			case 18:
			case 19:
				return 1;//",", "/", ":", "$", "%"
			default:
				throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.KnownFieldType"));
		}
	}
	/// <summary>
	/// With p false this finds the first literal segment following field position a. With p true it
	/// uses position a-1, meaning the literal just before field a, so a of 0 finds the leading
	/// literal at index -1. When no segment matches, it returns false with offset and length 0.
	/// </summary>
	protected bool FindSegment(int a, bool p, out int rIP, out int rC)
	{
		int i;
		int j;

		int A = a;
		if (p)
			A--;

		rIP = 0;
		rC = 0;

		if (A >= FieldOrder.Count)
		{
			throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.KnownFieldType"));
		}

		i = 0;
		j = -1;
		while (i < this.SegmentFieldIndexes.Count && j == -1)
		{
			if ((int)this.SegmentFieldIndexes[i] == A)
			{
				j = i;
			}
			else
				i++;
		}

		if (j == -1)
			return false;

		rIP = (int)this.SegmentStarts[j];
		rC = (int)this.SegmentLengths[j];

		return true;
	}
	public bool GetPrecedingSegment(int a, out int Of, out int Cn)
	{
		return FindSegment(a, true, out Of, out Cn);
	}
	public bool GetSegment(int a, out int Of, out int Cn)
	{
		return FindSegment(a, false, out Of, out Cn);
	}
	/// <summary>
	/// True only for a kind in range that has been seen; v receives its run length.
	/// </summary>
	public bool GetFieldCount(int i, out int v)
	{
		v = 0;

		if (i < 0 || i >= FieldKindCount)
			return false;

		int t = this.FieldCounts[i];
		if (t > 0)
		{
			v = t;
		}


		return (t > 0);
	}
	public int GetPositionCount()
	{
		return FieldOrder.Count;
	}
	/// <summary>
	/// Gives the kind at FieldOrder position i and that kind's count; returns false past the end.
	/// </summary>
	private bool GetFieldInfo(int i, out int t, out int c)
	{
		int vc;

		int v = -1;
		t = -1;
		c = 0;

		if (i < FieldOrder.Count)
			v = (int)FieldOrder[i];

		if (v < 0)
			return false;

		vc = this.FieldCounts[v];
		t = v;
		c = vc;

		return true;
	}
	/// <summary>
	/// Produces parallel arrays: one token per field position except the group separator, plus a
	/// literal offset and length before each token and one after the last, so there is always one
	/// more segment than there are tokens.
	/// </summary>
	protected MaskFormatter BuildMask()
	{
		int i;
		int iW;
		int t;
		int c;

		bool rF = false;
		int oI, nI;

		System.Collections.ArrayList ch = new System.Collections.ArrayList();
		System.Collections.ArrayList oIList = new System.Collections.ArrayList();
		System.Collections.ArrayList nlList = new System.Collections.ArrayList();
		MaskFormatter mm = null;

		bool bUseComma = false;
		bool blHasCurrency = false;
		bool blPositiveSign = false;
		int iDS = 0;
		int iW1 = 0;
		int iHasSup = 0;

		int iT = 0;
		int ic;
		int iC;

		iW = FieldOrder.Count;
		// Entry k is the literal before field k, and the entry added after the loop is the literal
		// after the last field.
		for (i = 0; i < iW; i++)
		{
			GetPrecedingSegment(i, out oI, out nI);
			oIList.Add(oI);
			nlList.Add(nI);
		}
		GetSegment(iW - 1, out oI, out nI);
		oIList.Add(oI);
		nlList.Add(nI);


		int iCommaIndex = -1;
		for (i = 0; i < iW; i++)
		{
			if (!this.GetFieldInfo(i, out t, out c))
			{
				rF = true;
				break;
			}

			// Both fraction kinds map to one token sized by their combined count. That total later
			// becomes MinFractionWidth, and the zero count alone becomes MaxFractionWidth.
			if (t == ZeroDigit || t == Digit9)
			{
				iT = this.FieldCounts[ZeroDigit];
				ic = iT + this.FieldCounts[Digit9];
			}
			else
				ic = c;

			iC = GetFieldToken(t, ic);
			if (iC == 0)
			{
				throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidFieldSpecified"));
			}
			else if (iC == 40)
			{
				bUseComma = true;
				iCommaIndex = i;//record comma pos

			}
			else
			{

				ch.Add(iC);

				switch (iC)
				{
					case 24:
						iDS = ic;//digits before dot
						break;
					case 26:
						iW1 = ic;
						break;
					case 28:
						iHasSup = ic;
						// The literal before the fraction run gets length 0.
						if (i > 0)
							nlList[i] = 0;
						break;
					case 45:
						blHasCurrency = true;
						break;
					case 46:
						blPositiveSign = true;
						break;
				}
			}
		}

		if (rF)
		{
			return null;
		}

		// Dropping the comma token shifted the later tokens down by one, so the literal after the
		// comma is merged into the one before it. The comma adds nothing to LiteralText, so the
		// two literals are adjacent. In "x,y9", lengths 1 and 1 become one segment at offset 0
		// with length 2; if the earlier literal was empty, the merged segment takes the later
		// offset.
		if (iCommaIndex != -1)
		{
			if ((int)nlList[iCommaIndex + 1] > 0)
			{
				bool bSupFirst = (int)nlList[iCommaIndex] == 0;
				nlList[iCommaIndex] = (int)nlList[iCommaIndex] + (int)nlList[iCommaIndex + 1];
				if (bSupFirst)
					oIList[iCommaIndex] = oIList[iCommaIndex + 1];
			}
			//remove comma item
			oIList.RemoveAt(iCommaIndex + 1);
			nlList.RemoveAt(iCommaIndex + 1);

		}

		string strLit = this.LiteralText.ToString();
		ValidateNumericFollowers(ch, oIList, nlList, strLit);

		mm = new MaskFormatter(this.maskType, (int[])oIList.ToArray(typeof(int)),
			(int[])nlList.ToArray(typeof(int)), (int[])ch.ToArray(typeof(int)),
			strLit);

		//options
		if (bUseComma)
			mm.GroupingEnabled = true;

		if (iDS > 0)
			mm.IntegerDigits = iDS;

		if (iW1 > 0)
			mm.DecimalDigits = iW1;

		if (iHasSup > 0)
			mm.MinFractionWidth = iHasSup;

		if (iT > 0)
			mm.MaxFractionWidth = iT;

		if (blHasCurrency)
			mm.ShowCurrencySymbol = true;

		if (blPositiveSign)
			mm.UsePositiveSign = true;

		// AllowBlankInput is true when the last integer-part digit was '0', or when no
		// integer-part digit appeared.
		if (this.maskType == MaskType.Integer || this.maskType == MaskType.Float
			|| this.maskType == MaskType.Double || this.maskType == MaskType.Decimal
			|| this.maskType == MaskType.Currency || this.maskType == MaskType.Percent)
		{
			mm.AllowBlankInput = this.LeadingZero;
		}

		// AutoCompleteDate is set when there are at least two tokens and none of them is 7 or 8,
		// which GetFieldToken gives for day runs of one or two letters.
		if ((this.maskType == MaskType.Date) || (this.maskType == MaskType.DateTime)
			|| (this.maskType == MaskType.SimpleDate) || (this.maskType == MaskType.SimpleDateTime))
		{
			if (ch.Count >= 2)
			{
				bool blStringField = false;
				foreach (int li in ch)
				{
					if ((li == 7) || (li == 8))
					{
						blStringField = true;
						break;
					}
				}

				if (!blStringField)
					mm.AutoCompleteDate = true;
			}
		}

		return mm;
	}
	/// <summary>
	/// For each token that IsPaddedToken accepts, this rejects a following literal whose first
	/// character is a digit. When no literal follows, it rejects a directly following field token.
	/// Entry i+1 of the segment lists is the literal after token i.
	/// </summary>
	protected void ValidateNumericFollowers(System.Collections.ArrayList fl, System.Collections.ArrayList iPosList, System.Collections.ArrayList cntList, string strLit)
	{
		int iC;

		iC = fl.Count;
		for (int i = 0; i < iC; i++)
		{
			if (MaskFormatter.IsPaddedToken((int)fl[i]))
			{
				if ((int)cntList[i + 1] > 0)
				{
					if (char.IsDigit(strLit[(int)iPosList[i + 1]]))
					{
						throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.NumericFieldFollowedByDigit"));
					}
				}
				else if (i + 1 < iC)
				{
					if (MaskFormatter.IsFieldToken((int)fl[i + 1]))
					{
						throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.NumericFieldFollowedByNumericField"));
					}
				}
			}
		}

	}
	/// <summary>
	/// Maps a field kind and its run length to the token code used by MaskFormatter, throwing for
	/// lengths the kind does not accept. For example, month runs of 1 to 4 give codes 3 to 6, while
	/// a year accepts only 1, 2 or 4 letters.
	/// </summary>
	private int GetFieldToken(int t, int c)
	{
		int returnNumber = 0;

		switch (t)
		{
			case 0:
				if (c == 1)
				{
					returnNumber = 30;
				}
				else if (c == 2)
				{
					returnNumber = 1;
				}
				else if (c == 4)
				{
					returnNumber = 2;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidYCount"));
				}
				break;
			case 1:
				if (c <= 4)
				{
					returnNumber = 3 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidMCount"));
				}
				break;
			case 2:
				if (c <= 2)
				{
					returnNumber = 7 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidDCount"));
				}
				break;
			case 3:
				if (c <= 4)
				{
					returnNumber = 7 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidDCount"));
				}
				break;
			// An era accepts 1, 2 or 4 letters; a run of 3 throws.
			case 4:
				if (c <= 2)
				{
					returnNumber = 11 + c - 1;
				}
				else if (c == 4)
				{
					returnNumber = 13;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidLowerGCount"));
				}
				break;
			case 5:
				if (c <= 2)
				{
					returnNumber = 14 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidLowerHCount"));
				}
				break;
			case 6:
				if (c <= 2)
				{
					returnNumber = 16 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidHCount"));
				}
				break;
			case 7:
				if (c <= 2)
				{
					returnNumber = 18 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidLowerMCount"));
				}
				break;
			case 8:
				if (c <= 2)
				{
					returnNumber = 20 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidLowerSCount"));
				}
				break;
			case 9:
				if (c <= 2)
				{
					returnNumber = 22 + c - 1;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidLowerTCount"));
				}
				break;
			case 10:
				// Integer-part runs are limited to 10 digits here.
				if (c <= 10)
				{
					returnNumber = 24;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidICount"));
				}
				break;
			case 11:
				// && binds tighter than ||, so Decimal and Currency masks accept up to 29 digits
				// and all other masks 16.
				if (IsMonetaryMask() && c <= 29 || c <= 16)
				{
					returnNumber = 26;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidWCount"));
				}
				break;
			case 12:
			case 13:
				if (IsMonetaryMask() && c <= 29 || c <= 16)
				{
					returnNumber = 28;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidDigitCount"));
				}
				break;
			case 14:
				if (c > 1)
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidCommaCount"));
				}
				else
				{
					returnNumber = 40;
				}
				break;
			case 15:
				if (c == 1)
				{
					returnNumber = 42;
				}
				else
				{
					throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.InvalidDecimalPointCount"));
				}
				break;
			case 16:
				returnNumber = 43;
				break;
			case 17:
				returnNumber = 44;
				break;
			case 18:
				returnNumber = 45;
				break;
			case 19:
				returnNumber = 46;
				break;
			default:
				throw new System.ArgumentException(FpWinResource._b.GetString("FpWin.UnknowMaskChar"));
		}

		return returnNumber;
	}
	public bool IsNumericMask()
	{
		return (this.maskType == MaskType.Integer
			|| this.maskType == MaskType.Float
			|| this.maskType == MaskType.Double
			|| this.maskType == MaskType.Decimal
			|| this.maskType == MaskType.Currency
			|| this.maskType == MaskType.Percent);
	}
	/// <summary>
	/// These two types raise the digit limits from 16 to 29.
	/// </summary>
	internal bool IsMonetaryMask()
	{
		return (this.maskType == MaskType.Decimal
			|| this.maskType == MaskType.Currency);
	}
	/// <summary>
	/// A backslash escapes the next character. When held as the previous-character marker, it also
	/// means the last character was literal.
	/// </summary>
	protected const char EscapeChar = '\\';
	protected const int NoField = -1;
	/// <summary>
	/// Field kinds: each one indexes FieldCounts and GetMaxFieldCount, and FieldKindCount sizes the
	/// array.
	/// </summary>
	protected const int YearField = 0;
	protected const int MonthField = 1;
	protected const int DayField = 2;
	protected const int DayNameField = 3;
	protected const int EraField = 4;
	protected const int Hour12Field = 5;
	protected const int Hour24Field = 6;
	protected const int MinuteField = 7;
	protected const int SecondField = 8;
	protected const int AmPmField = 9;
	protected const int IntegerDigit = 10;
	protected const int NumericDigit = 11;
	protected const int ZeroDigit = 12;
	protected const int Digit9 = 13;
	protected const int GroupSeparator = 14;
	protected const int DecimalPoint = 15;
	protected const int DateSeparator = 16;
	protected const int TimeSeparator = 17;
	protected const int CurrencySymbol = 18;
	protected const int PercentSymbol = 19;
	protected const int FieldKindCount = 20;

	protected int[] FieldCounts;
	/// <summary>
	/// FieldOrder holds one field kind per field position in mask order. The three segment lists
	/// run in parallel, one entry per literal run.
	/// </summary>
	protected System.Collections.ArrayList FieldOrder = new System.Collections.ArrayList();
	protected System.Text.StringBuilder LiteralText = new System.Text.StringBuilder();
	//store segment data
	protected System.Collections.ArrayList SegmentStarts = new System.Collections.ArrayList();
	protected System.Collections.ArrayList SegmentLengths = new System.Collections.ArrayList();
	protected System.Collections.ArrayList SegmentFieldIndexes = new System.Collections.ArrayList();

	protected MaskType maskType;
	/// <summary>
	/// ParseChar sets this from whether the latest integer-part digit was '0'.
	/// </summary>
	protected bool LeadingZero = true;
}
