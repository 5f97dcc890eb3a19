using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A worksheet function: its name, how many arguments it takes, and how it computes its result.
    /// </summary>
    [Serializable]
    public abstract class Function
    {
        protected Function(string name, int minArgs, int maxArgs)
            : this(name, minArgs, maxArgs, FunctionAttributes.ExcelFunction)
        {
        }

        protected Function(string name, int minArgs, int maxArgs, FunctionAttributes attributes)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            Name = name.ToUpperInvariant();
            MinArgs = minArgs;
            MaxArgs = maxArgs;
            Attributes = attributes;
        }

        public string Name { get; }

        public int MinArgs { get; }

        public int MaxArgs { get; }

        public FunctionAttributes Attributes { get; }

        public virtual FunctionCategory Category => FunctionCategory.Custom;

        /// <summary>True for a function a host added (see <see cref="FunctionResolver.MarkAttached"/>).</summary>
        public bool IsAttached { get; internal set; }

        /// <summary>True for a function the formula editor does not offer (it still computes).</summary>
        public bool Hidden { get; set; }

        public bool IsVolatile => (Attributes & FunctionAttributes.Volatile) != 0;

        /// <summary>Computes the result from the evaluated arguments into <paramref name="result"/>.</summary>
        protected abstract void Evaluate(IArguments arguments, IValue result);

        /// <summary>True for an argument that takes an array: operators in it work element by element (see <see cref="FormulaEngine"/>).</summary>
        internal virtual bool TakesArray(int index) => false;

        /// <summary>
        /// True for an argument that takes a single value: in an array context, given a block of cells or an array there, the
        /// function is applied to each of its elements (see <see cref="FormulaEngine"/>). False for one taking a range or an array.
        /// </summary>
        internal virtual bool TakesValue(int index) => false;

        internal void Invoke(IArguments arguments, IValue result)
        {
            if (arguments.Count < MinArgs || (MaxArgs >= 0 && arguments.Count > MaxArgs))
            {
                ((IPrimitiveValue)result).SetValue(CalcError.Value);
                return;
            }
            Evaluate(arguments, result);
        }

        /// <summary>A copy of the function (for a workbook taking functions from another); a plain member-wise copy here.</summary>
        protected virtual Function Clone() => (Function)MemberwiseClone();

        /// <summary>
        /// How the arguments <paramref name="startIndex"/>.. (<paramref name="argCount"/> of them) are shown while typed: references
        /// for a function taking references, the whole formula for a context-sensitive one, an error past its arguments.
        /// </summary>
        public virtual ArgumentType GetArgumentType(int startIndex, int argCount)
        {
            if (startIndex < 0 || startIndex >= MaxArgs) return ArgumentType.Error;
            if ((Attributes & FunctionAttributes.AcceptsReferences) != 0) return ArgumentType.Reference;
            if ((Attributes & FunctionAttributes.ContextSensitive) != 0) return ArgumentType.Formula;
            return ArgumentType.IdentifierOrFormula;
        }

        public override string ToString() => Name;
    }
}
