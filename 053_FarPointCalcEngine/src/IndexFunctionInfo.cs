/*
 * Evaluates INDEX over either a reference or an array. The row and column are read as numbers. A
 * one-row source indexed by a single number is read along the row. Row or column 0 selects a whole
 * column or row. Reference input yields a SubReference, so the result can still be used as a
 * reference. Array input yields a single value or a ValueArray slice.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value (or the reference) at a row and column of an array or range; a row or column of 0 gives the whole column or row.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Index")]
    public class IndexFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "INDEX";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Only the source can arrive as a reference; row and column arrive as values.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return argument == 0;
        }

        /// <summary>
        /// Row and column may be left out, such as INDEX(A1:C3,,2).
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0 };
            // v is filled as {row, column}. An absent third argument is passed as
            // CalcMissingArgument so that GetNumbers fills both slots.
            CalcError error = CalcHelper.GetNumbers(new object[] { args[1], args.Length > 2 ? args[2] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            int rows, columns;
            CalcReference reference = args[0] as CalcReference;
            // A source that is not a reference is converted to an array, so exactly one of
            // reference and array is non-null.
            CalcArray array = reference == null ? CalcHelper.ToArray(args[0]) : null;
            rows = reference != null ? reference.RowCount : array.RowCount;
            columns = reference != null ? reference.ColumnCount : array.ColumnCount;
            // The casts truncate toward zero, so 2.9 becomes row 2.
            int row = (int)v[0];
            int column = (int)v[1];
            if (args.Length < 3 && rows == 1)
            {
                // A single row indexed with one number is read along the row.
                column = row;
                row = 1;
            }
            // Indexes are 1-based, with 0 allowed to mean the whole row or column. For example,
            // column 4 in a 3-column source gives #REF!.
            if (row < 0 || column < 0 || row > rows || column > columns)
            {
                return CalcError.Reference;
            }
            if (reference != null)
            {
                // The offset is row−1 from the reference's first row, or 0 when the whole column
                // is taken. For example, a reference starting at row 5 with 4 rows gives rows 5 to
                // 8 for INDEX(r,0,2), at Column+1.
                return new SubReference(reference, reference.Row + (row == 0 ? 0 : row - 1), reference.Column + (column == 0 ? 0 : column - 1), row == 0 ? rows : 1, column == 0 ? columns : 1);
            }
            if (row == 0 || column == 0)
            {
                // Row 0 makes the slice rows×1, and column 0 makes it 1×columns. When both are 0,
                // the slice is a copy of the whole array.
                object[,] part = new object[row == 0 ? rows : 1, column == 0 ? columns : 1];
                for (int r = 0; r < part.GetLength(0); r++)
                {
                    for (int c = 0; c < part.GetLength(1); c++)
                    {
                        part[r, c] = array.GetValue(row == 0 ? r : row - 1, column == 0 ? c : column - 1);
                    }
                }
                return new ValueArray(part);
            }
            // Converts the 1-based indexes to the array's 0-based ones.
            return array.GetValue(row - 1, column - 1);
        }

        /// <summary>
        /// Tells the engine that the SubReference returned above may be kept as a reference.
        /// </summary>
        public override bool AcceptsReferenceReturn()
        {
            return true;
        }
    }
}
