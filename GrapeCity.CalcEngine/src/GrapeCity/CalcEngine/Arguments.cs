using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The evaluated arguments of one call, with the readers the built-in functions use.
    /// </summary>
    public sealed class Arguments : IArguments
    {
        private readonly CellValue[] values;
        private readonly Expression[] formulas;

        internal Arguments(CellValue[] values, IEvaluationContext context, Expression[] formulas = null)
        {
            this.values = values;
            this.formulas = formulas;
            EvaluationContext = context;
        }

        public int Count => values.Length;

        public IValue this[int index] => values[index];

        public IEvaluationContext EvaluationContext { get; }

        /// <summary>The formula of argument i, for a function that evaluates its arguments itself (null for the others).</summary>
        internal Expression Formula(int i) => formulas?[i];

        /// <summary>Evaluates the formula of argument i in <paramref name="context"/> (a reference stays a reference).</summary>
        internal object Evaluate(int i, IEvaluationContext context) => context.FormulaEngine.Eval(formulas[i], context);

        internal bool IsReference(int i) => values[i].BasicValue is RangeReference;

        internal bool IsMissing(int i) => i >= values.Length || values[i].BasicValue == null && !(values[i].BasicValue is RangeReference);

        internal RangeReference Reference(int i) => values[i].BasicValue is RangeReference r ? r : throw new CalcException(CalcError.Value);

        /// <summary>The single value of argument i; an error value stops the function with that error.</summary>
        internal object Scalar(int i)
        {
            object v = values[i].Scalar(EvaluationContext);
            if (v is CalcError e) throw new CalcException(e);
            return v;
        }

        internal double Number(int i)
        {
            object v = Scalar(i);
            if (Conversion.TryToNumber(v, out double d)) return d;
            throw new CalcException(CalcError.Value);
        }

        internal double Number(int i, double defaultValue) => i < values.Length && values[i].BasicValue != null ? Number(i) : defaultValue;

        internal string Text(int i) => Conversion.ToText(Scalar(i));

        internal bool Logical(int i)
        {
            object v = Scalar(i);
            if (v is bool b) return b;
            if (v is double d) return d != 0;
            if (v == null) return false;
            if (v is string s && bool.TryParse(s, out b)) return b;
            throw new CalcException(CalcError.Value);
        }

        /// <summary>The raw values of argument i (cells of a reference, items of an array, or the value itself).</summary>
        internal IEnumerable<object> Values(int i) => values[i].Enumerate(EvaluationContext);

        /// <summary>
        /// The numbers of all arguments as SUM and AVERAGE take them: in references and arrays only numbers count,
        /// while values typed directly are converted; any error stops the function.
        /// </summary>
        internal IEnumerable<double> Numbers()
        {
            for (int i = 0; i < values.Length; i++)
            {
                object raw = values[i].BasicValue;
                if (raw is RangeReference || raw is RangeReference[] || raw is object[,])
                {
                    foreach (object v in Values(i))
                    {
                        if (v is CalcError e) throw new CalcException(e);
                        if (v is double d) yield return d;
                    }
                }
                else if (raw != null)
                    yield return Number(i);
            }
        }

        /// <summary>The values of argument i laid out as a table (rows x columns).</summary>
        internal object[,] Table(int i)
        {
            object raw = values[i].BasicValue;
            if (raw is RangeReference r)
                return FormulaEngine.ReadBlock(EvaluationContext, r);
            if (raw is object[,] a)
                return a;
            return new object[,] { { Scalar(i) } };
        }
    }
}
