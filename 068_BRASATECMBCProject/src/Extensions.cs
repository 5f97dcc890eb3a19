/*
 * Flattens a string onto one line; CRLF is replaced first so each Windows break becomes one space.
 */
using System;

namespace BRASATEC.MBC.Project
{
	public static class Extensions
	{
		[Obsolete("This will be ported to BRASATEC Framework 2.2")]
		public static string StripReturns(this string str)
		{
			var result = str.Replace("\r\n", " ");
			result = result.Replace("\r", " ");
			result = result.Replace("\n", " ");
			return result;
		}
	}
}
