using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Parses formulas, writes them back, and evaluates them against the sheets of a workbook. Functions come from
    /// the built-in table and from the resolvers added with <see cref="AddResolver"/> (the last added is asked first).
    /// </summary>
    public partial class FormulaEngine
    {
        [ThreadStatic] private static CultureInfo explicitCulture;

        private readonly List<IFunctionResolver> resolvers = new List<IFunctionResolver>();
        private readonly FunctionResolver builtins = new FunctionResolver();
        private IReferenceSource contextSource;
        private int contextRow;
        private int contextColumn;

        public FormulaEngine()
        {
            IsA1Reference = true;
        }

        /// <summary>True for A1 style formulas (the default), false for R1C1.</summary>
        public bool IsA1Reference { get; set; }

        /// <summary>The culture numbers and dates are read and written in: the explicit one when set, else the current one.</summary>
        public static CultureInfo CurrentCulture => explicitCulture ?? CultureInfo.CurrentCulture;

        public static void SetExplicitCulture(CultureInfo culture) { explicitCulture = culture; }

        public static void RestoreDefaultCulture() { explicitCulture = null; }

        public void AddResolver(IFunctionResolver resolver)
        {
            if (resolver != null && !resolvers.Contains(resolver))
                resolvers.Add(resolver);
        }

        public void RemoveResolver(IFunctionResolver resolver)
        {
            resolvers.Remove(resolver);
        }

        /// <summary>The function for a name (ignoring case), or null when no resolver knows it.</summary>
        public Function GetFunction(string name)
        {
            for (int i = resolvers.Count - 1; i >= 0; i--)
            {
                var f = resolvers[i].Resolve(name);
                if (f != null) return f;
            }
            return builtins.Resolve(name);
        }

        /// <summary>The functions whose names start with <paramref name="prefix"/>, from every resolver (one per name, the resolver added last winning).</summary>
        public Function[] FindFunctions(string prefix)
        {
            var found = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);
            for (int i = resolvers.Count - 1; i >= 0; i--)
                foreach (var f in resolvers[i].Find(prefix))
                    if (!found.ContainsKey(f.Name)) found.Add(f.Name, f);
            foreach (var f in builtins.Find(prefix))
                if (!found.ContainsKey(f.Name)) found.Add(f.Name, f);
            var list = new List<Function>(found.Values);
            list.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return list.ToArray();
        }

        /// <summary>Enters the cell that parsing and evaluation without an explicit cell refer to, in the style in force, until <see cref="ExitContext"/>.</summary>
        public void EnterContext(IReferenceSource source, int row, int column) => EnterContext(source, row, column, IsA1Reference);

        private readonly Stack<Tuple<IReferenceSource, int, int, bool>> contexts = new Stack<Tuple<IReferenceSource, int, int, bool>>();

        /// <summary>Enters a cell's context until <see cref="ExitContext"/> (contexts nest); A1 formulas in it when <paramref name="a1"/>, else R1C1.</summary>
        public void EnterContext(IReferenceSource source, int row, int column, bool a1)
        {
            contexts.Push(Tuple.Create(contextSource, contextRow, contextColumn, IsA1Reference));
            contextSource = source;
            contextRow = row;
            contextColumn = column;
            IsA1Reference = a1;
        }

        /// <summary>Goes back to the context before the last <see cref="EnterContext(IReferenceSource, int, int, bool)"/>.</summary>
        public void ExitContext()
        {
            if (contexts.Count == 0) return;
            var previous = contexts.Pop();
            contextSource = previous.Item1;
            contextRow = previous.Item2;
            contextColumn = previous.Item3;
            IsA1Reference = previous.Item4;
        }

        public Expression Parse(string formula) => Parse(formula, contextSource, contextRow, contextColumn);

        /// <summary>Parses formula text written for the cell (row, column); throws FormatException on bad syntax.</summary>
        public Expression Parse(string formula, IReferenceSource source, int row, int column)
        {
            return new FormulaParser(this, formula, row, column, !IsA1Reference).Parse();
        }

        public bool TryParse(string formula, IReferenceSource source, int row, int column, out Expression expression)
        {
            try
            {
                expression = Parse(formula, source, row, column);
                return true;
            }
            catch (FormatException)
            {
                expression = null;
                return false;
            }
        }

        /// <summary>The formula text (without '=') of an expression owned by the cell (row, column).</summary>
        public string Unparse(Expression expression, IReferenceSource source, int row, int column)
        {
            return expression == null ? string.Empty : FormulaWriter.Write(expression, source, row, column, !IsA1Reference, WritesFullSyntax);
        }

        /// <summary>
        /// Evaluates an expression owned by the cell (row, column) of <paramref name="source"/>. The result is null,
        /// a double, a string, a bool, a <see cref="CalcError"/> or, for array results, object[,].
        /// </summary>
        public object Evaluate(Expression expression, IReferenceSource source, int row, int column) => Evaluate(expression, source, row, column, false);

        /// <summary>As <see cref="Evaluate(Expression, IReferenceSource, int, int)"/>; a reference result stays a reference when <paramref name="keepReference"/>.</summary>
        public object Evaluate(Expression expression, IReferenceSource source, int row, int column, bool keepReference)
            => Evaluate(expression, source, row, column, keepReference, false);

        /// <summary>
        /// As <see cref="Evaluate(Expression, IReferenceSource, int, int, bool)"/>; for an array formula (<paramref name="arrayFormula"/>)
        /// operators work element by element and a reference result is read as the array of its cells.
        /// </summary>
        public object Evaluate(Expression expression, IReferenceSource source, int row, int column, bool keepReference, bool arrayFormula)
        {
            var ctx = new EvaluationContext(this, source, row, column) { IsArray = arrayFormula };
            object v = Eval(expression, ctx);
            if (v is RangeReference r && !keepReference)
                v = arrayFormula ? ReadBlock(ctx, r) : Dereference(ctx, r);
            return v is Function ? CalcError.Calc : v;
        }

        /// <summary>True where operators work element by element: an array formula, an argument taking an array, a LAMBDA's calculation.</summary>
        internal static bool IsArrayContext(IEvaluationContext ctx) => ctx is EvaluationContext e ? e.IsArray : ctx is ParameterContext p && p.IsArray;

        /// <summary>Evaluates an expression for a context's cell into a value slot (a reference stays a reference).</summary>
        internal void EvaluateInto(Expression expression, IEvaluationContext ctx, IValue value)
        {
            object v = Eval(expression, ctx);
            if (v is Function && !(ctx is ParameterContext)) v = CalcError.Calc;
            if (v is CalcError e) ctx.Error = e;
            if (v is RangeReference r) value.SetReference(ctx, r, r.Source ?? ctx.ReferenceSource);
            else value.SetValue(v);
        }

        internal object Eval(Expression e, IEvaluationContext ctx)
        {
            switch (e)
            {
                case null: return null;
                case ConstantExpression c: return c.Value;
                case ErrorExpression er: return er.Error;
                case ParenthesesExpression p: return Eval(p.Inner, ctx);
                case ArrayExpression a: return a.Values;
                case ReferenceExpression re: return ResolveReference(re, ctx);
                case StructuredReferenceExpression sr: return sr.Resolve(ctx);
                case NameExpression n:
                    {
                        if (n.SheetName == null && ParameterContext.TryFind(ctx, n.Name, out object bound)) return bound;
                        IReferenceSource nameSource = null;
                        var def = (n.SheetName == null ? ctx.ReferenceSource : ctx.ReferenceSource?.FindSource(n.SheetName))?.FindName(n.Name, out nameSource);
                        // A name that is no defined name but a table's stands for the table's data, as Table1[].
                        if (def == null)
                            return (ctx.ReferenceSource as IStructuredReferenceSource)?.FindTable(n.Name, ctx.ContextRow, ctx.ContextColumn) == null
                                ? CalcError.Name : new StructuredReferenceExpression(n.Name, StructuredItemSpecifiers.None, null, null).Resolve(ctx);
                        return Eval(def, new EvaluationContext(this, nameSource ?? ctx.ReferenceSource, ctx.ContextRow, ctx.ContextColumn) { IsArray = IsArrayContext(ctx) });
                    }
                case FunctionExpression f:
                    {
                        if (f.Function == null)
                        {
                            // A name LET binds or a defined name may hold a LAMBDA, called as a function.
                            var late = GetFunction(f.Name) ?? Eval(new NameExpression(f.Name), ctx) as Function;
                            if (late == null) return CalcError.Name;
                            return Call(late, f.Arguments, ctx);
                        }
                        return Call(f.Function, f.Arguments, ctx);
                    }
                case CallExpression call:
                    return Eval(call.Callee, ctx) is Function lambda ? Call(lambda, call.Arguments, ctx) : CalcError.Value;
                case OperatorExpression o: return Operate(o, ctx);
            }
            return CalcError.Value;
        }

        private object Call(Function function, Expression[] argExprs, IEvaluationContext ctx)
        {
            var values = new CellValue[argExprs.Length];
            bool takesFormulas = function is DelegateFunction d && d.TakesFormulas;
            for (int i = 0; i < values.Length && !takesFormulas; i++)
            {
                var ex = argExprs[i];
                var argCtx = function.TakesArray(i) && !IsArrayContext(ctx) ? new ParameterContext(ctx, true) : ctx;
                values[i] = new CellValue(ex is ConstantExpression ce && ce.Value == null ? null : Eval(ex, argCtx));
            }
            return (IsArrayContext(ctx) ? Lift(function, values, ctx) : null) ?? Invoke(function, new Arguments(values, ctx, takesFormulas ? argExprs : null));
        }

        /// <summary>
        /// A function applied element by element: where an argument taking a single value is given a block of cells or an
        /// array, the function is called for each place of the blocks, spread as the operators spread them, the other
        /// arguments as they are; null when no argument is given one.
        /// </summary>
        private static object[,] Lift(Function function, CellValue[] values, IEvaluationContext ctx)
        {
            var blocks = new object[values.Length][,];
            int rows = 0, columns = 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (!function.TakesValue(i) || !IsBlock(values[i].BasicValue)) continue;
                blocks[i] = Block(values[i].BasicValue, ctx);
                rows = rows == 0 ? blocks[i].GetLength(0) : Spread(rows, blocks[i].GetLength(0));
                columns = columns == 0 ? blocks[i].GetLength(1) : Spread(columns, blocks[i].GetLength(1));
            }
            if (rows == 0 || columns == 0) return null;
            var result = new object[rows, columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                {
                    var items = (CellValue[])values.Clone();
                    for (int i = 0; i < items.Length; i++)
                        if (blocks[i] != null) items[i] = new CellValue(At(blocks[i], r, c));
                    result[r, c] = Scalar(Invoke(function, new Arguments(items, ctx)), ctx);
                }
            return result;
        }

        /// <summary>The result of a function for arguments already evaluated (a reference stays a reference).</summary>
        internal static object Invoke(Function function, Arguments arguments)
        {
            IValue result = new CellValue();
            function.Invoke(arguments, result);
            return ((CellValue)result).BasicValue;
        }

        private object ResolveReference(ReferenceExpression re, IEvaluationContext ctx)
        {
            if (re.Reference.IsError) return CalcError.Reference;
            var source = re.Reference.Source ?? ctx.ReferenceSource;
            int colon = re.SheetName?.IndexOf(':') ?? -1;
            if (colon > 0)
            {
                // A 3-D reference stands for the areas of the same cells on each sheet from one to the other.
                var sheets = ctx.ReferenceSource?.FindSources(re.SheetName.Substring(0, colon), re.SheetName.Substring(colon + 1));
                if (sheets == null) return CalcError.Reference;
                var areas = new RangeReference[sheets.Length];
                for (int i = 0; i < sheets.Length; i++)
                    if (ResolveReference(new ReferenceExpression(re.Reference, sheets[i].Name), ctx) is RangeReference area) areas[i] = area;
                    else return CalcError.Reference;
                return areas;
            }
            if (re.SheetName != null)
            {
                source = ctx.ReferenceSource?.FindSource(re.SheetName);
                if (source == null) return CalcError.Reference;
            }
            if (!WrapsReferences && re.Reference.IsPastEdge(ctx.ContextRow, ctx.ContextColumn)) return CalcError.Reference;
            var abs = re.Reference.GetAbsoluteReference(ctx.ContextRow, ctx.ContextColumn).WithSource(source);
            if (source != null && WrapsReferences) abs = Wrap(abs, source);
            if (source != null && (abs.Row2 >= source.RowCount || abs.Column2 >= source.ColumnCount || (abs.Row < 0 && abs.Row != -1) || (abs.Column < 0 && abs.Column != -1)))
                return CalcError.Reference;
            if (abs.Row < -1 || abs.Column < -1)
                return CalcError.Reference;
            return abs;
        }

        /// <summary>A reference whose rows or columns ran past the sheet's edges brought back from the other edge (when its corners stay in order).</summary>
        private static RangeReference Wrap(RangeReference r, IReferenceSource source)
        {
            int rows = source.RowCount, columns = source.ColumnCount;
            if (rows <= 0 || columns <= 0) return r;
            int Mod(int v, int n) => v == -1 ? -1 : ((v % n) + n) % n;
            int r1 = Mod(r.Row, rows), r2 = Mod(r.Row2, rows), c1 = Mod(r.Column, columns), c2 = Mod(r.Column2, columns);
            if (r1 > r2 || c1 > c2) return r;
            return new RangeReference(r1, c1, r2, c2).WithSource(r.Source);
        }

        /// <summary>
        /// An operator's result. In an array context, where an operand is a block of cells or an array, it works element by
        /// element: a single value, row or column is spread over the other operand, and a place past the smaller one is #N/A.
        /// </summary>
        private object Operate(OperatorExpression o, IEvaluationContext ctx)
        {
            object left = Eval(o.Left, ctx), right = o.Right == null ? null : Eval(o.Right, ctx);
            if (o.Kind == OperatorKind.Range || o.Kind == OperatorKind.Union)
                return Join(o.Kind, left, right);
            if (!IsArrayContext(ctx) || !(IsBlock(left) || IsBlock(right)))
                return Operate(o, Scalar(left, ctx), Scalar(right, ctx));
            object[,] x = Block(left, ctx), y = o.Right == null ? x : Block(right, ctx);
            var result = new object[Spread(x.GetLength(0), y.GetLength(0)), Spread(x.GetLength(1), y.GetLength(1))];
            for (int i = 0; i < result.GetLength(0); i++)
                for (int j = 0; j < result.GetLength(1); j++)
                    result[i, j] = Operate(o, At(x, i, j), o.Right == null ? null : At(y, i, j));
            return result;
        }

        /// <summary>The areas of a union (each side one or more), or the block a range operator spans over two references of one sheet.</summary>
        private static object Join(OperatorKind kind, object left, object right)
        {
            var x = left as RangeReference[] ?? (left is RangeReference a ? new[] { a } : null);
            var y = right as RangeReference[] ?? (right is RangeReference b ? new[] { b } : null);
            if (x == null || y == null) return left as CalcError? ?? right as CalcError? ?? CalcError.Value;
            if (kind == OperatorKind.Union) return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(x, y));
            if (x.Length != 1 || y.Length != 1 || x[0].Source != y[0].Source) return CalcError.Value;
            return new RangeReference(Math.Min(x[0].Row, y[0].Row), Math.Min(x[0].Column, y[0].Column), Math.Max(x[0].Row2, y[0].Row2), Math.Max(x[0].Column2, y[0].Column2)).WithSource(x[0].Source);
        }

        /// <summary>The size two blocks spread to along one side: a single row or column spreads over the other's, else the larger.</summary>
        private static int Spread(int m, int n) => m == 1 ? n : n == 1 ? m : Math.Max(m, n);

        /// <summary>The item (i, j) of a block spread as <see cref="Spread"/> does; #N/A past it.</summary>
        private static object At(object[,] t, int i, int j)
        {
            int r = t.GetLength(0) == 1 ? 0 : i, c = t.GetLength(1) == 1 ? 0 : j;
            return r < t.GetLength(0) && c < t.GetLength(1) ? CellValue.Normalize(t[r, c]) : CalcError.NotAvailable;
        }

        private static bool IsBlock(object v) => v is object[,] || v is RangeReference r && (r.Row != r.Row2 || r.Column != r.Column2 || r.Row < 0 || r.Column < 0);

        private static object[,] Block(object v, IEvaluationContext ctx) => v is RangeReference r ? ReadBlock(ctx, r) : v as object[,] ?? new object[,] { { Scalar(v, ctx) } };

        /// <summary>An operator's result for single values (the operands already read).</summary>
        private static object Operate(OperatorExpression o, object a, object b)
        {
            if (o.Right == null)
            {
                if (a is CalcError) return a;
                if (!Conversion.TryToNumber(a, out double x)) return CalcError.Value;
                switch (o.Kind)
                {
                    case OperatorKind.Negate: return -x;
                    case OperatorKind.Percent: return x / 100.0;
                    default: return o.Kind == OperatorKind.Plus ? a ?? 0.0 : x;
                }
            }
            if (a is CalcError) return a;
            if (b is CalcError) return b;
            switch (o.Kind)
            {
                case OperatorKind.Concatenate: return Conversion.ToText(a) + Conversion.ToText(b);
                case OperatorKind.Equal: return Conversion.Compare(a, b) == 0;
                case OperatorKind.NotEqual: return Conversion.Compare(a, b) != 0;
                case OperatorKind.Less: return Conversion.Compare(a, b) < 0;
                case OperatorKind.LessOrEqual: return Conversion.Compare(a, b) <= 0;
                case OperatorKind.Greater: return Conversion.Compare(a, b) > 0;
                case OperatorKind.GreaterOrEqual: return Conversion.Compare(a, b) >= 0;
            }
            if (!Conversion.TryToNumber(a, out double l) || !Conversion.TryToNumber(b, out double r))
                return CalcError.Value;
            double v;
            switch (o.Kind)
            {
                case OperatorKind.Add: v = l + r; break;
                case OperatorKind.Subtract: v = l - r; break;
                case OperatorKind.Multiply: v = l * r; break;
                case OperatorKind.Divide:
                    if (r == 0) return CalcError.DivideByZero;
                    v = l / r;
                    break;
                case OperatorKind.Power:
                    if (l == 0 && r == 0) return CalcError.Number;
                    if (l == 0 && r < 0) return CalcError.DivideByZero;
                    v = Math.Pow(l, r);
                    break;
                default: return CalcError.Value;
            }
            return double.IsNaN(v) || double.IsInfinity(v) ? (object)CalcError.Number : v;
        }

        private static object Scalar(object v, IEvaluationContext ctx)
        {
            if (v is RangeReference r) return Dereference(ctx, r);
            if (v is object[,] a) return a.Length > 0 ? CellValue.Normalize(a[0, 0]) : null;
            return v;
        }

        /// <summary>
        /// The value a reference stands for where one value is wanted: its cell, or for a one-row/one-column block
        /// the cell in line with the formula (implicit intersection); else #VALUE!.
        /// </summary>
        internal static object Dereference(IEvaluationContext ctx, RangeReference r)
        {
            var source = r.Source ?? ctx?.ReferenceSource;
            if (source == null) return CalcError.Reference;
            if (r.IsError) return CalcError.Reference;
            int row = r.Row, col = r.Column;
            if (r.Row != r.Row2 || r.Row == -1)
            {
                if (ctx == null || r.Column != r.Column2 || (r.Row != -1 && (ctx.ContextRow < r.Row || ctx.ContextRow > r.Row2))) return CalcError.Value;
                row = ctx.ContextRow;
            }
            if (r.Column != r.Column2 || r.Column == -1)
            {
                if (ctx == null || (r.Column != -1 && (ctx.ContextColumn < r.Column || ctx.ContextColumn > r.Column2))) return CalcError.Value;
                col = ctx.ContextColumn;
            }
            return CellValue.Normalize(source.GetCellValue(row, col));
        }

        internal static void Bounds(IEvaluationContext ctx, RangeReference r, out IReferenceSource source, out int r1, out int c1, out int r2, out int c2)
        {
            source = r.Source ?? ctx?.ReferenceSource;
            r1 = r.Row; c1 = r.Column; r2 = r.Row2; c2 = r.Column2;
            if (source == null) { r1 = c1 = 0; r2 = c2 = -1; return; }
            if (r1 == -1 || c1 == -1)
            {
                source.GetUsedBounds(out int lastRow, out int lastCol);
                if (r1 == -1) { r1 = 0; r2 = lastRow; }
                if (c1 == -1) { c1 = 0; c2 = lastCol; }
            }
        }

        internal static IEnumerable<object> EnumerateCells(IEvaluationContext ctx, RangeReference r)
        {
            Bounds(ctx, r, out var source, out int r1, out int c1, out int r2, out int c2);
            for (int i = r1; i <= r2; i++)
                for (int j = c1; j <= c2; j++)
                    yield return CellValue.Normalize(source.GetCellValue(i, j));
        }

        internal static object[,] ReadBlock(IEvaluationContext ctx, RangeReference r)
        {
            Bounds(ctx, r, out var source, out int r1, out int c1, out int r2, out int c2);
            var a = new object[Math.Max(0, r2 - r1 + 1), Math.Max(0, c2 - c1 + 1)];
            for (int i = r1; i <= r2; i++)
                for (int j = c1; j <= c2; j++)
                    a[i - r1, j - c1] = CellValue.Normalize(source.GetCellValue(i, j));
            return a;
        }

        #region reference text

        public static string UnparseError(CalcError error) => CalcErrors.ToText(error);

        public static string UnparseA1Reference(RangeReference reference) => UnparseA1Reference(reference, null, null);

        /// <summary>
        /// A1 text of an absolute reference; when <paramref name="source"/> (the reference's sheet) differs from
        /// <paramref name="otherSource"/> (the sheet the text is written on), the sheet name goes in front.
        /// </summary>
        public static string UnparseA1Reference(RangeReference reference, IReferenceSource source, IReferenceSource otherSource)
        {
            if (reference.IsEmpty()) return string.Empty;
            string text = reference.IsError ? "#REF!" : A1Text(reference, 0, 0);
            return Prefix(reference.Source ?? source, otherSource) + text;
        }

        public static string UnparseR1C1Reference(RangeReference reference) => UnparseR1C1Reference(reference, null, null);

        public static string UnparseR1C1Reference(RangeReference reference, IReferenceSource source, IReferenceSource otherSource)
        {
            if (reference.IsEmpty()) return string.Empty;
            string text = reference.IsError ? "#REF!" : R1C1Text(reference);
            return Prefix(reference.Source ?? source, otherSource) + text;
        }

        private static string Prefix(IReferenceSource source, IReferenceSource otherSource)
        {
            return source != null && source != otherSource ? FormulaWriter.QuoteSheet(source.Name) + "!" : string.Empty;
        }

        /// <summary>Parses "A1", "$A$1:B2", "A:A" or "1:3" written for the cell (row, column).</summary>
        public static bool TryParseA1Reference(string text, int row, int column, ref RangeReference reference)
        {
            return TryParseReference(text, row, column, false, ref reference);
        }

        public static bool TryParseR1C1Reference(string text, ref RangeReference reference)
        {
            return TryParseReference(text, 0, 0, true, ref reference);
        }

        private static bool TryParseReference(string text, int row, int column, bool r1c1, ref RangeReference reference)
        {
            if (string.IsNullOrWhiteSpace(text)) return false;
            try
            {
                var e = new FormulaParser(null, text, row, column, r1c1).Parse();
                if (e is ReferenceExpression re && re.SheetName == null)
                {
                    reference = re.Reference;
                    return true;
                }
            }
            catch (FormatException)
            {
            }
            return false;
        }

        public static string ColumnName(int column)
        {
            var sb = new StringBuilder();
            column++;
            while (column > 0)
            {
                int m = (column - 1) % 26;
                sb.Insert(0, (char)('A' + m));
                column = (column - 1) / 26;
            }
            return sb.ToString();
        }

        internal static string A1Text(RangeReference r, int baseRow, int baseColumn)
        {
            if (r.IsPastEdge(baseRow, baseColumn)) return "#REF!";
            string first = CellText(r.Row, r.Column, r.Relation, baseRow, baseColumn);
            bool wholeColumns = r.Row == -1 && (r.Relation & CellRelation.RowRelative) == 0;
            bool wholeRows = r.Column == -1 && (r.Relation & CellRelation.ColumnRelative) == 0;
            if (wholeColumns || wholeRows || r.Row2 != r.Row || r.Column2 != r.Column || r.Relation2 != r.Relation)
                return first + ":" + CellText(r.Row2, r.Column2, r.Relation2, baseRow, baseColumn);
            return first;
        }

        private static string CellText(int row, int col, CellRelation rel, int baseRow, int baseColumn)
        {
            bool rowRel = (rel & CellRelation.RowRelative) != 0, colRel = (rel & CellRelation.ColumnRelative) != 0;
            string c = col == -1 && !colRel ? "" : (colRel ? "" : "$") + ColumnName(colRel ? col + baseColumn : col);
            string rr = row == -1 && !rowRel ? "" : (rowRel ? "" : "$") + ((rowRel ? row + baseRow : row) + 1).ToString(CultureInfo.InvariantCulture);
            return c + rr;
        }

        internal static string R1C1Text(RangeReference r)
        {
            string first = R1C1Cell(r.Row, r.Column, r.Relation);
            if (r.Row2 != r.Row || r.Column2 != r.Column || r.Relation2 != r.Relation)
                return first + ":" + R1C1Cell(r.Row2, r.Column2, r.Relation2);
            return first;
        }

        private static string R1C1Cell(int row, int col, CellRelation rel)
        {
            var sb = new StringBuilder();
            if (row != -1 || (rel & CellRelation.RowRelative) != 0)
            {
                sb.Append('R');
                if ((rel & CellRelation.RowRelative) != 0) { if (row != 0) sb.Append('[').Append(row).Append(']'); }
                else sb.Append(row + 1);
            }
            if (col != -1 || (rel & CellRelation.ColumnRelative) != 0)
            {
                sb.Append('C');
                if ((rel & CellRelation.ColumnRelative) != 0) { if (col != 0) sb.Append('[').Append(col).Append(']'); }
                else sb.Append(col + 1);
            }
            return sb.ToString();
        }

        #endregion
    }
}
