/*
 * Provides helpers for barcode rendering and sizing. One converts a rendered bitmap into a
 * two-color 1-bit image; the others normalize and convert length strings such as "2.5mm" between
 * the five units in UnitNames. Lengths pass between conversions as integers in thousandths of a
 * millimeter: ConvertMilliMetric parses a string into that scale, ConvertUnit formats it back in a
 * target unit, and ConvertToNewUnit chains the two. Unit values index UnitNames as (int)unit - 1,
 * so enum order and array order must match.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
	/// <summary>
	/// Helper Class for BarCodeCellType
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
	public class BarCodeHelper
	{
		/// <summary>
		/// The order matters: position i corresponds to Unit value i + 1, both when a suffix is
		/// appended and when a parsed suffix is mapped back to a Unit.
		/// </summary>
		internal static string[] UnitNames =
		{
			"mm", "inch", "point", "twips", "px"
		};

		/// <summary>
		/// Pixels whose RGB exactly equals foreColor become palette index 1, and all others become
		/// index 0 (backColor). The source is read as 24bpp, three bytes per pixel in B, G, R
		/// order.
		/// </summary>
		public static Bitmap ConvertBitmap(Bitmap bmp1, Color foreColor, Color backColor)
		{
			int bmpWidth = bmp1.Width;
			int bmpHeight = bmp1.Height;
			Bitmap tempbmp = new Bitmap(bmpWidth, bmpHeight, PixelFormat.Format1bppIndexed);
			tempbmp.SetResolution(bmp1.HorizontalResolution, bmp1.VerticalResolution);

			BitmapData srcBmpData = bmp1.LockBits(new Rectangle(0, 0, bmpWidth, bmpHeight), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			IntPtr srcScan0 = srcBmpData.Scan0;

			BitmapData tmpBmpData = tempbmp.LockBits(new Rectangle(0, 0, bmpWidth, bmpHeight), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
			IntPtr tempScan0 = tmpBmpData.Scan0;

			// A negative stride means bottom-up row order, but the row offsets below step forward
			// through the buffers, so such bitmaps are rejected.
			if (srcBmpData.Stride < 0 || tmpBmpData.Stride < 0)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.ConvertBitmapStrideError);
			}


			// Whole rows, including stride padding, are copied so that the row offsets j and m can
			// advance by each stride.
			byte[] srcBmpBytes = new byte[srcBmpData.Height * srcBmpData.Stride];
			byte[] tempBmpBytes = new byte[tmpBmpData.Height * tmpBmpData.Stride];
			Marshal.Copy(srcScan0, srcBmpBytes, 0, srcBmpBytes.Length);

			int j = 0;
			int m = 0;
			for (int i = 0; i < bmpHeight; i++)
			{
				for (int k = 0; k < bmpWidth; k++)
				{
					int colorOffset = k * 3;
					if (foreColor.B == srcBmpBytes[colorOffset + j] &&
						foreColor.G == srcBmpBytes[1 + colorOffset + j] &&
						foreColor.R == srcBmpBytes[2 + colorOffset + j])
					{
						// Each output byte packs 8 pixels, most significant bit first. For
						// example, pixel k = 10 sets bit 128 >> 2 = 0x20 in byte 1 of its row.
						// Each bit is added at most once to a zeroed byte, so += acts as setting
						// the bit.
						tempBmpBytes[k / 8 + m] += (byte)(128 >> (k % 8));
					}
				}
				j += srcBmpData.Stride;
				m += tmpBmpData.Stride;
			}

			Marshal.Copy(tempBmpBytes, 0, tempScan0, tempBmpBytes.Length);

			bmp1.UnlockBits(srcBmpData);
			tempbmp.UnlockBits(tmpBmpData);
			System.Drawing.Imaging.ColorPalette tempPalette = tempbmp.Palette;
			// Index 0 is the background and index 1 the foreground, matching the bits set above.
			tempPalette.Entries[0] = backColor;
			tempPalette.Entries[1] = foreColor;
			tempbmp.Palette = tempPalette;
			return tempbmp;
		}

		/// <summary>
		/// Returns the number re-formatted through a double, followed by a unit suffix; a missing
		/// unit gets the suffix of the unit argument. For example, "2.50 MM" is lowercased to val
		/// "2.50 " and unit "mm", which gives "2.5mm", and "3" with Unit.Inch gives "3inch". Null
		/// or empty input returns "". Negative or unparsable input throws ValueError.
		/// </summary>
		public static string CorrectParam(string val, Unit unit)
		{
			if (val == null || val.Length == 0)
				return "";

			String sVal = "";
			String sUnit = "";
			Regex reg1 = new Regex("(?<val>[0-9" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]+ *)(?<unit>(" + string.Join("|", UnitNames) + "))");
			Match mth = reg1.Match(val.ToLower(CultureInfo.CurrentCulture));
			if (!mth.Success)
			{
				sVal = val;
			}
			else
			{
				sVal = mth.Groups["val"].Value;
				sUnit = mth.Groups["unit"].Value;
			}
			try
			{
				double doubleVal = double.Parse(sVal, CultureInfo.CurrentCulture);
				if (doubleVal < 0)
				{
					sVal = "";
				}
				else
				{
					sVal = doubleVal.ToString(CultureInfo.CurrentCulture);
				}
			}
			catch (System.Exception)
			{
				sVal = "";
			}
			if (sVal.Length == 0)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.ValueError);
			}

			if (sUnit.Length == 0)
				sUnit = UnitNames[(int)unit - 1];

			return sVal + sUnit;
		}

		/// <summary>
		/// Returns thousandths of a millimeter, truncated, or -1 when no unit suffix matches. For
		/// example, "1inch" gives 25400, and "12point" gives 12 * 25400 / 72 = 4233.3, which
		/// becomes 4233.
		/// </summary>
		public static int ConvertMilliMetric(string val, int dpi)
		{
			Regex reg1 = new Regex("(?<val>[0-9" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]+ *)(?<unit>(" + string.Join("|", UnitNames) + "))");
			Match mth = reg1.Match(val.ToLower(CultureInfo.CurrentCulture));
			double numberVal = -1;
			int intUnit = 0;

			if (mth.Success)
			{
				numberVal = double.Parse(mth.Groups["val"].Value, CultureInfo.CurrentCulture);
				string valUnit = mth.Groups["unit"].Value;
				int i = 0;
				foreach (string item in UnitNames)
				{
					if (item == valUnit)
					{
						intUnit = i + 1;
						break;
					}
					i++;
				}

			}
			if (intUnit == 0 || numberVal < 0)
			{
				return -1;
			}

			int increment = 0;
			switch ((Unit)intUnit)
			{
				case Unit.Millimeter:
					increment = (int)(numberVal * 1000);
					break;
				case Unit.Inch:
					increment = (int)(numberVal * 25400);
					break;
				case Unit.Point:
					increment = (int)(numberVal * 25400 / 72);
					break;
				case Unit.Twip:
					increment = (int)(numberVal * 25400 / 1440);
					break;
				case Unit.Pixel:
					// A dpi of -1 uses 96, so "96px" gives 96 * 25400 / 96 = 25400.
					increment = (int)(numberVal * 25400 / ((dpi == -1) ? 96 : dpi));
					break;
			}
			return increment;
		}

		/// <summary>
		/// Divides thousandths of a millimeter back into the target unit, using up to four decimals
		/// and rounding pixels to whole numbers. For example, 12700 as Point gives 12700 * 72 /
		/// 25400 = 36, which becomes "36point".
		/// </summary>
		public static string ConvertUnit(double val, Unit unit, int dpi)
		{
			string result = "";
			switch (unit)
			{
				case Unit.Millimeter:
					result = (val / 1000d).ToString("0.####", CultureInfo.CurrentCulture);
					break;
				case Unit.Inch:
					result = (val / 25400d).ToString("0.####", CultureInfo.CurrentCulture);
					break;
				case Unit.Point:
					result = (val * 72 / 25400d).ToString("0.####", CultureInfo.CurrentCulture);
					break;
				case Unit.Twip:
					result = (val * 1440 / 25400d).ToString("0.####", CultureInfo.CurrentCulture);
					break;
				case Unit.Pixel:
					result = (val * ((dpi == -1) ? 96 : dpi) / 25400d).ToString("0", CultureInfo.CurrentCulture);
					break;
			}
			result += UnitNames[(int)unit - 1];
			return result;
		}

		/// <summary>
		/// Strips the unit's suffix case-insensitively and parses the rest as a decimal in the
		/// current culture. For example, "10MM" with Millimeter gives 10. A missing suffix or
		/// unparsable text returns -1.
		/// </summary>
		public static decimal ConvertParamToNumber(string param, Unit unit)
		{
			string key = UnitNames[(int)unit - 1];
			if (param.EndsWith(key, StringComparison.OrdinalIgnoreCase))
			{
				param = param.Remove(param.Length - key.Length, key.Length);

				decimal number;
				if (decimal.TryParse(param, out number))
				{
					return number;
				}
			}
			return decimal.MinusOne;
		}

		/// <summary>
		/// For example, "1inch" to Millimeter goes through 25400 and gives "25.4mm". Input that
		/// ConvertMilliMetric cannot read returns an empty string.
		/// </summary>
		public static string ConvertToNewUnit(string valInOldUnit, Unit newUnit, int dpi)
		{
			double valInMM = -1;
			valInMM = ConvertMilliMetric(valInOldUnit, dpi);
			// The -1 sentinel is an int converted to a double, so this exact comparison holds.
			if (valInMM != -1)
			{
				return ConvertUnit(valInMM, newUnit, dpi);
			}
			return string.Empty;
		}
	}
}
