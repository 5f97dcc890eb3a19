using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Spread.Design
{
    /// <summary>
    /// Drop-down editor of a flags enum property: one check box per named value of the enum
    /// given to the constructor; the checked values are combined into the property value.
    /// The editors of the single enums only pass their enum type.
    /// </summary>
    internal class FlagsEnumUITypeEditor : UITypeEditor
    {
        private readonly Type enumType;

        public FlagsEnumUITypeEditor(Type enumType)
        {
            this.enumType = enumType;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider == null)
                return value;
            IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
                return value;

            long current = value == null ? 0 : Convert.ToInt64(value);
            CheckedListBox list = new CheckedListBox();
            list.CheckOnClick = true;
            list.BorderStyle = BorderStyle.None;
            foreach (string name in Enum.GetNames(enumType))
            {
                long bits = Convert.ToInt64(Enum.Parse(enumType, name));
                // A value of no bits (None) is what is left when nothing is checked: no box of its own.
                if (bits == 0)
                    continue;
                list.Items.Add(name, (current & bits) == bits);
            }
            list.Height = Math.Min(list.ItemHeight * (list.Items.Count + 1), 400);
            service.DropDownControl(list);

            long result = 0;
            foreach (object item in list.CheckedItems)
            {
                result |= Convert.ToInt64(Enum.Parse(enumType, (string)item));
            }
            list.Dispose();
            return Enum.ToObject(enumType, result);
        }
    }
}
