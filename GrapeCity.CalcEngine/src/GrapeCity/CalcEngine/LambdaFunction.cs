using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The value of a LAMBDA: its parameters and its calculation. Called (by name through LET or a defined name, or by
    /// MAP, REDUCE, SCAN, BYROW, BYCOL and MAKEARRAY) it binds each parameter to its argument, a parameter past the
    /// arguments given as omitted, and computes the calculation in the context the LAMBDA was made in, element by element
    /// where its operators meet arrays.
    /// </summary>
    [Serializable]
    internal sealed class LambdaFunction : Function
    {
        private readonly string[] parameters;
        private readonly Expression calculation;
        [NonSerialized] private readonly IEvaluationContext scope;

        internal LambdaFunction(string[] parameters, Expression calculation, IEvaluationContext scope)
            : base("LAMBDA", 0, parameters.Length)
        {
            this.parameters = parameters;
            this.calculation = calculation;
            this.scope = scope;
        }

        public override FunctionCategory Category => FunctionCategory.Logical;

        /// <summary>Every parameter takes an array (the callers above hand on whole rows, columns and accumulators).</summary>
        internal override bool TakesArray(int index) => true;

        protected override void Evaluate(IArguments arguments, IValue result)
        {
            var call = new ParameterContext(scope, true);
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i < arguments.Count) call.Bind(parameters[i], ((CellValue)arguments[i]).BasicValue);
                else call.BindOmitted(parameters[i]);
            }
            scope.FormulaEngine.EvaluateInto(calculation, call, result);
        }
    }
}
