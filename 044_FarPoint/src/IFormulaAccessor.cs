/*
 * Index-based access to a count of formulas, each readable and writable, plus their restriction
 * condition.
 */
using FarPoint.Win.Spread.Model;

internal interface IFormulaAccessor
{
    int FormulaCount { get; }
    string GetFormula(int index);
    void SetFormula(int index, string formula);
    FormulaRestrictedCondition GetRestrictions();
}
