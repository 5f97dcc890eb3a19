/*
 * Shows the sum of the numeric values in the selection, and also holds the helper types that the
 * Average, Count and Sum elements' ComputeAggregate walk a range with. RangeCellEnumerable lazily
 * yields a CellEntry for each non-empty cell in one CellRange, skipping rows that are hidden or
 * have zero height. FpStatusBarSumElement keeps running totals that ResetAggregate clears and
 * Accumulate updates per value, and ComputeAggregate turns them into the displayed sum with a
 * Value change. Its AggregateFunctionCode feeds the base class's worksheet Aggregate call, and the
 * nested converter serializes the element through the two-argument constructor.
 */
using System;
using System.Collections;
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

/// <summary>
/// Row, column and value of one yielded cell. It is declared outside any namespace, so it lives in
/// the global namespace.
/// </summary>
internal class CellEntry
{
	public int Row;
	public int Column;
	public object Value;
	public CellEntry(int row, int col, object a)
	{
		this.Row = row;
		this.Column = col;
		this.Value = a;
	}
}

/// <summary>
/// Walks a single range. GetEnumerator is an iterator, so nothing is read until iteration starts.
/// </summary>
internal class RangeCellEnumerable : System.Collections.Generic.IEnumerable<CellEntry>, System.Collections.IEnumerable
{
	CellRange currentRange;
	SheetView sv;
	public RangeCellEnumerable(CellRange range, SheetView sv)
	{
		currentRange = range;
		this.sv = sv;
	}
	public System.Collections.Generic.IEnumerator<CellEntry> GetEnumerator()
	{
		if(currentRange != null)
		{
			// The bounds are inclusive: Row 2 with RowCount 3 gives maxRow 4, covering rows 2, 3
			// and 4.
			int maxRow = currentRange.Row + currentRange.RowCount - 1;
			int maxCol = currentRange.Column + currentRange.ColumnCount - 1;

			// The direct data-model enumerator is used only when no row or column view index is
			// set and the data model is a WorksheetDataModel. Otherwise each cell is read through
			// the sheet's GetValue.
			bool bViewIndex = sv.Models.IsAnyColumnViewIndexSet() || sv.Models.IsAnyRowViewIndexSet();
			if (!bViewIndex && sv.DataModel is WorksheetDataModel)
			{
				GrapeCity.Spreadsheet.Win.IWorksheetDataEnumerator enumerator = WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(sv.DataModel as WorksheetDataModel, currentRange.Row, currentRange.Column, currentRange.Row + currentRange.RowCount - 1, currentRange.Column + currentRange.ColumnCount - 1, false);
				while (enumerator.MoveNext())
				{
					// Only row visibility and row height are tested; columns are not filtered, so
					// cells in hidden columns are still yielded.
					if (sv.Rows[enumerator.RowIndex].Visible && sv.GetRowHeight(enumerator.RowIndex) != 0)
					{
						object a = enumerator.Current;
						// Null values and values whose ToString is empty are skipped, so blank
						// cells never reach the aggregates.
						if (a == null || a.ToString().Equals(""))
							continue;

						yield return new CellEntry(enumerator.RowIndex, enumerator.ColumnIndex, a);
					}
				}
			}
			else
			{
				for (int i = currentRange.Row; i <= maxRow; i++)
				{
					// The row test sits outside the column loop, so a hidden row skips all of its
					// cells at once.
					if (sv.Rows[i].Visible && sv.GetRowHeight(i) != 0)
					{
						for (int j = currentRange.Column; j <= maxCol; j++)
						{
							object a = sv.GetValue(i, j);
							if (a == null || a.ToString().Equals(""))
								continue;
							yield return new CellEntry(i, j, a);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Non-generic form required by IEnumerable; it hands back the generic iterator.
	/// </summary>
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}

namespace FarPoint.Win.Spread 
{
	/// <summary>
	/// FpStatusBarSumElement displays the sum of the cell values in the current selected range
	/// </summary>
	[TypeConverter(typeof(FpStatusBarSumElement.SumElementConverter))]
	public class FpStatusBarSumElement : FpStatusBarRangeStatusFormatElement
	{
		/// <summary>
		/// Running total of accepted numbers.
		/// </summary>
		double value2;
		/// <summary>
		/// Once an error value sets this, Accumulate ignores later input and ComputeAggregate
		/// clears the value.
		/// </summary>
		bool errorFlag;
		/// <summary>
		/// count holds all values seen; totalcount holds only values that were numbers and not NaN.
		/// </summary>
		int count;
		int totalcount;
      
		#region FpStatusBarSumElement implementation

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
			count++;
			// Dates before year 100 become NaN in ToNumber and are left out of the sum while still
			// raising count; text only raises count.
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
				// An error anywhere hides the sum; Value is raised only if a sum was showing.
				if(errorFlag)
				{
					if(value != null)
					{
						value = null;
						FireOnChanged("Value");
					}
					return;
				}
				// The threshold matches the average: two numbers, or one number with another
				// non-empty value. For 4 and 6: totalcount 2, value 10. For 7 and "a": count 2,
				// totalcount 1, value 7. A lone 7 gives null.
				if(totalcount > 1 || count > 1 && totalcount > 0)
					value = value2;
				else
					value = null;
				FireOnChanged("Value");
				return;
			}
			value2 = 0;
			totalcount = 0;
			count = 0;
			List<CellRange> list = new List<CellRange>();
			for(int h = 0; h < sheet.SelectionModel.Count; h++)
			{
				list.Add(sheet.SelectionModel[h]);
			}
			list = CellRangeConverter2.GetUncoveredRanges(list, sheet.RowCount, sheet.ColumnCount);
			if (list == null)
				return;

			for(int itr = 0;itr < list.Count; itr++)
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
				value = value2;
			else
				value = null;
			FireOnChanged("Value");
		}
		#endregion

		public FpStatusBarSumElement() : base()
		{
			Text = SpreadResources.ResourceStrings2.GetString("StatusBar.SumText");
		}

		public override void OnAttachSpreadContext()
		{
			base.OnAttachSpreadContext();
			if ((Owner != null) && (Owner.Owner != null))
			{
				// Only set when the status bar has an owning control to localize against.
				this.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.Sum", SpreadResources.ResourceStrings2.GetString("StatusBar.SumMenuStrip"));
			}

		}

        /// <summary>
        /// SumElementConverter looks up this (bool, ElementAlign) signature.
        /// </summary>
        public FpStatusBarSumElement( bool visible, ElementAlign align ) : this()
        {
            this.visible = visible;
            this.align = align;
        }

		public override string GetTextTip(Point pt)
		{
            return SpreadResources.ResourceStrings2.GetString("StatusBar.SumTextTip");
		}
		
		internal override int AggregateFunctionCode
		{
			get
			{
				// The base CalculateValue casts this to AggregateFunction for Worksheet.Aggregate.
				return 9;
			}
		}

		internal class SumElementConverter : InstanceDescriptorTypeConverter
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
					// value must be an FpStatusBarSumElement. Designer code recreates it through
					// the two-argument constructor with its Visible and Align.
					FpStatusBarSumElement el = (FpStatusBarSumElement)value;

					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(el.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }),
						new object[] { el.Visible, el.Align }, true);

				}
				// Other destination types go to the base converter.
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
    }
}
