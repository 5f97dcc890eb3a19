/*
 * Lets an object hold a CodeDOM statement that others read and replace.
 */
using System.CodeDom;

internal interface ICodeStatementHolder
{
    CodeStatement Statement {get; set;}
}
