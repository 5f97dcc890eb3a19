using System;

/// <summary>
/// Rounding of the numbers a mask shows: to a number of fraction digits, halves away from zero,
/// and truncation to the whole part.
/// </summary>
internal static class NumberRounding
{
	internal static decimal RoundDecimal(decimal value, int digits)
	{
		return Math.Round(value, Math.Min(Math.Max(digits, 0), 28), MidpointRounding.AwayFromZero);
	}

	internal static double RoundDouble(double value, int digits)
	{
		return Math.Round(value, Math.Min(Math.Max(digits, 0), 15), MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Rounding for float values: at most 7 fraction digits, as far as a float is precise.
	/// </summary>
	internal static double RoundFloat(double value, int digits)
	{
		return RoundDouble(value, Math.Min(digits, 7));
	}

	/// <summary>
	/// The whole part of value, toward zero.
	/// </summary>
	internal static double Truncate(double value)
	{
		return Math.Truncate(value);
	}
}
