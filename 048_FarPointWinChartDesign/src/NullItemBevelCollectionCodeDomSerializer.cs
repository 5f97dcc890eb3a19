using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Chart;
using System.ComponentModel.Design;
using System.CodeDom;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Codedom serializer to serialize a <see cref="BevelCollection"/> object.
    /// </summary>
    public class NullItemBevelCollectionCodeDomSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            BevelCollection col = value as BevelCollection;
            if (col != null)
            {
                // Each bevel is set by index, so nulls keep their positions as empty slots.
                CodeExpression expression = GetExpression(manager, col);
                for (int i = 0; i < col.Count; i++)
                {
                    Bevel b=col[i];
                    // Null slots get no statement and stay null after load.
                    if (b != null)
                    {

                        CodeObjectCreateExpression cay = null;
                        // Only NoBevel and CircleBevel are handled; any other bevel type leaves
                        // cay null and SetBevel receives null.
                        if (b is NoBevel)
                        {
                            cay = new CodeObjectCreateExpression(new CodeTypeReference(b.GetType()));
                        }
                        else if (b is CircleBevel)
                        {
                            // CircleBevel is rebuilt from its width and height, so other settings
                            // are not written.
                            cay = new CodeObjectCreateExpression(new CodeTypeReference(b.GetType()), new CodePrimitiveExpression(b.Width), new CodePrimitiveExpression(b.Height));
                        }
                        CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(expression, "SetBevel", new CodePrimitiveExpression(i), cay);
                        statements.Add(invoke);
                    }
                }
            }
            return statements;
        }
        
    }
}
