/*
 * Produces designer code for a NameBox by handing it to the CodeDom serializer registered for the
 * base type of FormulaTextBox. While that serializer runs, a temporary
 * ITypeDescriptorFilterService hides the DataSource, DataMember and Items properties so they are
 * not written out. The original filter service is taken from the manager's IServiceContainer and
 * wrapped, so its own filtering still runs, and it is put back once the inner serializer returns.
 * When the result is a statement list and the NameBox has a Spread, an Attach call that links the
 * box to that Spread is appended after the generated statements.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Works with a NameBox instance to save its settings in the source code.
    /// </summary>
    class NameTextBoxSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Converts the given value object to a code object graph.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Delegates to the serializer of FormulaTextBox's base type; its result may be a
            // CodeStatementCollection or another code object, and only the former gets extra
            // statements below.
            CodeDomSerializer ser = (CodeDomSerializer)manager.GetSerializer(typeof(FormulaTextBox).BaseType, typeof(CodeDomSerializer));

            ITypeDescriptorFilterService oldTypeDescriptorFilterService = null;
            Type typedescriptorfilterservice = typeof(ITypeDescriptorFilterService);
            bool addedcustom = false;
            // Without an IServiceContainer the filter swap is skipped, and the inner serializer
            // sees every property.
            IServiceContainer serviceContainer = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
            if (serviceContainer != null)
            {
                oldTypeDescriptorFilterService = serviceContainer.GetService(typedescriptorfilterservice) as ITypeDescriptorFilterService;
                serviceContainer.RemoveService(typedescriptorfilterservice);
                // Installing the wrapper in place of the old service makes FilterProperties below
                // drop the three properties for every component described while the inner
                // serializer runs.
                serviceContainer.AddService(typedescriptorfilterservice, new NameTextboxFilterService(oldTypeDescriptorFilterService));
                addedcustom = true;

            }

            object codeObject = ser.Serialize(manager, value);

            // addedcustom limits the restore to the case where the wrapper was installed, and puts
            // the previous service object back.
            if (addedcustom)
            {
                serviceContainer.RemoveService(typedescriptorfilterservice);
                serviceContainer.AddService(typedescriptorfilterservice, oldTypeDescriptorFilterService);
            }

            // Only a statement list can take extra statements, and only a NameBox has a Spread to
            // attach.
            if (codeObject is CodeStatementCollection && value is NameBox)
            {
                NameBox nameBox = value as NameBox;
                if (nameBox.Spread != null)
                {
                    // declare it as class member instead of a local variable.
                    // this way, the generated code works even it is in VB.NET
                    CodeStatementCollection coll = (CodeStatementCollection)codeObject;
                    CodeExpression expr = GetExpression(manager, value);
                    // When no expression is cached for the component yet, it is registered as the
                    // field reference this.<name>, so the Attach call and later references use
                    // that field.
                    if (expr == null)
                    {
                        string name = manager.GetName(value);
                        expr = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                        SetExpression(manager, value, expr);
                    }
                    // Serializing the Spread yields the argument expression, and GetUniqueName
                    // supplies both names shown in the comment statement placed before the call.
                    CodeExpression expShadowBox = SerializeToExpression(manager, nameBox.Spread);
                    CodeMethodInvokeExpression expr2 = new CodeMethodInvokeExpression(expr, "Attach", expShadowBox);
                    coll.Add(new CodeCommentStatement("Attach " + GetUniqueName(manager, value) + " to " + GetUniqueName(manager, nameBox.Spread)));
                    coll.Add(expr2);
                }
            }
            return codeObject;
        }
        /// <summary>
        /// Wraps a previous filter service: events and properties pass through it first, and then
        /// properties lose DataSource, DataMember and Items.
        /// </summary>
        private class NameTextboxFilterService : ITypeDescriptorFilterService
        {
            public ITypeDescriptorFilterService oldService;
            public NameTextboxFilterService(ITypeDescriptorFilterService oldService_)
            {
                oldService = oldService_;
            }

            #region ITypeDescriptorFilterService Members

            /// <summary>
            /// Attributes are neither changed nor passed to the wrapped service; returning true
            /// marks the filtered set as cacheable.
            /// </summary>
            public bool FilterAttributes(System.ComponentModel.IComponent component, System.Collections.IDictionary attributes)
            {
                return true;
            }

            public bool FilterEvents(System.ComponentModel.IComponent component, System.Collections.IDictionary events)
            {
                if (oldService != null)
                {
                    oldService.FilterEvents(component, events);
                }
                // The wrapped service's return value is ignored, so the result is reported as
                // cacheable.
                return true;
            }

            public bool FilterProperties(System.ComponentModel.IComponent component, System.Collections.IDictionary properties)
            {
                if (oldService != null)
                {
                    oldService.FilterProperties(component, properties);
                }
                // Keys are collected first and removed afterwards because the dictionary cannot be
                // modified while it is being enumerated.
                System.Collections.Generic.List<object> list_remove = new System.Collections.Generic.List<object>();
                foreach (DictionaryEntry de in properties)
                {
                    PropertyDescriptor pd = (PropertyDescriptor)de.Value;
                    if (pd.Name.Equals("DataSource") || pd.Name.Equals("DataMember") || pd.Name.Equals("Items"))
                    {
                        list_remove.Add(de.Key);
                    }
                }

                if (list_remove.Count > 0)
                {
                    // Keys are cast to string here, so this loop relies on the property dictionary
                    // being keyed by strings.
                    foreach (string key in list_remove)
                    {
                        properties.Remove(key);
                    }
                }
                return true;
            }

            #endregion
        }
    }
}
