using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.CodeDom;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Writes each alternating row's properties through element.Get(i), then sets Count when it
    /// differs from 2.
    /// </summary>
    internal class AlternatingRowsCodeDomSerializer : CodeDomSerializer
    {
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };
        private static Attribute[] runTimeProperties = new Attribute[] { new DesignOnlyAttribute(false) };

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return null;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            AlternatingRows alternatingRows;
            AlternatingRow alternatingRow;
            CodeStatementCollection statements = null;
            CodeExpression element;
            CodeExpression target;
            Assembly runtimeAssembly = typeof(CodeDomSerializer).Assembly;
            object setDesignTimeExpression;
            int initCount = 0;

            if (!(value is AlternatingRows))
            {
                throw new ArgumentException(DesignTime.ExceptionStrings.RalraNo_AlternatingRowsExpected, "value");
            }

            alternatingRows = (AlternatingRows)value;
            object parent = alternatingRows.Parent;

            if (runtimeAssembly.GetName(false).Version.Major < 2)
            {
                // This code is on the 1.X framework.
                //
                statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
            }
            if (statements == null)
            {
                statements = new CodeStatementCollection();
            }
            else
            {
                // Remembers where this serializer's statements begin in a shared collection so
                // Count can be put ahead of them.
                initCount = statements.Count;
            }

            element = null;
            ExpressionContext cntx = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
            if (cntx != null)
            {
                element = cntx.Expression;
            }
            if (element == null)
            {
                return null;
            }

            // We know all of the serialized data in the array, so just run through each
            // and manually set it.

            for (int i = 0; i < alternatingRows.Count; i++)
            {
                alternatingRow = alternatingRows[i];

                target = new CodeMethodInvokeExpression(element, "Get", new CodeExpression[] { new CodePrimitiveExpression(i) });

                //Push the new context onto the serialization manager so our Nested serializations
                //will build off of this expression. This allows us to defer the code that makes
                //their context.
                if (runtimeAssembly.GetName(false).Version.Major < 2)
                {
                    // This code is on the 1.X framework.
                    //
                    setDesignTimeExpression = runtimeAssembly.CreateInstance(
                        "System.ComponentModel.Design.Serialization.CodeValueExpression", // 1.X
                        false,
                        BindingFlags.CreateInstance,
                        null,
                        new object[] { target, alternatingRow },
                        null,
                        null);
                    manager.Context.Push(setDesignTimeExpression);
                }
                else
                {
                    // We are on the 2.0 framework, and our runtime is
                    // 2.0.                
                    MethodInfo mi = typeof(CodeDomSerializer).GetMethod("SetExpression", 
                        BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, 
                        null,
                        new Type[] { typeof(IDesignerSerializationManager), 
                    typeof(object), typeof(CodeExpression) },
                        null);
                    if (mi != null)
                    {
                        mi.Invoke(this, new object[] { manager, alternatingRow, target });
                    }
                }

                try
                {
                    base.SerializeProperties(manager, statements, alternatingRow, runTimeProperties);
                }
                finally
                {
                    //Pop our design time expression context off the stack. We do this
                    //so that the nested serializer can push their context expression.
                    if (runtimeAssembly.GetName(false).Version.Major < 2)
                    {
                        // This code is on the 1.X framework.
                        //
                        manager.Context.Pop();
                    }
                }
            }

            // Two is treated as the count needing no code; any other count is assigned explicitly.
            if (alternatingRows.Count != 2)
            {
                // Count is inserted before the per-row statements so the rows it creates exist
                // before Get(i) is reached; if no statements were added it is appended.
                if (initCount < statements.Count)
                {
                    statements.Insert(initCount, new CodeAssignStatement(new CodePropertyReferenceExpression(element, "Count"), new CodePrimitiveExpression(alternatingRows.Count)));
                }
                else
                {
                    statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(element, "Count"), new CodePrimitiveExpression(alternatingRows.Count)));
                }

            }
            return statements;
        }
    }
}
