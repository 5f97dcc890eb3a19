/*
 * Produces designer code for a NamedStyleCollection property. When the assembly holding
 * CodeDomSerializer reports a major version below 2, it builds the statements itself. It resolves
 * the collection's owning property, finds a public AddRange overload taking one array, and emits
 * one or more AddRange(new T[] {...}) calls holding the items serialized as expressions. From
 * version 2 on it hands the value to the serializer the manager registers for ICollection.
 * Deserialize always returns null, so nothing is read back through this serializer.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;

namespace FarPoint.Win.Spread.Design
{
    /// <seealso cref="System.ComponentModel.Design.Serialization.CodeDomSerializer"/>
    internal class NamedStyleCollectionCodeDomSerializer : CodeDomSerializer
    {
        private void OnCancel(object sender, EventArgs e)
        {
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return null;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            Assembly assembly = typeof(CodeDomSerializer).Assembly;
            if (assembly.GetName(false).Version.Major < 2)
            {
                object statements = null;
                // The collection's own expression must be a property reference; any other
                // expression form, or null, leaves statements null.
                CodeExpression expression = this.SerializeToExpression(manager, value);
                if (expression is CodePropertyReferenceExpression)
                {
                    CodePropertyReferenceExpression exp = (CodePropertyReferenceExpression)expression;
                    // The property's owner is recovered from the target expression, so the
                    // declared property type, not the runtime collection type, decides which
                    // AddRange is used.
                    object propertyObj = this.DeserializeExpression(manager, null, exp.TargetObject);

                    PropertyDescriptor desc = TypeDescriptor.GetProperties(propertyObj)[exp.PropertyName];
                    Type propType = desc.PropertyType;

                    MethodInfo[] methods = propType.GetMethods(BindingFlags.Instance | BindingFlags.Public);
                    MethodInfo addRangeMethod = null;
                    ParameterInfo[] addRangeParameters = null;

                    foreach (MethodInfo method in methods)
                    {
                        if (method.Name == "AddRange")
                        {
                            addRangeParameters = method.GetParameters();
                            // Only an AddRange with exactly one array parameter qualifies, and the
                            // first such overload found is used. If only other overloads exist,
                            // addRangeParameters holds the last one's parameters but
                            // addRangeMethod stays null, so nothing is emitted.
                            if (addRangeParameters.Length == 1 && addRangeParameters[0].ParameterType.IsArray)
                            {
                                addRangeMethod = method;
                                break;
                            }
                        }
                    }

                    if (addRangeMethod != null && addRangeParameters != null)
                    {
                        // Collections of more than 20 items are split into chunks of at most 20,
                        // each emitted as its own AddRange call; for example, 45 styles give
                        // chunks starting at 0, 20 and 40 with lengths 20, 20 and 5.
                        if (((NamedStyleCollection)value).Count > 20)
                        {
                            NamedStyleCollection collection = (NamedStyleCollection)value;
                            int countToStoreInTemp = collection.Count;
                            NamedStyle[] sourceArray = new NamedStyle[countToStoreInTemp];
                            NamedStyle[] destinationArray = new NamedStyle[20];
                            int length;
                            CodeStatementCollection coll = new CodeStatementCollection();
                            collection.CopyTo(sourceArray, 0);
                            for (int i = 0; i < countToStoreInTemp; i = i + 20)
                            {
                                length = Math.Min(20, (countToStoreInTemp - i));
                                // The buffer shrinks only for a shorter last chunk, so every item
                                // in it belongs to the current chunk and nothing left over from
                                // the previous chunk is serialized. For 45 styles, the third pass
                                // replaces the 20-slot array with a 5-slot one.
                                if (destinationArray.Length > length)
                                {
                                    destinationArray = new NamedStyle[length];
                                }
                                Array.Copy(sourceArray, i, destinationArray, 0, length);
                                // The same array instance is passed for every full chunk;
                                // SerializeViaAddRange copies it into an ArrayList and serializes
                                // it before the next pass overwrites it.
                                coll.AddRange((CodeStatementCollection)SerializeViaAddRange(manager, exp, destinationArray, addRangeMethod, addRangeParameters[0], propertyObj));
                            }
                            statements = coll;
                        }
                        else
                        {
                            statements = this.SerializeViaAddRange(manager, exp, value as ICollection, addRangeMethod, addRangeParameters[0], propertyObj);
                        }
                    }
                }
                return statements;
            }
            else
            {

                CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(ICollection), typeof(CodeDomSerializer));
                if (baseSerializer != null)
                {
                    return baseSerializer.Serialize(manager, value);
                }
                return null;
            }

        }

        /// <summary>
        /// Builds a single statement that calls the AddRange method on propRef with a new array
        /// whose element type is taken from the parameter's array type. It returns an empty
        /// collection for zero items, and also when every item serializes to null, since items
        /// without an expression are dropped.
        /// </summary>
        private object SerializeViaAddRange(IDesignerSerializationManager manager, CodePropertyReferenceExpression propRef, ICollection collection, MethodInfo addRangeMethod, ParameterInfo parameter, object parent)
        {
            CodeStatementCollection statements;
            ArrayList initExpressions;
            ArrayList items;

            int count = collection.Count;
            statements = new CodeStatementCollection();
            if (count == 0)
            {
                return statements;
            }
            initExpressions = new ArrayList();
            items = new ArrayList(collection);
            {
                object instance;
                for (int i = 0; i < count; i++)
                {
                    instance = items[i];
                    CodeExpression serializedExpression = this.SerializeToExpression(manager, instance);
                    if (serializedExpression != null)
                    {
                        initExpressions.Add(serializedExpression);
                    }
                }
            }

            if (initExpressions.Count > 0)
            {
                CodeTypeReference ctr = new CodeTypeReference(parameter.ParameterType.GetElementType());
                CodeArrayCreateExpression carray = new CodeArrayCreateExpression();
                carray.CreateType = ctr;
                foreach (CodeExpression exp in initExpressions)
                {
                    carray.Initializers.Add(exp);
                }

                CodeMethodReferenceExpression methodRef = new CodeMethodReferenceExpression(propRef, addRangeMethod.Name);
                CodeMethodInvokeExpression method = new CodeMethodInvokeExpression();
                method.Method = methodRef;
                method.Parameters.Add(carray);
                statements.Add(new CodeExpressionStatement(method));
            }


            return statements;
        }
    }
}
