using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Edits the row template of a sheet at design time in the spread designer of the control
	/// that holds the sheet.
	/// </summary>
	internal class RowTemplateEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			SheetView sheet = context == null ? null : context.Instance as SheetView;
			IDesignerHost host = provider == null ? null : provider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (sheet == null || sheet.RalraNo == null || host == null)
				return value;
			SpreadDesigner designer = host.GetDesigner(sheet.RalraNo) as SpreadDesigner;
			if (designer != null)
				designer.ShowDesigner();
			return value;
		}
	}
}
