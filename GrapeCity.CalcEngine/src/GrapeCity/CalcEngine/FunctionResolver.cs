using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Resolves the built-in worksheet functions and the functions added to it (a workbook's or a control's own
    /// functions, which win over built-in ones of the same name). A control derives from it to add its own table.
    /// </summary>
    public class FunctionResolver : IFunctionResolver
    {
        private readonly Dictionary<string, Function> functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);

        public virtual Function Resolve(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (functions.TryGetValue(name, out var own))
                return own;
            BuiltinFunctions.Table.TryGetValue(name, out var f);
            return f;
        }

        public virtual Function[] Find(string name)
        {
            return functions.Values.Concat(BuiltinFunctions.Table.Values.Where(f => !functions.ContainsKey(f.Name)))
                .Where(f => MatchIntelliSense(f.Name, name)).OrderBy(f => f.Name, StringComparer.Ordinal).ToArray();
        }

        /// <summary>The number of functions added (built-in ones not counted).</summary>
        public int Count => functions.Count;

        /// <summary>Adds a function, replacing one of the same name.</summary>
        public void AddFunction(Function function)
        {
            if (function == null)
                throw new ArgumentNullException(nameof(function));
            functions[function.Name] = function;
        }

        public void RemoveFunction(string name)
        {
            if (name != null)
                functions.Remove(name);
        }

        public void ClearFunctions() => functions.Clear();

        /// <summary>The added function of a name, or null.</summary>
        public Function GetFunction(string name) => name != null && functions.TryGetValue(name, out var f) ? f : null;

        /// <summary>The functions added.</summary>
        public IEnumerator<Function> GetFunctionEnumerator() => functions.Values.ToList().GetEnumerator();

        /// <summary>Marks a function as one its host has taken in (a workbook or control function, not a built-in one).</summary>
        public static void MarkAttached(Function function)
        {
            if (function != null)
                function.IsAttached = true;
        }

        /// <summary>True when <paramref name="functionName"/> starts with <paramref name="text"/>, ignoring case.</summary>
        protected static bool MatchIntelliSense(string functionName, string text)
        {
            if (string.IsNullOrEmpty(text))
                return true;
            return functionName != null && functionName.StartsWith(text, StringComparison.OrdinalIgnoreCase);
        }
    }
}
