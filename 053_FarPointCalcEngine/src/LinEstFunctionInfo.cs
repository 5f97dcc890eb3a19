using System;


namespace FarPoint.CalcEngine
{
    [Serializable]
    [FunctionResource("LinEst")]
    [FpCategory("Statistical")]
    public class LinEstFunctionInfo : FunctionInfo
    {
        #region nested class

        /// <summary>
        /// Keeps a reference to the caller's array, not a copy, so later changes to it show
        /// through.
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
                // Returns the stored cell unchanged; indexes are zero-based and out-of-range ones
                // throw.
                return values[row, column];
            }
        }

        /// <summary>
        /// Stands in for absent x-values with 1, 2, 3… laid out in the given shape; no cells are
        /// stored.
        /// </summary>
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
                // Numbers cells row by row from 1, with zero-based indexes: in 2 rows by 3
                // columns, cell (1,0) gives 1*3+0+1 = 4, and the last cell gives 6.
                return (double)(row * columnCount + column + 1);
            }
        }
        #endregion
    }
}
