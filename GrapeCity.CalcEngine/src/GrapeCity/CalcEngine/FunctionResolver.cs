using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Resolves the built-in worksheet functions. A control derives from it to add its own table.
    /// </summary>
    public class FunctionResolver : IFunctionResolver
    {
        public virtual Function Resolve(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            BuiltinFunctions.Table.TryGetValue(name, out var f);
            return f;
        }

        public virtual Function[] Find(string name)
        {
            return BuiltinFunctions.Table.Values.Where(f => MatchIntelliSense(f.Name, name)).OrderBy(f => f.Name, StringComparer.Ordinal).ToArray();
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
