/*
 * Hands CodeDOM serialization and deserialization of values to the framework's instance-descriptor
 * serializer. Both methods pick that inner serializer the same way: when the assembly that defines
 * CodeDomSerializer has a major version below 2, they create it by its full type name through
 * reflection. Otherwise they ask the serialization manager for the serializer registered for
 * InstanceDescriptor. Serialize first checks whether the manager already knows the value by name.
 * When no inner serializer is found, both methods return null instead of throwing.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace FarPoint.Win.Design
{

    /// <summary>
    /// This is class InstanceDescriptorCodeDomSerializer
    /// </summary>
    public class InstanceDescriptorCodeDomSerializer : CodeDomSerializer
    {
        // methods
        #region Deserialize

        /// <summary>
        /// Deserialize value and set to object
        /// </summary>
        /// <returns>object</returns>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object value = null;

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // A null codeObject also fails this type test, so it raises ArgumentException here
            // rather than ArgumentNullException.
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(ResourceManagers.ExceptionResourceManager.GetString("FpWin.CodeStatementCollectionExpected"), "codeObject");
            }
            Assembly dataAssembly = typeof(CodeDomSerializer).Assembly;
            CodeDomSerializer obj;
            // On older framework assemblies the serializer is created by reflection with no
            // constructor arguments; CreateInstance yields null if the type is missing, and the
            // null check below handles that case.
            if (dataAssembly.GetName(false).Version.Major < 2)
            {
                obj = (CodeDomSerializer)dataAssembly.CreateInstance("System.ComponentModel.Design.Serialization.InstanceDescriptorCodeDomSerializer", false, BindingFlags.CreateInstance, null, null, null, null);
            }
            else
            {
                obj = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            }

            if (obj != null)
            {
                value = obj.Deserialize(manager, codeObject);
            }
            return value;
        }

        #endregion //Deserialize
        #region Serialize

        /// <summary>
        /// Serialize value and return as CodeDom
        /// </summary>
        /// <returns>object</returns>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            object result = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // A value the manager already tracks, such as a sited component, is emitted as a
            // reference to its variable and is not rebuilt from an instance descriptor.
            string name = manager.GetName(value);
            if (name != null)
            {
                return new CodeVariableReferenceExpression(name);
            }
            Assembly dataAssembly = typeof(CodeDomSerializer).Assembly;
            CodeDomSerializer obj;
            if (dataAssembly.GetName(false).Version.Major < 2)
            {
                obj = (CodeDomSerializer)dataAssembly.CreateInstance("System.ComponentModel.Design.Serialization.InstanceDescriptorCodeDomSerializer", false, BindingFlags.CreateInstance, null, null, null, null);
            }
            else
            {
                obj = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            }

            if (obj != null)
            {
                result = obj.Serialize(manager, value);
            }
            return result;
        }

        #endregion //Serialize
    }

}
