using System;
using FarPoint.Excel;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Receives the format an Excel number format code stands for, as ParseExcelFormat works it
	/// out: a format type, or a format string with the culture data to apply it.
	/// </summary>
	public interface IParseFormatHandler
	{
		void SetFormatType(FormatType type, object o);
		void SetFormatInfo(string formatString, object o, bool isDate);
		void SetFormatInfo(string formatString, IFormatProvider format, object o);
		void SetFormatInfo(string formatString, IFormatProvider format, object o, bool isNegRed);
	}
}
