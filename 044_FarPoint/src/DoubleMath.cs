using System;

/// <summary>
/// Floating-point comparisons that treat values within a few machine epsilons as equal.
/// </summary>
internal static class DoubleMath
{
    /// <summary>
    /// Double machine epsilon, which is 2^-52.
    /// </summary>
    private const double MachineEpsilon = 2.2204460492503131E-16;

    /// <summary>
    /// 値を上下限でクランプ（丸める）
    /// </summary>
    /// <param name="max">上限</param>
    /// <param name="min">下限</param>
    public static double Clamp(double value, double max, double min)
    {
        // min is applied last, so min wins when min > max.
        return Math.Max(Math.Min(value, max), min);
    }

    /// <summary>
    /// Within Range (下限以上かつ上限以下)
    /// </summary>
    /// <param name="max">上限</param>
    /// <param name="min">下限</param>
    public static bool IsWithinRange(double value, double max, double min)
    {
        return IsLessOrEqual(value, max) && IsGreaterOrEqual(value, min);
    }

    /// <summary>
    /// Equal And Or Similar (実質的な等価チェック)
    /// </summary>
    public static bool AreEqual(double a, double b)
    {
        // The fast exact check also covers equal infinities, where the tolerance arithmetic would
        // not work.
        if (a == b)
            return true;

        // The tolerance grows with magnitude, and the +10 keeps it nonzero near zero. For a = b ≈
        // 1 it is (1 + 1 + 10) × eps = 12 eps.
        var errorRange = (Math.Abs(a) + Math.Abs(b) + 10) * DoubleMath.MachineEpsilon;
        var range = a - b;
        return -1 * errorRange < range && errorRange > range;
    }

    /// <summary>
    /// Less Than Or Equal (以下)
    /// (or equal, if they are similar)
    /// </summary>
    public static bool IsLessOrEqual(double a, double b)
    {
        // Written as !(a >= b) instead of a < b, so it also returns true when either value is NaN.
        return !(a >= b) || AreEqual(a, b);
    }

    /// <summary>
    /// Less but Not equal (未満であり等しくない)
    /// (and not equal, if they are similar)
    /// </summary>
    public static bool IsLess(double a, double b)
    {
        return a < b && !AreEqual(a, b);
    }

    /// <summary>
    /// Greater but Not Equal (超過であり等しくない)
    /// (and not equal, if they are similar)
    /// </summary>
    public static bool IsGreater(double a, double b)
    {
        return a > b && !AreEqual(a, b);
    }


    /// <summary>
    /// Greater Than Or Equal (以上)
    /// (or equal, if they are similar)
    /// </summary>
    public static bool IsGreaterOrEqual(double a, double b)
    {
        // Written as !(a <= b), so it also returns true when either value is NaN.
        return !(a <= b) || AreEqual(a, b);
    }

    public static bool IsOne(double value)
    {
        // Absolute tolerance of 10 eps around 1.
        return Math.Abs(value - 1) < 2.2204460492503131E-15;
    }
    public static bool IsZero(double value)
    {
        // Absolute tolerance of 10 eps around 0, with no scaling by magnitude.
        return Math.Abs(value) < 2.2204460492503131E-15;
    }

    // 5桁まで小数を有効として切り上げ処理したのち int に変換する。
    internal static int CeilToInt(float value)
    {
        // Rounding to 5 decimals first stops float noise from bumping the ceiling. For example,
        // 2.000001 rounds to 2 and gives 2, while 2.3 gives 3.
        return (int)System.Math.Ceiling(System.Math.Round(value, 5));
    }
}
