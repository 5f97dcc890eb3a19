/*
 * Builds the text of the ADDRESS function. Evaluate reads row, column and abs_num as numbers, and
 * the A1 flag and sheet name when they are given, then validates them. It then writes an optional
 * sheet prefix followed by either an A1-style or an R1C1-style reference.
 */
using System;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the text of a cell reference from a row and column number: abs_num 1 $A$1, 2 A$1, 3 $A1, 4 A1; R1C1 style when a1 is FALSE.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Address")]
    public class AddressFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ADDRESS";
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
                return 5;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Only row and column are required; abs_num, a1 and sheet_text may be missing.
            return argument > 1;
        }

        public override object Evaluate(object[] args)
        {
            // Three slots for row, column and abs_num; abs_num starts at 1 (fully absolute). The
            // a1 flag and the sheet name are read separately below.
            double[] v = { 0, 0, 1 };
            bool a1 = true;
            string sheet = null;
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error == null && CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryBool(args[3], out a1);
            }
            if (error == null && CalcHelper.IsGiven(args, 4))
            {
                error = CalcHelper.TryText(args[4], out sheet);
            }
            if (error != null)
            {
                return error;
            }
            int row = (int)v[0];
            int column = (int)v[1];
            int mode = (int)v[2];
            // The int casts truncate first, so row 0.5 becomes 0 and gives CalcError.Value.
            if (row < 1 || column < 1 || mode < 1 || mode > 4)
            {
                return CalcError.Value;
            }
            // abs_num 1 makes both parts absolute, 2 only the row, 3 only the column, 4 neither.
            bool rowAbsolute = mode == 1 || mode == 2;
            bool columnAbsolute = mode == 1 || mode == 3;
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(sheet))
            {
                bool quote = false;
                foreach (char ch in sheet)
                {
                    // Any character other than a letter, digit or underscore makes the name need
                    // quotes. Embedded apostrophes are then doubled, so a sheet named Q'1 is
                    // written 'Q''1'!.
                    quote |= !char.IsLetterOrDigit(ch) && ch != '_';
                }
                sb.Append(quote ? "'" + sheet.Replace("'", "''") + "'" : sheet).Append('!');
            }
            if (a1)
            {
                if (!columnAbsolute)
                {
                    // ColumnLabel takes a zero-based index, hence column − 1.
                    sb.Append(Parser.ColumnLabel(column - 1));
                }
                else
                {
                    sb.Append('$').Append(Parser.ColumnLabel(column - 1));
                }
                // The $ goes before the row number only when the row is absolute.
                sb.Append(rowAbsolute ? "$" : string.Empty).Append(row);
            }
            else
            {
                // In R1C1 style a relative part puts the given number in brackets, so row 5,
                // column 3, abs_num 4 gives R[5]C[3].
                sb.Append(rowAbsolute ? "R" + row : "R[" + row + "]");
                sb.Append(columnAbsolute ? "C" + column : "C[" + column + "]");
            }
            return sb.ToString();
        }
    }
}
