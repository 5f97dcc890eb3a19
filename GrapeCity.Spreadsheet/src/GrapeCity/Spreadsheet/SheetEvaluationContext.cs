using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A cell of a worksheet as an evaluation context.</summary>
    internal sealed class SheetEvaluationContext : IEvaluationContext
    {
        internal SheetEvaluationContext(Worksheet sheet, int row, int column)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
        }

        internal Worksheet Sheet { get; }

        public IReferenceSource Source => Sheet;

        public int Row { get; }

        public int Column { get; }

        public FormulaEngine FormulaEngine => Sheet.Workbook.FormulaEngine;
    }
}
