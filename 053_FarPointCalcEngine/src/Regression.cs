using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Least-squares fitting for LINEST, LOGEST, TREND and GROWTH: y = b + m1*x1 + ... + mk*xk.
    /// </summary>
    internal class Regression
    {
        /// <summary>
        /// Coefficients: index 0 is the constant b, index i the slope of variable i.
        /// </summary>
        public double[] Coefficients;
        public double[] StandardErrors;
        public double R2;
        public double StandardErrorY;
        public double F;
        public double DegreesOfFreedom;
        public double SsReg;
        public double SsResid;

        /// <summary>
        /// Reads the observations. The known x values hold one variable per column when the known
        /// y values are one column (one per row when they are one row); x of the same shape as y
        /// is a single variable. Absent x values are 1, 2, 3... in the shape of y (sequence gives
        /// them). With logarithmic set the y values are replaced by their logarithms and must be
        /// positive.
        /// </summary>
        public static CalcError Read(object knownY, object knownX, Func<int, int, CalcArray> sequence, bool logarithmic, out double[] y, out double[,] x, out bool variablesInRows)
        {
            x = null;
            y = null;
            variablesInRows = false;
            double[,] ym;
            CalcError error = CalcHelper.GetMatrix(knownY, out ym);
            if (error != null)
            {
                return error;
            }
            int rows = ym.GetLength(0);
            int columns = ym.GetLength(1);
            int n = rows * columns;
            y = new double[n];
            for (int i = 0; i < n; i++)
            {
                y[i] = ym[i / columns, i % columns];
                if (logarithmic)
                {
                    if (y[i] <= 0)
                    {
                        return CalcError.Number;
                    }
                    y[i] = Math.Log(y[i]);
                }
            }
            double[,] xm;
            error = CalcHelper.GetMatrix(knownX ?? sequence(rows, columns), out xm);
            if (error != null)
            {
                return error;
            }
            int xr = xm.GetLength(0);
            int xc = xm.GetLength(1);
            if (xr == rows && xc == columns)
            {
                x = new double[n, 1];
                for (int i = 0; i < n; i++)
                {
                    x[i, 0] = xm[i / xc, i % xc];
                }
            }
            else if (columns == 1 && xr == rows)
            {
                x = xm;
            }
            else if (rows == 1 && xc == columns)
            {
                variablesInRows = true;
                x = new double[n, xr];
                for (int i = 0; i < n; i++)
                {
                    for (int k = 0; k < xr; k++)
                    {
                        x[i, k] = xm[k, i];
                    }
                }
            }
            else
            {
                return CalcError.Reference;
            }
            return null;
        }

        /// <summary>
        /// Fits y on x; with constant false the line goes through the origin. Gives null when the
        /// system cannot be solved (too few points or collinear variables).
        /// </summary>
        public static Regression Fit(double[] y, double[,] x, bool constant)
        {
            int n = y.Length;
            int k = x.GetLength(1);
            int p = k + (constant ? 1 : 0);
            if (n < p || n == 0)
            {
                return null;
            }
            // Normal equations (X'X) c = X'y over the design matrix [1, x1..xk].
            double[,] a = new double[p, p];
            double[] rhs = new double[p];
            for (int i = 0; i < n; i++)
            {
                for (int r = 0; r < p; r++)
                {
                    double xr = Design(x, i, r, constant);
                    rhs[r] += xr * y[i];
                    for (int c = 0; c < p; c++)
                    {
                        a[r, c] += xr * Design(x, i, c, constant);
                    }
                }
            }
            double[,] inverse = MatrixHelper.Inverse(a);
            if (inverse == null)
            {
                return null;
            }
            double[] coef = new double[p];
            for (int r = 0; r < p; r++)
            {
                for (int c = 0; c < p; c++)
                {
                    coef[r] += inverse[r, c] * rhs[c];
                }
            }
            Regression result = new Regression();
            result.Coefficients = new double[k + 1];
            for (int i = 0; i <= k; i++)
            {
                result.Coefficients[i] = constant ? coef[i] : (i == 0 ? 0.0 : coef[i - 1]);
            }
            double mean = 0.0;
            foreach (double v in y)
            {
                mean += v;
            }
            mean /= n;
            double ssResid = 0.0;
            double ssTotal = 0.0;
            for (int i = 0; i < n; i++)
            {
                double fitted = result.Predict(x, i);
                ssResid += (y[i] - fitted) * (y[i] - fitted);
                double d = constant ? y[i] - mean : y[i];
                ssTotal += d * d;
            }
            result.DegreesOfFreedom = n - p;
            result.SsResid = ssResid;
            result.SsReg = ssTotal - ssResid;
            result.R2 = ssTotal == 0 ? 1.0 : result.SsReg / ssTotal;
            double variance = result.DegreesOfFreedom > 0 ? ssResid / result.DegreesOfFreedom : 0.0;
            result.StandardErrorY = Math.Sqrt(variance);
            int regressors = constant ? p - 1 : p;
            result.F = regressors > 0 && variance > 0 ? result.SsReg / regressors / variance : double.NaN;
            result.StandardErrors = new double[k + 1];
            for (int i = 0; i <= k; i++)
            {
                int j = constant ? i : i - 1;
                result.StandardErrors[i] = j < 0 ? double.NaN : Math.Sqrt(variance * inverse[j, j]);
            }
            return result;
        }

        private static double Design(double[,] x, int row, int column, bool constant)
        {
            if (constant)
            {
                return column == 0 ? 1.0 : x[row, column - 1];
            }
            return x[row, column];
        }

        public double Predict(double[,] x, int row)
        {
            double v = Coefficients[0];
            for (int k = 1; k < Coefficients.Length; k++)
            {
                v += Coefficients[k] * x[row, k - 1];
            }
            return v;
        }

        /// <summary>
        /// The LINEST/LOGEST result: the slopes from the last variable to the first, then b; with
        /// stats four more rows (standard errors; r2 and the standard error of y; F and the degrees
        /// of freedom; the regression and residual sums of squares), unused cells #N/A. With
        /// exponential set the coefficients are given as e raised to them.
        /// </summary>
        public object[,] Table(bool stats, bool exponential)
        {
            int k = Coefficients.Length - 1;
            object[,] table = new object[stats ? 5 : 1, k + 1];
            for (int r = 0; r < table.GetLength(0); r++)
            {
                for (int c = 0; c <= k; c++)
                {
                    table[r, c] = CalcError.NotAvailable;
                }
            }
            for (int c = 0; c <= k; c++)
            {
                int i = c == k ? 0 : k - c;
                table[0, c] = CalcHelper.Result(exponential ? Math.Exp(Coefficients[i]) : Coefficients[i]);
                if (stats)
                {
                    table[1, c] = double.IsNaN(StandardErrors[i]) ? CalcError.NotAvailable : StandardErrors[i];
                }
            }
            if (stats)
            {
                table[2, 0] = R2;
                table[3, 0] = CalcHelper.Result(F);
                table[4, 0] = SsReg;
                if (k >= 1)
                {
                    table[2, 1] = StandardErrorY;
                    table[3, 1] = DegreesOfFreedom;
                    table[4, 1] = SsResid;
                }
            }
            return table;
        }
    }
}
