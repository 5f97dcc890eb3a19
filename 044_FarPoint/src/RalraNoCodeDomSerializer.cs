/*
 * Extends the base CodeDom serializer for RalraNo forms. During instance creation it registers
 * itself as a designer service, then removes it and loads design-time-only properties from
 * resources. It also sets CodeDomDeserializing on RalraNo instances. Full deserialization suspends
 * layout on every container control and resumes it afterward.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class RalraNoCodeDomSerializer : CodeDomSerializer
{
	private static readonly Attribute[] designTimeProperties = new Attribute[] { DesignOnlyAttribute.Yes };

	protected override object DeserializeInstance(IDesignerSerializationManager manager, Type type, object[] parameters, string name, bool addToContainer)
	{
		object deserialize = null;
		IDesignerHost host = manager.GetService(typeof(IDesignerHost)) as IDesignerHost;
		if (host != null)
		{
			// While the base creates the instance, code run from that creation can obtain this
			// serializer through GetService.
			host.AddService(typeof(RalraNoCodeDomSerializer), this);
		}
		deserialize = base.DeserializeInstance(manager, type, parameters, name, addToContainer);
		if (host != null)
		{
			host.RemoveService(typeof(RalraNoCodeDomSerializer));
		}
		if (deserialize != null)
		{
			this.DeserializePropertiesFromResources(manager, deserialize, designTimeProperties);
		}
		if (deserialize is RalraNo sprd)
		{
			// The flag is set after the base creation and resource loading, so it does not apply
			// during those steps.
			sprd.CodeDomDeserializing = true;
		}
		return deserialize;
	}

	public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
	{
		if (manager == null | codeObject == null)
		{
			throw new ArgumentNullException(manager == null ? "manager" : "codeObject");
		}
		IContainer container = (IContainer)manager.GetService(typeof(IContainer));
		ArrayList suspended = null;
		if (container != null)
		{
			// Layout is suspended on every Control component so it isn't recalculated after each
			// deserialized statement.
			suspended = new ArrayList(container.Components.Count);
			foreach (IComponent obj in container.Components)
			{
				Control ctl = obj as Control;

				if (ctl != null)					
				{
					ctl.SuspendLayout();
					suspended.Add(ctl);
				}
			}
		}
		object returnValue = null;
		try
		{
			returnValue = base.Deserialize(manager, codeObject);
		}
		finally
		{
			// Resuming in finally with performLayout true lays everything out once, even if
			// deserialization throws.
			if (suspended != null)
			{
				foreach (Control ctl in suspended)
				{
					ctl.ResumeLayout(true);
				}
			}
		}
		return returnValue;
	}
}
