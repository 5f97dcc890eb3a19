/*
 * Rebuilds a TableView from designer code, then applies column settings from the same statements.
 * After base deserialization creates the instance, every assignment is scanned for a target of the
 * form variable.TableColumns[index].Property. The variable must resolve in the manager to that
 * same TableView, and the index must be an int or string literal. For each such statement, one of
 * the column's cell styles, style names, formulas or its total label is set from the right-hand
 * side. Statements of any other shape are left alone.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
    internal class TableViewCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object instance = null;

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // Only a statement collection is accepted; a null manager or any other code object
            // raises an argument exception.
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }

            CodeStatementCollection statements = (CodeStatementCollection)codeObject;
            // Base deserialization runs first, so the instance exists before the column statements
            // are examined again.
            instance = base.Deserialize(manager, codeObject);
            TableView tableView = instance as TableView;
            // A result that is not a TableView ends the work with null, even if the base created
            // some other object.
            if (tableView == null)
            {
                return null;
            }

            int i = 0, iLen = statements.Count;
            // The collection is only read, so the count taken before the loop stays valid.
            while (i < iLen)
            {
                CodeStatement st = statements[i];
                if (st is CodeAssignStatement)
                {
                    CodeAssignStatement assign = st as CodeAssignStatement;
                    // The target must be a property on an indexer result, for example
                    // table1.TableColumns[2].TotalLabel.
                    if (assign != null && assign.Left is CodePropertyReferenceExpression)
                    {
                        CodePropertyReferenceExpression left = (CodePropertyReferenceExpression)assign.Left;
                        if (left.TargetObject is CodeArrayIndexerExpression)
                        {
                            CodeArrayIndexerExpression indexer = (CodeArrayIndexerExpression)left.TargetObject;
                            // Exactly one literal index is required; an index given by a variable
                            // or another expression does not match.
                            if (indexer.TargetObject is CodePropertyReferenceExpression &&
                               indexer.Indices.Count == 1 &&
                               indexer.Indices[0] is CodePrimitiveExpression)
                            {
                                CodePrimitiveExpression primitive = (CodePrimitiveExpression)indexer.Indices[0];
                                CodePropertyReferenceExpression propRef = (CodePropertyReferenceExpression)indexer.TargetObject;
                                // The collection property must be named TableColumns and hang
                                // directly off a local variable, so a field reference such as
                                // this.table1.TableColumns[0] does not match.
                                if (propRef.PropertyName == "TableColumns" && propRef.TargetObject is CodeVariableReferenceExpression)
                                {
                                    CodeVariableReferenceExpression variableRef = (CodeVariableReferenceExpression)propRef.TargetObject;
                                    // Matching by instance rather than by name means statements
                                    // for another table in the same collection are skipped.
                                    if (manager.GetInstance(variableRef.VariableName) == tableView)
                                    {
                                        TableViewColumn tcol = null;
                                        // An int picks the column by position and a string picks
                                        // it by name. A lookup that yields null skips the
                                        // statement, and any other literal type leaves tcol null.
                                        if (primitive.Value is int)
                                        {
                                            tcol = tableView.TableColumns[(int)primitive.Value];
                                        }
                                        else if (primitive.Value is string)
                                        {
                                            tcol = tableView.TableColumns[(string)primitive.Value];
                                        }
                                        if (tcol != null)
                                        {
                                            // Property names not listed here fall through without
                                            // effect.
                                            switch (left.PropertyName)
                                            {
                                                case "DataCellStyle":
                                                case "HeaderCellStyle":
                                                case "TotalCellStyle":
                                                    // Styles must come from a named variable that the
                                                    // manager resolves by name; anything missing or not
                                                    // a StyleInfo is ignored.
                                                    if (assign.Right is CodeVariableReferenceExpression)
                                                    {
                                                        CodeVariableReferenceExpression variableStyleRef = (CodeVariableReferenceExpression)assign.Right;
                                                        // For example,
                                                        // table1.TableColumns[1].HeaderCellStyle = style2
                                                        // assigns the StyleInfo known as style2 to column
                                                        // 1's HeaderCellStyle.
                                                        StyleInfo style = manager.GetInstance(variableStyleRef.VariableName) as StyleInfo;
                                                        if (style != null)
                                                        {
                                                            // The property name from the case decides which of
                                                            // the three styles receives the value, and
                                                            // TotalCellStyle takes the remaining case.
                                                            if (left.PropertyName == "DataCellStyle")
                                                            {
                                                                tcol.DataCellStyle = style;
                                                            }
                                                            else if (left.PropertyName == "HeaderCellStyle")
                                                            {
                                                                tcol.HeaderCellStyle = style;
                                                            }
                                                            else
                                                            {
                                                                tcol.TotalCellStyle = style;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "DataCellStyleName":
                                                case "HeaderCellStyleName":
                                                case "TotalCellStyleName":
                                                    // Style names, formulas and the label must be string
                                                    // literals; null or empty strings are skipped, so
                                                    // these statements never clear an existing value.
                                                    if (assign.Right is CodePrimitiveExpression)
                                                    {
                                                        CodePrimitiveExpression primitiveStyle = (CodePrimitiveExpression)assign.Right;
                                                        string styleName = primitiveStyle.Value as string;
                                                        if (!String.IsNullOrEmpty(styleName))
                                                        {
                                                            if (left.PropertyName == "DataCellStyleName")
                                                            {
                                                                tcol.DataCellStyleName = styleName;
                                                            }
                                                            else if (left.PropertyName == "HeaderCellStyleName")
                                                            {
                                                                tcol.HeaderCellStyleName = styleName;
                                                            }
                                                            else
                                                            {
                                                                tcol.TotalCellStyleName = styleName;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "DataFormula":
                                                case "TotalFormula":
                                                    // If table1.TableColumns["Qty"].TotalFormula is
                                                    // assigned a non-empty string, the Qty column's
                                                    // TotalFormula receives that text; DataFormula works
                                                    // the same way.
                                                    if (assign.Right is CodePrimitiveExpression)
                                                    {
                                                        CodePrimitiveExpression primitiveFormula = (CodePrimitiveExpression)assign.Right;
                                                        string formula = primitiveFormula.Value as string;
                                                        if (!String.IsNullOrEmpty(formula))
                                                        {
                                                            if (left.PropertyName == "DataFormula")
                                                            {
                                                                tcol.DataFormula = formula;
                                                            }
                                                            else
                                                            {
                                                                tcol.TotalFormula = formula;
                                                            }

                                                        }
                                                    }
                                                    break;
                                                case "TotalLabel":
                                                    // TotalLabel follows the same rule:
                                                    // table1.TableColumns[0].TotalLabel = "Total" sets
                                                    // column 0's label to Total, while an empty string
                                                    // leaves the label as it was.
                                                    if (assign.Right is CodePrimitiveExpression)
                                                    {
                                                        CodePrimitiveExpression primitiveLabel = (CodePrimitiveExpression)assign.Right;
                                                        string label = primitiveLabel.Value as string;
                                                        if (!String.IsNullOrEmpty(label))
                                                        {
                                                            tcol.TotalLabel = label;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Every statement is visited once, in order, so a later assignment to the same
                // column property overrides an earlier one.
                i++;
            }

            // The returned object is the same TableView the base produced, now with the matched
            // column settings applied.
            return instance;
        }
    }
}
