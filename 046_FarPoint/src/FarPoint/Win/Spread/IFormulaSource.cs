using System;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object holding formulas by index (the values of a rule), and the limits its formulas have.
    /// </summary>
    internal interface IFormulaSource
    {
        int FormulaCount { get; }

        string GetFormula(int index);

        void SetFormula(int index, string formula);

        FormulaRestrictedCondition GetRestrictions();
    }
}
