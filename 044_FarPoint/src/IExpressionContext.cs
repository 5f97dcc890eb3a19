/*
 * Contract that holds a source, row and column, and evaluates calculation-engine expressions
 * against them.
 */
using FarPoint.CalcEngine;

internal interface IExpressionContext
{
    ExpressionSource Source { get; set; }

    int Row { get; set; }

    int Column { get; set; }

    Expression Evaluate(Expression expression);
}
