/*
 * Writes a LabelArea to designer code through the serializer of its base type, then changes the
 * constructor call when Overlay is true.
 */
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using FarPoint.Win.Chart;
using System.ComponentModel.Design;

namespace FarPoint.Win.Chart.Design
{
    public class LabelAreaCodeDome : System.ComponentModel.Design.Serialization.CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // A null manager or value yields null instead of statements.
            if (manager == null || value == null)
                return null;

            LabelArea label = value as LabelArea;
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(LabelArea).BaseType, typeof(CodeDomSerializer));
            // The base Serialize method is called for all its Properties to be serialized
            CodeStatementCollection ret = baseSerializer.Serialize(manager, value) as CodeStatementCollection;

            // Only a non-empty result whose first statement declares a variable is changed; that
            // declaration's initializer becomes new FarPoint.Win.Chart.LabelArea(true).
            if (label != null && ret != null && label.Overlay==true && ret.Count > 0 && ret[0] is CodeVariableDeclarationStatement)
            {
                CodeObjectCreateExpression co = new CodeObjectCreateExpression("FarPoint.Win.Chart.LabelArea", new CodePrimitiveExpression(label.Overlay) );
                ((CodeVariableDeclarationStatement)ret[0]).InitExpression = co;
            }
                        
            return ret;
        }
    }
}
