/*
 * Rewrites an Expression through a settable ExpressionRewriteHandler and exposes two settable
 * integer properties.
 */
using FarPoint.CalcEngine;

internal interface IExpressionRewriter
{
    ExpressionRewriteHandler RewriteHandler { get; set; }

    int RewriteCount { get; set; }

    int RewriteDepth { get; set; }

    Expression Rewrite(Expression expression);
}
