/*
 * Exposes a settable CodeDom CodeExpression, a code-generation object model node.
 */
using System.CodeDom;

internal interface IExpressionHolder
{
    System.CodeDom.CodeExpression Expression { get; set; }
}
