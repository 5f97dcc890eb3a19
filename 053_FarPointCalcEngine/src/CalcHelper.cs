using System;
using System.Collections.Generic;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Argument handling shared by the operators and functions: arrays and references, element-wise
    /// application, and the collection of numbers with the worksheet rules.
    /// </summary>
    internal static class CalcHelper
    {
        internal static bool IsArray(object value)
        {
            return value is CalcArray || value is CalcReference;
        }

        /// <summary>
        /// An array or reference as an array; any other value as a 1 x 1 array.
        /// </summary>
        internal static CalcArray ToArray(object value)
        {
            if (value is CalcArray)
            {
                return (CalcArray)value;
            }
            if (value is CalcReference)
            {
                return new ReferenceArray((CalcReference)value);
            }
            return new ValueArray(new object[,] { { value } });
        }

        /// <summary>
        /// The single value an argument stands for: the top-left element of an array or
        /// reference, otherwise the value itself.
        /// </summary>
        internal static object Scalar(object value)
        {
            if (IsArray(value))
            {
                CalcArray array = ToArray(value);
                if (array.RowCount < 1 || array.ColumnCount < 1)
                {
                    return CalcError.Value;
                }
                return array.GetValue(0, 0);
            }
            return value;
        }

        /// <summary>
        /// A double as a formula result: NaN and infinities are #NUM!.
        /// </summary>
        internal static object Result(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return CalcError.Number;
            }
            return value;
        }

        /// <summary>
        /// Reads a value as a number for an operator or function argument. Errors come back as
        /// themselves, text that is not a number as #VALUE!; null means success.
        /// </summary>
        internal static CalcError TryNumber(object value, out double result)
        {
            result = 0.0;
            value = Scalar(value);
            if (value is CalcError)
            {
                return (CalcError)value;
            }
            if (!CalcConvert.TryConvert(value, ref result))
            {
                return CalcError.Value;
            }
            return null;
        }

        /// <summary>
        /// Reads the leading arguments as numbers into values, which holds the defaults for the
        /// arguments not given or left empty. Gives the first error met, or null.
        /// </summary>
        internal static CalcError GetNumbers(object[] args, double[] values)
        {
            for (int i = 0; i < values.Length && i < args.Length; i++)
            {
                if (args[i] is CalcMissingArgument)
                {
                    continue;
                }
                CalcError error = TryNumber(args[i], out values[i]);
                if (error != null)
                {
                    return error;
                }
            }
            return null;
        }

        /// <summary>
        /// Whether an optional argument is given and not left empty.
        /// </summary>
        internal static bool IsGiven(object[] args, int index)
        {
            return index < args.Length && !(args[index] is CalcMissingArgument);
        }

        /// <summary>
        /// Reads an argument as text: errors come back in error, arrays give their first value.
        /// </summary>
        internal static CalcError TryText(object value, out string result)
        {
            result = string.Empty;
            value = Scalar(value);
            if (value is CalcError)
            {
                return (CalcError)value;
            }
            result = CalcConvert.ToString(value);
            return null;
        }

        /// <summary>
        /// Reads an argument as a logical value: numbers are TRUE unless 0, text must be TRUE or
        /// FALSE.
        /// </summary>
        internal static CalcError TryBool(object value, out bool result)
        {
            result = false;
            value = Scalar(value);
            if (value is CalcError)
            {
                return (CalcError)value;
            }
            try
            {
                result = CalcConvert.ToBool(value);
            }
            catch (InvalidCastException)
            {
                return CalcError.Value;
            }
            return null;
        }

        /// <summary>
        /// Applies f to each element of an array argument, giving an array of the same shape, or
        /// to the value itself.
        /// </summary>
        internal static object Map(object value, Func<object, object> f)
        {
            if (!IsArray(value))
            {
                return f(value);
            }
            CalcArray array = ToArray(value);
            object[,] result = new object[array.RowCount, array.ColumnCount];
            for (int r = 0; r < array.RowCount; r++)
            {
                for (int c = 0; c < array.ColumnCount; c++)
                {
                    result[r, c] = f(array.GetValue(r, c));
                }
            }
            return new ValueArray(result);
        }

        /// <summary>
        /// Applies f pairwise. With an array on either side the result is an array as large as
        /// the larger operand; a side of one row or column is repeated along it, and positions
        /// past a smaller operand give #N/A.
        /// </summary>
        internal static object Broadcast(object a, object b, Func<object, object, object> f)
        {
            if (!IsArray(a) && !IsArray(b))
            {
                return f(a, b);
            }
            CalcArray x = ToArray(a);
            CalcArray y = ToArray(b);
            int rows = Math.Max(x.RowCount, y.RowCount);
            int columns = Math.Max(x.ColumnCount, y.ColumnCount);
            object[,] result = new object[rows, columns];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    if (!Within(x, r, c) || !Within(y, r, c))
                    {
                        result[r, c] = CalcError.NotAvailable;
                    }
                    else
                    {
                        result[r, c] = f(Element(x, r, c), Element(y, r, c));
                    }
                }
            }
            return new ValueArray(result);
        }

        private static bool Within(CalcArray array, int row, int column)
        {
            return (row < array.RowCount || array.RowCount == 1) && (column < array.ColumnCount || array.ColumnCount == 1);
        }

        private static object Element(CalcArray array, int row, int column)
        {
            return array.GetValue(array.RowCount == 1 ? 0 : row, array.ColumnCount == 1 ? 0 : column);
        }

        /// <summary>
        /// A numeric function of one argument, applied element by element to arrays.
        /// </summary>
        internal static object Number(object value, Func<double, object> f)
        {
            return Map(value, v =>
            {
                double d;
                CalcError error = TryNumber(v, out d);
                if (error != null)
                {
                    return error;
                }
                return Checked(f(d));
            });
        }

        /// <summary>
        /// A numeric function of two arguments, applied element by element to arrays.
        /// </summary>
        internal static object Number2(object a, object b, Func<double, double, object> f)
        {
            return Broadcast(a, b, (u, v) =>
            {
                double x, y = 0.0;
                CalcError error = TryNumber(u, out x);
                if (error == null)
                {
                    error = TryNumber(v, out y);
                }
                if (error != null)
                {
                    return error;
                }
                return Checked(f(x, y));
            });
        }

        private static object Checked(object result)
        {
            if (result is double)
            {
                return Result((double)result);
            }
            return result;
        }

        /// <summary>
        /// The values of an argument one by one: the cells of an array or reference row by row,
        /// or the value itself.
        /// </summary>
        internal static IEnumerable<object> Values(object value)
        {
            if (!IsArray(value))
            {
                yield return value;
                yield break;
            }
            CalcArray array = ToArray(value);
            for (int r = 0; r < array.RowCount; r++)
            {
                for (int c = 0; c < array.ColumnCount; c++)
                {
                    yield return array.GetValue(r, c);
                }
            }
        }

        /// <summary>
        /// Adds the numbers of args[start..end) to list as SUM, AVERAGE, MAX... read them. A value
        /// typed in the call counts when it converts (TRUE is 1, "3" is 3; other text is #VALUE!).
        /// In a range or array only numbers count, unless allValues is set (the ...A functions):
        /// then text counts as 0 and logical values as 1 or 0. Empty cells never count. The first
        /// error met is returned; null means success.
        /// </summary>
        internal static CalcError CollectNumbers(object[] args, int start, int end, List<double> list, bool allValues)
        {
            for (int i = start; i < end && i < args.Length; i++)
            {
                object arg = args[i];
                if (IsArray(arg))
                {
                    foreach (object v in Values(arg))
                    {
                        if (v is CalcError)
                        {
                            return (CalcError)v;
                        }
                        if (v == null)
                        {
                            continue;
                        }
                        if (CalcConvert.IsNumber(v))
                        {
                            list.Add(CalcConvert.ToDouble(v));
                        }
                        else if (allValues && v is bool)
                        {
                            list.Add((bool)v ? 1.0 : 0.0);
                        }
                        else if (allValues && v is string)
                        {
                            list.Add(0.0);
                        }
                    }
                }
                else if (arg is CalcMissingArgument)
                {
                    list.Add(0.0);
                }
                else if (arg is CalcError)
                {
                    return (CalcError)arg;
                }
                else if (arg != null)
                {
                    double d = 0.0;
                    if (!CalcConvert.TryConvert(arg, ref d))
                    {
                        return CalcError.Value;
                    }
                    list.Add(d);
                }
            }
            return null;
        }

        /// <summary>
        /// The numbers of all arguments (see CollectNumbers), or the error met.
        /// </summary>
        internal static CalcError GetNumberList(object[] args, bool allValues, out List<double> list)
        {
            list = new List<double>();
            return CollectNumbers(args, 0, args.Length, list, allValues);
        }

        /// <summary>
        /// The numbers of one range argument, for functions reading data series (LARGE, RANK,
        /// PERCENTILE...): only numbers count, errors are returned.
        /// </summary>
        internal static CalcError GetSeries(object arg, out List<double> list)
        {
            list = new List<double>();
            return CollectNumbers(new object[] { arg is CalcMissingArgument ? null : arg }, 0, 1, list, false);
        }

        /// <summary>
        /// Two series of equal size read pairwise (CORREL, SLOPE, COVAR...): a pair counts only
        /// when both values are numbers. Different sizes give #N/A.
        /// </summary>
        internal static CalcError GetPairs(object a, object b, List<double> xs, List<double> ys)
        {
            CalcArray x = ToArray(a);
            CalcArray y = ToArray(b);
            if (x.RowCount * x.ColumnCount != y.RowCount * y.ColumnCount)
            {
                return CalcError.NotAvailable;
            }
            int count = x.RowCount * x.ColumnCount;
            for (int i = 0; i < count; i++)
            {
                object u = x.GetValue(i / x.ColumnCount, i % x.ColumnCount);
                object v = y.GetValue(i / y.ColumnCount, i % y.ColumnCount);
                if (u is CalcError)
                {
                    return (CalcError)u;
                }
                if (v is CalcError)
                {
                    return (CalcError)v;
                }
                if (CalcConvert.IsNumber(u) && CalcConvert.IsNumber(v))
                {
                    xs.Add(CalcConvert.ToDouble(u));
                    ys.Add(CalcConvert.ToDouble(v));
                }
            }
            return null;
        }

        /// <summary>
        /// The values of an array or reference as a matrix of numbers (MMULT, MINVERSE...): any
        /// value that is not a number gives #VALUE!.
        /// </summary>
        internal static CalcError GetMatrix(object value, out double[,] matrix)
        {
            CalcArray array = ToArray(value);
            matrix = new double[array.RowCount, array.ColumnCount];
            for (int r = 0; r < array.RowCount; r++)
            {
                for (int c = 0; c < array.ColumnCount; c++)
                {
                    object v = array.GetValue(r, c);
                    if (v is CalcError)
                    {
                        return (CalcError)v;
                    }
                    if (!CalcConvert.IsNumber(v))
                    {
                        return CalcError.Value;
                    }
                    matrix[r, c] = CalcConvert.ToDouble(v);
                }
            }
            return null;
        }

        internal static CalcArray FromMatrix(double[,] matrix)
        {
            object[,] values = new object[matrix.GetLength(0), matrix.GetLength(1)];
            for (int r = 0; r < values.GetLength(0); r++)
            {
                for (int c = 0; c < values.GetLength(1); c++)
                {
                    values[r, c] = Result(matrix[r, c]);
                }
            }
            return new ValueArray(values);
        }
    }
}
