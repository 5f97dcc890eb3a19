/*
 * Contract that converts formula text to calculation expressions at a given cell, and back again.
 */
using FarPoint.CalcEngine;

internal interface IFormulaParser
{
    Expression ParseFormula(int row, int column, string formula);

    string UnparseFormula(int row, int column, Expression expression);
}
