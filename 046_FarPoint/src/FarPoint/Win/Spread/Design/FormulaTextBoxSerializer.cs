/*
 * Serializes a FormulaTextBox by first letting the serializer registered for its base type emit
 * the usual component code. When the box has a Spread, it then appends a comment and an Attach
 * call that links the box to that Spread in the generated code. The box's own expression is looked
 * up first; if none is recorded yet, a this.field reference under the component's name is created
 * and stored, so later references reuse it.
 */
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using FarPoint.Win.Spread.Design;
using System.ComponentModel.Design;
using FarPoint.Win.Spread;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Design
{
    internal class FormulaTextBoxSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer cds = (CodeDomSerializer)manager.GetSerializer(typeof(FormulaTextBox).BaseType, typeof(CodeDomSerializer));
            object codeobject = cds.Serialize(manager, value);

            // Only a statement collection can be appended to, so any other result from the base
            // serializer is returned untouched, as is a box whose Spread is null.
            if (codeobject is CodeStatementCollection && value is FormulaTextBox)
            {
                FormulaTextBox tb = (FormulaTextBox)value;
                if (tb.Spread != null)
                {
                    CodeStatementCollection statements = ((CodeStatementCollection)codeobject);
                    CodeExpression expression = base.GetExpression(manager, value);
                    if (expression == null)
                    {
                        string name = manager.GetName(value);
                        expression = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                        base.SetExpression(manager, value, expression);
                    }

                    CodeExpression spreadref = base.SerializeToExpression(manager,tb.Spread);
                    CodeExpression mi = new CodeMethodInvokeExpression(expression,"Attach",new CodeExpression[]{spreadref});
                    // The comment names both components by their unique names, so the Attach call
                    // is labelled in the generated code.
                    statements.Add(new CodeCommentStatement("Attach " + this.GetUniqueName(manager, value) + " to " + this.GetUniqueName(manager, tb.Spread)));
                    statements.Add(mi);
                }
            }

            return codeobject;

        }

    }
}
