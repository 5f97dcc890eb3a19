using System;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Thrown when a formula text cannot be parsed.
	/// </summary>
	public class ParseException : FormatException
	{
		public ParseException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
