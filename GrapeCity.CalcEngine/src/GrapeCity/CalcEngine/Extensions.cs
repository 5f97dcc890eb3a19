using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>Helpers over the engine's values.</summary>
    public static class Extensions
    {
        /// <summary>
        /// The .NET value a primitive value holds by its type: a double, a string, a bool, a <see cref="CalcError"/>, a
        /// <see cref="DateTime"/>, a <see cref="TimeSpan"/>, or null when it is empty.
        /// </summary>
        public static object GetValue(this IReadonlyPrimitiveValue value, IEvaluationContext context, bool coerce)
        {
            if (value == null) return null;
            switch (value.ValueType)
            {
                case PrimitiveValueType.Empty: return null;
                case PrimitiveValueType.Number: return value.GetNumber(context, coerce);
                case PrimitiveValueType.Text: return value.GetText(context, coerce);
                case PrimitiveValueType.Logical: return value.GetLogical(context, coerce);
                case PrimitiveValueType.Error: return value.GetError(context);
                case PrimitiveValueType.Date: return value.GetDate(context, coerce);
                case PrimitiveValueType.Time: return value.GetTime(context, coerce);
                default: return value.GetObject(context, coerce);
            }
        }
    }
}
