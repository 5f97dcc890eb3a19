/*
 * Writes designer code for a DoubleCollectionCollection. Each inner DoubleCollection becomes a
 * uniquely named local variable built with its parameterless constructor and filled by that
 * collection's own serializer. Each local is then added to the outer collection with an Add call.
 * An empty or mismatched value yields an empty statement list.
 */
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Resources;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    public class DoubleCollectionCollectionCodeDomSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            
            DoubleCollectionCollection instance = value as DoubleCollectionCollection;
            // With a count of zero nothing is emitted, so an empty outer collection leaves no code
            // behind.
            if(instance != null && instance.Count > 0)
            {
                CodeExpression expression = GetExpression(manager, value);
                foreach (DoubleCollection collection in instance)
                {
                    string text = base.GetUniqueName(manager, collection);
                    // GetUniqueName gives each inner collection its own variable name. Two inner
                    // collections give two declarations and, later, two Add calls.
                    CodeStatement codestatement = new CodeVariableDeclarationStatement(typeof(DoubleCollection), text, new CodeObjectCreateExpression(typeof(DoubleCollection), new CodeExpression[0]));
                    CodeVariableReferenceExpression leftValue = new CodeVariableReferenceExpression(text);
                    statements.Add(codestatement);
                    if (collection.Count > 0)
                    {
                        // Pushing this context makes the inner serializer write its items against
                        // the local variable rather than the outer collection. The Pop right after
                        // keeps the context stack balanced for later serializers.
                        ExpressionContext expressionContext = new ExpressionContext(leftValue, typeof(DoubleCollection), value, collection);
                        manager.Context.Push(expressionContext);
                        CodeStatementCollection codestatementcollection = base.GetSerializer(manager, collection).Serialize(manager, collection) as CodeStatementCollection;
                        manager.Context.Pop();
                        foreach (CodeStatement item in codestatementcollection)
                        {
                            statements.Add(item);
                        }
                    }
                    // Add is emitted after the items, so each local is complete before it joins
                    // the outer collection.
                    CodeMethodInvokeExpression codemethodinvokeexpression = new CodeMethodInvokeExpression(expression, "Add", new CodeExpression[] { leftValue });
                    statements.Add(codemethodinvokeexpression);
                }
            }
            return statements;
        }
    }
}
