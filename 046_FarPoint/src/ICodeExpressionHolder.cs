/*
 * Lets an object hold a CodeDOM expression that others read and replace.
 */
using System.CodeDom;

internal interface ICodeExpressionHolder
{
    CodeExpression Expression {get; set;}
}
