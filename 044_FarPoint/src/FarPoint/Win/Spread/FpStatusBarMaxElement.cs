/*
 * Shows the largest numeric value of the current selection in the status bar. It shows nothing
 * when the selection holds a calculation error or too few values. ResetState clears the running
 * state, AccumulateValue grows it one cell value at a time, and UpdateFromSelection turns it into
 * _value and raises a Value change. When the owner is not an FpStatusBar, UpdateFromSelection
 * instead walks the active sheet's selection and recomputes the same state itself. A nested
 * converter lets designer serialization rebuild the element through its (visible, align)
 * constructor.
 */
namespace FarPoint.Win.Spread
{
	using FarPoint.CalcEngine;
	using FarPoint.Win.Spread;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using FarPoint.Win.Spread.Model;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Globalization;

	[TypeConverter(typeof(MaxElementConverter))]
	public class FpStatusBarMaxElement : FpStatusBarRangeStatusFormatElement
	{
		/// <summary>
		/// Latched by the first CalcError seen. While set, AccumulateValue ignores every later
		/// value and UpdateFromSelection shows nothing, until ResetState clears it.
		/// </summary>
		private bool isCalcError;
		/// <summary>
		/// _count counts every value seen, numeric or not. _numberCount counts only numbers that
		/// convert to a non-NaN double. Together they decide whether a maximum is shown at all.
		/// </summary>
		private int _count;
		private int _numberCount;
		/// <summary>
		/// Starts at the most negative finite double, so the first finite number fed in replaces
		/// it.
		/// </summary>
		private double maxValue = double.MinValue;

		public FpStatusBarMaxElement()
		{
			this.Text = SpreadResources.FolderErrorStrings.GetString("StatusBar.MaxText");
		}

		public override void OnAttachSpreadContext()
		{
			base.OnAttachSpreadContext();
			if ((this.Owner != null) && (this.Owner.Owner != null))
			{
				this.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.Maximum", SpreadResources.FolderErrorStrings.GetString(@"StatusBar.MaxMenuStrip"));
			}
		}

		public FpStatusBarMaxElement(bool visible, ElementAlign align) :
			this()
		{
			this.visible = visible;
			this.align = align;
		}

		/// <summary>Return a tip to show.</summary>
		public override string GetTextTip(Point pt)
		{
			return SpreadResources.FolderErrorStrings.GetString("StatusBar.MaxTextTip");
		}

		internal override int AggregateFunctionCode
		{
			get
			{
				return 4;
			}
		}

		internal override void ResetState()
		{
			this.maxValue = double.MinValue;
			this.isCalcError = false;
			this._count = 0;
			this._numberCount = 0;
		}

		/// <summary>
		/// Non-NaN numbers raise the running maximum and _numberCount. A CalcError sets the flag.
		/// Any other value only raises _count. Example: the values 3, "x" and 7 leave _count 3,
		/// _numberCount 2 and maxValue 7.
		/// </summary>
		internal override void AccumulateValue(object value)
		{
			if (this.isCalcError)
			{
				return;
			}
			this._count++;
			if (CalcConvert.IsNumber(value))
			{
				double dblValue = GetConvertedDouble(value);
				if (!double.IsNaN(dblValue))
				{
					if (this.maxValue < dblValue)
					{
						this.maxValue = dblValue;
					}
					this._numberCount++;
					return;
				}
			}
			else if ((value is CalcError) || (value is GrapeCity.CalcEngine.CalcError))
			{
				if (!this.isCalcError)
				{
					this.isCalcError = true;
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

				if (this.isCalcError)
				{
					if (this._value != null)
					{
						this._value = null;
						this.FireOnChanged("Value");
					}
					return;
				}

				// A value is shown with at least two numbers, or with one number among at least
				// two cells. Example: a lone 5 gives _count 1, so the result is null. The cells 5
				// and "x" give _count 2 and _numberCount 1, so 5 is shown.
				if (this._numberCount > 1 || (this._count > 1 && this._numberCount > 0))
				{
					this._value = this.maxValue;
				}
				else
				{
					this._value = null;
				}
				this.FireOnChanged("Value");
				return;
			}
			// This path clears its own counters instead of relying on ResetState.
			this._count = 0;
			this._numberCount = 0;
			this.maxValue = double.MinValue;
			double dblValue;
			RangeCellEnumerable celliter = null;


			var listRange = new List<CellRange>();

			for (int i = 0; i < sheet.SelectionModel.Count; i++)
			{
				listRange.Add(sheet.SelectionModel[i]);
			}

			listRange = CellRangeListOps.GetUncoveredRanges(listRange,
				sheet.RowCount,
				sheet.ColumnCount);

			// When no range list comes back, the method returns without touching _value or raising
			// a change.
			if (listRange != null)
			{
				for (var p = 0; p < listRange.Count; p++)
				{
					var range = listRange[p].Clone2();
					// A ColumnCount of -1 is widened to every column from 0, and a Row of -1 to
					// every row from 0. This gives the cell enumerator concrete bounds for
					// whole-row or whole-column selections.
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

					celliter = new RangeCellEnumerable(range, sheet);
					foreach (CellEntry cellindex in celliter)
					{
						this._count++;
						object value = sheet.GetValue(cellindex.Row, cellindex.Column);
						if (CalcConvert.IsNumber(value))
						{
							dblValue = GetConvertedDouble(value);
							if (!double.IsNaN(dblValue))
							{
								if (this.maxValue < dblValue)
								{
									this.maxValue = dblValue;
								}
								this._numberCount++;
							}
						}
						else if ((value is CalcError) || (value is GrapeCity.CalcEngine.CalcError))
						{
							if (this._value != null)
							{
								this._value = null;
								this.FireOnChanged("Value");
							}
							return;
						}
					}
				}
			}
			else
			{
				return;
			}
			if (this._numberCount > 1 || (this._count > 1 && this._numberCount > 0))
			{
				this._value = this.maxValue;
			}
			else
			{
				this._value = null;
			}
			this.FireOnChanged("Value");
		}

		/// <summary>
		/// Supplies an InstanceDescriptor that names the (bool, ElementAlign) constructor with the
		/// current Visible and Align. Passing true marks that description as complete, so no
		/// further property assignments are needed to recreate the element.
		/// </summary>
		internal class MaxElementConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					FpStatusBarMaxElement maxElement = (FpStatusBarMaxElement)value;
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(maxElement.GetType().GetConstructor(new Type[]
					{ typeof(bool), typeof(ElementAlign) }), new object[] { maxElement.Visible, maxElement.Align }, true);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
