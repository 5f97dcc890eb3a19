using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.CodeDom;
using System.Reflection;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Writes a named style collection as AddRange calls on the property that holds it.
    /// </summary>
    internal class NamedStyleCollectionCodeDomSerializer : CodeDomSerializer
    {
        void OnCancel(object sender, EventArgs e)
        {
        }

        public override object
            Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Reading the collection back is left to other serializers; this one returns nothing.
            return null;
        }

        public override object
            Serialize(IDesignerSerializationManager manager, object value)
        {
            
            Assembly runtimeAssembly = typeof(CodeDomSerializer).Assembly;
            // On runtimes before major version 2 the AddRange code is built here; on later
            // runtimes the generic collection serializer is used.
            if (runtimeAssembly.GetName(false).Version.Major < 2)
            {
                
                // This code is on the 1.X framework.
                //

                object result = null;
                CodePropertyReferenceExpression collectionExpression;

                // First, serialize the collection as a collection.
                //
                object expression = base.SerializeToExpression(manager, value);

                // Only a property reference can take an AddRange call; any other expression leaves
                // the result null.
                if (expression is CodePropertyReferenceExpression)
                {
                    collectionExpression = (CodePropertyReferenceExpression)expression;

                    // If we have a method to serialize it this way, we now need to examine the
                    // type of the property we are serializing and see if it has an "AddRange" method
                    // that works with an array.
                    //
                    object instance = base.DeserializeExpression(manager, null, collectionExpression.TargetObject);
                    PropertyDescriptor property = TypeDescriptor.GetProperties(instance)[collectionExpression.PropertyName];
                    Type propertyType = property.PropertyType;
                    MethodInfo[] methods = propertyType.GetMethods(BindingFlags.Instance | BindingFlags.Public);
                    MethodInfo addRange = null;
                    ParameterInfo[] parameters = null;

                    // Only an AddRange overload taking exactly one array parameter qualifies; the
                    // first such match is used.
                    foreach (MethodInfo mi in methods)
                    {
                        if (mi.Name == "AddRange")
                        {
                            parameters = mi.GetParameters();
                            if (parameters.Length == 1 && parameters[0].ParameterType.IsArray)
                            {
                                addRange = mi;
                                break;
                            }
                        }
                    }

                    // Without a suitable AddRange nothing is written and null is returned.
                    if ((addRange != null) && (parameters != null))
                    {
                        // Special case large code sets by chunking them.
                        //
                        if (((NamedStyleCollection)(value)).Count > 20)
                        {
                            // Collections over 20 items are written as several AddRange calls of
                            // at most 20 each, so 45 styles give calls of 20, 20 and 5.
                            NamedStyleCollection namedstylecollection = ((NamedStyleCollection)(value));
                            int totalCount = namedstylecollection.Count;
                            NamedStyle[] items = new NamedStyle[totalCount];
                            NamedStyle[] subset = new NamedStyle[20];
                            CodeStatementCollection statements = new CodeStatementCollection();
                            namedstylecollection.CopyTo(items, 0);
                            for (int index = 0; index < totalCount; index += 20)
                            {
                                int count = Math.Min(20, totalCount - index);
                                // The chunk array shrinks only for the last, shorter chunk, so no
                                // stale items from the previous chunk are copied into it.
                                if (subset.Length > count)
                                {
                                    subset = new NamedStyle[count];
                                }

                                Array.Copy(items, index, subset, 0, count);
                                statements.AddRange((CodeStatementCollection)SerializeViaAddRange(manager, collectionExpression, subset, addRange, parameters[0], instance));
                            }
                            result = statements;
                        }
                        else
                        {
                            result = SerializeViaAddRange(manager, collectionExpression, ((NamedStyleCollection)(value)), addRange, parameters[0], instance);
                        }
                    }
                }

                return result;

            } //End runtimeAssembly.GetName(false).Version.Major < 2
            else
            {
                // Returns null when no collection serializer is registered.
                CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(ICollection), typeof(CodeDomSerializer));
                if (serializer != null)
                {
                    return serializer.Serialize(manager,value);
                }
                return null;
            }//End Else: notruntimeAssembly.GetName(false).Version.Major < 2

        }  

        /// <summary>
        /// Builds one AddRange call whose array holds every item that serializes to an expression;
        /// an empty collection yields an empty statement list.
        /// </summary>
        private object SerializeViaAddRange(
            IDesignerSerializationManager manager,
            CodePropertyReferenceExpression propRef,
            ICollection collection,
            MethodInfo addRangeMethod,
            ParameterInfo parameter,
            object parent)
        {
            CodeStatementCollection statements = new CodeStatementCollection();
            int itemCount = collection.Count;
            if (itemCount == 0)
            {
                return statements;
            }

            // Serialize each item to an expression.  Items that give no expression are skipped.
            ArrayList initExpressions = new ArrayList();
            ArrayList items = new ArrayList(collection);
            for (int i = 0; i < itemCount; i++)
            {
                object item = items[i];
                CodeExpression itemExpression = base.SerializeToExpression(manager, item);
                if (itemExpression == null)
                {
                    // No expression?  We have no choice but to ignore this...
                    continue;
                }
                initExpressions.Add(itemExpression);
            }

            // If every item was skipped, no call is emitted rather than an AddRange with an empty
            // array.
            if (initExpressions.Count > 0)
            {
                // Now add in an AddRange call to the propRef that contains all of our initializers.
                // Our parameter is an array type, so create an array type reference for it.
                CodeTypeReference arrayRef = new CodeTypeReference(parameter.ParameterType.GetElementType());
                CodeArrayCreateExpression arrayCreate = new CodeArrayCreateExpression();
                arrayCreate.CreateType = arrayRef;

                // Now add in our expressions to the array create expression.
                foreach (CodeExpression initExp in initExpressions)
                {
                    arrayCreate.Initializers.Add(initExp);
                }

                // Now that we have our array, add call the add range method on the object.
                CodeMethodReferenceExpression addRef = new CodeMethodReferenceExpression(propRef, addRangeMethod.Name);
                CodeMethodInvokeExpression addInvoke = new CodeMethodInvokeExpression();
                addInvoke.Method = addRef;
                addInvoke.Parameters.Add(arrayCreate);

                // Now add the result to the statements.
                statements.Add(new CodeExpressionStatement(addInvoke));
            }

            return statements;
        }
    }
}
