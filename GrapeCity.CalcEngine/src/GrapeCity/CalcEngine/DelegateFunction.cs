using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A built-in worksheet function whose computation is given as a delegate over its arguments.
    /// </summary>
    [Serializable]
    internal sealed class DelegateFunction : Function
    {
        private readonly Func<Arguments, object> body;
        private readonly FunctionCategory category;

        internal DelegateFunction(string name, int minArgs, int maxArgs, FunctionCategory category, Func<Arguments, object> body, bool isVolatile = false, bool takesFormulas = false)
            : base(name, minArgs, maxArgs, FunctionAttributes.ExcelFunction | FunctionAttributes.EndUserFunction | (isVolatile ? FunctionAttributes.Volatile : 0))
        {
            this.body = body;
            this.category = category;
            TakesFormulas = takesFormulas;
        }

        public override FunctionCategory Category => category;

        /// <summary>True for a function that evaluates its arguments itself (LET, LAMBDA, ISOMITTED): it is given their formulas.</summary>
        internal bool TakesFormulas { get; }

        /// <summary>The indexes of the arguments that take arrays; -1 first for every one; null for none.</summary>
        internal int[] ArrayArguments { get; set; }

        /// <summary>The indexes of the other arguments that take ranges or arrays as they are; -1 first for every one; null for none.</summary>
        internal int[] RangeArguments { get; set; }

        internal override bool TakesArray(int index) => Has(ArrayArguments, index);

        /// <summary>Every argument besides those taking arrays or ranges takes a single value (the formulas a function evaluates itself none).</summary>
        internal override bool TakesValue(int index) => !TakesFormulas && !TakesArray(index) && !Has(RangeArguments, index);

        private static bool Has(int[] indexes, int index) => indexes != null && (indexes[0] < 0 || Array.IndexOf(indexes, index) >= 0);

        protected override void Evaluate(IArguments arguments, IValue result)
        {
            object r;
            try
            {
                r = body((Arguments)arguments);
            }
            catch (CalcException e)
            {
                r = e.Error;
            }
            ((IPrimitiveValue)result).SetValue(arguments.EvaluationContext, r);
        }
    }
}
