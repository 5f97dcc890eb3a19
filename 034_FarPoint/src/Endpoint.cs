using System;

/// <summary>
/// A ratio p_a / p_b of two integers, kept in lowest terms with a positive denominator, as the
/// viewport and window extents of a device context are. ~ gives the reciprocal.
/// </summary>
internal struct Endpoint
{
    public int p_a;
    public int p_b;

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
        p_a = numerator;
        p_b = denominator;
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
        return new Endpoint(value.p_b, value.p_a);
    }

    public static Endpoint operator *(Endpoint a, Endpoint b)
    {
        return new Endpoint(checked(a.p_a * b.p_a), checked(a.p_b * b.p_b));
    }

    public static bool operator ==(Endpoint a, Endpoint b)
    {
        return a.p_a == b.p_a && a.p_b == b.p_b;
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
        return p_a ^ (p_b << 16);
    }

    public override string ToString()
    {
        return p_a + "/" + p_b;
    }
}
