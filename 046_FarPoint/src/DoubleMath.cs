using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Double-precision floating point comparisons using an epsilon.
/// </summary>
static class DoubleMath
{
    /// <summary>
    /// The smallest number that can be added to 1.0 to create a new number that is not 1.0.
    /// </summary>
    private const double DoubleEpsilon = 2.220446049250313e-16;

    /// <summary>
    /// Argument order is value, max, min. When min exceeds max, min wins: Clamp(5, 1, 3) returns 3.
    /// </summary>
    public static double Clamp(double preRoundFloat, double max, double min)
    {
        return Math.Max(Math.Min(preRoundFloat, max), min);
    }

    public static bool IsWithin(double value, double left, double right)
    {
        return DoubleMath.IsGreaterOrEqual(value, left) && DoubleMath.IsLessOrEqual(value, right);
    }

    /// <summary>
    /// Returns true if <c>x == y</c>, or their difference is smaller than epsilon.
    /// </summary>
    public static bool AreEqual(double x, double y)
    {
        if (x == y)
            return true;
        // Tolerance scales with magnitude, and the +10 keeps a floor near zero. For x=1e6,
        // y=1e6+1e-10, eps is about 2.2e-10, so the two compare equal.
        var eps = (Math.Abs(x) + Math.Abs(y) + 10.0) * DoubleEpsilon;
        var delta = x - y;
        return -eps < delta && eps > delta;
    }

    /// <summary>
    /// Returns true if <c>x &lt;= y</c>, or their difference is smaller than epsilon
    /// </summary>
    public static bool IsLessOrEqual(double x, double y)
    {
        // The negated test also returns true when either value is NaN.
        if (!(x >= y))
            return true;
        return DoubleMath.AreEqual(x, y);
    }

    /// <summary>
    /// Returns true if <c>x &lt; y</c> and their difference is greater than epsilon
    /// </summary>
    public static bool IsLess(double x, double y)
    {
        return x < y && !DoubleMath.AreEqual(x, y);
    }

    /// <summary>
    /// Returns true if <c>x &gt; y</c> and their difference is greater than epsilon
    /// </summary>
    public static bool IsGreater(double x, double y)
    {
        return x > y && !DoubleMath.AreEqual(x, y);
    }

    /// <summary>
    /// Returns true if <c>x &gt;= y</c>, or their difference is smaller than epsilon
    /// </summary>
    public static bool IsGreaterOrEqual(double x, double y)
    {
        // The negated test also returns true when either value is NaN.
        if (!(x <= y))
            return true;
        return DoubleMath.AreEqual(x, y);
    }

    /// <summary>
    /// Returns true if <c>value == 1.0</c>, using epsilon.
    /// </summary>
    public static bool IsOne(double value)
    {
        // Fixed tolerance of ten times double epsilon, with no scaling by magnitude.
        return Math.Abs(value - 1.0) < 2.220446049250313e-15;
    }

    /// <summary>
    /// Returns true if <c>value == 0.0</c>, using epsilon.
    /// </summary>
    public static bool IsZero(double value)
    {
        return Math.Abs(value) < 2.220446049250313e-15;
    }

    internal static int CeilingRounded(float value)
    {
        // Rounding to 5 decimals first stops float noise from pushing the ceiling up: 2.0000001f
        // gives 2, not 3.
        return (int)Math.Ceiling(Math.Round((double)value, 5));
    }
}
