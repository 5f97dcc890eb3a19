/*
 * Fills an editor's dropdown with the sheet names of the spread that a SpreadDataBindingAdapter is
 * bound to. Typing a name that is not in the list is still allowed.
 */
using System.ComponentModel;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Data
{
    /// <summary>
    /// Provides the activate sheet name combobox with the available sheets within the SheetView.
    /// </summary>
    public class SheetNameConverter : StringConverter
    {
        /// <summary>
        /// Initializes a new instance of the SheetNameConverter class.
        /// </summary>
        public SheetNameConverter()
        {
        }

        /// <summary>
        /// Returning true tells the editor to call GetStandardValues for a list of choices.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// False keeps the list advisory, so a typed value need not match a listed sheet name.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            SpreadDataBindingAdapter Adapter = context.Instance as SpreadDataBindingAdapter;

            // Without an adapter or any sheets, the base converter's values are used instead.
            if (Adapter == null || Adapter.Spread == null || Adapter.Spread.Sheets == null || Adapter.Spread.Sheets.Count == 0)
            {
                return base.GetStandardValues(context);
            }

            System.Collections.ArrayList sheetlist = new System.Collections.ArrayList();

            // Names keep the collection's order, and duplicates are listed as they occur.
            foreach (SheetView Sheet in Adapter.Spread.Sheets)
            {
                sheetlist.Add(Sheet.SheetName);
            }
            return new StandardValuesCollection(sheetlist);
        }
    }
}
