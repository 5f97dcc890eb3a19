/*
 * Builds the LAMBDA family. LAMBDA captures its parameter names, its body formula and the
 * evaluation context in a LambdaFunction, and LET binds names in a ParameterContext. MAP, REDUCE,
 * SCAN, BYROW, BYCOL and MAKEARRAY call a LAMBDA value through Apply or Call. Those wrap the items
 * as CellValues and go through FormulaEngine.Invoke. The file also holds Add and MakeArray, which
 * the other registration methods of BuiltinFunctions use to register functions and to fill arrays
 * cell by cell.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>LAMBDA and LET (names bound in the formula's evaluation), and the functions that call a LAMBDA.</summary>
    internal static partial class BuiltinFunctions
    {
        /// <summary>
        /// Assigning through the indexer replaces any entry already under the name. takesFormulas
        /// is set for LAMBDA, LET and ISOMITTED, which read argument formulas through a.Formula.
        /// </summary>
        private static void Add(Dictionary<string, Function> t, string name, int min, int max, FunctionCategory category, Func<Arguments, object> body,
                                bool isVolatile = false, bool takesFormulas = false)
            => t[name] = new DelegateFunction(name, min, max, category, body, isVolatile, takesFormulas);

        private static void AddLambdaFunctions(Dictionary<string, Function> t)
        {
            const FunctionCategory L = FunctionCategory.Logical;
            Add(t, "LAMBDA", 1, 254, L, a =>
            {
                // Every argument but the last is a parameter name. The last is the body, kept as a
                // formula rather than a value.
                var parameters = new string[a.Count - 1];
                for (int i = 0; i < parameters.Length; i++)
                    parameters[i] = Name(a, i);
                return new LambdaFunction(parameters, a.Formula(a.Count - 1), a.EvaluationContext);
            }, takesFormulas: true);
            Add(t, "LET", 3, 253, L, a =>
            {
                // LET needs name/value pairs plus a result, so the count is odd: LET(x,1,x+1) has
                // 3 arguments. An even count is #VALUE!.
                if (a.Count % 2 == 0) return CalcError.Value;
                // One scope gathers all the names, so each value can use the names bound before
                // it.
                var scope = new ParameterContext(a.EvaluationContext);
                for (int i = 0; i < a.Count - 1; i += 2)
                    scope.Bind(Name(a, i), a.Evaluate(i + 1, new ParameterContext(scope, true)));
                return a.Evaluate(a.Count - 1, scope);
            }, takesFormulas: true);
            // True only when the argument is written as a bare name that ParameterContext reports
            // as omitted; any other formula gives false.
            Add(t, "ISOMITTED", 1, 1, L, a => a.Formula(0) is NameExpression n && ParameterContext.IsOmitted(a.EvaluationContext, n.Name), takesFormulas: true);

            Add(t, "MAP", 2, 254, L, a =>
            {
                // The last argument is the LAMBDA, with one parameter per array.
                // MAP(A,B,LAMBDA(x,y,...)) needs MaxArgs 2.
                var lambda = Lambda(a, a.Count - 1, a.Count - 1);
                var arrays = new object[a.Count - 1][,];
                for (int i = 0; i < arrays.Length; i++)
                {
                    arrays[i] = a.Table(i);
                    // Every array must have the first one's shape, so a 2x3 with a 3x2 gives
                    // #VALUE!.
                    if (arrays[i].GetLength(0) != arrays[0].GetLength(0) || arrays[i].GetLength(1) != arrays[0].GetLength(1)) return CalcError.Value;
                }
                return MakeArray(arrays[0].GetLength(0), arrays[0].GetLength(1), (r, c) =>
                {
                    var items = new object[arrays.Length];
                    for (int i = 0; i < items.Length; i++) items[i] = arrays[i][r, c];
                    // Each cell calls the LAMBDA with the items at (r,c) from every array, in
                    // argument order.
                    return Apply(a, lambda, items);
                });
            });
            Add(t, "REDUCE", 3, 3, L, a => Accumulate(a, false));
            Add(t, "SCAN", 3, 3, L, a => Accumulate(a, true));
            Add(t, "BYROW", 2, 2, L, a =>
            {
                var table = a.Table(0);
                var lambda = Lambda(a, 1, 1);
                // Each row goes in as a 1xN array and yields one value, so the result is a column.
                // BYCOL below mirrors this and gives a row.
                return MakeArray(table.GetLength(0), 1, (r, c) => Apply(a, lambda, Slice(table, r, true)));
            });
            Add(t, "BYCOL", 2, 2, L, a =>
            {
                var table = a.Table(0);
                var lambda = Lambda(a, 1, 1);
                return MakeArray(1, table.GetLength(1), (r, c) => Apply(a, lambda, Slice(table, c, false)));
            });
            Add(t, "MAKEARRAY", 3, 3, L, a =>
            {
                // Fractions are truncated before the check, so 0.5 rows is #VALUE!.
                int rows = (int)a.Number(0), columns = (int)a.Number(1);
                if (rows < 1 || columns < 1) return CalcError.Value;
                var lambda = Lambda(a, 2, 2);
                // Row and column go in 1-based, as numbers.
                return MakeArray(rows, columns, (r, c) => Apply(a, lambda, (double)(r + 1), (double)(c + 1)));
            });
        }

        /// <summary>The name argument i of LET or LAMBDA stands for (#VALUE! when it is not a plain name).</summary>
        private static string Name(Arguments a, int i) => (a.Formula(i) as NameExpression)?.Name ?? throw new CalcException(CalcError.Value);

        /// <summary>The LAMBDA of argument i, taking <paramref name="parameters"/> parameters (else #VALUE!).</summary>
        private static Function Lambda(Arguments a, int i, int parameters)
        {
            // Throws #VALUE! when argument i is not a function, or when MaxArgs differs from the
            // parameter count the caller needs.
            var f = ((CellValue)a[i]).BasicValue as Function;
            if (f == null || f.MaxArgs != parameters) throw new CalcException(CalcError.Value);
            return f;
        }

        /// <summary>One value a LAMBDA gives for an item: a reference is read, an array or another LAMBDA is #CALC!.</summary>
        private static object Apply(Arguments a, Function lambda, params object[] items)
        {
            // A reference result is read through FormulaEngine.Dereference. A 1x1 array then
            // collapses to its item, and a larger array is #CALC!, so each cell of MAP, BYROW and
            // the like holds one value.
            object v = Call(a, lambda, items);
            if (v is RangeReference r) v = FormulaEngine.Dereference(a.EvaluationContext, r);
            if (v is object[,] array) v = array.Length == 1 ? CellValue.Normalize(array[0, 0]) : CalcError.Calc;
            return v;
        }

        /// <summary>What a LAMBDA gives for its arguments, as it is (another LAMBDA is #CALC!).</summary>
        private static object Call(Arguments a, Function lambda, params object[] items)
        {
            var values = new CellValue[items.Length];
            // Items are wrapped as CellValues so the LAMBDA receives them as ordinary arguments.
            for (int i = 0; i < items.Length; i++) values[i] = new CellValue(items[i]);
            object v = FormulaEngine.Invoke(lambda, new Arguments(values, a.EvaluationContext));
            return v is Function ? CalcError.Calc : v;
        }

        /// <summary>
        /// Fills row by row, left to right; Accumulate relies on this order to carry its
        /// accumulator. A size of 0 gives an empty array.
        /// </summary>
        private static object[,] MakeArray(int rows, int columns, Func<int, int, object> item)
        {
            var result = new object[rows, columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                    result[r, c] = item(r, c);
            return result;
        }

        /// <summary>Row or column <paramref name="index"/> of a table, as an array.</summary>
        private static object[,] Slice(object[,] table, int index, bool row)
            => row ? MakeArray(1, table.GetLength(1), (r, c) => table[index, c]) : MakeArray(table.GetLength(0), 1, (r, c) => table[r, index]);

        /// <summary>
        /// REDUCE (the last accumulated value, which may be an array) and SCAN (each one, a single value, in the array's
        /// shape): LAMBDA(accumulator, value), row by row.
        /// </summary>
        private static object Accumulate(Arguments a, bool each)
        {
            var start = (CellValue)a[0];
            // A missing initial_value starts as null. SCAN reads it down to a single value with
            // Scalar; REDUCE keeps its BasicValue, which may be an array.
            object accumulator = a.IsMissing(0) ? null : each ? start.Scalar(a.EvaluationContext) : start.BasicValue;
            var table = a.Table(1);
            var lambda = Lambda(a, 2, 2);
            // The cell lambda assigns accumulator as a side effect, and MakeArray's row-major
            // order makes it run row by row. For REDUCE(0,{1,2;3,4},LAMBDA(s,v,s+v)) the
            // accumulator goes 1, 3, 6, 10. SCAN keeps each step, collapsed by Apply. REDUCE uses
            // Call, discards the steps array and returns only the last value as it is.
            var steps = MakeArray(table.GetLength(0), table.GetLength(1), (r, c) => accumulator = each ? Apply(a, lambda, accumulator, table[r, c]) : Call(a, lambda, accumulator, table[r, c]));
            return each ? steps : accumulator;
        }
    }
}
