/*
 * Shows how many non-empty cells the selection holds, with no number formatting applied.
 * ResetAggregate zeroes the tally, Accumulate adds one per value whatever its type, and
 * ComputeAggregate publishes the tally as the value. A count is displayed only when it is at least
 * 2, both in ComputeAggregate and in ShouldShowValue. The nested converter serializes an element
 * for the designer through the two-argument constructor.
 */
using System;
using System.Collections.Generic;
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
	/// FpStatusBarCountElement counts the number of data cells in the selected range
	/// </summary>
	[TypeConverter(typeof(FpStatusBarCountElement.CountElementConverter))]
	public class FpStatusBarCountElement : FpStatusBarRangeStatusFormatElement
	{
		/// <summary>
		/// Tally of accumulated values; ComputeAggregate boxes it into value.
		/// </summary>
		int value2;

		#region FpStatusBarCountElement implementation

		public FpStatusBarCountElement() : base()
		{
            Text = SpreadResources.ResourceStrings2.GetString("StatusBar.CountDataText");
		}
		public override void OnAttachSpreadContext()
		{
			base.OnAttachSpreadContext();
			if ((Owner != null) && (Owner.Owner != null))
			{
				// Set only when the status bar has an owning control, which the localizer reads
				// text against.
				this.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.Count", SpreadResources.ResourceStrings2.GetString("StatusBar.CountDataMenuStrip"));
			}
		}
        /// <summary>
        /// Must match the constructor signature that CountElementConverter looks up.
        /// </summary>
        public FpStatusBarCountElement( bool visible, ElementAlign align ) : this()
        {
            this.visible = visible;
            this.align = align;
        }

        public override string GetTextTip(Point pt)
		{
            return SpreadResources.ResourceStrings2.GetString("StatusBar.CountDataTextTip");
		}

		internal override int AggregateFunctionCode
		{
			get
			{
				// The base CalculateValue casts this to AggregateFunction and passes it to
				// Worksheet.Aggregate.
				return 3;
			}
		}

		internal override bool ShouldShowValue()
		{
			// Replaces the base rule, which also depends on the status bar's NumericalCountValue,
			// so a selection of text-only cells still shows a count. Any value of at least 2 is
			// shown, and a count of 1 hides the element.
			if (value == null || Convert.ToDouble(value) < 2.0)
			{
				return false;
			}
			return true;
		}
		//for count, dont need format
		internal override IFormatter Formatter
		{
			get
			{
				return base.Formatter;
			}
			set
			{
				// Any assigned formatter, including one from CalculateValue or
				// UpdateFormatterFromActiveCell, becomes null through the base setter. ValueText
				// then falls through to value.ToString().
				base.Formatter = null;
			}
		}

        internal override GrapeCity.Spreadsheet.IFormatter SpreadFormatter
        {
            get
            {
                return base.SpreadFormatter;
            }
            set
            {
                // The spreadsheet formatter is nulled the same way, so a cell's number format
                // never reaches the count.
                base.SpreadFormatter = null;
            }
        }

		internal override void ResetAggregate()
		{
			value2 = 0;
		}

		internal override void Accumulate(object a)
		{
			// Counts every value passed in, including errors and text.
			value2++;
		}

		internal override void ComputeAggregate()
		{
			FpStatusBar statusBar = Owner as FpStatusBar;
			SheetView sheet = statusBar.Owner.ActiveSheet;
			if (Owner is FpStatusBar)
			{
				// Three accumulated values give value 3; one gives null, so a single cell shows no
				// count.
				if (value2 > 1)
				{
					value = value2;
				}
				else
				{
					value = null;
				}
				FireOnChanged("Value");
			}
			else
			{
				value2 = 0;

				List<CellRange> list = new List<CellRange>();
				for (int j = 0; j < sheet.SelectionModel.Count; j++)
				{
					list.Add(sheet.SelectionModel[j]);
				}
				list = CellRangeConverter2.GetUncoveredRanges(list, sheet.RowCount, sheet.ColumnCount);
				if (list == null)
					return;

				for (int itr = 0; itr < list.Count; itr++)
				{
					CellRange range = list[itr].Clone2();
					if (range.ColumnCount == -1)
					{
						range.Column = 0;
						range.ColumnCount = sheet.ColumnCount;
					}
					if (range.Row == -1)
					{
						range.Row = 0;
						range.RowCount = sheet.RowCount;
					}

					RangeCellEnumerable rng = new RangeCellEnumerable(range, sheet);
					foreach (CellEntry IR in rng)
					{
						value2++;
					}
				}
				if (value2 > 1)
				{
					value = value2;
				}
				else
				{
					value = null;
				}
				FireOnChanged("Value");
			}
		}
		#endregion

        internal class CountElementConverter : InstanceDescriptorTypeConverter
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
					// value must be an FpStatusBarCountElement. Designer code recreates it through
					// the (bool, ElementAlign) constructor with its current Visible and Align.
					FpStatusBarCountElement el = (FpStatusBarCountElement)value;

					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(el.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }),
						new object[] { el.Visible, el.Align }, true);

				}

				// Other destination types go to the base converter.
				return base.ConvertTo(context, culture, value, destinationType);

			}
		}
    }
}
