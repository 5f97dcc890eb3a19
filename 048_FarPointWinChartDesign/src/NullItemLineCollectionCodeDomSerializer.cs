/*
 * Writes designer code for a LineCollection that may hold null slots. Each non-null line at index
 * i becomes SetLine(i, new T(...)), with T taken from the line's runtime type. NoLine takes no
 * arguments. EnhancedSolidLine takes ten arguments built from the manager's enum and Color
 * serializers plus numeric literals. SolidLine takes a color and a width. Null slots emit nothing.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;

namespace FarPoint.Win.Chart.Design
{
    public class NullItemLineCollectionCodeDomSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            
            LineCollection instance = value as LineCollection;
            if(instance != null)
            {
                CodeExpression expression = GetExpression(manager, instance);
                for (int i = 0; i < instance.Count; i++)
                {
                    Line line = instance[i];
                    // Skipping null entries keeps those slots out of the generated code, while
                    // later slots keep their own index.
                    if (line != null)
                    {
                        CodeObjectCreateExpression newValue = null;
                        if(line is NoLine)
                        {
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(line.GetType()));
                        }
                        else if(line is EnhancedSolidLine)
                        {
                            // EnhancedSolidLine is tested before SolidLine, so an object matching
                            // both tests gets the ten-argument form.
                            EnhancedSolidLine lineTemp = line as EnhancedSolidLine;
                            CodeExpression paramColor = ((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.Color) as CodeExpression;
                            CodeExpression paramDashType = ((CodeDomSerializer)manager.GetSerializer(typeof(DashType), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.DashType) as CodeExpression;
                            CodeExpression paramCompoundType = ((CodeDomSerializer)manager.GetSerializer(typeof(CompoundType), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.CompoundType) as CodeExpression;
                            CodeExpression paramBeginArrowType = ((CodeDomSerializer)manager.GetSerializer(typeof(ArrowType), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.BeginArrowType) as CodeExpression;
                            CodeExpression paramEndArrowType = ((CodeDomSerializer)manager.GetSerializer(typeof(ArrowType), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.EndArrowType) as CodeExpression;
                            CodeExpression paramCapType = ((CodeDomSerializer)manager.GetSerializer(typeof(CapType), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.CapType) as CodeExpression;
                            CodeExpression paramJoinType = ((CodeDomSerializer)manager.GetSerializer(typeof(JoinType), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.JoinType) as CodeExpression;
                            // The argument order is color, width, compound, dash, cap, join, begin
                            // arrow, end arrow, begin size, end size. This differs from the order
                            // the expressions were built in above, so any change must follow the
                            // constructor's signature. Width and the arrow sizes are written as
                            // primitive literals.
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(lineTemp.GetType()), new CodeExpression[] { paramColor, new CodePrimitiveExpression(lineTemp.Width), paramCompoundType, paramDashType, paramCapType, paramJoinType, paramBeginArrowType, paramEndArrowType, new CodePrimitiveExpression(lineTemp.BeginArrowSize), new CodePrimitiveExpression(lineTemp.EndArrowSize) });
                        }
                        else if(line is SolidLine)
                        {
                            SolidLine lineTemp = line as SolidLine;
                            CodeExpression paramColor = ((CodeDomSerializer)manager.GetSerializer(typeof(Color), typeof(CodeDomSerializer))).Serialize(manager, lineTemp.Color) as CodeExpression;
                            // SolidLine needs only the color and a literal width.
                            newValue = new CodeObjectCreateExpression(new CodeTypeReference(lineTemp.GetType()), new CodeExpression[] { paramColor, new CodePrimitiveExpression(lineTemp.Width) });
                        }
                        // The slot index is a literal, so a line at index 2 produces SetLine(2,
                        // ...).
                        CodeMethodInvokeExpression mi = new CodeMethodInvokeExpression(expression, "SetLine", new CodePrimitiveExpression(i), newValue);
                        statements.Add(mi);  
                    }
                    
                }
            }
            return statements;
        }
    }
}
