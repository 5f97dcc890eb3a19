using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using FarPoint.Web.Spread.Design;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Edits the cells, columns or rows of a sheet at design time by opening the spread designer
	/// on the control that holds the sheet.
	/// </summary>
	internal class ColumnsEditor : UITypeEditor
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
