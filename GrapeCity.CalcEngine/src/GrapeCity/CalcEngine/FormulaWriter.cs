/*
 * Turns an expression tree back into formula text by recursing over its node kinds. References are
 * written in A1 form relative to the owning cell (row, column), or in R1C1 form. Whether function
 * names get the "_xlfn." prefix is set by a thread-static flag. Only the public Write sets that
 * flag, and it restores the flag afterwards; the recursive writer reads the flag rather than
 * passing it down.
 */
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Writes an <see cref="Expression"/> back as formula text (without the leading '=').
    /// </summary>
    internal static class FormulaWriter
    {
        /// <summary>
        /// The flag is kept per thread, so writes running at the same time on different threads
        /// don't see each other's setting.
        /// </summary>
        [System.ThreadStatic] private static bool fullSyntax;

        internal static string Write(Expression e, IReferenceSource source, int row, int column, bool r1c1) => Write(e, source, row, column, r1c1, false);

        /// <summary>As Write; <paramref name="full"/> writes newer functions with their "_xlfn." prefix.</summary>
        internal static string Write(Expression e, IReferenceSource source, int row, int column, bool r1c1, bool full)
        {
            var sb = new StringBuilder();
            // The earlier value is restored in finally, so a nested write, or one that throws,
            // doesn't leave the flag changed for later writes on this thread.
            bool previous = fullSyntax;
            fullSyntax = full;
            try
            {
                Write(sb, e, source, row, column, r1c1);
            }
            finally
            {
                fullSyntax = previous;
            }
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, Expression e, IReferenceSource source, int row, int column, bool r1c1)
        {
            switch (e)
            {
                case ConstantExpression c:
                    // Quotes inside a string are doubled, so a text such as say "hi" is written as
                    // "say ""hi""". Doubles use round-trip format in the invariant culture, so the
                    // decimal point is always '.'. A null value writes nothing, which leaves an
                    // empty argument slot between commas.
                    if (c.Value is string s) sb.Append('"').Append(s.Replace("\"", "\"\"")).Append('"');
                    else if (c.Value is double d) sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
                    else if (c.Value != null) sb.Append(Conversion.ToText(c.Value));
                    break;
                case ErrorExpression er:
                    sb.Append(CalcErrors.ToText(er.Error));
                    break;
                case ReferenceExpression re:
                    if (re.SheetName != null) sb.Append(QuoteSheet(re.SheetName)).Append('!');
                    // An error reference becomes #REF! after any sheet prefix. A1 text adds the
                    // base cell to relative parts: a relative offset of row 1, column 0 written
                    // for the cell (4, 2) gives C6.
                    if (re.Reference.IsError) sb.Append("#REF!");
                    else sb.Append(r1c1 ? FormulaEngine.R1C1Text(re.Reference) : FormulaEngine.A1Text(re.Reference, row, column));
                    break;
                case NameExpression n:
                    if (n.SheetName != null) sb.Append(QuoteSheet(n.SheetName)).Append('!');
                    sb.Append(n.Name);
                    break;
                case StructuredReferenceExpression sr:
                    sb.Append(sr);
                    break;
                case FunctionExpression f:
                    // The prefix is added only while the thread's flag is set and the name counts
                    // as a future function; the name itself is written unchanged.
                    if (fullSyntax && FormulaEngine.IsFutureFunction(f.Name)) sb.Append("_xlfn.");
                    sb.Append(f.Name);
                    WriteArguments(sb, f.Arguments, source, row, column, r1c1);
                    break;
                case CallExpression call:
                    Write(sb, call.Callee, source, row, column, r1c1);
                    WriteArguments(sb, call.Arguments, source, row, column, r1c1);
                    break;
                case ParenthesesExpression p:
                    sb.Append('(');
                    Write(sb, p.Inner, source, row, column, r1c1);
                    sb.Append(')');
                    break;
                case ArrayExpression a:
                    sb.Append('{');
                    // Array rows are separated by ';' and columns by ',', and each item is written
                    // as a constant. A 2 by 2 array of 1, 2, 3 and 4 gives {1,2;3,4}.
                    for (int i = 0; i < a.Values.GetLength(0); i++)
                    {
                        if (i > 0) sb.Append(';');
                        for (int j = 0; j < a.Values.GetLength(1); j++)
                        {
                            if (j > 0) sb.Append(',');
                            Write(sb, new ConstantExpression(a.Values[i, j]), source, row, column, r1c1);
                        }
                    }
                    sb.Append('}');
                    break;
                case OperatorExpression o:
                    switch (o.Kind)
                    {
                        // Unary operators write only the left operand: minus and plus in front,
                        // percent after it.
                        case OperatorKind.Negate: sb.Append('-'); Write(sb, o.Left, source, row, column, r1c1); return;
                        case OperatorKind.Plus: sb.Append('+'); Write(sb, o.Left, source, row, column, r1c1); return;
                        case OperatorKind.Percent: Write(sb, o.Left, source, row, column, r1c1); sb.Append('%'); return;
                    }
                    // Binary operators are written as left, operator, right with no spaces.
                    // Parentheses appear only where the tree holds a ParenthesesExpression.
                    Write(sb, o.Left, source, row, column, r1c1);
                    sb.Append(OperatorText(o.Kind));
                    Write(sb, o.Right, source, row, column, r1c1);
                    break;
            }
        }

        private static void WriteArguments(StringBuilder sb, Expression[] arguments, IReferenceSource source, int row, int column, bool r1c1)
        {
            sb.Append('(');
            for (int i = 0; i < arguments.Length; i++)
            {
                if (i > 0) sb.Append(',');
                Write(sb, arguments[i], source, row, column, r1c1);
            }
            sb.Append(')');
        }

        internal static string OperatorText(OperatorKind k)
        {
            switch (k)
            {
                case OperatorKind.Add: return "+";
                case OperatorKind.Subtract: return "-";
                case OperatorKind.Multiply: return "*";
                case OperatorKind.Divide: return "/";
                case OperatorKind.Power: return "^";
                case OperatorKind.Concatenate: return "&";
                case OperatorKind.Equal: return "=";
                case OperatorKind.NotEqual: return "<>";
                case OperatorKind.Less: return "<";
                case OperatorKind.LessOrEqual: return "<=";
                case OperatorKind.Greater: return ">";
                case OperatorKind.GreaterOrEqual: return ">=";
                case OperatorKind.Range: return ":";
                case OperatorKind.Union: return ",";
                // Kinds with no binary text, such as the unary ones handled above, give an empty
                // string.
                default: return "";
            }
        }

        internal static string QuoteSheet(string name)
        {
            // A name is left bare only when every character is a letter, a digit, '_' or '.'.
            // Otherwise it is put in single quotes with inner quotes doubled: My Sheet becomes 'My
            // Sheet' and Q'1 becomes 'Q''1'.
            foreach (char ch in name)
                if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.')
                    return "'" + name.Replace("'", "''") + "'";
            return name;
        }
    }
}
