/*
 * Writes designer code for a FillCollection that may hold null slots. Each non-null fill at index
 * i becomes one SetFill(i, new T(...)) call, where T is the fill's runtime type. The constructor
 * arguments come from the Color, GradientStyle and Image serializers the manager provides. Null
 * slots produce no statement at all.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;

namespace FarPoint.Win.Chart.Design
{
    public class NullItemFillCollectionCodeDomSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            
            FillCollection instance = value as FillCollection;
            if(instance != null)
            {
                CodeExpression expression = GetExpression(manager, instance);
                // The index is written as a literal, so a fill at position 3 becomes SetFill(3,
                // ...) and keeps its slot even when earlier slots are null.
                for (int i = 0; i < instance.Count; i++)
                {
                    Fill fill = instance[i];
                    if (fill != null)
                    {
                        CodeObjectCreateExpression newValue = null;
                        if(fill is NoFill)
                        {
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(fill.GetType()));
                        }
                        else if(fill is SolidFill)
                        {
                            SolidFill fillTemp = fill as SolidFill;
                            // A solid fill takes one argument, its Color, serialized by the
                            // manager's Color serializer.
                            CodeExpression paramColor = ((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer))).Serialize(manager, fillTemp.Color) as CodeExpression;
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(fillTemp.GetType()), new CodeExpression[] { paramColor});
                        }
                        else if (fill is GradientFill)
                        {
                            GradientFill fillTemp = fill as GradientFill;
                            // Gradient arguments are written in the order Color0, Color1, Style,
                            // which is the order the generated constructor call receives them.
                            CodeExpression param0 = ((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer))).Serialize(manager, fillTemp.Color0) as CodeExpression;
                            CodeExpression param1 = ((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer))).Serialize(manager, fillTemp.Color1) as CodeExpression;
                            CodeExpression paramStyle = ((CodeDomSerializer)manager.GetSerializer(typeof(GradientStyle), typeof(CodeDomSerializer))).Serialize(manager, fillTemp.Style) as CodeExpression;
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(fillTemp.GetType()), new CodeExpression[] { param0, param1, paramStyle});
                        }

                        else if (fill is ImageFill)
                        {
                            ImageFill fillTemp = fill as ImageFill;
                            CodeCastExpression param = ((CodeDomSerializer)manager.GetSerializer(typeof(Image), typeof(CodeDomSerializer))).Serialize(manager, fillTemp.Image) as CodeCastExpression;
                            // The Image serializer's output is used as a cast expression, and its
                            // target type is set to Image. The generated argument is therefore
                            // typed as Image for the ImageFill constructor.
                            param.TargetType = new CodeTypeReference(typeof(Image));
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(fillTemp.GetType()), new CodeExpression[] { param });
                        }
                        // Only this single call per slot is emitted, so properties set on a fill
                        // after construction are not written.
                        CodeMethodInvokeExpression mi = new CodeMethodInvokeExpression(expression, "SetFill", new CodePrimitiveExpression(i), newValue);
                        statements.Add(mi);  
                    }
                    
                }
            }
            return statements;
        }
    }
}
