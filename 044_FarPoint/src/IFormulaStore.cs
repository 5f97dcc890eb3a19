/*
 * Declares getting and setting a formula by index, a formula count, and a restricted-condition
 * lookup.
 */
using FarPoint.Win.Spread.Model;

internal interface IFormulaStore
{
    // Methods
    string GetFormula(int nRowIndex);
    FormulaRestrictedCondition GetRestrictions();
    void SetFormula(int nRowIndex, string strNewFormula);

    // Properties
    int FormulaCount { get; }
}
