/*
 * Signed integers of any size are held as a sign flag plus a list of base-10000 limbs, least
 * significant first, with arithmetic, comparison and conversion operators built on four shared
 * helpers. Overloads taking a string or long turn it into a BigNumber and defer to the BigNumber
 * overload. Addition and subtraction use the signs to choose between AddMagnitudes and
 * SubtractMagnitudes, with a sign-blind Compare picking the larger magnitude, while division and
 * remainder share Divide. Operators build new instances and leave their operands unchanged.
 * Conversion to long raises BigNumberException, whose text comes from the ErrorMessages table.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Data.Common;
using System.Resources;



internal class BigNumber
{
	/// <summary>
	/// Sign of the value; the magnitude lives in digits, so zero from the long constructor is
	/// stored as non-negative.
	/// </summary>
	protected bool isNegative = false;
	/// <summary>
	/// Limbs in base Radix, index 0 least significant, each kept in 0..9999 after an operation;
	/// 123456789 is stored as [6789, 2345, 1].
	/// </summary>
	protected ArrayList digits = new ArrayList(  );

	/// <summary>
	/// Four decimal digits per limb keep a limb product inside int range: 9999 * 9999 = 99,980,001.
	/// </summary>
	protected const int Radix = 10000;

	/*****************************************************/

	public BigNumber()
	{
	}

	public BigNumber(string value)
	{
		Parse( value );
	}

	/// <summary>
	/// Splits the magnitude into limbs from the low end; -1234567 gives isNegative true and digits
	/// [4567, 123].
	/// </summary>
	public BigNumber(long value)
	{
		digits.Clear(  );

		if( ( isNegative = ( value < 0 ) ) == true )
			value = -value;

		// A do-while, so zero still produces a single limb [0].
		do
		{
			digits.Add( (int) ( value % Radix ) );
			value /= Radix;
		} while( value != 0 );
	}

	/*****************************************************/
	/* Overridden Methods */

	public virtual object Clone(  )
	{
		// ArrayList.Clone copies the list, and boxed int limbs are replaced rather than mutated,
		// so SubtractMagnitudes can write into a clone without touching the original.
		BigNumber ekData = new BigNumber(  );

		ekData.isNegative = isNegative;
		ekData.digits = (ArrayList) digits.Clone(  );

		return ekData;
	}

	/// <summary>
	/// Builds the text from the low limb upward, padding every limb but the top to four digits: [5,
	/// 1] becomes "1" + "0005" = "10005".
	/// </summary>
	public override string ToString(  )
	{
		string strRetString = "";

		// An empty limb list, as left by parsing an empty string, prints as 0.
		if( digits.Count == 0 )
			strRetString = "0";
		else
		{
			int dwCount = 0;
			for( ; dwCount < ( digits.Count - 1 ); dwCount++ )
				strRetString = ((int) digits[dwCount]).ToString("d4", CultureInfo.CurrentCulture) + strRetString;

			strRetString = ((int) digits[dwCount]).ToString(CultureInfo.CurrentCulture) + strRetString;
		}

		if( isNegative == true )
			strRetString = "-" + strRetString;

		return strRetString;
	}

	/*****************************************************/
	/* Overridden Static Operators */

	public static BigNumber operator +( BigNumber left, string right )
	{
		return left + new BigNumber( right );
	}

	public static BigNumber operator +( BigNumber left, long right )
	{
		return left + new BigNumber( right );
	}

	/// <summary>
	/// With mixed signs the larger magnitude decides the sign: 5 + (-8) compares 5 with 8,
	/// subtracts 8 - 5 = 3 and marks it negative, giving -3.
	/// </summary>
	public static BigNumber operator +( BigNumber left, BigNumber right )
	{
		BigNumber ekData;

		if( left.isNegative == false && right.isNegative == true )
		{
			// Equal magnitudes land here, so the zero result keeps a non-negative sign.
			if( Compare( left, right, false ) >= 0 )
				return SubtractMagnitudes( left, right );

			ekData = SubtractMagnitudes( right, left );
			ekData.isNegative = true;

			return ekData;
		}
		else if( left.isNegative == true && right.isNegative == false )
		{
			// Mirror case: -5 + 8 gives 8 - 5 = 3, positive; -8 + 5 falls through to 8 - 5 marked
			// negative.
			if( Compare( left, right, false ) <= 0 )
				return SubtractMagnitudes( right, left );

			ekData = SubtractMagnitudes( left, right );
			ekData.isNegative = true;

			return ekData;
		}

		// Same signs: add magnitudes and keep the shared sign.
		ekData = AddMagnitudes( left, right );
		ekData.isNegative = left.isNegative;

		return ekData;
	}

	public static BigNumber operator ++( BigNumber value )
	{
		return value + new BigNumber( 1 );
	}

	public static BigNumber operator -( BigNumber left, string right )
	{
		return left - new BigNumber( right );
	}

	public static BigNumber operator -( BigNumber left, long right )
	{
		return left - new BigNumber( right );
	}

	/// <summary>
	/// Opposite signs add magnitudes under the left sign; same signs subtract the smaller magnitude
	/// from the larger. 3 - 7 gives 7 - 3 = 4 with sign !false, so -4; (-3) - (-7) gives 4 with
	/// sign !true, so 4.
	/// </summary>
	public static BigNumber operator -( BigNumber left, BigNumber right )
	{
		BigNumber ekData;
		int dwReturn;

		if( left.isNegative == true && right.isNegative == false )
		{
			ekData = AddMagnitudes( left, right );
			ekData.isNegative = true;

			return ekData;
		}
		else if( left.isNegative == false && right.isNegative == true )
			return AddMagnitudes( left, right );

		// Equal operands return a fresh zero, so the result is not negative.
		if( ( dwReturn = Compare( left, right, false ) ) == 0 )
			return new BigNumber( 0 );
		else if( dwReturn < 0 )
		{
			ekData = SubtractMagnitudes( right, left );
			ekData.isNegative = !left.isNegative;
		}
		else
		{
			ekData = SubtractMagnitudes( left, right );
			ekData.isNegative = left.isNegative;
		}

		return ekData;
	}

	public static BigNumber operator --( BigNumber value )
	{
		return value - new BigNumber( 1 );
	}

	public static BigNumber operator *( BigNumber left, string right )
	{
		return left * new BigNumber( right );
	}

	public static BigNumber operator *( BigNumber left, long right )
	{
		return left * new BigNumber( right );
	}

	/// <summary>
	/// Schoolbook multiplication into m + n zeroed limbs: each limb product is split into a high
	/// part added at i + j + 1 and a low part at i + j, and a later pass carries overflowing sums.
	/// 9999 * 9999 = 99,980,001 puts 9998 at index 1 and 1 at index 0, giving [1, 9998].
	/// </summary>
	public static BigNumber operator *( BigNumber left, BigNumber right )
	{
		BigNumber ekData;

		int dwACount = left.digits.Count;
		int dwBCount = right.digits.Count;
		int dwCount = dwACount + dwBCount;

		int dwTotalCount = 0;
		int dwProd;
		int dwBIndex;

		ekData = new BigNumber(  );
	    // Pre-filled with zeros so positions can be written by index instead of added.
	    ekData.digits = ArrayList.Repeat(0, dwCount);

		for( dwBIndex = 0; dwBIndex < dwBCount; dwBIndex++ )
		{
			for( int dwAIndex = 0; dwAIndex < dwACount; dwAIndex++ )
			{
				dwProd = ( (int) right.digits[dwBIndex] ) * ( (int) left.digits[dwAIndex] );

				if( dwProd < Radix )
					ekData.digits[dwBIndex + dwAIndex] = (int) ekData.digits[dwBIndex + dwAIndex] + dwProd;
				else
				{
					ekData.digits[dwBIndex + dwAIndex + 1] = (int) ekData.digits[dwBIndex + dwAIndex + 1]
						+ ( dwProd / Radix );

					ekData.digits[dwBIndex + dwAIndex] = (int) ekData.digits[dwBIndex + dwAIndex]
						+ ( dwProd % Radix );
				}
			}
		}

		// Carry pass from low to high moves each limb's excess into the next limb, leaving every
		// limb below Radix.
		for( dwBIndex = 0; dwBIndex < dwCount; dwBIndex++ )
		{
			if( ( (int) ekData.digits[dwBIndex] ) >= Radix )
			{
				ekData.digits[( dwBIndex + 1 )] = (int) ekData.digits[(dwBIndex + 1)]
					+ ( (int) ekData.digits[dwBIndex] / Radix );
				ekData.digits[dwBIndex] = (int) ekData.digits[dwBIndex] % Radix;
			}
		}

		// Trims top zero limbs but keeps at least one.
		dwBIndex = dwCount - 1;
		while( dwBIndex > 0 && ( (int) ekData.digits[dwBIndex] ) == 0 )
		{
			dwBIndex--;
			dwCount--;
		}
		if( ekData.digits.Count != dwCount )
			ekData.digits.RemoveRange( dwCount, ( ekData.digits.Count - dwCount ) );

        // Negative only when the operand signs differ and the trimmed product is non-zero, so -3 *
        // 0 yields a non-negative [0].
        ekData.isNegative = !(left.isNegative == right.isNegative) && dwCount > 0 && (int) ekData.digits[dwCount - 1] != 0;

		return ekData;
	}

	public static BigNumber operator /( BigNumber left, string right )
	{
		return left / new BigNumber( right );
	}

	public static BigNumber operator /( BigNumber left, long right )
	{
		return left / new BigNumber( right );
	}

	/// <summary>
	/// Quotient and remainder both come from Divide; the flag picks which one is returned.
	/// </summary>
	public static BigNumber operator /( BigNumber left, BigNumber right )
	{
		return Divide( left, right, true );
	}

	public static BigNumber operator %( BigNumber left, string right )
	{
		return left % new BigNumber( right );
	}

	public static BigNumber operator %( BigNumber left, long right )
	{
		return left % new BigNumber( right );
	}

	public static BigNumber operator %( BigNumber left, BigNumber right )
	{
		return Divide( left, right, false );
	}

	public static bool operator !=( BigNumber left, string right )
	{
		return left != new BigNumber( right );
	}

	public static bool operator !=( BigNumber left, long right )
	{
		return left != new BigNumber( right );
	}

	public static bool operator !=( BigNumber left, BigNumber right )
	{
		// Sign-aware comparison; equality here is by value, unlike Equals.
		return Compare( left, right, true ) != 0;
	}

	public static bool operator ==( BigNumber left, string right )
	{
		return left == new BigNumber( right );
	}

	public static bool operator ==( BigNumber left, long right )
	{
		return left == new BigNumber( right );
	}

	public static bool operator ==( BigNumber left, BigNumber right )
	{
		return Compare( left, right, true ) == 0;
	}

	public static bool operator >=( BigNumber left, string right )
	{
		return left >= new BigNumber( right );
	}

	public static bool operator >=( BigNumber left, long right )
	{
		return left >= new BigNumber( right );
	}

	public static bool operator >=( BigNumber left, BigNumber right )
	{
		return Compare( left, right, true ) >= 0;
	}

	public static bool operator <=( BigNumber left, string right )
	{
		return left <= new BigNumber( right );
	}

	public static bool operator <=( BigNumber left, long right )
	{
		return left <= new BigNumber( right );
	}

	public static bool operator <=( BigNumber left, BigNumber right )
	{
		return Compare( left, right, true ) <= 0;
	}

	public static bool operator >( BigNumber left, string right )
	{
		return left > new BigNumber( right );
	}

	public static bool operator >( BigNumber left, long right )
	{
		return left > new BigNumber( right );
	}

	public static bool operator >( BigNumber left, BigNumber right )
	{
		return Compare( left, right, true ) > 0;
	}

	public static bool operator <( BigNumber left, string right )
	{
		return left < new BigNumber( right );
	}

	public static bool operator <( BigNumber left, long right )
	{
		return left < new BigNumber( right );
	}

	public static bool operator <( BigNumber left, BigNumber right )
	{
		return Compare( left, right, true ) < 0;
	}

	/// <summary>
	/// Implicit conversions let long and string values be used wherever a BigNumber operand is
	/// expected.
	/// </summary>
	public static implicit operator BigNumber( long val )
	{
		return new BigNumber( val );
	}

	public static implicit operator BigNumber( string val )
	{
		return new BigNumber( val );
	}

	public static implicit operator string( BigNumber val )
	{
		return val.ToString(  );
	}

	/// <summary>
	/// Rebuilds the value from the top limb down, multiplying by Radix and adding each limb: [4567,
	/// 123] gives 123 * 10000 + 4567 = 1234567.
	/// </summary>
	public static explicit operator long( BigNumber val )
	{
		long lValData = 0;

		for( int dwCount = val.digits.Count - 1; dwCount >= 0; dwCount-- )
		{
			long lPreviousValue = lValData;

			lValData *= Radix;
			// If the multiplication wrapped, dividing back by Radix no longer yields the previous
			// value.
			if( lPreviousValue != ( lValData / Radix ) )
				throw( new BigNumberException( BaseIndex.Step ) );

			lValData += (int) val.digits[dwCount];
			// A sum that turns negative has wrapped past long.MaxValue.
			if( lValData < 0 )
				throw( new BigNumberException( BaseIndex.Step ) );
		}

		// The sign is applied last, so the magnitude itself must fit in a positive long.
		if( val.isNegative == true )
			lValData = -lValData;

		return lValData;
	}

	/// <summary>
	/// Equals and GetHashCode defer to object, so they compare and hash by reference while ==
	/// compares values.
	/// </summary>
	public override bool Equals(object obj)
	{
		return base.Equals (obj);
	}

	public override int GetHashCode() 
	{
		return base.GetHashCode();
	}

	/*****************************************************/

	protected void Parse( string value )
	{
		digits.Clear(  );

		int dwCount = value.Length;
		int dwRadixAcc = 1000;

		if( dwCount > 0 )
		{
			int dwIndex = ( value[0] == '-' ) ? 1 : 0;

			if( dwIndex == 1 )
				isNegative = true;

			// Leading zeros are skipped so they do not create zero limbs at the top.
			while( dwIndex < value.Length && value[dwIndex] == '0' )
				dwIndex++;

			int dwTmp = value.Length - 1;
			int dwRadix = 0;
			int dwAcc = 1;

			for( ; dwTmp >= dwIndex; dwTmp-- )
			{
				char ch = value[dwTmp];

				if( ch >= '0' && ch <= '9' )
				{
					if( dwAcc > dwRadixAcc )
					{
						digits.Add( dwRadix );
						dwAcc = 1;
						dwRadix = 0;
					}

					dwRadix += ( ch - '0' ) * dwAcc;
					dwAcc *= 10;
				}
				else
				{
					// A non-digit discards everything gathered to its right, so only the digit run
					// before the first non-digit survives: "12.75" parses as 12.
					digits.Clear(  );
					dwAcc = 1;
					dwRadix = 0;
				}
			}

			// The last partial limb is always stored, so a string of only zeros yields [0].
			digits.Add( dwRadix );
		}
	}

	/// <summary>
	/// Returns -1, 0 or 1. With checkSign false only magnitudes are compared; with it true,
	/// differing signs decide at once and two negatives invert the magnitude result, so -5 against
	/// -12 returns 1. Limb counts are compared first, which relies on there being no top zero
	/// limbs.
	/// </summary>
	protected static int Compare( BigNumber left, BigNumber right, bool checkSign )
	{
		bool eVarIgnoreTest = false;

		if( checkSign == true )
		{
			eVarIgnoreTest = left.isNegative;
			if( left.isNegative == true && right.isNegative == false )
				return -1;
			else if( left.isNegative == false && right.isNegative == true )
				return 1;
		}

		int count1 = left.digits.Count;
		int count2 = right.digits.Count;

		if( count1 > count2 )
		{
			if( eVarIgnoreTest == false )
				return 1;

			return -1;
		}
		else if( count1 < count2 )
		{
			if( eVarIgnoreTest == false )
				return -1;

			return 1;
		}

		// Scans from the top limb for the first difference.
		for( int index = count1 - 1; index >= 0; index-- )
		{
			if( (int) left.digits[index] > (int) right.digits[index] )
			{
				if( eVarIgnoreTest == false )
					return 1;

				return -1;
			}
			else if( (int) left.digits[index] < (int) right.digits[index] )
			{
				if( eVarIgnoreTest == false )
					return -1;

				return 1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Limb-wise sum with carry; the loop runs on while a carry remains, so [9999] + [1] gives [0,
	/// 1], that is 10000. The result sign is left for the caller to set.
	/// </summary>
	protected static BigNumber AddMagnitudes( BigNumber left, BigNumber right )
	{
		int index;
		int digit;

		int sum;
		int carry = 0;

		int intA = left.digits.Count;
		int intB = right.digits.Count;

		BigNumber result = new BigNumber(  );

		for( index = 0; index < intA || index < intB || carry != 0; index++ )
		{
			digit = carry;
			carry = 0;

			if( index < intA )
				digit += (int) left.digits[index];
			if( index < intB )
				digit += (int) right.digits[index];
			if( digit >= Radix )
			{
				carry = digit / Radix;
				digit %= Radix;
			}
			result.digits.Add( digit );
		}

		return result;
	}

	/// <summary>
	/// Requires |left| &gt;= |right|. Works on a clone of left; a borrow subtracts 1 from the next
	/// limb, and a limb pushed below zero is repaired when the loop reaches it. [0, 1] - [1]
	/// borrows to get [9999, 0], trimmed to [9999].
	/// </summary>
	private static BigNumber SubtractMagnitudes( BigNumber left, BigNumber right )
	{
		BigNumber greater = (BigNumber) left.Clone(  );

		int index;
		int count1 = left.digits.Count;
		int count2 = right.digits.Count;

		for( index = 0; index < count1 || index < count2; index++ )
		{
			// A limb at -1 from an earlier borrow becomes 9999 and borrows again from the next
			// one.
			if( (int) greater.digits[index] < 0 )
			{
				greater.digits[index] = Radix - 1;
				greater.digits[index + 1] = (int) greater.digits[index + 1] - 1;
			}

			if( index < count2 )
			{
				if( (int) greater.digits[index] < (int) right.digits[index] )
				{
					greater.digits[( index + 1 )] = (int) greater.digits[( index + 1 )] - 1;
					greater.digits[index] = (int) greater.digits[index] + Radix;
				}

				greater.digits[index] = (int) greater.digits[index] - (int) right.digits[index];
			}
		}

		// Trims top zero limbs, keeping at least one.
		index = count1 - 1;
		while( index > 0 && (int) greater.digits[index] == 0 )
		{
			index--;
			count1--;
		}

		if( greater.digits.Count != count1 )
			greater.digits.RemoveRange( count1, ( greater.digits.Count - count1 ) );

		return greater;
	}

	/// <summary>
	/// Long division by estimate: the divisor's top one or two limbs form lCurItem. Each round
	/// reads leading dividend limbs until they reach lCurItem, divides, scales the estimate to its
	/// limb position and halves it until it fits. It then subtracts the estimate times the divisor
	/// and adds the estimate to the quotient. For 100 / 7: 100 / 7 = 14, 14 * 7 = 98, remainder 2,
	/// and the loop stops because 7 &gt; 2.
	/// </summary>
	private static BigNumber Divide( BigNumber left, BigNumber right, bool returnQuotient )
	{
		BigNumber ekQuotient = new BigNumber( 0 );
		BigNumber ekDividend = (BigNumber) left.Clone(  );
		BigNumber ekRet;

		int index, iCount, iLastIndex, dCurCount;
		long dDivisor, lCurItem;

		int iDivisorCount = right.digits.Count;

		index = 0;
		dCurCount = iDivisorCount - 1;
		lCurItem = 0;

		// Up to two top divisor limbs make lCurItem, at most 99,999,999, which fits easily in a
		// long.
		while( dCurCount >= 0 && index < 2 )
		{
			lCurItem = lCurItem * BigNumber.Radix + (int) right.digits[dCurCount];

			dCurCount--;
			index++;
		}

		// iLastIndex counts the divisor limbs below those taken into lCurItem.
		iLastIndex = dCurCount + 1;
		// Repeats while the remaining dividend is larger than the divisor, or equal to a non-zero
		// one. A zero divisor with a positive dividend reaches the long division by lCurItem and
		// throws DivideByZeroException.
		while( Compare( right, ekDividend, false ) < 0 || ( lCurItem > 0 && Compare( right, ekDividend, false ) == 0 ) )
		{
			iCount = ekDividend.digits.Count;
			index = 0;
			dCurCount = iCount - 1;
			dDivisor = 0;

			while( dCurCount >= 0 && dDivisor < lCurItem )
			{
				dDivisor = dDivisor * BigNumber.Radix + (int) ekDividend.digits[dCurCount];

				dCurCount--;
				index++;
			}

			// dCurCount now indexes the lowest dividend limb that went into dDivisor.
			dCurCount++;
			dDivisor /= lCurItem;
			BigNumber y;
			
			// The estimate sits dCurCount - iLastIndex limbs above the units, so four decimal
			// zeros are appended per limb of shift.
			if( dCurCount > iLastIndex )
				y = new BigNumber( dDivisor.ToString(CultureInfo.CurrentCulture) + new string('0', (dCurCount - iLastIndex) * 4) );
			else
				y = new BigNumber(dDivisor);

			// Using only leading limbs can overshoot; halving until y * right fits keeps the
			// dividend at least as large as what SubtractMagnitudes removes.
			while( Compare( ekDividend, y * right, false ) < 0 )
				y = y / 2;

			ekDividend = SubtractMagnitudes( ekDividend, y * right );
			ekQuotient = AddMagnitudes( ekQuotient, y );
		}

		// After the loop the dividend holds the remainder magnitude.
		ekRet = returnQuotient ? ekQuotient : ekDividend;
		// The remainder takes the sign of the dividend, and a zero result is never negative.
		ekRet.isNegative = ( returnQuotient ? !(left.isNegative == right.isNegative) : left.isNegative )
			&& Compare( ekRet, new BigNumber( 0 ), false ) != 0;

		return ekRet;
	}
}

/// <summary>
/// Table of messages keyed by code, searched in order by the BigNumberException code constructor.
/// </summary>
internal class ErrorMessages
{
	public static ErrorMessageEntry[] ErrorMessageTable = new ErrorMessageEntry[]{
		new ErrorMessageEntry( BaseIndex.Step, "Overflow" )
	};

	public class ErrorMessageEntry
	{
		internal BaseIndex Code;
		internal string Message;

		internal ErrorMessageEntry(BaseIndex code, string message)
		{
			Code = code;
			Message = message;
		}
	}
}

[Serializable()]
internal class BigNumberException : ApplicationException
{
	internal string errorText;

	public BigNumberException()
	{
	}

	public BigNumberException( string message )
		: base ( message )
	{
	}

	public BigNumberException( string message, Exception innerException )
	{
	}

	protected BigNumberException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
	{
	}

	/// <summary>
	/// Takes the first table entry with a matching code; a code with no entry gets "Error = "
	/// followed by the code's ToString text.
	/// </summary>
	public BigNumberException( BaseIndex code )
	{
		ErrorMessages.ErrorMessageEntry[] stcErr = ErrorMessages.ErrorMessageTable;

		int i;
		for( i = 0; i < stcErr.Length; i++ )
		{
			if( stcErr[i].Code == code )
				break;
		}

		if( i < stcErr.Length )
		{
			this.errorText = stcErr[i].Message;
			return;
		}

		this.errorText = "Error = " + ( code ).ToString(  );
	}

	/// <summary>
	/// Reports errorText, not the message passed to the base class.
	/// </summary>
	public override string Message
	{
		get
		{
			return errorText;
		}
	}
}
