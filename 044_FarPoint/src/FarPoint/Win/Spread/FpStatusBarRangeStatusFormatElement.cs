/*
 * Turns a selection-wide aggregate into status bar text, formatted the way the active cell would
 * be. CalculateValue picks a formatter from the active cell, using the cell type's IFormatter
 * first and otherwise the style's workbook formatter. It then asks the worksheet to aggregate the
 * selection ranges with the AggregateFunctionCode and AggregateOption that a subclass supplies;
 * sheets with mapped rows or columns go to the subclass's CalculateRangeValue instead. ValueText
 * formats the stored value, and GetPreferedWidth measures the label plus that text, returning 0
 * whenever CanDisplayValue says the value should stay hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Base class for all status bar elements that displays cell data and its statuses (sum, count...) and needs to apply formatter.
    /// </summary>
    public abstract class FpStatusBarRangeStatusFormatElement : FpStatusBarRangeStatusElement
    {
        #region field
        /// <summary>
        /// Active cell formatter, plus the parse format and provider read from it when it was
        /// assigned; the CellFormatter setter keeps the three in step.
        /// </summary>
        private IFormatter FormatterCellType = null;
        private string parseFormat = null;
        private IFormatProvider parseFormatProvider = null;
        /// <summary>
        /// Get or Set formatter of cell which is selected on spread.
        /// </summary>
        internal virtual IFormatter CellFormatter
        {
            get
            {
                return FormatterCellType;
            }
            set
            {
                FormatterCellType = value;
                // Setting the formatter also snapshots its parse format, queried with -1, -1 as
                // the cell position; a formatter without IParseFormatSupport clears the snapshot
                // so no earlier format survives.
                Model.IParseFormatSupport parseFormaterSupport = FormatterCellType as Model.IParseFormatSupport;
                if (parseFormaterSupport != null)
                {
                    parseFormaterSupport.GetParseFormat(-1, -1, out parseFormat, out parseFormatProvider);
                }
                else
                {
                    parseFormat = null;
                    parseFormatProvider = null;
                }
            }
        }


        #endregion

        protected FpStatusBarRangeStatusFormatElement()
            : base()
        {

        }
 
        private GrapeCity.Spreadsheet.IFormatter _formatter;
        internal virtual GrapeCity.Spreadsheet.IFormatter WorkbookFormatter
        {
            get
            {
                return _formatter;
            }
            set
            {
                if (_formatter != value)
                {
                    _formatter = value;
                }
            }
        }
        /// <summary>
        /// Get the value convert to text.
        /// </summary>
        public override string ValueText
        {
            get
            {
                // Empty text when nothing is stored or when the display rule of the element hides
                // the value, for example because there are too few values.
                if (this.value == null || !CanDisplayValue()) return string.Empty;

                if (CellFormatter != null) 
                {
                    // Pushes the snapshot taken at assignment back into the formatter before
                    // formatting, so the output uses that parse format even if the formatter's own
                    // setting was changed meanwhile.
                    Model.IParseFormatSupport parseFormaterSupport = CellFormatter as Model.IParseFormatSupport;
                    if (parseFormaterSupport != null)
                    {
                        parseFormaterSupport.SetParseFormat(-1, -1, parseFormat, parseFormatProvider);
                    }
                    return CellFormatter.Format(this.value);
                }
                else if (WorkbookFormatter != null)
                {
                    // The style formatter is used only when no cell formatter is set. It formats
                    // with the workbook's FormatOptions and falls back to plain ToString when
                    // formatting does not succeed.
                    GrapeCity.Spreadsheet.FormatResult formatResult = WorkbookFormatter.Format(this.value, ((GrapeCity.Spreadsheet.Workbook)Owner.Owner.CalculationEngine).FormatOptions);
                    return formatResult.Success ? formatResult.Text : this.value.ToString();
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Re-reads the active cell's formatter and raises a Value change so the text is redrawn;
        /// when the formatter actually differs, the change is raised once more. Nothing happens
        /// without a status bar owner that has a spread.
        /// </summary>
        internal void RefreshActiveFormatter()
        {
            FpStatusBar fpStatusBar = Owner as FpStatusBar;
            if (fpStatusBar == null || fpStatusBar.Owner == null)
                return;
            SheetView sheet = fpStatusBar.Owner.ActiveSheet;
            if (!FpStatusBar.IsNothing(sheet) && !sheet.IsDataModelSynchronizing)
            {
                IFormatter fomatter = null;
                if(sheet.ActiveCell != null)
                    fomatter = sheet.ActiveCell.Formatter;

                if (fomatter != FormatterCellType)
                {
                    CellFormatter = fomatter;
                    FireOnChanged("Value");
                }

            }
            else
            {
                // No active sheet, or its data model is synchronizing: the cell formatter field is
                // cleared instead of being read from the active cell.
                FormatterCellType = null;
            }
            FireOnChanged("Value");
        }

        internal virtual bool CanDisplayValue()
        {
            FpStatusBar Owner = this.Owner as FpStatusBar;
            // With an FpStatusBar owner, the value shows only when there is at least one number
            // among at least two data values; for example, NumberCount 1 with DataCount 1 hides
            // it. Without such an owner only the null check applies.
            if (this.value == null || (Owner != null && (Owner.NumberCount < 1 || Owner.DataCount < 2)))
              return false;
            return true;
        }
        /// <summary>
        /// Calculates the preferred width of status bar element.
        /// </summary>
        public override int GetPreferedWidth()
        {
            if (CanDisplayValue())
            {
                Bitmap bm = new Bitmap(1, 1);
                Graphics g = Graphics.FromImage(bm);
                string strTest = Text + ": " + ValueText;
                // Measures "Text: ValueText" on a throwaway 1x1 bitmap surface, adds 4 pixels and
                // rounds up, so a 57.3-pixel string gives 62.
                int w = (int)Math.Ceiling(g.MeasureString(strTest, Owner.Font).Width + 4);

                g.Dispose();
                bm.Dispose();

                return w;
            }
            return 0;
        }

        /// <summary>
        /// Both defaults are handed to the worksheet's Aggregate call. A code of -1 makes
        /// CalculateValue stop before aggregating, so a subclass must override the code to get a
        /// value this way.
        /// </summary>
        internal virtual AggregateOption AggregateOption
        {
            get { return AggregateOption.Ignore; }
        }

        internal virtual int AggregateFunctionCode
        {
            get { return -1; }
        }

        /// <summary>
        /// Calculate and update value for the current status element.
        /// </summary>
        public override void CalculateValue()
        {
            FpStatusBar fp = this.Owner as FpStatusBar;
            if (fp == null || fp.Owner == null) return;
            SheetView sheet = fp.Owner.ActiveSheet;
            // With no sheet or an empty selection, the value and both formatters are cleared, so
            // ValueText becomes empty, and listeners are told.
            if (FpStatusBar.IsNothing(sheet) || sheet.SelectionModel.Count == 0)
            {
                FormatterCellType = null;
                value = null;
                WorkbookFormatter = null;
                FireOnChanged("Value");
                return;
            }
            // Sheets with mapped rows or columns skip the worksheet aggregate and let the subclass
            // compute the value itself.
            if (sheet.HasMappedColumn || sheet.HasMappedRow)
            {
                CalculateRangeValue();
                return;
            }
            if (AggregateFunctionCode == -1)  // Default
                return;
            if (sheet.ActiveCell != null)
            {
                IFormatter iFormatter = sheet.GetFormatter(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                CellFormatter = iFormatter;
                // With no cell-type formatter and the Style legacy flag not set, the formatter is
                // built from the cell's style format for the current culture. Otherwise the
                // workbook formatter is cleared, so only one source is ever set here.
                if (iFormatter == null && (fp.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                {
                    var format = sheet.GetStyleFormat(sheet.ActiveRowIndex, sheet.ActiveColumnIndex);
                    WorkbookFormatter = format.GetFormatter(fp.Owner.CalculationEngine as GrapeCity.Spreadsheet.IWorkbook, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    WorkbookFormatter = null;
                }
            }
            else
            {
                CellFormatter = null;
                WorkbookFormatter = null;
            }

            List<Model.CellRange> list = new List<Model.CellRange>();
            for (int i = 0; i < sheet.SelectionModel.Count; i++)
            {
                list.Add(sheet.SelectionModel[i]);
            }
            // Selection ranges pass through GetUncoveredRanges with the sheet's row and column
            // counts; a null result leaves no value.
            list = CellRangeListOps.GetUncoveredRanges(list, sheet.RowCount, sheet.ColumnCount);
            if (list == null)
            {
                value = null;
            }
            else
            {
                var spawnedRanges = new RangeReference[list.Count];
                for (int j = 0, count = list.Count; j < count; j++)
                {
                    spawnedRanges[j] = list[j].ToRangeReference();
                }
                // All ranges go to the worksheet in one Aggregate call, with the subclass's code
                // cast to the calc engine's AggregateFunction.
                IPrimitiveValue result = ((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).Aggregate((GrapeCity.CalcEngine.AggregateFunction)AggregateFunctionCode, spawnedRanges, AggregateOption);
                // Only a numeric result is kept; any other result type clears the value.
                if (result.ValueType == PrimitiveValueType.Number)
                    value = result.GetNumber(null, true);
                else
                    value = null;
            }
            FireOnChanged("Value");
        }
    }
}
