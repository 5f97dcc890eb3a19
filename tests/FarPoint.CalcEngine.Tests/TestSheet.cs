using System;
using System.Collections.Generic;
using FarPoint.CalcEngine;

namespace FarPoint.CalcEngine.Tests
{
    /// <summary>
    /// A small sheet for the tests: cells hold values or formulas, and formulas are evaluated on
    /// each read the way the grid's data model walks an expression (references as CalcReference
    /// for the arguments that accept them, otherwise values; lazy IF and CHOOSE; an argument error
    /// ends the call; InvalidCastException is #VALUE!).
    /// </summary>
    internal class TestSheet : CalcReference
    {
        /// <summary>
        /// Set clears both maps first, so a cell is in at most one of them.
        /// </summary>
        private readonly Dictionary<(int, int), object> values = new Dictionary<(int, int), object>();
        private readonly Dictionary<(int, int), Expression> formulas = new Dictionary<(int, int), Expression>();
        /// <summary>
        /// Names are looked up without regard to case.
        /// </summary>
        public readonly Dictionary<string, Expression> Names = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The sheet is itself a reference from A1 over 100 rows and 26 columns. Anything outside
        /// gives #REF!.
        /// </summary>
        public override int Row => 0;
        public override int Column => 0;
        public override int RowCount => 100;
        public override int ColumnCount => 26;

        /// <summary>
        /// Sets a cell by A1 name: text starting with "=" is a formula, anything else a value.
        /// </summary>
        public void Set(string cell, object value)
        {
            var (r, c) = Address(cell);
            // Clearing first leaves no stale entry when a cell switches between value and formula.
            // A null value leaves the cell empty.
            formulas.Remove((r, c));
            values.Remove((r, c));
            if (value is string s && s.StartsWith("="))
                formulas[(r, c)] = Parser.Default.Parse(s, r, c, false);
            else if (value != null)
                values[(r, c)] = value;
        }

        public object Get(string cell)
        {
            var (r, c) = Address(cell);
            return GetValue(r, c);
        }

        public string Formula(string cell, bool r1c1 = false)
        {
            var (r, c) = Address(cell);
            // Throws KeyNotFoundException for a cell that holds no formula.
            return Parser.Default.Unparse(formulas[(r, c)], r, c, r1c1);
        }

        /// <summary>
        /// Evaluates formula text as if it stood in A1 of this sheet (or the given cell).
        /// </summary>
        public object Eval(string formula, string at = "A1")
        {
            var (r, c) = Address(at);
            // Parsed at the given cell, so relative references resolve from there.
            return Evaluate(Parser.Default.Parse(formula, r, c, false), r, c, false, true);
        }

        private static (int, int) Address(string cell)
        {
            // A cell name parses as a reference at the origin, with zero-based Row and Column: C4
            // gives (3, 2). The cast throws if the text is not a single cell.
            var e = (CellExpression)Parser.Default.Parse(cell, 0, 0, false);
            return (e.Row, e.Column);
        }

        public override object GetValue(int row, int column)
        {
            // Formulas are re-evaluated on every read. Nothing is cached.
            if (formulas.TryGetValue((row, column), out Expression f))
                return Evaluate(f, row, column, false, true);
            values.TryGetValue((row, column), out object v);
            return v;
        }

        private object Evaluate(Expression expr, int row, int column, bool wantReference, bool scalar)
        {
            // Parentheses only group, so they are unwrapped before the kind is tested.
            while (expr is ParenthesesExpression p)
                expr = p.Arg;
            if (expr is ConstantExpression k)
                return k.Value;
            if (expr is ReferenceExpression re)
            {
                // An absolute row of -1 marks a reference with no row part, which then spans every
                // row. Columns work the same way.
                bool noRow = re.Row == -1 && !re.RowRelative, noColumn = re.Column == -1 && !re.ColumnRelative;
                // Relative parts are offsets added to the formula cell's position. Absolute parts
                // are used as they stand.
                int r = noRow ? 0 : re.Row + (re.RowRelative ? row : 0);
                int c = noColumn ? 0 : re.Column + (re.ColumnRelative ? column : 0);
                int rc = noRow ? RowCount : re.RowCount, cc = noColumn ? ColumnCount : re.ColumnCount;
                // Any part outside the 100 × 26 sheet gives #REF!, for example a relative offset
                // that lands above the first row.
                if (r < 0 || c < 0 || r + rc > RowCount || c + cc > ColumnCount)
                    return CalcError.Reference;
                // Arguments that accept references get the block itself. Everything else gets
                // values.
                if (wantReference)
                    return new Block(this, r, c, rc, cc);
                // A single cell in a scalar slot reads as its value. Anything larger is passed as
                // an array over the block.
                if (rc == 1 && cc == 1 && scalar)
                    return GetValue(r, c);
                return new BlockArray(new Block(this, r, c, rc, cc));
            }
            if (expr is NameExpression n)
                return Names.TryGetValue(n.Name, out Expression named) ? Evaluate(named, row, column, wantReference, scalar) : CalcError.Name;
            if (expr is UnaryOperatorExpression u)
            {
                object a = Evaluate(u.Arg, row, column, false, true);
                // An error operand is returned without reaching the operator.
                if (a is CalcError) return a;
                // Operators signal unusable types with InvalidCastException, which becomes
                // #VALUE!.
                try { return u.Operator.Evaluate(a); } catch (InvalidCastException) { return CalcError.Value; }
            }
            if (expr is BinaryOperatorExpression b)
            {
                // Both operands are evaluated before either is checked, so the left error wins
                // when both fail.
                object a0 = Evaluate(b.Arg0, row, column, false, true);
                object a1 = Evaluate(b.Arg1, row, column, false, true);
                if (a0 is CalcError) return a0;
                if (a1 is CalcError) return a1;
                try { return b.Operator.Evaluate(a0, a1); } catch (InvalidCastException) { return CalcError.Value; }
            }
            if (expr is FunctionExpression f)
            {
                FunctionInfo fi = f.Function;
                if (fi == null)
                    return CalcError.Name;
                // An argument count outside the function's range gives #VALUE!.
                if (f.ArgCount < fi.MinArgs || f.ArgCount > fi.MaxArgs)
                    return CalcError.Value;
                object[] args = new object[f.ArgCount];
                for (int i = 0; i < args.Length; i++)
                {
                    // IF and CHOOSE evaluate only the argument they pick.
                    if (fi is IfFunctionInfo && i > 0 && i != (CalcConvert.ToBool(args[0]) ? 1 : 2))
                        continue;
                    // args[0] is filled first, so it can pick the one later argument to run.
                    // Skipped arguments stay null.
                    if (fi is ChooseFunctionInfo && i > 0 && i != CalcConvert.ToInt(args[0]))
                        continue;
                    // Still a scalar slot, so an accepted reference arrives as a block and not as
                    // an array.
                    args[i] = Evaluate(f.GetArg(i), row, column, fi.AcceptsReference(i), true);
                    // The first argument error ends the call, unless the function takes errors, as
                    // IFERROR and ISERROR do.
                    if (!fi.AcceptsError(i) && args[i] is CalcError)
                        return args[i];
                    // A missing argument where none is allowed gives #N/A.
                    if (!fi.AcceptsMissingArgument(i) && args[i] is CalcMissingArgument)
                        return CalcError.NotAvailable;
                }
                try
                {
                    // Context-sensitive functions, such as ROW() with no arguments, get the
                    // formula cell as a 1 × 1 block.
                    object result = fi.IsContextSensitive && fi.IsContextSensitiveWhenHasArguments(f.ArgCount)
                        ? fi.Evaluate(args, new Block(this, row, column, 1, 1))
                        : fi.Evaluate(args);
                    // A reference result becomes a value or an array unless the caller wants a
                    // reference. An array in a scalar slot yields its top-left item.
                    if (!wantReference && result is CalcReference cr)
                        result = cr.RowCount == 1 && cr.ColumnCount == 1 && scalar ? cr.GetValue(cr.Row, cr.Column) : new BlockArray(cr);
                    else if (!wantReference && scalar && result is CalcArray ca)
                        result = ca.GetValue(0, 0);
                    return result;
                }
                catch (InvalidCastException)
                {
                    return CalcError.Value;
                }
            }
            // Any other expression kind gives #VALUE!.
            return CalcError.Value;
        }

        /// <summary>
        /// A rectangle on the sheet. GetValue takes sheet coordinates, not offsets within the
        /// block.
        /// </summary>
        private class Block : CalcReference
        {
            private readonly TestSheet sheet;
            private readonly int row, column, rowCount, columnCount;

            public Block(TestSheet sheet, int row, int column, int rowCount, int columnCount)
            {
                this.sheet = sheet; this.row = row; this.column = column; this.rowCount = rowCount; this.columnCount = columnCount;
            }

            public override int Row => row;
            public override int Column => column;
            public override int RowCount => rowCount;
            public override int ColumnCount => columnCount;
            public override object GetValue(int r, int c) => sheet.GetValue(r, c);
            public override CalcReference GetSource() => sheet;
        }

        private class BlockArray : CalcArray
        {
            private readonly CalcReference reference;
            public BlockArray(CalcReference reference) { this.reference = reference; }
            public override int RowCount => reference.RowCount;
            public override int ColumnCount => reference.ColumnCount;
            /// <summary>
            /// Array indexes are offsets from the block's corner, turned here into sheet
            /// coordinates.
            /// </summary>
            public override object GetValue(int r, int c) => reference.GetValue(reference.Row + r, reference.Column + c);
        }
    }
}
