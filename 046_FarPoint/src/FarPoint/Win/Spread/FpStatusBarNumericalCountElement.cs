/*
 * Shows how many numeric cells the current selection contains as a status-bar element.
 * ResetAggregate clears the two counters, Accumulate counts each cell it is given, and
 * ComputeAggregate publishes numberCount as Value and raises the "Value" change. Unlike the min
 * and max elements, it does no error tracking, and it keeps its formatters at null whatever is
 * assigned. The nested converter supports designer serialization through the (visible, align)
 * constructor.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;

    [TypeConverter(typeof(FpStatusBarNumericalCountElement.NumericalCountElementConverter))]
    public class FpStatusBarNumericalCountElement : FpStatusBarRangeStatusFormatElement
    {
        /// <summary>
        /// Every cell given in the current pass, numeric or not; it feeds only the display rule.
        /// </summary>
        private int cellCount;
        /// <summary>
        /// Cells whose value is a number other than NaN; this is the displayed result.
        /// </summary>
        private int numberCount;

        /// <summary>
        /// Text is the resource label; the two-argument constructor chains here first.
        /// </summary>
        public FpStatusBarNumericalCountElement()
        {
            Text = SpreadResources.ResourceStrings2.GetString("StatusBar.CountNumericalText");
        }

        /// <summary>
        /// MenuText is localized through the owning spread only when an owner and spread exist; the
        /// resource string is the fallback.
        /// </summary>
        public override void OnAttachSpreadContext()
        {
            base.OnAttachSpreadContext();
            if ((Owner != null) && (Owner.Owner != null))
            {
                MenuText = Localizer.Instance.GetLocalizedText(Owner.Owner, "StatusBar.ContextMenu.NumericalCount", SpreadResources.ResourceStrings2.GetString("StatusBar.CountNumericalMenuStrip"));
            }
        }

        public FpStatusBarNumericalCountElement(bool visible, ElementAlign align) : this()
        {
            this.visible = visible;
            this.align = align;
        }

        /// <summary>
        /// The tooltip is constant; pt is not read.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.ResourceStrings2.GetString("StatusBar.CountNumericalTextTip");
        }

        internal override int AggregateFunctionCode =>
            2;

        /// <summary>
        /// Assignments are discarded: the setter always stores null in the base, whatever value is
        /// given.
        /// </summary>
        internal override IFormatter Formatter
        {
            get =>
                base.Formatter;
            set
            {
                base.Formatter = null;
            }
        }

        internal override GrapeCity.Spreadsheet.IFormatter SpreadFormatter
        {
            get =>
                base.SpreadFormatter;
            set
            {
                base.SpreadFormatter = null;
            }
        }

        internal override GrapeCity.CalcEngine.AggregateOption AggregateMode
        {
            get
            {
                return (GrapeCity.CalcEngine.AggregateOption) 7;
            }
        }

        /// <summary>
        /// Call before each Accumulate pass so that the counts start from zero.
        /// </summary>
        internal override void ResetAggregate()
        {
            this.cellCount = 0;
            this.numberCount = 0;
        }

        /// <summary>
        /// Every cell raises cellCount; only numbers other than NaN raise numberCount. CalcError
        /// values get no special handling here.
        /// </summary>
        internal override void Accumulate(object cell)
        {
            this.cellCount++;
            if (CalcConvert.IsNumber(cell))
            {
                double num = base.ToNumber(cell);
                if (!double.IsNaN(num))
                {
                    this.numberCount++;
                }
            }
        }

        internal override void ComputeAggregate()
        {
            FpStatusBar owner = this.Owner as FpStatusBar;
            SheetView activeSheet = owner.Owner.ActiveSheet;
            if (this.Owner is FpStatusBar)
            {
                // A count shows only for two or more numbers, or for one number among two or more
                // cells. Example: three cells holding two numbers give 2; a lone numeric cell
                // gives null.
                if ((this.numberCount > 1) || ((this.cellCount > 1) && (this.numberCount > 0)))
                {
                    base.value = this.numberCount;
                }
                else
                {
                    base.value = null;
                }
                base.FireOnChanged("Value");
            }
            else
            {
                // This branch scans the selection itself and zeroes both counters first.
                this.numberCount = 0;
                this.cellCount = 0;
                double num = 0.0;
                RangeCellEnumerable cells = null;
                var list = new System.Collections.Generic.List<CellRange>();
                for (int i = 0; i < activeSheet.SelectionModel.Count; i++)
                {
                    list.Add(activeSheet.SelectionModel[i]);
                }
                // The selection goes through CellRangeConverter2.GetUncoveredRanges with the sheet
                // size; a null result returns without touching Value.
                list = CellRangeConverter2.GetUncoveredRanges(list, activeSheet.RowCount, activeSheet.ColumnCount);
                if (list == null)
                {
                    return;
                }
                for (int j = 0; j < list.Count; j++)
                {
                    CellRange range = list[j].Clone2();
                    // A ColumnCount of -1 is widened to all columns from 0, and a Row of -1 to all
                    // rows.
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
                        // The value is read only so it can be classified; num is used only for the
                        // NaN check.
                        object cell = activeSheet.GetValue(entry.Row, entry.Column);
                        if (CalcConvert.IsNumber(cell))
                        {
                            num = base.ToNumber(cell);
                            if (!double.IsNaN(num))
                            {
                                this.numberCount++;
                            }
                        }
                    }
                }
                if ((this.numberCount > 1) || ((this.cellCount > 1) && (this.numberCount > 0)))
                {
                    base.value = this.numberCount;
                }
                else
                {
                    base.value = null;
                }
                base.FireOnChanged("Value");
            }
        }

        /// <summary>
        /// For an InstanceDescriptor target, the converter emits a complete call to the (bool,
        /// ElementAlign) constructor with Visible and Align; other targets go to the base
        /// converter.
        /// </summary>
        internal class NumericalCountElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    FpStatusBarNumericalCountElement elem = (FpStatusBarNumericalCountElement) value;
                    return new InstanceDescriptor(elem.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }), new object[] { elem.Visible, elem.Align }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
