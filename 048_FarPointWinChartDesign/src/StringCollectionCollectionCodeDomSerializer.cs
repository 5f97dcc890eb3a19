/*
 * Writes designer code for an unbound StringCollectionCollection. Each StringCollectionItem
 * becomes a uniquely named local variable, filled by its own serializer, and then added to the
 * outer collection. A collection with a DataSource is handed in full to the serializer for the
 * base type of the value's runtime type, so its items are not written one by one.
 */
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Resources;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    public class StringCollectionCollectionCodeDomSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            
            StringCollectionCollection instance = value as StringCollectionCollection;
            // Items are expanded only when no DataSource is set. A mismatched value also takes the
            // else branch.
            if(instance != null && instance.DataSource == null)
            {
                CodeExpression expression = GetExpression(manager, value);
                foreach (StringCollectionItem collection in instance)
                {
                    // GetUniqueName keeps each item's variable distinct. Three items give three
                    // declarations and three Add calls.
                    string text = base.GetUniqueName(manager, collection);
                    CodeStatement codestatement = new CodeVariableDeclarationStatement(typeof(StringCollectionItem), text, new CodeObjectCreateExpression(typeof(StringCollectionItem), new CodeExpression[0]));
                    CodeVariableReferenceExpression leftValue = new CodeVariableReferenceExpression(text);
                    statements.Add(codestatement);
                    if (collection.Count > 0)
                    {
                        // The pushed context points the inner serializer at the local variable.
                        // Pop must follow so the context stack stays balanced.
                        ExpressionContext expressionContext = new ExpressionContext(leftValue, typeof(StringCollectionItem), value, collection);
                        manager.Context.Push(expressionContext);
                        CodeStatementCollection codestatementcollection = base.GetSerializer(manager, collection).Serialize(manager, collection) as CodeStatementCollection;
                        manager.Context.Pop();
                        foreach (CodeStatement item in codestatementcollection)
                        {
                            statements.Add(item);
                        }
                    }
                    // Add is emitted after the item's contents are written, so each local is
                    // complete when it is added.
                    CodeMethodInvokeExpression codemethodinvokeexpression = new CodeMethodInvokeExpression(expression, "Add", new CodeExpression[] { leftValue });
                    statements.Add(codemethodinvokeexpression);
                }
                return statements;
            }
            else
            {
                // Delegating to the base type's serializer writes the value as that type would be
                // written, with none of the per-item statements above.
                CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(value.GetType().BaseType, typeof(CodeDomSerializer));
                return serializer.Serialize(manager, value);
            }
        }
    }
}
