using System;
using System.ComponentModel;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Drawing;


namespace FarPoint.Win.Chart.Design
{
    //This class controls how the object is serialized
    public class PointFSerializer<T> : CodeDomSerializer
    {



        /// <summary>
        /// Lets the serializer registered for the base type of T write the object, then wraps a
        /// YPlotArea's statements in BeginInit and EndInit calls on the ISupportInitialize cast of
        /// its variable.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            //make sure the serializer is associated with PointF
            AssociateWithPointF();
            // Serializing through the base type's serializer avoids asking the manager for this
            // same serializer again for T.
            CodeDomSerializer cds = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
            //let the base serializer do its job
            object serializedObject = cds.Serialize(manager, value);

            string name = manager.GetName(value);
            // Objects without a name have no variable to refer to, so no init calls can be
            // generated for them.
            if ((value is YPlotArea) && (name != null))
            {
                InheritanceLevel iLevel = InheritanceLevel.NotInherited;
                InheritanceAttribute ia = (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
                if (ia != null)
                    iLevel = ia.InheritanceLevel;

                // Read-only inherited plot areas get no extra statements, because their code
                // belongs to the base form.
                if (iLevel != InheritanceLevel.InheritedReadOnly)
                {
                    CodeStatementCollection co = null;

                    // create a variable reference to the object
                    CodeExpression ce = new CodeVariableReferenceExpression(name);
                    // cast it to ISupportInitialize
                    CodeCastExpression cce = new CodeCastExpression(new CodeTypeReference(typeof(ISupportInitialize)), ce);
                    if (serializedObject is CodeStatementCollection)
                    {
                        // An empty collection is left alone, so init calls are never emitted
                        // without statements between them.
                        if (((CodeStatementCollection)serializedObject).Count > 0)
                        {
                            co = (CodeStatementCollection)serializedObject;
                            // Only a plot area declared on this form gets the calls. An inherited
                            // but writable one is initialised by its base form's own code.
                            if (iLevel == InheritanceLevel.NotInherited)
                            {
                                // we need to pre-pend source.BeginInit();
                                co.Insert(1,
                                    new CodeExpressionStatement(new CodeMethodInvokeExpression(cce, "BeginInit")));
                                // and append source.EndInit();
                                co.Add(
                                  new CodeExpressionStatement(new CodeMethodInvokeExpression(cce, "EndInit")));
                            }
                        }
                    }
                }
            }
            return serializedObject;
        }

        /// <summary>
        /// Reading back is left entirely to the base type's serializer. The BeginInit and EndInit
        /// statements are handled as ordinary calls.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            CodeDomSerializer cds = (CodeDomSerializer)manager.GetSerializer(typeof(T).BaseType, typeof(CodeDomSerializer));
            object deserializedObject = cds.Deserialize(manager, codeObject);

            return deserializedObject;
        }


        /// <summary>
        /// Registers PointFConverter on PointF once per AppDomain. TypeDescriptor.AddAttributes
        /// stacks a new provider on every call, so the check prevents piling up duplicates on each
        /// serialize.
        /// </summary>
        private void AssociateWithPointF()
        {
            //add an attribute to tell all serializers who really needs the PointF serializer
            Boolean m_connected = false;

            // check to make sure we didn't already associate so as not to stack too many attributes
            AttributeCollection attributes = TypeDescriptor.GetAttributes(typeof(PointF));
            foreach (Attribute attribute in attributes)
            {
                // Matched by converter type name text, so any converter whose name contains
                // PointFConverter counts as already registered.
                if (attribute is TypeConverterAttribute && ((TypeConverterAttribute)attribute).ConverterTypeName.IndexOf("PointFConverter") != -1)
                {
                    m_connected = true;
                }
            }

            if (!m_connected)
            {
                TypeDescriptor.AddAttributes(typeof(PointF), new TypeConverterAttribute(typeof(PointFConverter)));
            }
        }
    }
}
