/*
 * Implements the spreadsheet EURO function, which takes exactly one argument, reads it as text and
 * looks up a fixed conversion rate for a three-letter code through GetLegacyCurrencyEuroRate. The
 * lookup returns -1.0 for an unknown code, and Evaluate turns that into a #VALUE! error; otherwise
 * the rate becomes the result. Serialization carries no state, so a deserialized instance equals a
 * freshly constructed one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Calculate the Euro value to/from country currency.
    /// </summary>
    [Serializable]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class EuroFunction : Function, ISerializable
    {
        /// <summary>
        /// The calculation with this function.
        /// </summary>
        public EuroFunction()
            : base("EURO", 1, 1, FunctionAttributes.ExcelFunction | FunctionAttributes.EndUserFunction | FunctionAttributes.PenetrableFunction)
        {
        }

        /// <summary>
        /// Deserialization reads nothing from info; chaining to the public constructor restores the
        /// name, the one-argument limits and the attributes.
        /// </summary>
        internal EuroFunction(SerializationInfo info, StreamingContext context)
            : this()
        {
        }

        /// <summary>
        /// The method for the calculation procedure of the EURO function.
        /// </summary>
        /// <param name="arguments">An input value for the calculation for EURO function.</param>
        /// <param name="result">The result of the calculation to the country currency with an Euro value.</param> 
        protected override void Evaluate(IArguments arguments, IValue result)
        {
            IEvaluationContext context = arguments.EvaluationContext;

            // The base constructor allows exactly one argument, so index 0 always exists, and its
            // text is the code to look up.
            string strCur = ((IReadonlyPrimitiveValue)arguments[0]).GetText(context, true);

            double value;

            // Six places leaves every table rate unchanged because none has more than six
            // decimals; for example 0.787564 stays 0.787564.
            value = GetLegacyCurrencyEuroRate(strCur, 6);

            // The lookup signals an unknown code with -1.0, so any negative value becomes #VALUE!,
            // while every table rate is positive and passes.
            if (value >= 0.0)
                ((IPrimitiveValue)result).SetValue(context, value);
            else
                ((IPrimitiveValue)result).SetValue(CalcError.Value);
        }

        internal static double GetLegacyCurrencyEuroRate(string strUnit, int places)
        {
            // Null or empty input is rejected here, before strUnit[0] is read, which would throw
            // on an empty string.
            if (string.IsNullOrEmpty(strUnit))
                return -1.0;

            // The first character only picks which codes to try; the comparisons are
            // case-sensitive, so lowercase codes fall through to -1.0.
            switch (strUnit[0])
            {
                case 'A':
                    // Only the first three characters are compared, so "ATSX" also matches, while
                    // a shorter text such as "AT" fails.
                    if (String.Compare("ATS", 0, strUnit, 0, 3) == 0) return Math.Round(13.7603, places);
                    break;
                case 'B':
                    if (String.Compare("BEF", 0, strUnit, 0, 3) == 0) return Math.Round(40.3399, places);
                    break;
                case 'D':
                    if (String.Compare("DEM", 0, strUnit, 0, 3) == 0) return Math.Round(1.95583, places);
                    break;
                case 'E':
                    if (String.Compare("ESP", 0, strUnit, 0, 3) == 0) return Math.Round(166.386, places);
                    if (String.Compare("EUR", 0, strUnit, 0, 3) == 0) return Math.Round(1.0, places);
                    break;
                case 'F':
                    if (String.Compare("FIM", 0, strUnit, 0, 3) == 0) return Math.Round(5.94573, places);
                    if (String.Compare("FRF", 0, strUnit, 0, 3) == 0) return Math.Round(6.55957, places);
                    break;
                case 'G':
                    if (String.Compare("GRD", 0, strUnit, 0, 3) == 0) return Math.Round(340.750, places);
                    break;
                case 'I':
                    if (String.Compare("IEP", 0, strUnit, 0, 3) == 0) return Math.Round(0.787564, places);
                    if (String.Compare("ITL", 0, strUnit, 0, 3) == 0) return Math.Round(1936.27, places);
                    break;
                case 'L':
                    // Either code gives the same rate as BEF.
                    if (String.Compare("LUX", 0, strUnit, 0, 3) == 0 || String.Compare("LUF", 0, strUnit, 0, 3) == 0) return Math.Round(40.3399, places);
                    break;
                case 'N':
                    if (String.Compare("NLG", 0, strUnit, 0, 3) == 0) return Math.Round(2.20371, places);
                    break;
                case 'P':
                    if (String.Compare("PTE", 0, strUnit, 0, 3) == 0) return Math.Round(200.482, places);
                    break;
            }

            // Reached for any code missing from the table, including one whose first letter has a
            // case but whose code does not match.
            return -1.0;
        }

        /// <summary>
        /// Writes nothing, which matches the serialization constructor reading nothing.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
