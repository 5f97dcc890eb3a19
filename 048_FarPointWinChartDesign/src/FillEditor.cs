using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// This class defines the FillEditor.
    /// </summary>
	public class FillEditor : UITypeEditor
    {
        /// <summary>
        /// FillEditor Constructor
        /// </summary>
        public FillEditor() : base() { }


        /// <summary>
        /// EditValue method is called by the designer to allow us to modify the property.
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            FillDialog f = new FillDialog();
            // The value must be a Fill or null; any other type makes this cast throw.
            f.Fill = (Fill)value;
            DialogResult d = f.ShowDialog();
            if (d == DialogResult.OK)
            {
                return f.Fill;
            }
            // On cancel, the original value is returned unchanged.
            return value;
        }

        /// <summary>
        /// Get the edit style supported by this editor
        /// </summary>
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return UITypeEditorEditStyle.None;
            }
            // Read-only properties get no editor button.
            if (context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.None;
            }

            return UITypeEditorEditStyle.Modal;
        }
    }
}
