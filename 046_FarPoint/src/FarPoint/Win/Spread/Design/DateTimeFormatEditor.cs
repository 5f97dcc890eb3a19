/*
 * Provides two drop-down property editors, one for a DateTimeFormatInfo and one for a
 * NumberFormatInfo. Each shows a three-entry list: "<not set>" stores null, and the two culture
 * entries store a clone of the invariant or the current culture's format. Before the list opens,
 * SetListIndex preselects the entry whose format equals the property's value, compared field by
 * field through the static Equal… methods. A value that matches neither culture leaves no entry
 * selected. Picking an entry closes the drop-down, and the property is written only if the
 * selection changed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

namespace FarPoint.Win.Spread.Design
{
	/// <summary>
	/// Summary description for DateTimeFormatEditor.
	/// </summary>
    internal class DateTimeFormatEditor : UITypeEditor
	{
        /// <summary>
        /// Kept in a field so the ValueChanged callback can close the drop-down. It is reassigned
        /// on each EditValue call.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

        /// <summary>
        /// Maps a list entry's text to a value and writes it straight into the property through its
        /// descriptor. Text matching none of the three cases writes nothing.
        /// </summary>
        private void SetEditProps(ITypeDescriptorContext context, string name)
        {
            switch (name)
            {
                case "<not set>":
                    context.PropertyDescriptor.SetValue(context.Instance, null);
                    break;

                case "Invariant Culture":
                    context.PropertyDescriptor.SetValue(context.Instance, DateTimeFormatInfo.InvariantInfo.Clone());
                    break;

                case "Current Culture":
                    context.PropertyDescriptor.SetValue(context.Instance, DateTimeFormatInfo.CurrentInfo.Clone());
                    break;
            }
        }

		//This method displays a list with formats.
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{	
			if(context != null && context.Instance != null && provider !=null )
			{	
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)); 
				if(edSvc != null)
				{
					// Create and initialize the list box
					ListBox li = new ListBox();
					li.BorderStyle= BorderStyle.FixedSingle;
                    li.Width = 103;
                    li.Items.Add("<not set>");
                    li.Items.Add("Invariant Culture");
                    li.Items.Add("Current Culture");

                    // Any failure reading or matching the current value surfaces here as
                    // ArgumentException, and the editor returns the value unchanged without
                    // opening the list.
                    try
                    {
                        SetListIndex(context, li);
                    }
                    catch (ArgumentException)
                    {
                        return value;
                    }
                    // Room for one row more than the entries: 3 entries give 4 item heights.
                    li.Height = li.ItemHeight * (li.Items.Count+1);
   
                    li.SelectedIndexChanged += new EventHandler(ValueChanged);
                    // The selection before opening is 0, 1, 2 or -1, where -1 means a format
                    // matching neither culture.
                    int sel = li.SelectedIndex;
                    
                    // Blocks until the drop-down closes, either by ValueChanged or by the user
                    // leaving it.
                    edSvc.DropDownControl(li);

                    // Reselecting the entry that was already chosen, or closing with nothing
                    // selected, leaves the property untouched.
                    if (li.SelectedIndex != sel && li.SelectedIndex >= 0)
                            SetEditProps(context, li.SelectedItem.ToString());           
                
                    // Returns the property's current value, which is whatever SetEditProps just
                    // stored or the untouched original.
                    return context.PropertyDescriptor.GetValue(context.Instance); 
				} 
			}
			return value;
		}

        // Select the right value if the specified DateTimeFormat equals the one of the list
        private void SetListIndex(ITypeDescriptorContext context, ListBox list)
        {
            // Checks for null first, then compares against the invariant and current formats in
            // turn, so a value equal to both selects "Invariant Culture". Any exception inside is
            // rethrown as a bare ArgumentException for EditValue to catch.
            try
            {
                object value = context.PropertyDescriptor.GetValue(context.Instance);
                
                if (value == null)
                    list.SelectedIndex = 0;
                else
                 if ( value is DateTimeFormatInfo )
                        if (EqualDateTimeFormats((DateTimeFormatInfo)DateTimeFormatInfo.InvariantInfo.Clone(), (DateTimeFormatInfo)value))
                            list.SelectedIndex = 1;
                        else
                            if (EqualDateTimeFormats((DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone(), (DateTimeFormatInfo)value))
                                list.SelectedIndex = 2;
        
            }
            catch
            {
                throw new ArgumentException(); // No value or unsupported value passed in
            }
        }

		// This method return the style of this editor that should be called.
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// A drop-down list only when there is an instance to edit; otherwise the base class
			// decides.
			if ( context != null && context.Instance != null )
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}
		
		//This method is the callback function.
        private void ValueChanged(object sender, EventArgs e)
		{
			// Runs on any selection change, so a single click both chooses and closes.
			if(edSvc != null)
				edSvc.CloseDropDown();
		}
		
		/// <summary>
		/// Compares the four name arrays by length and then element by element, and then the scalar
		/// fields with Equals. It stops at the first difference. The calendar comparison goes
		/// through EqualsCalendar.
		/// </summary>
		public static bool EqualDateTimeFormats(DateTimeFormatInfo format1, DateTimeFormatInfo format2)
		{
			// Compare string arrays
			if(format1.AbbreviatedDayNames.Length != format2.AbbreviatedDayNames.Length)
				return false;
            
            int i;

            for (i = 0; i < format1.AbbreviatedDayNames.Length; i++)
                if (format1.AbbreviatedDayNames[i] != format2.AbbreviatedDayNames[i])
                    return false;
            
            if (format1.AbbreviatedMonthNames.Length != format2.AbbreviatedMonthNames.Length)
				return false;

            for (i = 0; i < format1.AbbreviatedMonthNames.Length; i++)
                if (format1.AbbreviatedMonthNames[i] != format2.AbbreviatedMonthNames[i])
                    return false;
            
            if (format1.DayNames.Length != format2.DayNames.Length)
				return false;

            for (i = 0; i < format1.DayNames.Length; i++)
                if (format1.DayNames[i] != format2.DayNames[i])
                    return false;
            
            if (format1.MonthNames.Length != format2.MonthNames.Length)
				return false;

            for (i = 0; i < format1.MonthNames.Length; i++)
				if (format1.MonthNames[i] != format2.MonthNames[i])
					return false;

			// Compare other fields
            return format1.AMDesignator.Equals(format2.AMDesignator) &&
                   EqualsCalendar(format1.Calendar, format2.Calendar) &&
                   format1.CalendarWeekRule.Equals(format2.CalendarWeekRule) &&
                   format1.DateSeparator.Equals(format2.DateSeparator) &&
                   format1.FirstDayOfWeek.Equals(format2.FirstDayOfWeek) &&
                   format1.FullDateTimePattern.Equals(format2.FullDateTimePattern) &&
                   format1.LongDatePattern.Equals(format2.LongDatePattern) &&
                   format1.LongTimePattern.Equals(format2.LongTimePattern) &&
                   format1.MonthDayPattern.Equals(format2.MonthDayPattern) &&
                   format1.PMDesignator.Equals(format2.PMDesignator) &&
                   format1.RFC1123Pattern.Equals(format2.RFC1123Pattern) &&
                   format1.ShortDatePattern.Equals(format2.ShortDatePattern) &&
                   format1.ShortTimePattern.Equals(format2.ShortTimePattern) &&
                   format1.SortableDateTimePattern.Equals(format2.SortableDateTimePattern) &&
                   format1.TimeSeparator.Equals(format2.TimeSeparator) &&
                   format1.UniversalSortableDateTimePattern.Equals(format2.UniversalSortableDateTimePattern) &&
                   format1.YearMonthPattern.Equals(format2.YearMonthPattern);
        }

		/// <summary>
		/// Treats two calendars as equal if they are the same object, or if they share an exact
		/// type, the same Eras and equal values for every public readable property without index
		/// parameters.
		/// </summary>
		public static bool EqualsCalendar(Calendar c1, Calendar c2)
		{
			if(c1 == c2)
				return true;

			// A calendar subclass never equals its base type or a sibling type, even with
			// identical settings.
			Type t = c1.GetType();
           
			if (t != c2.GetType())
				return false;

			// Compare Eras array
			if (c1.Eras == null && c2.Eras != null ||
				c1.Eras != null && c2.Eras == null ||
				c1.Eras != null &&
				c1.Eras.Length != c2.Eras.Length)
				return false;

			// Both Eras arrays are non-null here with equal length, so index-by-index comparison
			// is in range.
			if(c1.Eras != null)
			{
				int size = c1.Eras.Length;
				for(int i = 0; i < size; i++)
					if(c1.Eras[i] != c2.Eras[i])
						return false;
			}
				
			// Compare the rest of properties
			// Using reflection
			System.Reflection.PropertyInfo[] propInfos = 
				t.GetProperties(System.Reflection.BindingFlags.Instance | 
				System.Reflection.BindingFlags.Public);


			// Properties that take index parameters are skipped, since GetValue with null
			// arguments needs none.
			foreach(System.Reflection.PropertyInfo propInfo in propInfos)
			{
				if(propInfo.CanRead &&
					propInfo.GetIndexParameters().Length == 0)
				{
					// This property does not take index parameter.
					object v1 = propInfo.GetValue(c1, null);
					object v2 = propInfo.GetValue(c2, null);
					// Equals on arrays compares references, so differing arrays fall through to
					// the element-wise walk below.
					if (v1 != null && v2 == null ||
						v1 != null && !v1.Equals(v2))
					{
						if(v1 is Array && v2 is Array)
						{	
							// Array type. 
							// The result of string type like this:
							// "{System.String[]}"
							// This is not good for compare the content of arrays.
							Array a1 = (Array)v1;
							Array a2 = (Array)v2;
							// Arrays of different rank fall through to return false. Each
							// dimension's length must match before any elements are read.
							if(a1.Rank == a2.Rank)
							{
								int rank = a1.Rank;
							    int[] currIndices = new int[rank];										
								int[] baseIndices = new int[rank];
								for(int dimension = 0; dimension < rank; dimension++)
								{
									int length = a1.GetLength(dimension);
									if(length != a2.GetLength(dimension))
										return false;
									length--;
									currIndices[dimension] = length;
									baseIndices[dimension] = length;
								}

                                bool done;
								
								// Visits every index from the last element down to all zeros,
								// odometer style, with the last dimension changing fastest. For a
								// 2×3 array the order is [1,2],[1,1],[1,0],[0,2],…,[0,0]. After
								// [0,0] every dimension resets, done stays false and the loop
								// ends.
								do
								{
									object val1 = a1.GetValue(currIndices);
									object val2 = a2.GetValue(currIndices);
									if(val1 == null && val2 != null ||
										val1 != null && !val1.Equals(val2))
										return false;
						
									done = false;
									for (int i = rank-1; i >= 0; i--)
									{ 
										if (currIndices[i] > 0) 
										{
											currIndices[i]--; 
											done = true;
											break;
										}
										else 
											currIndices[i] = baseIndices[i];
									}
								}while (done);
							
								return true;
							}
						}
				
						return false;
					}
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Summary description for NumberFormatEditor.
	/// </summary>
    internal class NumberFormatEditor : UITypeEditor
	{
        /// <summary>
        /// Same role as in the date-time editor: the field lets ValueChanged close the drop-down.
        /// </summary>
        private System.Windows.Forms.Design.IWindowsFormsEditorService edSvc = null;

        /// <summary>
        /// Stores null or a clone of the chosen culture's NumberFormatInfo.
        /// </summary>
        private void SetEditProps(ITypeDescriptorContext context, string name)
        {
            switch (name)
            {
                case "<not set>":
                    context.PropertyDescriptor.SetValue(context.Instance, null);
                    break;

                case "Invariant Culture":
                    context.PropertyDescriptor.SetValue(context.Instance, NumberFormatInfo.InvariantInfo.Clone());
                    break;

                case "Current Culture":
                    context.PropertyDescriptor.SetValue(context.Instance, NumberFormatInfo.CurrentInfo.Clone());
                    break;
            }
        }

		//This method displays a list with formats.
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{	
			if(context != null && context.Instance != null && provider !=null )
			{	
				edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)); 
				if(edSvc != null)
				{
					// Create and initialize the list box
					ListBox li = new ListBox();
                    li.BorderStyle = BorderStyle.FixedSingle;
                    li.Width = 103;
					li.Items.Add("<not set>");
					li.Items.Add("Invariant Culture");
					li.Items.Add("Current Culture");
					
                    try
                    {
						// An ArgumentException means the current value could not be read or
						// matched, so the value is returned without showing the list.
						SetListIndex(context, li);
                    }
                    catch (ArgumentException)
                    {
                        return value;
                    }
                    li.Height = li.ItemHeight * (li.Items.Count + 1);

                    li.SelectedIndexChanged += new EventHandler(ValueChanged);
                    
                    // Set IntegralHeight to false so an odd number of pixels for ListControl
                    // will not cause odd number of pixels for its Height by subtracting non integral item height.
                    li.IntegralHeight = false;
                    
                    // Taken after the height and event setup. It is -1 when the stored format
                    // equals neither culture.
                    int sel = li.SelectedIndex;
                    
                    edSvc.DropDownControl(li);
                    
                    if (li.SelectedIndex != sel && li.SelectedIndex >= 0)
                        SetEditProps(context, li.SelectedItem.ToString());

                    return context.PropertyDescriptor.GetValue(context.Instance);

				} 
			}
			return value;
		}

		// Select the right value if the specified NumberFormat equals the one of the list
		private void SetListIndex(ITypeDescriptorContext context, ListBox list)
		{
			// Unlike the date-time version, it compares against the culture formats directly
			// rather than clones. A null value selects "<not set>".
			try 
            {
                object value = context.PropertyDescriptor.GetValue(context.Instance);
				
				if (value == null)
					list.SelectedIndex = 0;
				else
					if ( value is NumberFormatInfo )
					        if (EqualNumberFormats(NumberFormatInfo.InvariantInfo, (NumberFormatInfo)value))
						        list.SelectedIndex = 1;
					        else
						        if (EqualNumberFormats(NumberFormatInfo.CurrentInfo, (NumberFormatInfo)value))
							        list.SelectedIndex = 2;

			} 
			catch 
			{
				throw new ArgumentException(); // No value or unsupported value passed in
			}
		}
	
		// This method return the style of this editor that should be called.
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if ( context != null && context.Instance != null )
				return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle(context);
		}
		
		//This method is the callback function.
        private void ValueChanged(object sender, EventArgs e)
		{
			if(edSvc != null)
				edSvc.CloseDropDown();
		}

		/// <summary>
		/// Checks the three group-size arrays first, by length and then element by element, and
		/// then every scalar separator, symbol, pattern and digit count with Equals. The first
		/// difference returns false.
		/// </summary>
		public static bool EqualNumberFormats(NumberFormatInfo format1, NumberFormatInfo format2)
		{
			// Compare array fields
			if(format1.CurrencyGroupSizes.Length != format2.CurrencyGroupSizes.Length)
				return false;

            int i;

            for (i = 0; i < format1.CurrencyGroupSizes.Length; i++)
				if (format1.CurrencyGroupSizes[i] != format2.CurrencyGroupSizes[i])
					return false;
            
            if (format1.NumberGroupSizes.Length != format2.NumberGroupSizes.Length)
				return false;

            for (i = 0; i < format1.NumberGroupSizes.Length; i++)
                if (format1.NumberGroupSizes[i] != format2.NumberGroupSizes[i])
					return false;
            
            if (format1.PercentGroupSizes.Length != format2.PercentGroupSizes.Length)
				return false;

            for (i = 0; i < format1.PercentGroupSizes.Length; i++)
                if (format1.PercentGroupSizes[i] != format2.PercentGroupSizes[i])
					return false;
			

			// compare other fields
            return format1.CurrencyDecimalDigits.Equals(format2.CurrencyDecimalDigits) &&
                   format1.CurrencyDecimalSeparator.Equals(format2.CurrencyDecimalSeparator) &&
                   format1.CurrencyGroupSeparator.Equals(format2.CurrencyGroupSeparator) &&
                   format1.CurrencyNegativePattern.Equals(format2.CurrencyNegativePattern) &&
                   format1.CurrencyPositivePattern.Equals(format2.CurrencyPositivePattern) &&
                   format1.CurrencySymbol.Equals(format2.CurrencySymbol) &&
                   format1.NaNSymbol.Equals(format2.NaNSymbol) &&
                   format1.NegativeInfinitySymbol.Equals(format2.NegativeInfinitySymbol) &&
                   format1.NegativeSign.Equals(format2.NegativeSign) &&
                   format1.NumberDecimalDigits.Equals(format2.NumberDecimalDigits) &&
                   format1.NumberDecimalSeparator.Equals(format2.NumberDecimalSeparator) &&
                   format1.NumberGroupSeparator.Equals(format2.NumberGroupSeparator) &&
                   format1.NumberNegativePattern.Equals(format2.NumberNegativePattern) &&
                   format1.PercentDecimalDigits.Equals(format2.PercentDecimalDigits) &&
                   format1.PercentDecimalSeparator.Equals(format2.PercentDecimalSeparator) &&
                   format1.PercentGroupSeparator.Equals(format2.PercentGroupSeparator) &&
                   format1.PercentNegativePattern.Equals(format2.PercentNegativePattern) &&
                   format1.PercentPositivePattern.Equals(format2.PercentPositivePattern) &&
                   format1.PercentSymbol.Equals(format2.PercentSymbol) &&
                   format1.PerMilleSymbol.Equals(format2.PerMilleSymbol) &&
                   format1.PositiveInfinitySymbol.Equals(format2.PositiveInfinitySymbol) &&
                   format1.PositiveSign.Equals(format2.PositiveSign);
		}
	}
}
