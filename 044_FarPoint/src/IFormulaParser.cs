/*
 * Converts formula text to an Expression and back, both relative to a row and column.
 */
using FarPoint.CalcEngine;

internal interface IFormulaParser
{
    Expression ParseFormula(int row, int column, string formula);
    string UnparseFormula(int row, int column, Expression expression);
}
