using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The evaluation of a part of a formula inside LET or a LAMBDA call: the cell and sheet of the context it runs in,
    /// with the names LET defines or the LAMBDA's parameters bound to values, read before the workbook's names.
    /// </summary>
    internal sealed class ParameterContext : IEvaluationContext
    {
        private static readonly object Omitted = new object();
        private readonly IEvaluationContext outer;
        private readonly Dictionary<string, object> names = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ParameterContext(IEvaluationContext outer, bool isArray = false)
        {
            this.outer = outer;
            IsArray = isArray || FormulaEngine.IsArrayContext(outer);
        }

        /// <summary>True where operators work element by element (an argument taking an array, an array formula, a LAMBDA's calculation).</summary>
        internal bool IsArray { get; }

        internal void Bind(string name, object value) => names[name] = value;

        /// <summary>Binds a parameter the call gave no argument for (ISOMITTED tells it; it reads as empty).</summary>
        internal void BindOmitted(string name) => names[name] = Omitted;

        /// <summary>The value a name is bound to in <paramref name="context"/> or a context it runs in (the innermost first).</summary>
        internal static bool TryFind(IEvaluationContext context, string name, out object value)
        {
            for (var p = context as ParameterContext; p != null; p = p.outer as ParameterContext)
                if (p.names.TryGetValue(name, out value))
                {
                    if (value == Omitted) value = null;
                    return true;
                }
            value = null;
            return false;
        }

        internal static bool IsOmitted(IEvaluationContext context, string name)
        {
            for (var p = context as ParameterContext; p != null; p = p.outer as ParameterContext)
                if (p.names.TryGetValue(name, out object value))
                    return value == Omitted;
            return false;
        }

        public IReferenceSource ReferenceSource => outer.ReferenceSource;

        public int ContextRow => outer.ContextRow;

        public int ContextColumn => outer.ContextColumn;

        public FormulaEngine FormulaEngine => outer.FormulaEngine;

        public CalcError Error
        {
            get => outer.Error;
            set => outer.Error = value;
        }

        public void EnterContext(IReferenceSource source, int row, int column) => outer.EnterContext(source, row, column);

        public void Evaluate(Expression expression, IValue value) => FormulaEngine.EvaluateInto(expression, this, value);
    }
}
