using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Picks the number format of a cell type at design time: none, the invariant culture's or
	/// the current culture's (a writable copy, which the property grid then edits).
	/// </summary>
	internal class NumberFormatEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (service == null)
				return value;
			ListBox list = new ListBox();
			list.BorderStyle = BorderStyle.None;
			list.Items.AddRange(new object[] { "(None)", "Invariant culture", "Current culture" });
			list.Click += delegate { service.CloseDropDown(); };
			service.DropDownControl(list);
			switch (list.SelectedIndex)
			{
				case 0:
					return null;
				case 1:
					return NumberFormatInfo.InvariantInfo.Clone();
				case 2:
					return NumberFormatInfo.CurrentInfo.Clone();
			}
			return value;
		}
	}
}
