using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The cells a sparkline (or its group's date axis) reads, given as a reference formula ("Sheet1!A1:E1").</summary>
    public class SparklineDataSource : CellRangeDataSource<double>
    {
        private readonly SparklineGroup group;
        private readonly Sparkline sparkline;

        /// <summary>The data of <paramref name="sparkline"/>, read at its cell, or the date axis of <paramref name="group"/>.</summary>
        public SparklineDataSource(Worksheet worksheet, string formula, SparklineGroup group = null, Sparkline sparkline = null)
            : base(worksheet, formula)
        {
            this.group = group;
            this.sparkline = sparkline;
        }

        protected override int OriginRow => sparkline?.Row ?? 0;

        protected override int OriginColumn => sparkline?.Column ?? 0;

        /// <summary>Hidden rows and columns are read only when the group displays them.</summary>
        protected override bool ReadsHidden => (sparkline?.Group ?? group)?.DisplayHidden ?? true;

        /// <summary>The formula copied from the cell (row, column) to (toRow, toColumn): its relative references move with it (#REF! where they
        /// move past the sheet's edge, as the engine reads a formula's reference there).</summary>
        internal string MovedFormula(int row, int column, int toRow, int toColumn)
        {
            var re = Parse(Formula, row, column, null);
            if (re != null && Worksheet.Workbook.FormulaEngine.Evaluate(re, Worksheet, toRow, toColumn, true) is CalcError) return FormulaEngine.UnparseError(CalcError.Reference);
            return re == null ? Formula : Worksheet.UnparseFormula(re, toRow, toColumn, Worksheet.Workbook.FormulaEngine.IsA1Reference);
        }

        /// <summary>A cell without a number reads as NaN (a gap of the sparkline).</summary>
        protected override double ConvertValue(object value) => value is double d ? d : double.NaN;

        /// <summary>The formula's value: the reference, or #REF! when the formula names no cells (empty for no formula).</summary>
        public CellValue Value
        {
            get
            {
                if (string.IsNullOrEmpty(Formula)) return new CellValue(null);
                var wr = Reference;
                if (wr.IsEmpty) return new CellValue(CalcError.Reference);
                return new CellValue(new RangeReference(wr.Range.Row, wr.Range.Column, wr.Range.Row2, wr.Range.Column2));
            }
        }

        /// <summary>The least number of the cells, or NaN when they hold none.</summary>
        public double MinValue => Extreme(false);

        /// <summary>The greatest number of the cells, or NaN when they hold none.</summary>
        public double MaxValue => Extreme(true);

        private double Extreme(bool max)
        {
            double result = double.NaN;
            var values = Values;
            if (values == null) return result;
            foreach (var v in values)
                if (!double.IsNaN(v) && (double.IsNaN(result) || (max ? v > result : v < result))) result = v;
            return result;
        }

        /// <summary>The formula in A1 style as read from the cell (row, column) (A1 text names the same cells from anywhere).</summary>
        public string GetRefersTo(int row, int column)
        {
            var re = Parse(Formula, 0, 0, false);
            return re == null ? Formula : Worksheet.UnparseFormula(re, 0, 0, true);
        }

        /// <summary>The formula in R1C1 style, its cells given by row and column numbers.</summary>
        public string RefersToR1C1
        {
            get
            {
                var re = Parse(Formula, 0, 0, false);
                if (re == null) return Formula;
                var abs = new ReferenceExpression(re.Reference.GetAbsoluteReference(0, 0), re.SheetName);
                return Worksheet.UnparseFormula(abs, 0, 0, false);
            }
        }

        /// <summary>Sets the formula from text written for the cell (row, column) in the workbook's reference style.</summary>
        public void SetRefersTo(int row, int column, string formula)
        {
            var re = Parse(formula, row, column, null);
            if (re == null)
            {
                Formula = formula;
                return;
            }
            var abs = re.Reference.GetAbsoluteReference(row, column);
            var r = re.Reference;
            var moved = new RangeReference(abs.Row, abs.Column, r.Relation, abs.Row2, abs.Column2, r.Relation2);
            Formula = Worksheet.UnparseFormula(new ReferenceExpression(moved, re.SheetName), 0, 0, true);
        }
    }
}
