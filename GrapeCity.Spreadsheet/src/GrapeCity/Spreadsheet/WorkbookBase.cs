using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// What every workbook has: its set, its name, its formula engine, its defined names and active sheet.
    /// </summary>
    public abstract class WorkbookBase
    {
        protected WorkbookBase(WorkbookSet workbookSet, string name)
        {
            WorkbookSet = workbookSet;
            Name = name;
            FormulaEngine = new FormulaEngine();
            FormulaEngine.IsA1Reference = workbookSet == null || workbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
        }

        /// <summary>The set the workbook belongs to; a derived workbook may answer for another set after it moved.</summary>
        public virtual WorkbookSet WorkbookSet { get; protected set; }

        public string Name { get; set; }

        public FormulaEngine FormulaEngine { get; }

        public abstract Names Names { get; }

        public abstract Worksheet ActiveSheet { get; set; }
    }
}
