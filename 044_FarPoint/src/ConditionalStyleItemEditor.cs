/*
 * Supplies the dialog for ConditionalStyleItem collections; the form gets a ServiceContainer whose
 * unresolved service lookups fall through to the designer's provider.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using FarPoint.Win.Spread;

internal class ConditionalStyleItemEditor : CollectionEditorBase<ConditionalStyleItem> {

	protected override IItemCollectionHolder<ConditionalStyleItem> CreateEditorForm(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
	{
		ServiceContainer container = new ServiceContainer(provider);
		ConditionalStyleEditorForm form = new ConditionalStyleEditorForm(container);
		return form;
	}
}
