/*
 * Provides the OFFSET worksheet function. It starts from a reference, shifts it by row and column
 * counts, optionally resizes it, and checks that the result stays inside the source area. It
 * returns a SubReference rather than a value. The function is marked volatile and declares that it
 * returns a reference.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a reference moved from another by a number of rows and columns, optionally of another height and width.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Offset")]
    public class OffsetFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "OFFSET";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 5;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // Only argument 0, the starting range, is taken as a reference. The row, column,
            // height and width arguments are plain numbers.
            return argument == 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Height and width (indexes 3 and 4) may be left empty.
            return argument > 2;
        }

        public override bool IsVolatile()
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            CalcReference reference = args[0] as CalcReference;
            if (reference == null)
            {
                // A first argument that is not a reference, such as a number, returns
                // CalcError.Value.
                return CalcError.Value;
            }
            // Height and width default to the size of the starting reference, so an omitted size
            // keeps the original shape.
            double[] v = { 0, 0, reference.RowCount, reference.ColumnCount };
            CalcError error = CalcHelper.GetNumbers(new object[] { args[1], args[2], args.Length > 3 ? args[3] : CalcMissingArgument.Value, args.Length > 4 ? args[4] : CalcMissingArgument.Value }, v);
            if (error != null)
            {
                return error;
            }
            // Offsets are truncated toward zero and may be negative to move up or left. For
            // example, a reference at row 5 with a row offset of -2.7 moves to row 3.
            int row = reference.Row + (int)v[0];
            int column = reference.Column + (int)v[1];
            int height = (int)v[2];
            int width = (int)v[3];
            // The bounds come from the reference's source when GetSource returns one, and from the
            // reference itself otherwise.
            CalcReference sheet = reference.GetSource() ?? reference;
            // Example: a source spanning rows 0 to 99 (Row 0, RowCount 100). Starting at row 95, a
            // 10-row result would end at 105, which is past 100, so it returns
            // CalcError.Reference. A zero or negative height or width is rejected the same way.
            if (height < 1 || width < 1 || row < 0 || column < 0 || row + height > sheet.Row + sheet.RowCount || column + width > sheet.Column + sheet.ColumnCount)
            {
                return CalcError.Reference;
            }
            return new SubReference(reference, row, column, height, width);
        }

        public override bool IgnoresValues(int argument)
        {
            // Evaluate reads only the position and size of argument 0, never the values of its
            // cells.
            return argument == 0;
        }

        public override bool AcceptsReferenceReturn()
        {
            // The result is a SubReference, so the caller must be prepared to receive a reference.
            return true;
        }
    }
}
