using System;
using System.Windows.Forms;

using System.Drawing;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace FarPoint.Win.Chart.Design
{
	#region class ImageEditor
	/// <summary>
	/// ImageEditor
	/// </summary>
	public class ImageEditor : UITypeEditor, IDisposable
	{
        internal FileDialog  fileDialog;
		/// <summary>
		/// This returns the loaded image, the property's current value if loading returned null, or
		/// the incoming value if the dialog was cancelled or loading threw.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (service != null)
				{
					// The dialog is created once and reused, so it remembers its last folder.
					// Dispose releases it.
					if (this.fileDialog == null)
					{
						this.fileDialog = new OpenFileDialog();
						this.fileDialog.Filter = "All image files(*.bmp,*.gif,*.jpg,*.jpeg,*.png,*.ico,*.emf,*.wmf)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.emf;*.wmf"
							+ "|Bitmap files(*.bmp,*.gif,*.jpg,*.jpeg,*.png,*.ico)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico"
							+ "|Metafiles(*.emf,*.wmf)|*.emf;*.wmf";
					}
					if ( this.fileDialog.ShowDialog() == DialogResult.OK )
					{
						String ai_s = this.fileDialog.FileName;
						try
						{
							value = global::ChartHelpers.LoadImageFromFile(ai_s);
							if (value == null)
							{
								// If there is no context or instance, the value becomes null,
								// which can clear the property.
								value = ((context != null) && (context.Instance != null)) ? context.PropertyDescriptor.GetValue(context.Instance) : null;
							}
						}
						catch
						{
							MessageBox.Show(DefaultResources.OpenFileErrorMessage, DefaultResources.OpenFileTitle);
						}
					}
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			Image img = e.Value as Image;
			if (img != null)
			{
				Rectangle r = e.Bounds;
				// The rectangle is shrunk by one pixel so the frame's right and bottom edges fall
				// inside the bounds.
				r.Width--;
				r.Height--;
				e.Graphics.DrawRectangle(SystemPens.WindowFrame, r);
				// The image is stretched to the whole bounds and drawn after the frame, so it
				// covers the frame.
				e.Graphics.DrawImage(img, e.Bounds);
			}
		}
        #region dispose
        /// <summary>
        /// Implements IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off of the finalization queue to prevent finalization
            // of this object that has already been disposed of.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases the file dialog when called with disposing set to true.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                if (this.fileDialog != null)
                {
                    this.fileDialog.Dispose();
                    this.fileDialog = null;
                }
            }
        }
        #endregion
    }
	#endregion
}
