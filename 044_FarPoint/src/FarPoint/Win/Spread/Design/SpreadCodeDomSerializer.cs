/*
 * Turns a RalraNo spreadsheet control into CodeDom statements for the Windows Forms designer, and
 * rebuilds it from those statements when the designer loads. Serialize starts from the serializer
 * the manager registers for Control and then appends statements that serializer does not produce:
 * the context menu, the input maps, calculation features, the active sheet, status bar elements,
 * table styles and viewport splits. Some of these statements carry a second form aimed at a local
 * variable instead of the this-field. ReplaceCodeStatement swaps that second form in before
 * deserializing. A resource path instead serializes through a temporary property filter, and
 * SpreadFilterService supplies that filter.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Core;
using System.Drawing;
using FarPoint.Win.Spread;
using System.Reflection;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// CodeDom serializer for RalraNo. Used by the CodeDom deserializer when loading the generated code.
    /// </summary>
    internal class SpreadCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Walks the top-level statements and, for each expression statement whose expression is an
        /// IExpressionHolder, replaces it in place with the holder's Expression; Deserialize runs
        /// this before handing the statements to the control deserializer. Other statement kinds
        /// and nested statements are left alone.
        /// </summary>
        private void ReplaceCodeStatement(CodeStatementCollection csc)
        {
            for (int i = 0, count = csc.Count; i < count; i++)
            {
                CodeStatement cs = csc[i];
                if (cs is CodeExpressionStatement)
                {
                    CodeExpressionStatement ces = ((CodeExpressionStatement)cs);
                    if (ces.Expression is IExpressionHolder)
                    {
                        IExpressionHolder sr = (IExpressionHolder)ces.Expression;
                        ces.Expression = sr.Expression;
                    }
                }
            }
        }
        /// <summary>
        /// Decides whether two input maps hold the same bindings at every level of their Parent
        /// chains. SerializeInputMap uses this to skip maps equal to the built-in defaults.
        /// </summary>
        private bool IsEqualInputMaps(InputMap inputMap1, InputMap inputMap2)
        {
            // The same reference, including both being null, ends the comparison as equal; this is
            // also how the recursion stops once both parent chains run out together.
            if (inputMap1 == inputMap2)
            {
                return true;
            }
            // Exactly one side null means one chain is longer than the other, so the maps differ.
            if (inputMap1 == null && inputMap2 != null ||
                inputMap1 != null && inputMap2 == null)
            {
                return false;
            }

            // Equal sizes let the loop below check only the first map's keys. A key missing from
            // the second map makes Get return something unequal to the first map's entry.
            if (inputMap1.Size != inputMap2.Size)
            {
                return false;
            }

            Keystroke[] keys = inputMap1.Keys();
            if (keys != null && keys.Length > 0)
            {
                for (int i = 0, count = keys.Length; i < count; i++)
                {
                    Keystroke keys2 = keys[i];
                    object obj1 = inputMap1.Get(keys2);
                    object obj2 = inputMap2.Get(keys2);
                    // Action names stored as strings are compared by value, because two maps can
                    // hold equal strings that are different instances; any other stored object
                    // must be the same reference to count as equal.
                    if (obj1 is string && obj2 is string)
                    {
                        if (!obj1.Equals(obj2))
                        {
                            return false;
                        }
                    }
                    else if (obj1 != obj2)
                    {
                        return false;
                    }
                }
            }

            // With this level equal, the result depends on the parents. For example, a map whose
            // parent is the built-in parent compares equal only if both parents also match down to
            // their own null parents.
            return IsEqualInputMaps(inputMap1.Parent, inputMap2.Parent);
        }

        /// <summary>
        /// Emits the statements that recreate one input map of the view. The two flags pick the
        /// child-has-focus or shape-has-focus map; otherwise the map for the given mode and
        /// operation is used. A map set to null emits a Set call with null. A map that differs from
        /// its built-in counterpart is rebuilt level by level and then set. A map equal to the
        /// built-in emits nothing.
        /// </summary>
        private void SerializeInputMap(IDesignerSerializationManager manager, SpreadView spreadView, string spreadName,
            CodeStatementCollection codeStatements, CodeExpression spreadRef, CodeExpression spreadRef2,
            bool isWhenChildHasFocus, bool isWhenShapeHasFocus,
            InputMapMode imm, OperationMode opm)
        {
            InputMap inputMap = null;
            InputMap inputMapBuildIn = null;
            string varName = null;
            CodeExpression exprImm = null;
            CodeExpression exprOpm = null;
            // The child-focus flag is tested first, so it wins if both flags are passed as true;
            // imm and opm only matter in the last branch.
            if (isWhenChildHasFocus)
            {
                inputMap = spreadView.GetInputMapWhenChildHasFocus();
                inputMapBuildIn = spreadView.GetInputMapBuildInWhenChildHasFocus();
                varName = spreadName + "_InputMapWhenChildHasFocus";
            }
            else if (isWhenShapeHasFocus)
            {
                inputMap = spreadView.GetInputMapWhenShapeHasFocus();
                inputMapBuildIn = spreadView.GetInputMapBuildInWhenShapeHasFocus();
                varName = spreadName + "_InputMapWhenShapeHasFocus";
            }
            else
            {
                inputMap = spreadView.GetInputMap(imm, opm);
                inputMapBuildIn = spreadView.GetInputMapBuildIn(FarPoint.Win.Spread.SpreadView.SetInputMapOption.Default, imm, opm);
                // The variable name joins the enum names, e.g. "ralraNo1_InputMap" +
                // "WhenFocused" + "Normal". This keeps each mode/operation pair's variable unique
                // within one method.
                varName = spreadName + "_InputMap" + imm.ToString() + opm.ToString();
                // Only the default branch needs the mode and operation as code arguments, so
                // exprImm and exprOpm stay null for the two focus variants, which never read them.
                exprImm = this.SerializeToExpression(manager, imm);
                exprOpm = this.SerializeToExpression(manager, opm);
            }

            // A null map is written out explicitly so that loading the code clears the map rather
            // than leaving the built-in one in place.
            if (inputMap == null)
            {
                MethodInvokeWithTarget csr;
                if (isWhenChildHasFocus)
                {
                    // The statement targets the this-field, and its Expression holds the same call
                    // on the local variable reference; Deserialize later swaps the expression in
                    // through ReplaceCodeStatement.
                    csr = new MethodInvokeWithTarget(spreadRef, "SetInputMapWhenChildHasFocus", new CodeExpression[] { new CodePrimitiveExpression(null) });
                    csr.Expression = new CodeMethodInvokeExpression(spreadRef2, "SetInputMapWhenChildHasFocus", new CodeExpression[] { new CodePrimitiveExpression(null) });
                }
                else if (isWhenShapeHasFocus)
                {
                    csr = new MethodInvokeWithTarget(spreadRef, "SetInputMapWhenShapeHasFocus", new CodeExpression[] { new CodePrimitiveExpression(null) });
                    csr.Expression = new CodeMethodInvokeExpression(spreadRef2, "SetInputMapWhenShapeHasFocus", new CodeExpression[] { new CodePrimitiveExpression(null) });
                }
                else
                {
                    // Both forms of the call share one argument array, ending with a null map.
                    CodeExpression[] args = new CodeExpression[] { exprImm, exprOpm, new CodePrimitiveExpression(null) };
                    csr = new MethodInvokeWithTarget(spreadRef, "SetInputMap", args);
                    csr.Expression = new CodeMethodInvokeExpression(spreadRef2, "SetInputMap", args);
                }
                codeStatements.Add(csr);
            }
            else
            {
                CodeVariableDeclarationStatement varStmt = new CodeVariableDeclarationStatement(new CodeTypeReference(typeof(InputMap)), varName);
                CodeVariableReferenceExpression varRef = new CodeVariableReferenceExpression(varName);
                // Only maps that differ from the built-in one are written, which keeps default key
                // bindings out of the generated code.
                bool isEqualBuildin = IsEqualInputMaps(inputMap, inputMapBuildIn);
                if (!isEqualBuildin)
                {
                    // The local declaration must come before the assignments that follow, since
                    // they all go through this variable name.
                    codeStatements.Add(varStmt);
                    CodeObjectCreateExpression creator = new CodeObjectCreateExpression(typeof(InputMap));
                    // The top map is assigned a new InputMap and filled with Put calls, and every
                    // parent level below reuses the same constructor expression.
                    SerializeInputMap(manager, codeStatements, inputMap, varRef, creator);
                    InputMap inputMapTemp = inputMap.Parent;
                    CodeExpression varRefTemp = varRef;
                    // Each parent level is reached through a longer property path. A map with two
                    // parents produces assignments to var, var.Parent and var.Parent.Parent in
                    // that order, so every level exists before its own Put calls run.
                    while (inputMapTemp != null)
                    {
                        varRefTemp = new CodePropertyReferenceExpression(varRefTemp, "Parent");
                        SerializeInputMap(manager, codeStatements, inputMapTemp, varRefTemp, creator);
                        inputMapTemp = inputMapTemp.Parent;
                    }

                    // The Set call comes only after the whole chain has been built, so the control
                    // receives the finished map.
                    MethodInvokeWithTarget csr;
                    if (isWhenChildHasFocus)
                    {
                        csr = new MethodInvokeWithTarget(spreadRef, "SetInputMapWhenChildHasFocus", new CodeExpression[] { varRef });
                        csr.Expression = new CodeMethodInvokeExpression(spreadRef2, "SetInputMapWhenChildHasFocus", new CodeExpression[] { varRef });
                        codeStatements.Add(csr);
                    }
                    else if (isWhenShapeHasFocus)
                    {
                        csr = new MethodInvokeWithTarget(spreadRef, "SetInputMapWhenShapeHasFocus", new CodeExpression[] { varRef });
                        csr.Expression = new CodeMethodInvokeExpression(spreadRef2, "SetInputMapWhenShapeHasFocus", new CodeExpression[] { varRef });
                        codeStatements.Add(csr);
                    }
                    else
                    {
                        CodeExpression[] args = new CodeExpression[] { exprImm, exprOpm, varRef };
                        csr = new MethodInvokeWithTarget(spreadRef, "SetInputMap", args);
                        csr.Expression = new CodeMethodInvokeExpression(spreadRef2, "SetInputMap", args);
                        codeStatements.Add(csr);
                    }
                }
                
            }                
        }
      
        /// <summary>
        /// Collects input-map statements for the root workbook view: one for every pair of
        /// InputMapMode and OperationMode values, followed by the child-focus and shape-focus maps.
        /// A value that is not a SpreadView yields an empty collection.
        /// </summary>
        private object InputMapSerialize(IDesignerSerializationManager manager, object value, CodeExpression spreadRef, CodeExpression spreadRef2)
        {
            CodeStatementCollection codeStatements = new CodeStatementCollection();
            SpreadView spreadView = value as SpreadView;
            if (spreadView != null)
            {                   
                // The variable names are built from the owning control's designer name, so they
                // line up with the names used elsewhere in the generated method.
                string spreadName = manager.GetName(spreadView.Owner);
                foreach (InputMapMode imm in Enum.GetValues(typeof(InputMapMode)))
                {
                    foreach (OperationMode opm in Enum.GetValues(typeof(OperationMode)))
                    {
                        SerializeInputMap(manager, spreadView, spreadName, codeStatements, spreadRef, spreadRef2, false, false, imm, opm);
                    }
                }

                // The mode and operation passed here are placeholders; with a focus flag set,
                // SerializeInputMap reads neither of them.
                SerializeInputMap(manager, spreadView, spreadName, codeStatements, spreadRef, spreadRef2, true, false, InputMapMode.WhenFocused, OperationMode.Normal);
                SerializeInputMap(manager, spreadView, spreadName, codeStatements, spreadRef, spreadRef2, false, true, InputMapMode.WhenFocused, OperationMode.Normal);
            }
            return codeStatements;
        }

        /// <summary>
        /// Builds a CalcFeatures value as an OR of named enum fields cast back to the enum type.
        /// For example, a value with two named flags set becomes (CalcFeatures)(CalcFeatures.X |
        /// CalcFeatures.Y) in the order Enum.GetValues returns them. A value with no named flag set
        /// returns null, so no assignment is emitted.
        /// </summary>
        private CodeExpression SerializeEnum(IDesignerSerializationManager manager, CalcFeatures value)
        {
            CodeExpression expr = null;
            Type type = value.GetType();
            CodeTypeReferenceExpression enumRef = new CodeTypeReferenceExpression(value.GetType());
            TypeConverter converter = new EnumConverter(value.GetType());
            Dictionary<string, string> checkValue = new Dictionary<string, string>();
            foreach (Enum _enum in Enum.GetValues(type))
            {
                string enumValue = _enum.ToString();
                // The zero member is skipped because every value would report it as present. Names
                // already used are skipped so that members sharing a name are not OR'ed in twice.
                if ((CalcFeatures)_enum != 0 && !checkValue.ContainsKey(enumValue))
                {
                    // HasFlag is true when all bits of the member are set, so a combined member
                    // whose bits are all present in the value is added alongside its parts.
                    if (value.HasFlag(_enum))
                    {
                        checkValue.Add(enumValue, enumValue);
                        CodeExpression field = !string.IsNullOrEmpty(enumValue) ?
                               new CodeFieldReferenceExpression(enumRef, enumValue) :
                                   null;

                        if (field != null)
                        {
                            if (expr == null)
                            {
                                expr = field;
                            }
                            else
                            {
                                expr = new CodeBinaryOperatorExpression(expr, CodeBinaryOperatorType.BitwiseOr, field);
                            }
                        }
                    }                 
                }
            }
            // The cast keeps the generated expression typed as the enum, because it is assigned
            // straight to an enum property.
            if(expr != null)
            {
                expr = new CodeCastExpression(value.GetType(), expr);
            }
            return expr;
        }

        /// <summary>
        /// Produces the two arguments of an InputMap.Put call: a new Keystroke expression and the
        /// bound value. SerializeInputMap calls this once per key.
        /// </summary>
        private CodeExpression[] GetParams(IDesignerSerializationManager manager, Keystroke key, object value)
        {
            CodeExpression[] expr = null;
            Keys keyCode =key.KeyCode;
            Keys keyModifiers =key.Modifiers;
            char keyChar = key.KeyChar;
            // A keystroke with a character uses the single-character Keystroke constructor; one
            // whose character is zero is written with its key code and modifiers instead.
            if (keyChar != (char)0)
            {
                expr = new CodeExpression[] { new CodePrimitiveExpression(keyChar)};
            }
            else
            {
                CodeExpression param1 = this.SerializeToExpression(manager, keyCode);
                CodeExpression param2 =this.SerializeToExpression(manager, keyModifiers);
                expr = new CodeExpression[] {param1, param2 };
            }                        
            CodeObjectCreateExpression paramValue = new CodeObjectCreateExpression(typeof(Keystroke), expr);
            CodeExpression exprValue;

            // String values that name a public static field of SpreadActions are written as a
            // reference to that field rather than as a literal string.
            if (value is string)
            {
                // The lookup is case-sensitive by name. A string matching no field falls through
                // to the general expression serializer.
                FieldInfo fieldInfo = typeof(SpreadActions).GetField((string)value, BindingFlags.Public | BindingFlags.Static);
                if (fieldInfo != null)
                {
                    exprValue = (new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(new CodeTypeReference(typeof(SpreadActions))), fieldInfo.Name));
                }
                else
                {
                    exprValue = this.SerializeToExpression(manager, value);
                }
            }
            else
            {
                exprValue = this.SerializeToExpression(manager, value);
            }
            // The expression array is reused for the result: element 0 is the keystroke and
            // element 1 is the value, matching Put(keystroke, value).
            expr = new CodeExpression[] { paramValue, exprValue };            
            return expr;
        }

        /// <summary>
        /// Writes one level of an input map: an assignment of a new InputMap to the given target
        /// expression, followed by one Put call per key. A map with no keys produces just the
        /// assignment.
        /// </summary>
        private void SerializeInputMap(IDesignerSerializationManager manager,CodeStatementCollection codeStatements, InputMap inputMap, CodeExpression inputMapVar, CodeObjectCreateExpression constructor)
        {
            // The assignment comes first so the Put calls below operate on a fresh, empty map.
            codeStatements.Add(new CodeAssignStatement(inputMapVar, constructor));
            Keystroke[] keys = inputMap.Keys();
            if (keys != null && keys.Length > 0)
            {
                for (int i = 0, count = keys.Length; i < count; i++)
                {
                    Keystroke key = keys[i];                                        
                    // Each key's current binding is read from this level only, so parent bindings
                    // are written when the parent level is serialized.
                    CodeMethodInvokeExpression method = new CodeMethodInvokeExpression(inputMapVar, "Put", GetParams(manager, key, inputMap.Get(key)));
                    codeStatements.Add(method);
                }
            }
        }

        /// <summary>
        /// Called by the codedom deserializer when it loads the generated code.  This will
        /// recreate the object graph
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Rejects a null manager or anything other than a statement collection. The statements
            // are then normalized and handed to RalraNoCodeDomSerializer, and afterwards the
            // active sheet index is restored from the statements.
            object result = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }

            CodeStatementCollection statements = (CodeStatementCollection)codeObject;
            CodeDomSerializer controlSerializer = new RalraNoCodeDomSerializer();
            if (controlSerializer != null)
            {                
                // The holder expressions are replaced before deserializing, so the deserializer
                // sees the alternate call forms rather than the holder objects.
                ReplaceCodeStatement(statements);
                result = controlSerializer.Deserialize(manager, codeObject);
            }
            RalraNo ralraNo = result as RalraNo;
            if (ralraNo != null)
            {
                // The deserializing flag is cleared first, and then every assignment to an
                // ActiveSheetIndex property with a literal value is applied again to the resulting
                // control.
                ralraNo.CodeDomDeserializing = false;
                for (int i = 0, count = statements.Count; i < count; i++)
                {
                    CodeStatement cs = statements[i];
                    if (cs is CodeAssignStatement)
                    {
                        CodeAssignStatement assignStatement = (CodeAssignStatement)cs;
                        // Serialize writes ActiveSheetIndex as an int literal, which the unboxing
                        // cast below needs; other assignments are ignored here.
                        if (assignStatement.Right is CodePrimitiveExpression && assignStatement.Left is CodePropertyReferenceExpression)
                        {
                            CodePropertyReferenceExpression propertyCode = (CodePropertyReferenceExpression)assignStatement.Left;
                            if (propertyCode.PropertyName == "ActiveSheetIndex")
                            {
                                ((RalraNo)result).ActiveSheetIndex = (int)((CodePrimitiveExpression)assignStatement.Right).Value;
                            }
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Serializes the control through the Control serializer while a SpreadFilterService hides
        /// RalraNo-only properties. It then rewrites the statement that constructs the control so a
        /// ChunkedMemoryStream cast in its second constructor argument is dropped. A control
        /// without a designer name, or no Control serializer, returns null.
        /// </summary>
        private object SerializeResource(IDesignerSerializationManager manager, RalraNo spread)
        {
            string spreadName = manager.GetName(spread);
            object resourceSet = null;
            if (!string.IsNullOrEmpty(spreadName))
            {
                CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(Control), typeof(CodeDomSerializer));
                if (serializer != null)
                {
                    // The filter service is replaced for the length of the Serialize call only,
                    // and the previous filter is wrapped so that it still runs first.
                    ITypeDescriptorFilterService oldService = null;
                    Type serviceType = typeof(ITypeDescriptorFilterService);
                    bool changedFilterService = false;

                    IServiceContainer container = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
                    if (container != null)
                    {
                        oldService = container.GetService(serviceType) as ITypeDescriptorFilterService;
                        container.RemoveService(serviceType);
                        container.AddService(serviceType, new SpreadFilterService(oldService));
                        changedFilterService = true;
                    }

                    // This is the only call that sees the swapped filter. The lines below put the
                    // previous service back as soon as it returns.
                    resourceSet = serializer.Serialize(manager, spread);                    

                    // The service is restored only if the swap happened; without a service
                    // container the filter was never changed.
                    if (changedFilterService)
                    {
                        container.RemoveService(serviceType);
                        container.AddService(serviceType, oldService);
                    }

                    ExpressionContext expressionCtxt = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
                    CodeStatementCollection statements = null;
                    int count;
                    List<int> indexs = new List<int>();
                    // The rewrite only applies when the result is a non-empty statement
                    // collection; otherwise resourceSet is returned unchanged.
                    if (!string.IsNullOrEmpty(spreadName) && resourceSet is CodeStatementCollection &&
                        (count = ((CodeStatementCollection)resourceSet).Count) > 0)
                    {
                        statements = (CodeStatementCollection)resourceSet;

                        for (int i = 0; i < count; i++)
                        {
                            CodeStatement cs = statements[i];
                            if (cs is CodeAssignStatement)
                            {
                                CodeAssignStatement css = (CodeAssignStatement)cs;
                                // This matches the assignment whose left side is
                                // this.<spreadName>, which is the statement creating the control
                                // itself.
                                if ((css.Left is CodeFieldReferenceExpression) && spreadName.Equals(((CodeFieldReferenceExpression)css.Left).FieldName))
                                {
                                    // At least two constructor arguments are needed because the
                                    // cast being looked for sits in the second one.
                                    if (css.Right is CodeObjectCreateExpression
                                            && ((CodeObjectCreateExpression)css.Right).Parameters.Count > 1)
                                    {
                                        CodeObjectCreateExpression cocExpr = (CodeObjectCreateExpression)css.Right;
                                        CodeCastExpression cstExpr = ((cocExpr.Parameters[1] as CodeCastExpression));
                                        // The type name is compared ignoring case against
                                        // ChunkedMemoryStream's full name.
                                        if (cstExpr != null
                                            && ((CodeCastExpression)cstExpr).TargetType.BaseType.Equals(typeof(GrapeCity.Core.ChunkedMemoryStream).FullName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // The statement is removed and a rebuilt one is
                                            // inserted at the same index, so the count and the
                                            // loop bound stay valid and the statement order is
                                            // kept.
                                            statements.RemoveAt(i);

                                            int paramCount = cocExpr.Parameters.Count;
                                            CodeExpression[] cExprs = new CodeExpression[paramCount];
                                            for (int j = 0; j < paramCount; j++)
                                            {
                                                if (j != 1)
                                                {
                                                    cExprs[j] = cocExpr.Parameters[j];
                                                }
                                            }

                                            // Every argument except the second is copied as is,
                                            // and the second becomes the expression that was
                                            // inside the cast. For example, new T(a,
                                            // (ChunkedMemoryStream)(b), c) becomes new T(a, b, c).
                                            cExprs[1] = cstExpr.Expression;
                                            CodeAssignStatement cas = new CodeAssignStatement(css.Left, new CodeObjectCreateExpression(((CodeObjectCreateExpression)css.Right).CreateType, cExprs));
                                            statements.Insert(i, cas);
                                        }

                                    }
                                }
                                else if ((css.Left is CodeVariableReferenceExpression) && spreadName.Equals(((CodeVariableReferenceExpression)css.Left).VariableName))
                                {
                                    // Same rewrite for the form where the control is assigned to a
                                    // local variable of that name instead of a field.
                                    if (css.Right is CodeObjectCreateExpression
                                            && ((CodeObjectCreateExpression)css.Right).Parameters.Count > 1)
                                    {
                                        CodeObjectCreateExpression cocExpr = (CodeObjectCreateExpression)css.Right;
                                        CodeCastExpression cstExpr = ((cocExpr.Parameters[1] as CodeCastExpression));
                                        if (cstExpr != null
                                            && ((CodeCastExpression)cstExpr).TargetType.BaseType.Equals(typeof(GrapeCity.Core.ChunkedMemoryStream).FullName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            statements.RemoveAt(i);

                                            int paramCount = cocExpr.Parameters.Count;
                                            CodeExpression[] cExprs = new CodeExpression[paramCount];
                                            for (int j = 0; j < paramCount; j++)
                                            {
                                                if (j != 1)
                                                {
                                                    cExprs[j] = cocExpr.Parameters[j];
                                                }
                                            }

                                            cExprs[1] = cstExpr.Expression;
                                            CodeAssignStatement cas = new CodeAssignStatement(css.Left, new CodeObjectCreateExpression(cocExpr.CreateType, cExprs));
                                            statements.Insert(i, cas);
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
            }

            return resourceSet;
        }

        /// <summary>
        /// Produces the designer statements for a RalraNo. Controls flagged for resource
        /// serialization go through SerializeResource plus calculation features. Otherwise the
        /// Control serializer's output is extended with menu, skin ordering, input maps, calc
        /// features, active sheet, status bar and table styles, and then viewport splits are added
        /// per sheet. A null manager or a value that is not a RalraNo throws.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            if (!(value is RalraNo))
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_RalraNoExpected, "value");
            }

            RalraNo ralraNo = ((RalraNo)value);  
            // When the resource path produces nothing, the method falls through to the normal path
            // below.
            if (ralraNo.ShouldSerializeAsResource())
            {
                object reset = SerializeResource(manager, ralraNo);
                if (reset != null)
                {                    
                    reset = SerializeCalFeatures(ralraNo, manager, reset);
                    return reset;
                }
            }

            string spreadName = manager.GetName(ralraNo);
            CodeExpression spreadRef = null;
            CodeExpression spreadRef2 = null;
            // Both references are built from the designer name: spreadRef as this.name and
            // spreadRef2 as a bare variable name, used for the alternate expression forms. A
            // control without a name produces no code.
            if (spreadName != null)
            {
                spreadRef = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), spreadName);
                spreadRef2 = new CodeVariableReferenceExpression(spreadName);
            }
            else
            {
                return null;
            }
            object returnValue = null;
            SpreadView spreadView;
            CodeDomSerializer controlSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(Control), typeof(CodeDomSerializer));
            if (controlSerializer != null)
            {
                returnValue = controlSerializer.Serialize(manager, value);
            }

            // The extra statements are only added when the base serializer produced a non-empty
            // collection, because they are appended to that same collection.
            if (returnValue is CodeStatementCollection && ((CodeStatementCollection)returnValue).Count > 0)
            {
                statements = (CodeStatementCollection)returnValue;
                //ContextMenuStrip
                if(ralraNo.ContextMenuStrip == SpreadContextMenuStrip.Default)
                {
                    // Only the Default menu is written here, as an assignment of
                    // SpreadContextMenuStrip.Default.
                    CodeExpression cmsRef = new CodePropertyReferenceExpression(spreadRef, "ContextMenuStrip");
                    CodeExpression exprValue =new CodePropertyReferenceExpression(new CodeTypeReferenceExpression(new CodeTypeReference(typeof(SpreadContextMenuStrip))), "Default");
                    CodeAssignStatement cas = new CodeAssignStatement(cmsRef, exprValue);
                    statements.Add(cas);
                }
                // Skin
                if (ralraNo.Skin != null)
                {
                    // When a skin is set, this finds the AddRange call that adds a NamedStyle
                    // array and the assignment to a Skin property, then moves the AddRange call to
                    // the Skin assignment's position. Note the cross-named locals: css and
                    // casIndex track the AddRange call, while cas and cssIndex track the Skin
                    // assignment.
                    CodeExpressionStatement css = null;
                    CodeAssignStatement cas = null;
                    int cssIndex = -1;
                    int casIndex = -1;
                    for (int i = 0, count = statements.Count; i < count; i++)
                    {
                        // Scanning stops once both statements are found; after that css and cas
                        // keep the matched statements.
                        if (casIndex != -1 && cssIndex != -1)
                        {
                            break;
                        }
                        if (casIndex == -1)
                        {
                            // An expression statement that is not an AddRange of a NamedStyle
                            // array is skipped with continue, and css keeps pointing at the last
                            // one examined until a match fixes casIndex.
                            if ((css = (statements[i] as CodeExpressionStatement)) != null)
                            {
                                CodeMethodInvokeExpression cmie = css.Expression as CodeMethodInvokeExpression;
                                if (!(cmie != null
                                     && cmie.Method.MethodName.Equals("AddRange")
                                     && cmie.Parameters.Count > 0))
                                {
                                    continue;
                                }
                                CodeArrayCreateExpression ca = cmie.Parameters[0] as CodeArrayCreateExpression;
                                if (!(ca != null
                                    && ca.CreateType.BaseType.Equals("FarPoint.Win.Spread.NamedStyle")))
                                {
                                    continue;
                                }
                                casIndex = i;
                                continue;
                            }


                        }
                        // The first assignment to any property named Skin is taken, whatever the
                        // target object.
                        if (cssIndex == -1)
                        {
                            if ((cas = (statements[i] as CodeAssignStatement)) != null)
                            {
                                CodePropertyReferenceExpression pre = cas.Left as CodePropertyReferenceExpression;
                                if (pre != null
                                    && pre.PropertyName.Equals("Skin"))
                                {
                                    cssIndex = i;
                                }
                            }
                        }
                    }
                    // Example: with the AddRange call at index 7 and the Skin assignment at 3,
                    // removing index 7 leaves index 3 unchanged, the call is inserted at 3, and
                    // the Skin assignment moves to 4.
                    if (cssIndex != -1 && casIndex != -1)
                    {
                        statements.Remove(css);
                        statements.Insert(cssIndex, css);
                    }
                }
                // InputMap
                spreadView = ralraNo.GetRootWorkbook();
                CodeStatementCollection statementsInputMap = (CodeStatementCollection)InputMapSerialize(manager, spreadView, spreadRef, spreadRef2);
                statements.AddRange(statementsInputMap);
                // This adds the CalcFeatures assignment to the same collection that statements
                // refers to, and returns the same object.
                returnValue = SerializeCalFeatures(ralraNo, manager, returnValue);

                // A zero index is left out; deserialization re-applies any index written here.
                if (ralraNo.ActiveSheetIndex != 0 && ralraNo.Sheets.Count > 0)
                {
                    statements.Add(
                        new CodeAssignStatement(new CodePropertyReferenceExpression(spreadRef, "ActiveSheetIndex"),
                            new CodePrimitiveExpression(ralraNo.ActiveSheetIndex)));
                }

                //StatusBar
                FarPoint.Win.Spread.FpStatusBar fpStatusBar = ralraNo.StatusBar as FarPoint.Win.Spread.FpStatusBar;
                // Each element's own serializer may return statements that declare it; those go
                // into the output first, and the element is then referred to by expression.
                if (fpStatusBar != null && fpStatusBar.ShouldSerialize())
                {
                    List<CodeExpression> list = new List<CodeExpression>();
                    foreach (FarPoint.Win.Spread.IFpStatusBarElement element in ralraNo.StatusBar.Elements)
                    {
                        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(element.GetType(), typeof(CodeDomSerializer));
                        // An element's serializer may return statements or an expression; anything
                        // else leaves the element out of the array.
                        object serializedObject = serializer.Serialize(manager, element);

                        if (serializedObject is CodeStatementCollection)
                        {
                            CodeStatementCollection codeStatements = (CodeStatementCollection)serializedObject;
                            statements.AddRange(codeStatements);
                            // After the element's statements are emitted, SerializeToExpression
                            // gives the reference that the array uses.
                            serializedObject = SerializeToExpression(manager, element);
                        }

                        if (serializedObject is CodeExpression)
                        {
                            list.Add((serializedObject as CodeExpression));
                        }
                    }

                    CodeExpression setMethodTargetExpr = new CodePropertyReferenceExpression(spreadRef, "StatusBar");
                    // All collected element expressions are passed in one SetStatusBarElements
                    // call that takes an IFpStatusBarElement array.
                    CodeArrayCreateExpression argumentExpr = new CodeArrayCreateExpression(new CodeTypeReference(typeof(FarPoint.Win.Spread.IFpStatusBarElement)), list.ToArray());
                    statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(
                        setMethodTargetExpr,
                        "SetStatusBarElements",
                        new CodeExpression[] { argumentExpr })));

                }

                //Table Style
                CodePropertyReferenceExpression collection = new CodePropertyReferenceExpression(spreadRef, "TableStyleCollection"),
                    collection2 = new CodePropertyReferenceExpression(spreadRef2, "TableStyleCollection");
                // Table styles follow the same pattern as status bar elements: the style's
                // statements first, then an Add call on the collection holding both the field and
                // the variable form.
                foreach (TableStyle tableStyle in ralraNo.TableStyleCollection)
                {
                    CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(tableStyle.GetType(), typeof(CodeDomSerializer));
                    object serializedObject = serializer.Serialize(manager, tableStyle);

                    if (serializedObject is CodeStatementCollection)
                    {
                        CodeStatementCollection codeStatements = (CodeStatementCollection)serializedObject;
                        statements.AddRange(codeStatements);
                        serializedObject = SerializeToExpression(manager, tableStyle);
                    }

                    if (serializedObject is CodeExpression)
                    {
                        MethodInvokeWithTarget addTs = new MethodInvokeWithTarget(collection, "Add", new CodeExpression[] { (CodeExpression)serializedObject });
                        addTs.Expression = new CodeMethodInvokeExpression(collection2, "Add", new CodeExpression[] { (CodeExpression)serializedObject });
                        statements.Add(new CodeExpressionStatement(addTs));
                    }

                }
                // TableStyleMedium2 is treated as the default name and is not written; any other
                // default style becomes an assignment to DefaultStyle.
                if (ralraNo.TableStyleCollection.DefaultStyle != "TableStyleMedium2")
                {
                    // AssignStatementWithNext carries an alternate statement aimed at the variable
                    // reference, in the same way MethodInvokeWithTarget does for calls.
                    AssignStatementWithNext sr = new AssignStatementWithNext(new CodePropertyReferenceExpression(collection, "DefaultStyle"),
                                    new CodePrimitiveExpression(ralraNo.TableStyleCollection.DefaultStyle));
                    sr.Statement = new CodeAssignStatement(new CodePropertyReferenceExpression(collection2, "DefaultStyle"),
                                        new CodePrimitiveExpression(ralraNo.TableStyleCollection.DefaultStyle));
                    statements.Add(sr);
                }
            }

            // Viewport splits are written for every sheet shown in at least one view, after all
            // the statements above.
            spreadView = ralraNo.GetRootWorkbook();
            for (int sheetIndex = 0; sheetIndex < ralraNo.Sheets.Count; sheetIndex++)
            {
                SheetView sheet = ralraNo.Sheets[sheetIndex];
                // If the base serializer returned something other than a statement collection, no
                // viewport code is produced.
                if (returnValue is CodeStatementCollection && sheet.ContainingViews.Length > 0)
                {
                    statements = (CodeStatementCollection)returnValue;
                    string spreadRefName = manager.GetName(ralraNo);
                    if (spreadRefName != null)
                    {
                        spreadRef = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), spreadRefName);
                    }

                    // spreadRef is non-null here whenever the earlier name check passed, so this
                    // return is only a guard.
                    if (spreadRef == null)
                    {
                        return returnValue;
                    }

                    // The sheet argument in the emitted calls is the sheet's position in the root
                    // workbook's Sheets, read through IndexOf.
                    SpreadViewportInfo viewportSet = spreadView.GetViewportInfo(sheet);
                    int sheetIndexInSheets = spreadView.Sheets.IndexOf(sheet);
                    if (viewportSet != null)
                    {
                        int i = 0;
                        // Column panes: each pane after the first gets AddViewport(sheet, -1, i).
                        // Example: ColumnPaneCount 3 emits AddViewport for panes 1 and 2, a left
                        // column for any pane not starting at 0, and preferred widths for panes 0
                        // and 1 only.
                        for (; i < viewportSet.ColumnPaneCount; i++)
                        {
                            if (i > 0)
                            {
                                statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "AddViewport",
                                    new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
														        new CodePrimitiveExpression(-1),
															        new CodePrimitiveExpression(i) })));
                            }
                            if (viewportSet.LeftColumn[i] != 0)
                            {
                                statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "SetViewportLeftColumn",
                                       new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
														        new CodePrimitiveExpression(i),
															        new CodePrimitiveExpression(viewportSet.LeftColumn[i]) })));
                            }
                            // The last pane takes the remaining width, so no preferred width is
                            // written for it, and a width of -1 means none is set.
                            if (i < viewportSet.ColumnPaneCount - 1)
                            {
                                if (viewportSet.PreferredWidth[i] != -1)
                                {
                                    statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "SetViewportPreferredWidth",
                                           new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
														        new CodePrimitiveExpression(i),
															        new CodePrimitiveExpression(viewportSet.PreferredWidth[i]) })));
                                }
                            }
                        }

                        i = 0;
                        // Row panes mirror the column loop, with the row index in the second
                        // argument and -1 in the third, and TopRow and PreferredHeight in place of
                        // LeftColumn and PreferredWidth.
                        for (; i < viewportSet.RowPaneCount; i++)
                        {
                            if (i > 0)
                            {
                                statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "AddViewport",
                                    new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
														        new CodePrimitiveExpression(i),
															        new CodePrimitiveExpression(-1) })));
                            }
                            if (viewportSet.TopRow[i] != 0)
                            {
                                statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "SetViewportTopRow",
                                       new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
														        new CodePrimitiveExpression(i),
																        new CodePrimitiveExpression(viewportSet.TopRow[i]) })));
                            }
                            if (i < viewportSet.RowPaneCount - 1)
                            {
                                if (viewportSet.PreferredHeight[i] != -1)
                                {
                                    statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "SetViewportPreferredHeight",
                                           new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
														        new CodePrimitiveExpression(i),
															        new CodePrimitiveExpression(viewportSet.PreferredHeight[i]) })));
                                }
                            }
                        }

                        // The active pane is written only when it is not the top-left pane (0, 0).
                        if (viewportSet.ActiveRowPane != 0 || viewportSet.ActiveColumnPane != 0)
                        {
                            statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(spreadRef, "SetActiveViewport",
                                new CodeExpression[] { new CodePrimitiveExpression(sheetIndexInSheets),
													        new CodePrimitiveExpression(viewportSet.ActiveRowPane),
														        new CodePrimitiveExpression(viewportSet.ActiveColumnPane) })));
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Appends an assignment of the workbook's calculation features when the control reports
        /// they need serializing and it has a designer name. o is expected to be the statement
        /// collection built so far, and it is returned as the result.
        /// </summary>
        private object SerializeCalFeatures(RalraNo spread, IDesignerSerializationManager manager, object o)
        {
            if (spread.ShouldSerializeCalFeatures())
            {
                string spreadName = manager.GetName(spread);
                CodeExpression spreadRef = null;
                if (spreadName != null)
                {
                    spreadRef = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), spreadName);
                    CodeStatementCollection statements;
                    CodeAssignStatement assignStatement;
                    // The target is
                    // this.name.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures, matching
                    // the path read from the live control below.
                    CodeMethodInvokeExpression methodInvokExpression = new CodeMethodInvokeExpression(spreadRef, "AsWorkbook");

                    var featurePropRef = new CodePropertyReferenceExpression(
                                                new CodePropertyReferenceExpression(
                                                    new CodePropertyReferenceExpression(
                                                        methodInvokExpression, "WorkbookSet"), "CalculationEngine"), "CalcFeatures");

                    Type enumType = typeof(CalcFeatures);
                    GrapeCity.Spreadsheet.CalcFeatures val =
                        spread.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures;
                    TypeConverter converter = new EnumConverter(val.GetType());
                    CodeTypeReferenceExpression enumRef = new CodeTypeReferenceExpression(val.GetType());

                    // A value with no named flags gives null, and then no assignment is added.
                    CodeExpression valueExpr = SerializeEnum(manager, val);

                    if (valueExpr != null)
                    {
                        assignStatement = new CodeAssignStatement(featurePropRef, valueExpr);
                        statements = (CodeStatementCollection)o;
                        statements.Add(assignStatement);
                    }

                }
            }

            return o;
        }

        /// <summary>
        /// Filter used while serializing as a resource. It first runs any previous filter, then
        /// drops properties that RalraNo declares and Control lacks.
        /// </summary>
        private class SpreadFilterService : System.ComponentModel.Design.ITypeDescriptorFilterService
        {
            /// <summary>
            /// The filter that was registered before this one was swapped in; it may be null, and
            /// each Filter method runs it first when present.
            /// </summary>
            public ITypeDescriptorFilterService oldService;
            public SpreadFilterService(ITypeDescriptorFilterService oldService_)
            {
                oldService = oldService_;
            }

            /// <summary>
            /// Attributes and events are passed to the previous filter without changes of their
            /// own, and true is returned so the results can be cached.
            /// </summary>
            public bool FilterAttributes(IComponent component, IDictionary attributes)
            {
                if (oldService != null)
                {
                    oldService.FilterAttributes(component, attributes);
                }
                return true;
            }

            public bool FilterEvents(IComponent component, IDictionary events)
            {
                if (oldService != null)
                {
                    oldService.FilterEvents(component, events);
                }
                return true;
            }

            /// <summary>
            /// Runs the previous filter, then removes every property declared on RalraNo that
            /// Control has no public property of the same name for. WorkbookData is added back
            /// while the control is serializing workbook data, and Features is added back whenever
            /// the component is a RalraNo.
            /// </summary>
            public bool FilterProperties(IComponent component, IDictionary properties)
            {
                if (oldService != null)
                {
                    oldService.FilterProperties(component, properties);
                }
                RalraNo ralraNo = (component as RalraNo);
                // The two descriptors are read before removal, because both would otherwise be
                // removed by the loop below.
                PropertyDescriptor workbookProperty = properties["WorkbookData"] as PropertyDescriptor;
                PropertyDescriptor featuresProperty = properties["Features"] as PropertyDescriptor;

                List<object> removeKeys = new List<object>();
                Type componentType = typeof(RalraNo);
                Type controlType = typeof(Control);
                // Keys are collected first and removed after the loop, since the dictionary cannot
                // change while it is being enumerated. Only descriptors whose ComponentType is
                // exactly RalraNo are considered, so properties declared on base classes stay.
                foreach (DictionaryEntry kv in properties)
                {
                    PropertyDescriptor descriptor = ((PropertyDescriptor)kv.Value);
                    if (descriptor.ComponentType == componentType &&
                        controlType.GetProperty(descriptor.Name) == null)
                    {
                        removeKeys.Add(kv.Key);
                    }
                }
                if (removeKeys.Count > 0)
                {
                    foreach (var removeKey in removeKeys)
                    {
                        properties.Remove(removeKey);
                    }
                }

                // WorkbookData is put back only when the control reports it is serializing
                // workbook data.
                if (workbookProperty != null &&
                    ralraNo != null &&
                    ralraNo.SerializingWorkbookData)
                {
                    properties.Add("WorkbookData", workbookProperty);
                }
                if (featuresProperty != null && ralraNo != null)
                {
                    properties.Add("Features", featuresProperty);
                }
                return true;
            }
        }
    }
}
