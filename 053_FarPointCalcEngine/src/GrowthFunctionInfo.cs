/*
 * Fits a regression to known values and turns the fit into predicted values: Evaluate calls the
 * shared Predict with the exponential flag set. Arguments are handled in a fixed order: const
 * first, then known_y's and known_x's through Regression.Read, then the fit, then new_x's. The
 * first error met is returned as is, and the steps after it are skipped. The fitted coefficients
 * are applied to each new x cell, row or column, depending on how many variables the fit has and
 * how they were laid out. When the flag is set, each linear sum is passed through Math.Exp.
 * SequenceArray supplies 1, 2, 3, … numbering where no x values are given, and ValueArray returns
 * the computed doubles as the result array.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Growth")]
    public class GrowthFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "GROWTH";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Only known_y's (index 0) is required; known_x's, new_x's and const may be left empty.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        /// <summary>
        /// Fits y = b*m^x to the known values (see LOGEST) and gives the y values the curve
        /// predicts for new_x's, which default to the known x values.
        /// </summary>
        public override object Evaluate(object[] args)
        {
            return Predict(args, true);
        }

        /// <summary>
        /// Shared by TREND (linear) and GROWTH (exponential): the result has the shape of the new
        /// x values.
        /// </summary>
        internal static object Predict(object[] args, bool exponential)
        {
            // const defaults to TRUE when it is omitted, so the intercept is fitted unless the
            // caller turns it off.
            bool constant = true;
            CalcError error = null;
            if (CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryBool(args[3], out constant);
            }
            double[] y = null;
            double[,] x = null;
            bool variablesInRows = false;
            // Kept in its own variable so that, when new_x's is omitted, the same known_x's
            // argument is reused as the points to predict.
            object knownX = CalcHelper.IsGiven(args, 1) ? args[1] : null;
            if (error == null)
            {
                // Read is skipped once const has failed to convert, so that conversion error is
                // the one returned; the lambda lets Read build a SequenceArray of whatever size it
                // asks for.
                error = Regression.Read(args[0], knownX, (r, c) => new SequenceArray(r, c), exponential, out y, out x, out variablesInRows);
            }
            if (error != null)
            {
                return error;
            }
            Regression fit = Regression.Fit(y, x, constant);
            if (fit == null)
            {
                return CalcError.Number;
            }
            // k is the number of x variables, one per column of the x matrix that Read produced;
            // it decides which layout of new_x's is accepted below.
            int k = x.GetLength(1);
            double[,] newX;
            if (CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.GetMatrix(args[2], out newX);
                if (error != null)
                {
                    return error;
                }
            }
            else if (knownX != null)
            {
                error = CalcHelper.GetMatrix(knownX, out newX);
                if (error != null)
                {
                    return error;
                }
            }
            else
            {
                // With neither new_x's nor known_x's, predictions are made at 1, 2, 3, … laid out
                // in the shape of known_y's; for a 2×3 known_y's range, the cell at row 1, column
                // 2 gets x = 1*3+2+1 = 6.
                CalcArray shape = CalcHelper.ToArray(args[0]);
                CalcHelper.GetMatrix(new SequenceArray(shape.RowCount, shape.ColumnCount), out newX);
            }
            int rows = newX.GetLength(0);
            int columns = newX.GetLength(1);
            double[,] result;
            // With one variable, each new x cell is predicted on its own, so the result keeps the
            // full shape of new_x's; with coefficients 0.5 and 2 and x = 3, v = 6.5, which gives
            // 6.5 for the linear form or e^6.5 for the exponential form.
            if (k == 1)
            {
                result = new double[rows, columns];
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        double v = fit.Coefficients[0] + fit.Coefficients[1] * newX[r, c];
                        result[r, c] = exponential ? Math.Exp(v) : v;
                    }
                }
            }
            else if (!variablesInRows && columns == k)
            {
                // Variables in columns: each row of new_x's is one point with k values, giving one
                // prediction per row in a single-column result.
                result = new double[rows, 1];
                for (int r = 0; r < rows; r++)
                {
                    double v = fit.Coefficients[0];
                    for (int i = 0; i < k; i++)
                    {
                        v += fit.Coefficients[i + 1] * newX[r, i];
                    }
                    result[r, 0] = exponential ? Math.Exp(v) : v;
                }
            }
            else if (variablesInRows && rows == k)
            {
                // Variables in rows: each column of new_x's is one point, giving a single-row
                // result.
                result = new double[1, columns];
                for (int c = 0; c < columns; c++)
                {
                    double v = fit.Coefficients[0];
                    for (int i = 0; i < k; i++)
                    {
                        v += fit.Coefficients[i + 1] * newX[i, c];
                    }
                    result[0, c] = exponential ? Math.Exp(v) : v;
                }
            }
            else
            {
                // A new_x's whose row or column count does not match the number of variables for
                // the layout of known_x's gives #REF!.
                return CalcError.Reference;
            }
            return new ValueArray(result);
        }

        #region nested class

        /// <summary>
        /// Wraps the prediction matrix by reference, without copying; each cell comes back as a
        /// boxed double.
        /// </summary>
        class ValueArray : CalcArray
        {
            private double[,] values;

            public ValueArray(double[,] values)
            {
                this.values = values;
            }

            public override int RowCount
            {
                get
                {
                    return values.GetLength(0);
                }
            }

            public override int ColumnCount
            {
                get
                {
                    return values.GetLength(1);
                }
            }

            public override object GetValue(int row, int column)
            {
                return values[row, column];
            }
        }

        class SequenceArray : CalcArray
        {
            private int rowCount;
            private int columnCount;

            public SequenceArray(int rowCount, int columnCount)
            {
                this.rowCount = rowCount;
                this.columnCount = columnCount;
            }

            public override int RowCount
            {
                get
                {
                    return rowCount;
                }
            }

            public override int ColumnCount
            {
                get
                {
                    return columnCount;
                }
            }

            public override object GetValue(int row, int column)
            {
                // Numbers the cells row by row starting at 1: in a 2×3 array, row 1, column 0
                // gives 1*3+0+1 = 4.
                return (double)(row * columnCount + column + 1);
            }
        }
        #endregion
    }
}
