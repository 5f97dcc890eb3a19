/*
 * Changes the editor choice: when the instance gives no required type, the editor registered for
 * string is used. A DateTime required type gets the editor registered for TimeSpan.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

internal class PropertyValueTypeEditor : DelegatingTypeEditor
{
	protected override UITypeEditor ResolveEditor(ITypeDescriptorContext context)
	{
		if (context == null) 
		{
			return null;
		}
		IRequiredTypeHolder holder = context.Instance as IRequiredTypeHolder;
		if (holder == null || holder.RequiredType == null) 
		{
			return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor)) as UITypeEditor;
		}
		if (holder.RequiredType == typeof(System.DateTime)) 
		{
			return TypeDescriptor.GetEditor(typeof(TimeSpan), typeof(UITypeEditor)) as UITypeEditor;
		}
		return  TypeDescriptor.GetEditor(holder.RequiredType, typeof(UITypeEditor)) as UITypeEditor;
	}
}
