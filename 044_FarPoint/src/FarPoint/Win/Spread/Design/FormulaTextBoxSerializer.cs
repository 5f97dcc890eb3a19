/*
 * Extends the designer code generated for a FormulaTextBox. It first lets the serializer
 * registered for FormulaTextBox's base type emit the usual statements. Then, when that result is a
 * statement collection and the box has a Spread set, it appends a comment and an Attach(spread)
 * call on the box's reference. That reference comes from the manager's expression table; failing
 * that, it is built as this.<name> and stored so later lookups reuse it.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Design
{
    internal class FormulaTextBoxSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(FormulaTextBox).BaseType, typeof(CodeDomSerializer));

            // Serialize using base serializer
            object output = baseSerializer.Serialize(manager, value);

            // Add additional code DOM
            if (output is CodeStatementCollection && (value is FormulaTextBox))
            {
                FormulaTextBox tb = value as FormulaTextBox;
                // With no Spread set, the base output is returned unchanged, so no Attach line is
                // generated.
                if (tb.Spread != null)
                {
                    CodeStatementCollection baseStatements = (CodeStatementCollection)output;
                    CodeExpression ce = base.GetExpression(manager, value);

                    // Get reference to base objec
                    if (ce == null)
                    {
                        string name = manager.GetName(value);
                        ce = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                        base.SetExpression(manager, value, ce);
                    }

                    // Get reference to spread
                    CodeExpression spreadRef = this.SerializeToExpression(manager, tb.Spread);
                    CodeMethodInvokeExpression attachExpression = new CodeMethodInvokeExpression(ce, "Attach", spreadRef);
                    baseStatements.Add(new CodeCommentStatement("Attach " + GetUniqueName(manager, value) + " to " + GetUniqueName(manager, tb.Spread)));
                    baseStatements.Add(attachExpression);
                }
            }
            return output;
        }
    }
}
