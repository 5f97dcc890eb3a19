/*
 * Shows the largest numeric value of the current cell selection as a status-bar element. The usual
 * flow is ResetAggregate, then Accumulate once per cell, then ComputeAggregate, which turns the
 * shared cellCount, numberCount, hasError and maxValue fields into Value and raises the "Value"
 * change. Any calculation error among the cells clears the displayed value. The nested converter
 * lets designer serialization rebuild an element through its (visible, align) constructor.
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

    [TypeConverter(typeof(FpStatusBarMaxElement.MaxElementConverter))]
    public class FpStatusBarMaxElement : FpStatusBarRangeStatusFormatElement
    {
        /// <summary>
        /// Text comes from the string resources; the overload below chains here, so Text is set
        /// before visible and align.
        /// </summary>
        public FpStatusBarMaxElement()
        {
            Text = SpreadResources.ResourceStrings2.GetString("StatusBar.MaxText");
        }

        /// <summary>
        /// After the base attach, the context-menu caption is localized through the owning spread,
        /// with the resource string as fallback; with no owner or spread, MenuText keeps its old
        /// value.
        /// </summary>
        public override void OnAttachSpreadContext()
        {
            base.OnAttachSpreadContext();
            if ((Owner != null) && (Owner.Owner != null))
            {
                MenuText = Localizer.Instance.GetLocalizedText(Owner.Owner, "StatusBar.ContextMenu.Maximum", SpreadResources.ResourceStrings2.GetString("StatusBar.MaxMenuStrip"));
            }
        }
        /// <summary>
        /// MaxElementConverter points generated designer code at this constructor, passing the
        /// element's Visible and Align.
        /// </summary>
        public FpStatusBarMaxElement(bool visible, ElementAlign align) : this()
        {
            this.visible = visible;
            this.align = align;
        }
        /// <summary>
        /// The tooltip is one resource string wherever the pointer is; pt is not read.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.ResourceStrings2.GetString("StatusBar.MaxTextTip");
        }

        /// <summary>
        /// Set by the first calculation error; while it is true, Accumulate ignores every further
        /// cell.
        /// </summary>
        private bool hasError;
        /// <summary>
        /// Cells seen in the current pass, whether numeric or not.
        /// </summary>
        private int cellCount;
        private int numberCount;
        /// <summary>
        /// Starts at double.MinValue so that the first finite number read replaces it.
        /// </summary>
        private double maxValue = double.MinValue;
        internal override int AggregateFunctionCode =>
            4;

        /// <summary>
        /// Call before each Accumulate pass; stale counts would otherwise distort the display rule
        /// in ComputeAggregate.
        /// </summary>
        internal override void ResetAggregate()
        {
            this.maxValue = double.MinValue;
            this.hasError = false;
            this.cellCount = 0;
            this.numberCount = 0;
        }

        /// <summary>
        /// Counts the cell, then folds a non-NaN number into maxValue; a CalcError from either calc
        /// engine sets hasError instead. Example: 3 and then 7 leave cellCount 2, numberCount 2 and
        /// maxValue 7.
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
                // NaN is neither counted nor compared, because every comparison with NaN is false.
                if (!double.IsNaN(num))
                {
                    if (this.maxValue < num)
                    {
                        this.maxValue = num;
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
                // An error outranks any numbers: Value becomes null, and the change is raised only
                // if Value held something before.
                if (this.hasError)
                {
                    if (base.value != null)
                    {
                        base.value = null;
                        base.FireOnChanged("Value");
                    }
                    return;
                }
                // A maximum is shown only for two or more numbers, or for one number among two or
                // more cells. Example: a lone numeric cell gives 1 and 1, so Value is null; one
                // number plus one non-numeric cell gives cellCount 2, so the number shows.
                if ((this.numberCount > 1) || ((this.cellCount > 1) && (this.numberCount > 0)))
                {
                    base.value = this.maxValue;
                }
                else
                {
                    base.value = null;
                }
                // Raised on every error-free pass, even when Value is unchanged.
                base.FireOnChanged("Value");
            }
            else
            {
                // This branch scans the selection itself, so it resets the counters and maxValue
                // here instead of relying on ResetAggregate.
                this.cellCount = 0;
                this.numberCount = 0;
                this.maxValue = double.MinValue;
                double num2 = 0.0;
                RangeCellEnumerable cells = null;
                var list = new List<CellRange>();
                for (int i = 0; i < activeSheet.SelectionModel.Count; i++)
                {
                    list.Add(activeSheet.SelectionModel[i]);
                }
                // The selection is run through CellRangeConverter2.GetUncoveredRanges with the
                // sheet size; a null result returns without touching Value.
                list = CellRangeConverter2.GetUncoveredRanges(list, activeSheet.RowCount, activeSheet.ColumnCount);
                if (list == null)
                {
                    return;
                }
                for (int j = 0; j < list.Count; j++)
                {
                    CellRange range = list[j].Clone2();
                    // A ColumnCount of -1 is widened to every column from 0, and a Row of -1 to
                    // every row. Example: on a 100-column sheet it becomes Column 0, ColumnCount
                    // 100.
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
                                if (this.maxValue < num2)
                                {
                                    this.maxValue = num2;
                                }
                                this.numberCount++;
                            }
                        }
                        else if ((cell is GrapeCity.CalcEngine.CalcError) || (cell is FarPoint.CalcEngine.CalcError))
                        {
                            // The first error stops the scan at once; Value is cleared, and the
                            // change is raised only if Value held something.
                            if (base.value != null)
                            {
                                base.value = null;
                                base.FireOnChanged("Value");
                            }
                            return;
                        }
                    }
                }
                if ((this.numberCount > 1) || ((this.cellCount > 1) && (this.numberCount > 0)))
                {
                    base.value = this.maxValue;
                }
                else
                {
                    base.value = null;
                }
                base.FireOnChanged("Value");
            }
        }

        /// <summary>
        /// For an InstanceDescriptor target, the converter describes a call to the (bool,
        /// ElementAlign) constructor with Visible and Align and marks it complete; it hands every
        /// other target to the base converter.
        /// </summary>
        internal class MaxElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    FpStatusBarMaxElement elem = (FpStatusBarMaxElement) value;
                    return new InstanceDescriptor(elem.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }), new object[] { elem.Visible, elem.Align }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
