/*
 * Offers a drop-down list with three choices for a NumberFormatInfo property: not set, invariant
 * culture, and current culture. EditValue preselects the entry that matches the current value
 * through SetListIndex, then shows the list. ValueChanged closes the list as soon as the selection
 * changes. SetEditorProps writes the chosen value back through the PropertyDescriptor.
 * EqualNumberFormats decides the match by comparing group-size arrays and scalar formatting
 * properties one by one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Globalization;

namespace FarPoint.Win.Spread.Design
{
	internal class NumberFormatEditor : UITypeEditor
	{
		/// <summary>
		/// Saved by EditValue so that ValueChanged can close the drop-down shown in the same call.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// Matches the exact list labels, and any other text changes nothing. The culture choices
		/// store a clone, so the property gets its own writable copy instead of the shared
		/// instance.
		/// </summary>
		void SetEditorProps(ITypeDescriptorContext context, string name) {
			switch (name) 
			{
				case("<not set>"):
					context.PropertyDescriptor.SetValue(context.Instance, null);
					break;

				case("Invariant Culture"):
					context.PropertyDescriptor.SetValue(context.Instance, NumberFormatInfo.InvariantInfo.Clone());
					break;

				case("Current Culture"):
					context.PropertyDescriptor.SetValue(context.Instance, NumberFormatInfo.CurrentInfo.Clone());
					break;
			}
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if (context != null && context.Instance != null && provider != null) {
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null) {
					ListBox lb = new ListBox();
					lb.BorderStyle = BorderStyle.FixedSingle;
					lb.Width = 103;
					
					lb.Items.Add("<not set>");
					lb.Items.Add("Invariant Culture");
					lb.Items.Add("Current Culture");

					try {
						// If reading or matching the current value fails, the original value is
						// returned and no list is shown.
						SetListIndex(context, lb);
					}
					catch (ArgumentException) {
						return value;
					}
					// With three items this is four item heights, one spare row; IntegralHeight is
					// turned off so the list keeps that height.
					lb.Height = lb.ItemHeight * (lb.Items.Count + 1);

					lb.SelectedIndexChanged += new EventHandler(ValueChanged);
					lb.IntegralHeight = false;
					// Stays -1 when the current value matches no option (a custom format). In that
					// case any pick counts as a change.
					int initIndex = lb.SelectedIndex;
					edSvc.DropDownControl(lb);
					
					// Re-picking the preselected entry leaves the property untouched.
					if(lb.SelectedIndex != initIndex && lb.SelectedIndex > -1) {
							SetEditorProps(context, lb.SelectedItem.ToString());
					}
					
					// Returns the property's value as read back after the write, not the value
					// parameter.
					return context.PropertyDescriptor.GetValue(context.Instance);

				}
			}

			return value;
		}

		/// <summary>
		/// Invariant is tested before current, so when the current culture formats exactly like
		/// invariant, index 1 is chosen. An unmatched format leaves no selection.
		/// </summary>
		private void SetListIndex(ITypeDescriptorContext context, ListBox list) {
			try {
				object valToCheck = context.PropertyDescriptor.GetValue(context.Instance);
				if (valToCheck == null) {
					list.SelectedIndex = 0;
					return;
				}
				else if (valToCheck is NumberFormatInfo) {
					if (EqualNumberFormats(NumberFormatInfo.InvariantInfo,(NumberFormatInfo)valToCheck)) {
						list.SelectedIndex = 1;
						return;
					}
					else if (EqualNumberFormats(NumberFormatInfo.CurrentInfo,(NumberFormatInfo)valToCheck)) {
						list.SelectedIndex = 2;
						return;
					}
				}
			}
			catch
			{
				// Any failure in reading or comparing is turned into an ArgumentException, which
				// EditValue catches.
				throw new ArgumentException();
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			if (context != null && context.Instance != null) {
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		private void ValueChanged(object sender, EventArgs e) {
			if (edSvc != null) {
				edSvc.CloseDropDown();
			}
		}

		/// <summary>
		/// Group-size arrays must match in length and in each element, e.g. {3} against {3,2} is
		/// false. After that, every listed scalar property must be Equal for the result to be true.
		/// </summary>
		public static bool EqualNumberFormats(NumberFormatInfo format1, NumberFormatInfo format2)
		{
			// Check Arrays
			if (format1.CurrencyGroupSizes.Length != format2.CurrencyGroupSizes.Length)
				return false;
			for (int i = 0; i < format1.CurrencyGroupSizes.Length; i++)
			{
				if (format1.CurrencyGroupSizes[i] != format2.CurrencyGroupSizes[i])
					return false;
			}

			if (format1.NumberGroupSizes.Length != format2.NumberGroupSizes.Length)
				return false;
			for (int i = 0; i < format1.NumberGroupSizes.Length; i++)
			{
				if (format1.NumberGroupSizes[i] != format2.NumberGroupSizes[i])
					return false;
			}

			if (format1.PercentGroupSizes.Length != format2.PercentGroupSizes.Length)
				return false;
			for (int i = 0; i < format1.PercentGroupSizes.Length; i++)
			{
				if (format1.PercentGroupSizes[i] != format2.PercentGroupSizes[i])
					return false;
			}

			if (
				format1.CurrencyDecimalDigits.Equals(format2.CurrencyDecimalDigits)
				&& format1.CurrencyDecimalSeparator.Equals(format2.CurrencyDecimalSeparator)
				&& format1.CurrencyGroupSeparator.Equals(format2.CurrencyGroupSeparator)
				&& format1.CurrencyNegativePattern.Equals(format2.CurrencyNegativePattern)
				&& format1.CurrencyPositivePattern.Equals(format2.CurrencyPositivePattern)
				&& format1.CurrencySymbol.Equals(format2.CurrencySymbol)
				&& format1.NaNSymbol.Equals(format2.NaNSymbol)
				&& format1.NegativeInfinitySymbol.Equals(format2.NegativeInfinitySymbol)
				&& format1.NegativeSign.Equals(format2.NegativeSign)
				&& format1.NumberDecimalDigits.Equals(format2.NumberDecimalDigits)
				&& format1.NumberDecimalSeparator.Equals(format2.NumberDecimalSeparator)
				&& format1.NumberGroupSeparator.Equals(format2.NumberGroupSeparator)
				&& format1.NumberNegativePattern.Equals(format2.NumberNegativePattern)
				&& format1.PercentDecimalDigits.Equals(format2.PercentDecimalDigits)
				&& format1.PercentDecimalSeparator.Equals(format2.PercentDecimalSeparator)
				&& format1.PercentGroupSeparator.Equals(format2.PercentGroupSeparator)
				&& format1.PercentNegativePattern.Equals(format2.PercentNegativePattern)
				&& format1.PercentPositivePattern.Equals(format2.PercentPositivePattern)
				&& format1.PercentSymbol.Equals(format2.PercentSymbol)
				&& format1.PerMilleSymbol.Equals(format2.PerMilleSymbol)
				&& format1.PositiveInfinitySymbol.Equals(format2.PositiveInfinitySymbol)
				&& format1.PositiveSign.Equals(format2.PositiveSign)
				)
				return true;
			else
				return false;
		}
	}
}
