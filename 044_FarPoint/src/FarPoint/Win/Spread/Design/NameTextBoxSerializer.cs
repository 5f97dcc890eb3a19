/*
 * Generates designer code for a NameBox. While the base-type serializer runs, it swaps the
 * designer's ITypeDescriptorFilterService for a wrapper that hides the DataSource, DataMember and
 * Items properties, so no statements are emitted for them. It then restores the previous service
 * and, as for FormulaTextBox, appends an Attach(spread) call when a Spread is set. The swap and
 * the restore must bracket the base Serialize call, because the filter only affects property
 * lookups made during it.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Design
{
    internal class NameTextBoxSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(FormulaTextBox).BaseType, typeof(CodeDomSerializer));
            ITypeDescriptorFilterService oldService = null;
            Type typedescfilterservicetype = typeof(ITypeDescriptorFilterService);
            bool replaced = false;
            
            // Replace ITypeDescriptorFilterService, filtering out the "DataSource", "DataMember" and "Items" properties
            IServiceContainer sc = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
            // Without an IServiceContainer the filter is not installed, and the base serializer
            // sees all properties.
            if (sc != null)
            {
                oldService = sc.GetService(typedescfilterservicetype) as ITypeDescriptorFilterService;
                // RemoveService comes first because AddService throws if a service of that type is
                // already registered.
                sc.RemoveService(typedescfilterservicetype);
                sc.AddService(typedescfilterservicetype, new NameTextboxFilterService(oldService));
                replaced = true;
            }
            
            // Serialize using base serializer
            object output = baseSerializer.Serialize(manager, value);

            // Restore the original type descriptor filter service
            if (replaced)
            {
                sc.RemoveService(typedescfilterservicetype);
                sc.AddService(typedescfilterservicetype, oldService);
            }

            // Add additional code DOM
            if (output is CodeStatementCollection && (value is NameBox))
            {
                NameBox nameblock = value as NameBox;
                if (nameblock.Spread != null)
                {
                    CodeStatementCollection baseStatements = (CodeStatementCollection)output;
                    CodeExpression ce = base.GetExpression(manager, value);

                    // Get reference to base objec
                    if (ce == null)
                    {
                        string name = manager.GetName(value);
                        ce = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                        base.SetExpression(manager, value, ce);
                    }
                    
                    // Get reference to spread
                    CodeExpression spreadRef = this.SerializeToExpression(manager, nameblock.Spread);
                    CodeMethodInvokeExpression attachExpression = new CodeMethodInvokeExpression(ce, "Attach", spreadRef);
                    baseStatements.Add(new CodeCommentStatement("Attach " + GetUniqueName(manager, value) + " to " + GetUniqueName(manager, nameblock.Spread)));
                    baseStatements.Add(attachExpression);
                }
            }
            return output;
        }

        /// <summary>
        /// Wraps the prior filter service: it lets that service filter first, then applies its own
        /// rule. Each method returns true, which tells the type descriptor it may cache the
        /// filtered result.
        /// </summary>
        private class NameTextboxFilterService : ITypeDescriptorFilterService
        {
            public ITypeDescriptorFilterService oldService;

            public NameTextboxFilterService(ITypeDescriptorFilterService oldService_)
            {
                this.oldService = oldService_;
            }

            /// <summary>
            /// Attributes pass through untouched, and the previous service is not consulted here.
            /// </summary>
            public bool FilterAttributes(IComponent component, System.Collections.IDictionary attributes)
            {
                return true;
            }

            public bool FilterEvents(IComponent component, System.Collections.IDictionary events)
            {
                if (oldService != null)
                {
                    oldService.FilterEvents(component, events);
                }
                return true;
            }
            /// <summary>
            /// The previous service's return value is ignored, but its changes to the dictionary
            /// are kept; the named properties are then removed from what remains.
            /// </summary>
            public bool FilterProperties(IComponent component, IDictionary properties)
            {
                if (oldService != null)
                {
                    oldService.FilterProperties(component, properties);
                }

                // Keys are collected first and removed after the loop, because removing from an
                // IDictionary while enumerating it would invalidate the enumerator.
                System.Collections.Generic.List<object> removelist = new System.Collections.Generic.List<object>();
                foreach (DictionaryEntry kvp in properties)
                {
                    PropertyDescriptor pd = (PropertyDescriptor)kvp.Value;
                    if (pd.Name.Equals("DataSource") || pd.Name.Equals("DataMember") || pd.Name.Equals("Items"))
                    {
                        removelist.Add(kvp.Key);
                    }
                }
                if (removelist.Count > 0)
                {
                    // Each key is cast to string, which matches property dictionaries keyed by
                    // property name; a non-string key would throw InvalidCastException.
                    foreach (string s in removelist)
                    {
                        properties.Remove(s);
                    }
                }

                return true;
            }
        }
    }
}
