/*
 * Base class for modal editors of Collection<T> values. A subclass supplies the form through
 * CreateEditorContainer. EditValue gives that form the collection and shows it through
 * IWindowsFormsEditorService inside a designer transaction. When the user clicks OK, it refills
 * the same collection instance with clones of the form's items, between the changing and changed
 * notifications. T must be ICloneable so that items edited in the form are copied back rather than
 * shared with it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;

/// <summary>
/// Represents an editor for validate type
/// </summary>
internal abstract class CollectionEditorBase<T>
    : UITypeEditor where T: ICloneable
{
    #region Protected method

    /// <summary>
    /// Create edit form.
    /// </summary>
    /// <param name="context">ITypeDesriptorContext</param>
    /// <param name="provider">IServiceProvider</param>
    /// <param name="value">Editing value</param>
    /// <returns>Created editor form.</returns>
    protected abstract ICollectionHost<T> CreateEditorContainer(ITypeDescriptorContext context, IServiceProvider provider, object value);

    #endregion
    /// <summary>
    /// Edit style.
    /// </summary>
    /// <param name="context">ITypeDesriptorContext</param>
    /// <returns>UITypeEditroEditorStyle.Modal</returns>
    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
    {
        return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }
    /// <summary>
    /// Edit vlaue of the supported validate object.
    /// </summary>
    /// <param name="context">ITypeDesriptorContext</param>
    /// <param name="provider">IServiceProvider</param>
    /// <param name="value">Editing value</param>
    /// <returns>An editing value.</returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // A null context throws here, because it is used before any check.
        IDesignerHost host = context.GetService(typeof(IDesignerHost)) as IDesignerHost;
        DesignerTransaction designTransaction = null;
        bool commit = true;
        // The using block disposes the form on every return path.
        using (ICollectionHost<T> editor = CreateEditorContainer(context, provider, value))
        {
            // Values that are not a Collection<T> become null here.
            Collection<T> coll = value as Collection<T>;
            editor.Items = coll;
            IWindowsFormsEditorService svc =
                provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            try
            {
                // Without an editor service no dialog is shown and the collection is returned
                // untouched.
                if (svc != null)
                {
                    try
                    {
                        if (host != null)
                        {
                            // The undo description is a localized format string filled with the
                            // item type name, such as the name of ConditionalStyleItem.
                            designTransaction = host.CreateTransaction(string.Format(
                            SpreadResources.ResourceStrings2.GetString("CollectionBaseEditor:ModifiedDesc",
                            CultureInfo.CurrentUICulture), typeof(T).Name));
                        }
                    }
                    catch (CheckoutException ex)
                    {
                        // A user-cancelled source-control checkout quietly returns the original
                        // value; any other checkout failure propagates.
                        if (!object.ReferenceEquals(CheckoutException.Canceled, ex))
                            throw;
                        return value;
                    }
                    // The form must derive from Form, since it is cast for ShowDialog.
                    if (svc.ShowDialog(editor as Form) == System.Windows.Forms.DialogResult.OK)
                    {
                        // Changing is raised before the collection is cleared and Changed after it
                        // is refilled, so the designer can record the edit.
                        this.NotifyChanging(context);
                        // The collection is edited in place, so the component keeps the same
                        // instance.
                        coll.Clear();
                        foreach (T ano in editor.Items)
                            coll.Add((T)ano.Clone());
                        this.NotifyChanged(context);
                        return coll;
                    }
                    // Only a non-OK close clears commit; an OK return or an exception leaves it
                    // true, so the transaction is committed.
                    commit = false;
                }
            }
            finally
            {
                if (designTransaction != null)
                {
                    if (commit) designTransaction.Commit(); else designTransaction.Cancel();
                }
            }
            return coll;
        }
    }

    /// <summary>
    /// These hooks are virtual so that subclasses can notify through something other than the
    /// context.
    /// </summary>
    protected virtual void NotifyChanging(ITypeDescriptorContext context)
    {
        context.OnComponentChanging();
    }

    protected virtual void NotifyChanged(ITypeDescriptorContext context)
    {
        context.OnComponentChanged();
    }
}
