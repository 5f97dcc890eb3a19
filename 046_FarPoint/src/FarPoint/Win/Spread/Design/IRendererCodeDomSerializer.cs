/*
 * Hands both directions of CodeDOM serialization for renderer objects to the framework's
 * InstanceDescriptor serializer, so a renderer is written and read back as construction code.
 * Deserialize and Serialize find that serializer the same way. When the assembly defining
 * CodeDomSerializer has a major version below 2, it is created by reflection from its type name;
 * otherwise it is requested from the manager for InstanceDescriptor. If no serializer is obtained,
 * both methods return null instead of throwing.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
    internal class IRendererCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object value = null;

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            // Get our collection of statements out.
            //
            if (!(codeObject is CodeStatementCollection))
            {
                // Anything that is not a statement collection, null included, is rejected before
                // any serializer is looked up.
                throw new ArgumentException(DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }

            Assembly runtimeAssembly = typeof(CodeDomSerializer).Assembly;
            CodeDomSerializer serializer;
            // The major version of the assembly that defines CodeDomSerializer decides whether the
            // delegate is built by reflection or fetched from the manager.
            if (runtimeAssembly.GetName(false).Version.Major < 2)
            {                
                // This code is on the 1.X framework.                
                serializer = (CodeDomSerializer)runtimeAssembly.CreateInstance("System.ComponentModel.Design.Serialization.InstanceDescriptorCodeDomSerializer", false, BindingFlags.CreateInstance, null, null, null, null);
                // *********************************************
                // 1.x code stops here!!
                // *********************************************
            }
            else
            {
                // We are on the 2.0 framework, and our runtime is
                // 2.0.
                serializer = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            }

            // With no serializer found, value stays null and the caller receives null rather than
            // an exception.
            if (serializer != null)
            {
                value = serializer.Deserialize(manager, codeObject);
            }

            return value;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {                     
                                
            object result = null;

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }

            // First, get our utility stuff
            Assembly runtimeAssembly = typeof(CodeDomSerializer).Assembly;
            CodeDomSerializer serializer;
            // Same lookup as in Deserialize, so both directions always use the same kind of
            // serializer on a given runtime.
            if (runtimeAssembly.GetName(false).Version.Major < 2) 
            {
                // This code is on the 1.X framework.                
                serializer = (CodeDomSerializer)runtimeAssembly.CreateInstance("System.ComponentModel.Design.Serialization.InstanceDescriptorCodeDomSerializer", false, BindingFlags.CreateInstance, null, null, null, null);
                // *********************************************
                // 1.x code stops here!!
                // *********************************************
            } 
            else                
            {
                // We are on the 2.0 framework, and our runtime is
                // 2.0.                
                serializer = (CodeDomSerializer)manager.GetSerializer(typeof(InstanceDescriptor), typeof(CodeDomSerializer));
            }

            if ( serializer != null)
            {                    
                // The value is passed through as is; the returned code object, or null, is exactly
                // what the InstanceDescriptor serializer produces.
                result = serializer.Serialize(manager,value);
            }
            
            return result;
        }
    }
}
