using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Goal seek: changes the value of one cell until a formula cell that depends on it gives the target value (secant
    /// steps, at most <see cref="MaxIterations"/>, done when within <see cref="MaxChange"/>). The result's custom data is
    /// true when a solution was found; the changing cell keeps the best value tried. Undone by putting back its value.
    /// </summary>
    public class GoalSeekCommand : Command
    {
        public const int MaxIterations = 100;

        public const double MaxChange = 0.001;

        private readonly Worksheet formulaSheet, changingSheet;
        private readonly int formulaRow, formulaColumn, changingRow, changingColumn;
        private readonly double target;
        private object oldValue;
        private string oldFormula;

        public GoalSeekCommand(Worksheet formulaSheet, int formulaRow, int formulaColumn, double targetValue, Worksheet changingSheet, int changingRow, int changingColumn)
            : base(formulaSheet)
        {
            this.formulaSheet = formulaSheet;
            this.formulaRow = formulaRow;
            this.formulaColumn = formulaColumn;
            target = targetValue;
            this.changingSheet = changingSheet;
            this.changingRow = changingRow;
            this.changingColumn = changingColumn;
        }

        protected override CommandResult BeforeExecute(bool preCheck)
            => formulaSheet != null && changingSheet != null && formulaSheet.HasFormula(formulaRow, formulaColumn) && !changingSheet.HasFormula(changingRow, changingColumn)
                ? CommandResult.Succeed : CommandResult.Failed;

        public override void SaveUndoState()
        {
            oldValue = changingSheet.GetValue(changingRow, changingColumn);
            oldFormula = changingSheet.HasFormula(changingRow, changingColumn) ? changingSheet.GetFormula(changingRow, changingColumn) : null;
        }

        // How far the formula is from the target with x in the changing cell (NaN when it gives no number).
        private double Miss(double x)
        {
            changingSheet.SetValue(changingRow, changingColumn, x);
            var v = CellValue.Normalize(formulaSheet.GetValue(formulaRow, formulaColumn));
            return v is double d ? d - target : double.NaN;
        }

        protected override void ExecuteCore(ref CommandResult result, bool preCheck)
        {
            var start = CellValue.Normalize(changingSheet.GetValue(changingRow, changingColumn));
            double x0 = start is double s ? s : 0;
            double f0 = Miss(x0);
            double best = x0, bestMiss = Math.Abs(f0);
            bool found = !double.IsNaN(f0) && Math.Abs(f0) <= MaxChange;
            double x1 = x0 + Math.Max(Math.Abs(x0) * 0.01, 0.01);
            for (int i = 0; i < MaxIterations && !found; i++)
            {
                double f1 = Miss(x1);
                if (double.IsNaN(f1)) break;
                if (Math.Abs(f1) < bestMiss || double.IsNaN(bestMiss)) { best = x1; bestMiss = Math.Abs(f1); }
                if (Math.Abs(f1) <= MaxChange) { found = true; break; }
                double slope = double.IsNaN(f0) ? 0 : (f1 - f0) / (x1 - x0);
                double next = slope == 0 || double.IsInfinity(slope) ? x1 + (x1 - x0) * 2 : x1 - f1 / slope;
                if (double.IsNaN(next) || double.IsInfinity(next)) break;
                x0 = x1; f0 = f1; x1 = next;
            }
            Miss(best);
            result.CustomData = found;
            result.Worksheet = changingSheet;
            changingSheet.WorkbookSet?.UIManager?.NotifyInvalidate(changingSheet.Workbook, UI.ActionCategory.Value);
        }

        public override CommandResult Undo(bool notify = true)
        {
            if (oldFormula != null) changingSheet.SetFormula(changingRow, changingColumn, oldFormula);
            else changingSheet.SetValue(changingRow, changingColumn, oldValue);
            if (notify) changingSheet.WorkbookSet?.UIManager?.NotifyInvalidate(changingSheet.Workbook, UI.ActionCategory.Value);
            var result = CommandResult.Succeed;
            result.Worksheet = changingSheet;
            return result;
        }
    }
}
