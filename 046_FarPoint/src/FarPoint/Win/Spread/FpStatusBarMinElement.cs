/*
 * Shows the smallest numeric value of the current cell selection as a status-bar element.
 * ResetAggregate starts a pass, Accumulate is fed each cell, and ComputeAggregate turns the shared
 * cellCount, numberCount, hasError and minValue fields into Value and raises the "Value" change. A
 * calculation error anywhere among the cells blanks the value. The nested converter lets designer
 * serialization rebuild the element through its (visible, align) constructor.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.CalcEngine;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using FarPoint.Win.Spread.Model;
    using System.Collections.Generic;

    [TypeConverter(typeof(FpStatusBarMinElement.MinElementConverter))]
    public class FpStatusBarMinElement : FpStatusBarRangeStatusFormatElement
    {
        /// <summary>
        /// Text comes from the string resources; the two-argument overload chains here first.
        /// </summary>
        public FpStatusBarMinElement()
        {
            Text = SpreadResources.ResourceStrings2.GetString("StatusBar.MinText");
        }

        /// <summary>
        /// After the base attach, MenuText is localized through the owning spread, with the
        /// resource string as fallback; without an owner or spread, it is left unchanged.
        /// </summary>
        public override void OnAttachSpreadContext()
        {
            base.OnAttachSpreadContext();
            if ((Owner != null) && (Owner.Owner != null))
            {
                MenuText = Localizer.Instance.GetLocalizedText(Owner.Owner, "StatusBar.ContextMenu.Minimum", SpreadResources.ResourceStrings2.GetString("StatusBar.MinMenuStrip"));
            }
        }

        /// <summary>
        /// MinElementConverter targets this constructor so generated code restores Visible and
        /// Align.
        /// </summary>
        public FpStatusBarMinElement(bool visible, ElementAlign align) : this()
        {
            this.visible = visible;
            this.align = align;
        }

        /// <summary>
        /// The tooltip is constant; pt is not read.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.ResourceStrings2.GetString("StatusBar.MinTextTip");
        }

        private int cellCount;
        private int numberCount;
        /// <summary>
        /// Once set by an error, it makes Accumulate skip all further cells until ResetAggregate.
        /// </summary>
        private bool hasError;
        /// <summary>
        /// Starts at double.MaxValue so that the first finite number read replaces it.
        /// </summary>
        private double minValue = double.MaxValue;

        internal override int AggregateFunctionCode =>
            5;

        /// <summary>
        /// Call before each Accumulate pass; leftover counts would skew the display rule in
        /// ComputeAggregate.
        /// </summary>
        internal override void ResetAggregate()
        {
            this.minValue = double.MaxValue;
            this.hasError = false;
            this.cellCount = 0;
            this.numberCount = 0;
        }

        /// <summary>
        /// Counts the cell, then folds a non-NaN number into minValue; a CalcError from either calc
        /// engine sets hasError. Example: 9 and then 4 leave cellCount 2, numberCount 2 and
        /// minValue 4.
        /// </summary>
        internal override void Accumulate(object cell)
        {
            if (this.hasError)
            {
                return;
            }
            this.cellCount++;
            if (CalcConvert.IsNumber(cell))
            {
                double num = base.ToNumber(cell);
                // NaN is skipped, because comparisons with NaN are always false and it would never
                // be counted correctly.
                if (!double.IsNaN(num))
                {
                    if (this.minValue > num)
                    {
                        this.minValue = num;
                    }
                    this.numberCount++;
                }
                return;
            }
            if ((cell is GrapeCity.CalcEngine.CalcError) || (cell is FarPoint.CalcEngine.CalcError))
            {
                if (!this.hasError)
                {
                    this.hasError = true;
                }
                return;
            }
        }

        internal override void ComputeAggregate()
        {
            FpStatusBar owner = this.Owner as FpStatusBar;
            SheetView activeSheet = owner.Owner.ActiveSheet;
            if (this.Owner is FpStatusBar)
            {
                // An error outranks numbers: Value is cleared, and the change is raised only when
                // Value held something.
                if (this.hasError)
                {
                    if (base.value != null)
                    {
                        base.value = null;
                        base.FireOnChanged("Value");
                    }
                    return;
                }
                // A minimum shows only for at least two numbers, or for one number among at least
                // two cells. Example: a single numeric cell gives numberCount 1 and cellCount 1,
                // so Value is null.
                if ((this.numberCount > 1) || ((this.cellCount > 1) && (this.numberCount > 0)))
                {
                    base.value = this.minValue;
                }
                else
                {
                    base.value = null;
                }
                // Raised on every error-free pass, even if Value did not change.
                base.FireOnChanged("Value");
            }
            else
            {
                // This branch does its own scan, so its counters and minValue are reset here
                // instead of by ResetAggregate.
                this.cellCount = 0;
                this.numberCount = 0;
                this.minValue = double.MaxValue;
                double num2 = 0.0;
                RangeCellEnumerable cells = null;
                var list = new List<CellRange>();
                for (int i = 0; i < activeSheet.SelectionModel.Count; i++)
                {
                    list.Add(activeSheet.SelectionModel[i]);
                }
                // A null result from GetUncoveredRanges returns with Value and its event
                // untouched.
                list = CellRangeConverter2.GetUncoveredRanges(list, activeSheet.RowCount, activeSheet.ColumnCount);
                if (list == null)
                {
                    return;
                }
                for (int j = 0; j < list.Count; j++)
                {
                    CellRange range = list[j].Clone2();
                    // A ColumnCount of -1 becomes every column from 0, and a Row of -1 every row,
                    // giving the enumerator concrete bounds.
                    if (range.ColumnCount == -1)
                    {
                        range.Column = 0;
                        range.ColumnCount = activeSheet.ColumnCount;
                    }
                    if (range.Row == -1)
                    {
                        range.Row = 0;
                        range.RowCount = activeSheet.RowCount;
                    }
                    cells = new RangeCellEnumerable(range, activeSheet);
                    foreach (CellEntry entry in cells)
                    {
                        this.cellCount++;
                        object cell = activeSheet.GetValue(entry.Row, entry.Column);
                        if (CalcConvert.IsNumber(cell))
                        {
                            num2 = base.ToNumber(cell);
                            if (!double.IsNaN(num2))
                            {
                                if (this.minValue > num2)
                                {
                                    this.minValue = num2;
                                }
                                this.numberCount++;
                            }
                        }
                        else if ((cell is GrapeCity.CalcEngine.CalcError) || (cell is FarPoint.CalcEngine.CalcError))
                        {
                            // The first error ends the scan; Value is cleared, and the event fires
                            // only if Value held something.
                            if (base.value != null)
                            {
                                base.value = null;
                                base.FireOnChanged("Value");
                            }
                            return;
                        }
                    }
                }
                // Applies the same display rule as the accumulated path.
                if ((this.numberCount > 1) || ((this.cellCount > 1) && (this.numberCount > 0)))
                {
                    base.value = this.minValue;
                }
                else
                {
                    base.value = null;
                }
                base.FireOnChanged("Value");
            }
        }

        /// <summary>
        /// InstanceDescriptor requests get a complete descriptor calling the (bool, ElementAlign)
        /// constructor with Visible and Align; other types fall through to the base converter.
        /// </summary>
        internal class MinElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    FpStatusBarMinElement elem = (FpStatusBarMinElement) value;
                    return new InstanceDescriptor(elem.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }), new object[] { elem.Visible, elem.Align }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
