/*
 * Supplies the editing dialog for AppearanceStyleInfo collections: a new ServiceContainer parented
 * to the given provider goes to a CellStyleCollectionEditorForm, which is returned as the
 * collection host.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

class AppearanceStyleEditor : CollectionEditorBase<AppearanceStyleInfo>
{

	protected override ICollectionHost<AppearanceStyleInfo> CreateEditorContainer(ITypeDescriptorContext context, IServiceProvider provider, object value)
	{

		System.ComponentModel.Design.ServiceContainer sc = new System.ComponentModel.Design.ServiceContainer(provider);

		CellStyleCollectionEditorForm form = new CellStyleCollectionEditorForm(sc);

		return form;
	}
}
