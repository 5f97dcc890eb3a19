using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>Value helpers of the calculation engine for its hosts.</summary>
    public static class CalcHelper
    {
        /// <summary>
        /// The number a cell value holds when it is one: any numeric type (and a numeric primitive value); false for empty
        /// values, text, logicals and errors, which show as themselves.
        /// </summary>
        public static bool TryConvertToNumber(object value, out double number)
        {
            number = 0;
            if (value is IReadonlyPrimitiveValue primitive)
                value = primitive.GetObject(null, true);
            switch (value)
            {
                case double d: number = d; return true;
                case float f: number = f; return true;
                case decimal m: number = (double)m; return true;
                case int i: number = i; return true;
                case long l: number = l; return true;
                case short s: number = s; return true;
                case byte b: number = b; return true;
                case sbyte sb: number = sb; return true;
                case uint ui: number = ui; return true;
                case ulong ul: number = ul; return true;
                case ushort us: number = us; return true;
                default: return false;
            }
        }
    }
}
