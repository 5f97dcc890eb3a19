using System;
using System.Collections;
using System.Text;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;
using System.Collections.Generic;

/// <summary>
/// Parser for mask format strings
/// </summary>
internal class MaskParser : MaskParserBase
{

	#region Constant

    protected const char EscapeChar = '\\';
		protected const int NoField = -1;
		protected const int YearField = 0;
		protected const int TwoDigitYear = 1;
		protected const int FourDigitYear = 2;
		protected const int MonthNumber = 3;
		protected const int MonthNameShort = 4;
		protected const int MonthNameLong = 5;
		protected const int DayNumber = 6;
		protected const int DayName = 7;
		protected const int HourField = 8;
		protected const int MinuteField = 9;
		protected const int IntegerMaxDigits = 10;
		protected const int DecimalField = 11;
		protected const int DigitField = 12;
		protected const int LowerGField = 13;
		protected const int LowerHField = 14;
		protected const int DecimalPointField = 15;
		protected const int WildcardField = 16;
		protected const int TimeSeparatorField = 17;
		protected const int LowerMField = 18;
		protected const int LowerSField = 19;
		protected const int LowerSFieldCount = 20;
		/// <summary>
		/// Domain max
		/// </summary>
		protected const int FieldTypeCount = 21;

		#endregion

		#region Member

		protected FarPoint.Win.SuperEdit.MaskType MaskType;			// the type of SuperEdit it is based for
		protected List<MaskField> FieldList = null; // the structure keeps the every format informations
		protected StringBuilder MaskText = new StringBuilder();	// the literal attached at each actual field
		/// <summary>
		/// Start of each literal segment; each member contains an index in MaskText
		/// </summary>
		protected ArrayList SegmentStarts = new ArrayList();
		/// <summary>
		/// the length of LiteralValue which is attached on each field, the length doesn't include field
		/// </summary>
		protected ArrayList SegmentLengths = new ArrayList();
		/// <summary>
		/// Index of the field that precedes each literal segment
		/// </summary>
		protected ArrayList FieldIndexes = new ArrayList();

		protected bool AllowEmpty = true;

		private bool inQuotes = false;
		#endregion

		#region I/F Implementation

        /// <summary>
        /// Parse
        /// </summary>
        /// <param name="MaskString">mask format string</param>
        /// <param name="maskType"></param>
        /// <returns>succeeded, return the formatter; fail, return null</returns>
        public override MaskFormatterBase Parse(string MaskString, FarPoint.Win.SuperEdit.MaskType maskType)
		{
			int index,endIndex;
			char prevChar = (char)0;
			bool isParseOk = true;
			MaskFormatter3 retMaskParam;
			int prevSubType = NoField;
			Offset = -1;
			MaskType = FarPoint.Win.SuperEdit.MaskType.None;
			FieldList = new List<MaskField>();
			MaskText = new StringBuilder();
			SegmentStarts = new ArrayList();
			SegmentLengths = new ArrayList();
			FieldIndexes = new ArrayList();
			inQuotes = false;

			// An unusable mask type or an empty mask throws instead of returning null. Callers
			// must be ready for ArgumentException from Parse as well as for a null result.
			if((maskType == MaskType.None) || (maskType == MaskType.PicMask) || (MaskString == null) || (MaskString.Length <= 0))
				// no we should not really throw a exception, but its much easier to code this way,
				// so we preffer this instead of filling Parse with tones of if-else-return null,
				// which nobody would check if not throw exception

				throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidOrNullMask"));
			
			MaskType = maskType;

			// Parsing stops at the first character for which ParseChar reports failure.
			for (index = 0, endIndex = MaskString.Length; ((index < endIndex) && isParseOk); )
			{
				isParseOk = ParseChar(MaskString, endIndex, ref index,
					ref prevChar, ref prevSubType);
			} // for - maskString

			if(!isParseOk)
				return null;

			retMaskParam = BuildMask(); 

			// when arrive here, parse was ok, forming a data,
			// if not success, we wouldn't arrive here, function would be already exited with appropriate value

			MaskText = null;
			SegmentStarts = null;
			SegmentLengths = null;
			FieldIndexes = null;
			FieldList = null;
			return retMaskParam;
		}

		#endregion

		#region parser
		/// <summary>
		/// Parser for one character in mask format string
		/// </summary>
		/// <param name="MaskString">format string</param>
		/// <param name="len">length of format string</param>
		/// <param name="index">offset of format string</param>
		/// <param name="prevChar">previous character</param>
		/// <param name="prevSubType"></param>
		/// <returns>succeeded, return true</returns>
		protected bool ParseChar(string MaskString,int len,ref int index,
			ref char prevChar, ref int prevSubType)
		{
			int subType = NoField;
			char c = (char)0;
			char thisChar = MaskString[index];
			bool bContainSpecialMaskChar = false;
            bool fContainKorean = false;

            // Inside quotes every character is stored as literal text until the closing quote. The
            // closing quote itself is never stored.
            if(inQuotes)	// we are inside quotes
			{
				if(thisChar == '\'')
				{
					inQuotes = false;
					// Skip the single quote.
					++index;
					// the closing quote itself is not stored; parse the following character if more than one remains
					return index + 1 >= len || this.ParseChar(MaskString, len, ref index, ref prevChar, ref prevSubType);
				}
                c = thisChar;
			}
			else
			{
				switch(thisChar)
				{
					case EscapeChar:
						// A backslash at the very end has nothing to escape, so it is kept as a
						// literal backslash.
						if( (index + 1) == len)
						{
							// Cannot escape
							c = thisChar;
						}
						else
						{
							// Skip the escape char
							c = MaskString[index + 1];
							index++;
						}
						break;
					case '\'':
						// A quote in the last position stores nothing and does not enter quoted
						// mode, so it is silently dropped.
						if( (index + 1) == len || inQuotes)
						{
							// Can't open a quote at the end, or already in quotes
							break;
						}

						inQuotes = true;

						// A quote that directly follows a year field and opens on the year
						// character marks that year field as Quoted. ConvertFieldToType then maps
						// y, yy and yyyy to 47, 48 and 49 instead of 30, 1 and 2. The year
						// character itself is still stored as literal text.
						if( (prevSubType == 0)
						 && (index + 1 < len)
						 && (MaskString[index + 1] == '\u5E74')) // year character after a year field
						{
                            fContainKorean = true;
                            c = MaskString[index+1];
							index++;
                        }
						else
						{
							// The first character after an opening quote is consumed here as a
							// literal, which also lets a doubled quote produce a literal quote.
							c = MaskString[++index];
						}
						break;
					case 'y':
						// In numeric mask types the date and time letters are plain literals, not
						// fields.
						if(!IsNumericMaskType())
						{
							subType = 0;
						}
						else
						{
							c = thisChar;
						}
						break;
					case 'M':
						if(!IsNumericMaskType())
						{
							if(prevChar != 'M')
							{
								subType = 1;
							}
							else
							{
								subType = prevSubType;
							}
						}
						else
						{
							c = thisChar;
						}
						break;
					case 'd':
						if(!IsNumericMaskType())
						{
							if(prevChar != 'd')
							{
								subType = 2;
							}
							else
							{

								// A second 'd' after a day-number field with Count >= 2 retypes
								// that field to 3, and the following increment then adds to it.
								// For "ddd", the third 'd' turns the field from type 2 into type 3
								// with Count 3.
								MaskField tmpField = FieldList[FieldList.Count - 1];
								if(tmpField.FieldType == 2)
								{
									if(tmpField.Count >= 2)
									{
										subType = 3;
										tmpField.FieldType = subType;
									}
									else
									{
										subType = 2;
									}
								}
								else
								{
									subType = prevSubType;
								}
							}
						}
						else
						{
							c = thisChar;
						}
						break;
					case 'g':
						if(!IsNumericMaskType())
						{
							subType = 4;
						}
						else
						{
							c = thisChar;
						}
						break;
					case 'H':
						if(!IsNumericMaskType())
						{
							subType = 6;
						}
						else
						{
							c = thisChar;
						}
						break;
					case 'h':
						if(!IsNumericMaskType())
						{
							subType = 5;
						}
						else
						{
							c = thisChar;
						}
						break;
					case 'm':
						if(!IsNumericMaskType())
						{
							subType = 7;
						}
						else
						{
							c = thisChar;
						}
						break;
					case 's':
						if(!IsNumericMaskType())
						{
							subType = 8;
						}
						else
						{
							c = thisChar;
						}
						break;
					case 't':
						if(!IsNumericMaskType())
						{
							subType = 9;
						}
						else
						{
							c = thisChar;
						}
						break;
					case '0':
						c = thisChar;
						break;
					case '9':
						c = thisChar;
						break;
					case ',':
						subType = NoField;
						if (subType == NoField && !(bContainSpecialMaskChar))
						{
							c = thisChar;
						}
						break;
					case '.':
						if(prevChar == 'w')
						{
							subType = DecimalPointField;
						}
						else
						{
							c = thisChar;
						}
						break;
					case '/':
						if(!IsNumericMaskType())
						{
							subType = 16;
						}
						else
						{
							c = thisChar;
						}
						break;
					case ':':
						if(!IsNumericMaskType())
						{
							subType = TimeSeparatorField;
						}
						else
						{
							c = thisChar;
						}
						break;
					default:
                        c = thisChar;
						break;
				}
			}

			if (fContainKorean)
			{
				FieldList[FieldList.Count - 1].Quoted = true;
			}
			
			// ************************************
			// if this is field, a) set the subtype and b) store the structure
			// the data sent to the server is based on this
			// ***********************************
			if (subType != NoField)
			{
				if (FieldList.Count > 0)
				{
					// A character that differs from the previous one opens a new field. '/' (16)
					// and ':' (TimeSeparatorField) always open their own field, even when
					// repeated. Any other repeated field character only grows the current field's
					// Count, so "yyyy" becomes one field with Count 4.
					if (prevChar != thisChar || subType == 16 || subType == TimeSeparatorField)
					{
						MaskField param = new MaskField(subType, 1);
						FieldList.Add(param);
					}
					else
					{
						MaskField p = FieldList[FieldList.Count - 1];
						// Count is checked before it is incremented against the limit for this
						// subtype.
						if (p.Count > QueryMaxLength(subType))
						{
							throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.TooManyFormat"));
						}
						p.Count = p.Count + 1;
					}

				}
				else
				{
					FieldList.Add(new MaskField(subType, 1));
				}

			}
			// **************************************
			// if literal not empty,
			// a) update literal ArrayList
			// and 
			// b) update MaskText
			// ***************************************
			else if(c != (char)0)
			{
				// After every literal, prevChar is set to EscapeChar instead of the character
				// itself. The next literal therefore extends the current segment rather than
				// opening a new one. For example, "yyyy/-MM" gives one segment "-" after the year
				// field, and "ab" after a field gives one segment of length 2.
				if (prevChar == EscapeChar)
				{
					if(SegmentStarts.Count == 0)
					{
						throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.ZeroCount"));
					}
					// Fields add nothing to MaskText, so growing the last length by one stays in
					// step with the Append below.
					SegmentLengths[SegmentLengths.Count - 1] = (int)SegmentLengths[SegmentLengths.Count - 1] + 1;	
				}
				else
				{

					// At most 22 literal segments are accepted. The 23rd separate segment throws.
					if (SegmentStarts.Count == 22)
					{
						throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.TooManySegment"));
					}
					// Each segment records where it starts in MaskText and the field it follows.
					// FieldList.Count - 1 is -1 for text that comes before any field.
					SegmentStarts.Add(MaskText.Length);
					SegmentLengths.Add(1);
					FieldIndexes.Add(FieldList.Count - 1);
				}
				MaskText.Append(c);
			}

			// the next character needs to know whether the last one was literal or field,
			// cuz according to this information, we should increment format or literal
			prevChar = c != (char)0 ? EscapeChar : thisChar;
			prevSubType = subType;
			index++;
			return true;
		}

		#endregion

		#region private helper
		/// <summary>
		/// return the maximum length of a field
		/// </summary>
		/// <param name="subType">subtype(or previous subtype)</param>
		/// <returns>the length</returns>
		private int QueryMaxLength(int subType)
		{
			// Out-of-range subtypes return 0 instead of throwing, so any count exceeds the limit
			// in the caller.
			if (subType < 0 || subType >= FieldTypeCount)
				return 0; // to imply Error

			switch (subType)
			{
				case 0:
					{
						return 4;
					}
				case 1:
				case 20:
					{
						return 4;
					}
				case 2:
					{
						return 2;
					}
				case 3:
					{
						return 4;
					}
				case 4:
					{
						return 4;
					}
				case 5:
					{
						return 2;
					}
				case 6:
					{
						return 2;
					}
				case 7:
					{
						return 2;
					}
				case 8:
					{
						return 2;
					}
				case 9:
					{
						return 2;
					}
				case 10:
					{
						// This returns 11, the value of DecimalField, as the digit limit for this
						// subtype.
						return DecimalField;
					}
				case 11:
					{
						// Decimal and Currency masks allow up to 29 digits, and other types allow
						// 16.
						if(IsCurrencyMaskType()) // DecimalMask, CurrencyMask
							return 29;
						else
							return 16;
					}
				case 12:
				case 13:
					{
						if(IsCurrencyMaskType()) // DecimalMask, CurrencyMask
							return 29;
						else
							return 16;
					}
				case 15:
					{
						return 1;
					}
				case 14:
				case 16:
				case 17:
				case 18:
				case 19:
					{
						return 1;
					}
				default:
					{
						throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.KnownFieldType"));
					}
			}
		}
		#endregion

		#region API
		// not the nicest solution, but this is the only solution we found without rescrictions
		protected bool TryGetFieldInfo(int index, bool isBeginIndex, out int start, out int length)
		{
			// The segment before field i is the one recorded after field i - 1, hence the
			// decrement. For field 0 the lookup uses -1, which matches text written before any
			// field. Only the first matching segment is returned. When none matches, start and
			// length are 0 and the result is false.
			int helpOffset;
			int domainIterator;
			if (isBeginIndex) 
				index--; // because its actually end index of prev element
            
			start = 0;
			length = 0;
			
			// Indexes at or above the field count throw rather than return false.
			if(index >= FieldList.Count)
				throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.KnownFieldType"));

			domainIterator = 0;

            helpOffset = -1;
			while(domainIterator < FieldIndexes.Count && helpOffset == -1)
			{
				if ((int)FieldIndexes[domainIterator] == index) 
					helpOffset = domainIterator;
				else		
					domainIterator++;
            }
			
			if (helpOffset == -1) // not found
				return false;

			start = (int)SegmentStarts[helpOffset];
			length = (int)SegmentLengths[helpOffset];
			return true;
		}

		/// <summary>
		/// takes an index of field, and returns the literal segment in front of the field in MaskText
		/// </summary>
		/// <param name="index">index of field in fields</param>
		/// <param name="start">where the segment starts in MaskText</param>
		/// <param name="length">return length of domain of this field</param>
		/// <returns>true if a segment was found</returns>
		public bool TryGetPreviousFieldInfo(int index, out int start, out int length)
		{
			return TryGetFieldInfo(index, true, out start, out length);
		}

		/// <summary>
		/// same as last method exept it returns the literal segment after the field
		/// </summary>
		/// <param name="index"></param>
		/// <param name="start"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public bool TryGetFieldInfoAt(int index, out int start, out int length)
		{
			return TryGetFieldInfo(index, false, out start, out length);
		}

		/// <summary>
		/// return number of fields
		/// </summary>
		/// <returns>number of fields</returns>
		public int GetFieldCount()
        {
            return FieldList.Count;
        }
		#endregion API

        #region Query FieldInfo(s)
		private bool QueryFieldInfo(int index, out int subType,out int length, out bool fIsCopy)
		{
			fIsCopy = false;
			int type = -1;
			subType  = -1;
			length = 0;

			if (index < FieldList.Count)
			{
				MaskField param = FieldList[index];
				type = param.FieldType;
				if (type < 0)
					return false;

				subType = type;
				length = param.Count;
				fIsCopy = param.Quoted;

				return true;
			}

			return false;
		}

		#endregion
        #region Internal conversion routines
        /// <summary>
        /// Builds the formatter from the parsed fields and literals
        /// </summary>
        /// <returns></returns>
        protected MaskFormatter3 BuildMask()
		{
			int helpIndex,helpResult,bufferLength;
			bool IsCopy,isParseOk = true;
			// fieldsBegin and fieldsEnd get numFields + 1 entries. Entry i describes the literal
			// before field i, and the last entry describes the literal after the last field.
			// ValidateNumericFields relies on this extra entry.
			ArrayList fieldTypes = new ArrayList(), fieldsBegin = new ArrayList(), fieldsEnd = new ArrayList();
			MaskFormatter3 retMaskParam = null;
			bool showCurrencySymbol = false;
			bool bContainCommaFormat = false;
			bool allowNegativeValues = false;
			int integerDigits = 0;
			int decimalDigits = 0;
			int fractionDigits = 0;
			int fixedFieldWidth = 0;

			int numFields = FieldList.Count;
			for(int i=0;i<numFields;i++)
			{
				// A missing segment leaves start and length at 0, so a field with no literal
				// before it gets a zero-length entry.
				this.TryGetPreviousFieldInfo(i, out helpIndex, out bufferLength);
				fieldsBegin.Add(helpIndex);
				fieldsEnd.Add(bufferLength);

			}
			this.TryGetFieldInfoAt(numFields - 1, out helpIndex, out bufferLength);
			fieldsBegin.Add(helpIndex);
			fieldsEnd.Add(bufferLength);
			
			int removalIndex = -1;
			for(int i=0;i<numFields;i++)
			{
				isParseOk = QueryFieldInfo(i,out helpIndex, out bufferLength , out IsCopy);

				if(!isParseOk)
				{
					isParseOk = false;
					break;
				}

				helpResult = ConvertFieldToType(helpIndex, bufferLength, IsCopy);

				if(helpResult == 0)
					throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidFieldSpecified"));

				// The group-separator field (40) is not added to fieldTypes. The entry describing
				// the literal after it is merged below, so the position arrays stay exactly one
				// longer than fieldTypes.
				if(helpResult == 40)
				{
					bContainCommaFormat = true;
					removalIndex = i;
				}	
				else
				{
					fieldTypes.Add(helpResult);

					switch (helpResult)
					{
						case 25:
							{
								break;
							}
						case 27:
							{
								break;
							}
						case 24:
							{
								integerDigits = bufferLength;
								break;
							}
						case 26:
							{
								decimalDigits = bufferLength;
								break;
							}
						case 28:
							{
								fractionDigits = bufferLength;
								if (i > 0)
								{
									// For a digit field that is not the first, the literal in
									// front of it is reduced to zero length. Its start is kept.
									fieldsEnd[i] = 0;
								}
								break;
							}
						case 45:
							{
								showCurrencySymbol = true;
								break;
							}
						case 46:
							{
								allowNegativeValues = true;
								break;
							}
						default:
							{
								break;
							}
					}
				}

			} // for maskField(j)

			if(!isParseOk)
				return null;

			if (removalIndex != -1)
			{
				// The literals before and after the separator are adjacent in MaskText, because
				// fields contribute no text, so their lengths can be summed. If the literal before
				// was empty, the start is taken from the one after. For example, "" at 3 plus "-"
				// at 3 with length 1 becomes start 3, length 1.
				if ((int)fieldsEnd[removalIndex + 1] > 0)
				{
					bool fChange = ((int)fieldsEnd[removalIndex] == 0);
					fieldsEnd[removalIndex] = (int)fieldsEnd[removalIndex] + (int)fieldsEnd[removalIndex + 1];
					if (fChange)
					{
						fieldsBegin[removalIndex] = fieldsBegin[removalIndex + 1];
					}
				}
				// This merge assumes at most one group separator field. removalIndex keeps only
				// the last one found.
				fieldsBegin.RemoveAt(removalIndex + 1);
				fieldsEnd.RemoveAt(removalIndex + 1);
			} // remove of comma

			string maskKey = MaskText.ToString();
			// This throws on invalid numeric placement before any formatter is created.
			this.ValidateNumericFields(fieldTypes,fieldsBegin,fieldsEnd,maskKey);
			retMaskParam = new MaskFormatter3(MaskType,(int[])fieldsBegin.ToArray(typeof(int)),
				(int[])fieldsEnd.ToArray(typeof(int)),(int[])fieldTypes.ToArray(typeof(int)),maskKey);

			// Optional properties are only set when a value was found, so the formatter defaults
			// apply otherwise.
			if (bContainCommaFormat)
			{
				retMaskParam.GroupingEnabled = true;
			}
			if (integerDigits > 0)
			{
				retMaskParam.IntegerDigits = integerDigits;
			}
			if (decimalDigits > 0)
			{
				retMaskParam.DecimalDigits = decimalDigits;
			}
			if (fractionDigits > 0)
			{
				retMaskParam.MinFractionWidth = fractionDigits;
			}
			if (fixedFieldWidth > 0)
			{
				retMaskParam.MaxFractionWidth = fixedFieldWidth;
			}
			if (showCurrencySymbol)
			{
				retMaskParam.ShowCurrencySymbol = true;
			}
			if (allowNegativeValues)
			{
				retMaskParam.UsePositiveSign = true;
			}

			#region Check4StringParsing
			if(MaskType == FarPoint.Win.SuperEdit.MaskType.Date || MaskType == FarPoint.Win.SuperEdit.MaskType.DateTime || MaskType == FarPoint.Win.SuperEdit.MaskType.SimpleDate || MaskType == FarPoint.Win.SuperEdit.MaskType.SimpleDateTime)
			{
				// The date range check is switched on only for date masks with at least two
				// fields, none of which was converted to type 7 or 8.
				if(fieldTypes.Count >= 2)
				{
					bool bHour = false;
					foreach (var item in fieldTypes)
					{
						if(((int)item == 7 || (int)item == 8))
						{
							bHour = true;
							break;
						}
					}

					if(!bHour)
						retMaskParam.AutoCompleteDate = true;
				}
			}
			#endregion

			return retMaskParam;
		}
        /// <summary>
        /// checks that numeric fields are not followed by digits or by other numeric fields
        /// </summary>
        /// <param name="fieldTypes"></param>
        /// <param name="fieldsBegin"></param>
        /// <param name="fieldsEnd"></param>
        /// <param name="metaMask"></param>
        protected void ValidateNumericFields(ArrayList fieldTypes,ArrayList fieldsBegin,ArrayList fieldsEnd,string metaMask)
        {
            int i;
            for(i = 0;i<fieldTypes.Count;i++)
            {
                // A padded field followed directly by literal text must not have that text start
                // with a digit. Without any literal in between, the next field must not be
                // numeric. i + 1 is always valid in fieldsBegin and fieldsEnd because they hold
                // one entry more than fieldTypes.
                if(MaskFormatter3.IsPaddedToken((int)fieldTypes[i]))
                {
                    if((int)fieldsEnd[i+1] > 0)
                    {
                        // Only the first character of the following literal is checked.
                        if(char.IsDigit(metaMask[(int)fieldsBegin[i+1]]))
							throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.NumericFieldFollowedByDigit"));
                    }
                    else
                    {
                        if(i + 1 < fieldTypes.Count && MaskFormatter3.IsFieldToken((int)fieldTypes[i+1]))
							throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.NumericFieldFollowedByNumericField"));
                    }
                }
            }
        }
        /// <summary>
        /// Converts a parsed field kind and its length to the field type used by the formatter
        /// </summary>
        /// <param name="fieldKind">field kind</param>
        /// <param name="length">length of the field</param>
        /// <param name="IsCopy">the field is followed by a quoted year character</param>
        /// <returns></returns>
        private int ConvertFieldToType(int fieldKind,int length,bool IsCopy)
		{
			int returnValue = 0;

			// Each parsed kind maps to a formatter type code, and the repeat count is validated
			// here. For example, M with Count 3 gives 3 + 3 - 1 = 5, d with Count 2 gives 8, H
			// with Count 2 gives 17, and t with Count 1 gives 22. A count outside the allowed
			// range throws instead of returning 0.
			switch(fieldKind) 
			{
				case 0:
				{
					// Only 1, 2 or 4 year letters are accepted, so "yyy" throws.
					if(length == 1) returnValue = IsCopy ? 47 : 30;
					else if(length == 2) returnValue = IsCopy ? 48 : 1;
					else if(length == 4) returnValue = IsCopy ? 49 : 2;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidYCount"));
					break;
				}
				case 1:
				case 20:
				{
					if(length <= 4)
						returnValue = (3 + length) - 1;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidMCount"));
					break;
				}
				case 2:
				{
					if(length <= 2)
						returnValue = (7 + length) - 1;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidDCount"));
					break;
				}
				case 3:
				{
					if(length <= 4)
						returnValue = (7 + length) - 1; 
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidDCount"));
					break;
				}
				case 4:
				{
					// g accepts lengths 1, 2 or 4 only, so "ggg" throws.
					if(length <= 2)
						returnValue = DecimalField + length - 1;
					else if(length == 4)
						returnValue = LowerGField;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerGCount"));
					break;
				}
				case 5:
				{
					if(length <= 2)
						returnValue = LowerHField + length - 1;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerHCount"));
					break;
				}
				case 6:
				{
					if(length <= 2)
						returnValue = (16 + length) - 1; 
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidHCount"));
					break;
				}
				case 7:
				{
					if(length <= 2)
						returnValue = LowerMField + length - 1;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerMCount"));
					break;
				}
				case 8:
				{
					if(length <= 2)
						returnValue = LowerSFieldCount + length - 1;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerSCount"));
					break;
				}
				case 9:
				{
					if(length <= 2)
						returnValue = (22 + length) - 1; 
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidLowerTCount"));
					break;
				}
				case 10:
				{
					if(length <= IntegerMaxDigits)
						returnValue = 24;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidICount"));
					break;
				}
				case 11:
				{
					// This groups as (currency type and length <= 29) or length <= 16. Currency
					// and Decimal masks accept up to 29 digits, and all other types up to 16.
					if( (this.IsCurrencyMaskType() && (length <= 29 ) || (length <= 16)))
						returnValue = 26;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidWCount"));
					break;
				}
				case 12:
				case 13:
				{
					if( (this.IsCurrencyMaskType() && (length <= 29 ) || (length <= 16)))
						returnValue = 28;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidDigitCount"));
					break;
				}
				case 14:
				{
					// Only a single separator character is allowed.
					if(length > 1)
						throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidCommaCount"));
					else
						returnValue = 40;
							
					break;
				}
				case 15:
				{
					if(length == 1)
						returnValue = 42;
					else throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidDecimalPointCount"));
					break;
				}
				case 16:
				{
					returnValue = 43;
					break;
				}
				case 17:
				{
					returnValue = 44;
					break;
				}
				case 18:
				{
					returnValue = 45;
					break;
				}
				case 19:
				{
					returnValue = 46;
					break;
				}
				default:
				{
					throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.UnknowMaskChar"));
				}

			}

			return returnValue;
		}
		#endregion

        public MaskParser() { }
        #region Helper
        public bool IsNumericMaskType()
        {
            // take into account only MaskTypes we are currently use with Parser
            return (MaskType == FarPoint.Win.SuperEdit.MaskType.Integer || MaskType == FarPoint.Win.SuperEdit.MaskType.Float || MaskType == FarPoint.Win.SuperEdit.MaskType.Double  || MaskType == FarPoint.Win.SuperEdit.MaskType.Decimal || MaskType == FarPoint.Win.SuperEdit.MaskType.Currency || MaskType == FarPoint.Win.SuperEdit.MaskType.Percent);
        }

        internal bool IsCurrencyMaskType()
        {
            return MaskType == FarPoint.Win.SuperEdit.MaskType.Decimal || MaskType == FarPoint.Win.SuperEdit.MaskType.Currency;
        }
        #endregion


        #region data_members

        /// <summary>
        /// This holds one parsed field, with its kind, its repeat count and whether it is followed
        /// by the quoted year character. It is mutable because repeated characters increment Count
        /// and the day-field rule retypes FieldType in place.
        /// </summary>
        internal class MaskField
        {
            
            private int fieldType;
            private int count;
			private bool quoted;

            public MaskField(int type, int length)
            {
                fieldType = type;
                count = length;
            }

            public int FieldType
            {
                get
                {
                    return fieldType;
                }
                set
                {
                    fieldType = value;
                }
            }

            public int Count
            {
                get
                {
                    return count;
                }
                set
                {
                    count = value;
                }
            }

            public bool Quoted
            {
                get
                {
                    return quoted;
                }
                set
                {
                    quoted = value;
                }
            }
        }

		#endregion // data_members
	}
