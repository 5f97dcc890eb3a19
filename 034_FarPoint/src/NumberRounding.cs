using System;

/// <summary>
/// Rounding of the numbers a mask shows: to a number of fraction digits, halves away from zero,
/// and truncation to the whole part.
/// </summary>
internal static class NumberRounding
{
	internal static decimal m_c(decimal value, int digits)
	{
		return Math.Round(value, Math.Min(Math.Max(digits, 0), 28), MidpointRounding.AwayFromZero);
	}

	internal static double m_d(double value, int digits)
	{
		return Math.Round(value, Math.Min(Math.Max(digits, 0), 15), MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Rounding for float values: at most 7 fraction digits, as far as a float is precise.
	/// </summary>
	internal static double m_e(double value, int digits)
	{
		return m_d(value, Math.Min(digits, 7));
	}

	/// <summary>
	/// The whole part of value, toward zero.
	/// </summary>
	internal static double m_f(double value)
	{
		return Math.Truncate(value);
	}
}
