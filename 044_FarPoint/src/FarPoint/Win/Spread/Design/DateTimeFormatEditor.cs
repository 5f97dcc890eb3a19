using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
	/// <summary>
	/// Drop-down editor for a DateTimeFormatInfo property with three choices: null, a copy of the
	/// invariant format, or a copy of the current culture's format.
	/// </summary>
	internal class DateTimeFormatEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// The names must match the list item texts exactly. Any other name leaves the property
		/// unchanged.
		/// </summary>
		void SetEditorProps(ITypeDescriptorContext context, string name) {
			switch (name) 
			{
				case("<not set>"):
					context.PropertyDescriptor.SetValue(context.Instance, null);
					break;

				case("Invariant Culture"):
					// Stores a clone, so the property never holds the shared culture instance
					// itself.
					context.PropertyDescriptor.SetValue(context.Instance, DateTimeFormatInfo.InvariantInfo.Clone());
					break;

				case("Current Culture"):
					context.PropertyDescriptor.SetValue(context.Instance, DateTimeFormatInfo.CurrentInfo.Clone());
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

					// If reading or matching the current value fails, the list is never shown and
					// the incoming value is handed back.
					try {
						SetListIndex(context, lb);
					}
					catch (ArgumentException) {
						return value;
					}
					// Leaves one spare row below the items: three items give four item heights.
					lb.Height = lb.ItemHeight * (lb.Items.Count + 1);

					// Hooked only after the initial selection is set, so setting it doesn't close
					// the drop-down before it opens.
					lb.SelectedIndexChanged += new EventHandler(ValueChanged);
					// Picking the item that is already selected writes nothing, so a matching
					// value already on the property stays as it is.
					int initIndex = lb.SelectedIndex;
					edSvc.DropDownControl(lb);
					
					if(lb.SelectedIndex != initIndex && lb.SelectedIndex > -1) {
							SetEditorProps(context, lb.SelectedItem.ToString());
					}

					// Reads the property back, so the caller gets what was actually stored rather
					// than the value passed in.
					return context.PropertyDescriptor.GetValue(context.Instance);

				}
			}

			return value;
		}

		/// <summary>
		/// Selects the item that matches the current value. A format equal to neither culture
		/// leaves nothing selected, so any pick then replaces it. Every exception in here comes out
		/// as ArgumentException.
		/// </summary>
		private void SetListIndex(System.ComponentModel.ITypeDescriptorContext context, ListBox list) {
			try {
				object valToCheck = context.PropertyDescriptor.GetValue(context.Instance);
				if (valToCheck == null) {
					list.SelectedIndex = 0;
					return;
				}
				else if (valToCheck is DateTimeFormatInfo) {
					// Invariant is tested first, so a current culture identical to it shows as
					// "Invariant Culture".
					if (EqualDateTimeFormats((DateTimeFormatInfo)DateTimeFormatInfo.InvariantInfo.Clone(),(DateTimeFormatInfo)valToCheck)) {
						list.SelectedIndex = 1;
						return;
					}
					else if (EqualDateTimeFormats((DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone(),(DateTimeFormatInfo)valToCheck)) {
						list.SelectedIndex = 2;
						return;
					}
				}
			}
			catch
			{
				throw new ArgumentException();
			}
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			if (context != null && context.Instance != null) {
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		/// <summary>
		/// Closes the drop-down on the first selection change, so a single click commits.
		/// </summary>
		private void ValueChanged(object sender, EventArgs e) {
			if (edSvc != null) {
				edSvc.CloseDropDown();
			}
		}

		/// <summary>
		/// Compares by value, not by reference. The four name arrays are checked element by
		/// element, then the patterns, separators, designators, week settings and calendar.
		/// </summary>
		static public bool EqualDateTimeFormats(DateTimeFormatInfo format1, DateTimeFormatInfo format2)
		{
			// Check Arrays
			if (format1.AbbreviatedDayNames.Length != format2.AbbreviatedDayNames.Length)
				return false;
			for (int i = 0; i < format1.AbbreviatedDayNames.Length; i++)
			{
				if (format1.AbbreviatedDayNames[i] != format2.AbbreviatedDayNames[i])
					return false;
			}
			if (format1.AbbreviatedMonthNames.Length != format2.AbbreviatedMonthNames.Length)
				return false;
			for (int i = 0; i < format1.AbbreviatedMonthNames.Length; i++)
			{
				if (format1.AbbreviatedMonthNames[i] != format2.AbbreviatedMonthNames[i])
					return false;
			}
			if (format1.DayNames.Length != format2.DayNames.Length)
				return false;
			for (int i = 0; i < format1.DayNames.Length; i++)
			{
				if (format1.DayNames[i] != format2.DayNames[i])
					return false;
			}
			if (format1.MonthNames.Length != format2.MonthNames.Length)
				return false;
			for (int i = 0; i < format1.MonthNames.Length; i++)
			{
				if (format1.MonthNames[i] != format2.MonthNames[i])
					return false;
			}

			// Check everything
			if (
				format1.AMDesignator.Equals(format2.AMDesignator)
				&& EqualsCalendar(format1.Calendar, format2.Calendar)
				&& format1.CalendarWeekRule.Equals(format2.CalendarWeekRule)
				&& format1.DateSeparator.Equals(format2.DateSeparator)
				&& format1.FirstDayOfWeek.Equals(format2.FirstDayOfWeek)
				&& format1.FullDateTimePattern.Equals(format2.FullDateTimePattern)
				&& format1.LongDatePattern.Equals(format2.LongDatePattern)
				&& format1.LongTimePattern.Equals(format2.LongTimePattern)
				&& format1.MonthDayPattern.Equals(format2.MonthDayPattern)
				&& format1.PMDesignator.Equals(format2.PMDesignator)
				&& format1.RFC1123Pattern.Equals(format2.RFC1123Pattern)
				&& format1.ShortDatePattern.Equals(format2.ShortDatePattern)
				&& format1.ShortTimePattern.Equals(format2.ShortTimePattern)
				&& format1.SortableDateTimePattern.Equals(format2.SortableDateTimePattern)
				&& format1.TimeSeparator.Equals(format2.TimeSeparator)
				&& format1.UniversalSortableDateTimePattern.Equals(format2.UniversalSortableDateTimePattern)
				&& format1.YearMonthPattern.Equals(format2.YearMonthPattern)
				)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Two calendars match when they are the same object, or when they share a type, equal eras
		/// and equal readable non-indexed public properties. Array-valued properties are compared
		/// cell by cell.
		/// </summary>
		static public bool EqualsCalendar(System.Globalization.Calendar c1, System.Globalization.Calendar c2) {
			// Check the easy stuff first, if it is the same obj also it is the same value
			if (object.ReferenceEquals(c1, c2))
			{
				return true;
			}
			Type type = c1.GetType();
			// if these are of differnet types they are not the same
			if (type != c2.GetType())
			{
				return false;
			}
			// if one is null and other is not, then they are not the same
			if ((c1.Eras == null && c2.Eras != null) || (c1.Eras != null && c2.Eras == null))
			{
				return false;
			}
			// If they do not have the same eras, then they are not the same
			if (c1.Eras != null)
			{
				int length = c1.Eras.Length;
				if (length != c2.Eras.Length)
				{
					return false;
				}
				for (int i = 0; i < length; i++)
				{
					if (c1.Eras[i] != c2.Eras[i])
					{
						return false;
					}
				}
			}
			// if we get here we probably have somthing to compare
			PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			foreach (PropertyInfo info in properties)
			{
				if (info.CanRead && info.GetIndexParameters().Length == 0)
				{
					// we are only throwing it away if the first value is set and differs from the second
					object value1 = info.GetValue(c1, null);
					object value2 = info.GetValue(c2, null);
					if ((value1 != null && value2 == null) || (value1 != null && !value1.Equals(value2)))
					{
						// check for array
						if ((value1 is Array) && (value2 is Array))
						{
							Array a1 = (Array)value1;
							Array a2 = (Array)value2;
							// arrays with different ranks, not the same
							if (a1.Rank == a2.Rank)
							{
								int rank = a1.Rank;
								int[] currentBounds = new int[rank];
								// The walk starts at the last index and counts down to all zeros,
								// like an odometer. For a 2x3 array the order is [1,2], [1,1],
								// [1,0], [0,2] and so on.
								int[] maxBounds = new int[rank];
								for (int i = 0; i < rank; i++)
								{
									int count =  a1.GetLength(i);
									if (count != a2.GetLength(i))
									{
										return false;
									}
									count--;
									currentBounds[i] = maxBounds[i] = count;
								}
								bool flag1;
								do
								{
									// walk the array comparing as we go
									object obj3 = a1.GetValue(currentBounds);
									object obj4 = a2.GetValue(currentBounds);
									// make sure that they are both not null and that object1 Equals object2
									if ((obj3 == null && obj4 != null) || (obj3 != null && !obj3.Equals(obj4)))
									{
										return false;
									}
									// adavance the clock, so to speek
									flag1 = false;
									for (int i = rank - 1; i >= 0; i--)
									{
										// if it time for the next tick
										if (currentBounds[i] > 0)
										{
											currentBounds[i]--;
											// set the go again flag
											flag1 = true;
											break;
										}
										// if it is not time for the next tick
										// reset the counter for this "cell" of the inner rank
										// and loop again, incrementing the wheel up by one
										currentBounds[i] = maxBounds[i];
									}
								}
								while (flag1);
								return true;
							}
						}
						// if we are not both arrays, or both arrays with same rank we are stuck here
						return false;
					}
				}
			}
			// the objects are the same and no differences were found, return true
			return true;			
		}
	}
}
