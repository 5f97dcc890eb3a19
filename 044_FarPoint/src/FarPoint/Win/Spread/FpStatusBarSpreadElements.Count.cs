/*
 * Shows how many non-empty values the selection holds. The count comes from AccumulateValue, which
 * counts each value passed in after ResetAccumulator, or from a rescan of the visible, non-empty
 * selected cells. The base class can also aggregate through the worksheet with this element's
 * function code. Counts below 2 are not shown, and both formatter setters store null, so the
 * number is printed with plain ToString.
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
    /// Displays the status of the Count on the status bar.
    /// </summary>
    [TypeConverter(typeof(FpStatusBarCountElement.CountElementConverter))]
    public class FpStatusBarCountElement : FpStatusBarRangeStatusFormatElement
    {
        /// <summary>
        /// Initializes a new instance of the FpStatusBarCountElement class.
        /// </summary>
        public FpStatusBarCountElement()
            : base()
        {
            this.Text = SpreadResources.FolderErrorStrings.GetString("StatusBar.CountDataText");
        }
        /// <summary>
        /// Attach spread context and refresh menu text.
        /// </summary>
        public override void OnAttachSpreadContext()
        {
            base.OnAttachSpreadContext();

            if (Owner != null && Owner.Owner != null)
            {
                // Localized menu text, falling back to the resource string, set only once the
                // element sits on an owner that has a spread.
                MenuText = Localizer.Instance.GetLocalizedText(Owner.Owner, "StatusBar.ContextMenu.Count", SpreadResources.FolderErrorStrings.GetString("StatusBar.CountDataMenuStrip"));
            }
        }
        /// <summary>
        /// Initializes a new instance of the FpStatusBarCountElement class.
        /// </summary>
        /// <param name="visible">Displays the count element.</param>
        /// <param name="align">The alignment of the element on the status bar.</param>
        public FpStatusBarCountElement(bool visible, ElementAlign align)
            : this()
        {
            // Constructor emitted by CountElementConverter for designer serialization.
            this.visible = visible;
            this.align = align;
        }
        /// <summary>
        /// Gets the ToolTip text associated with the point specified by the subelement location criteria.
        /// </summary>
        public override string GetTextTip(Point pt)
        {
            return SpreadResources.FolderErrorStrings.GetString("StatusBar.CountDataTextTip");
        }

        internal override int AggregateFunctionCode
        {
            get
            {
                // Function code handed to the worksheet aggregate by the base CalculateValue.
                return 3;
            }
        }

        internal override bool CanDisplayValue()
        {
            // Replaces the base rule so that only the stored count matters, and it must be at
            // least 2; a single selected value shows nothing.
            if (this.value == null || System.Convert.ToDouble(value) < 2)
                return false;
            return true;
        }

        internal override IFormatter CellFormatter
        {
            get
            {
                return base.CellFormatter;
            }
            set
            {
                // Whatever is assigned, null is stored, so the count is never formatted like the
                // active cell, and the parse format snapshot is cleared too.
                base.CellFormatter = null;
            }
        }

        internal override GrapeCity.Spreadsheet.IFormatter WorkbookFormatter
        {
            get
            {
                return base.WorkbookFormatter;
            }
            set
            {
                // Style formatters are discarded in the same way, which leaves ValueText to fall
                // back to the count's ToString.
                base.WorkbookFormatter = null;
            }
        }

        /// <summary>
        /// Number of values counted since the last reset or rescan.
        /// </summary>
        private int cData;
        internal override void ResetAccumulator()
        {
            this.cData = 0;
        }

        internal override void AccumulateValue(object val)
        {
            // Every value adds one, numeric or not, and errors are not treated specially.
            this.cData++;
        }

        internal override void CalculateRangeValue()
        {
            FpStatusBar fp = this.Owner as FpStatusBar;
            SheetView sheet = fp.Owner.ActiveSheet;
            if (this.Owner is FpStatusBar)
            {
                // Accumulated path: a count of 0 or 1 becomes no value.
                if (this.cData > 1)
                {
                    value = this.cData;
                }
                else
                {
                    value = null;
                }
                FireOnChanged("Value");
                return;
            }
            // Rescan path: the count restarts and the current selection is read.
            this.cData = 0;
            List<CellRange> list = new List<CellRange>();
            for (int i= 0; i < sheet.SelectionModel.Count; i++)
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
                // A ColumnCount of -1 becomes all columns and a Row of -1 all rows, giving the
                // enumerator concrete bounds.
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

                // Each visible, non-empty cell adds one. For a 3x2 range with one hidden row and
                // one blank among the remaining cells, 6 cells drop to 4 visible and then to a
                // count of 3.
                foreach (var cellLocation in rangeSeekable)
                {
                    this.cData++;
                }
            }

            if (this.cData > 1)
            {
                value = this.cData;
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
        internal class CountElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    // For InstanceDescriptor targets, the element is described as a call to the
                    // (bool, ElementAlign) constructor with its Visible and Align; other targets
                    // use the base converter.
                    FpStatusBarCountElement StatusBar = (FpStatusBarCountElement)value;
                    return new InstanceDescriptor(StatusBar.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }),
                                                  new object[] { StatusBar.Visible, StatusBar.Align }, true);
                }
                else
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
