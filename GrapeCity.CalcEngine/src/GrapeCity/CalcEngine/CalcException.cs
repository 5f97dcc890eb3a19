using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>Carries an error value out of a function's computation.</summary>
    internal sealed class CalcException : Exception
    {
        internal CalcException(CalcError error) : base(CalcErrors.ToText(error)) { Error = error; }

        internal CalcError Error { get; }
    }
}
