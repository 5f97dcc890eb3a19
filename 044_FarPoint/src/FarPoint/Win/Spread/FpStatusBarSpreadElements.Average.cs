/*
 * Computes the mean of the numbers in the selection for the status bar. Values can arrive one at a
 * time through ResetAccumulator and AccumulateValue, which fill the running fields.
 * CalculateRangeValue turns those fields into the value when its owner is an FpStatusBar and
 * otherwise falls to a branch that rescans the selection's visible, non-empty cells. On sheets
 * without mapped rows or columns, the base class aggregates through the worksheet using this
 * element's function code instead. A calculation error anywhere in the data hides the average.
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
    /// Displays the status of Average value on the status bar.
    /// </summary>
    [TypeConverter(typeof(FpStatusBarAverageElement.AverageElementConverter))]
    public class FpStatusBarAverageElement : FpStatusBarRangeStatusFormatElement
    {
        #region Field
        // Fields
        private double _sum = 0;
        /// <summary>
        /// Running state: _dataCount counts every accepted value, _num counts only those that
        /// converted to a number other than NaN, and _sum holds their total; _hasError latches on
        /// the first calculation error until ResetAccumulator runs.
        /// </summary>
        private bool _hasError = false;
        private int _dataCount = 0;
        private int _num = 0;

        #endregion

        /// <summary>
        /// Initializes a new instance of the FpStatusBarAverageElement class.
        /// </summary>
        public FpStatusBarAverageElement()
            : base()
        {
            this.Text = SpreadResources.FolderErrorStrings.GetString("StatusBar.AverageText");
        }
        /// <summary>
        /// Attach spread context and refresh menu text.
        /// </summary>
        public override void OnAttachSpreadContext()
        {
            base.OnAttachSpreadContext();

            if (Owner != null && Owner.Owner != null)
            {
                // Menu text is localized for the owning spread, with the resource string as the
                // fallback, and is set only once the element sits on an owner that has a spread.
                MenuText = Localizer.Instance.GetLocalizedText(Owner.Owner, "StatusBar.ContextMenu.Average", SpreadResources.FolderErrorStrings.GetString("StatusBar.AverageMenuStrip"));
            }
        }
        /// <summary>
        /// Initializes a new instance of the FpStatusBarAverageElement class using the specified visible and alignment property.
        /// </summary>
        /// <param name="visible">Displays the average element.</param>
        /// <param name="align">The alignment of the element on the status bar.</param>
        public FpStatusBarAverageElement(bool visible, ElementAlign align)
            : this()
        {
            // AverageElementConverter emits this constructor, so designer code recreates the
            // element with these two settings.
            this.visible = visible;
            this.align = align;
        }
        /// <summary>
        /// Gets the ToolTip text associated with the point specified by the subelement location criteria.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.FolderErrorStrings.GetString("StatusBar.AverageTextTip");
        }

        internal override int AggregateFunctionCode
        {
            get
            {
                // Passed as the aggregate function code when the base class aggregates through the
                // worksheet.
                return 1;
            }
        }


        /// <summary>
        /// Must run before a new series of AccumulateValue calls; otherwise old counts and a
        /// latched error carry over.
        /// </summary>
        internal override void ResetAccumulator()
        {
            _sum = 0;
            this._hasError = false;
            this._dataCount = 0;
            this._num = 0;
        }

        internal override void AccumulateValue(object val)
        {
            // Once an error is latched, every later value is ignored, including for the counts.
            if (this._hasError)
            {
                return;
            }
            this._dataCount++;

            if (CalcConvert.IsNumber(val))
            {
                // Numbers are converted with C1Convert; a NaN result still counts as data but not
                // as a number.
                double d = this.C1Convert(val);
                if (!double.IsNaN(d))
                {
                    _sum += d;
                    this._num++;
                }
            }
            else if (val is GrapeCity.CalcEngine.CalcError || val is FarPoint.CalcEngine.CalcError)
            {
                if (!this._hasError)
                {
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
                // Accumulated path: an error clears the value, raising Value only if a value was
                // set, and returns without an average.
                if (this._hasError)
                {
                    if (value != null)
                    {
                        value = null;
                        FireOnChanged("Value");
                    }
                    return;
                }
                else if (this._num > 1 || (this._dataCount > 1 && this._num > 0))
                {
                    value = _sum / _num;
                }
                else
                {
                    value = null;
                }
                FireOnChanged("Value");
                return;
            }
            // Scanning path: the counters restart and the selection is read afresh.
            _sum = 0;
            this._num = 0;
            this._dataCount = 0;
            RangeCellEnumerable collection = null;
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
                // A ColumnCount of -1 is widened to every column and a Row of -1 to every row, so
                // the enumerator gets concrete bounds.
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

                collection = new RangeCellEnumerable(r, sheet);

                // The enumerator yields only visible, non-empty cells, so _dataCount counts only
                // those; each value is read again through GetValue.
                foreach (var cellLocation in collection)
                {
                    this._dataCount++;
                    double d;

                    object val = sheet.GetValue(cellLocation.Row, cellLocation.Column);
                    if (CalcConvert.IsNumber(val))
                    {
                        d = this.C1Convert(val);
                        if (!double.IsNaN(d))
                        {
                            _sum += d;
                            this._num++;
                        }
                    }
                    else if (val is GrapeCity.CalcEngine.CalcError || val is FarPoint.CalcEngine.CalcError)
                    {
                        // The first error cell ends the scan at once and leaves no average.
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
                value = _sum / this._num;
            }
            else
            {
                value = null;
            }
            FireOnChanged("Value");
        }

        /// <summary>
        /// Provides a type converter to convert object types to and from other representations.
        /// </summary>
        internal class AverageElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // For InstanceDescriptor targets, the element is described as a call to the
                    // (bool, ElementAlign) constructor with its Visible and Align, marked
                    // complete; other targets go to the base converter.
                    FpStatusBarAverageElement StatusBar = (FpStatusBarAverageElement)value;
                    return new InstanceDescriptor(StatusBar.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }),
                                                  new object[] { StatusBar.Visible, StatusBar.Align }, true);
                }
                else
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
