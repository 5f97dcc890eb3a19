/*
 * Adds one parameterless ReloadFormula method to the inherited ISuspendFormulaParsing contract.
 */
using FarPoint.Win.Spread.Model;

internal interface IFormulaReloader : ISuspendFormulaParsing
{
    void ReloadFormula();
}
