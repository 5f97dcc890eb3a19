/*
 * Edits a collection property through a modal dialog that subclasses build in CreateEditorForm,
 * wrapping the edit in a designer transaction when a designer host exists. On OK, the original
 * collection is cleared and refilled with clones of the dialog's items between changing and
 * changed notifications, so the same collection instance is returned. The transaction is committed
 * after OK and cancelled after any other dialog result.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

internal abstract class CollectionEditorBase<T> : UITypeEditor where T : ICloneable {
	protected abstract IItemCollectionHolder<T> CreateEditorForm(ITypeDescriptorContext context, IServiceProvider provider, object value);
	
	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
		return UITypeEditorEditStyle.Modal;
	}
	
	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
		IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
		DesignerTransaction transaction = null;
		// Set to false only when the dialog closes without OK; the finally block reads it to
		// choose between Commit and Cancel.
		bool commit = true;
		using (IItemCollectionHolder<T> form = CreateEditorForm(context, provider, value)) {
			Collection<T> collection = value as Collection<T>;
			form.Items = collection;
			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			try {
				if (editorService != null) {
					try {
						if (host != null) {
							// The undo description is a localized format string filled with the
							// item type's name.
							transaction = host.CreateTransaction(string.Format(SpreadResources.ResourceManager.GetString("CollectionBaseEditor:ModifiedDesc", System.Globalization.CultureInfo.CurrentUICulture), typeof(T).Name));
						}
					}
					catch (CheckoutException ex) {
						// A cancelled checkout aborts the edit and hands back the original value
						// unchanged, with no transaction open.
						if (ex == CheckoutException.Canceled) {
							return value;
						}
						throw;
					}
					if (editorService.ShowDialog(form as System.Windows.Forms.Form) == System.Windows.Forms.DialogResult.OK) {
						BeginComponentChange(context);
						// Clearing first means the property ends up holding exactly the dialog's
						// items, each added as a clone of the form's item.
						collection.Clear();
						foreach (T item in form.Items) {
							collection.Add((T)item.Clone());
						}
						EndComponentChange(context);
						return collection;
					}
					commit = false;
				}
			}
			finally {
				if (transaction != null) {
					if (commit) {
						transaction.Commit();
					}
					else {
						transaction.Cancel();
					}
				}
			}
			return collection;
		}
	}
	
	protected virtual void BeginComponentChange(ITypeDescriptorContext context) {
		context.OnComponentChanging();
	}
	
	protected virtual void EndComponentChange(ITypeDescriptorContext context) {
		context.OnComponentChanged();
	}
}
