/*
 * Each method reads from a BinaryReader at the position the caller has reached and advances it by
 * what it consumes, so calls must follow the layout of the file being read. The two public tables
 * turn stored formula tokens into calc engine objects by plain array index. ReadBitmap and ReadDib
 * both reach ReadDibBitmap and differ only in what they skip before the header and whether the
 * rest of the stream is consumed. IsAbsolute and ConvertAbsolute work on the top two bits of a
 * stored reference value.
 */
using System;
using System.Drawing;
using System.IO;
using FarPoint.CalcEngine;

/// <summary>
/// Reading of the grid's legacy binary sheet files: text fields, colour indexes, device-independent
/// bitmaps, the absolute-reference bit of stored cell references, and the token tables of stored
/// formulas (operators and functions by their token number).
/// </summary>
internal static class SpreadBinaryHelper
{
	/// <summary>
	/// Indexed by operator token number: token 2 gives NegateOperator and token 6 AddOperator. Null
	/// slots are tokens with no operator here, and tokens above 17 fall outside the array.
	/// </summary>
	public static FarPoint.CalcEngine.OperatorInfo[] _oper = new FarPoint.CalcEngine.OperatorInfo[]
	{
		null,
		null,
		FarPoint.CalcEngine.UnaryOperatorInfo.NegateOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.ExponentOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.MultiplyOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.DivideOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.AddOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.SubtractOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.ConcatenateOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.EqualOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.NotEqualOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator,
		FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator,
		null,
		null,
		null
	};

	/// <summary>
	/// Indexed by function token number: token 1 gives AbsFunction and token 13 SumFunction. Null
	/// slots have no function, so a caller has to test the entry before using it.
	/// </summary>
	public static FarPoint.CalcEngine.FunctionInfo[] _ftab = new FarPoint.CalcEngine.FunctionInfo[]
	{
		null,
		FarPoint.CalcEngine.FunctionInfo.AbsFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.AndFunction,
		FarPoint.CalcEngine.FunctionInfo.IfFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.MaxFunction,
		FarPoint.CalcEngine.FunctionInfo.MinFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.NotFunction,
		FarPoint.CalcEngine.FunctionInfo.OrFunction,
		FarPoint.CalcEngine.FunctionInfo.RoundFunction,
		FarPoint.CalcEngine.FunctionInfo.RoundUpFunction,
		FarPoint.CalcEngine.FunctionInfo.SumFunction,
		FarPoint.CalcEngine.FunctionInfo.RoundDownFunction,
		FarPoint.CalcEngine.FunctionInfo.PmtFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.AcosFunction,
		FarPoint.CalcEngine.FunctionInfo.AsinFunction,
		FarPoint.CalcEngine.FunctionInfo.AtanFunction,
		FarPoint.CalcEngine.FunctionInfo.Atan2Function,
		FarPoint.CalcEngine.FunctionInfo.AverageFunction,
		FarPoint.CalcEngine.FunctionInfo.CosFunction,
		FarPoint.CalcEngine.FunctionInfo.CoshFunction,
		FarPoint.CalcEngine.FunctionInfo.DegreesFunction,
		FarPoint.CalcEngine.FunctionInfo.ExpFunction,
		FarPoint.CalcEngine.FunctionInfo.FactFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.LnFunction,
		FarPoint.CalcEngine.FunctionInfo.LogFunction,
		FarPoint.CalcEngine.FunctionInfo.Log10Function,
		FarPoint.CalcEngine.FunctionInfo.MedianFunction,
		FarPoint.CalcEngine.FunctionInfo.ModFunction,
		FarPoint.CalcEngine.FunctionInfo.PiFunction,
		FarPoint.CalcEngine.FunctionInfo.PowerFunction,
		FarPoint.CalcEngine.FunctionInfo.RadiansFunction,
		FarPoint.CalcEngine.FunctionInfo.RankFunction,
		FarPoint.CalcEngine.FunctionInfo.SinFunction,
		FarPoint.CalcEngine.FunctionInfo.SinhFunction,
		FarPoint.CalcEngine.FunctionInfo.SqrtFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.StDevFunction,
		FarPoint.CalcEngine.FunctionInfo.TanFunction,
		FarPoint.CalcEngine.FunctionInfo.TanhFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.CombinFunction,
		FarPoint.CalcEngine.FunctionInfo.CeilingFunction,
		FarPoint.CalcEngine.FunctionInfo.FloorFunction,
		FarPoint.CalcEngine.FunctionInfo.ProductFunction,
		FarPoint.CalcEngine.FunctionInfo.EvenFunction,
		FarPoint.CalcEngine.FunctionInfo.OddFunction,
		FarPoint.CalcEngine.FunctionInfo.IntFunction,
		FarPoint.CalcEngine.FunctionInfo.RandFunction,
		FarPoint.CalcEngine.FunctionInfo.ModeFunction,
		FarPoint.CalcEngine.FunctionInfo.StDevPFunction,
		FarPoint.CalcEngine.FunctionInfo.VarFunction,
		FarPoint.CalcEngine.FunctionInfo.VarPFunction,
		FarPoint.CalcEngine.FunctionInfo.SlnFunction,
		FarPoint.CalcEngine.FunctionInfo.SydFunction,
		FarPoint.CalcEngine.FunctionInfo.SumSqFunction,
		FarPoint.CalcEngine.FunctionInfo.FvFunction,
		FarPoint.CalcEngine.FunctionInfo.PvFunction,
		FarPoint.CalcEngine.FunctionInfo.NPerFunction,
		FarPoint.CalcEngine.FunctionInfo.DbFunction,
		FarPoint.CalcEngine.FunctionInfo.DdbFunction,
		FarPoint.CalcEngine.FunctionInfo.TrueFunction,
		FarPoint.CalcEngine.FunctionInfo.FalseFunction,
		FarPoint.CalcEngine.FunctionInfo.SignFunction,
		FarPoint.CalcEngine.FunctionInfo.PermutFunction,
		FarPoint.CalcEngine.FunctionInfo.IsEvenFunction,
		FarPoint.CalcEngine.FunctionInfo.IsOddFunction,
		FarPoint.CalcEngine.FunctionInfo.IsNumberFunction,
		FarPoint.CalcEngine.FunctionInfo.IsTextFunction,
		FarPoint.CalcEngine.FunctionInfo.IsNonTextFunction,
		FarPoint.CalcEngine.FunctionInfo.IsRefFunction,
		null,
		FarPoint.CalcEngine.FunctionInfo.AcoshFunction,
		FarPoint.CalcEngine.FunctionInfo.AndFunction,
		FarPoint.CalcEngine.FunctionInfo.AsinhFunction,
		FarPoint.CalcEngine.FunctionInfo.AtanhFunction,
		FarPoint.CalcEngine.FunctionInfo.CharFunction,
		FarPoint.CalcEngine.FunctionInfo.CleanFunction,
		FarPoint.CalcEngine.FunctionInfo.CodeFunction,
		FarPoint.CalcEngine.FunctionInfo.ConcatenateFunction,
		FarPoint.CalcEngine.FunctionInfo.ExactFunction,
		FarPoint.CalcEngine.FunctionInfo.FindFunction,
		FarPoint.CalcEngine.FunctionInfo.IsBlankFunction,
		FarPoint.CalcEngine.FunctionInfo.DateFunction,
		FarPoint.CalcEngine.FunctionInfo.DayFunction,
		FarPoint.CalcEngine.FunctionInfo.HourFunction,
		FarPoint.CalcEngine.FunctionInfo.LeftFunction,
		FarPoint.CalcEngine.FunctionInfo.LenFunction,
		FarPoint.CalcEngine.FunctionInfo.LowerFunction,
		FarPoint.CalcEngine.FunctionInfo.MidFunction,
		FarPoint.CalcEngine.FunctionInfo.MinuteFunction,
		FarPoint.CalcEngine.FunctionInfo.MonthFunction,
		FarPoint.CalcEngine.FunctionInfo.NowFunction,
		FarPoint.CalcEngine.FunctionInfo.OrFunction,
		FarPoint.CalcEngine.FunctionInfo.ProperFunction,
		FarPoint.CalcEngine.FunctionInfo.ReplaceFunction,
		FarPoint.CalcEngine.FunctionInfo.ReptFunction,
		FarPoint.CalcEngine.FunctionInfo.RightFunction,
		FarPoint.CalcEngine.FunctionInfo.RoundDownFunction,
		FarPoint.CalcEngine.FunctionInfo.SecondFunction,
		FarPoint.CalcEngine.FunctionInfo.SubstituteFunction,
		FarPoint.CalcEngine.FunctionInfo.TimeFunction,
		FarPoint.CalcEngine.FunctionInfo.TodayFunction,
		FarPoint.CalcEngine.FunctionInfo.TrimFunction,
		FarPoint.CalcEngine.FunctionInfo.TruncFunction,
		FarPoint.CalcEngine.FunctionInfo.UpperFunction,
		FarPoint.CalcEngine.FunctionInfo.WeekdayFunction,
		FarPoint.CalcEngine.FunctionInfo.YearFunction
	};

	/// <summary>
	/// Reads exactly length bytes and decodes them into a string with trailing NUL characters
	/// removed.
	/// </summary>
	public static string ReadString(System.IO.BinaryReader reader, int length, int encodingType)
	{
		// A length of zero or below reads nothing and gives null rather than an empty string.
		if (length > 0)
		{
			// The buffer is sized in bytes, not characters, so UTF-16 text fills only about half
			// of it. The unused slots stay '\0' and are trimmed below.
			char[] chars = new char[length];
			char[] trimChars = new char[1];
			trimChars[0] = '\0';
			System.Text.Decoder decoder;
			// Type 3 decodes as little-endian UTF-16. Every other value uses the default code
			// page, one byte per character for single-byte pages.
			if (encodingType == 3)
			{
				decoder = System.Text.Encoding.Unicode.GetDecoder();
			}
			else
			{
				decoder = System.Text.Encoding.GetEncoding(0).GetDecoder();
			}
			int count = decoder.GetChars(reader.ReadBytes(length), 0, length, chars, 0);
			// Only trailing NULs are removed. For 8 UTF-16 bytes holding "ab" and two NUL
			// characters, the eight slots hold a, b and six '\0', which gives "ab".
			return new string(chars).TrimEnd(trimChars);
		}
		return null;
	}

	/// <summary>
	/// Values come from SystemColors, so they follow the system colour settings at the time of the
	/// call.
	/// </summary>
	public static System.Drawing.Color GetColorFromIndex(int index)
	{
		switch (index)
		{
		case 0:
			return System.Drawing.SystemColors.ScrollBar;
		case 1:
			return System.Drawing.SystemColors.Control;
		case 2:
			return System.Drawing.SystemColors.ActiveCaption;
		case 3:
			return System.Drawing.SystemColors.InactiveCaption;
		case 4:
			return System.Drawing.SystemColors.Menu;
		case 5:
			return System.Drawing.SystemColors.Window;
		case 6:
			return System.Drawing.SystemColors.WindowFrame;
		case 7:
			return System.Drawing.SystemColors.MenuText;
		case 8:
			return System.Drawing.SystemColors.WindowText;
		case 9:
			return System.Drawing.SystemColors.ActiveCaptionText;
		case 10:
			return System.Drawing.SystemColors.ActiveBorder;
		case 11:
			return System.Drawing.SystemColors.InactiveBorder;
		case 12:
			return System.Drawing.SystemColors.AppWorkspace;
		case 13:
			return System.Drawing.SystemColors.Highlight;
		case 14:
			return System.Drawing.SystemColors.HighlightText;
		case 15:
			return System.Drawing.SystemColors.Control;
		case 16:
			return System.Drawing.SystemColors.ControlDark;
		case 17:
			return System.Drawing.SystemColors.GrayText;
		case 18:
			return System.Drawing.SystemColors.ControlText;
		case 19:
			return System.Drawing.SystemColors.InactiveCaptionText;
		case 20:
			return System.Drawing.SystemColors.ControlLight;
		case 21:
			return System.Drawing.SystemColors.ControlDarkDark;
		case 22:
			return System.Drawing.SystemColors.ControlLightLight;
		case 23:
			return System.Drawing.SystemColors.InfoText;
		case 24:
			return System.Drawing.SystemColors.Info;
		case 26:
			return System.Drawing.SystemColors.HotTrack;
		case 27:
			return System.Drawing.SystemColors.ActiveCaption;
		case 28:
			return System.Drawing.SystemColors.InactiveCaption;
		// Index 25, negative indexes and indexes above 28 give Color.Empty, which a caller can
		// detect with IsEmpty.
		default:
			return System.Drawing.Color.Empty;
		}
	}

	/// <summary>
	/// Expects the reader at a 40-byte BITMAPINFOHEADER. No colour table is read, so the pixel rows
	/// must follow the header directly.
	/// </summary>
	public static System.Drawing.Bitmap ReadDibBitmap(System.IO.BinaryReader reader, bool skipRemainder)
	{
		int headerSize = reader.ReadInt32();
		int width = reader.ReadInt32();
		int height = reader.ReadInt32();
		short planes = reader.ReadInt16();
		short bitCount = reader.ReadInt16();
		int compression = reader.ReadInt32();
		int imageSize = reader.ReadInt32();
		int xPelsPerMeter = reader.ReadInt32();
		int yPelsPerMeter = reader.ReadInt32();
		int colorsUsed = reader.ReadInt32();
		int colorsImportant = reader.ReadInt32();
		// Dimensions are checked before the Bitmap is allocated, so a bad header throws
		// InvalidDataException instead of reaching the Bitmap constructor.
		if (width <= 0 || height <= 0)
		{
			throw new System.IO.InvalidDataException("Invalid bitmap dimensions.");
		}
		// Counts 3 bytes per pixel for 24-bit data and 1 for any other bit count.
		long pixelBytes = (long)width * height * ((bitCount == 24) ? 3 : 1);
		// Row padding comes from imageSize. For width 3, height 2 and imageSize 24, (24 - 18) / 2
		// gives 3 bytes per row, so each 9-byte row ends on 12 bytes. A negative result is treated
		// as 0.
		long paddingValue = (imageSize - (long)width * height * 3) / height;
		int padding = (int)((paddingValue >= 0) ? paddingValue : 0);
		System.IO.Stream dataStream = reader.BaseStream;
		// The size check runs only on seekable streams. On other streams a short read surfaces
		// from the reader itself.
		if (dataStream.CanSeek && pixelBytes + (long)padding * height > dataStream.Length - dataStream.Position)
		{
			throw new System.IO.InvalidDataException("Bitmap data exceeds the available data.");
		}
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
		int i = 1;
		// Rows are stored bottom-up, so row i goes to y = height - i and the first row read lands
		// on the bottom line.
		while (i <= height)
		{
			for (int j = 0; j < width; j++)
			{
				System.Drawing.Color color = System.Drawing.Color.Empty;
				// At 8 bits or fewer, one byte is consumed per pixel and the pixel stays
				// Color.Empty. Any bit count other than these two reads no pixel bytes.
				if (bitCount <= 8)
				{
					byte paletteIndex = reader.ReadByte();
				}
				else if (bitCount == 24)
				{
					// DIB pixels are stored blue, green, red. FromArgb with three components gives
					// an opaque colour.
					byte blue = reader.ReadByte();
					byte green = reader.ReadByte();
					byte red = reader.ReadByte();
					color = System.Drawing.Color.FromArgb(System.Convert.ToInt32(red, System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToInt32(green, System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToInt32(blue, System.Globalization.CultureInfo.InvariantCulture));
				}
				bitmap.SetPixel(j, (height > 0) ? (height - i) : i, color);
			}
			i++;
			// The row padding is skipped after each row, so the next row starts aligned.
			reader.ReadBytes(padding);
		}
		// For low-bit-count images with skipRemainder set, everything left in the stream is read
		// and discarded, which leaves the reader at the end.
		if (bitCount <= 8 & skipRemainder)
		{
			long streamLength = reader.BaseStream.Length;
			System.IO.Stream stream = reader.BaseStream;
			reader.ReadBytes((int)(streamLength - stream.Position));
		}
		return bitmap;
	}

	/// <summary>
	/// Reads a bitmap whose header starts at the current position. For bit counts of 8 or fewer the
	/// stream is consumed to its end.
	/// </summary>
	public static System.Drawing.Bitmap ReadBitmap(System.IO.BinaryReader reader)
	{
		return SpreadBinaryHelper.ReadDibBitmap(reader, true);
	}

	/// <summary>
	/// The header comes after an Int32 count, a second Int32 that is read and dropped, and count
	/// bytes that are skipped. Nothing after the pixel rows is consumed.
	/// </summary>
	public static System.Drawing.Bitmap ReadDib(System.IO.BinaryReader reader)
	{
		int count = reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadBytes(count);
		return SpreadBinaryHelper.ReadDibBitmap(reader, false);
	}

	/// <summary>
	/// Tests bit 31. The int is widened to long with its sign, so every negative value gives true.
	/// </summary>
	public static bool IsAbsolute(int value)
	{
		return (value & 2147483648L) != 0L;
	}

	/// <summary>
	/// Values without bit 31 come back unchanged. With bit 31 set, the offset is added, and bit 31
	/// is cleared first only when bit 30 is clear.
	/// </summary>
	public static int ConvertAbsolute(int value, int offset)
	{
		if ((value & 2147483648L) != 0L)
		{
			// For 0x80000005 with offset 10, bit 30 is clear, so the value becomes 5 and then 15.
			// For -2 (both bits set), it stays negative and becomes 8.
			if ((value & 1073741824) == 0)
			{
				value &= int.MaxValue;
			}
			value += offset;
		}
		return value;
	}
}
