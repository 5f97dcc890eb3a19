/*
 * Hands both directions of designer code serialization to the framework's instance-descriptor
 * serializer. How that serializer is obtained depends on the major version of the assembly holding
 * CodeDomSerializer: below 2 it creates the type by name through reflection, otherwise it asks the
 * manager for the serializer registered for InstanceDescriptor. When no serializer is obtained,
 * both methods return null instead of throwing. Deserialize also checks its input before the
 * lookup.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Design
{
    /// <seealso cref="System.ComponentModel.Design.Serialization.CodeDomSerializer"/>
    internal class IRendererCodeDomSerializer : CodeDomSerializer
    {
        
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object instance = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            // Only a CodeStatementCollection is accepted; a single expression or any other code
            // object throws ArgumentException with the localized message.
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }
            
            CodeDomSerializer baseSerializer;
            Assembly assembly = typeof(CodeDomSerializer).Assembly;
            // Version.Major is read from the framework assembly itself, for example 1 on the 1.1
            // runtime and 2 or higher from 2.0 on, so the reflective branch runs only on the old
            // runtime.
            if (assembly.GetName(false).Version.Major < 2)
            {
                // .Net version 1.1
                baseSerializer = (CodeDomSerializer)assembly.CreateInstance(                    
                    "System.ComponentModel.Design.Serialization.InstanceDescriptorCodeDomSerializer",
                    false,
                    BindingFlags.CreateInstance,
                    null, null, null, null);
            }
            else
            {
                // .Net version 2.0 and later
                baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            }

            // Assembly.CreateInstance returns null when the type name is not found, and that case
            // ends here with a null result.
            if (baseSerializer != null)
            {
                instance = baseSerializer.Deserialize(manager, codeObject);
            }
            return instance;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            object results = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            CodeDomSerializer baseSerializer;
            Assembly assembly = typeof(CodeDomSerializer).Assembly;
            // This is the same selection as in Deserialize; the two copies must stay in step.
            if (assembly.GetName(false).Version.Major < 2)
            {
                // .Net version 1.1
                baseSerializer = (CodeDomSerializer)assembly.CreateInstance(
                    "System.ComponentModel.Design.Serialization.InstanceDescriptorCodeDomSerializer",
                    false,
                    BindingFlags.CreateInstance,
                    null, null, null, null);
            }
            else
            {
                // .Net version 2.0 and later
                baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            }

            if (baseSerializer != null)
            {
                results = baseSerializer.Serialize(manager, value);
            }            
            return results;
        }        
    }
}
