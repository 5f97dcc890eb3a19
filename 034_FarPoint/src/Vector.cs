using System.Text;

/// <summary>
/// A column or row of doubles used to build and read the rows and columns of a Matrix2. _values holds
/// the elements and Count is their count.
/// </summary>
internal class Vector
{
    protected double[] _values;

    /// <summary>
    /// Copies the values, so a caller may reuse its buffer for the next vector.
    /// </summary>
    public Vector(double[] values)
    {
        _values = (double[])values.Clone();
    }

    public int Count
    {
        get { return _values.Length; }
    }

    public double this[int index]
    {
        get { return _values[index]; }
        set { _values[index] = value; }
    }

    /// <summary>
    /// Prints the elements in braces, for example {1, 2, 3}.
    /// </summary>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        for (int i = 0; i < _values.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(", ");
            }
            sb.Append(_values[i]);
        }
        sb.Append("}");
        return sb.ToString();
    }
}
