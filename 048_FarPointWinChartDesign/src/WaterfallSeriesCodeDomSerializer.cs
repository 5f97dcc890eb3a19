/*
 * Serializes a WaterfallSeries through the serializer of T's base type and, when the series has
 * totals text, appends a SetTotals call carrying that text; deserializing is passed straight to
 * the same base serializer.
 */
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel;
using FarPoint.Win.Chart;

namespace FarPoint.Win.Chart.Design
{
    public class WaterfallSeriesCodeDomSerializer<T> : System.ComponentModel.Design.Serialization.CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
            object codeObject = baseSerializer.Serialize(manager, value);

            string name = manager.GetName(value);
            // Values that have no designer name, or are not a WaterfallSeries, keep the base
            // output unchanged.
            if (value is WaterfallSeries && (name != null))
            {
                InheritanceLevel inheritanceLevel = InheritanceLevel.NotInherited;
                InheritanceAttribute attr = (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
                if (attr != null)
                    inheritanceLevel = attr.InheritanceLevel;

                // Series inherited read-only get nothing added; a missing InheritanceAttribute
                // counts as not inherited.
                if (inheritanceLevel != InheritanceLevel.InheritedReadOnly)
                {
                    string strValue = (value as WaterfallSeries).GetTotalsText();
                    if (string.IsNullOrEmpty(strValue))
                        return codeObject;

                    CodeStatementCollection newStatements = null;
                    CodeExpression reference = new CodeVariableReferenceExpression(name);

                    // The call is appended only to a non-empty statement collection from the base;
                    // any other result is returned as it is.
                    if (codeObject is CodeStatementCollection && ((CodeStatementCollection)codeObject).Count > 0)
                    {

                        newStatements = (CodeStatementCollection)codeObject;

                        // Series that are inherited but writable keep only the base statements.
                        if (inheritanceLevel == InheritanceLevel.NotInherited)
                        {
                            CodeExpression[] methodParameters = {
                                                                   new CodePrimitiveExpression(strValue)
                                                               };
                            // The call targets a variable reference by the series' name; a series
                            // named waterfall1 with totals text "T" gives
                            // waterfall1.SetTotals("T").
                            CodeExpressionStatement cmis1 = new CodeExpressionStatement(new CodeMethodInvokeExpression(reference, "SetTotals", methodParameters));
                            newStatements.Add(cmis1);
                        }
                    }
                }
            }

            return codeObject;
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Resolves the same base-type serializer that Serialize uses.
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
            return baseSerializer.Deserialize(manager, codeObject);
        }
    }
}
