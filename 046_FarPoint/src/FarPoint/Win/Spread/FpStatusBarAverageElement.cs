/*
 * Shows the mean of the numeric values in the current selection on the status bar. ResetAggregate
 * zeroes the running totals, Accumulate adds one cell value at a time, and ComputeAggregate turns
 * the totals into the displayed value and raises a Value change, so those calls go in that order.
 * When the base class computes the value itself through the worksheet's Aggregate call,
 * AggregateFunctionCode picks the function. The nested converter lets the designer serialize an
 * element as a call to the two-argument constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using System.Windows.Forms;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread 
{
	/// <summary>
	/// FpStatusBarAverageElement displays the average of the selected values
	/// </summary>
	[TypeConverter(typeof(FpStatusBarAverageElement.AverageElementConverter))]
	public class FpStatusBarAverageElement : FpStatusBarRangeStatusFormatElement
	{
		/// <summary>
		/// Running sum of the numbers accepted by Accumulate; divided by totalcount to give the
		/// mean.
		/// </summary>
		double value2;
		/// <summary>
		/// Set once an error value is accumulated; after that Accumulate ignores input and
		/// ComputeAggregate clears the value.
		/// </summary>
		bool errorFlag;
		/// <summary>
		/// Every value passed to Accumulate before an error, numeric or not.
		/// </summary>
		int count;
		/// <summary>
		/// Only values that were numbers and not NaN after ToNumber; this is the divisor of the
		/// mean.
		/// </summary>
		int totalcount;

		#region FpStatusBarAverageElement implementation
		
		public FpStatusBarAverageElement() : base()
		{
            // The label comes from resources; the localized menu text is set later, in
            // OnAttachSpreadContext.
            Text = SpreadResources.ResourceStrings2.GetString("StatusBar.AverageText");
		}

		public override void OnAttachSpreadContext()
		{
			base.OnAttachSpreadContext();
			if ((Owner != null) && (Owner.Owner != null))
			{
				// Only done when the status bar has an owning control, which the localizer looks
				// the text up against; otherwise MenuText is left as it was.
				this.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.Average", SpreadResources.ResourceStrings2.GetString("StatusBar.AverageMenuStrip"));
			}
		}
        /// <summary>
        /// AverageElementConverter looks up this exact (bool, ElementAlign) signature, so the
        /// parameter list must stay in step with it.
        /// </summary>
        public FpStatusBarAverageElement( bool visible, ElementAlign align ) : this()
        {
            this.visible = visible;
            this.align = align;
        }

        public override string GetTextTip(Point pt)
		{
            return SpreadResources.ResourceStrings2.GetString("StatusBar.AverageTextTip");
		}
      
		internal override int AggregateFunctionCode
		{
			get
			{
				// The base CalculateValue casts this to AggregateFunction and passes it to
				// Worksheet.Aggregate; the base default of -1 would skip that call.
				return 1;
			}
		}

		internal override void ResetAggregate()
		{
			value2 = 0;
			errorFlag = false;
			count = 0;
			totalcount = 0;
		}

		internal override void Accumulate(object a)
		{
			if (errorFlag)
				return;
			// Numbers go through ToNumber, so dates before year 100 become NaN and raise count but
			// not totalcount. Text and other non-error values only raise count.
			count++;
			if (CalcConvert.IsNumber(a))
			{
				double temp = ToNumber(a);
				if (!double.IsNaN(temp))
				{
					value2 += temp;
					totalcount++;
				}
			}
			else if ( (a is GrapeCity.CalcEngine.CalcError) || (a is FarPoint.CalcEngine.CalcError) )
			{
				if (!errorFlag)
					errorFlag = true;
			}
		}

		internal override void ComputeAggregate()
		{
			FpStatusBar statusBar = Owner as FpStatusBar;
			SheetView sheet = statusBar.Owner.ActiveSheet;
			if(Owner is FpStatusBar)
			{
				// An error anywhere clears the value, and the change is raised only if something
				// was showing.
				if( errorFlag)
				{
					if(value != null)
					{
						value = null;
						FireOnChanged("Value");
					}
					return;
				}
				// && binds tighter than ||, so a mean is shown for two or more numbers, or for one
				// number among two or more values. For 8 and "x": count 2, totalcount 1, value = 8
				// / 1 = 8. A lone 8 gives null.
				if(totalcount > 1 || count > 1 && totalcount > 0)
					value = value2/ totalcount;
				else
					value = null;
				FireOnChanged("Value");
				return;
			}
			value2 = 0;
			totalcount = 0;
			count = 0;
			System.Collections.Generic.List<CellRange> list = new System.Collections.Generic.List<CellRange>();
			for(int h = 0;h < sheet.SelectionModel.Count;h++)
			{
				list.Add(sheet.SelectionModel[h]);
			}
			list = CellRangeConverter2.GetUncoveredRanges(list, sheet.RowCount, sheet.ColumnCount);
			if (list == null)
				return;
			for(int itr = 0;itr < list.Count;itr++)
			{
				CellRange range = list[itr].Clone2();
				if(range.ColumnCount == -1)
				{
					range.Column = 0;
					range.ColumnCount = sheet.ColumnCount;
				}
				if(range.Row == -1)
				{
					range.Row = 0;
					range.RowCount = sheet.RowCount;
				}
				RangeCellEnumerable rng = new RangeCellEnumerable(range, sheet);
				foreach (CellEntry IR in rng)
				{
					count++;
					object a = sheet.GetValue(IR.Row, IR.Column);
					if(CalcConvert.IsNumber(a))
					{
						double temp = ToNumber(a);
						if(!double.IsNaN(temp))
						{
							value2 += temp;
							totalcount++;
						}
					}
					else if(a is GrapeCity.CalcEngine.CalcError || a is FarPoint.CalcEngine.CalcError)
					{
						if(value != null)
						{
							value = null;
							FireOnChanged("Value");
						}
						return;
					}
				}
			}
			if(totalcount > 1 || count > 1 && totalcount > 0)
				value = value2/ totalcount;
			else
				value = null;
			FireOnChanged("Value");
		}
		#endregion

		internal class AverageElementConverter : InstanceDescriptorTypeConverter
        {
			/// <summary>
			/// Converts the given value object to the specified type, using the specified context.
			/// </summary>
			/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
			/// <param name="culture">An optional <see cref="System.Globalization.CultureInfo"/>. If not supplied, the current culture is assumed.</param>
			/// <param name="value">The <see cref="System.Object"/> to convert.</param>
			/// <param name="destinationType">The <see cref="System.Type"/> to convert the <b>value</b> parameter to.</param>
			/// <returns>An <see cref="System.Object"/> that represents the converted value.</returns>
			/// <exception cref="System.ArgumentNullException">The <b>destinationType</b> parameter is null</exception>
			/// <exception cref="System.ArgumentException">The conversion cannot be performed.</exception>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					// value must be an FpStatusBarAverageElement. The complete InstanceDescriptor
					// makes designer code recreate it through the (bool, ElementAlign) constructor
					// with its current Visible and Align.
					FpStatusBarAverageElement el = (FpStatusBarAverageElement)value;

					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(el.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }),
						new object[] { el.Visible, el.Align }, true);

				}

				// Every other destination type is left to the base converter.
				return base.ConvertTo(context, culture, value, destinationType);

			}
		}
    }
}
