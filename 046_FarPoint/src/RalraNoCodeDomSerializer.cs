/*
 * Custom CodeDOM serializer for RalraNo. During deserialization, it suspends layout on every
 * Control in the designer's container while the code is read, and resumes it afterwards even when
 * reading fails. When an instance is created, this serializer is registered as a host service only
 * while base creation runs. The new object's design-only properties are then restored from
 * resources, and a RalraNo result is flagged through CodeDomDeserializing.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using FarPoint.Win.Spread;

// If we don't do this here, then it won't work because the 
// designer takes over and refuses to give up serialization
// responsibilities.
internal class RalraNoCodeDomSerializer : CodeDomSerializer
{
    private static readonly System.Attribute[] designTimeAttributes = new System.Attribute[]
    {
        DesignOnlyAttribute.Yes
    };
    protected override object DeserializeInstance(IDesignerSerializationManager manager, Type type, object[] parameters, string name, bool addToContainer)
    {
        IDesignerHost designerHost = manager.GetService(typeof(IDesignerHost)) as IDesignerHost;
        if (designerHost != null)
        {
            // Registering itself lets code that runs during base creation find this serializer
            // through the host; the service is removed right afterwards.
            designerHost.AddService(typeof(RalraNoCodeDomSerializer), this);
        }
        object result = base.DeserializeInstance(manager, type, parameters, name, addToContainer);
        if (designerHost != null)
        {
            designerHost.RemoveService(typeof(RalraNoCodeDomSerializer));
        }
        if (result != null)
        {
            // designTimeAttributes restricts this to design-only properties, which are read from
            // resources rather than from code.
            base.DeserializePropertiesFromResources(manager, result, designTimeAttributes);
        }
        if (result is RalraNo)
        {
            ((RalraNo)result).CodeDomDeserializing = true;
        }
        return result;
    }
    public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
    {
        // A null argument raises ArgumentNullException naming the first null one, with manager
        // checked first.
        if (manager == null || codeObject == null)
        {
            throw new ArgumentNullException((manager == null) ? "manager" : "codeObject");
        }
        IContainer container = (IContainer)manager.GetService(typeof(IContainer));
        ArrayList arrayList = null;
        if (container != null)
        {
            arrayList = new ArrayList(container.Components.Count);
            foreach (IComponent component in container.Components)
            {
                Control control = component as Control;
                if (control != null)
                {
                    // Layout is suspended before base deserialization, so each control is laid out
                    // once, at ResumeLayout(true), rather than after each assignment.
                    control.SuspendLayout();
                    arrayList.Add(control);
                }
            }
        }
        object result = null;
        try
        {
            result = base.Deserialize(manager, codeObject);
        }
        finally
        {
            // The finally block resumes every suspended control even if deserialization throws;
            // passing true performs any pending layout.
            if (arrayList != null)
            {
                foreach (Control control2 in arrayList)
                {
                    control2.ResumeLayout(true);
                }
            }
        }
        return result;
    }
}
