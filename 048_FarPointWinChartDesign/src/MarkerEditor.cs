using System;
using System.Drawing.Design;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// MarkerEditor is a helper class that allows you to modify the properties of a Series beginning in Design mode.
    /// The MarkerEditor provides a user interface (UI) that enables you to edit the MarkerCollection.
    /// </summary>
    public class MarkerEditor : UITypeEditor
    {
        /// <summary>
        /// ctor
        /// </summary>
        public MarkerEditor()
        {
        }

        /// <summary>
        /// Launches the MarkerDialog
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            MarkerDialog dlg = new MarkerDialog();
            // The cast throws if value is not a Marker. A null value passes through as null.
            dlg.Marker = (FarPoint.Win.Chart.Marker)value;

            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            // Any result other than OK returns the original value unchanged, so cancelling never
            // replaces the marker.
            if (result == System.Windows.Forms.DialogResult.OK)
                return dlg.Marker;
            return value;
        }

        /// <summary>
        /// Gets the style in which the UITypeEditor is used
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Modal style makes the property grid show a "..." button that opens the dialog.
            return UITypeEditorEditStyle.Modal;
        }
    }
}
