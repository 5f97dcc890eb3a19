/*
 * Forwards every editor operation to the UITypeEditor registered for the type that the edited
 * instance reports through IRequiredTypeHolder. When none resolves, the base UITypeEditor
 * behaviour is used instead. ResolveEditor is the single lookup point, run afresh on each call,
 * and subclasses override it to change the choice.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

internal class DelegatingTypeEditor : UITypeEditor
{
	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)  
	{
		UITypeEditor editor = ResolveEditor(context);
		if (editor != null)
		{
			return editor.GetEditStyle(context);
		}
		return base.GetEditStyle(context);
	}
	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
	{
		UITypeEditor editor = ResolveEditor(context);
		if (editor != null)
		{
			try 
			{
				return editor.EditValue(context, provider, value);
			} 
			catch 
			{
				// If the resolved editor throws, it is called once more with a null value; an
				// exception from that second call propagates.
				value = null;
				return editor.EditValue(context, provider, value);
			}
		}
		return base.EditValue(context, provider, value);
	}

	protected virtual UITypeEditor ResolveEditor(ITypeDescriptorContext context)
	{
		if (context == null) 
		{
			return null;
		}
		IRequiredTypeHolder holder = context.Instance as IRequiredTypeHolder;
		// A missing context, holder or required type all yield null, which selects the base
		// behaviour.
		if (holder == null || holder.RequiredType == null) 
		{
			return null;
		}
		return  TypeDescriptor.GetEditor(holder.RequiredType, typeof(UITypeEditor)) as UITypeEditor;
	}

	public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
	{
		UITypeEditor editor = ResolveEditor(context);
		if (editor != null) 
		{
			return editor.GetPaintValueSupported(context);
		}
		return base.GetPaintValueSupported(context);
	}
	public override void PaintValue(PaintValueEventArgs e)
	{
		UITypeEditor editor = ResolveEditor(e.Context);
		if (editor != null)
		{
			editor.PaintValue(e);
		}
		// Base painting runs after the delegate's, even when an editor was resolved.
		base.PaintValue(e);
	}
}
