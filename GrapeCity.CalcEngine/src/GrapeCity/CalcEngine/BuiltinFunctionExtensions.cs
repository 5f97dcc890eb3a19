namespace GrapeCity.CalcEngine
{
    /// <summary>The function objects of the <see cref="BuiltinFunction"/> names.</summary>
    public static class BuiltinFunctionExtensions
    {
        /// <summary>The function of a built-in name (the one formulas call by that name).</summary>
        public static Function GetFunction(this BuiltinFunction function)
        {
            return BuiltinFunctions.Table[function.ToString().Replace('_', '.')];
        }
    }
}
