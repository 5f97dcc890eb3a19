using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Calculation settings shared by the workbooks of a set.
    /// </summary>
    public sealed class CalculationEngine
    {
        private readonly WorkbookSet owner;

        internal CalculationEngine(WorkbookSet owner)
        {
            this.owner = owner;
            MaximumIterations = 100;
            MaximumChange = 0.001;
        }

        /// <summary>How often circular references are evaluated per calculation.</summary>
        public int MaximumIterations { get; set; }

        public double MaximumChange { get; set; }

        public bool EnableIterativeCalculation { get; set; }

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

        private ReferenceStyle referenceStyle;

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

        /// <summary>Recalculates every formula of every workbook of the set.</summary>
        public void Calculate()
        {
            foreach (Workbook wb in owner.Workbooks)
                wb.Calculate();
        }
    }
}
