/*
 * Defines a plain text element and the two abstract bases for status bar elements that summarize
 * the current selection. FpStatusBarTextElement draws its Text centered and sizes itself to fit
 * it. FpStatusBarRangeStatusElement adds a value, recomputed through HandleContextChanged when the
 * element is attached or its visibility changes, and paints it as "Text: ValueText".
 * FpStatusBarRangeStatusFormatElement formats that value with the active cell's formatter. Its
 * CalculateValue either asks the worksheet's Aggregate for the result or hands off to the
 * subclass's ComputeAggregate, and subclasses supply AggregateFunctionCode and the Reset,
 * Accumulate and Compute methods.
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
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread 
{
	/// <summary>
	/// FpStatusBarTextElement outputs a text string
	/// </summary>
	public class FpStatusBarTextElement : FpBaseStatusBarElement
	{
		/// <summary>
		/// Gets the help text for this element
		/// </summary>
		/// <param name="pt">Position in element coordinates</param>
		/// <returns>The text to display in the tooltip</returns>
		public override string GetTextTip(Point pt)
		{
			// The tooltip is simply the element's own text.
			return Text;
		}
		/// <summary>
		/// The minimum width of the status bar element
		/// </summary>
		/// <returns>Minimum width of the element. 0 implies the element cannot be narrowed.</returns>
		public override int GetPreferedWidth()
		{
			// Empty text takes no width.
			if (this.Text.Length == 0)
				return 0;
			// The 1x1 bitmap only supplies a Graphics to measure with, and both are disposed
			// before returning. 4 pixels are added and the result rounded up: a measured 57.3
			// gives 62.
			Bitmap b = new Bitmap(1,1);
			Graphics g = Graphics.FromImage(b);
			int minWidth = (int) Math.Ceiling( g.MeasureString(this.Text, this.Owner.Font).Width + 4 );
			g.Dispose();
			b.Dispose();
			return minWidth;
		}

		public override void Dopaint(Graphics g, Rectangle r)
		{
			StringFormat sf = new StringFormat();
			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Center;
			SolidBrush brush = null;
			brush = new SolidBrush( Owner.ForeColor );
			// The text is centered in r and moved down by the font's default adding space from
			// TextHelper.
			int addheight = FarPoint.Win.Text.TextHelper.GetDefaultAddingSpace(g, Owner.Font);
			Rectangle rr = new Rectangle(r.Left, r.Top + addheight, r.Width, r.Height );
			g.DrawString(this.Text, Owner.Font, brush, rr,sf);
			brush.Dispose();
		}
	}

	/// <summary>
	/// FpStatusBarRangeStatusElement is a base class for range status elements
	/// Elements such as Sum and Average
	/// </summary>
	public abstract class FpStatusBarRangeStatusElement : FpStatusBarTextElement
	{
		/// <summary>
		/// Dates earlier than this make ToNumber return NaN, which the aggregating code then skips
		/// as not a number.
		/// </summary>
		static readonly DateTime MinimumDate = new DateTime(100, 1, 1, 0, 0, 0);

        #region FpStatusBarRangeStatusElement implementation

        /// <summary>
        /// The computed result, or null when nothing should be shown. Many methods write this field
        /// directly and raise the Value change themselves instead of going through the Value
        /// property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal object value;
        // get/set accessor for above member
        internal override object Value
        {
            get
            {
                return value;
            }
            set
            {
                // This compares object references, so assigning a newly boxed number raises Value
                // even when it equals the old one. Assigning the same reference, or null over
                // null, does not.
                if (value != this.value)
                {
                    this.value = value;
                    FireOnChanged("Value");
                }
            }
        }

        internal double ToNumber(object a)
        {
            TypeCode tc = Type.GetTypeCode(a.GetType());
            if (tc == TypeCode.DateTime)
            {
                if (((DateTime)a).CompareTo(MinimumDate) < 0)
                    return double.NaN;
            }
            return FarPoint.CalcEngine.CalcConvert.ToDouble(a);
        }

        /// <summary>
        /// Clears the running totals kept by the subclass.
        /// </summary>
        internal abstract void ResetAggregate();

        /// <summary>
        /// Folds one cell value into the running totals.
        /// </summary>
        internal abstract void Accumulate(object a);

        /// <summary>
        /// Turns the running totals into value and raises the Value change.
        /// </summary>
        internal abstract void ComputeAggregate();

        public FpStatusBarRangeStatusElement()
            : base()
        {
            value = null;
        }


        public override void OnAttachSpreadContext()
        {
            // Attaching recomputes the value right away.
            HandleContextChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing here; FpStatusBarRangeStatusFormatElement supplies the calculation.
        /// </summary>
        public override void CalculateValue()
        {
        }

        public override void OnDetachSpreadContext()
        {
        }

        internal virtual void  HandleContextChanged(object sender, EventArgs e)
        {
            FpStatusBar statusBar = Owner as FpStatusBar;
            // While the status bar reports a modeless form showing, the value is cleared instead
            // of recomputed.
            if ( statusBar != null && statusBar.IsModelessFormShowing)
            {
                value = null;
                FireOnChanged("Value");
                return;
            }
            CalculateValue();
        }
        /// <summary>
        /// Get/Set the visibility of the status bar element. 
        /// </summary>
        /// <returns>returns true if both the status bar and the Status bar element are visible. 
        /// Returns false if either the status bar or the Status element are hidden.</returns>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (visible != value)
                {
                    // The field is written directly and the change raised, then the value is
                    // recomputed so that a newly shown element is current.
                    visible = value;
                    FireOnChanged("Visible");
                    HandleContextChanged(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// The minimum width of the status bar element
        /// </summary>
        /// <returns>Minimum width of the element. 0 implies the element cannot be narrowed.</returns>
        public override int GetPreferedWidth()
        {
            FpStatusBar statusBar = Owner as FpStatusBar;
            // && binds before ||, so the width is zero when there is no value, or when the owning
            // status bar's NumericalCountValue is 0.
            if (value == null || statusBar != null && statusBar.NumericalCountValue == 0)
                return 0;
            Bitmap b = new Bitmap(1,1);
            Graphics g = Graphics.FromImage(b);
            // The measured string is the same one Dopaint draws.
            string str = this.Text + ": " + ValueText;
            int minWidth = (int) Math.Ceiling( g.MeasureString(str, Owner.Font).Width + 4 );
            g.Dispose();
            b.Dispose();
            return minWidth;
        }

        public override void Dopaint(Graphics g, Rectangle r)
        {
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            SolidBrush brush = null;
            string str = "";
            // With no value the element paints an empty string.
            if (value != null)
            {
                str = this.Text + ": " + ValueText;
            }
            int addheight = FarPoint.Win.Text.TextHelper.GetDefaultAddingSpace(g, Owner.Font);
            // The element counts as disabled when the status bar's owning control is not Enabled.
            // A light copy is then drawn one pixel right and down, with ControlDark text drawn
            // over it; an enabled element draws once in the owner's ForeColor.
            bool disabled = Owner.Owner != null && !Owner.Owner.Enabled;
            Color color;
            if (disabled)
            {
                color = SystemColors.ControlLightLight;
                brush = new SolidBrush(color);
                RectangleF rr = new RectangleF(r.Left + 1, r.Top + 1 + addheight, r.Width, r.Height);
                g.DrawString(str, Owner.Font, brush, rr, sf);
                brush.Dispose();
            }
            color = disabled ? SystemColors.ControlDark : Owner.ForeColor;
            brush = new SolidBrush(color);
            Rectangle rectangle = new Rectangle(r.Left, r.Top + addheight, r.Width, r.Height);
            g.DrawString(str, Owner.Font, brush, rectangle, sf);
            brush.Dispose();
        }

        #endregion
    }

	/// <summary>
	/// FpStatusBarRangeStatusFormatElement is a base class for range status elements whose
	/// values are formatted into strings (such as Sum, Average which use numbers)
	/// </summary>
	public abstract class FpStatusBarRangeStatusFormatElement : FpStatusBarRangeStatusElement
	{
        #region FpStatusBarRangeStatusFormatElement implementation

        /// <summary>
        /// Cell formatter that ValueText tries first; it is set from the active cell in
        /// CalculateValue or UpdateFormatterFromActiveCell.
        /// </summary>
        private IFormatter activeFormatter;
		/// <summary>
		/// parseFormat and parseFormatProvider cache the formatter's parse settings, read when
		/// Formatter is set and written back before each format call.
		/// </summary>
		private string parseFormat;
		private IFormatProvider parseFormatProvider;
        /// <summary>
        /// ValueText uses this only when there is no IFormatter.
        /// </summary>
        private GrapeCity.Spreadsheet.IFormatter activeSpreadFormatter;

        internal virtual IFormatter Formatter
        {
            get
            {
                return activeFormatter;
            }
            set
            {
                activeFormatter = value;
                // Assigning through this setter, rather than to the field, also refreshes the
                // cached parse format; a formatter without IParseFormatSupport clears it.
                IParseFormatSupport p = activeFormatter as IParseFormatSupport;
                if (p != null)
                {
                    p.GetParseFormat(-1, -1, ref parseFormat, ref parseFormatProvider);
                }
                else
                {
                    parseFormat = null;
                    parseFormatProvider = null;
                }
            }
        }
        protected FpStatusBarRangeStatusFormatElement()
            : base()
        {
        }
        internal virtual GrapeCity.Spreadsheet.IFormatter SpreadFormatter
        {
            get { return this.activeSpreadFormatter; }
            set
            {
                if (this.activeSpreadFormatter != value)
                {
                    this.activeSpreadFormatter = value;
                }
            }
        }
        public override string ValueText
        {
            get
            {
                // Empty when there is no value or ShouldShowValue declines.
                if (this.value == null || !this.ShouldShowValue())
                {
                    return string.Empty;
                }
                // Precedence: the cell's IFormatter first, then the spreadsheet formatter with the
                // workbook's FormatOptions, then plain ToString. A failed spreadsheet format also
                // falls back to ToString.
                if (Formatter != null)
                {
                    IParseFormatSupport p = Formatter as IParseFormatSupport;
                    if (p != null)
                    {
                        // The cached parse format is restored on the formatter before it formats.
                        p.SetParseFormat(-1, -1, this.parseFormat, this.parseFormatProvider);
                    }
                    return this.Formatter.Format(this.value);
                }
                if (this.SpreadFormatter != null)
                {
                    GrapeCity.Spreadsheet.FormatResult result = this.SpreadFormatter.Format(this.value, Owner.Owner.Workbook.FormatOptions);
                    if (result.Success)
                    {
                        return result.Text;
                    }
                    return this.value.ToString();
                }
                return this.value.ToString();
            }
        }
        internal void UpdateFormatterFromActiveCell()
        {
            FpStatusBar statusbar = Owner as FpStatusBar;
            if (statusbar == null || statusbar.Owner == null)
            {
                return;
            }
            SheetView sv = statusbar.Owner.ActiveSheet;
            // On a worksheet whose data model is not synchronizing, the active cell's formatter is
            // taken. Otherwise the field is cleared directly, and the cached parse format is left
            // as it was.
            if (!FpStatusBar.IsNotWorksheet(sv) && !sv.IsDataModelSynchronizing)
            {
                IFormatter formatter = sv.ActiveCell != null ? sv.ActiveCell.Formatter : null;
                if (formatter != this.activeFormatter)
                {
                    Formatter = formatter;
                    FireOnChanged("Value");
                }
            }
            else
            {
                activeFormatter = null;
            }
            // Raised in every case, so a changed formatter raises Value twice.
            FireOnChanged("Value");
        }
        internal virtual bool ShouldShowValue()
        {
            FpStatusBar statusbar = Owner as FpStatusBar;
            // With a status bar owner, the value shows only if NumericalCountValue is at least 1
            // and CountValue is at least 2; NumericalCountValue 1 with CountValue 1 hides it.
            // Without a status bar owner, a non-null value is enough.
            if (value == null || statusbar != null && (statusbar.NumericalCountValue < 1.0 || statusbar.CountValue < 2.0))
            {
                return false;
            }
            return true;
        }
        public override int GetPreferedWidth()
        {
            // A hidden value takes zero width; otherwise the width fits "Text: ValueText" plus 4
            // pixels, rounded up.
            if (this.ShouldShowValue())
            {
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics graphics = Graphics.FromImage(bitmap);
                string s = this.Text + ": " + this.ValueText;
                int num = (int) Math.Ceiling(graphics.MeasureString(s, this.Owner.Font).Width + 4f);
                graphics.Dispose();
                bitmap.Dispose();
                return num;
            }
            return 0;
        }
        internal virtual GrapeCity.CalcEngine.AggregateOption AggregateMode
        {
            // These flags are passed to Worksheet.Aggregate so that error values and hidden cells
            // are skipped.
            get { return GrapeCity.CalcEngine.AggregateOption.SkipErrors | GrapeCity.CalcEngine.AggregateOption.SkipHiddenCells; }
        }
        internal virtual int AggregateFunctionCode
        {
            get
            {
                // -1 means no worksheet aggregate: CalculateValue returns early, leaves value and
                // the formatters unchanged, and raises no change.
                return -1;
            }
        }
        public override void CalculateValue()
        {
            FpStatusBar fpStatusBar = Owner as FpStatusBar;
            if (fpStatusBar == null || fpStatusBar.Owner == null)
            {
                return;
            }
            SheetView activeSheet = fpStatusBar.Owner.ActiveSheet;
            // Outside a worksheet, or with nothing selected, value and both formatters are
            // cleared.
            if (FpStatusBar.IsNotWorksheet(activeSheet) || activeSheet.SelectionModel.Count == 0)
            {
                activeFormatter = null;
                value = null;
                this.activeSpreadFormatter = null;
                FireOnChanged("Value");
                return;
            }
            // Sheets with column mapping or horizontal grid lines use the subclass's
            // ComputeAggregate instead of the worksheet aggregate.
            if (activeSheet.HasColumnMapping || activeSheet.HasHorizontalGridLines)
            {
                ComputeAggregate();
                return;
            }
            if (AggregateFunctionCode == -1)
                return;

            if (activeSheet.ActiveCell != null)
            {
                // The formatter comes from the active cell. Only when the cell has none and the
                // LegacyBehaviors.Style flag is off is a spreadsheet formatter built from the
                // cell's style format with the current culture.
                IFormatter formatter = activeSheet.GetFormatter(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex);
                this.Formatter = formatter;
                if (formatter == null && ((fpStatusBar.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0))
                {
                    GrapeCity.Spreadsheet.StyleFormat format = activeSheet.GetStyleFormat(activeSheet.ActiveRowIndex, activeSheet.ActiveColumnIndex);
                    this.SpreadFormatter = format.GetFormatter((GrapeCity.Spreadsheet.IWorkbook)fpStatusBar.Owner.Workbook, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    this.SpreadFormatter = null;
                }
            }
            else
            {
                this.Formatter = null;
                this.SpreadFormatter = null;
            }
            List<CellRange> list = new List<CellRange>();
            for (int i = 0; i < activeSheet.SelectionModel.Count; i++)
            {
                list.Add(activeSheet.SelectionModel[i]);
            }
            list = CellRangeConverter2.GetUncoveredRanges(list, activeSheet.RowCount, activeSheet.ColumnCount);
            // A null range list leaves value null, but Value is still raised below.
            if (list == null)
            {
                value = null;
            }
            else
            {
                // Each uncovered range becomes a RangeReference, so one Aggregate call covers the
                // whole selection.
                GrapeCity.CalcEngine.RangeReference[] arr = new GrapeCity.CalcEngine.RangeReference[list.Count];
                {
                    int len = list.Count;
                    for (int i = 0; i < len; i++)
                    {
                        arr[i] = list[i].ToRangeReference();
                    }
                }
                // Only a number result is kept; any other result type, errors included, clears
                // value. Display thresholds are not applied here but later, by ShouldShowValue.
                GrapeCity.CalcEngine.IPrimitiveValue pv = activeSheet.Worksheet.Aggregate((GrapeCity.CalcEngine.AggregateFunction)AggregateFunctionCode, arr, AggregateMode);
                if (pv.ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Number)
                {
                    value = pv.GetNumber(null, true);
                }
                else
                {
                    value = null;
                }
            }
            FireOnChanged("Value");
        }
        #endregion
    }
}
