using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides an object to manage my ScrollBarButton editor.
	/// </summary>
	internal class ScrollBarButtonsEditor : UITypeEditor
	{
		/// <summary>
		/// Provides Windows Forms editor service support.
		/// </summary>
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_editorService;

		/// <summary>
		/// Edits the specified object's value using the editor style indicated by the <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> method.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
		/// <param name="provider">A service provider object through which editing services may be obtained.</param>
		/// <param name="value">An instance of the value being edited.</param>
		/// <returns>
		/// The new value of the object. If the value of the object has not changed, this should return the same object it was passed.
		/// </returns>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Editing needs both a component instance and a service provider; without them the
			// value is returned unchanged.
			if (context != null && context.Instance != null && provider != null)
			{
				m_editorService = (System.Windows.Forms.Design.IWindowsFormsEditorService)provider.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService));
				if (m_editorService != null)
				{
					// The collection is read through the property descriptor rather than taken
					// from value, so the dialog edits what the component currently holds.
					FpScrollBarButtonCollection collection = (FpScrollBarButtonCollection)context.PropertyDescriptor.GetValue(context.Instance);
					ScrollBarButtonsEditorForm editor = new ScrollBarButtonsEditorForm(collection);

					// Cancelling the dialog, or a dialog that produced no collection, leaves the
					// property unchanged by returning the original value.
					if (m_editorService.ShowDialog(editor) == DialogResult.OK && editor.buttonCollection != null)
					{
						return editor.buttonCollection;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Gets the editor style used by the <see cref="M:System.Drawing.Design.UITypeEditor.EditValue"/> method.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
		/// <returns>
		/// A <see cref="T:System.Drawing.Design.UITypeEditorEditStyle"/> value that indicates the style of editor used by <see cref="M:System.Drawing.Design.UITypeEditor.EditValue"/>. If the <see cref="T:System.Drawing.Design.UITypeEditor"/> does not support this method, then <see cref="M:System.Drawing.Design.UITypeEditor.GetEditStyle"/> will return <see cref="F:System.Drawing.Design.UITypeEditorEditStyle.None"/>.
		/// </returns>
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			// A modal dialog is offered only when there is an instance to edit; otherwise the base
			// style is used.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}
	}
}
