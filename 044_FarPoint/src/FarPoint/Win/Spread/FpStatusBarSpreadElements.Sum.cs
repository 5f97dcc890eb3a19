/*
 * Totals the numbers in the selection for the status bar. A caller resets the running fields with
 * ResetAccumulator and feeds values through AccumulateValue, after which CalculateRangeValue turns
 * them into the value when the owner is an FpStatusBar. Otherwise it falls to a branch that
 * rescans the selection's visible, non-empty cells. On sheets without mapped rows or columns, the
 * base class instead aggregates through the worksheet with this element's function code. Any
 * calculation error hides the sum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Displays the status of Sum on the status bar.
    /// </summary>
    [TypeConverter(typeof(FpStatusBarSumElement.SumElementConverter))]
    public class FpStatusBarSumElement : FpStatusBarRangeStatusFormatElement
    {
        #region Field
        // Fields
        private double _sum = 0;
        /// <summary>
        /// _dataCount counts every accepted value, _num counts those that became a number other
        /// than NaN, and _sum totals them; _hasError stays set from the first error until
        /// ResetAccumulator.
        /// </summary>
        private bool _hasError = false;
        private int _dataCount = 0;
        private int _num = 0;

        #endregion

        #region methods
        // Methods
        internal override void ResetAccumulator()
        {
            // Clears all running state; it must precede a new series of AccumulateValue calls, or
            // earlier values and a latched error leak in.
            this._sum = 0;
            this._hasError = false;
            this._dataCount = 0;
            this._num = 0;
        }

        internal override void AccumulateValue(object val)
        {
            // After an error, later values change nothing, not even the counts.
            if (this._hasError)
            {
                return;
            }
            this._dataCount++;

            if (CalcConvert.IsNumber(val))
            {
                // Converted with C1Convert; a NaN result counts as data but adds nothing to the
                // sum.
                double d = this.C1Convert(val);
                if (!double.IsNaN(d))
                {
                    this._sum += d;
                    this._num++;
                }
            }
            else if (val is GrapeCity.CalcEngine.CalcError || val is FarPoint.CalcEngine.CalcError)
            {
                if (!this._hasError)
                {
                    // Error values from either calc engine latch the error flag.
                    this._hasError = true;
                }
            }
        }

        internal override void CalculateRangeValue()
        {
            FpStatusBar fp = this.Owner as FpStatusBar;
            SheetView sheet = fp.Owner.ActiveSheet;
            if (this.Owner is FpStatusBar)
            {
                // Accumulated path: a latched error clears the value, notifying only if one was
                // set.
                if (this._hasError)
                {
                    if (value != null)
                    {
                        value = null;
                        FireOnChanged("Value");
                    }
                    return;
                }
                else if (_num > 1 || (this._dataCount > 1 && _num > 0))
                {
                    value = this._sum;
                }
                else
                {
                    value = null;
                }
                FireOnChanged("Value");
                return;
            }

            // Rescan path: the counters restart before the current selection is read.
            this._sum = 0;
            _num = 0;
            this._dataCount = 0;
            List<CellRange> list = new List<CellRange>();
            for (int i = 0; i < sheet.SelectionModel.Count; i++)
            {
                list.Add(sheet.SelectionModel[i]);
            }
            list = CellRangeListOps.GetUncoveredRanges(list, sheet.RowCount, sheet.ColumnCount);
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Count; i++)
            {
                CellRange r = list[i].Clone2();
                // A ColumnCount of -1 is widened to all columns and a Row of -1 to all rows.
                if (r.ColumnCount == -1)
                {
                    r.Column = 0;
                    r.ColumnCount = sheet.ColumnCount;
                }
                if (r.Row == -1)
                {
                    r.Row = 0;
                    r.RowCount = sheet.RowCount;
                }

                var rangeSeekable = new RangeCellEnumerable(r, sheet);

                // Only visible, non-empty cells are enumerated, and each value is fetched again
                // with GetValue.
                foreach (var cellLocation in rangeSeekable)
                {
                    this._dataCount++;
                    double d;

                    object val = sheet.GetValue(cellLocation.Row, cellLocation.Column);
                    if (CalcConvert.IsNumber(val))
                    {
                        d = this.C1Convert(val);
                        if (!double.IsNaN(d))
                        {
                            this._sum += d;
                            this._num++;
                        }
                    }
                    else if (val is GrapeCity.CalcEngine.CalcError || val is FarPoint.CalcEngine.CalcError)
                    {
                        // The first error cell stops the scan and leaves no sum, raising Value
                        // only if one was shown.
                        if (value != null)
                        {
                            value = null;
                            FireOnChanged("Value");
                        }
                        return;
                    }
                }
            }

            if (_num > 1 || (this._dataCount > 1 && _num > 0))
            {
                value = this._sum;
            }
            else
            {
                value = null;
            }
            FireOnChanged("Value");
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the FpStatusBarSumElement class.
        /// </summary>
        public FpStatusBarSumElement()
            : base()
        {
            this.Text = SpreadResources.FolderErrorStrings.GetString("StatusBar.SumText");
        }
        /// <summary>
        /// Attach spread context and refresh menu text.
        /// </summary>
        public override void OnAttachSpreadContext()
        {
            base.OnAttachSpreadContext();

            if (Owner != null && Owner.Owner != null)
            {
                // Localized menu text with the resource string as fallback, set only when the
                // owner has a spread.
                MenuText = Localizer.Instance.GetLocalizedText(Owner.Owner, "StatusBar.ContextMenu.Sum", SpreadResources.FolderErrorStrings.GetString("StatusBar.SumMenuStrip"));
            }
        }
        /// <summary>
        /// Initializes a new instance of the FpStatusBarSumElement class using the specified visible property and align property.
        /// </summary>
        /// <param name="visible">Displays the sum element.</param>
        /// <param name="align">The alignment of the element on the status bar.</param>
        public FpStatusBarSumElement(bool visible, ElementAlign align)
            : this()
        {
            // Constructor used by SumElementConverter so designer code restores Visible and Align.
            this.visible = visible;
            this.align = align;
        }
        /// <summary>
        /// Gets the ToolTip text associated with the point specified by the subelement location criteria.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.FolderErrorStrings.GetString("StatusBar.SumTextTip");
        }

        /// <summary>
        /// Provides a type converter to convert object types to and from other representations.
        /// </summary>
        internal class SumElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // For InstanceDescriptor targets, returns a complete descriptor calling the
                    // (bool, ElementAlign) constructor; other targets go to the base converter.
                    FpStatusBarSumElement StatusBar = (FpStatusBarSumElement)value;
                    return new InstanceDescriptor(StatusBar.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }),
                                                  new object[] { StatusBar.Visible, StatusBar.Align }, true);
                }
                else
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        internal override int AggregateFunctionCode
        {
            get
            {
                // Handed to the worksheet aggregate as the function code by the base
                // CalculateValue.
                return 9;
            }
        }

    }
}
