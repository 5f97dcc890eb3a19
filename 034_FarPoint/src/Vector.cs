using System.Text;

/// <summary>
/// A column or row of doubles used to build and read the rows and columns of a Matrix2. _a holds
/// the elements and p_a is their count.
/// </summary>
internal class Vector
{
    protected double[] _a;

    /// <summary>
    /// Copies the values, so a caller may reuse its buffer for the next vector.
    /// </summary>
    public Vector(double[] values)
    {
        _a = (double[])values.Clone();
    }

    public int p_a
    {
        get { return _a.Length; }
    }

    public double this[int index]
    {
        get { return _a[index]; }
        set { _a[index] = value; }
    }

    /// <summary>
    /// Prints the elements in braces, for example {1, 2, 3}.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        for (int i = 0; i < _a.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(", ");
            }
            sb.Append(_a[i]);
        }
        sb.Append("}");
        return sb.ToString();
    }
}
