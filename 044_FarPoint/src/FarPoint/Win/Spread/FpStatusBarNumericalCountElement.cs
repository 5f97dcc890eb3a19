/*
 * Shows how many cells in the current selection hold numbers. Unlike the minimum and maximum
 * elements, it keeps no error latch: error values are just counted as non-numeric cells.
 * ResetState zeroes both counters, AccumulateValue advances them per value, and
 * UpdateFromSelection publishes _numberCount as _value. When the owner is not an FpStatusBar,
 * UpdateFromSelection counts the active sheet's selection itself. Both formatter setters discard
 * what they are given, and a nested converter serializes the element through its (visible, align)
 * constructor.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.CalcEngine;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.Model;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Globalization;

	[TypeConverter(typeof(NumericalCountConverter))]
	public class FpStatusBarNumericalCountElement : FpStatusBarRangeStatusFormatElement
	{
		/// <summary>
		/// Counts all values seen. _numberCount counts only those converting to a non-NaN double.
		/// </summary>
		private int _count;
		private int _numberCount;

		public FpStatusBarNumericalCountElement()
		{
			this.Text = SpreadResources.FolderErrorStrings.GetString("StatusBar.CountNumericalText");
		}

		public override void OnAttachSpreadContext()
		{
			base.OnAttachSpreadContext();
			if ((this.Owner != null) && (this.Owner.Owner != null))
			{
				this.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.NumericalCount", SpreadResources.FolderErrorStrings.GetString(@"StatusBar.CountNumericalMenuStrip"));
			}
		}

		public FpStatusBarNumericalCountElement(bool visible, ElementAlign align) :
			this()
		{
			this.visible = visible;
			this.align = align;
		}

		/// <summary>Return a tip to show.</summary>
		public override string GetTextTip(Point pt)
		{
			return SpreadResources.FolderErrorStrings.GetString("StatusBar.CountNumericalTextTip");
		}

		internal override int AggregateFunctionCode
		{
			get
			{
				return 2;
			}
		}

		internal override GrapeCity.CalcEngine.AggregateOption AggregateOption
		{
			get
			{
				return GrapeCity.CalcEngine.AggregateOption.IgnoreHiddenRowsAndErrors;
			}
		}

		/// <summary>
		/// The setter ignores the assigned formatter and always stores null in the base.
		/// </summary>
		internal override FarPoint.Win.Spread.CellType.IFormatter CellFormatter
		{
			get
			{
				return base.CellFormatter;
			}
			set
			{
				base.CellFormatter = null;
			}
		}

		/// <summary>
		/// Like CellFormatter, assignments are discarded and null is stored.
		/// </summary>
		internal override GrapeCity.Spreadsheet.IFormatter WorkbookFormatter
		{
			get
			{
				return base.WorkbookFormatter;
			}
			set
			{
				base.WorkbookFormatter = null;
			}
		}

		internal override void ResetState()
		{
			this._count = 0;
			this._numberCount = 0;
		}

		/// <summary>
		/// Only counting happens here. A CalcError or text value raises _count but not
		/// _numberCount.
		/// </summary>
		internal override void AccumulateValue(object value)
		{
			this._count++;
			if (CalcConvert.IsNumber(value))
			{
				double dblValue = GetConvertedDouble(value);
				if (!double.IsNaN(dblValue))
				{
					this._numberCount++;
				}
			}
		}

		internal override void UpdateFromSelection()
		{
			FpStatusBar bar = this.Owner as FpStatusBar;
			SheetView sheet = bar.Owner.ActiveSheet;
			if (this.Owner is FpStatusBar)
			{
				FpStatusBar owner = (FpStatusBar)this.Owner;

				// This is the same show rule as the other aggregate elements, written negated.
				// Example: 5 and "a" give _count 2 and _numberCount 1, so 1 is shown. Three text
				// cells give _numberCount 0, so the result is null. A lone number also gives null.
				if (this._numberCount <= 1 && (this._count <= 1 || this._numberCount <= 0))
				{
					this._value = null;
				}
				else
				{
					this._value = _numberCount;
				}
				this.FireOnChanged("Value");
				return;
			}

			// The fallback path recounts from zero over the live selection.
			this._numberCount = 0;
			this._count = 0;

			var listRange = new List<CellRange>();

			for (int i = 0; i < sheet.SelectionModel.Count; i++)
			{
				listRange.Add(sheet.SelectionModel[i]);
			}

			listRange = CellRangeListOps.GetUncoveredRanges(listRange,
				sheet.RowCount,
				sheet.ColumnCount);

			// If no range list is returned, the shown value is left as it was and no change fires.
			if (listRange != null)
			{
				for (var p = 0; p < listRange.Count; p++)
				{
					var range = listRange[p].Clone2();
					// A ColumnCount or Row of -1 stands for a full-row or full-column selection.
					// It is widened to the sheet's whole extent starting at index 0.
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

					var celliter = new RangeCellEnumerable(range, sheet);
					foreach (CellEntry cellindex in celliter)
					{
						this._count++;
						object value = sheet.GetValue(cellindex.Row, cellindex.Column);
						// Error cells fall through uncounted as numbers and do not stop the walk
						// here.
						if (CalcConvert.IsNumber(value))
						{
							double dblValue = GetConvertedDouble(value);
							if (!double.IsNaN(dblValue))
							{
								this._numberCount++;
							}
						}
					}
				}
			}
			else
			{
				return;
			}
			if (this._numberCount <= 1 && (this._count <= 1 || this._numberCount <= 0))
			{
				this._value = null;
			}
			else
			{
				this._value = this._numberCount;
			}
			this.FireOnChanged("Value");
		}

		/// <summary>
		/// Lets designer code recreate the element through the (bool, ElementAlign) constructor
		/// with its current Visible and Align. The true flag says no further property assignments
		/// are needed.
		/// </summary>
		internal class NumericalCountConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					FpStatusBarNumericalCountElement countElement = (FpStatusBarNumericalCountElement)value;
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(countElement.GetType().GetConstructor(
						new Type[] { typeof(bool), typeof(ElementAlign) }), new object[] { countElement.Visible, countElement.Align }, true);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
