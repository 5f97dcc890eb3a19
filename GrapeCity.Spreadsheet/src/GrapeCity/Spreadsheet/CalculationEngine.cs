using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Calculation settings shared by the workbooks of a set: automatic or manual calculation, iteration of
    /// circular references, reference style, the formula features on, and evaluation of text outside any cell.
    /// </summary>
    public sealed class CalculationEngine
    {
        private readonly WorkbookSet owner;
        private ReferenceStyle referenceStyle;
        private int visualTracking;

        internal CalculationEngine(WorkbookSet owner)
        {
            this.owner = owner;
            MaximumIterations = 100;
            MaximumChange = 0.001;
            CalcFeatures = CalcFeatures.DynamicArray;
        }

        /// <summary>How often circular references are evaluated per calculation.</summary>
        public int MaximumIterations { get; set; }

        public double MaximumChange { get; set; }

        public bool EnableIterativeCalculation { get; set; }

        /// <summary>Automatic calculation recomputes after each change; manual waits for <see cref="Calculate"/>.</summary>
        public Calculation Calculation { get; set; }

        /// <summary>The formula features on (dynamic arrays...).</summary>
        public CalcFeatures CalcFeatures { get; set; }

        /// <summary>How computed values are kept between calculations (0 keeps them until a change).</summary>
        public int CacheOptions { get; set; }

        /// <summary>While true, changes don't recompute formulas (a batch of edits).</summary>
        public bool SuspendCalculation { get; set; }

        public ReferenceStyle ReferenceStyle
        {
            get => referenceStyle;
            set
            {
                referenceStyle = value;
                foreach (Workbook wb in owner.Workbooks)
                    wb.FormulaEngine.IsA1Reference = value == ReferenceStyle.A1;
            }
        }

        /// <summary>The context of the active sheet's first cell (for evaluating text typed outside any cell).</summary>
        public IEvaluationContext EvaluationContext
        {
            get
            {
                var wb = owner.Workbooks.Count > 0 ? owner.Workbooks[0] : null;
                var sheet = wb?.ActiveSheet;
                return sheet == null ? null : new SheetEvaluationContext(sheet, 0, 0);
            }
        }

        /// <summary>Evaluates a formula ("=" optional) as if it were in the cell <paramref name="cell"/> of <paramref name="sheet"/>.</summary>
        public IValue Evaluate(string formula, IWorksheet sheet, CellReference cell)
        {
            var ws = (Worksheet)sheet;
            string text = formula != null && formula.StartsWith("=") ? formula : "=" + formula;
            int row = cell.IsEmpty() ? 0 : cell.Row, column = cell.IsEmpty() ? 0 : cell.Column;
            var result = new CellValue();
            if (!ws.Workbook.FormulaEngine.TryParse(text, ws, row, column, out var e))
            {
                result.SetValue(CalcError.Name);
                return result;
            }
            result.SetValue(null, ws.Workbook.FormulaEngine.Evaluate(e, ws, row, column));
            return result;
        }

        public IValue Evaluate(string formula, Worksheet sheet, CellReference cell) => Evaluate(formula, (IWorksheet)sheet, cell);

        /// <summary>Recalculates every formula of every workbook of the set.</summary>
        public void Calculate()
        {
            foreach (Workbook wb in owner.Workbooks)
                wb.Calculate();
        }

        /// <summary>Recomputes the volatile functions (NOW, RAND...); true when a workbook has formulas to recompute.</summary>
        public bool TriggerVolatileCells()
        {
            bool any = false;
            foreach (Workbook wb in owner.Workbooks)
            {
                wb.Invalidate();
                any = true;
            }
            return any;
        }

        /// <summary>True while the UI is told of changed cells as they are recomputed.</summary>
        public bool IsTrackingVisualChange() => visualTracking > 0;

        /// <summary>Tells the UI to repaint cells of a sheet.</summary>
        public void NotifyVisualChanged(IWorksheet sheet, int row, int column, int row2, int column2)
        {
            owner.UIManager?.NotifyInvalidate(sheet, row, column, row2, column2, UI.ActionCategory.Redraw);
        }

        public void NotifyVisualChanged(IWorksheet sheet, Reference[] ranges)
        {
            foreach (var r in ranges ?? new Reference[0]) NotifyVisualChanged(sheet, r.Row, r.Column, r.Row2, r.Column2);
        }

        public void NotifyVisualChanged(IWorksheet sheet, Reference range) => NotifyVisualChanged(sheet, range.Row, range.Column, range.Row2, range.Column2);

        /// <summary>Tells the UI to repaint a whole workbook.</summary>
        public void NotifyVisualChanged(IWorkbook workbook) => owner.UIManager?.NotifyInvalidate(workbook, UI.ActionCategory.Redraw);

        internal void BeginVisualTracking() => visualTracking++;

        internal void EndVisualTracking() => visualTracking--;
    }
}
