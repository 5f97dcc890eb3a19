using System;
using System.Text;
using FarPoint.Win.SuperEdit;

/// <summary>
/// Parser of picture masks such as "###-####" or "(###) AAA": each mask character becomes an
/// input position of its class and every other character (or one escaped with a backslash) a
/// literal. The template text holds the literals and m_maskChar at the input positions.
/// </summary>
internal class PicMaskParser : MaskParserBase
{
	private const int LiteralMask = 0;

	/// <summary>
	/// The prompt character shown at empty input positions.
	/// </summary>
	internal char m_maskChar = ' ';

	public override MaskFormatterBase Parse(string format, MaskType maskType)
	{
		Offset = -1;
		if (format == null || format.Length == 0)
		{
			return null;
		}
		int[] codes = new int[format.Length];
		StringBuilder literals = new StringBuilder(format.Length);
		int count = 0;
		for (int i = 0; i < format.Length; i++)
		{
			char c = format[i];
			if (c == '\\')
			{
				if (i + 1 >= format.Length)
				{
					// A trailing escape has nothing to escape.
					Offset = i;
					return null;
				}
				i++;
				codes[count] = LiteralMask;
				literals.Append(format[i]);
			}
			else
			{
				int code = CodeOf(c);
				codes[count] = code;
				literals.Append(code == LiteralMask ? c : m_maskChar);
			}
			count++;
		}
		int[] mask = new int[count];
		Array.Copy(codes, mask, count);
		return new MaskFormatter2(mask, literals.ToString());
	}

	/// <summary>
	/// The input class of a mask character (the codes MaskFormatter2 checks input with); 0 for a
	/// literal.
	/// </summary>
	private static int CodeOf(char c)
	{
		switch (c)
		{
			case 'J': return 6;
			case 'K': return 7;
			case 'F': return 8;
			case '&': return 9;
			case '#': return 10;
			case 'A': return 11;
			case 'H': return 12;
			case 'L': return 13;
			case 'N': return 14;
			case 'U': return 15;
			case 'X': return 16;
			case 'M': return 17;
			case 'W': return 18;
			default:
				if (c >= '0' && c <= '9')
				{
					return 19 + (c - '0');
				}
				return LiteralMask;
		}
	}
}
