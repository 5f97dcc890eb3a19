/*
 * Writes a BevelCollection to designer code as one SetBevel(index, bevel) call per non-null entry,
 * so each bevel keeps its position and null slots produce no statement.
 */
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
                CodeExpression expression = GetExpression(manager, col);
                for (int i = 0; i < col.Count; i++)
                {
                    Bevel b=col[i];
                    // For a collection of CircleBevel, null and NoBevel, only indexes 0 and 2 get
                    // statements.
                    if (b != null)
                    {

                        CodeObjectCreateExpression cay = null;
                        // Only NoBevel and CircleBevel are built here; any other bevel type is
                        // serialized through the designer serialization manager.
                        if (b is NoBevel)
                        {
                            // NoBevel is written with its parameterless constructor.
                            cay = new CodeObjectCreateExpression(new CodeTypeReference(b.GetType()));
                        }
                        else if (b is CircleBevel)
                        {
                            // CircleBevel passes its Width and Height as constructor arguments; a
                            // 2 by 3 CircleBevel at index 0 gives SetBevel(0, new CircleBevel(2,
                            // 3)).
                            cay = new CodeObjectCreateExpression(new CodeTypeReference(b.GetType()), new CodePrimitiveExpression(b.Width), new CodePrimitiveExpression(b.Height));
                        }
                        CodeExpression bevelExpression = cay != null ? cay : SerializeToExpression(manager, b);
                        // The index is the loop counter, not a count of emitted statements, so
                        // skipped nulls leave gaps in the indexes.
                        CodeMethodInvokeExpression invoke = new CodeMethodInvokeExpression(expression, "SetBevel", new CodePrimitiveExpression(i), bevelExpression);
                        statements.Add(invoke);
                    }
                }
            }
            return statements;
        }
        
    }
}
