/*
 * Generates designer code for a collection that first calls Clear on the collection's expression
 * and then adds the standard collection serializer's statements, so regenerated code starts from
 * an empty collection.
 */
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design {
    public class ClearCollectionCodeDomSerializer<T> : CollectionCodeDomSerializer {

        public override object Serialize(IDesignerSerializationManager manager, object value) {
            CodeStatementCollection statements = new CodeStatementCollection();
            if (value != null) {
                CodeExpression expression = GetExpression(manager, value);
                // Nothing at all, not even Clear, is emitted when the value is null or has no
                // expression.
                if (expression != null) {
                    CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(expression,"Clear");
                    statements.Add(invoke);
                    object code = base.Serialize(manager,value);
                    CodeStatementCollection col = code as CodeStatementCollection;
                    if (col != null) {
                        statements.AddRange(col);
                    }
                }
            }
            return statements;
        }
    }
}
