using System;

/// <summary>
/// A ratio Numerator / Denominator of two integers, kept in lowest terms with a positive denominator, as the
/// viewport and window extents of a device context are. ~ gives the reciprocal.
/// </summary>
internal struct Endpoint
{
    public int Numerator;
    public int Denominator;

    public Endpoint(int numerator, int denominator)
    {
        if (denominator == 0)
        {
            throw new DivideByZeroException();
        }
        if (denominator < 0)
        {
            numerator = -numerator;
            denominator = -denominator;
        }
        int divisor = GreatestCommonDivisor(Math.Abs(numerator), denominator);
        if (divisor > 1)
        {
            numerator /= divisor;
            denominator /= divisor;
        }
        Numerator = numerator;
        Denominator = denominator;
    }

    private static int GreatestCommonDivisor(int a, int b)
    {
        while (b != 0)
        {
            int t = a % b;
            a = b;
            b = t;
        }
        return a == 0 ? 1 : a;
    }

    public static explicit operator Endpoint(int value)
    {
        return new Endpoint(value, 1);
    }

    /// <summary>
    /// Reads a float as a ratio over 10000, so 1.5 becomes 3/2.
    /// </summary>
    public static explicit operator Endpoint(float value)
    {
        return new Endpoint((int)Math.Round(value * 10000.0), 10000);
    }

    public static Endpoint operator ~(Endpoint value)
    {
        return new Endpoint(value.Denominator, value.Numerator);
    }

    public static Endpoint operator *(Endpoint a, Endpoint b)
    {
        return new Endpoint(checked(a.Numerator * b.Numerator), checked(a.Denominator * b.Denominator));
    }

    public static bool operator ==(Endpoint a, Endpoint b)
    {
        return a.Numerator == b.Numerator && a.Denominator == b.Denominator;
    }

    public static bool operator !=(Endpoint a, Endpoint b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Endpoint && this == (Endpoint)obj;
    }

    public override int GetHashCode()
    {
        return Numerator ^ (Denominator << 16);
    }

    public override string ToString()
    {
        return Numerator + "/" + Denominator;
    }
}
