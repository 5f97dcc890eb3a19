using FarPoint.Win.Chart;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Chart.Design{

    /// <summary>
    /// Represents a type editor for working with a Bevel.
    /// </summary>
    public class BevelEditor : System.Drawing.Design.UITypeEditor{
      /// <summary>
      /// Initializes a new instance of the BevelEditor class.
      /// </summary>
      public BevelEditor(){
      }

      /// <summary>
      /// Displays the editor and returns the value edited.
      /// </summary>
      /// <param name="context"> 
      /// An System.ComponentModel.ITypeDescriptorContext that indicates
      /// the context in which the type editor is invoked.
      /// </param>
      /// <param name="provider">
      /// An System.IServiceProvider that indicates the service
      /// provider from which to obtain service.
      /// </param>
      /// <param name="value">
      /// An instance of the type to edit.
      /// </param>
      /// <returns>
      /// An instance of the type created by the editor.
      /// </returns>
      [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand,Name = "FullTrust")]      
      public override object EditValue(System.ComponentModel.ITypeDescriptorContext context,System.IServiceProvider provider,object value){
        // The dialog is created fresh on every edit, so no state from an earlier edit carries
        // over.
        BevelDialog dialog = new BevelDialog();

        // The cast throws if the property value is not a Bevel; a null value passes through to the
        // dialog.
        dialog.Bevel = (Bevel)value;
        DialogResult result = dialog.ShowDialog();

        // Cancel or close returns the original object unchanged, so the designer sees no edit.
        if (result == DialogResult.OK)
          return dialog.Bevel;
        else
          return value;
      }

      /// <summary>
      /// Gets the type of the editor.
      /// </summary>
      /// <param name="context">
      /// An System.ComponentModel.ITypeDescriptorContext that indicates
      /// the context in which the type editor is invoked.
      /// </param>
      /// <returns> 
      /// A UITypeEditorEditStyle enumeration value that indicates
      /// the current editing style and when it will be shown
      /// </returns>
      [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand,Name = "FullTrust")]
      public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context){
        // Modal makes the property grid show an ellipsis button that opens the dialog.
        return System.Drawing.Design.UITypeEditorEditStyle.Modal;
      }
	}
}
