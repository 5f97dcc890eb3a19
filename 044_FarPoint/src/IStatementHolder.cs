/*
 * Exposes a settable CodeDom CodeStatement, the statement counterpart of IExpressionHolder.
 */
using System.CodeDom;

internal interface IStatementHolder
{
    System.CodeDom.CodeStatement Statement { get; set; }
}
