using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The formula engine of a grid workbook (SpreadWorkbook.CreateFormulaEngine): parses and
    /// evaluates the workbook's formulas, in A1 or R1C1 style, and tells whether formulas may refer
    /// to other sheets.
    /// </summary>
    public class SpreadWinParsingContext : FormulaEngine
    {
        public SpreadWinParsingContext(Workbook workbook, bool a1Reference, bool attachCulture)
        {
            Workbook = workbook;
            IsA1Reference = a1Reference;
            AttachCulture = attachCulture;
        }

        /// <summary>The workbook whose formulas the engine works on.</summary>
        public Workbook Workbook { get; }

        /// <summary>The engine follows the culture of the workbook set.</summary>
        public bool AttachCulture { get; }

        /// <summary>Formulas may refer to cells of other sheets.</summary>
        public virtual bool EnableCrossSheetReference
        {
            get { return true; }
        }
    }
}
