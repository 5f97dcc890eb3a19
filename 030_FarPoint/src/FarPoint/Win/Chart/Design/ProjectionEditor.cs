using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;

namespace FarPoint.Win.Chart.Design
{
	/// <summary>
	/// The FarPoint.Win.Chart.Projection editor.
	/// </summary>
	public class ProjectionEditor : UITypeEditor
	{
		/// <summary>
		/// Initializes the FarPoint.Win.Chart.ProjectionEditor class.
		/// </summary>
		public ProjectionEditor()
		{
		}
		/// <summary>
		/// Edits the value.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="provider">The provider.</param>
		/// <param name="value">The value.</param>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ProjectionDialog dialog = new ProjectionDialog();

			// The cast throws InvalidCastException when the property holds anything other than a
			// Projection. The setter also selects the matching radio button and fills the angle
			// box.
			dialog.CurrentProjection = (Projection)value;

			DialogResult result = dialog.ShowDialog();
			// Any result other than OK, including closing the window, returns the incoming value,
			// so the property is left unchanged.
			if (result == DialogResult.OK)
			{
				return dialog.CurrentProjection;
			}

			return value;
		}
		/// <summary>
		/// Gets the edit style.
		/// </summary>
		/// <param name="context">The context.</param>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the property grid show an ellipsis button, and clicking it calls
			// EditValue.
			return UITypeEditorEditStyle.Modal;
		}
	}
}
