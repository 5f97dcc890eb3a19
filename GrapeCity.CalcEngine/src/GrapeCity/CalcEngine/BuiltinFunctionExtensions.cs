using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>The function objects of the <see cref="BuiltinFunction"/> names.</summary>
    public static class BuiltinFunctionExtensions
    {
        private static readonly Dictionary<BuiltinFunction, Function> unsupported = new Dictionary<BuiltinFunction, Function>();

        /// <summary>
        /// The function of a built-in name. A name the engine does not compute gets a function of that name whose
        /// result is #NAME? (as in a spreadsheet that lacks the function).
        /// </summary>
        public static Function GetFunction(this BuiltinFunction function)
        {
            string name = function.ToString().Replace('_', '.');
            if (BuiltinFunctions.Table.TryGetValue(name, out var f))
                return f;
            lock (unsupported)
            {
                if (!unsupported.TryGetValue(function, out f))
                    unsupported[function] = f = new DelegateFunction(name, 0, 255, FunctionCategory.Custom, a => CalcError.Name);
                return f;
            }
        }
    }
}
