/*
 * Computes the LOGEST worksheet function. The const and stats flags are converted first.
 * Regression.Read then reads known_y's and known_x's in its exponential mode, and Regression.Fit
 * solves the model. The resulting table is returned as a worksheet array. The first error met ends
 * the evaluation and is returned unchanged.
 */
using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("LogEst")]
    public class LogEstFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOGEST";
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
        /// Index 0, known_y's, is the only argument that cannot be left out.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        /// <summary>
        /// Fits y = b*m1^x1*...*mk^xk to the known values and gives the array of
        /// coefficients, with the regression statistics below them when stats is TRUE. const FALSE
        /// forces b to 1.
        /// </summary>
        public override object Evaluate(object[] args)
        {
            // When omitted, const is TRUE, so b is fitted, and stats is FALSE, so only the
            // coefficient row is returned.
            bool constant = true;
            bool stats = false;
            CalcError error = null;
            if (CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryBool(args[2], out constant);
            }
            // The stats flag is read only after const converted cleanly, so an error in const
            // takes precedence.
            if (error == null && CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryBool(args[3], out stats);
            }
            double[] y = null;
            double[,] x = null;
            bool variablesInRows = false;
            if (error == null)
            {
                // true selects the exponential form in Read, the same flag GROWTH passes to
                // Predict; the lambda creates SequenceArray numbering at whatever size Read
                // requests.
                error = Regression.Read(args[0], CalcHelper.IsGiven(args, 1) ? args[1] : null, (r, c) => new SequenceArray(r, c), true, out y, out x, out variablesInRows);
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
            // The second argument to Table is true here, while LINEST passes false for the same
            // table layout.
            return new ValueArray(fit.Table(stats, true));
        }

        #region nested class

        /// <summary>
        /// Holds the object table from Table by reference and returns its cells unchanged.
        /// </summary>
        class ValueArray : CalcArray
        {
            private object[,] values;

            public ValueArray(object[,] values)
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
                // Numbers the cells row-major from 1: in a 1×4 array, column 3 gives 0*4+3+1 = 4.
                return (double)(row * columnCount + column + 1);
            }
        }
        #endregion
    }
}
