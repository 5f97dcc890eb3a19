/*
 * Writes designer code for a MarkerCollection that may hold null slots. Each NoMarker or
 * BuiltinMarker at index i becomes SetMarker(i, new T(...)). A BuiltinMarker is rebuilt from its
 * shape and size. Null slots are skipped.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;

namespace FarPoint.Win.Chart.Design
{
    public class NullItemMarkerCollectionCodeDomSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            
            MarkerCollection instance = value as MarkerCollection;
            if(instance != null)
            {
                CodeExpression expression = GetExpression(manager, instance);
                for (int i = 0; i < instance.Count; i++)
                {
                    Marker mark = instance[i];
                    // Null slots emit no statement, and the loop index still advances, so later
                    // markers keep their positions.
                    if (mark != null)
                    {
                        CodeObjectCreateExpression newValue = null;
                        if(mark is NoMarker)
                        {
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(mark.GetType()));
                        }
                        else if(mark is BuiltinMarker)
                        {
                            BuiltinMarker lineTemp = mark as BuiltinMarker;
                            // The shape is written as a reference to the MarkerShape field named
                            // by Shape.ToString(), and the size as a literal. Shape N with size 7
                            // yields new BuiltinMarker(MarkerShape.N, 7).
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(lineTemp.GetType()), new CodeExpression[] { new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(new CodeTypeReference(typeof(MarkerShape))), lineTemp.Shape.ToString()), new CodePrimitiveExpression(lineTemp.Size) });
                        }
                        // One SetMarker call is emitted per non-null slot.
                        CodeMethodInvokeExpression mi = new CodeMethodInvokeExpression(expression, "SetMarker", new CodePrimitiveExpression(i), newValue);
                        statements.Add(mi);
                    }

                }
            }
            return statements;
        }
    }
}
