using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win;

internal partial class Matrix2 : ICloneable
{
    protected double[,] Cells;

    public Matrix2()
        : this(0, 0)
    {
    }

    public Matrix2(int rowCount, int columnCount)
    {
        if (rowCount < 0 || columnCount < 0)
        {
            throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidVectorSize"));
        }
        Cells = new double[rowCount, columnCount];
    }

    public Matrix2(double[,] values)
        : this(values.GetLength(0), values.GetLength(1))
    {
        // Array.Copy on a 2D array copies in row-major order, so the layout matches the source
        // exactly.
        Array.Copy(values, Cells, values.GetLength(0) * values.GetLength(1));
    }

    /// <summary>
    /// With byColumns each vector becomes a column, otherwise a row. The size follows the longest
    /// vector; a shorter one is read past its length when filling.
    /// </summary>
    public Matrix2(bool byColumns, params Vector[] vectors)
    {
        int columnCount = vectors.Length;
        int rowCount = 0;
        for (int i = 0; i < vectors.Length; i++)
        {
            if (rowCount < vectors[i].Count)
            {
                rowCount = vectors[i].Count;
            }
        }

        // Shapes are first computed as if by columns and swapped for the row layout.
        if (!byColumns)
        {
            int temp = columnCount;
            columnCount = rowCount;
            rowCount = temp;
        }

        Cells = new double[rowCount, columnCount];

        if (byColumns)
        {
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    Cells[row, column] = vectors[column][row];
                }
            }
        }
        else
        {
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    Cells[row, column] = vectors[row][column];
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets element of the matrix.
    /// </summary>
    /// <param name="row">Row number of element.</param>
    /// <param name="column">Column number of element.</param>
    /// <returns>Value of element at <paramref name="row"/> and <paramref name="column"/> position.</returns>
    /// <example>
    /// <code lant="cs">
    /// Matrix2 m = new Matrix2(2, 2);
    /// m[0, 0] = 1;
    /// m[0, 1] = 2;
    /// m[1, 0] = 3;
    /// m[1, 1] = 4;
    /// foreach (Vector v in m.Rows)
    /// {
    ///     MessageBox.Show(v[0].ToString() + "; " + v[1].ToString());
    /// }
    /// </code>
    /// </example>
    public double this[int row, int column]
    {
        get
        {
            return Cells[row, column];
        }
        set
        {
            Cells[row, column] = value;
        }
    }

    public double[,] Values
    {
        get
        {
            // A copy is returned so callers cannot change the cells through it.
            return Cells.Clone() as double[,];
        }
    }

    public int ColumnCount
    {
        get
        {
            return Cells.GetLength(1);
        }
    }

    public int RowCount
    {
        get
        {
            return Cells.GetLength(0);
        }
    }

    /// <summary>
    /// Indicates that current matrix is identical.
    /// </summary>
    /// <example>
    /// <code lant="cs">
    /// Matrix2 m = new Matrix2(2, 2);
    /// m[0, 0] = 1;
    /// m[0, 1] = 0;
    /// m[1, 0] = 0;
    /// m[1, 1] = 1;
    /// if (m.IsIdentity)
    /// {
    ///     MessageBox.Show("Matrix is identical");
    /// }
    /// </code>
    /// </example>
    public bool IsIdentity
    {
        get
        {
            int columnCount = ColumnCount;
            int rowCount = RowCount;
            if (columnCount != rowCount)
            {
                return false;
            }
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    // Exact comparison: a value such as 0.9999999 from floating-point arithmetic
                    // is not identity.
                    if ((row == column && Cells[row, column] != 1) || (row != column && Cells[row, column] != 0))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public Vector[] Columns
    {
        get
        {
            Vector[] result = new Vector[ColumnCount];
            // One buffer is reused for every column; the Vector constructor has to copy it or all
            // columns would end up sharing the last values.
            double[] values = new double[RowCount];
            for (int column = 0; column < ColumnCount; column++)
            {
                for (int row = 0; row < RowCount; row++)
                {
                    values[row] = Cells[row, column];
                }
                result[column] = new Vector(values);
            }
            return result;
        }
    }

    public Vector[] Rows
    {
        get
        {
            Vector[] result = new Vector[RowCount];
            // Same buffer reuse as Columns; each Vector must take its own copy.
            double[] values = new double[ColumnCount];
            for (int row = 0; row < RowCount; row++)
            {
                for (int column = 0; column < ColumnCount; column++)
                {
                    values[column] = Cells[row, column];
                }
                result[row] = new Vector(values);
            }
            return result;
        }
    }

    static private void ValidateOperands(bool isProduct, string operation, params Matrix2[] matrices)
    {
        for (int i = 0; i < matrices.Length; i++)
        {
            if (operation == null && operation == string.Empty)
            {
                operation = "Matrix operation";
            }
            if (matrices[i] == null)
            {
                throw new ArgumentNullException("parameter" + i.ToString(),
                    String.Format(FpWinResource.ResourceManager.GetString("FpWin.NullMatrixParameter"), operation, i.ToString()));
            }
        }
        if (isProduct)
        {
            // For a product, neighbouring operands must chain: columns of one equal rows of the
            // next, e.g. 2×3 times 3×4.
            for (int i = 1; i < matrices.Length; i++)
            {
                if (matrices[i - 1].ColumnCount != matrices[i].RowCount)
                {
                    if (operation == null && operation == string.Empty)
                    {
                        operation = "Matrix operation";
                    }
                    throw new ArgumentNullException("parameter " + i.ToString(),
                        String.Format(FpWinResource.ResourceManager.GetString("FpWin.MatrixSizeMismatch"), i.ToString(), operation));
                }
            }
        }
        else
        {
            // For elementwise operations every operand must have the same row and column counts.
            for (int i = 1; i < matrices.Length; i++)
            {
                if (matrices[i - 1].ColumnCount != matrices[i].ColumnCount || matrices[i - 1].RowCount != matrices[i].RowCount)
                {
                    if (operation == null && operation == string.Empty)
                    {
                        operation = "Matrix operation";
                    }
                    throw new ArgumentNullException("parameter " + i.ToString(),
                        String.Format(FpWinResource.ResourceManager.GetString("FpWin.MatrixSizeMismatch2"), operation, i.ToString()));
                }
            }
        }
    }

    public static Matrix2 operator +(Matrix2 left, Matrix2 right)
    {
        Matrix2.ValidateOperands(false, "Add operation", left, right);

        int columnCount = left.ColumnCount;
        int rowCount = left.RowCount;

        Matrix2 result = new Matrix2(rowCount, columnCount);

        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result.Cells[row, column] = left.Cells[row, column] + right.Cells[row, column];
            }
        }

        return result;
    }

    public static Matrix2 operator -(Matrix2 left, Matrix2 right)
    {
        Matrix2.ValidateOperands(false, "Binary nimus operation", left, right);

        int columnCount = left.ColumnCount;
        int rowCount = left.RowCount;

        Matrix2 result = new Matrix2(rowCount, columnCount);

        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result.Cells[row, column] = left.Cells[row, column] - right.Cells[row, column];
            }
        }

        return result;
    }

    public static Matrix2 operator -(Matrix2 value)
    {
        Matrix2.ValidateOperands(false, "Unary nimus operation", value);

        int columnCount = value.ColumnCount;
        int rowCount = value.RowCount;

        Matrix2 result = new Matrix2(rowCount, columnCount);

        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result.Cells[row, column] = -value.Cells[row, column];
            }
        }

        return result;
    }

    /// <summary>
    /// Result is left.RowCount × right.ColumnCount; each cell sums innerCount products.
    /// </summary>
    public static Matrix2 operator *(Matrix2 left, Matrix2 right)
    {
        Matrix2.ValidateOperands(true, "Multiplication operation", left, right);

        int columnCount = right.ColumnCount;
        int rowCount = left.RowCount;
        int innerCount = left.ColumnCount;

        Matrix2 result = new Matrix2(rowCount, columnCount);

        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                double sum = 0d;
                for (int k = 0; k < innerCount; k++)
                {
                    sum += left.Cells[row, k] * right.Cells[k, column];
                }
                result.Cells[row, column] = sum;
            }
        }

        return result;
    }

    public static Matrix2 Transpose(Matrix2 matrix)
    {
        ValidateOperands(false, "Transpose operation", matrix);

        int columnCount = matrix.ColumnCount;
        int rowCount = matrix.RowCount;

        Matrix2 result = new Matrix2(columnCount, rowCount);

        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                result.Cells[column, row] = matrix.Cells[row, column];
            }
        }

        return result;
    }

    /// <summary>
    /// The single element of a 1×1 matrix.
    /// </summary>
    public double ScalarValue
    {
        get { return Cells[0, 0]; }
    }

    public static explicit operator double(Matrix2 value)
    {
        Matrix2.ValidateOperands(false, "Calculate value operation", value);
        return value.ScalarValue;
    }

    public static bool operator ==(Matrix2 left, Matrix2 right)
    {
        // Same reference, including both null, counts as equal before any null check.
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if ((object)left == null || (object)right == null)
        {
            return false;
        }

        if (left.RowCount != right.RowCount || left.ColumnCount != right.ColumnCount)
        {
            return false;
        }

        for (int i = 0; i < left.Cells.GetLength(0); i++)
        {
            for (int j = 0; j < left.Cells.GetLength(1); j++)
            {
                // Cells are compared exactly, with no tolerance.
                if (left.Cells[i, j] != right.Cells[i, j])
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static bool operator !=(Matrix2 left, Matrix2 right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Adds matrix to the current
    /// </summary>
    public virtual void AddInPlace (Matrix2 other)
    {
        Matrix2 t = this + other;
        // The in-place methods replace the cell array with the new one; they may change the shape,
        // e.g. after transposing a non-square matrix.
        Cells = t.Cells;
    }

    /// <summary>
    /// Multiplies <paramref name="other"></paramref> with current matrix
    /// </summary>
    public virtual void PreMultiply(Matrix2 other)
    {
        // other·this applies other before this for row vectors, which is what MatrixOrder.Prepend means.
        Matrix2 t = other * this;
        Cells = t.Cells;
    }

    /// <summary>
    /// Multiplies current matrix with <paramref name="other"></paramref>
    /// </summary>
    /// <param name="other">Multiplier matrix</param>
    public virtual void PostMultiply(Matrix2 other)
    {
        // this·other applies other after this, matching MatrixOrder.Append.
        Matrix2 t = this * other;
        Cells = t.Cells;
    }

    /// <summary>
    /// Transposes current matrix
    /// </summary>
    public virtual void TransposeInPlace()
    {
        Matrix2 t = Matrix2.Transpose(this);
        Cells = t.Cells;
    }

    /// <summary>
    /// Clones current data and returns new.
    /// </summary>
    /// <returns>Clonet data</returns>
    virtual public object Clone()
    {
        // The runtime type needs a public parameterless constructor; the cells are then replaced
        // with a copy.
        Matrix2 ret = Activator.CreateInstance(GetType()) as Matrix2;
        ret.Cells = Cells.Clone() as double[,];
        return ret;
    }

    public override bool Equals(object obj)
    {
        if (obj is Matrix2 == false)
        {
            return false;
        }
        return this == obj as Matrix2;
    }

    public override int GetHashCode()
    {
        // Uses reference identity, so two matrices equal by == can hash differently; avoid using
        // them as dictionary keys by value.
        return base.GetHashCode();
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        Vector[] vectors = Rows;
        for (int i = 0; i < vectors.Length; i++)
        {
            sb.Append(vectors[i].ToString());
            sb.Append(", ");
        }
        // Removes the trailing ", " left after the last row; an empty matrix prints as {}.
        if (vectors.Length > 0)
        {
            sb.Remove(sb.Length - 2, 2);
        }
        sb.Append("}");

        return sb.ToString();
    }
}

/// <summary>
/// 3×3 transform with row-vector convention. The properties M11, M12, M21, M22, Dx and Dy expose
/// single cells.
/// </summary>
internal sealed class AffineMatrix : Matrix2
{
    /// <summary>
    /// Creates new identity transform matrix
    /// </summary>
    public AffineMatrix()
    {
        Cells = new double[,]{
            {1, 0, 0},
            {0, 1, 0},
            {0, 0, 1}};
    }

    /// <summary>
    /// Creates new transform matrix
    /// </summary>
    /// <param name="ẋ"><c>m11</c> element of transformation matrix.</param>
    /// <param name="ẏ"><c>m12</c> element of transformation matrix.</param>
    /// <param name="m11"><c>m21</c> element of transformation matrix.</param>
    /// <param name="m12"><c>m22</c> element of transformation matrix.</param>
    /// <param name="dx"><c>dx</c> element of third row of transformation matrix.</param>
    /// <param name="dy"><c>dy</c> element of third row of transformation matrix.</param>
    public AffineMatrix(double ẋ, double ẏ, double m11, double m12, double dx, double dy)
    {
        Cells = new double[,]{
            {ẋ, ẏ, 0},
            {m11, m12, 0},
            {dx, dy, 1}};
    }

    public AffineMatrix(double dx, double dy)
    {
        Cells = new double[,]{
            {1, 0, 0},
            {0, 1, 0},
            {dx, dy, 1}};
    }

    public AffineMatrix(double rx, double ry, double sx, double sy)
    {
        Cells = new double[,]{
            {rx, ry, 0},
            {sx, sy, 0},
            {0, 0, 1}};
    }

    /// <summary>
    /// Gets or Sets value of the <c>*x</c> element of matrix
    /// </summary>
    public double M11
    {
        set
        {
            this[0, 0] = value;
        }
        get
        {
            return this[0, 0];
        }
    }

    /// <summary>
    /// Gets or Sets value of the <c>*y</c> element of matrix
    /// </summary>
    public double M12
    {
        set
        {
            this[0, 1] = value;
        }
        get
        {
            return this[0, 1];
        }
    }

    /// <summary>
    /// Gets or Sets value of the <c>x*</c> element of matrix
    /// </summary>
    public double M21
    {
        set
        {
            this[1, 0] = value;
        }
        get
        {
            return this[1, 0];
        }
    }

    /// <summary>
    /// Gets or Sets value of the <c>y*</c> element of matrix
    /// </summary>
    public double M22
    {
        set
        {
            this[1, 1] = value;
        }
        get
        {
            return this[1, 1];
        }
    }

    /// <summary>
    /// Gets or Sets value of the <c>Δx*</c> element of matrix
    /// </summary>
    public double Dx
    {
        set
        {
            this[2, 0] = value;
        }
        get
        {
            return this[2, 0];
        }
    }

    /// <summary>
    /// Gets or Sets value of the <c>*Δy</c> element of matrix
    /// </summary>
    public double Dy
    {
        set
        {
            this[2, 1] = value;
        }
        get
        {
            return this[2, 1];
        }
    }

    public void Rotate(double angle)
    {
        RotateBy(angle, MatrixOrder.Append);
    }

    public void Translate(double x, double y)
    {
        // Unlike the other shortcuts, translation here is prepended, so it applies before the
        // transform already held rather than after it.
        TranslateBy(x, y, MatrixOrder.Prepend);
    }

    public void Scale(double x, double y)
    {
        ScaleBy(x, y, MatrixOrder.Append);
    }

    public void Shear(double x, double y)
    {
        ShearBy(x, y, MatrixOrder.Append);
    }

    public void FlipVertical()
    {
        FlipVerticalBy(MatrixOrder.Append);
    }

    public void FlipHorizontal()
    {
        FlipHorizontalBy(MatrixOrder.Append);
    }

    public void SwapAxes()
    {
        SwapAxesBy(MatrixOrder.Append);
    }

    public void SwapAxesDefault()
    {
        SwapAxesByOrder(MatrixOrder.Append);
    }

    public void RotateBy(double angle, MatrixOrder order)
    {
        double s = Math.Sin(angle);
        double c = Math.Cos(angle);
        // Rows {c, s} and {-s, c} rotate a row vector counter-clockwise in y-up coordinates.
        // Example: angle = π/2 takes (1, 0) to (0, 1).
        AffineMatrix rt = new AffineMatrix(c, s, -s, c);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(rt);
        }
        else
        {
            PostMultiply(rt);
        }
    }

    /// <summary>
    /// Moves initial points
    /// </summary>
    /// <param name="dx">Moving in <c>x</c> coordination</param>
    /// <param name="dy">Moving in <c>y</c> coordination</param>
    public void TranslateBy(double dx, double dy, MatrixOrder order)
    {
        AffineMatrix kj = new AffineMatrix(dx, dy);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

   /// <summary>
   /// Scales initial points
   /// </summary>
   /// <param name="sx">Scaling in <c>x</c> coordination</param>
   /// <param name="sy">Scaling in <c>y</c> coordination</param>
    public void ScaleBy(double sx, double sy, MatrixOrder order)
    {
        AffineMatrix kj = new AffineMatrix(sx, 0, 0, sy);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

    /// <summary>
    /// Skews inital points.
    /// </summary>
    /// <param name="sx"><c>x</c>-coordination. Moves point in <c>y</c> axis when <c>sx</c> axis</param>
    /// <param name="sy"><c>y</c>-coordination. Moves point in <c>x</c> axis when <c>sy</c> axis</param>
    public void ShearBy(double sx, double sy, MatrixOrder order)
    {
        // Shear keeps ones on the diagonal, so a point is offset rather than replaced: (x, y) maps
        // to (x + sx·y, sy·x + y).
        AffineMatrix kj = new AffineMatrix(1, sy, sx, 1);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

    /// <summary>
    /// Reverses <c>y</c> axis of gereral Transformation matrix 
    /// </summary>
    public void FlipVerticalBy(MatrixOrder order)
    {
        AffineMatrix kj = new AffineMatrix(1, 0, 0, -1);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

    public void FlipHorizontalBy(MatrixOrder order)
    {
        AffineMatrix kj = new AffineMatrix(-1, 0, 0, 1);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

    /// <summary>
    /// Reverses <c>y=x</c> axis of gereral Transformation matrix 
    /// </summary>
    public void SwapAxesBy(MatrixOrder order)
    {
        AffineMatrix kj = new AffineMatrix(0, 1, 1, 0);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

    public void SwapAxesByOrder(MatrixOrder order)
    {
        // Builds the same swap of x and y as SwapAxesBy.
        AffineMatrix kj = new AffineMatrix(0, 1, 1, 0);
        if (order == MatrixOrder.Prepend)
        {
            PreMultiply(kj);
        }
        else
        {
            PostMultiply(kj);
        }
    }

    public Point2D TransformPoint(Point2D point)
    {
        // Points are row vectors [x, y, 1] multiplied on the left, which is why the translation
        // sits in the third row. Example: (2, 3) with dx = 5, dy = 0 gives (7, 3).
        Matrix2 t = new Matrix2(false, new Vector(new double[] { point.X, point.Y, 1 }));
        // The product is 1×3; the third element stays 1 for any affine matrix and is dropped.
        t = t * this;
        return new Point2D(t[0, 0], t[0, 1]);
    }

    public void RotateAround(Point2D center, double angle)
    {
        RotateAroundBy(center, angle, MatrixOrder.Append);
    }

    public void ReflectAcrossLine(Point2D point1, Point2D point2)
    {
        ReflectAcrossLineBy(point1, point2, MatrixOrder.Append);
    }

    public void ScaleAround(Point2D center, double sx, double sy)
    {
        ScaleAroundBy(center, sx, sy, MatrixOrder.Append);
    }

    public void RotateAroundBy(Point2D center, double angle, MatrixOrder order)
    {
        if (order == MatrixOrder.Prepend)
        {
            // Prepend puts each new factor first, so calling the steps in reverse of the Append
            // branch yields the same translate, rotate, translate-back product.
            TranslateBy(center.X, center.Y, order);
            RotateBy(angle, order);
            TranslateBy(-center.X, -center.Y, order);
        }
        else
        {
            /// __ Translation is made by |dx|
            ///    |dy|
            TranslateBy(-center.X, -center.Y, order);
            /// __ Rotate
            RotateBy(angle, order);
            /// __ Back translation is made by |-dx|
            ///                               |-dy|
            TranslateBy(center.X, center.Y, order);
        }
    }

    public void ReflectAcrossLineBy(Point2D point1, Point2D point2, MatrixOrder order)
    {
        // The angle is the line's slope through point1 and point2; equal X coordinates give a vertical line,
        // so π/2 is used instead of dividing by zero. Atan only spans -π/2..π/2, which is enough
        // because a line's direction is the same after a half turn.
        double angle = (point2.X == point1.X) ? Math.PI / 2 : Math.Atan((point2.Y - point1.Y) / (point2.X - point1.X));
        if (order == MatrixOrder.Prepend)
        {
            // With Prepend each step lands in front of the earlier ones, so the calls run in
            // reverse of the Append branch to build the same product.
            TranslateBy(point1.X, point1.Y, order);
            RotateBy(angle, order);
            FlipVerticalBy(order);
            RotateBy(-angle, order);
            TranslateBy(-point1.X, -point1.Y, order);
        }
        else
        {
            // Row-vector convention: steps are applied in call order, so the line is moved to the
            // origin, rotated onto the x axis, mirrored, rotated back and moved back. Changing the
            // order reflects across a different line.
            TranslateBy(-point1.X, -point1.Y, order);
            RotateBy(-angle, order);
            FlipVerticalBy(order);
            RotateBy(angle, order);
            TranslateBy(point1.X, point1.Y, order);
        }
    }

    public void ScaleAroundBy(Point2D center, double sx, double sy, MatrixOrder order)
    {
        if (order == MatrixOrder.Prepend)
        {
            // Same reversal as in RotateAroundBy: under Prepend the last call ends up applied
            // first to a point.
            TranslateBy(center.X, center.Y, order);
            ScaleBy(sx, sy, order);
            TranslateBy(-center.X, -center.Y, order);
        }
        else
        {
            /// __ Translation is made by |dx|
            ///    |dy|
            TranslateBy(-center.X, -center.Y, order);
            /// __ Scalling
            ScaleBy(sx, sy, order);
            /// __ Back translation is made by |-dx|
            ///                               |-dy|
            TranslateBy(center.X, center.Y, order);
        }
    }

    /// <summary>
    /// The six cells map in order to GDI+ m11, m12, m21, m22, dx, dy; the third column is implied
    /// as 0, 0, 1. Values narrow to float, so precision is lost.
    /// </summary>
    public static explicit operator Matrix(AffineMatrix value)
    {
        return new Matrix(
            (float)value.M11, (float)value.M12,
            (float)value.M21, (float)value.M22,
            (float)value.Dx, (float)value.Dy);
    }

    /// <summary>
    /// Elements returns a fresh array in GDI+ order m11, m12, m21, m22, dx, dy, matching the
    /// six-argument constructor.
    /// </summary>
    public static explicit operator AffineMatrix(Matrix value)
    {
        float[] e = value.Elements;
        return new AffineMatrix(e[0], e[1], e[2], e[3], e[4], e[5]);
    }
}

/// <summary>
/// Represents vector with two element *ẋ and *ẏ
/// </summary>
internal sealed class Point2D : Vector
{
    public Point2D(double x, double y)
        : base(new double[] { x, y })
    {
    }

    /// <summary>
    /// Gets or Sets value of <c>x</c> element of vecor.
    /// </summary>
    public double X
    {
        set
        {
            _values[0] = value;
        }
        get
        {
            return _values[0];
        }
    }

    /// <summary>
    /// Gets or Sets value of <c>y</c> element of vecor.
    /// </summary>
    public double Y
    {
        set
        {
            this._values[1] = value;
        }
        get
        {
            return this._values[1];
        }
    }

    public static implicit operator Point2D(Point value)
    {
        return new Point2D(value.X, value.Y);
    }

    public static implicit operator Point(Point2D value)
    {
        // Casting truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        return new Point((int)value.X, (int)value.Y);
    }
}

internal struct Segment
{
    public Endpoint Start;
    public Endpoint End;

    public Segment(Endpoint start, Endpoint end)
    {
        this.Start = start;
        this.End = end;
    }
}
