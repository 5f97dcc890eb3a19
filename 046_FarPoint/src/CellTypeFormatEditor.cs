/*
 * Lends another type's "Format" property editor to a property, with that type loaded at runtime
 * from an assembly-qualified name. GetEditStyle reports Modal only when that type can be resolved.
 * EditValue resolves the type and builds an instance of it through CreateDesignInstance. It then
 * asks TypeDescriptor for the editor of its Format property and forwards the call to that editor.
 * If any step fails, the incoming value is returned unchanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

internal class CellTypeFormatEditor : UITypeEditor
{
    public const string DesignAssemblyName = 
  "GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457";

    public override object EditValue(
      System.ComponentModel.ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
        try
        {
            Type t = Type.GetType(this.cellTypeName);
            // If GetFormatEditor returns null, calling EditValue on it throws, and the empty catch
            // leaves the original value as the result.
            value = GetFormatEditor(t).EditValue(context, provider, value);
        }
        catch
        {
        }
        return value;
    }

    public override UITypeEditorEditStyle GetEditStyle(
      System.ComponentModel.ITypeDescriptorContext context)
    {
        try
        {
            // Type.GetType returns null rather than throwing when the assembly cannot be found, so
            // the result is None.
            return IsDesignTypeAvailable() ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.None;
        }
        catch
        {
            return UITypeEditorEditStyle.None;
        }
    }

    private bool IsDesignTypeAvailable()
    {
        Type type = Type.GetType(this.cellTypeName);
        return type != null;
    }

    private UITypeEditor GetFormatEditor(Type type)
    {
        object component = CreateDesignInstance(type);
        try
        {
            // The property is looked up on the live instance so that any editor attribute on that
            // type's property is honored.
            if (this.FormatPropertyName != null && component != null)
                return TypeDescriptor.GetProperties(component)[this.FormatPropertyName]
    .GetEditor(typeof(UITypeEditor)) as UITypeEditor;

            return null;
        }
        catch
        {
            return null;
        }
    }

    private object CreateDesignInstance(Type type)
    {
        // The constructor gets an array of two nulls, so it must be a non-public instance
        // constructor that takes two parameters accepting null.
        ConstructorInfo constructor = type.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)[0];
        if (constructor != null)
            return constructor.Invoke(new object[2]);

        return null;
    }

    /// <summary>
    /// This is resolved with Type.GetType, so the named assembly must be loadable at design time.
    /// </summary>
    private string cellTypeName =
      "GrapeCity.Win.Spread.InputMan.CellType.GcTextBox,GrapeCity.Win.PluginInputMan.Design, " +
      "Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457";

    private string FormatPropertyName
    {
        get
        {
            return "Format";
        }
    }
}
