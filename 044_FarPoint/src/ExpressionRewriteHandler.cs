/*
 * Maps an Expression at a given row and column to a returned Expression; IExpressionRewriter holds
 * one.
 */
using FarPoint.CalcEngine;

internal delegate Expression ExpressionRewriteHandler(Expression expression, int row, int column);
