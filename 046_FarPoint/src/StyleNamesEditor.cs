/*
 * Supplies the editor form for lists of ValidateActionBase items. When the edited instance is an
 * IRalraNoHost whose spread control has named styles, the names are copied into a string array.
 * That array is offered to the form as a service.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class StyleNamesEditor
    : CollectionEditorBase<ValidateActionBase>
{
    protected override ICollectionHost<ValidateActionBase> CreateEditorContainer(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
        int num;
        string[] obj
          = null;
        ServiceContainer container
          = new ServiceContainer(provider);
        // If the instance is not an IRalraNoHost or has no named styles, no string[] service is
        // registered.
        IRalraNoHost lf = context.Instance as IRalraNoHost;
        if (lf != null && lf.SpreadControl != null
          && lf.SpreadControl.NamedStyles != null
          && (num = lf.SpreadControl.NamedStyles.Count) > 0)
        {
            obj = new string[num];
            int num1 = 0;
            foreach (NamedStyle namedStyle in lf.SpreadControl.NamedStyles)
                obj[num1++] = namedStyle.Name;

            // The form can get the names by asking its provider for typeof(string[]).
            container.AddService(typeof(string[]), obj);
        }
        return new ValidateActionEditorForm(container);
    }
}
