/*
 * Encodes a string as a short length, a Unicode flag and a byte array, and offers three entry
 * points that all hand a value to EncodeExpression. They differ only in the option passed and in
 * whether the caller sees the flag.
 */
using System.Collections;
using System.Text;

internal partial class FormulaParser2
{
	/// <summary>
	/// Returns true on every path. The bytes array is assigned only when the text is non-null and
	/// non-empty; otherwise the caller's array is left as passed in.
	/// </summary>
	internal bool EncodeString(string text, FormulaParser2.EncodingMode mode, ref short length, ref byte isUnicode, ref byte[] bytes)
	{
		if (text != null)
		{
			length = (short)text.Length;
		}
		else
		{
			length = 0;
		}
		bool useUnicode;
		if (mode == FormulaParser2.EncodingMode.Operator)
		{
			useUnicode = true;
		}
		else if (mode == FormulaParser2.EncodingMode.Function)
		{
			useUnicode = false;
		}
		else
		{
			useUnicode = false;
			// Other modes scan the text. For example, "abc" stays ASCII with isUnicode 0, but a
			// single character above 0x7F switches the whole string to UTF-16 little-endian.
			for (int i = 0; i < (int)length; i = checked(i + 1))
			{
				char ch = text[i];
				if (ch < '\0' || ch > '\x7F')
				{
					useUnicode = true;
					break;
				}
			}
		}
		isUnicode = (byte)((!useUnicode) ? 0 : 1);
		if (text != null && (int)length > 0)
		{
			if (useUnicode)
			{
				bytes = Encoding.Unicode.GetBytes(text);
			}
			else
			{
				bytes = Encoding.ASCII.GetBytes(text);
			}
		}
		return true;
	}
	internal byte[] Serialize(object value, System.Collections.ArrayList firstList, System.Collections.ArrayList secondList, System.Collections.ArrayList thirdList, FormulaParser2.ArgKind argKind, FormulaParser2.ReferenceMode referenceMode)
	{
		return this.SerializeWithOptions(value, firstList, secondList, thirdList, argKind, referenceMode, false);
	}
	internal byte[] SerializeWithOptions(object value, System.Collections.ArrayList firstList, System.Collections.ArrayList secondList, System.Collections.ArrayList thirdList, FormulaParser2.ArgKind argKind, FormulaParser2.ReferenceMode referenceMode, bool option)
	{
		// The flag starts false and its final value is discarded. Callers that need it use
		// SerializeWithFlag.
		bool flag = false;
		return this.EncodeExpression(value, firstList, secondList, thirdList, argKind, ref flag, referenceMode, option);
	}
	internal byte[] SerializeWithFlag(object value, System.Collections.ArrayList firstList, System.Collections.ArrayList secondList, System.Collections.ArrayList thirdList, FormulaParser2.ArgKind argKind, ref bool flag, FormulaParser2.ReferenceMode referenceMode)
	{
		return this.EncodeExpression(value, firstList, secondList, thirdList, argKind, ref flag, referenceMode, false);
	}
}
